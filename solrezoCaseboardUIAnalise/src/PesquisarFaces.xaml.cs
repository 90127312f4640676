/*
 * Lets the user load face images, pick some of them, and search for similar faces among the faces
 * already detected in the device files given to the constructor. The constructor flattens those
 * per-file face groups into one list of file/face pairs. Each loaded face gets a control in the
 * left list and a matching horizontal result row, linked by a random id. A search turns each
 * selected face's own percentage into a cutoff and compares its 128-value feature vector with
 * every stored face by Euclidean distance. It then shows the best matches in that face's row,
 * bordered in the owning device's colour; clicking a match previews it and double-clicking opens
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using DlibDotNet;
using Syncfusion.Windows.Shared;
using Matrix = DlibDotNet.Matrix<float>;

namespace _solrezo.Caseboard.UI.Analise
{

    public partial class PesquisarFaces : ChromelessWindow
    {
        #region ---------------- Atributos e Propriedades ------------------

        /// <summary>
        /// One entry per detected face, each paired with the file it came from; filled once by
        /// PrepararFaces and scanned in full by every PesquisarFace call.
        /// </summary>
        private List<ArquivoFace> ArquivosFaces { get; set; }
        /// <summary>
        /// Used only to map a matching file back to its device, which gives the result border
        /// colour; matches whose file maps to no device are not shown.
        /// </summary>
        private List<Dispositivo> Dispositivos { get; set; }

        public string TituloJanela
        {
            get { return Title; }
            set { Title = value; }
        }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed from CorJanela on every read rather than stored.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(this.CorJanela);

        #endregion
        #region ---------------- Construtores ------------------

        /// <summary>
        /// construtor
        /// </summary>
        public PesquisarFaces(List<Dispositivo> dispositivos, List<ArquivoFaces> facesParaPesquisa)
        {
            // Must run before anything else here, because the named XAML elements such as
            // sbStatusBar are only assigned by it.
            InitializeComponent();

            // Bindings are registered before the window loads, so the ribbon buttons created later
            // in the Loaded handler already route to these handlers.
            CarregarEventosRoteados();

            TituloJanela = Lang.Label("Reconhecimento_Facial");
            IconeJanela = "ReconhecimentoFacial";
            Topo = "Topo_Reconhecimento_Facial";
            // The `as` cast yields null if the resource is missing or is not a SolidColorBrush,
            // and that null then flows into both backgrounds below.
            CorJanela =Application.Current.Resources["CorReconhecimentoFacial"] as SolidColorBrush;

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            Dispositivos = dispositivos;
            // Only the pairing is built here; no matrices are made until a search runs.
            PrepararFaces(facesParaPesquisa);
        }
        #endregion
        #region ---------------- addin no ribbon ------------------
        /// <summary>
        /// carrega os eventos roteados.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            // The commands are static and shared, but each window adds its own binding, so
            // invoking them reaches the handlers of the window where the button lives.
            CommandBindings.Add(new CommandBinding(btnCarregarImagem, btnCarregarImagem_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisarNosDispositivos, btnPesquisarNosDispositivos_Executed));
        }

        private List<Aba> abas = new List<Aba>();

        #region ---- Definição dos Botões ----
        /// <summary>
        /// Builds a single tab with two buttons divided by a separator; each button carries one of
        /// the static commands bound in CarregarEventosRoteados.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            var aba = new Aba("Página Inicial");
            BotaoRibbonHelper.CriarBotao(aba, "RecFacCarregarImagem", Lang.Label("Arquivos"), Lang.Label("Carregar_Imagem_ML"), btnCarregarImagem);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "EXC_Pesquisar_Dispositivo", Lang.Label("Pesquisar"), Lang.Label("Pesquisar_nos_Dispositivos_ML"), btnPesquisarNosDispositivos);
            abas.Add(aba);
        }

        #endregion
        public static RoutedCommand btnCarregarImagem = new RoutedCommand();
        public static RoutedCommand btnPesquisarNosDispositivos = new RoutedCommand();
        #endregion

        #region ----------Atributos-----------
        /// <summary>
        /// Whole-number percentage set by the general slider and pushed into every face control;
        /// Pesquisar reads each control's own text, not this property.
        /// </summary>
        public double PercentualCorte { get; set; } = 60;
        /// <summary>
        /// Maximum matches shown per face, kept between 0 and 500 in steps of 5 by the two buttons;
        /// at 0 the result loop stops before recording any match.
        /// </summary>
        private int QuantidadeLimite { get; set; } = 50;
        /// <summary>
        /// Faces the user loaded for searching; each one gets one control in lstFaces built by
        /// AtualizarListaDePesquisa.
        /// </summary>
        private List<FotoFace> FacesParaPesquisa { get; set; } = new List<FotoFace>();

        #endregion
        /// <summary>
        /// Rebuilds both panels from scratch, so any results already on screen are discarded. For
        /// each face, a fresh id is stored as the control's Tag and forms the row panel's Name
        /// ("stk" + id), which is how Pesquisar later finds the row that belongs to a selected
        /// face.
        /// </summary>
        private void AtualizarListaDePesquisa()
        {
            lstFaces.Children.Clear();
            stkFacesSemelhantes.Children.Clear();

            foreach (FotoFace face in this.FacesParaPesquisa)
            {
                string id = ShortID.Generate(10, false, false);
                UCFotofaceIdentificado foto = new UCFotofaceIdentificado(face);
                foto.Tag = id;

                StackPanel stkFacesSimilaresFoto = new StackPanel();
                stkFacesSimilaresFoto.Name = "stk" + id;
                stkFacesSimilaresFoto.Orientation = Orientation.Horizontal;
                stkFacesSimilaresFoto.Height = 120;
                stkFacesSimilaresFoto.Tag = id;
                stkFacesSimilaresFoto.VerticalAlignment = VerticalAlignment.Top;

                // The row sits inside a horizontally scrolling viewer, and the viewer is what goes
                // into stkFacesSemelhantes, so rows appear in the same order as the face controls.
                ScrollViewer sv = new ScrollViewer();
                sv.Height = 140;
                sv.CanContentScroll = true;
                sv.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                sv.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                sv.Content = stkFacesSimilaresFoto;
                sv.Margin = new Thickness(0, 0, 0, 5);
                stkFacesSemelhantes.Children.Add(sv);

                var contexto = ContextMenuHelper.CriarMenuDeContexto();
                // The lambda captures this iteration's panel, viewer and control, so "Excluir"
                // removes exactly this face and its own result row.
                ContextMenuHelper.CriarItem(Lang.Label("Excluir"), contexto, "Excluir", (s, e) => ItemExcluir_Click(s, e, stkFacesSimilaresFoto, sv, foto), null);

                foto.ContextMenu = contexto;

                lstFaces.Children.Add(foto);
            }
        }

        /// <summary>
        /// Example: two files holding 3 and 1 faces give 4 entries, and the first three share the
        /// same Arquivo.
        /// </summary>
        private void PrepararFaces(List<ArquivoFaces> facesParaPesquisa)
        {
            ArquivosFaces = new List<ArquivoFace>();

            foreach (var face in facesParaPesquisa)
            {
                foreach (var foto in face.Faces)
                {
                    ArquivosFaces.Add(new ArquivoFace { Arquivo = face.Arquivo, Face = foto });
                }
            }
        }

        private void Pesquisar()
        {
            // oculta botao para acessar arquivo e textbox do path do arquivo. ira aparecer quando alguma foto for selecionada.
            this.txtArquivo.Visibility = System.Windows.Visibility.Hidden;
            this.btnAbrir.Visibility = System.Windows.Visibility.Hidden;
            this.txtNomeArquivo.Text = "";
            this.imgFotoOriginal.Source = null;
            

            bool achouAlgo = false;

            foreach (UCFotofaceIdentificado ucFoto in lstFaces.Children.OfType<UCFotofaceIdentificado>().Where(x => x.Selecionado))
            {
                // Text such as "60%" becomes 0.6; the conversion uses the current culture, and
                // text that is not a number throws, which the command handler's catch reports.
                double percetual = (Convert.ToDouble(ucFoto.tbValor.Text.Replace("%", "")) / 100);
                var face = ucFoto.Face;

                // pesquisar todas as fotos do celular contendo essa face
                var semelhantes = PesquisarFace(face, percetual);

                // criar uma lista com as maiores 
                string name = "stk" + ucFoto.Tag;
                // Relies on the "stk" + Tag naming set up in AtualizarListaDePesquisa.
                StackPanel stkFacesSimilaresFoto = ObjetoVisualHelper.FindChild(stkFacesSemelhantes, name, typeof(StackPanel)) as StackPanel;
                stkFacesSimilaresFoto.Children.Clear();

                var contador = 0;
                // Best matches come first. The counter counts only matches actually added, so
                // skipped ones do not use up the limit.
                foreach (var face1 in semelhantes.OrderByDescending(x => x.Semelhanca))
                {
                    if (contador == QuantidadeLimite) break;

                    // This is set before the device check, so a match whose file maps to no device
                    // still suppresses the "no results" message even though nothing is shown for
                    // it.
                    achouAlgo = true;

                    var dispositivo =
                        ExploradorCelularesHelper.GetDispositivoPelaURLDoArquivos(this.Dispositivos, face1.Face.NomeArquivo);

                    if (dispositivo == null) continue;

                    UCFotoFaceSemelhante foto = new UCFotoFaceSemelhante(face1);
                    foto.spSelecionar.Visibility = System.Windows.Visibility.Collapsed;
                    foto.MouseDoubleClick += Semelhante_MouseDoubleClick;
                    foto.MouseLeftButtonUp += Semelhante_MouseLeftButtonUp;
                    // The border colour identifies which device the matching file belongs to.
                    foto.bdBorda.BorderBrush = dispositivo.Cor;
                    foto.bdBorda.BorderThickness = new Thickness(2);
                    stkFacesSimilaresFoto.Children.Add(foto);
                    contador++;
                }
            }

            // The message appears only when no selected face produced any match, or when the limit
            // is 0.
            if(!achouAlgo)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_resultado_para_as_faces_selecionadas") , Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        
        /// <summary>
        /// ir para a imagem semelhante
        /// </summary>
        void Semelhante_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A sender of another type throws InvalidCastException, which the catch reports;
                // the null check covers only a null sender.
                var semelhante = (UCFotoFaceSemelhante)sender;
                if(semelhante == null) return;

                var url = semelhante.Face.NomeArquivo;
                if(string.IsNullOrEmpty(url)) return;

                // With UseShellExecute, the file path opens in whatever program the system
                // associates with it.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        void Semelhante_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var semelhante = (UCFotoFaceSemelhante)sender;
                if (semelhante == null) return;

                var url = semelhante.Face.NomeArquivo;
                if (string.IsNullOrEmpty(url)) return;

                // deixa visivel botao para acessar arquivo e textbox do path do arquivo.
                this.txtArquivo.Visibility = System.Windows.Visibility.Visible;
                this.btnAbrir.Visibility = System.Windows.Visibility.Visible;
                this.txtNomeArquivo.Text = url;
                // Shows the whole source image of the clicked match next to the file path, which
                // btnAbrir can open.
                System.Windows.Media.Imaging.BitmapImage imagem = ImagemHelper.imagemBitmapDeUriString(url);
                imgFotoOriginal.Source = imagem;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// A linear scan of every stored face. Similarity is 1 minus the Euclidean distance between
        /// the two 1x128 feature vectors. Example: a distance of 0.35 gives 0.65, which passes a
        /// 0.6 cutoff and is stored as Semelhanca 65. A distance above 1 gives a negative score
        /// that no cutoff of 0 or more keeps.
        /// </summary>
        private List<FotoFaceSemelhanca> PesquisarFace(FotoFace fotoFace, double percentualCorte)
        {            
            List<FotoFaceSemelhanca> retorno = new List<FotoFaceSemelhanca>();
            // Features must supply the 128 values this matrix shape expects.
            var matrizFace = new Matrix(fotoFace.Features, 1, 128);


            for (uint idx = 0; idx < ArquivosFaces.Count; ++idx)
            {
                // recupera as informações do arquivo da foto, e cria matrix.
                Matrix resultado = new Matrix(ArquivosFaces[(int)idx].Face.Features, 1, 128);


                // pesquisando face. Compara Matrix criada a partir do arquivo com a matrix da face.
                double length = Dlib.Length(resultado - matrizFace);

                if (1.0 - length > percentualCorte)
                {
                    var fotoSemelhante = new FotoFaceSemelhanca { Face = ArquivosFaces[(int)idx].Face, Semelhanca = (1.0 - length) * 100.0 };
                    // This writes into the shared Face object held in ArquivosFaces, so the full
                    // path stays on it for later searches; the device lookup and the click
                    // handlers read this path.
                    fotoSemelhante.Face.NomeArquivo = ArquivosFaces[(int)idx].Arquivo.FullName;
                    retorno.Add(fotoSemelhante);
                }
            }
            return retorno;
        }

        #region ---------------- Evento roteados ---------------
        private void btnCarregarImagem_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var telaCarregamento = new ReconhecimentoFacial_CarregarImagem();
                telaCarregamento.Owner = this;

                // New faces are appended to those already loaded, and the rebuild that follows
                // clears every result row shown so far.
                if (telaCarregamento.ShowDialog() == true)
                {
                    this.FacesParaPesquisa.AddRange(telaCarregamento.FacesSelecionadas);
                    AtualizarListaDePesquisa();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnPesquisarNosDispositivos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Searching needs at least one ticked face; otherwise only a notice is shown.
                if (!lstFaces.Children.OfType<UCFotofaceIdentificado>().Any(x => x.Selecionado))
                {
                    CbMessageBox.Show(Lang.Label("Nenhuma_face_selecionada") ,  Lang.Label("Reconhecimento_Facial"));
                    return;
                }

                // The wait cursor lasts for the search, and finally puts back the arrow cursor
                // even if the search throws.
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

        #endregion
        /// <summary>
        /// atualiza o percentual de todas as fotos.
        /// </summary>
       private void sliderPercetualGeral_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Rounded to a whole number; for example, 59.6 becomes 60.
            PercentualCorte = Math.Round(((Slider)sender).Value, 0);

            // The null checks cover the case where ValueChanged fires while the XAML is still
            // loading, before the named fields are assigned.
            if (tbPercenturalGeral != null)
            {
                this.tbPercenturalGeral.Text = PercentualCorte.ToString();
            }

            if (lstFaces != null)
            {
                // The cast is on every child, which holds because AtualizarListaDePesquisa adds
                // only UCFotofaceIdentificado controls to lstFaces.
                foreach (UCFotofaceIdentificado foto in lstFaces.Children)
                {
                    foto.sliderPercetual.Value = PercentualCorte;
                    foto.tbValor.Text = PercentualCorte + "%";
                }
            }
        }

       /// <summary>
       /// seleciona todas as faces identificadas para pesquisa.
       /// </summary>
       private void ckSelectionarTodos_Checked(object sender, RoutedEventArgs e)
       {
           try
           {
               // Ticking the box selects every face and clearing it deselects every face; with no
               // faces loaded, the box is turned back off.
               if (((CheckBox) sender).IsChecked == true)
               {
                   if (lstFaces.Children.OfType<UCFotofaceIdentificado>().Any())
                   {
                       //acessa a lista de UcFotoFaces para selecionar tds as faces.
                       foreach (UCFotofaceIdentificado foto in lstFaces.Children.OfType<UCFotofaceIdentificado>())
                       {
                           foto.ckSelecionado.IsChecked = true;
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
                   foreach (UCFotofaceIdentificado foto in lstFaces.Children.OfType<UCFotofaceIdentificado>())
                   {
                       foto.ckSelecionado.IsChecked = false;
                   }
               }
           }
           catch
           {
           }
       }

        /// <summary>
        /// diminui o limite de busca em 5 unidades.
        /// </summary>
        private void btnQtdCorteMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Example: at 3, subtracting 5 would go negative, so the limit becomes 0.
                if (this.QuantidadeLimite - 5 < 0)
                {
                    this.QuantidadeLimite = 0;
                }
                else
                {
                    this.QuantidadeLimite -= 5;
                }

                this.tbqtdCorte.Text = this.QuantidadeLimite.ToString();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// aumenta o limite de busca em 5 unidades.
        /// </summary>
        private void btnQtdCorteMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Example: at 498, adding 5 would pass 500, so the limit becomes 500.
                if (this.QuantidadeLimite + 5 > 500)
                {
                    this.QuantidadeLimite = 500;
                }
                else
                {
                    this.QuantidadeLimite += 5;
                }

                this.tbqtdCorte.Text = this.QuantidadeLimite.ToString();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// scroll viewwer sicronizados
        /// </summary>
        private void ScroolSincronizadoScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Whichever viewer scrolled, the other is moved to the same offsets, so the face list
            // and the result rows stay lined up.
            if (sender == sclFaces)
            {
                // Let the second scrollviewer scroll exactly as the first one.
                sclFacesComparacao.ScrollToVerticalOffset(e.VerticalOffset);
                sclFacesComparacao.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
            else
            {
                // Let the first scrollviewer scroll exactly as the second one.
                sclFaces.ScrollToVerticalOffset(e.VerticalOffset);
                sclFaces.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
        }

        private void ItemExcluir_Click(object sender, RoutedEventArgs e, StackPanel stkFacesSimilaresFoto, ScrollViewer scrollViewer, UCFotofaceIdentificado foto)
        {
            try
            {
                // excluir informacoes da pesquisa anterior
                stkFacesSimilaresFoto.Children.Clear();
                // Clearing Content detaches the panel from the viewer before the viewer itself is
                // removed.
                scrollViewer.Content = null;

                // Removes the first entry equal to this control's face, so a later search or
                // rebuild no longer includes it.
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
        /// abrir arquivo em um programa externo, descrito no computador
        /// </summary>
        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(this.txtNomeArquivo.Text))
                {
                    return;
                }

                // Nothing happens when the path does not point to an existing file.
                if (!File.Exists(this.txtNomeArquivo.Text))
                {
                    return;
                }

                Process.Start(new ProcessStartInfo(this.txtNomeArquivo.Text) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }


        /// <summary>
        /// The ribbon is built here instead of in the constructor; the icon and header images are
        /// looked up by the resource keys set there.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.PreencherAbasERibbons();
            var controle = new UCRibbonAreaAbas(this.abas) { CorJanela = this.CorJanela, ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource, ImagemBackground = Application.Current.Resources[Topo] as ImageSource };
            borderTopo.Child = controle;

            // Shows the starting cutoff of 60 until the slider changes it.
            tbPercenturalGeral.Text = this.PercentualCorte.ToString();
        }

        /// <summary>
        /// Before the window closes, stops and releases the mini media player if one is found
        /// inside grdMaster.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // parar media player mini
                var um = ObjetoVisualHelper.FindChild(this.grdMaster, "uCMediaPlayerMini",
                    typeof(UCMediaPlayerMini)) as UCMediaPlayerMini;
                if (um != null)
                {
                    um.MPlayer.Stop();
                    um.MPlayer.Close();
                    um.MPlayer = null;
                    um = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }


    }
}
