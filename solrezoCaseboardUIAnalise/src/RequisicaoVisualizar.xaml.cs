/*
 * Shows one collaboration request in a window. The constructor only stores the request, the active
 * user id, the participant collection and the attachment list; everything visible is built when
 * the window loads. Loading adds a ribbon tab with execute, reply and save-attachments commands,
 * and fills a side list whose selection switches between an overview grid and a replies grid,
 * loading each grid's data when it is selected. Attachments are saved through a folder picker and
 * a path check that keeps each file inside the chosen folder. Opening an attachment writes it to
 * disk, hands it to the shell and deletes it afterwards.
 */
using _solrezo.Languages;
using _solrezo.UTILS;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.Windows.Shared;
using System.IO;
using System.Diagnostics;
using System.Windows.Media.Effects;
using System.Collections.ObjectModel;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class RequisicaoVisualizar : ChromelessWindow
    {
        /// <summary>
        /// Wraps the window's own Title, so setting it changes the caption directly.
        /// </summary>
        public string TituloJanela { get { return Title; } set { Title = value; }}
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read rather than cached, so it follows later changes
        /// to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        public RequisicaoColab Requisicao { get; set; }
        public int UsuarioAtivoID { get; set; }

        /// <summary>
        /// Each command is bound to its handler in CarregarEventosRoteados and attached to a ribbon
        /// button in PreencherAbasERibbons.
        /// </summary>
        RoutedCommand btnExecutarRequisicao = new RoutedCommand();
        RoutedCommand btnResponderRequisicao = new RoutedCommand();
        RoutedCommand btnSalvarArquivos = new RoutedCommand();

        /// <summary>
        /// Filled by PreencherAbasERibbons and passed to the ribbon control on load; calling that
        /// method again would add a second identical tab.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        /// <summary>
        /// The constructor replaces this initial collection with its argument, and the participants
        /// list binds to that same instance.
        /// </summary>
        public ObservableCollection<UsuarioColab> UsuariosRequisicao { get; set; } = new ObservableCollection<UsuarioColab>();

        public List<Arquivo> ArquivosRequisicao { get; set; } = new List<Arquivo>();

        /// <summary>
        /// InitializeComponent must run first, because sbStatusBar and the other named controls
        /// only exist after it. No data is shown here; the grids fill when the window loads.
        /// </summary>
        public RequisicaoVisualizar(RequisicaoColab requisicao, int usuarioAtivoID, ObservableCollection<UsuarioColab> usuariosColab, List<Arquivo> arquivos)
        {
            InitializeComponent();

            CarregarEventosRoteados();

            TituloJanela = Lang.Label("Colab");
            IconeJanela = "BaseDeInteligenciaCompartilhada";
            Topo = "Topo_Base_Inteligencia_Compartilhada";
            // If the resource is missing or is not a SolidColorBrush, the cast yields null and
            // both backgrounds are cleared.
            CorJanela = System.Windows.Application.Current.Resources["CorInteligenciaCompartilhada"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            Requisicao = requisicao;
            UsuarioAtivoID = usuarioAtivoID;
            UsuariosRequisicao = usuariosColab;
            ArquivosRequisicao = arquivos;
        }

        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnExecutarRequisicao, btnExecutarRequisicao_Executed));
            CommandBindings.Add(new CommandBinding(btnResponderRequisicao, btnResponderRequisicao_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarArquivos, btnSalvarArquivos_Executed));
        }

        private void PreencherAbasERibbons()
        {
            // One tab holds all three buttons, and the separator sets the attachment action apart
            // from the two request actions.
            Aba abaRequisicao = new Aba("", false, true, "");
            BotaoRibbonHelper.CriarBotao(abaRequisicao, "PesquisaVisual_Cor", Lang.Label("Requisicao"), Lang.Label("Executar"), btnExecutarRequisicao, false);
            BotaoRibbonHelper.CriarBotao(abaRequisicao, "Requisicao_Responder", Lang.Label("Requisicao"), Lang.Label("Responder"), btnResponderRequisicao, false);

            //Anexos
            BotaoRibbonHelper.CriarSeparador(abaRequisicao);
            BotaoRibbonHelper.CriarBotao(abaRequisicao, "Salvar", Lang.Label("Anexos"), Lang.Label("Salvar"), btnSalvarArquivos, false);

            abas.Add(abaRequisicao);
        }

        /// <summary>
        /// Both entries get their Selected handlers before they are added. Selecting the overview
        /// entry at the end raises its Selected event, which is what first fills the overview grid.
        /// </summary>
        private void CarregarItensDeMenuListViewRequisicao()
        {
            ListViewItem lviVisaoGeral = new ListViewItem
            {
                Content = new UCTreeviewItemHeader(Lang.Label("Visao_Geral"), "BaseDeInteligenciaCompartilhada_Cor"),
                Name = "lviVisaoGeral"
            };

            lviVisaoGeral.Selected += LviVisaoGeral_Selected;
            lvItensRequisicao.Items.Add(lviVisaoGeral);

            ListViewItem lviRespostas = new ListViewItem
            {
                Content = new UCTreeviewItemHeader(Lang.Label("Respostas"), "PesquisaVisual_Hover"),
                Name = "lviRespostas"
            };

            lviRespostas.Selected += LviRespostas_Selected;
            lvItensRequisicao.Items.Add(lviRespostas);

            lvItensRequisicao.SelectedItem = lviVisaoGeral;
        }

        private void CarregarCamposDaRequisicao()
        {
            tbNome.Text = Requisicao.Nome;
            tbDescricao.Text = Requisicao.Descricao;
            tbDataCriacao.Text = Requisicao.DataCriacao.ToString();

            // The status border uses the Vermelho4Sec brush when the active user is not the
            // request's sender, and AzulClaroCaseboard when they are the sender.
            if (UsuarioAtivoID != Requisicao.UsuarioColabID) { brdStatus.Background = System.Windows.Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush; }
            else { brdStatus.Background = System.Windows.Application.Current.Resources["AzulClaroCaseboard"] as SolidColorBrush; }

            // The sender is resolved by id through ColabHelper, and the bindings inside
            // tbUsuarioRemetente read from the object it returns.
            tbUsuarioRemetente.DataContext = ColabHelper.GetUsuarioColab(Requisicao.UsuarioColabID);
        }

        private void CarregarListaDeUsuariosDaRequisicao()
        {
            // Binds the collection instance itself, so later adds or removes in it appear without
            // reassigning ItemsSource.
            lvUsuarios.ItemsSource = UsuariosRequisicao;
        }

        private void CarregarListaDeArquivosAnexos()
        {
            // btnSalvarArquivos_Executed iterates this ItemsSource as the same List<Arquivo>, so
            // it depends on this assignment having run.
            lvAnexos.ItemsSource = ArquivosRequisicao;
        }

        private void CarregarListaDeRespostasDaRequisicao()
        {
            // The replies are queried again on every call. This window is passed along with the
            // active user and the connection.
            lvRespostas.ItemsSource = ColabHelper.GetRespostasDaRequisicao(Requisicao.ID, this, UsuarioAtivoID, App.ConfiguracaoCaseboard.ConexaoColab);
        }

        private string SelecionarPasta()
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = Lang.Label("Selecionar_Pasta"),
                UseDescriptionForTitle = true
            };

            // Returns an empty string on cancel, and every caller treats an empty result as "stop
            // without saving".
            if (fbd.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return ""; }

            return fbd.SelectedPath;
        }

        private static void ExcluirArquivoTemporario(string caminho)
        {
            // Any IO or access error is swallowed, because the file may still be locked. This also
            // runs from a process Exited event, where an uncaught exception would not reach this
            // window's handlers.
            try { if (File.Exists(caminho)) { File.Delete(caminho); } }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// Builds the destination path from the file-name part only. Example: folder "C:\Saida" and
        /// name "..\x.txt" give "C:\Saida\x.txt". A null or empty name resolves to the folder
        /// itself, which fails the prefix check and throws UnauthorizedAccessException.
        /// </summary>
        private static string CaminhoNaPasta(string pasta, string nomeArquivo)
        {
            string baseCompleta = Path.TrimEndingDirectorySeparator(Path.GetFullPath(pasta));
            string destino = Path.GetFullPath(Path.Combine(baseCompleta, Path.GetFileName(nomeArquivo ?? "")));
            // Requiring the base plus a separator as prefix keeps a sibling folder such as
            // "C:\SaidaOutra" from passing the check for "C:\Saida".
            if (!destino.StartsWith(baseCompleta + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)) { throw new UnauthorizedAccessException(); }
            return destino;
        }

        /// <summary>
        /// Atualizar Tela da Aplicação, baseado na aba que está selecionada.
        /// </summary>
        public void AtualizarTela()
        {
            ListViewItem lviRequisicao = lvItensRequisicao.SelectedItem as ListViewItem;
            lviRequisicao.Name = "lviRespostas";
            switch (lviRequisicao.Name)
            {
                // Nothing is reloaded for the overview entry.
                case "lviVisaoGeral":
                    break;
                case "lviRespostas":
                    CarregarListaDeRespostasDaRequisicao();
                    break;
            }
        }

        #region [==== Eventos ====]
        #region [====== Janela ======]
        /// <summary>
        /// The ribbon is built before the side menu. Any failure is reported in a message box, and
        /// the window stays open.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();

                // The icon and the header background are looked up by the resource keys stored in
                // IconeJanela and Topo in the constructor.
                UCRibbonAreaAbas UCAbasMenu = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource
                };
                borderTopo.Child = UCAbasMenu;

                CarregarItensDeMenuListViewRequisicao();
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }
        #endregion
        #region [====== Ribbon ======]

        private void btnExecutarRequisicao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Opened modeless. Owner keeps it above this window and closes it together with
                // this window.
                Window pesquisaVisual = new PesquisaVisual(Requisicao.PesquisaVisual, this)
                {
                    Owner = this
                };
                pesquisaVisual.Show();
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }
        
        private void btnResponderRequisicao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The reply window receives the request and the active user id, and is also
                // modeless and owned by this window.
                Window requisicaoResponder = new RequisicaoResponder(Requisicao, UsuarioAtivoID)
                {
                    Owner = this
                };
                requisicaoResponder.Show();
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }
        
        private void btnSalvarArquivos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The count check reads ArquivosRequisicao, while the loop reads
                // lvAnexos.ItemsSource, which CarregarListaDeArquivosAnexos sets to that same
                // list.
                if (ArquivosRequisicao.Count == 0) { CbMessageBox.Show(Lang.Message("Nao_existem_arquivos_na_requisicao_a_serem_salvos_na_maquina"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso); return; }
                string caminho = SelecionarPasta();
                if (string.IsNullOrEmpty(caminho)) { return; }
                // Existing files with the same name are overwritten. If one write throws, the
                // files already written stay on disk and the success message is skipped.
                foreach (Arquivo anexo in lvAnexos.ItemsSource as List<Arquivo>) { System.IO.File.WriteAllBytes(CaminhoNaPasta(caminho, anexo.NomeArquivo), anexo.Binario); }
                CbMessageBox.Show(Lang.Message("Arquivos_salvos_com_sucesso"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }
        #endregion
        #region [====== Menu ======]
        private void LviVisaoGeral_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                grdVisaoGeral.Visibility = Visibility.Visible;
                // Hidden rather than Collapsed, so the hidden grid keeps its layout space.
                grdRespostas.Visibility = Visibility.Hidden;

                // The overview fields and lists are reloaded every time this entry is selected.
                CarregarCamposDaRequisicao();
                CarregarListaDeUsuariosDaRequisicao();
                CarregarListaDeArquivosAnexos();
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }

        private void LviRespostas_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                grdVisaoGeral.Visibility = Visibility.Hidden;
                grdRespostas.Visibility = Visibility.Visible;

                CarregarListaDeRespostasDaRequisicao();
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }
        #endregion
        #region [====== Anexos ======]
        private void lvAnexos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A fresh context menu is built on each right click, and only while an attachment
                // is selected.
                if (lvAnexos.SelectedItem != null)
                {
                    //Menu para abrir ou salvar o anexo em Disco:
                    ContextMenu cmContextoDoAnexo = new ContextMenu
                    {
                        Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint,
                        Style = System.Windows.Application.Current.Resources["MDContextMenu"] as System.Windows.Style
                    };

                    MenuItem micmAbrirArquivo = new MenuItem
                    {
                        Header = ColabHelper.CriarHeaderMenuDeContexto(Lang.Label("Abrir")),
                        Icon = new System.Windows.Controls.Image
                        {
                            Source = System.Windows.Application.Current.Resources["Abrir"] as System.Windows.Media.ImageSource,
                            Stretch = System.Windows.Media.Stretch.Uniform
                        },
                        Style = System.Windows.Application.Current.Resources["MDContextMenuItem"] as System.Windows.Style
                    };

                    micmAbrirArquivo.Click += MenuItemAbrirArquivo_Click;
                    cmContextoDoAnexo.Items.Add(micmAbrirArquivo);


                    MenuItem micmSalvarArquivo = new MenuItem
                    {
                        Header = ColabHelper.CriarHeaderMenuDeContexto(Lang.Label("Salvar_Arquivo")),
                        Icon = new System.Windows.Controls.Image
                        {
                            Source = System.Windows.Application.Current.Resources["Salvar"] as System.Windows.Media.ImageSource,
                            Stretch = System.Windows.Media.Stretch.Uniform
                        },
                        Style = System.Windows.Application.Current.Resources["MDContextMenuItem"] as System.Windows.Style
                    };

                    micmSalvarArquivo.Click += MenuItemSalvarArquivo_Click;
                    cmContextoDoAnexo.Items.Add(micmSalvarArquivo);

                    cmContextoDoAnexo.IsOpen = true;
                }
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }

        private void MenuItemSalvarArquivo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvAnexos.SelectedItem != null)
                {
                    // The selected item is cast to Arquivo and saved through the same folder
                    // picker and path check as the bulk save.
                    Arquivo anexoSalvar = lvAnexos.SelectedItem as Arquivo;
                    string caminho = SelecionarPasta();
                    if (string.IsNullOrEmpty(caminho)) { return; }
                    System.IO.File.WriteAllBytes(CaminhoNaPasta(caminho, anexoSalvar.NomeArquivo), anexoSalvar.Binario);
                    CbMessageBox.Show(Lang.Message("Arquivo_salvo_com_sucesso"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                }
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }
                                                    
        private void MenuItemAbrirArquivo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvAnexos.SelectedItem != null)
                {
                    Arquivo anexoAbrir = lvAnexos.SelectedItem as Arquivo;

                    // The attachment is written to its own full path, which is also the path
                    // handed to the shell and later deleted.
                    File.WriteAllBytes(anexoAbrir.NomeArquivoCompleto, anexoAbrir.Binario);

                    Process process = new Process
                    {
                        StartInfo =
                        {
                            UseShellExecute = true,
                            FileName = anexoAbrir.NomeArquivoCompleto
                        }
                    };

                    string caminhoTemporario = anexoAbrir.NomeArquivoCompleto;
                    // Exited fires only with EnableRaisingEvents set. It is raised on a
                    // thread-pool thread, which is why the cleanup helper catches its own errors.
                    process.EnableRaisingEvents = true;
                    process.Exited += (s, a) => ExcluirArquivoTemporario(caminhoTemporario);

                    // Start returns false when no new process was started, for example when the
                    // shell hands the file to an application that is already running. Exited then
                    // never fires, so deletion is deferred until this window closes.
                    if (!process.Start())
                    {
                        Closed += (s, a) => ExcluirArquivoTemporario(caminhoTemporario);
                    }
                }

            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }
        #endregion
        #region [====== Respostas ======]
        /// <summary>
        /// Public with a standard handler signature, so menu items built outside this class can use
        /// it.
        /// </summary>
        public void MenuItemExcluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UCRespostaColab selecionada = lvRespostas.SelectedItem as UCRespostaColab;
                // Only a No answer cancels; the deletion goes ahead on any other result.
                if (System.Windows.MessageBoxResult.No == CbMessageBox.Show(Lang.Message("Esta_acao_e_irreversivel_e_ira_excluir_os_anexos_no_banco_de_dados_Deseja_prosseguir_ML"), Lang.Label("Colab"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta)) { return; }
                (lvRespostas.ItemsSource as ObservableCollection<UCRespostaColab>).Remove(selecionada);
                // The reply is removed from the bound list before the database deletion, which
                // also receives the reply's attachments.
                ColabHelper.ExcluirRespostaColab(selecionada.Resposta.ID, selecionada.ArquivosAnexos, App.ConfiguracaoCaseboard.ConexaoColab);
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }

        /// <summary>
        /// Takes the attachment list as an extra argument instead of reading a selection, so it
        /// cannot be wired directly as an event handler and is called with the reply's files.
        /// </summary>
        public void MenuItemSalvarArquivosResposta_Click(object sender, RoutedEventArgs e, List<Arquivo> arquivosAnexos)
        {
            try
            {
                if (arquivosAnexos.Count == 0) { CbMessageBox.Show(Lang.Message("Nao_existem_arquivos_na_resposta_a_serem_salvos_na_maquina"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso); return; }
                string caminho = SelecionarPasta();
                if (string.IsNullOrEmpty(caminho)) { return; }
                // Uses the same path check as the request save. Same-named files overwrite each
                // other, and the last one written wins.
                foreach (Arquivo anexo in arquivosAnexos) { System.IO.File.WriteAllBytes(CaminhoNaPasta(caminho, anexo.NomeArquivo), anexo.Binario); }
                CbMessageBox.Show(Lang.Message("Arquivos_salvos_com_sucesso"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
            }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Turns a file name bound in XAML into the icon ImagemHelper finds for it.
    /// </summary>
    public class ConverterExtensaoIcone : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value throws on ToString. The error is shown in a message box and the binding
            // receives null, so no icon appears.
            try { return ImagemHelper.FindIconForFilename(value.ToString(), true); }
            catch (Exception ex) { CbMessageBox.Show(ex.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro); return null; }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; any attempt to convert back throws.
            throw new NotSupportedException();
        }
    }
}
