/*
 * Runs a file search inside a window and can send chosen hits to an AnaliseDeVinculos board.
 * btnProcurar_Click checks the filters. ResetarVariaveisDePesquisa then clears earlier results and
 * builds Dirs, either from the chosen folders or from every existing drive root. The CriarThread
 * methods start FileSearch threads per root and per extension and record each one in thrdList
 * under a generated name. AdicionarItemNaLista takes each hit's path and files it into the visible
 * list, _listaResultadoTudo and one category list. AtualizaStatusThread takes thread states and
 * returns the window to idle once no thread is running; NaoProcurandoArquivos and the static
 * botaoCancelarAcionado hold the idle and cancel state around the search. Category buttons swap
 * the list's source, the sort controls reorder it, and the btnEnviarParaBoard command turns the
 * selected rows into Entidade objects.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PesquisaEmArquivos.xaml
    /// </summary>
    public partial class PesquisaEmArquivos : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Default item configuration whose Provedor is "Arquivos". btnEnviarBoard_Executed assigns
        /// it before it calls CriarEntidadePequisaArquivo, which reads it at once, so building an
        /// entity any earlier would dereference null.
        /// </summary>
        private ItemPadrao itemPadrao;
        /// <summary>
        /// Ribbon tabs filled by PreencherAbasERibbons when the window loads, then handed to
        /// UCRibbonAreaAbas.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Reads and writes the window's Title directly, so setting it in the constructor changes
        /// the caption.
        /// </summary>
        public string TituloJanela
        {
            get { return base.Title; }
            set { base.Title = value; }
        }
        /// <summary>
        /// Resource key of the icon image. ChromelessWindow_Loaded looks it up in
        /// Application.Current.Resources, and a key that is missing there leaves the icon null.
        /// </summary>
        public string IconeJanela { get; set; }
        /// <summary>
        /// Resource key of the header background image, resolved the same way as IconeJanela.
        /// </summary>
        public string Topo { get; set; }
        /// <summary>
        /// Brush that paints the window, the status bar and the ribbon area. The constructor reads
        /// it from the CorPesquisasEmArquivos resource, and a missing resource or one that is not a
        /// SolidColorBrush leaves it null.
        /// </summary>
        public System.Windows.Media.Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed on every read by passing CorJanela to ImagemHelper.EscurecerCor, so it
        /// follows any later change of CorJanela.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(CorJanela);
            }
        }
        /// <summary>
        /// Signature matches AtualizaStatusThread: a thread name as stored in thrdList plus the
        /// state reported for it.
        /// </summary>
        public delegate void UpdateThreadStatusDelegate(string thrdName, SearchThreadState sts);
        /// <summary>
        /// Signature matches AdicionarItemNaLista, which takes the full path of one found file.
        /// </summary>
        public delegate void AddListBoxItemDelegate(string Text);

        /// <summary>
        /// Static routed command, so one instance is shared by every window of this type.
        /// CarregarEventosRoteados binds it to btnEnviarBoard_Executed on this window, and
        /// PreencherAbasERibbons attaches it to the ribbon button.
        /// </summary>
        public static System.Windows.Input.RoutedCommand btnEnviarParaBoard = new System.Windows.Input.RoutedCommand();
        /// <summary>
        /// Holds the parameters for the Origem attribute write; CriarEntidadePequisaArquivo
        /// rebuilds it on each call.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
        private List<ArquivoLocal> ListaArquivosLocal { get; set; } = new List<ArquivoLocal>();
        /// <summary>
        /// Standard entity attributes loaded once per window; CriarEntidadePequisaArquivo picks the
        /// one named Origem from them.
        /// </summary>
        List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        /// <summary>
        /// Window that opened this search. When it is an AnaliseDeVinculos, sent items go into its
        /// board instead of a new window.
        /// </summary>
        private object JanelaChamadora { get; set; }

        /// <summary>
        /// Folders shown in dgDiretorios. This list is kept in step with lstPastas: both are
        /// appended together and removed at the same grid index, so their orders must stay equal.
        /// </summary>
        List<string> listaDeDiretorio = new List<string>();
        /// <summary>
        /// Extensions chosen by the user, stored without dots because
        /// btnAdicionarExtensaoNaLista_Click strips them. When the list is not empty, each search
        /// root gets one thread per extension.
        /// </summary>
        List<string> listaDeExtensao = new List<string>();
        /// <summary>
        /// Folder paths used as search roots. When it is empty, ResetarVariaveisDePesquisa searches
        /// every drive root instead.
        /// </summary>
        List<string> lstPastas = new List<string>();
        /// <summary>
        /// Drive entries built by LoadDisks. Each starts with a two-character drive prefix that
        /// ResetarVariaveisDePesquisa cuts out.
        /// </summary>
        List<string> lstDrives = new List<string>();

        /// <summary>
        /// Rebuilt before each thread is created: either the content text or the file-name mask
        /// handed to FileSearch.
        /// </summary>
        string valorCampoTexto = "";
        string SearchForText = "";
        /// <summary>
        /// One dialog instance, reused for every folder pick.
        /// </summary>
        System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
        /// <summary>
        /// Search threads of the current search, looked up by index or by generated name.
        /// ResetarVariaveisDePesquisa empties it before new threads are added.
        /// </summary>
        ThreadList thrdList = new ThreadList();
        /// <summary>
        /// Search roots of the current search, rebuilt by ResetarVariaveisDePesquisa from lstPastas
        /// or lstDrives.
        /// </summary>
        System.Collections.ArrayList Dirs = new System.Collections.ArrayList();
        /// <summary>
        /// True while idle. It turns false when a search starts and back to true on cancel, on
        /// close, or when AtualizaStatusThread finds no running thread; AdicionarItemNaLista drops
        /// hits while it is true.
        /// </summary>
        private bool NaoProcurandoArquivos = true;
        /// <summary>
        /// Static, so one value is shared by every instance of this window. It is cleared when a
        /// search starts and raised on cancel or when the window closes during a search.
        /// </summary>
        public static bool botaoCancelarAcionado = false;
        /// <summary>
        /// Number of hits added through AdicionarItemNaLista in the current search, shown in
        /// txbContador and reset to zero when a new search begins.
        /// </summary>
        private int contador;
        /// <summary>
        /// Name of the category button pressed last. btnTipoPesquisa_Click compares against it to
        /// decide whether the sort controls go back to their defaults.
        /// </summary>
        private string btnTipoPesquisaAcionada = "btnTudo";

        /// <summary>
        /// Lower-case extension tables, each entry with its leading dot.
        /// CriarListasDeTiposDeExtensoes fills them and SepararPorTipoDeArquivo reads them to pick
        /// a category.
        /// </summary>
        public System.Collections.ArrayList _listaExtensaoDocumento = new System.Collections.ArrayList();
        public System.Collections.ArrayList _listaExtensaoImagem = new System.Collections.ArrayList();
        public System.Collections.ArrayList _listaExtensaoAudio = new System.Collections.ArrayList();
        public System.Collections.ArrayList _listaExtensaoVideo = new System.Collections.ArrayList();

        // Tipos de Listas para Resultado: Tudo, Documentos, Imagens, Áudios, Vídeos e Outros
        List<UCArquivo> _listaResultadoTudo = new List<UCArquivo>();
        /// <summary>
        /// Each category list gets its own UCArquivo instances, separate from the one placed in the
        /// visible list and in _listaResultadoTudo. Every hit that comes through
        /// AdicionarItemNaLista lands in _listaResultadoTudo and in exactly one of these lists.
        /// </summary>
        List<UCArquivo> _listaResultadoDocumentos = new List<UCArquivo>();
        List<UCArquivo> _listaResultadoImagens = new List<UCArquivo>();
        List<UCArquivo> _listaResultadoAudios = new List<UCArquivo>();
        List<UCArquivo> _listaResultadoVideos = new List<UCArquivo>();
        List<UCArquivo> _listaResultadoOutros = new List<UCArquivo>();
        /// <summary>
        /// Points at whichever list the pressed category button shows; the sort handlers reorder
        /// from it.
        /// </summary>
        List<UCArquivo> _listaResultadoGenerica = new List<UCArquivo>();

        /// <summary>
        /// janelaChamadora is optional. With null, sending items opens a new AnaliseDeVinculos
        /// window.
        /// </summary>
        public PesquisaEmArquivos(object janelaChamadora = null)
        {
            // InitializeComponent must run first because every later step touches named controls.
            InitializeComponent();
            CarregarEventosRoteados();

            JanelaChamadora = janelaChamadora;

            CriarListasDeTiposDeExtensoes();

            // The wait cursor covers LoadDisks, which may probe every drive letter.
            this.Cursor = Cursors.Wait;
            LoadDisks();
            this.Cursor = Cursors.Arrow;

            btnDiretorio.PreviewKeyDown += new KeyEventHandler(Btn_PreviewKeyDown_Diretorio);
            btnExtensao.PreviewKeyDown += new KeyEventHandler(Btn_PreviewKeyDown_Extensao);
            // Setting cbxFiltro.SelectedIndex here can raise cbxFiltro_SelectionChanged, which
            // does nothing while the result list is empty.
            ResetarOrdenacao();

            TituloJanela = Lang.Label("Pesquisa_em_Arquivos");
            IconeJanela = "PesquisaEmArquivos";
            Topo = "Topo_Pesquisa_Arquivos";
            CorJanela = Application.Current.Resources["CorPesquisasEmArquivos"] as System.Windows.Media.SolidColorBrush;
            this.Background = CorJanela;
            sbStatusBar.Background = CorJanela;
            // Thread.Abort does not stop the search threads, so the flag they poll is raised too.
            this.Closed += (s, ev) => { CancelarTreads(); if (!NaoProcurandoArquivos) botaoCancelarAcionado = true; NaoProcurandoArquivos = true; };
        }

        /// <summary>
        /// Enter on the folder button opens the folder dialog, just as a click would. Marking the
        /// event handled stops the key from going on to the button's own KeyDown handling.
        /// </summary>
        private void Btn_PreviewKeyDown_Diretorio(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnLocalizarDiretorio_Click(null, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter on the extension button adds the typed extension by the same path as the add
        /// button.
        /// </summary>
        private void Btn_PreviewKeyDown_Extensao(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                btnAdicionarExtensaoNaLista_Click(null, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Binds the static btnEnviarParaBoard command on this window so the ribbon button reaches
        /// btnEnviarBoard_Executed.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(
                btnEnviarParaBoard, btnEnviarBoard_Executed));
        }

        /// <summary>
        /// Builds one tab holding the send button bound to btnEnviarParaBoard. Each call appends
        /// another tab to abas, and ChromelessWindow_Loaded calls it.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba abaAnaliseDVinculos = new Aba("", false, false, "");
            BotaoRibbonHelper.CriarBotao(abaAnaliseDVinculos, "Enviar_Analise_Vinculos", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), btnEnviarParaBoard, false, 0, null);
            this.abas.Add(abaAnaliseDVinculos);
        }

        /// <summary>
        /// Runs from the constructor and replaces the empty lists the fields start with.
        /// SepararPorTipoDeArquivo matches entries only by exact comparison with a lower-cased
        /// extension, so each entry's case and leading dot decide whether it can ever match.
        /// </summary>
        private void CriarListasDeTiposDeExtensoes()
        {

            _listaExtensaoDocumento = new System.Collections.ArrayList {
            ".doc", 
            ".docx", 
            ".xls", 
            ".xlsx", 
            ".pdf", 
            ".txt", 
            ".ppt", 
            ".pptx", 
            ".css", 
            ".html", 
            ".json",
            ".htm", 
            ".log",
            ".xml", 
            ".odt", 
            ".ods", 
            ".odp", 
            ".odb", 
            ".odg", 
            ".odf",
            ".accdb",
            ".pub"
            };

            _listaExtensaoImagem = new System.Collections.ArrayList {
            ".jpeg", 
            ".jpg", 
            ".gif", 
            ".png", 
            ".bmp", 
            ".tiff", 
            ".psd",
            ".exif", 
            ".raw", 
            ".eps", 
            ".svg", 
            ".webp", 
            ".ico",
            ".ai",
            };

            _listaExtensaoAudio = new System.Collections.ArrayList {
            ".mp3", 
            ".ogg",
            ".wav",
            ".wma",
            ".wmv",
            ".aac",
            ".ac3",
            ".aif",
            ".m4a",
            ".m4r",
            ".m4b",
            ".rmf",
            ".orc",
            ".omg",
            ".omf",
            };

            _listaExtensaoVideo = new System.Collections.ArrayList {
            ".mp4", 
            ".avi", 
            ".mpg", 
            ".3gp", 
            ".m4v", 
            ".mgv", 
            ".mov", 
            ".mkv", 
            ".ogv", 
            ".qtm", 
            ".str", 
            ".amc", 
            ".dvx", 
            ".flv",
            ".evo", 
            ".mpeg", 
            ".3gpp", 
            "mpegps",
            ".webm",
            ".rmvb"
        };
        }

        /// <summary>
        /// Builds one Entidade for a found file. It uses the entity in itemPadrao whose
        /// NomeNaInterface is "Pesquisa em Arquivos" and the model entity it maps to. Origem is set
        /// to "Arquivos", then eight file attributes go through CriarAtributoEntidade, which
        /// returns 1 for each attribute it actually sets, so criados ends between 0 and 8. Only a
        /// non-zero count returns an entity, after the discriminator hash is stored. A missing
        /// configuration entry makes a lookup return null, and the next dereference throws into the
        /// catch of btnEnviarBoard_Executed.
        /// </summary>
        private Entidade CriarEntidadePequisaArquivo(ArquivoLocal arquivo)
        {
            EntidadePadrao entidadeItemPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pesquisa em Arquivos");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadeItemPadrao.NomeNoCaseboard);
            // The entity takes the logged-in user's id when there is one, and the model's first
            // icon; a model with no icons makes First throw.
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());
            JObject jAtributos = entidade.GetJAtributos();

            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = "Arquivos",
                GerarHash = false,
                MascaraCustomizada = string.Empty,
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem")
            };
            // Origem is written before the counted attributes and is not counted, so on its own it
            // never makes the entity count as built.
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int criados = 0;
            criados += CriarAtributoEntidade(jAtributos, arquivo.FileInfo.Name, entidadeItemPadrao, entidadeModelo, "Nome");
            criados += CriarAtributoEntidade(jAtributos, arquivo.FileInfo.FullName, entidadeItemPadrao, entidadeModelo, "Caminho do Arquivo");
            criados += CriarAtributoEntidade(jAtributos, arquivo.FileInfo.Directory.ToString(), entidadeItemPadrao, entidadeModelo, "Caminho da Pasta");
            criados += CriarAtributoEntidade(jAtributos, arquivo.FileInfo.CreationTime.ToString(), entidadeItemPadrao, entidadeModelo, "Data Criação");
            // Size goes through BytesToString, so a 1536-byte file is stored as 1.5KB rather than
            // as a raw byte count.
            criados += CriarAtributoEntidade(jAtributos, BytesToString(arquivo.FileInfo.Length), entidadeItemPadrao, entidadeModelo, "Tamanho");
            criados += CriarAtributoEntidade(jAtributos, arquivo.FileInfo.Extension, entidadeItemPadrao, entidadeModelo, "Extensão");
            // The icon is serialized to JSON and passed through Crypto4sec.Cifrar with a fixed key
            // before it is stored as text.
            criados += CriarAtributoEntidade(jAtributos, Crypto4sec.Cifrar(JsonConvert.SerializeObject(arquivo.Icone), "<CHAVE_DE_CIFRAGEM>"), entidadeItemPadrao, entidadeModelo, "Ícone");
            // Stores the path string that ArquivoHelper builds for an entity-type object.
            criados += CriarAtributoEntidade(jAtributos, ArquivoHelper.GetArquivoPathString(arquivo.FileInfo.FullName, TipoObjeto.Entidade), entidadeItemPadrao, entidadeModelo, "Arquivo");

            //Gerar Hash e setar para o objeto
            if (criados > 0)
            {
                // The hash covers only the model attributes flagged Discriminador.
                // SetHashDiscriminadores writes it into jAtributos before SetJAtributos stores the
                // whole set on the entity.
                AtributoHelperGetParametros getHashDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, getHashDiscriminadores);
                entidade.SetJAtributos(jAtributos, true);

                return entidade;
            }
            // Null tells btnEnviarBoard_Executed to skip this file.
            return null;
        }

        /// <summary>
        /// Overload for an Arquivo value. It resolves the interface name to its default attribute,
        /// then by NomeNoCaseboard to the model attribute. It writes only when that attribute is
        /// still absent from AtributosEspecificos and arquivo is not null, storing the arquivo as
        /// JSON text. It returns 1 when it wrote and 0 otherwise, so callers can sum the results. A
        /// name with no mapping leaves a lookup null, and the property access that follows throws.
        /// </summary>
        private int CriarAtributoEntidade(JObject jAtributos, Arquivo arquivo, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadraoNome = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModeloNome = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadraoNome.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModeloNome.Nome] == null && arquivo != null)
            {
                AtributoHelperSetParametros atributoParametros = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModeloNome,
                    ValorAtributo = arquivo.ToJObject(true).ToString(),
                    MascaraCustomizada = "",
                    GerarHash = false
                };
                AtributoHelper.SetValorAtributo(jAtributos, atributoParametros);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Same lookup and write rule as the Arquivo overload, for a plain string. Null or empty
        /// jDados and an attribute that is already present both return 0 and leave jAtributos
        /// unchanged; for example, a file with no extension has an empty Extension and adds 0 for
        /// Extensão.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, string jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadraoNome = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModeloNome = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadraoNome.NomeNoCaseboard);

            // jAtributos must contain an AtributosEspecificos object. If that key is missing, the
            // indexer yields null and this line throws.
            if (jAtributos["AtributosEspecificos"][atributoModeloNome.Nome] == null && !string.IsNullOrEmpty(jDados))
            {
                AtributoHelperSetParametros atributoParametros = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModeloNome,
                    ValorAtributo = jDados,
                    MascaraCustomizada = "",
                    GerarHash = false
                };
                AtributoHelper.SetValorAtributo(jAtributos, atributoParametros);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Acts only while a search is active. Each thread still in the running state is first
        /// marked cancelled and then aborted. Any exception from Abort is swallowed, so the loop
        /// still reaches the remaining threads. Threads in other states are left as they are.
        /// </summary>
        private void CancelarTreads()
        {
            if (NaoProcurandoArquivos == false)
            {
                for (int i = 0; i < thrdList.ItemCount(); i++)
                {
                    if (thrdList.Item(i).state == SearchThreadState.running)
                    {
                        thrdList.Item(i).state = SearchThreadState.cancelled;
                        try
                        {
                            thrdList.Item(i).thrd.Abort();
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Fills lstDrives from DiskCollection as the drive name, a colon, a space and the
        /// description. When Load fails, it probes the roots A:\ to Z:\ and adds "X:" for each one
        /// that exists. Both forms keep the drive prefix in the first two characters.
        /// </summary>
        private void LoadDisks()
        {
            // Cleared first so a repeated call doesn't duplicate entries.
            lstDrives.Clear();
            DiskCollection diskCollection = new DiskCollection();

            if (diskCollection.Load())
            {
                foreach (DiskCollection.LogicalDriveInfo asset in diskCollection)
                {
                    lstDrives.Add(asset.Name.ToString() + ": " + asset.Description);
                }
            }
            else
            {
                // Fallback probe: a root counts when Directory.Exists reports it, and its entry
                // carries no description.
                for (char letter = 'A'; letter <= 'Z'; letter++)
                {
                    if (Directory.Exists(letter + ":\\"))
                    {
                        lstDrives.Add(letter + ":");
                    }
                }
            }
        }

        /// <summary>
        /// Tests lstPastas, the chosen-folder list, not any control; empty means the search spans
        /// all drive roots.
        /// </summary>
        private bool isDirListBoxEmpty()
        {
            return lstPastas.Count == 0;
        }

        /// <summary>
        /// Used to keep drive roots that don't exist out of Dirs.
        /// </summary>
        private bool CheckDiretorioExiste(string dir)
        {
            bool blnRet = false;

            if (Directory.Exists(dir) == true)
            {
                blnRet = true;
            }

            return blnRet;
        }

        /// <summary>
        /// Records the state reported for a thread by name. When the state is stopped, it scans the
        /// whole list, and only a thread in the running state keeps the search open. Once none is
        /// left, the window goes back to idle, swaps the cancel button for the search button and
        /// re-enables the category buttons. For example, with three threads the first two stop
        /// reports leave the search open and the third closes it.
        /// </summary>
        public void AtualizaStatusThread(string thrdName, SearchThreadState sts)
        {
            thrdList.Item(thrdName).state = sts;
            if (sts == SearchThreadState.stopped)
            {
                bool blnFlag = true;
                for (int i = 0; i < thrdList.ItemCount(); i++)
                {
                    if (thrdList.Item(i).state == SearchThreadState.running)
                    {
                        blnFlag = false;
                    }
                }
                if (blnFlag == true)
                {
                    NaoProcurandoArquivos = true;
                    btnCancelar.Visibility = System.Windows.Visibility.Collapsed;
                    btnProcurar.Visibility = System.Windows.Visibility.Visible;
                    CarregarResultado();
                }
            }
        }

        /// <summary>
        /// Receives the full path of one hit and returns at once while idle, so hits that arrive
        /// after cancel or close are dropped. The Monitor lock on lstArquivosEncontrados makes
        /// concurrent callers update the counter and lists one hit at a time. Items.Add works only
        /// because ResetarVariaveisDePesquisa left ItemsSource null; WPF throws when Items is
        /// changed while a source is bound.
        /// </summary>
        public void AdicionarItemNaLista(string Text)
        {
            if (NaoProcurandoArquivos == true)
                return;

            Monitor.Enter(lstArquivosEncontrados);
            ArquivoLocal _arquivoLocal = new ArquivoLocal { FileInfo = new FileInfo(Text) };
            UCArquivo _UCArquivo = new UCArquivo(_arquivoLocal);
            // Puts the hit into its category list before it is shown.
            SepararPorTipoDeArquivo(_arquivoLocal);
            lstArquivosEncontrados.Items.Add(_UCArquivo);
            _listaResultadoTudo.Add(_UCArquivo);
            contador++;
            txbContador.Text = Lang.Label("Arquivos_encontrados") + ": " + Convert.ToString(contador);
            Monitor.Exit(lstArquivosEncontrados);
        }

        /// <summary>
        /// Sends each hit to exactly one of the five category lists, with _listaResultadoOutros as
        /// the fallback, and gives that list a new UCArquivo. A file with no extension has an empty
        /// Extension, matches no table and lands in _listaResultadoOutros.
        /// </summary>
        private void SepararPorTipoDeArquivo(ArquivoLocal arquivoLocal)
        {
            // FileInfo.Extension includes the leading dot, which is why every entry in the
            // extension tables starts with a dot. The extension is lower-cased first, so ".PDF"
            // matches the lower-case tables. The first table that matches wins, so an extension listed
            // twice goes to the earlier group.
            if (_listaExtensaoDocumento.Contains(arquivoLocal.FileInfo.Extension.ToLowerInvariant()))
                _listaResultadoDocumentos.Add(new UCArquivo(arquivoLocal));
            else if (_listaExtensaoImagem.Contains(arquivoLocal.FileInfo.Extension.ToLowerInvariant()))
                _listaResultadoImagens.Add(new UCArquivo(arquivoLocal));
            else if (_listaExtensaoAudio.Contains(arquivoLocal.FileInfo.Extension.ToLowerInvariant()))
                _listaResultadoAudios.Add(new UCArquivo(arquivoLocal));
            else if (_listaExtensaoVideo.Contains(arquivoLocal.FileInfo.Extension.ToLowerInvariant()))
                _listaResultadoVideos.Add(new UCArquivo(arquivoLocal));
            else
                _listaResultadoOutros.Add(new UCArquivo(arquivoLocal));
        }

        /// <summary>
        /// Re-enables the six category buttons that ResetarVariaveisDePesquisa disabled. It runs
        /// when the last thread stops and on cancel.
        /// </summary>
        private void CarregarResultado()
        {
            btnTudo.IsEnabled = true;
            btnDocumentos.IsEnabled = true;
            btnImagens.IsEnabled = true;
            btnAudios.IsEnabled = true;
            btnVideos.IsEnabled = true;
            btnOutros.IsEnabled = true;
        }

        /// <summary>
        /// Empties the search roots and every result list, so a new search starts from nothing.
        /// After any category button press, _listaResultadoGenerica refers to one of these same
        /// lists, so it is emptied along with them.
        /// </summary>
        private void LimparListas()
        {
            ListaArquivosLocal.Clear();
            Dirs.Clear();

            ListaArquivosLocal.Clear();
            _listaResultadoTudo.Clear();
            _listaResultadoDocumentos.Clear();
            _listaResultadoImagens.Clear();
            _listaResultadoAudios.Clear();
            _listaResultadoVideos.Clear();
            _listaResultadoOutros.Clear();
        }

        /// <summary>
        /// Restores the default sort: ascending is highlighted with opacity 1, the value the filter
        /// handler tests, and the first filter entry is selected. When that changes SelectedIndex,
        /// cbxFiltro_SelectionChanged runs and sorts ascending if the list has items.
        /// </summary>
        private void ResetarOrdenacao()
        {
            btnOrdenacaoCrescente.Opacity = 1;
            btnOrdenacaoDecrescente.Opacity = 0.4;
            cbxFiltro.SelectedIndex = 0;
        }

        /// <summary>
        /// Starts content-search threads for one root. With extensions chosen, each extension gets
        /// its own thread with the mask "*." plus the extension, so "pdf" gives "*.pdf". The
        /// trimmed search text goes in as the text to find inside files. With no extensions, a
        /// single thread uses "*".
        /// </summary>
        private void CriarThreadConteudoArquivo(string Dir)
        {
            //Procura o tipo de arquivo em todos os diretórios
            if (listaDeExtensao.Count > 0)
            {
                foreach (string extensao in listaDeExtensao)
                {
                    valorCampoTexto = txtCampoDePesquisa.Text.Trim();

                    //Cria thread para pesquisar arquivos do diretório
                    Thread thrd;
                    // Names come from the list size plus one, and ResetarVariaveisDePesquisa
                    // empties thrdList first, so one search numbers its threads Thread1, Thread2
                    // and onward across every root and extension. For example, two roots with
                    // three extensions and both search types checked give Thread1 to Thread12.
                    string thrdName = "Thread" + (thrdList.ItemCount() + 1);
                    thrd = new Thread(new FileSearch(
                                                Dir, //Pasta Principal p/ procura
                                                "*." + extensao, //Tipo do Arquivo
                                                valorCampoTexto, //Texto a ser procurado 
                                                false, //Case sensitive 
                                                ckIFilter.IsChecked.Value, //Sub Pastas
                                                0, //Até qual Sub Pasta procurar
                                                false,  //data
                                                FileTimeType.CreationTime,
                                                DateTime.Now, //Data Inicio
                                                DateTime.Now, //Data Fim                    
                                                this, thrdName).SearchDir);
                    // The thread's own name is the same string given to FileSearch, so the
                    // thrdList entry and the thread agree.
                    thrd.Name = thrdName;

                    SearchThread st;
                    st = new SearchThread();
                    st.searchdir = Dir;
                    st.name = thrd.Name;
                    st.thrd = thrd;
                    // The entry is registered as ready before Start, so a state report under this
                    // name can find it in thrdList even if the thread reports at once.
                    st.state = SearchThreadState.ready;
                    thrdList.AddItem(st);
                    thrd.Start();
                }
            }
            //Procura todos os arquivos em todos os diretórios
            else
            {
                valorCampoTexto = txtCampoDePesquisa.Text.Trim();

                //Cria thread para pesquisar arquivos do diretório
                Thread thrd;
                string thrdName = "Thread" + (thrdList.ItemCount() + 1);
                thrd = new Thread(new FileSearch(
                                            Dir, //Pasta Principal p/ procura
                                            "*", //Tipo do Arquivo
                                            valorCampoTexto, //Texto a ser procurado 
                                            false, //Case sensitive 
                                            ckIFilter.IsChecked.Value, //Sub Pastas
                                            0, //Até qual Sub Pasta procurar
                                            false,  //data
                                            FileTimeType.CreationTime,
                                            DateTime.Now, //Data Inicio
                                            DateTime.Now, //Data Fim                    
                                            this, thrdName).SearchDir);
                thrd.Name = thrdName;

                SearchThread st;
                st = new SearchThread();
                st.searchdir = Dir;
                st.name = thrd.Name;
                st.thrd = thrd;
                st.state = SearchThreadState.ready;
                thrdList.AddItem(st);
                thrd.Start();
            }
        }

        /// <summary>
        /// Starts file-name search threads for one root. The mask wraps the trimmed text in
        /// asterisks and appends the extension with no dot between them: text "report" with
        /// extension "pdf" gives "*report*pdf", and with no extensions the mask is "*report*". The
        /// text handed to FileSearch for matching inside files is empty.
        /// </summary>
        private void CriarThreadNomeArquivo(string Dir)
        {
            //Procura o tipo de arquivo em todos os diretórios
            if (listaDeExtensao.Count > 0)
            {
                foreach (string extensao in listaDeExtensao)
                {
                    valorCampoTexto = "*" + txtCampoDePesquisa.Text.Trim() + "*" + extensao;
                    Thread thrd;
                    string thrdName = "Thread" + (thrdList.ItemCount() + 1);
                    thrd = new Thread(new FileSearch(
                                               Dir, //Pasta Principal p/ procura
                                               valorCampoTexto, //Tipo do Arquivo
                                               "", //Texto a ser procurado 
                                               false, //Case sensitive 
                                               ckIFilter.IsChecked.Value, //Sub Pastas
                                               0, //Até qual Sub Pasta procurar
                                               false,  //data
                                               FileTimeType.CreationTime,
                                               DateTime.Now, //Data Inicio
                                               DateTime.Now, //Data Fim                    
                                               this, thrdName).SearchDir);
                    thrd.Name = thrdName;

                    SearchThread st;
                    st = new SearchThread();
                    st.searchdir = Dir;
                    st.name = thrd.Name;
                    st.thrd = thrd;
                    st.state = SearchThreadState.ready;
                    thrdList.AddItem(st);
                    thrd.Start();
                }
            }
            //Procura todos os arquivos em todos os diretórios
            else
            {
                valorCampoTexto = "*" + txtCampoDePesquisa.Text.Trim() + "*";
                Thread thrd;
                string thrdName = "Thread" + (thrdList.ItemCount() + 1);
                thrd = new Thread(new FileSearch(
                                           Dir, //Pasta Principal p/ procura
                                           valorCampoTexto, //Tipo do Arquivo
                                           "", //Texto a ser procurado 
                                           false, //Case sensitive 
                                           ckIFilter.IsChecked.Value, //Sub Pastas
                                           0, //Até qual Sub Pasta procurar
                                           false,  //data
                                           FileTimeType.CreationTime,
                                           DateTime.Now, //Data Inicio
                                           DateTime.Now, //Data Fim                    
                                           this, thrdName).SearchDir);
                thrd.Name = thrdName;

                SearchThread st;
                st = new SearchThread();
                st.searchdir = Dir;
                st.name = thrd.Name;
                st.thrd = thrd;
                st.state = SearchThreadState.ready;
                thrdList.AddItem(st);
                thrd.Start();
            }
        }

        /// <summary>
        /// Used when the search box is empty, so the same mask construction gives "**pdf" per
        /// extension, or "**" when no extensions are chosen. Otherwise it creates threads exactly
        /// as CriarThreadNomeArquivo does.
        /// </summary>
        private void CriarThreadTodosArquivosDaPasta(string Dir)
        {
            //Procura o tipo de arquivo em todos os diretórios
            if (listaDeExtensao.Count > 0)
            {
                foreach (string extensao in listaDeExtensao)
                {
                    valorCampoTexto = "*" + txtCampoDePesquisa.Text.Trim() + "*" + extensao;
                    Thread thrd;
                    string thrdName = "Thread" + (thrdList.ItemCount() + 1);
                    thrd = new Thread(new FileSearch(
                                               Dir, //Pasta Principal p/ procura
                                               valorCampoTexto, //Tipo do Arquivo
                                               "", //Texto a ser procurado 
                                               false, //Case sensitive 
                                               ckIFilter.IsChecked.Value, //Sub Pastas
                                               0, //Até qual Sub Pasta procurar
                                               false,  //data
                                               FileTimeType.CreationTime,
                                               DateTime.Now, //Data Inicio
                                               DateTime.Now, //Data Fim                    
                                               this, thrdName).SearchDir);
                    thrd.Name = thrdName;

                    SearchThread st;
                    st = new SearchThread();
                    st.searchdir = Dir;
                    st.name = thrd.Name;
                    st.thrd = thrd;
                    st.state = SearchThreadState.ready;
                    thrdList.AddItem(st);
                    thrd.Start();
                }
            }
            //Procura todos os arquivos em todos os diretórios
            else
            {
                valorCampoTexto = "*" + txtCampoDePesquisa.Text.Trim() + "*";
                Thread thrd;
                string thrdName = "Thread" + (thrdList.ItemCount() + 1);
                thrd = new Thread(new FileSearch(
                                           Dir, //Pasta Principal p/ procura
                                           valorCampoTexto, //Tipo do Arquivo
                                           "", //Texto a ser procurado 
                                           false, //Case sensitive 
                                           ckIFilter.IsChecked.Value, //Sub Pastas
                                           0, //Até qual Sub Pasta procurar
                                           false,  //data
                                           FileTimeType.CreationTime,
                                           DateTime.Now, //Data Inicio
                                           DateTime.Now, //Data Fim                    
                                           this, thrdName).SearchDir);
                thrd.Name = thrdName;

                SearchThread st;
                st = new SearchThread();
                st.searchdir = Dir;
                st.name = thrd.Name;
                st.thrd = thrd;
                st.state = SearchThreadState.ready;
                thrdList.AddItem(st);
                thrd.Start();
            }
        }

        /// <summary>
        /// Depth-first walk that takes the directory as an object, the shape a
        /// ParameterizedThreadStart needs. Matches go only into _listaResultadoTudo, not into the
        /// category lists or the visible list. The mask uses the untrimmed search text, so text
        /// "report" with extension "pdf" gives "*report*.pdf". Each call has its own try, so an
        /// exception stops the rest of that folder's work, including its subfolders, while the
        /// caller goes on with the folder's siblings.
        /// </summary>
        private void Recursividade(object diretorio)
        {
            try
            {
                string DiretorioOuArquivoSelecionado = diretorio.ToString();
                if (listaDeExtensao.Count() > 0)
                {
                    foreach (string extensao in listaDeExtensao)
                    {
                        foreach (string arquivo in Directory.GetFiles(DiretorioOuArquivoSelecionado, "*" + txtCampoDePesquisa.Text + "*." + extensao))
                        {
                            // The existence check drops a file that was removed between the
                            // listing and this point.
                            if (System.IO.File.Exists(arquivo))
                            {
                                ArquivoLocal _arquivoLocal = new ArquivoLocal { FileInfo = new System.IO.FileInfo(arquivo) };
                                UCArquivo _UCArquivo = new UCArquivo(_arquivoLocal);

                                _listaResultadoTudo.Add(_UCArquivo);
                            }
                        }
                    }
                }
                else
                {
                    foreach (string arquivo in Directory.GetFiles(DiretorioOuArquivoSelecionado, "*" + txtCampoDePesquisa.Text + "*"))
                    {
                        if (System.IO.File.Exists(arquivo))
                        {
                            ArquivoLocal _arquivoLocal = new ArquivoLocal { FileInfo = new System.IO.FileInfo(arquivo) };
                            UCArquivo _UCArquivo = new UCArquivo(_arquivoLocal);

                            _listaResultadoTudo.Add(_UCArquivo);
                        }
                    }
                }

                string[] subdirectoryEntries = Directory.GetDirectories(DiretorioOuArquivoSelecionado);
                // Recursão do diretório
                if (subdirectoryEntries.Length > 0)
                {
                    foreach (string subdiretorio in subdirectoryEntries)
                    {
                        Recursividade(subdiretorio);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Formats a byte count with binary units. place is the floor of the base-1024 logarithm
        /// and picks the suffix; the count is divided by 1024 to that power and rounded to one
        /// decimal. For 1536 bytes the logarithm is about 1.06, so place is 1 and the result is
        /// 1.5KB; 1048576 gives 1MB. Zero is handled first because its logarithm is negative
        /// infinity, and a negative count is formatted from its absolute value with the sign put
        /// back.
        /// </summary>
        private string BytesToString(long byteCount)
        {
            string[] suf = { "B", "KB", "MB", "GB", "TB", "PB", "EB" }; //Longs run out around EB
            if (byteCount == 0)
                return "0" + suf[0];
            long bytes = Math.Abs(byteCount);
            int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
            double num = Math.Round(bytes / Math.Pow(1024, place), 1);
            // The number is formatted in the current culture, so the decimal mark may be a comma.
            return (Math.Sign(byteCount) * num).ToString() + suf[place];
        }

        /// <summary>
        /// Prepares a new search in a fixed order. Threads of an earlier search are cancelled while
        /// NaoProcurandoArquivos is still false, and only then is the search marked active. The
        /// category buttons stay disabled until CarregarResultado. The static cancel flag is
        /// cleared so new threads don't see an old cancel. The view switches to the Tudo tab,
        /// thrdList, the result lists and the visible list are emptied, and finally Dirs is
        /// rebuilt.
        /// </summary>
        private void ResetarVariaveisDePesquisa()
        {
            contador = 0;
            btnCancelar.Visibility = System.Windows.Visibility.Visible;
            btnProcurar.Visibility = System.Windows.Visibility.Collapsed;
            CancelarTreads();
            NaoProcurandoArquivos = false;
            btnTudo.IsEnabled = false;
            btnDocumentos.IsEnabled = false;
            btnImagens.IsEnabled = false;
            btnAudios.IsEnabled = false;
            btnVideos.IsEnabled = false;
            btnOutros.IsEnabled = false;

            botaoCancelarAcionado = false;
            // Called with null event args, which btnTipoPesquisa_Click doesn't read. It runs
            // before LimparListas, so it may bind the previous _listaResultadoTudo for a moment,
            // and the lines below unbind it.
            btnTipoPesquisa_Click(btnTudo, null);

            // Removes from the end so each index stays valid while the list shrinks.
            for (int i = thrdList.ItemCount() - 1; i >= 0; i--)
            {
                thrdList.RemoveItem(i);
            }

            LimparListas();
            // ItemsSource must be null before AdicionarItemNaLista calls Items.Add, and
            // Items.Clear removes rows left from earlier direct adds.
            lstArquivosEncontrados.ItemsSource = null;
            lstArquivosEncontrados.Items.Clear();
            txbContador.Text = Lang.Label("Arquivos_encontrados") + ": " + Convert.ToString(contador);

            // With no chosen folders, each drive entry is cut to its first two characters plus a
            // backslash, so "C: description" becomes "C:\", and only roots that exist are kept.
            if (isDirListBoxEmpty())
            {
                foreach (string item in lstDrives)
                {
                    string sItem = item.Substring(0, 2);
                    sItem = sItem + @"\";

                    if (CheckDiretorioExiste(sItem))
                    {
                        Dirs.Add(sItem);
                    }
                }
            }
            else
            {
                // Chosen folders are used as given, without an existence check.
                foreach (string itemPasta in lstPastas)
                {
                    string sItem = itemPasta.ToString();

                    Dirs.Add(sItem);
                }
            }
        }

        /// <summary>
        /// Runs after the constructor has set IconeJanela, Topo and CorJanela, which the ribbon
        /// area reads here to pick its colour and images.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PreencherAbasERibbons();

            var AreaAbas = new UCRibbonAreaAbas(this.abas)
            {
                CorJanela = this.CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource,
            };
            this.borderTopo.Child = AreaAbas;

            txtCampoDePesquisa.Focus();

            btnDocumentos.FontWeight = System.Windows.FontWeights.Normal;
            btnImagens.FontWeight = System.Windows.FontWeights.Normal;
            btnAudios.FontWeight = System.Windows.FontWeights.Normal;
            btnVideos.FontWeight = System.Windows.FontWeights.Normal;

            lblPesquisarEm.Content = Lang.Label("Tipo_de_Pesquisa") + ": ";
        }

        /// <summary>
        /// Handles the send command. It stops if the license check fails. It then finds the default
        /// item whose Provedor is "Arquivos" and turns each selected row into an entity with
        /// CriarEntidadePequisaArquivo, skipping rows that return null. With at least one entity,
        /// it either inserts them into the calling AnaliseDeVinculos board, notifies it and closes
        /// this window, or opens a new AnaliseDeVinculos. Any exception, including one caused by a
        /// missing configuration entry, ends in a message box.
        /// </summary>
        private void btnEnviarBoard_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Caseboard.Entities.Ferramenta.AnaliseDeVinculos, true))
                    return;

                // Selected rows are read as UCArquivo; a row of another type becomes null, and the
                // ArquivoLocal access then throws into the catch.
                IList selecionados = lstArquivosEncontrados.SelectedItems;
                // The lookup runs on every send, not once per window.
                itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == "Arquivos");

                if (itemPadrao != null)
                {
                    List<Entidade> entidades = new List<Entidade>();
                    // No links are built, so only entities reach the board.
                    List<Ligacao> ligacoes = new List<Ligacao>();

                    foreach (var item in selecionados)
                    {
                        UCArquivo _UCArquivo = item as UCArquivo;

                        Entidade entidade = CriarEntidadePequisaArquivo(_UCArquivo.ArquivoLocal);
                        if (entidade != null)
                            entidades.Add(entidade);
                    }

                    // With no selection or no entity produced, nothing is sent and the window
                    // stays open.
                    if (entidades.Count > 0)
                    {
                        if (JanelaChamadora != null && JanelaChamadora is AnaliseDeVinculos)
                        {
                            AnaliseDeVinculos analise = JanelaChamadora as AnaliseDeVinculos;
                            analise.Board.InserirDados(entidades, ligacoes, false);
                            analise.ColecaoDeItensAlterada();
                            this.DialogResult = true;
                            this.Close();
                        }
                        else
                        {
                            //Abrir Análise de Vínculos com as entidades
                            System.Windows.Window analise = new AnaliseDeVinculos(entidades, ligacoes);
                            // The new board is owned by the main window, not by this search
                            // window, and is shown modeless, so this window stays open.
                            analise.Owner = Application.Current.MainWindow;
                            analise.Show();
                        }
                    }
                }
                else
                {
                    CbMessageBox.Show(Languages.Lang.Message("Nao_foi_encontrada_uma_configuracao_p0_de_Itens_Padrao_no_Designer", new object[] { Lang.Label("Pesquisa_Web") }), Lang.Label("Pesquisa_Web"));
                }
            }
            catch (Exception b)
            {
                CbMessageBox.Show(b.Message);
            }
        }

        // Botões na List Box Diretorio
        public void btnExcluirDiretorioDaLista_Click(object sender, RoutedEventArgs e)
        {
            // The grid's selected index is used for both lists, which is correct only while
            // listaDeDiretorio and lstPastas keep the same order. Setting ItemsSource to null and
            // back makes the grid show the changed List<string>, which raises no change
            // notifications. When the last folder goes, the add-folder prompt replaces the grid.
            if (dgDiretorios.SelectedIndex >= 0)
            {
                listaDeDiretorio.RemoveAt(dgDiretorios.SelectedIndex);
                lstPastas.RemoveAt(dgDiretorios.SelectedIndex);
                dgDiretorios.ItemsSource = null;
                dgDiretorios.ItemsSource = listaDeDiretorio;

                if (listaDeDiretorio.Count == 0)
                {
                    grdAdicionarDiretorio.Visibility = System.Windows.Visibility.Visible;
                    dgDiretorios.Visibility = System.Windows.Visibility.Collapsed;
                }

                btnDiretorio.IsDropDownOpen = true;
            }
        }

        // Botões na List Box de Extensao
        public void btnExcluirExtensaoDaLista_Click(object sender, RoutedEventArgs e)
        {
            // Same rebinding step as for folders; the extension is removed only from
            // listaDeExtensao, the one list that holds it.
            if (dgExtensoes.SelectedIndex >= 0)
            {
                listaDeExtensao.RemoveAt(dgExtensoes.SelectedIndex);
                dgExtensoes.ItemsSource = null;
                dgExtensoes.ItemsSource = listaDeExtensao;

                btnExtensao.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// Normalizes the typed text by removing every dot and trimming, so " .PDF" becomes "PDF".
        /// The duplicate test is an exact, case-sensitive match on that normalized text. The
        /// dropdown is reopened on every path, and an error is shown without closing it.
        /// </summary>
        private void btnAdicionarExtensaoNaLista_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((txtExtensao.Text != null) && (txtExtensao.Text != ""))
                {
                    string extensao = txtExtensao.Text.Replace(".", "").Trim();
                    if (listaDeExtensao.Contains(extensao))
                    {
                        CbMessageBox.Show(Languages.Lang.Message("A_Extensao_ja_existe"), MessageBoxImagem.Aviso);
                        btnExtensao.IsDropDownOpen = true;
                        txtExtensao.Focus();
                    }
                    else
                    {
                        listaDeExtensao.Add(extensao);
                        dgExtensoes.ItemsSource = null;
                        dgExtensoes.ItemsSource = listaDeExtensao;
                        txtExtensao.Clear();
                        btnExtensao.IsDropDownOpen = true;
                        txtExtensao.Focus();
                    }
                }
                else
                    btnExtensao.IsDropDownOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                btnExtensao.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// Hides the dropdown arrow by walking the button's visual tree. The first child must be a
        /// Grid, and the element reached through child 0, child 0 and child 1 below it is
        /// collapsed. This depends on the exact layout of the control template; a different shape
        /// makes GetChild or the cast fail.
        /// </summary>
        private void btnDropDown_Loaded(object sender, RoutedEventArgs e)
        {
            Syncfusion.Windows.Tools.Controls.DropDownButtonAdv btn = sender as Syncfusion.Windows.Tools.Controls.DropDownButtonAdv;
            if (VisualTreeHelper.GetChildrenCount(btn) > 0)
            {
                if (VisualTreeHelper.GetChild(btn, 0) is Grid)
                {
                    // get reference to grid
                    Grid uiMyButtonContent = (Grid)VisualTreeHelper.GetChild(btn, 0);

                    // hide arrow
                    (VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(uiMyButtonContent, 0), 0), 1) as FrameworkElement).Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// A chosen folder goes into lstPastas and listaDeDiretorio together, which keeps the two
        /// in the same order, and the grid is then rebound and shown. A path already in lstPastas,
        /// compared as an exact string, is rejected with a warning. If the dialog is cancelled, the
        /// dropdown stays open only when folders already exist.
        /// </summary>
        private void btnLocalizarDiretorio_Click(object sender, RoutedEventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    if (lstPastas.Contains(folderBrowserDialog1.SelectedPath.ToString()))
                    {
                        CbMessageBox.Show(Languages.Lang.Message("O_Diretorio_ja_existe"), MessageBoxImagem.Aviso);
                        btnDiretorio.IsDropDownOpen = true;
                        btnDiretorio.Focus();
                    }
                    else
                    {
                        lstPastas.Add(folderBrowserDialog1.SelectedPath.ToString());
                        listaDeDiretorio.Add(folderBrowserDialog1.SelectedPath.ToString());
                        dgDiretorios.ItemsSource = null;
                        dgDiretorios.ItemsSource = listaDeDiretorio;

                        dgDiretorios.Visibility = System.Windows.Visibility.Visible;
                        grdAdicionarDiretorio.Visibility = System.Windows.Visibility.Collapsed;

                        btnDiretorio.IsDropDownOpen = true;
                    }
                }
                catch (Exception error)
                {
                    CbMessageBox.Show(error.Message);
                    btnDiretorio.IsDropDownOpen = true;
                }
            }
            else
            {
                if (listaDeDiretorio.Count > 0)
                    btnDiretorio.IsDropDownOpen = true;
                else
                    btnDiretorio.IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// CancelarTreads runs before the flag check because it acts only while
        /// NaoProcurandoArquivos is still false. Results collected so far stay in place, and the
        /// category buttons become usable on them.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            CancelarTreads();
            if (NaoProcurandoArquivos == false)
            {
                NaoProcurandoArquivos = true;
                btnCancelar.Visibility = System.Windows.Visibility.Collapsed;
                btnProcurar.Visibility = System.Windows.Visibility.Visible;
                botaoCancelarAcionado = true;
                CarregarResultado();
            }
        }

        /// <summary>
        /// Checks the filters and starts a search. Non-empty text needs the name or the content
        /// checkbox. Empty text with no folders and no extensions is refused. Empty text with
        /// folders or extensions starts an all-files thread per root; otherwise each root gets
        /// content threads, name threads or both. Text of only spaces counts as non-empty here, but
        /// it is trimmed away when masks are built. The returns inside try still pass through
        /// finally, which restores the cursor.
        /// </summary>
        private void btnProcurar_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                if (!string.IsNullOrEmpty(txtCampoDePesquisa.Text))
                {
                    // IsChecked is nullable, so a box in the null state is not treated as
                    // unchecked here and not as checked when threads are created.
                    if (checkNome.IsChecked == false && checkConteudo.IsChecked == false)
                    {
                        CbMessageBox.Show(Languages.Lang.Message("Selecione_o_tipo_de_pesquisa"), MessageBoxImagem.Aviso);
                        return;
                    }
                }

                if (string.IsNullOrEmpty(txtCampoDePesquisa.Text) && lstPastas.Count == 0 && listaDeExtensao.Count == 0)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_um_filtro_para_pesquisar"), MessageBoxImagem.Aviso);
                    return;
                }

                //Sem o placeholder de Texto, apenas pastas e/ou extensões marcados
                if (string.IsNullOrEmpty(txtCampoDePesquisa.Text))
                {
                    if (lstPastas.Count > 0 || listaDeExtensao.Count > 0)
                    {
                        // ResetarVariaveisDePesquisa must run before the loop because it builds
                        // Dirs.
                        ResetarVariaveisDePesquisa();
                        foreach (string dir in Dirs)
                        {
                            CriarThreadTodosArquivosDaPasta(dir);
                        }
                    }
                }
                //Com o placeholder de Texto
                else
                {
                    ResetarVariaveisDePesquisa();
                    foreach (string dir in Dirs)
                    {
                        // When both boxes are checked, each root gets its content threads before
                        // its name threads, so content threads take the lower numbers.
                        if (checkConteudo.IsChecked == true)
                        {
                            CriarThreadConteudoArquivo(dir);
                        }
                        if (checkNome.IsChecked == true)
                        {
                            CriarThreadNomeArquivo(dir);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                CbMessageBox.Show(error.Message);
                return;
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Shows how many rows are selected and hides the label at zero; Hidden keeps the label's
        /// layout space.
        /// </summary>
        private void lstArquivosEncontrados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string i = lstArquivosEncontrados.SelectedItems.Count.ToString();
            if (i == "0")
            {
                txbSelecionados.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                txbSelecionados.Visibility = System.Windows.Visibility.Visible;
            }
            txbSelecionados.Text = Lang.Label("Arquivos_selecionados") + ": " + i;
        }

        /// <summary>
        /// Switches the visible category. Each case underlines its own tab, bolds the pressed
        /// button and binds the matching result list only when that list has items, leaving the
        /// source null otherwise. It shows that list's size in the counter and points
        /// _listaResultadoGenerica at the same list for the sort handlers. The sort controls are
        /// reset only when moving to a different tab; pressing the current tab again leaves the
        /// filter and direction as they are. The sender must be a Button, otherwise the cast gives
        /// null and the Name access throws.
        /// </summary>
        private void btnTipoPesquisa_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Button btnPressionado = (sender as Button);
            switch (btnPressionado.Name)
            {
                case "btnTudo":
                    linhaTudo.Visibility = System.Windows.Visibility.Visible;
                    linhaDocumentos.Visibility = System.Windows.Visibility.Hidden;
                    linhaImagens.Visibility = System.Windows.Visibility.Hidden;
                    linhaAudios.Visibility = System.Windows.Visibility.Hidden;
                    linhaVideos.Visibility = System.Windows.Visibility.Hidden;
                    linhaOutros.Visibility = System.Windows.Visibility.Hidden;

                    btnPressionado.FontWeight = System.Windows.FontWeights.SemiBold;
                    btnDocumentos.FontWeight = System.Windows.FontWeights.Normal;
                    btnImagens.FontWeight = System.Windows.FontWeights.Normal;
                    btnAudios.FontWeight = System.Windows.FontWeights.Normal;
                    btnVideos.FontWeight = System.Windows.FontWeights.Normal;
                    btnOutros.FontWeight = System.Windows.FontWeights.Normal;

                    lstArquivosEncontrados.ItemsSource = null;
                    if (_listaResultadoTudo.Count() > 0)
                    {
                        lstArquivosEncontrados.Items.Clear();
                        lstArquivosEncontrados.ItemsSource = _listaResultadoTudo;
                    }

                    txbContador.Text = Lang.Label("Arquivos_encontrados") + ": " + Convert.ToString(_listaResultadoTudo.Count());
                    // Assigns the same list, not a copy, so hits added to _listaResultadoTudo
                    // later also reach the sort handlers.
                    _listaResultadoGenerica = _listaResultadoTudo;

                    if (btnTipoPesquisaAcionada != btnPressionado.Name)
                    {
                        ResetarOrdenacao();
                    }
                    btnTipoPesquisaAcionada = "btnTudo";

                    break;
                case "btnDocumentos":
                    linhaTudo.Visibility = System.Windows.Visibility.Hidden;
                    linhaDocumentos.Visibility = System.Windows.Visibility.Visible;
                    linhaImagens.Visibility = System.Windows.Visibility.Hidden;
                    linhaAudios.Visibility = System.Windows.Visibility.Hidden;
                    linhaVideos.Visibility = System.Windows.Visibility.Hidden;
                    linhaOutros.Visibility = System.Windows.Visibility.Hidden;

                    btnPressionado.FontWeight = System.Windows.FontWeights.SemiBold;
                    btnTudo.FontWeight = System.Windows.FontWeights.Normal;
                    btnImagens.FontWeight = System.Windows.FontWeights.Normal;
                    btnAudios.FontWeight = System.Windows.FontWeights.Normal;
                    btnVideos.FontWeight = System.Windows.FontWeights.Normal;
                    btnOutros.FontWeight = System.Windows.FontWeights.Normal;

                    lstArquivosEncontrados.ItemsSource = null;
                    if (_listaResultadoDocumentos.Count() > 0)
                    {
                        lstArquivosEncontrados.Items.Clear();
                        lstArquivosEncontrados.ItemsSource = _listaResultadoDocumentos;
                    }

                    txbContador.Text = Lang.Label("Arquivos_encontrados") + ": " + Convert.ToString(_listaResultadoDocumentos.Count());
                    _listaResultadoGenerica = _listaResultadoDocumentos;

                    if (btnTipoPesquisaAcionada != btnPressionado.Name)
                    {
                        ResetarOrdenacao();
                    }
                    btnTipoPesquisaAcionada = "btnDocumentos";
                    break;
                case "btnImagens":
                    linhaTudo.Visibility = System.Windows.Visibility.Hidden;
                    linhaDocumentos.Visibility = System.Windows.Visibility.Hidden;
                    linhaImagens.Visibility = System.Windows.Visibility.Visible;
                    linhaAudios.Visibility = System.Windows.Visibility.Hidden;
                    linhaVideos.Visibility = System.Windows.Visibility.Hidden;
                    linhaOutros.Visibility = System.Windows.Visibility.Hidden;

                    btnPressionado.FontWeight = System.Windows.FontWeights.SemiBold;
                    btnDocumentos.FontWeight = System.Windows.FontWeights.Normal;
                    btnTudo.FontWeight = System.Windows.FontWeights.Normal;
                    btnAudios.FontWeight = System.Windows.FontWeights.Normal;
                    btnVideos.FontWeight = System.Windows.FontWeights.Normal;
                    btnOutros.FontWeight = System.Windows.FontWeights.Normal;

                    lstArquivosEncontrados.ItemsSource = null;
                    if (_listaResultadoImagens.Count() > 0)
                    {
                        lstArquivosEncontrados.Items.Clear();
                        lstArquivosEncontrados.ItemsSource = _listaResultadoImagens;
                    }

                    txbContador.Text = Lang.Label("Arquivos_encontrados") + ": " + Convert.ToString(_listaResultadoImagens.Count());
                    _listaResultadoGenerica = _listaResultadoImagens;

                    if (btnTipoPesquisaAcionada != btnPressionado.Name)
                    {
                        ResetarOrdenacao();
                    }
                    btnTipoPesquisaAcionada = "btnImagens";
                    break;
                case "btnAudios":
                    linhaTudo.Visibility = System.Windows.Visibility.Hidden;
                    linhaDocumentos.Visibility = System.Windows.Visibility.Hidden;
                    linhaImagens.Visibility = System.Windows.Visibility.Hidden;
                    linhaAudios.Visibility = System.Windows.Visibility.Visible;
                    linhaVideos.Visibility = System.Windows.Visibility.Hidden;
                    linhaOutros.Visibility = System.Windows.Visibility.Hidden;

                    btnPressionado.FontWeight = System.Windows.FontWeights.SemiBold;
                    btnDocumentos.FontWeight = System.Windows.FontWeights.Normal;
                    btnImagens.FontWeight = System.Windows.FontWeights.Normal;
                    btnTudo.FontWeight = System.Windows.FontWeights.Normal;
                    btnVideos.FontWeight = System.Windows.FontWeights.Normal;
                    btnOutros.FontWeight = System.Windows.FontWeights.Normal;

                    lstArquivosEncontrados.ItemsSource = null;
                    if (_listaResultadoAudios.Count() > 0)
                    {
                        lstArquivosEncontrados.Items.Clear();
                        lstArquivosEncontrados.ItemsSource = _listaResultadoAudios;
                    }

                    txbContador.Text = Lang.Label("Arquivos_encontrados") + ": " + Convert.ToString(_listaResultadoAudios.Count());
                    _listaResultadoGenerica = _listaResultadoAudios;

                    if (btnTipoPesquisaAcionada != btnPressionado.Name)
                    {
                        ResetarOrdenacao();
                    }
                    btnTipoPesquisaAcionada = "btnAudios";
                    break;
                case "btnVideos":
                    linhaTudo.Visibility = System.Windows.Visibility.Hidden;
                    linhaDocumentos.Visibility = System.Windows.Visibility.Hidden;
                    linhaImagens.Visibility = System.Windows.Visibility.Hidden;
                    linhaAudios.Visibility = System.Windows.Visibility.Hidden;
                    linhaVideos.Visibility = System.Windows.Visibility.Visible;
                    linhaOutros.Visibility = System.Windows.Visibility.Hidden;

                    btnPressionado.FontWeight = System.Windows.FontWeights.SemiBold;
                    btnDocumentos.FontWeight = System.Windows.FontWeights.Normal;
                    btnImagens.FontWeight = System.Windows.FontWeights.Normal;
                    btnAudios.FontWeight = System.Windows.FontWeights.Normal;
                    btnTudo.FontWeight = System.Windows.FontWeights.Normal;
                    btnOutros.FontWeight = System.Windows.FontWeights.Normal;

                    lstArquivosEncontrados.ItemsSource = null;
                    if (_listaResultadoVideos.Count() > 0)
                    {
                        lstArquivosEncontrados.Items.Clear();
                        lstArquivosEncontrados.ItemsSource = _listaResultadoVideos;
                    }

                    txbContador.Text = Lang.Label("Arquivos_encontrados") + ": " + Convert.ToString(_listaResultadoVideos.Count());
                    _listaResultadoGenerica = _listaResultadoVideos;

                    if (btnTipoPesquisaAcionada != btnPressionado.Name)
                    {
                        ResetarOrdenacao();
                    }
                    btnTipoPesquisaAcionada = "btnVideos";
                    break;
                case "btnOutros":
                    linhaTudo.Visibility = System.Windows.Visibility.Hidden;
                    linhaDocumentos.Visibility = System.Windows.Visibility.Hidden;
                    linhaImagens.Visibility = System.Windows.Visibility.Hidden;
                    linhaAudios.Visibility = System.Windows.Visibility.Hidden;
                    linhaVideos.Visibility = System.Windows.Visibility.Hidden;
                    linhaOutros.Visibility = System.Windows.Visibility.Visible;

                    btnPressionado.FontWeight = System.Windows.FontWeights.SemiBold;
                    btnDocumentos.FontWeight = System.Windows.FontWeights.Normal;
                    btnImagens.FontWeight = System.Windows.FontWeights.Normal;
                    btnAudios.FontWeight = System.Windows.FontWeights.Normal;
                    btnTudo.FontWeight = System.Windows.FontWeights.Normal;
                    btnVideos.FontWeight = System.Windows.FontWeights.Normal;

                    lstArquivosEncontrados.ItemsSource = null;
                    if (_listaResultadoOutros.Count() > 0)
                    {
                        lstArquivosEncontrados.Items.Clear();
                        lstArquivosEncontrados.ItemsSource = _listaResultadoOutros;
                    }

                    txbContador.Text = Lang.Label("Arquivos_encontrados") + ": " + Convert.ToString(_listaResultadoOutros.Count());
                    _listaResultadoGenerica = _listaResultadoOutros;

                    if (btnTipoPesquisaAcionada != btnPressionado.Name)
                    {
                        ResetarOrdenacao();
                    }
                    btnTipoPesquisaAcionada = "btnOutros";
                    break;
            }
        }

        #region Chamada Eventos Abrir/Fechar DropDown Diretorios e Extensoes
        /// <summary>
        /// On mouse down with no folders chosen, the add-folder prompt is shown in place of the
        /// empty grid.
        /// </summary>
        private void btnDiretorio_MouseDown(object sender, MouseButtonEventArgs e)
        {
            btnDiretorio.Focus();
            if (listaDeDiretorio.Count == 0)
            {
                grdAdicionarDiretorio.Visibility = System.Windows.Visibility.Visible;
                dgDiretorios.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Closing either dropdown returns focus to the search box.
        /// </summary>
        private void btnDiretorio_DropDownClosed(object sender, RoutedEventArgs e)
        {
            txtCampoDePesquisa.Focus();
        }

        private void btnExtensao_DropDownClosed(object sender, RoutedEventArgs e)
        {
            txtCampoDePesquisa.Focus();
        }

        /// <summary>
        /// Puts the cursor in the extension box so the user can type right away.
        /// </summary>
        private void btnExtensao_MouseDown(object sender, MouseButtonEventArgs e)
        {
            txtExtensao.Focus();
        }
        #endregion

        /// <summary>
        /// Sorts the current category ascending. Opacity 1 on btnOrdenacaoCrescente is the marker
        /// that cbxFiltro_SelectionChanged reads for the direction. The filter label is matched in
        /// Portuguese or English, and the sort key is the text of the row's matching text block,
        /// compared as a string. Nothing is sorted while the list is empty, and a null selected
        /// filter item throws into the catch.
        /// </summary>
        private void btnOrdenacaoCres_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnOrdenacaoCrescente.Opacity = 1;
                btnOrdenacaoDecrescente.Opacity = 0.4;

                if (lstArquivosEncontrados.Items.Count > 0)
                {
                    lstArquivosEncontrados.ItemsSource = null;
                    lstArquivosEncontrados.Items.Clear();

                    // SelectedValue is cast to ComboBoxItem, so the filter combo must hold
                    // ComboBoxItem entries whose Content is the visible label.
                    ComboBoxItem comboItem = cbxFiltro.SelectedValue as ComboBoxItem;
                    if (comboItem.Content != null)
                    {
                        string filtro = comboItem.Content.ToString();
                        if (filtro == "Data" || filtro == "Date")
                        {
                            lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderBy(x => x.tbDataArquivo.Text);

                        }
                        else if (filtro == "Extensão" || filtro == "Extension")
                        {
                            lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderBy(x => x.tbExtensao.Text);

                        }
                        else if (filtro == "Nome" || filtro == "Name")
                        {
                            lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderBy(x => x.tbNomeArquivo.Text);

                        }
                        else if (filtro == "Tamanho" || filtro == "Size")
                        {
                            lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderBy(x => x.tbTamanhoArquivo.Text);

                        }
                        else
                        {
                            // Any other label rebinds the list unsorted, in the order hits were
                            // added.
                            lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mirror of the ascending handler using OrderByDescending. Setting this button's opacity
        /// to 1 makes later filter changes sort descending.
        /// </summary>
        private void btnOrdenacaoDecres_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnOrdenacaoDecrescente.Opacity = 1;
                btnOrdenacaoCrescente.Opacity = 0.4;

                if (lstArquivosEncontrados.Items.Count > 0)
                {
                    lstArquivosEncontrados.ItemsSource = null;
                    lstArquivosEncontrados.Items.Clear();

                    ComboBoxItem comboItem = cbxFiltro.SelectedValue as ComboBoxItem;
                    if (comboItem.Content != null)
                    {
                        string filtro = comboItem.Content.ToString();

                        if (filtro == "Data" || filtro == "Date")
                        {
                            lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderByDescending(x => x.tbDataArquivo.Text);

                        }
                        else if (filtro == "Extensão" || filtro == "Extension")
                        {
                            lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderByDescending(x => x.tbExtensao.Text);

                        }
                        else if (filtro == "Nome" || filtro == "Name")
                        {
                            lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderByDescending(x => x.tbNomeArquivo.Text);

                        }
                        else if (filtro == "Tamanho" || filtro == "Size")
                        {
                            lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderByDescending(x => x.tbTamanhoArquivo.Text);

                        }
                        else
                        {
                            lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Re-sorts when the filter changes and takes the direction from
        /// btnOrdenacaoCrescente.Opacity: exactly 1 means ascending, any other value descending.
        /// The null-conditional guards a call made before the list control exists, and the combo
        /// item is read only when there are rows to sort.
        /// </summary>
        private void cbxFiltro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                string filtro = "";
                ComboBoxItem comboItem = cbxFiltro.SelectedValue as ComboBoxItem;

                if (lstArquivosEncontrados?.Items.Count > 0)
                {
                    lstArquivosEncontrados.ItemsSource = null;
                    lstArquivosEncontrados.Items.Clear();

                    if (comboItem.Content != null)
                    {
                        filtro = comboItem.Content.ToString();

                        // Opacity doubles as the sort-direction state; ResetarOrdenacao and the
                        // two sort buttons are where it is set.
                        if (btnOrdenacaoCrescente.Opacity == 1)
                        {
                            if (filtro == "Data" || filtro == "Date")
                            {
                                lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderBy(x => x.tbDataArquivo.Text);

                            }
                            else if (filtro == "Extensão" || filtro == "Extension")
                            {
                                lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderBy(x => x.tbExtensao.Text);

                            }
                            else if (filtro == "Nome" || filtro == "Name")
                            {
                                lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderBy(x => x.tbNomeArquivo.Text);

                            }
                            else if (filtro == "Tamanho" || filtro == "Size")
                            {
                                lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderBy(x => x.tbTamanhoArquivo.Text);
                            }
                            else
                            {
                                lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica;
                            }
                        }
                        else
                        {
                            if (filtro == "Data" || filtro == "Date")
                            {
                                lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderByDescending(x => x.tbDataArquivo.Text);

                            }
                            else if (filtro == "Extensão" || filtro == "Extension")
                            {
                                lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderByDescending(x => x.tbExtensao.Text);

                            }
                            else if (filtro == "Nome" || filtro == "Name")
                            {
                                lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderByDescending(x => x.tbNomeArquivo.Text);

                            }
                            else if (filtro == "Tamanho" || filtro == "Size")
                            {
                                lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica.OrderByDescending(x => x.tbTamanhoArquivo.Text);

                            }
                            else
                            {
                                lstArquivosEncontrados.ItemsSource = _listaResultadoGenerica;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
