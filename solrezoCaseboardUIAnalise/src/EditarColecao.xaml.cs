/*
 * Edits one collection in a dialog. The constructor copies the collection's output path and six
 * analysis flags into the controls, and the Loaded handler builds the attribute fields from the
 * collections' entity model and fills them from the collection's entity. Confirming writes the
 * fields back into that entity and checks the name against the names in the shared list. Only if
 * that check passes does it copy the checkbox states into the collection's parameters and close
 * with a true result. The collection object is changed in place, so the caller sees the edits
 * through its own reference, while cancelling closes with a false result.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using _solrezo.Caseboard.UI.Analise;
using DocumentFormat.OpenXml.Wordprocessing;
using ListView = System.Windows.Controls.ListView;
using Button = System.Windows.Controls.Button;
using Path = System.Windows.Shapes.Path;
using Image = System.Windows.Controls.Image;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using System.Windows.Forms;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for EditarColecao.xaml
    /// </summary>
    public partial class EditarColecao :Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// The collection being edited; ConfirmarEdicao writes into its entity and parameters
        /// directly rather than into a copy.
        /// </summary>
        Colecao Colecao;
        /// <summary>
        /// Read only for its names, which feed the duplicate-name check in ConfirmarEdicao.
        /// </summary>
        List<Colecao> listaColecoes;
        public EditarColecao(Colecao colecao, List<Colecao> listaColecoes)
        {
            InitializeComponent();

            this.Colecao = colecao;
            this.listaColecoes = listaColecoes;

            tbDiretorioDeSaida.DataContext = colecao;
            tbDiretorioDeSaida.Text = colecao.Caminho;

            // Each of the six checkboxes mirrors one parameter flag, and ConfirmarEdicao reads
            // them back with the same pairing.
            ckOCR.IsChecked = colecao.Parametros.OCR;
            ckReconhecimentoFacial.IsChecked = colecao.Parametros.ReconhecimentoFacial;
            ckIdentificacaoDeObjetos.IsChecked = colecao.Parametros.DeteccaoDeObjetos;
            ckHashesDeArquivos.IsChecked = colecao.Parametros.HashesArquivos;
            ckDetectarNudez.IsChecked = colecao.Parametros.DetectarNudez;
            ckDetectarPedofilia.IsChecked = colecao.Parametros.Pedofilia;

        }

        #region Carregar campos da coleção

        /// <summary>
        /// Clears the panel and rebuilds it with one field per model attribute followed by the
        /// default entity attributes, so calling it again discards any values already shown in the
        /// panel.
        /// </summary>
        private void PreencherTelaComCamposDaColecao(EntidadeModelo entidadeModelo, StackPanel stack)
        {
            stack.Children.Clear();
            try
            {
                foreach (AtributoModelo atributoModelo in entidadeModelo.Atributos)
                {
                    stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
                }


                //Atributos padrões
                List<AtributoModelo> atributoPadrao = AtributoHelper.GetAtributosPadraoEntidade(true, true);

                foreach (AtributoModelo atributoModelo in atributoPadrao)
                {
                    stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
                }


                // The margin is applied to every child, so model fields and default fields line up
                // alike.
                foreach (var item in stack.Children)
                {
                    if (item is FrameworkElement control)
                    {
                        control.Margin = new Thickness(20, 0, 40, 10); // Esquerda, Topo, Direita, Baixo

                    }
                }

                // Layout is forced so the new fields are in the tree and measured before focus
                // goes to the first child; First throws if neither the model nor the defaults
                // produced a field.
                stack.UpdateLayout();

                //Setar focus no primeiro atributo
                stack.Children.OfType<UIElement>().First().Focus();

            }
            catch (Exception erro)
            {
                throw;
            }
        }

        #endregion


        #region Métodos
        /// <summary>
        /// Shows the Windows Forms folder picker; cancelling the picker leaves the text box as it
        /// was, and only the text box is updated here.
        /// </summary>
        private void SelecaoDeDiretorioDeSaida()
        {
            //Selecionar o diretorio de saida
            FolderBrowserDialog FolderBrowserDialog_Destino = new FolderBrowserDialog();
            DialogResult result = FolderBrowserDialog_Destino.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                tbDiretorioDeSaida.Text = FolderBrowserDialog_Destino.SelectedPath;
                // Longer paths get a smaller font: a 60-character path is shown at size 10, a
                // 50-character one at size 14.
                if (tbDiretorioDeSaida.Text.ToString().Length > 50)
                {
                    tbDiretorioDeSaida.FontSize = 10;
                }
                else
                {
                    tbDiretorioDeSaida.FontSize = 14;
                }
                tbDiretorioDeSaida.Opacity = 0.8;
            }

        }

        /// <summary>
        /// Any exception is shown in a message box and the dialog stays open, keeping whatever was
        /// written into the collection before the failure.
        /// </summary>
        private void ConfirmarEdicao()
        {
            try
            {

                // Names are taken from the whole list before any change, including the edited
                // collection's own entry if the list holds it.
                List<string> NomeCaso = new List<string>();
                foreach (Colecao caso in listaColecoes)
                {
                    NomeCaso.Add(caso.Nome);
                }
                // The name is read before the attribute fields are written back, so the loop below
                // can tell whether it changed between the two reads.
                string nomeCasoSelecionado = Colecao.Nome;
                // Keep the current entity values so a rejected edit can be restored.
                byte[] atributosOriginais = Colecao.EntidadeColecao.Atributos;
                string hashOriginal = Colecao.EntidadeColecao.HashDiscriminadores;
                //Salvar campos da entidade para colecao

                AtributoUIHelper.InserirAtributosNoObjeto(Colecao.EntidadeColecao, stkColecao, true);

                // If the name after writing equals the name before, the loop exits on its first
                // pass, so a clash is only reported when the name changed; an empty list skips the
                // check. Example: renaming A to B when the list holds A and B reaches B and
                // rejects the edit.
                foreach (var nome in NomeCaso)
                {
                    if (Colecao.Nome == nomeCasoSelecionado)
                        break;
                    if (Colecao.Nome == nome)
                    {
                        CbMessageBox.Show(Lang.Message("Ja_existe_uma_colecao_com_este_nome"));
                        NomeCaso = null;
                        Colecao.EntidadeColecao.Atributos = atributosOriginais;
                        Colecao.EntidadeColecao.HashDiscriminadores = hashOriginal;
                        // Returning here leaves the dialog open. Parameters are not saved, and the
                        // attribute fields are restored in the entity.
                        return;
                    }
                }

                // GetValueOrDefault turns an indeterminate checkbox into false, so only a checked
                // box enables a parameter.
                Colecao.Parametros.OCR = ckOCR.IsChecked.GetValueOrDefault(); 
                Colecao.Parametros.ReconhecimentoFacial = ckReconhecimentoFacial.IsChecked.GetValueOrDefault();
                Colecao.Parametros.DeteccaoDeObjetos = ckIdentificacaoDeObjetos.IsChecked.GetValueOrDefault(); ;
                Colecao.Parametros.HashesArquivos = ckHashesDeArquivos.IsChecked.GetValueOrDefault();
                Colecao.Parametros.DetectarNudez = ckDetectarNudez.IsChecked.GetValueOrDefault();
                Colecao.Parametros.Pedofilia = ckDetectarPedofilia.IsChecked.GetValueOrDefault();


                // Setting DialogResult is only allowed on a window opened with ShowDialog;
                // otherwise it throws and the catch below reports it instead of closing.
                DialogResult = true;
                Close();

            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void Cancelar()
        {
            // false tells the caller the edit was abandoned. Changes already written by a confirm
            // that threw are not rolled back.
            DialogResult = false;
            Close();
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Order matters: the first call clears and rebuilds stkColecao, so the values from the
        /// collection's entity must be filled in after it or they would be wiped.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //Criar campos para inserir atributos da coleção
            PreencherTelaComCamposDaColecao(ExploradorDeArquivosHelper.GetEntidadeModeloColecoes(),stkColecao);
            AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(Colecao.EntidadeColecao, stkColecao);
        }

        private void ckOCR_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckReconhecimentoFacial_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckIdentificacaoDeObjetos_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckHashesDeArquivos_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckMetaDados_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckIndexarTexto_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckDetectarNudez_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckDetectarPedofilia_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Checking the select-all box sets all six analysis checkboxes that ConfirmarEdicao reads.
        /// </summary>
        private void ckSelecionarTodos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ckOCR.IsChecked = true;
                ckReconhecimentoFacial.IsChecked = true;
                ckIdentificacaoDeObjetos.IsChecked = true;
                ckHashesDeArquivos.IsChecked = true;
                ckDetectarNudez.IsChecked = true;
                ckDetectarPedofilia.IsChecked = true;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Unchecking it clears all six, including any the user had chosen one by one.
        /// </summary>
        private void ckSelecionarTodos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                ckOCR.IsChecked = false;
                ckReconhecimentoFacial.IsChecked = false;
                ckIdentificacaoDeObjetos.IsChecked = false;
                ckHashesDeArquivos.IsChecked = false;
                ckDetectarNudez.IsChecked = false;
                ckDetectarPedofilia.IsChecked = false;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Exceptions from the folder picker are shown in a message box rather than left to escape
        /// the click handler.
        /// </summary>
        private void btnSelecionarDiretorioSaida_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SelecaoDeDiretorioDeSaida();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// No try here because ConfirmarEdicao catches and reports its own exceptions.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            ConfirmarEdicao();
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cancelar();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
