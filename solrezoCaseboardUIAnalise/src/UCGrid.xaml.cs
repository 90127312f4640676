/*
 * Shows the details of a file picked in a data grid of one device's files, and lets the user open
 * that file or send the selection to analysis tools. Selecting a row clears both rich text panes.
 * It then writes the file's fields into one pane and its metadata into the other, and reveals its
 * icon and the open button. Double-click and the open button share one method that opens the
 * selected path externally. Right-clicking an audio or video row builds a context menu of tools.
 * Each handler catches exceptions and shows them in a message box.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCGrid : UserControl
    {
        /// <summary>
        /// Guid passed to the constructor; MenuItem_Click matches it against the devices of the
        /// parent ExploradorCelular to pick the device the selection belongs to.
        /// </summary>
        private string IdDispositivo { get; set; }

        public UCGrid(string guidDispositivo)
        {
            this.InitializeComponent();

            this.IdDispositivo = guidDispositivo;
        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Both panes are cleared before the null check, so a deselection leaves them empty
                // instead of showing the previous file.
                RichTextBoxHelper.LimparTexto(this.rtbDados);
                RichTextBoxHelper.LimparTexto(this.rtbMetadados);

                if (this.dgDados.SelectedItem == null)
                    return;

                var arquivo = this.dgDados.SelectedItem as GridExplorador;

                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("ID"), arquivo.Id.ToString(), 7);

                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Nome"), arquivo.Nome, 7);

                // The duration row is added only when the file type, judged from a FileInfo on the
                // path, is audio/video; other files skip the media read entirely.
                if (ExploradorCelularesHelper.GetTipoArquivo(new FileInfo(arquivo.Path)) == TiposArquivosExploradorCelulares.ARQUIVO_AUDIO_VIDEO)
                {
                    RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Duracao"), ArquivoHelper.GetDuracaoArquivoMidia(arquivo.Path), 7);
                }

                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Caminho"), arquivo.Path, 7);

                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Tamanho"), arquivo.Tamanho, 7);

                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Extensao"), arquivo.Extensao, 7);

                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Data_de_Criacao"), arquivo.CriadoEm, 7);

                // The modification date is optional and an empty value omits its row, while the
                // creation date row is always written.
                if (!string.IsNullOrEmpty(arquivo.ModificadoEm))
                {
                    RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Data_de_Alteracao"), arquivo.ModificadoEm, 7);
                }
                 
                // Icon and metadata come after the data rows, so if either throws, the rows
                // already written stay in the pane and the catch reports the error.
                this.GetIconeDoArquivoSelecionado(arquivo.Path);
                 
                this.GetMetadadosDoArquivoSelecionado(arquivo.Path);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), Caseboard.UI.MessageBoxBotao.OK, Caseboard.UI.MessageBoxImagem.Erro);
            }
        }
        
        /// <summary>
        /// Same action as the open button; the failure message embeds the exception text through
        /// the P0 placeholder.
        /// </summary>
        private void dgDados_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {  
                this.AbrirArquivoSelecionado(); 
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_abrir_o_arquivo_selecionado_P0", ex.Message), Lang.Label("Explorador_de_Celulares"), Caseboard.UI.MessageBoxBotao.OK, Caseboard.UI.MessageBoxImagem.Erro);
            }
        }

        private void btnAbrirArquivo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.AbrirArquivoSelecionado(); 
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_abrir_o_arquivo_selecionado_P0", ex.Message), Lang.Label("Explorador_de_Celulares"), Caseboard.UI.MessageBoxBotao.OK, Caseboard.UI.MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Only the first selected item is checked, so a selection of a video followed by an image
        /// still opens the menu, while one starting with an image does not.
        /// </summary>
        private void dgDados_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {  
                if (this.dgDados.SelectedItems.Count == 0)
                    return;
                   
                if (ExploradorCelularesHelper.GetTipoArquivo(new FileInfo((this.dgDados.SelectedItems[0] as GridExplorador).Path)) != TiposArquivosExploradorCelulares.ARQUIVO_AUDIO_VIDEO)
                    return;

                // A new menu is built on every right-click and shown by setting IsOpen directly,
                // rather than through the grid's ContextMenu property.
                var menuDeContexto = ContextMenuHelper.CriarMenuDeContexto();

                var menuItemPrincipal = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), menuDeContexto, "Simba_Enviar_Analise_de_Vinculos");
                 
                this.CarregarItensDeMenuDeContextoParaFerramentas(menuItemPrincipal);
                 
                menuDeContexto.Items.Add(menuItemPrincipal);

                menuDeContexto.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), Caseboard.UI.MessageBoxBotao.OK, Caseboard.UI.MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Adds one submenu entry per tool, each wired to MenuItem_Click and given its Ferramenta
        /// value, which MenuItem_Click reads back from the item's Tag.
        /// </summary>
        private void CarregarItensDeMenuDeContextoParaFerramentas(MenuItem menuItem)
        {
            ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), menuItem, "AnaliseDeVinculos_Cor", this.MenuItem_Click, Ferramenta.AnaliseDeVinculos);           

            ContextMenuHelper.CriarItem(Lang.Label("Mapa"), menuItem, "Mapa_Cor", this.MenuItem_Click, Ferramenta.Mapa);

            ContextMenuHelper.CriarItem(Lang.Label("Grafico"), menuItem, "Grafico_Cor", this.MenuItem_Click, Ferramenta.Grafico);

            ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), menuItem, "PadroesTemporais_Cor", this.MenuItem_Click, Ferramenta.PadroesTemporais);

            ContextMenuHelper.CriarItem(Lang.Label("Conjuntos"), menuItem, "Conjuntos_Cor", this.MenuItem_Click, Ferramenta.Conjuntos);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {   
                // Items without a Tag stop here; only entries carrying a Ferramenta go on to build
                // entities.
                if ((sender as MenuItem).Tag == null)
                    return;

                // OfType drops any selected item that is not a GridExplorador instead of failing
                // on it.
                var selecionados = (from a in this.dgDados.SelectedItems.OfType<GridExplorador>() select a).ToList();

                // The device is found by walking up the visual tree to the hosting
                // ExploradorCelular; First throws when no device has this Guid, and the catch
                // below reports it.
                var dispositivo = ObjetoVisualHelper.LocalizarParent<ExploradorCelular>(this).GetDispositivos().First(d => d.Guid == this.IdDispositivo);
                 
                // FirstOrDefault yields null when no default item has this provider, and that null
                // is passed on unchanged.
                var itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Celulares");

                (var entidades, var ligacoes) = EnviarArquivosDispositivo.PopularListaEntidadeLigacaoMidiaDoDispositivo(selecionados, itemPadrao, dispositivo);
                 
                var ferramenta = (Ferramenta)(sender as MenuItem).Tag;

                // The license check runs after the entities and links are built, so the conversion
                // work is done even when the tool is refused.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
                    return;
                 
                // All the tools receive the same entities and links; Conjuntos hands them to a
                // helper instead of opening a window.
                switch (ferramenta)
                {
                    case Ferramenta.AnaliseDeVinculos:
                        new AnaliseDeVinculos(entidades: entidades, ligacoes: ligacoes).Show(); 
                        break;

                    case Ferramenta.Mapa:
                        new MapaMain(null, entidades, ligacoes, "").Show(); 
                        break;

                    case Ferramenta.Grafico:
                        new GraficoMain(entidades: entidades, ligacoes: ligacoes).Show(); 
                        break;

                    case Ferramenta.PadroesTemporais:
                        new PadroesTemporais(entidadesSelecionadas: entidades, ligacoesSelecionadas: ligacoes).Show();
                        break;

                    case Ferramenta.Conjuntos:
                        ConjuntoHelper.EnviarDadosParaConjuntos(entidades, ligacoes);
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), Caseboard.UI.MessageBoxBotao.OK, Caseboard.UI.MessageBoxImagem.Erro);
            }
        } 

        /// <summary>
        /// Reads metadata from the file on disk as a JObject, then writes one paragraph per
        /// top-level property.
        /// </summary>
        private void GetMetadadosDoArquivoSelecionado(string caminho)
        { 
            var jMetadados = ForenseHelper.GetMetadados(new FileInfo(caminho)); 

            this.InserirMetadadosDoArquivo(jMetadados);
        }

        private void InserirMetadadosDoArquivo(Newtonsoft.Json.Linq.JObject jMetadados)
        {
            foreach (var item in jMetadados)
            {
                // Value.ToString() renders nested objects or arrays as JSON text; the line height
                // of 2 is tighter than the 7 used in the data pane.
                RichTextBoxHelper.InserirParagrafo(this.rtbMetadados, item.Key, item.Value.ToString(), 2);
            }
        }

        private void InserirTextoSemMetadados()
        {
            var paragrafo = new System.Windows.Documents.Paragraph();
            paragrafo.LineHeight = 7;
            paragrafo.Inlines.Add(new System.Windows.Documents.Run(Lang.Label("Metadados_nao_processados_para_este_arquivo")));

            this.rtbMetadados.Document.Blocks.Add(paragrafo);
        }
       
        /// <summary>
        /// Does nothing when there is no selection or when the path is null or empty; otherwise
        /// hands the path to the external opener.
        /// </summary>
        private void AbrirArquivoSelecionado()
        {
            if (this.dgDados.SelectedItem == null)
                return;

            var arquivo = this.dgDados.SelectedItem as GridExplorador;
 
            if (!string.IsNullOrEmpty(arquivo.Path))
            {
                ArquivoHelper.AbrirArquivosExternamente(arquivo.Path, false);
            }
        }

        private void GetIconeDoArquivoSelecionado(string path)
        {
            // The open panel becomes visible only once a file has been selected, and the icon is
            // looked up from the file name.
            this.stkAbrir.Visibility = Visibility.Visible;
            this.imgIcone.Source = ImagemHelper.FindIconForFilename(path, true);
        }
    }
}
