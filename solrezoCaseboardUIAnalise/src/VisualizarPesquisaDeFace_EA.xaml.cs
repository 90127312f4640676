/*
 * Shows a window that searches face descriptors from the given collections for faces similar to
 * query faces the user loads. The constructor collects face records from each collection's
 * evidence files and flattens them into one entry per face in ArquivosFaces. Loading images adds
 * query faces and rebuilds two parallel panels: each query control on the left is linked to a
 * horizontal results row on the right by a short ID kept in Tag and in the row's Name. A search
 * compares 128-value descriptors by Euclidean distance, keeps those above the face's cutoff, and
 * shows the best ones bordered in their collection's color. Clicking a result previews it,
 * double-clicking opens it and right-clicking builds the file explorer's context menu.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using DlibDotNet;
using Microsoft.Win32;
using Newtonsoft.Json;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Xml.XPath;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class VisualizarPesquisaDeFace_EA : ChromelessWindow
    {
        #region PROPERTIES

        /// <summary>
        /// One entry per detected face, filled by PrepararFaces; PesquisarFace scans the whole list
        /// for every query face.
        /// </summary>
        private List<ArquivoFace> ArquivosFaces { get; set; }
        private List<Colecao> Colecoes { get; set; }
        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        private ExploradorDeArquivos ExploradorDeArquivos { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read.
        /// </summary>
        public Brush _corJanelaEscura { get { return _solrezo.UTILS.ImagemHelper.EscurecerCor(CorJanela); } }
        #endregion

        #region COMMANDS ROUTED

        /// <summary>
        /// Both commands are bound in CarregarEventosRoteados and attached to the ribbon buttons
        /// built in PreencherAbasERibbons.
        /// </summary>
        public static RoutedCommand btnCarregarImagem = new RoutedCommand();
        public static RoutedCommand btnPesquisarNosDispositivos = new RoutedCommand();
        /// <summary>
        /// Runs in the constructor, so the bindings exist before the ribbon that raises these
        /// commands is built in the Loaded handler.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnCarregarImagem, btnCarregarImagem_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisarNosDispositivos, btnPesquisarNosDispositivos_Executed));
        }

        #endregion

        /// <summary>
        /// Global cutoff set by the window slider and copied into every query face's own slider and
        /// text; Pesquisar reads each face's text, not this property.
        /// </summary>
        public double PercentualCorte { get; set; } = 60;
        /// <summary>
        /// Maximum results shown per query face, stepped by 5 within 0 to 500. At 0 the loop in
        /// Pesquisar breaks before its first item, so no result is shown and the no-result message
        /// appears.
        /// </summary>
        private int QuantidadeLimite { get; set; } = 50;
        /// <summary>
        /// Builds the single "Página Inicial" tab with the load and search buttons; the tab list is
        /// handed to the ribbon area in ChromelessWindow_Loaded.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba abaPagina_Inicial = new Aba("Página Inicial", false, true, "");
            BotaoRibbonHelper.CriarBotao(abaPagina_Inicial, "RecFacCarregarImagem", Lang.Label("Arquivos"), Lang.Label("Carregar_Imagem_ML"), btnCarregarImagem);
            BotaoRibbonHelper.CriarSeparador(abaPagina_Inicial);
            BotaoRibbonHelper.CriarBotao(abaPagina_Inicial, "EXC_Pesquisar_Dispositivo", Lang.Label("Pesquisar"), Lang.Label("Pesquisar_nas_colecoes"), btnPesquisarNosDispositivos);
            abas.Add(abaPagina_Inicial);
        }

        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Query faces; each one is shown as a UCFotofaceIdentificado in lstFaces.
        /// </summary>
        private List<FotoFace> FacesParaPesquisa { get; set; } = new List<FotoFace>();
        /// <summary>
        /// Face-analysis records that have at least one face, gathered from all collections in the
        /// constructor.
        /// </summary>
        private List<ArquivoFacesEA> FacesParaAnalisar { get; set; } = new List<ArquivoFacesEA>();
        public VisualizarPesquisaDeFace_EA(ExploradorDeArquivos exploradorDeArquivos, List<Colecao> colecoes)
        {
            InitializeComponent();
            CarregarEventosRoteados();
            TituloJanela = Lang.Label("Reconhecimento_Facial");
            IconeJanela = "ReconhecimentoFacial";
            Topo = "Topo_Reconhecimento_Facial";
            // The `as` cast yields null if the resource is missing or is not a SolidColorBrush.
            CorJanela = Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            ExploradorDeArquivos = exploradorDeArquivos;
            Colecoes = colecoes;
            foreach (var colecao in Colecoes)
            {
                // Takes evidence files whose extension is in the valid set, then their
                // face-analysis records, and keeps only records with at least one face.
                FacesParaAnalisar.AddRange((colecao.Evidencias.SelectMany(x => x.ArquivosDaEvidencia.Where(arq => ForenseHelper._formatosValidosYoloFaces.Contains(arq.Extensao))))
                    .SelectMany(x => x.ArquivosFaceEA).Where(x => x.Faces.Count > 0));
            }
            PrepararFaces(FacesParaAnalisar);
        }
        /// <summary>
        /// Rebuilds both panels from scratch, so earlier search results are dropped. Each query
        /// face gets a new 10-character ID that links its control and its results row; Pesquisar
        /// later finds the row by the name "stk" plus that ID.
        /// </summary>
        private void AtualizarListaDePesquisa()
        {
            lstFaces.Children.Clear();
            stkFacesSemelhantes.Children.Clear();
            foreach (var fotoFace in FacesParaPesquisa)
            {
                string guid = ShortID.Generate(10, false, false);
                UCFotofaceIdentificado foto = new UCFotofaceIdentificado(fotoFace);
                foto.Tag = guid;

                StackPanel stkFacesSimilaresFoto = new StackPanel();
                stkFacesSimilaresFoto.Name = "stk" + guid;
                stkFacesSimilaresFoto.Orientation = System.Windows.Controls.Orientation.Horizontal;
                stkFacesSimilaresFoto.Height = 120;
                stkFacesSimilaresFoto.Tag = guid;
                stkFacesSimilaresFoto.VerticalAlignment = VerticalAlignment.Top;
                // The 20 extra units over the row's 120 leave space for the horizontal scroll bar
                // when it appears.
                ScrollViewer scrollViewer = new ScrollViewer
                {
                    Height = 140,
                    CanContentScroll = true,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Content = stkFacesSimilaresFoto,
                    Margin = new Thickness(0, 0, 0, 5)
                };

                stkFacesSemelhantes.Children.Add(scrollViewer);

                MenuItem itemExcluir = new MenuItem
                {
                    Header = Lang.Label("Excluir")
                };
                // The lambda captures this face's own row, scroll viewer and control, so Excluir
                // removes exactly the matching pair.
                itemExcluir.Click += (s, e) => ItemExcluir_Click(s, e, stkFacesSimilaresFoto, scrollViewer, foto);
                ContextMenu cMenu = new ContextMenu();
                cMenu.Items.Add(itemExcluir);
                foto.ContextMenu = cMenu;

                lstFaces.Children.Add(foto);
            }

        }
        /// <summary>
        /// Makes one ArquivoFace per face, copying the record's collection guid and file; records
        /// with null Faces are skipped.
        /// </summary>
        void PrepararFaces(List<ArquivoFacesEA> facesParaPesquisa)
        {
            this.ArquivosFaces = new List<ArquivoFace>();
            foreach (var item in facesParaPesquisa)
            {
                if (item.Faces != null)
                {
                    foreach (var face in item.Faces)
                    {
                        this.ArquivosFaces.Add(new ArquivoFace()
                        {
                            GuidDispositivo = item.GuidColecao,
                            Arquivo = item.Arquivo,
                            Face = face
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Clears the preview, then runs a search for each selected query face and fills that
        /// face's row with its matches.
        /// </summary>
        private void Pesquisar()
        {
            txtArquivo.Visibility = Visibility.Hidden;
            btnAbrir.Visibility = Visibility.Hidden;
            txtNomeArquivo.Text = "";
            imgFotoOriginal.Source = null;

            // Becomes true as soon as any match is iterated for any selected face, so the message
            // below appears only when no selected face had a match above its cutoff, or the limit
            // is 0.
            bool semResultado = false;
            foreach (var fotoIdentificada in lstFaces.Children.OfType<UCFotofaceIdentificado>().Where(x => x.Selecionado))
            {
                double percentual = Convert.ToDouble(fotoIdentificada.tbValor.Text.Replace("%", "")) / 100;
                var fotoFace = fotoIdentificada.Face;
                List<FotoFaceSemelhanca> listaResultadoPesquisa = PesquisarFace(fotoFace, percentual);
                string guidStackPanel = "stk" + fotoIdentificada.Tag.ToString();
                // Finds the row created for this face in AtualizarListaDePesquisa through the
                // shared ID.
                StackPanel stkFacesSimilaresFoto = ObjetoVisualHelper.FindChild(stkFacesSemelhantes, guidStackPanel, typeof(StackPanel)) as StackPanel;
                stkFacesSimilaresFoto.Children.Clear();


                int contador = 0;
                // The highest similarity is shown first; the limit check runs before each item is
                // added.
                foreach (var item in listaResultadoPesquisa.OrderByDescending(x => x.Semelhanca))
                {
                    if (contador == QuantidadeLimite)
                    {
                        break;
                    }
                    semResultado = true;

                    // The match's Guid is the record's GuidColecao; matches with no collection in
                    // Colecoes are skipped and do not count toward the limit.
                    Colecao colecao = GetColecaoPelaURLDoArquivos(this.Colecoes, item.Guid);
                    if (colecao != null)
                    {
                        UCFotoFaceSemelhante fotoSemelhante = new UCFotoFaceSemelhante(item);

                        fotoSemelhante.spSelecionar.Visibility = Visibility.Collapsed;

                        fotoSemelhante.MouseDoubleClick += Semelhante_MouseDoubleClick;
                        fotoSemelhante.MouseLeftButtonUp += Semelhante_MouseLeftButtonUp;
                        fotoSemelhante.MouseRightButtonUp += Semelhante_MouseRightButtonUp;

                        // The border takes the collection's color, so results from different
                        // collections can be told apart.
                        fotoSemelhante.bdBorda.BorderBrush = colecao.Cor;
                        fotoSemelhante.bdBorda.BorderThickness = new Thickness(2);

                        stkFacesSimilaresFoto.Children.Add(fotoSemelhante);
                        contador++;
                    }
                }
            }
            if (!semResultado)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_resultado_para_as_faces_selecionadas"), Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Matches the guid against EntidadeColecao.Guid and returns null when no collection has
        /// it.
        /// </summary>
        public static Colecao GetColecaoPelaURLDoArquivos(List<Colecao> colecoes, string guid)
        {
            return colecoes.FirstOrDefault(x => x.EntidadeColecao.Guid == guid);
        }
        /// <summary>
        /// Opens the matched file with the shell's default program; any exception is shown in a
        /// message box.
        /// </summary>
        private void Semelhante_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UCFotoFaceSemelhante fotoSemelhante = (UCFotoFaceSemelhante)sender;
                if (fotoSemelhante == null)
                {
                    return;
                }

                // NomeArquivo was set to the file's full path in PesquisarFace.
                string url = fotoSemelhante.Face.NomeArquivo;
                if (string.IsNullOrEmpty(url))
                {
                    return;
                }
                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(url)
                {
                    UseShellExecute = true
                };
                System.Diagnostics.Process.Start(info);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows the matched file's path and image in the preview area and reveals the open button,
        /// which btnAbrir_Click and StackPanel_MouseRightButtonUp then use.
        /// </summary>
        private void Semelhante_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UCFotoFaceSemelhante fotoSemelhante = (UCFotoFaceSemelhante)sender;
                if (fotoSemelhante == null)
                {
                    return;
                }

                string url = fotoSemelhante.Face.NomeArquivo;
                if (string.IsNullOrEmpty(url))
                {
                    return;
                }

                txtArquivo.Visibility = Visibility.Visible;
                btnAbrir.Visibility = Visibility.Visible;
                txtNomeArquivo.Text = url;
                BitmapImage biImg = ImagemHelper.imagemBitmapDeUriString(url);
                imgFotoOriginal.Source = biImg;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Finds the explorer's file entry by full path and asks the explorer to build its context
        /// menu.
        /// </summary>
        private void Semelhante_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UCFotoFaceSemelhante fotoSemelhante = (UCFotoFaceSemelhante)sender;
                if (fotoSemelhante == null)
                {
                    return;
                }

                string url = fotoSemelhante.Face.NomeArquivo;
                if (string.IsNullOrEmpty(url))
                {
                    return;
                }

                FileInfo arquivo = new FileInfo(url);
                // First throws when no entry has this path; the catch below shows the message.
                var arqEv = ExploradorDeArquivos.ArquivosDoAmbiente.First(x => x.Caminho == arquivo.FullName);
                ExploradorDeArquivos.MontarMenuDeContexto(arqEv, null);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Wraps both descriptors as 1×128 matrices; Dlib.Length of their difference is the
        /// Euclidean distance, and the score is 1 minus that distance. With cutoff 0.60, distance
        /// 0.35 scores 0.65 and is kept with Semelhanca 65, while distance 0.45 scores 0.55 and is
        /// dropped. Distances above 1 give negative scores.
        /// </summary>
        private List<FotoFaceSemelhanca> PesquisarFace(FotoFace fotoFace, double percentualCorte)
        {
            List<FotoFaceSemelhanca> fotoFaceSemelhante = new List<FotoFaceSemelhanca>();

            var matrix2 = new Matrix<float>(fotoFace.Features, 1, 128);
            for (uint i = 0; i < ArquivosFaces.Count; i++)
            {
                var matrix1 = new Matrix<float>(ArquivosFaces[(int)i].Face.Features, 1, 128);
                double similaridade = Dlib.Length(matrix1 - matrix2);

                // Strict comparison: a score exactly equal to the cutoff is dropped.
                if ((1 - similaridade) > percentualCorte)
                {
                    var colecao = new FotoFaceSemelhanca()
                    {
                        Guid = ArquivosFaces[(int)i].GuidDispositivo,
                        Face = ArquivosFaces[(int)i].Face,
                        Semelhanca = ((1 - similaridade) * 100)
                    };

                    // Writes the path onto the Face object held in ArquivosFaces, not a copy, so
                    // that face keeps the path afterwards; the result controls read it to preview
                    // and open the file.
                    colecao.Face.NomeArquivo = ArquivosFaces[(int)i].Arquivo.FullName;
                    fotoFaceSemelhante.Add(colecao);
                }
            }

            return fotoFaceSemelhante;
        }

        /// <summary>
        /// Shows the image-loading dialog owned by this window; only a true result appends its
        /// selected faces and rebuilds the panels.
        /// </summary>
        private void btnCarregarImagem_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ReconhecimentoFacial_CarregarImagem facesAdd = new ReconhecimentoFacial_CarregarImagem
                {
                    Owner = this
                };
                var result = facesAdd.ShowDialog();
                if (result == true)
                {
                    // Faces are appended without a duplicate check.
                    this.FacesParaPesquisa.AddRange(facesAdd.FacesSelecionadas);
                    AtualizarListaDePesquisa();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Requires at least one selected query face, runs the search under the face-search wait
        /// cursor, and always restores the arrow cursor afterwards.
        /// </summary>
        private void btnPesquisarNosDispositivos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (lstFaces.Children.OfType<UCFotofaceIdentificado>().ToList().Where(x => x.Selecionado).ToList().Count <= 0)
                {
                    CbMessageBox.Show(Lang.Label("Nenhuma_face_selecionada"), Lang.Label("Reconhecimento_Facial"));
                    return;
                }
                using (new WaitCursor(TipoCursor.PesquisaFace))
                {
                    Pesquisar();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// WPF can raise ValueChanged while InitializeComponent is still running, before the named
        /// elements are assigned, hence the null checks. The value is rounded to a whole number and
        /// pushed to every query face, replacing their individual cutoffs.
        /// </summary>
        private void sliderPercetualGeral_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            PercentualCorte = Math.Round(((Slider)sender).Value, 0);
            if (tbPercenturalGeral != null)
            {
                tbPercenturalGeral.Text = PercentualCorte.ToString();
            }
            if (lstFaces != null)
            {
                // Every child is a UCFotofaceIdentificado, since AtualizarListaDePesquisa only
                // adds that type here.
                foreach (UCFotofaceIdentificado item in lstFaces.Children)
                {
                    item.sliderPercetual.Value = PercentualCorte;
                    item.tbValor.Text = PercentualCorte.ToString() + "%";
                }
            }
        }

        /// <summary>
        /// Checks or unchecks every query face. With no faces, it shows a message and unchecks the
        /// box again; exceptions are ignored.
        /// </summary>
        private void ckSelectionarTodos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (((CheckBox)sender).IsChecked == true)
                {
                    if (lstFaces.Children.OfType<UCFotofaceIdentificado>().Any())
                    {
                        foreach (UCFotofaceIdentificado item in lstFaces.Children.OfType<UCFotofaceIdentificado>())
                        {
                            item.ckSelecionado.IsChecked = true;
                        }
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Nenhuma_face_encontrada_para_a_selecao"));
                        ((CheckBox)sender).IsChecked = false;
                    }
                }
                else
                {
                    foreach (UCFotofaceIdentificado item in lstFaces.Children.OfType<UCFotofaceIdentificado>())
                    {
                        item.ckSelecionado.IsChecked = false;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lowers the limit by 5 without going below 0, e.g. 3 becomes 0.
        /// </summary>
        private void btnQtdCorteMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((QuantidadeLimite - 5) < 0)
                {
                    this.QuantidadeLimite = 0;
                }
                else
                {
                    this.QuantidadeLimite -= 5;
                }
                tbqtdCorte.Text = this.QuantidadeLimite.ToString();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Raises the limit by 5 without going above 500, e.g. 498 becomes 500.
        /// </summary>
        private void btnQtdCorteMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((QuantidadeLimite + 5) > 500)
                {
                    this.QuantidadeLimite = 500;
                }
                else
                {
                    this.QuantidadeLimite += 5;
                }

                tbqtdCorte.Text = this.QuantidadeLimite.ToString();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Keeps the query column and the results column at the same offsets, so each query face
        /// stays level with its results row, whichever of the two was scrolled.
        /// </summary>
        private void ScroolSincronizadoScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (sender == sclFaces)
            {
                sclFacesComparacao.ScrollToVerticalOffset(e.VerticalOffset);
                sclFacesComparacao.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
            else
            {
                sclFaces.ScrollToVerticalOffset(e.VerticalOffset);
                sclFaces.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
        }

        /// <summary>
        /// Clears the row and detaches it from its scroll viewer, then removes the face from the
        /// query list by reference and drops both controls from their panels.
        /// </summary>
        private void ItemExcluir_Click(object sender, RoutedEventArgs e, StackPanel stkFacesSimilaresFoto, ScrollViewer scrollViewer, UCFotofaceIdentificado foto)
        {
            try
            {
                stkFacesSimilaresFoto.Children.Clear();
                scrollViewer.Content = null;
                FacesParaPesquisa.Remove(foto.Face);
                lstFaces.Children.Remove(foto);
                stkFacesSemelhantes.Children.Remove(scrollViewer);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Opens the previewed file with the shell's default program, but only when a path is set
        /// and the file exists.
        /// </summary>
        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtNomeArquivo.Text))
                {
                    return;
                }
                if (!File.Exists(txtNomeArquivo.Text))
                {
                    return;
                }

                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(txtNomeArquivo.Text)
                {
                    UseShellExecute = true
                };
                System.Diagnostics.Process.Start(info);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same lookup as the result right-click, but for the file shown in the preview.
        /// </summary>
        private void StackPanel_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(txtNomeArquivo.Text))
                {
                    FileInfo arquivo = new FileInfo(txtNomeArquivo.Text);
                    var arqEv = this.ExploradorDeArquivos.ArquivosDoAmbiente.First(x => x.Caminho == arquivo.FullName);
                    this.ExploradorDeArquivos.MontarMenuDeContexto(arqEv, null);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the ribbon here using the icon and top-image resource keys set in the
        /// constructor, and shows the starting cutoff.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PreencherAbasERibbons();
            UCRibbonAreaAbas areaAbas = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource
            };
            borderTopo.Child = areaAbas;
            tbPercenturalGeral.Text = PercentualCorte.ToString();
        }

        /// <summary>
        /// Stops and closes a mini media player found in grdMaster, if there is one, before the
        /// window closes.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                UCMediaPlayerMini? ucMiniPlayer = ObjetoVisualHelper.FindChild(grdMaster, "uCMediaPlayerMini", typeof(UCMediaPlayerMini)) as UCMediaPlayerMini;
                if (ucMiniPlayer != null)
                {
                    ucMiniPlayer.MPlayer.Stop();
                    ucMiniPlayer.MPlayer.Close();
                    ucMiniPlayer.MPlayer = null;
                    ucMiniPlayer = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
