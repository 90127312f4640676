using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The dialog in which each tool opens and saves its files on the Caseboard server: the user's folders, the tool's
    /// files (the user's own and, with mostrarArquivosBasicos, the others' public ones), the file name, and whether the
    /// file is public and editable and its search public. Closes with true once a name is given.
    /// </summary>
    public partial class ExploradorCaseboard : ChromelessWindow
    {
        private readonly Ferramenta ferramenta;
        private readonly bool mostrarArquivosBasicos;

        public ExploradorCaseboard(Ferramenta ferramenta, bool ativarLixeira = true, bool mostrarArquivosBasicos = true)
        {
            InitializeComponent();
            this.ferramenta = ferramenta;
            AtivarLixeira = ativarLixeira;
            this.mostrarArquivosBasicos = mostrarArquivosBasicos;
        }

        public string TituloJanela { get => Title; set => Title = value; }

        public bool AtivarLixeira { get; }

        public string NomeArquivo { get => txtNomeArquivo.Text; set => txtNomeArquivo.Text = value; }

        public ArquivoCaseboard ArquivoSelecionado { get; private set; }

        public int IDPastaSelecionada { get; private set; }

        public bool Publico => ckPublico.IsChecked == true;

        public bool Editavel => ckEditavel.IsChecked == true;

        public bool PesquisaPublica => ckPesquisaPublica.IsChecked == true;

        public List<SegmentacaoArquivo> SegmentacoesArquivo { get; set; } = new List<SegmentacaoArquivo>();

        private List<ArquivoCaseboard> arquivos = new List<ArquivoCaseboard>();

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarPastas();
                arquivos = GetArquivosDaFerramenta();
                lbArquivos.ItemsSource = arquivos;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>The user's folders as a tree under a root (id 0); each item's Tag is its folder id.</summary>
        private void CarregarPastas()
        {
            var pastas = PastaUsuarioBO.GetPastasUsuario(App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            var raiz = new TreeViewItem { Header = Lang.Label("Pastas"), Tag = 0, IsExpanded = true, IsSelected = true };
            void Filhas(TreeViewItem item, int idPai)
            {
                foreach (var pasta in pastas.Where(p => p.PastaPaiID == idPai && p.ID != idPai))
                {
                    var filha = new TreeViewItem { Header = pasta.Nome, Tag = pasta.ID };
                    item.Items.Add(filha);
                    Filhas(filha, pasta.ID);
                }
            }
            Filhas(raiz, 0);
            tvPastas.Items.Clear();
            tvPastas.Items.Add(raiz);
        }

        /// <summary>The tools whose files the Caseboard explorer itself shows.</summary>
        private static readonly Ferramenta[] ferramentasComArquivos =
        {
            Ferramenta.AnaliseDeVinculos, Ferramenta.Mapa, Ferramenta.Grafico, Ferramenta.PesquisaVisual, Ferramenta.PesquisaPontuada,
            Ferramenta.BasesIntegradas, Ferramenta.ConfiguracaoWebService, Ferramenta.Workflow
        };

        /// <summary>The tool's files (every tool's for the Caseboard explorer itself): the user's own, and the others'
        /// public ones when the basic files are shown.</summary>
        private List<ArquivoCaseboard> GetArquivosDaFerramenta() => ferramenta == Ferramenta.ExploradorCaseboard
            ? ferramentasComArquivos.SelectMany(GetArquivos).ToList()
            : GetArquivos(ferramenta);

        private List<ArquivoCaseboard> GetArquivos(Ferramenta ferramentaDosArquivos)
        {
            int usuarioID = App.UsuarioLogado.UsuarioID;
            var conexao = App.ConfiguracaoCaseboard.Conexao;
            // Workflow models are stored as models: each one is handed on as a file with the model as its original.
            List<ArquivoCaseboard> Modelos(Func<ModeloWorkFlow, bool> filtro) => WorkFlowBO.GetModelosWorkFlow(conexao).Where(filtro)
                .Select(m => new ArquivoCaseboard { ID = m.IdBanco, IDPasta = m.IdPasta, NomeArquivo = m.Nome, ArquivoBinario = m.Diagrama, ArquivoOriginal = m, Publico = m.Publico, Editavel = m.Editavel, Tipo = Ferramenta.Workflow })
                .ToList();
            (Func<List<ArquivoCaseboard>> doUsuario, Func<List<ArquivoCaseboard>> publicos) = ferramentaDosArquivos switch
            {
                Ferramenta.AnaliseDeVinculos => (() => BoardBO.GetBoardsDoUsuario(usuarioID, conexao), () => BoardBO.GetBoardsPublicos(usuarioID, conexao)),
                Ferramenta.Mapa => (() => MapaBO.GetMapasDoUsuario(usuarioID, conexao), () => MapaBO.GetMapasPublicos(usuarioID, conexao)),
                Ferramenta.Grafico => (() => GraficoBO.GetGraficosDoUsuario(usuarioID, conexao), () => GraficoBO.GetGraficosPublicas(usuarioID, conexao)),
                Ferramenta.PesquisaVisual => (() => PesquisaVisualBO.GetPesquisasVisuaisDoUsuario(usuarioID, conexao), () => PesquisaVisualBO.GetPesquisasVisuaisPublicas(usuarioID, conexao)),
                Ferramenta.PesquisaPontuada => (() => PesquisaVisualPontuadaBO.GetPesquisasVisuaisDoUsuario(usuarioID, conexao), () => PesquisaVisualPontuadaBO.GetPesquisasVisuaisPublicas(usuarioID, conexao)),
                Ferramenta.BasesIntegradas => (() => BasesIntegradasBO.GetBasesIntegradasDoUsuario(usuarioID, conexao.ConexaoServidorAnalise), () => BasesIntegradasBO.GetConfiguracoesBasesIntegradasPublicas(usuarioID, conexao.ConexaoServidorAnalise)),
                Ferramenta.ConfiguracaoWebService => (() => WebServicesBO.GetWebServicesDoUsuario(usuarioID, conexao), () => WebServicesBO.GetWebServicesPublicas(usuarioID, conexao)),
                Ferramenta.Workflow => (() => Modelos(m => m.UsuarioIdCriacao == usuarioID), () => Modelos(m => m.Publico && m.UsuarioIdCriacao != usuarioID)),
                _ => ((Func<List<ArquivoCaseboard>>)(() => new List<ArquivoCaseboard>()), (Func<List<ArquivoCaseboard>>)(() => new List<ArquivoCaseboard>()))
            };
            var lista = doUsuario();
            if (mostrarArquivosBasicos)
                lista.AddRange(publicos().Where(p => lista.All(a => a.ID != p.ID)));
            return lista;
        }

        /// <summary>A folder shows the files in it; the root shows them all.</summary>
        private void tvPastas_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            IDPastaSelecionada = (tvPastas.SelectedItem as TreeViewItem)?.Tag is int id ? id : 0;
            lbArquivos.ItemsSource = IDPastaSelecionada == 0 ? arquivos : arquivos.Where(a => a.IDPasta == IDPastaSelecionada).ToList();
        }

        private void lbArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbArquivos.SelectedItem is not ArquivoCaseboard arquivo)
                return;
            ArquivoSelecionado = arquivo;
            txtNomeArquivo.Text = arquivo.NomeArquivo;
            ckPublico.IsChecked = arquivo.Publico;
            ckEditavel.IsChecked = arquivo.Editavel;
            ckPesquisaPublica.IsChecked = arquivo.PesquisaPublica;
            SegmentacoesArquivo = ArquivoBO.GetSegmentacoesDoArquivo(arquivo.ID, ferramenta == Ferramenta.ExploradorCaseboard ? arquivo.Tipo : ferramenta, App.ConfiguracaoCaseboard.Conexao);
        }

        private void lbArquivos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lbArquivos.SelectedItem != null)
                btnOk_Click(sender, e);
        }

        /// <summary>A new folder of the user, under the selected one.</summary>
        private void btnNovaPasta_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var (resultado, nome) = CbInserirParametro.Show("", Lang.Label("Nome"), Lang.Label("Nova_Pasta"));
                if (resultado != MessageBoxResult.OK || string.IsNullOrWhiteSpace(nome))
                    return;
                PastaUsuarioBO.Inserir(new PastaUsuario { Nome = nome, PastaPaiID = IDPastaSelecionada, UsuarioID = App.UsuarioLogado.UsuarioID }, App.ConfiguracaoCaseboard.Conexao);
                CarregarPastas();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(NomeArquivo))
            {
                CbMessageBox.Show(Lang.Message("Informe_um_nome_para_o_arquivo"), MessageBoxImagem.Aviso);
                return;
            }
            // A name that is not the selected file's is a new file.
            if (ArquivoSelecionado != null && ArquivoSelecionado.NomeArquivo != NomeArquivo)
                ArquivoSelecionado = null;
            DialogResult = true;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
