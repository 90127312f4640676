/*
 * Drives a data-enrichment search window: it builds a tree of data providers with their entity
 * categories, takes a search entity, field and value (or a text file of values), and runs each
 * selected provider's query for each value. The tree's node headers are MapaDeEnriquecimento
 * objects. The checkbox handlers keep parent and child checks in step and keep the
 * servicosSelecionados list of provider ids current. The search button snapshots the checked
 * categories per provider, runs every provider/value pair in turn on a background task and
 * collects entities, links and errors into shared lists. When entities come back, the query log is
 * reloaded and a SaidaDeDados dialog shows the results.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using _solrezo.Caseboard.BLL;
using System.IO;
using _solrezo.Languages;
using System;
using System.Windows.Input;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Text;
using _solrezo.UTILS;


namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EnriquecimentoDeDados
    {
        bool marcarSomenteItemPai = false;

        #region Properties Window

        /// <summary>
        /// Get ou Set o Título da Janela.
        /// </summary>
        public string TituloJanela
        {
            // Title is exposed under this name; it forwards straight to the window's own Title, so
            // the two can never differ.
            get { return base.Title; }
            set { base.Title = value; }
        }

        /// <summary>
        /// Icone da Janela.
        /// </summary>
        public string IconeJanela { get; set; }

        /// <summary>
        /// Imagem do topo.
        /// </summary>
        public string Topo { get; set; }

        /// <summary>
        /// Grid da barra do título.
        /// </summary>
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Cor Escurecida da Janela.
        /// </summary>
        public Brush _corJanelaEscura { get { return _solrezo.UTILS.ImagemHelper.EscurecerCor(CorJanela); } }

        /// <summary>
        /// One entry of the entity combo. NomeInterface is what the search receives as the entity
        /// type, and Parametros holds the field labels shown in the field combo.
        /// </summary>
        public class EntidadePesquisa
        {
            public string NomeItem { get; set; }

            public string NomeInterface { get; set; }

            public ImageSource Icone { get; set; }

            public List<string> Parametros { get; set; }
            
        }

        /// <summary>
        /// Expression-bodied, so every read builds a new collection with fresh icons; it is read
        /// once, in the Loaded handler.
        /// </summary>
        public ObservableCollection<EntidadePesquisa> ListaEntidadesPesquisa => CarregarItensDePesquisa();

        /// <summary>
        /// Copied from the application configuration in the constructor and passed to every
        /// provider query.
        /// </summary>
        List<CredencialED> credenciaisED { get; set; }

        List<HistoricoConsultaED> historico { get; set; }

        /// <summary>
        /// Passed to the ribbon control built in the Loaded handler; nothing in this window adds to
        /// it.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Null when the window is opened without a caller. When it is set, a confirmed output
        /// dialog also closes this window.
        /// </summary>
        object JanelaChamadora { get; set; }

        #endregion

        /// <summary>
        /// Construtor da janela
        /// </summary>
        public EnriquecimentoDeDados(object janelaChamadora = null)
        {
            // Must run before anything that touches tvFonteDeDados or sbStatusBar, because those
            // controls are created here.
            InitializeComponent();

            JanelaChamadora = janelaChamadora;

            credenciaisED = App.ConfiguracaoCaseboard.CredenciaisED;

            // Fills the provider tree and the preselected service ids before the window is shown,
            // so the Loaded handler and the first search see them.
            PreencherFontesDeDados();

            #region Window Properties

            TituloJanela = Lang.Label("Enriquecimento_de_Dados");
            IconeJanela = "EnriquecimentoDeDados";
            Topo = "Topo_Enriquecimento_Dados";
            // The `as` cast yields null when the resource is missing or is not a SolidColorBrush.
            // That null then reaches the backgrounds below and the darkened colour.
            CorJanela = System.Windows.Application.Current.Resources["CorPesquisaEnriquecimentoDeDados"] as SolidColorBrush;

            base.Background = CorJanela;
            sbStatusBar.Background = CorJanela;
            #endregion 
        }

        /// <summary>
        /// Result lists replaced at the start of each search and filled by the provider queries;
        /// they are handed to the output window afterwards.
        /// </summary>
        List<Entidade> entidadesResultadoConsulta { get; set; } = new List<Entidade>();
        List<Ligacao> ligacoesResultadoConsulta { get; set; } = new List<Ligacao>();
        /// <summary>
        /// Values to search for: the typed text, or the non-empty lines of the file it names.
        /// </summary>
        List<string> listaValores { get; set; } = new List<string>();
        /// <summary>
        /// Integer ids of the checked providers. Each search walks them in ascending order, and
        /// CbFonte_Checked adds or removes ids as provider nodes change.
        /// </summary>
        List<int> servicosSelecionados { get; set; } = new List<int>();

        /// <summary>
        /// Returns (false, null) when no credential exists for the service, otherwise (true, the
        /// credential's session-selection flag). The flag itself may be null.
        /// </summary>
        private (bool usuarioPossuiCredencial, bool? selecionado) ValidarCredencialServico(ServicosED servico)
        {
            // A null list is replaced by an empty one, so the FirstOrDefault below returns null
            // instead of throwing.
            if (App.ConfiguracaoCaseboard.CredenciaisED == null)
            {
                App.ConfiguracaoCaseboard.CredenciaisED = new List<CredencialED>();
            }

            var credenciais = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(cred => cred.Servico == servico);
            if (credenciais is null)
            {
                return (false, null);
            }

            return (true, credenciais.SelecionadoSessaoCaseboard);
        }

        private void PreencherFontesDeDados()
        {
            // Both the tree and the preselected ids are rebuilt from scratch, so calling this
            // again discards any checks the user made.
            tvFonteDeDados.Items.Clear();
            servicosSelecionados.Clear();

            foreach (ServicosED servico in Enum.GetValues(typeof(ServicosED)))
            {
                (bool usuarioPossuiCredencial, bool? selecionado) = ValidarCredencialServico(servico);

                // A provider starts checked only when its credential is flagged for the session
                // and the model has an ItensPadrao entry whose Provedor equals the enum name.
                // Otherwise selecionado ends up false or stays null.
                if (selecionado == true)
                {
                    ItemPadrao itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == servico.ToString());
                    selecionado = itemPadrao != null;
                    if (selecionado == true)
                    {
                        // Servico selecionado por padrão na sessão.
                        servicosSelecionados.Add((int)servico);
                    }
                }

                TreeViewItem itemServico = CriarCheckBoxFonteDados(servico, null, selecionado);
                // The name "tvi" plus the enum name is how ItensSelecionados later finds this
                // node, so the two formats must match.
                itemServico.Name = $"tvi{servico.ToString()}";

                // Each provider gets a fixed list of category children. An enum value with no case
                // below gets a provider node with no children.
                switch (servico)
                {
                    // Category nodes start checked whenever the user has a credential, independent
                    // of whether the provider node itself is checked.
                    case ServicosED.BigDataCorp:
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.pessoa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.empresa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.endereco, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.telefone, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.email, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.obito, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.situacaoreceita, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.veiculo, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.veiculodebito, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.veiculocomunicacaodevenda, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.veiculogravame, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.veiculoleilao, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.veiculorestricao, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.veiculosinistro, usuarioPossuiCredencial));
                        break;
                    case ServicosED.DocFlex:
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.alerta, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.contabancaria, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.pessoa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.empresa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.imovel, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.telefone, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.endereco, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.email, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.situacaoreceita, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.obito, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.ccf, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.veiculo, usuarioPossuiCredencial));
                        break;
                    case ServicosED.ECONECTA_PF:
                    case ServicosED.ECONECTA_PJ:
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.pessoa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.empresa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.telefone, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.endereco, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.email, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.situacaoreceita, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.obito, usuarioPossuiCredencial));
                        break;
                    case ServicosED.ConsultaProcesso:
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.pessoa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.empresa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.processo, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.tribunal, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.advogado, usuarioPossuiCredencial));
                        break;
                    case ServicosED.IPEMED:
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.pessoa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.empresa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.telefone, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.endereco, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.email, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.contabancaria, usuarioPossuiCredencial));
                        break;
                    case ServicosED.ReceitaWS:
                        // This provider's categories always start checked, whether or not a
                        // credential exists.
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.pessoa, true));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.empresa, true));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.telefone, true));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.endereco, true));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.email, true));
                        break;
                    case ServicosED.ReceitaCD:
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.pessoa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.empresa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.telefone, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.endereco, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.email, usuarioPossuiCredencial));
                        break;
                    case ServicosED.MonitorMercantil:
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.pessoa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.parente, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.empresa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.telefone, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.endereco, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.email, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.situacaoreceita, usuarioPossuiCredencial));
                        break;
                    case ServicosED.DataValid:
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.pessoa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.empresa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.telefone, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.endereco, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.email, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.situacaoreceita, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.veiculo, usuarioPossuiCredencial));
                        break;
                    case ServicosED.INFOCARD:
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.pessoa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.empresa, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.telefone, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.endereco, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.email, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.situacaoreceita, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.obito, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.ccf, usuarioPossuiCredencial));
                        itemServico.Items.Add(CriarCheckBoxFonteDados(servico, TipoEntidadeED.veiculo, usuarioPossuiCredencial));
                        break;
                }
                // Nodes are added in enum declaration order.
                tvFonteDeDados.Items.Add(itemServico);

                // Fecha todos os nós da árvore
                itemServico.IsExpanded = false;

                // Bloqueia o uso das fontes que o usuário não possui credencial

                itemServico.IsEnabled = usuarioPossuiCredencial;
            }
        }

        /// <summary>
        /// A provider node's check goes to all its category nodes.
        /// </summary>
        private void MarcarFilhos(MapaDeEnriquecimento pai)
        {
            // Header is typed object, so == compares references and only matches the exact
            // MapaDeEnriquecimento instance that raised the check. Only top-level nodes are
            // searched.
            TreeViewItem itemPai = tvFonteDeDados.Items.OfType<TreeViewItem>().FirstOrDefault(i => i.Header == pai);
            if (itemPai == null)
                return;
            // Copies the provider's state as is, so a null (undetermined) provider state also
            // makes every child null.
            foreach (TreeViewItem filho in itemPai.Items.OfType<TreeViewItem>())
                ((MapaDeEnriquecimento)filho.Header).Selecionado = pai.Selecionado;
        }

        /// <summary>
        /// A provider node follows its category nodes: checked when all are, unchecked when none is, else undetermined.
        /// </summary>
        private void MarcarItemPai(MapaDeEnriquecimento filho)
        {
            // Finds the provider whose direct children include this exact header instance.
            TreeViewItem itemPai = tvFonteDeDados.Items.OfType<TreeViewItem>()
                .FirstOrDefault(i => i.Items.OfType<TreeViewItem>().Any(f => f.Header == filho));
            if (itemPai == null)
                return;
            // Maps each child to true only when it is checked, so null and false both count as
            // unchecked. For example, children [checked, unchecked, checked] give [true, false,
            // true]; not all are true but some are, so the provider becomes null (undetermined).
            // All true gives true and none gives false.
            var filhos = itemPai.Items.OfType<TreeViewItem>().Select(f => ((MapaDeEnriquecimento)f.Header).Selecionado == true).ToList();
            ((MapaDeEnriquecimento)itemPai.Header).Selecionado = filhos.All(s => s) ? true : filhos.Any(s => s) ? null : false;
        }

        /// <summary>
        /// The header is the MapaDeEnriquecimento itself rather than a CheckBox control. A provider
        /// node carries a null tipoEntidade, and CbFonte_Checked relies on that to tell provider
        /// from category.
        /// </summary>
        private TreeViewItem CriarCheckBoxFonteDados(ServicosED? servico, TipoEntidadeED? tipoEntidade, bool? selecionar)
        {
            TreeViewItem item = new TreeViewItem();
            var checkbox = new MapaDeEnriquecimento(servico, selecionar, tipoEntidade);
            item.Header = checkbox;
            return item;
        }

        private List<string> ListarValoresConsulta()
        {
            listaValores.Clear();

            // When the text is the path of an existing file, each non-empty line becomes one
            // value. Text that is not an existing path is searched as typed. For example, a file
            // with lines "a", "", "b" yields ["a", "b"].
            if (File.Exists(tbValorPesquisa.Text))
            {
                // Decodes the file as Latin-1 (ISO-8859-1). ReadLine strips the line endings.
                using (StreamReader sr = new StreamReader(new FileStream(tbValorPesquisa.Text, FileMode.Open, FileAccess.Read), Encoding.GetEncoding("ISO-8859-1")))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Only truly empty lines are skipped; lines holding only spaces are still
                        // searched.
                        if (!String.IsNullOrEmpty(line))
                        {
                            listaValores.Add(line);
                        }
                    }
                }
            }
            else
            {
                // A typed value always gives a single-element list.
                listaValores.Add(tbValorPesquisa.Text);
            }

            return listaValores;
        }

        /// <summary>
        /// Builds the category flags for one provider node, found by its "tvi…" name. A missing
        /// node returns a SelectedItemED with no flag set by this method.
        /// </summary>
        private SelectedItemED ItensSelecionados(string fornecedor)
        {
            SelectedItemED itensSelecionados = new SelectedItemED();

            var item = tvFonteDeDados.Items.OfType<TreeViewItem>()
                .Where(cb => cb.Name == fornecedor).FirstOrDefault();

            if (item != null)
            {
                foreach (var childItem in item.Items)
                {
                    // Only children whose Selecionado is exactly true set a flag; null and false
                    // are ignored.
                    if (((MapaDeEnriquecimento)((TreeViewItem)childItem).Header).Selecionado == true)
                    {
                        // A category with no case here sets no flag.
                        switch (((MapaDeEnriquecimento)((TreeViewItem)childItem).Header).TipoEntidade)
                        {
                            case TipoEntidadeED.imovel:
                                itensSelecionados.Imovel = true;
                                break;
                            case TipoEntidadeED.contabancaria:
                                itensSelecionados.ContaBancaria = true;
                                break;
                            case TipoEntidadeED.alerta:
                                itensSelecionados.Alerta = true;
                                break;
                            case TipoEntidadeED.pessoa:
                                itensSelecionados.Pessoa = true;
                                break;
                            case TipoEntidadeED.parente:
                                itensSelecionados.Parente = true;
                                break;
                            case TipoEntidadeED.empresa:
                                itensSelecionados.Empresa = true;
                                break;
                            case TipoEntidadeED.endereco:
                                itensSelecionados.Endereco = true;
                                break;
                            case TipoEntidadeED.telefone:
                                itensSelecionados.Telefone = true;
                                break;
                            case TipoEntidadeED.email:
                                itensSelecionados.Email = true;
                                break;
                            case TipoEntidadeED.situacaoreceita:
                                itensSelecionados.SituacaoReceita = true;
                                break;
                            case TipoEntidadeED.obito:
                                itensSelecionados.Obito = true;
                                break;
                            case TipoEntidadeED.ccf:
                                itensSelecionados.CCF = true;
                                break;
                            case TipoEntidadeED.veiculo:
                                itensSelecionados.Veiculo = true;
                                break;
                            case TipoEntidadeED.veiculoleilao:
                                itensSelecionados.VeiculoLeilao = true;
                                break;
                            case TipoEntidadeED.veiculodebito:
                                itensSelecionados.VeiculoDebito = true;
                                break;
                            case TipoEntidadeED.veiculocomunicacaodevenda:
                                itensSelecionados.VeiculoComunicacaoDeVenda = true;
                                break;
                            case TipoEntidadeED.veiculogravame:
                                itensSelecionados.VeiculoGravame = true;
                                break;
                            case TipoEntidadeED.veiculorestricao:
                                itensSelecionados.VeiculoRestricao = true;
                                break;
                            case TipoEntidadeED.veiculosinistro:
                                itensSelecionados.VeiculoSinistro = true;
                                break;
                            case TipoEntidadeED.renda:
                                itensSelecionados.Renda = true;
                                break;
                            case TipoEntidadeED.veiculoOnline:
                                itensSelecionados.VeiculoOnline = true;
                                break;
                            case TipoEntidadeED.processo:
                                itensSelecionados.Processo = true;
                                break;
                            case TipoEntidadeED.tribunal:
                                itensSelecionados.Tribunal = true;
                                break;
                            case TipoEntidadeED.advogado:
                                itensSelecionados.Advogado = true;
                                break;
                        }
                    }
                }
            }

            return itensSelecionados;
        }

        /// <summary>
        /// Order here is the order in the entity combo. Pessoa comes first, so the Loaded handler's
        /// SelectedIndex 0 picks it.
        /// </summary>
        private ObservableCollection<EntidadePesquisa> CarregarItensDePesquisa()
        {
            #region Monta os parâmetros

            var entidadePessoa = CriarEntidade("Pessoa", "IPessoa", "Homem_2D.png", new List<string> { "CPF", "Nome" });
            var entidadeEmpresa = CriarEntidade("Empresa", "IEmpresa", "Empresa3_2D.png", new List<string> { "CNPJ", "Razão Social" });
            var entidadeEndereco = CriarEntidade("Endereço", "IEndereco", "Casa_2D.png", new List<string> { "Endereço" });
            var entidadeTelefone = CriarEntidade("Telefone", "ITelefone", "Telefone_Simples_2D.png", new List<string> { "Número" });
            var entidadeVeiculo = CriarEntidade("Veículo", "IVeiculo", "Hatch_2D.png", new List<string> { "Placa", "Chassi" });
            var entidadeEmail = CriarEntidade("Email", "IEmail", "Email_2D.png", new List<string> { "Email" });
            var entidadeAdvogado = CriarEntidade("Advogado", "IAdvogado", "Advogado_M_3D.png", new List<string> { "Inscrição/UF", "CPF" });
            #endregion

            return new ObservableCollection<EntidadePesquisa>
            {
                entidadePessoa,
                entidadeEmpresa,
                entidadeEndereco,
                entidadeTelefone,
                entidadeVeiculo,
                entidadeEmail,
                entidadeAdvogado
            };
        }
        /// <summary>
        /// Loads the icon by file name through IconeHelper.
        /// </summary>
        private EntidadePesquisa CriarEntidade(string nomeItem, string nomeInterface, string nomeIcone, List<string> camposParaPesquisa)
        {
            return new EntidadePesquisa
            {
                NomeItem = nomeItem,
                NomeInterface = nomeInterface,
                Parametros = camposParaPesquisa,
                Icone = IconeHelper.GetIcone(nomeIcone)
            };
        }
        private TreeViewItem GetServicoSelecionado(ServicosED? servicoED)
        {
            // Returns the first top-level node whose header names the given service, or null when
            // none does.
            return tvFonteDeDados.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Header as MapaDeEnriquecimento).ServicoED == servicoED);
        }
        #region Historico de Consultas
        /// <summary>
        /// Loads the current user's enrichment log from the analysis server and shows it in the
        /// grid and dashboard.
        /// </summary>
        private void CarregarLogDeConsultas()
        {
            var registros = LogBO.GetRegistrosEnriquecimentoDeDados(App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

            _registros = EnriquecimentoHelper.PrepararColecaoParaControle(registros);

            // With no records, both controls are left as they are.
            if (_registros.Count == 0) return;

            ucDatagridLog.SetColecaoNoControle(_registros);
            ucLogEnriquecimento.MontarDashboardDeConsultas(_registros);
        }

        /// <summary>
        /// Holds the last loaded log so the grid and dashboard share one collection. It is
        /// refreshed after each search that finds entities.
        /// </summary>
        private List<LogEnriquecimento> _registros { get; set; } = new List<LogEnriquecimento>();

        #endregion

        /// <summary>
        /// Copies each credential's session flag onto its provider node. Providers without a
        /// credential keep their current state.
        /// </summary>
        public void AtualizarFontesConectadas()
        {
            foreach (var tviFonteDeDados in tvFonteDeDados.Items.OfType<TreeViewItem>())
            {
                // ServicoED.Value assumes every top-level header has a service, which
                // PreencherFontesDeDados ensures by passing one for every provider node.
                var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(cre => cre.Servico == ((MapaDeEnriquecimento)tviFonteDeDados.Header).ServicoED.Value);
                if (credencial is not null) 
                {
                    ((MapaDeEnriquecimento)tviFonteDeDados.Header).Selecionado = credencial.SelecionadoSessaoCaseboard;
                }
            }
        }

        #region Eventos da Janela

        /// <summary>
        /// Builds the top banner, fills the entity combo and loads the query log. Any exception is
        /// shown in a message box, so the window still opens.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region Ribbon Caseboard
                //montar a Ribbon da aba selecionada
                var ribbonE29 = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource
                };
                // The ribbon control is reused only as a title banner: its ribbon and tab areas
                // are collapsed just below.
                borderTopo.Child = ribbonE29;

                //esconde a Area da Ribbon
                ribbonE29.gridRibbon.Visibility = Visibility.Collapsed;
                //esconde a Area de abas
                ribbonE29.gridAbas.Visibility = Visibility.Collapsed;

                ribbonE29.gridIcone.Height = 40;
                ribbonE29.ImgBackground.Width = 400;

                #endregion

                // Each read of ListaEntidadesPesquisa builds a new list, so the combo is bound
                // once here.
                cbItemPesquisa.ItemsSource = ListaEntidadesPesquisa;
                cbItemPesquisa.SelectedIndex = 0;

                // Sets the progress bar to animate without a real percentage; the bar itself stays
                // hidden until a search starts.
                ucProgressBar.progressBar.IsIndeterminate = true;
                ucProgressBar.progressBar.Progress = 70;

                // Runs last, so a failure while loading the log does not stop the combo from being
                // filled.
                CarregarLogDeConsultas();
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Sumario"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {

        }

        #endregion

        #region Botões

        /// <summary>
        /// Validates the input, runs every checked provider for every value in sequence on
        /// background tasks, and then either opens the output window or reports that nothing was
        /// found.
        /// </summary>
        private async void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            List<string> listadeErros = new List<string>();

            try
            {
                // Validando a Entidade Selecionada

                var entidadeSelecionada = cbItemPesquisa.SelectedItem as EntidadePesquisa;

                // SelectedItem is null when nothing is chosen; the `as` cast also gives null for
                // an entry of another type.
                if (entidadeSelecionada == null)
                {
                    CbMessageBox.Show(
                         Lang.Message("Selecione_uma_entidade_para_a_consulta_antes_de_continuar"),
                         Lang.Label("Enriquecimento_de_Dados"),
                         MessageBoxBotao.OK, MessageBoxImagem.Erro);

                    return;
                }

                // Whitespace-only text passes this check and is searched as typed.
                if (string.IsNullOrEmpty(tbValorPesquisa.Text))
                {
                    CbMessageBox.Show(
                         Lang.Message("Preencha_um_valor_para_a_consulta_antes_de_continuar"),
                         Lang.Label("Enriquecimento_de_Dados"),
                         MessageBoxBotao.OK, MessageBoxImagem.Erro);

                    return;
                }

                #region Prepara os parâmetros da consulta

                //Exibe a barra de progresso.
                ucProgressBar.Visibility = Visibility.Visible;
                ucProgressBar.progressBar.IsIndeterminate = true;
                ucProgressBar.progressBar.Progress = 70;

                var nomeInterface = entidadeSelecionada.NomeInterface;
                // The field label, such as "CPF", from the list cbItemPesquisa_SelectionChanged
                // puts into cbCampoPesquisa.
                var campoSelecionado = cbCampoPesquisa.SelectedItem.ToString();

                var itensSelecionados = new Dictionary<int, SelectedItemED>();

                // The category flags are captured per provider before any query starts, so changes
                // to the tree while the search awaits do not alter flags already captured.
                foreach (int serv in servicosSelecionados.OrderBy(x => x))
                {
                    itensSelecionados[serv] = ItensSelecionados($"tvi{((ServicosED)serv).ToString()}");
                }

                // New lists per search, so results from a previous search are not mixed in.
                entidadesResultadoConsulta = new List<Entidade>();
                ligacoesResultadoConsulta = new List<Ligacao>();
                #endregion

                listaValores = ListarValoresConsulta();

                var cursao = new WaitCursor(TipoCursor.PesquisaEnriquecimento);
                // Disabled for the duration, so a second click cannot start an overlapping search;
                // the finally block re-enables it.
                btnPesquisar.IsEnabled = false;

                // OrderBy copies the ids when the loop starts, so ids added or removed while the
                // search awaits don't change this loop. Every id it visits has an entry in
                // itensSelecionados.
                foreach (int serv in servicosSelecionados.OrderBy(x => x))
                {
                    var servico = (ServicosED)serv;
                    ucProgressBar.SetLabel(Lang.Message("Pesquisando_em_p0", servico.ToString()));

                    foreach (var valorPesquisa in listaValores)
                    {
                        // Each query runs on the thread pool and is awaited before the next one
                        // starts. The UI stays responsive, and only one query at a time receives
                        // the shared result and error lists. For example, 2 providers and 3 values
                        // make 6 queries in a row.
                        await Task.Run(()=>
                        {
                            PesquisarEnriquecimentoDeDados.PesquisaServico(servico, nomeInterface, campoSelecionado, valorPesquisa, itensSelecionados[serv], credenciaisED, entidadesResultadoConsulta, ligacoesResultadoConsulta, listadeErros);
                        });
                    }
                }
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Sumario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            finally
            {
                //esconde a Progress Bar.
                ucProgressBar.Visibility = Visibility.Collapsed;

            
                // The finally block runs on every exit from the try, including the two validation
                // returns above. Errors collected from the queries are shown together, one per
                // line.
                if (listadeErros.Any())
                    CbMessageBox.Show(string.Join("\n",listadeErros));

                #region Habilita o botão 
                // OverrideCursor applies to the whole application, so it is set back to the arrow
                // whatever happened in the search.
                System.Windows.Input.Mouse.OverrideCursor = Cursors.Arrow;

                btnPesquisar.IsEnabled = true;
                #endregion

                #region Abre a janela de saída

                if (entidadesResultadoConsulta.Any())
                {
                    // Reloads the log so the grid includes the queries just made.
                    var registros = LogBO.GetRegistrosEnriquecimentoDeDados(App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    _registros = EnriquecimentoHelper.PrepararColecaoParaControle(registros);
                    ucDatagridLog.SetColecaoNoControle(_registros);

                    var janelaResultadoDeConsultas = new SaidaDeDados(entidadesResultadoConsulta, ligacoesResultadoConsulta, Ferramenta.EnriquecimentoDeDados, JanelaChamadora);

                    // Owner keeps the output dialog above this window; ShowDialog blocks until it
                    // closes.
                    janelaResultadoDeConsultas.Owner = this;
                    var result = janelaResultadoDeConsultas.ShowDialog();

                    // When opened from a caller, confirming the output dialog also closes this
                    // window.
                    if (JanelaChamadora != null && result == true)
                    {
                        this.Close();
                    }
                }
                else
                {
                    CbMessageBox.Show(
                        Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"),
                        Lang.Label("Sumario"));
                }
                                

                #endregion
            }
        }
       
        private void btnPesquisarLista_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Picks a single text file and puts its path in the value box.
                // ListarValoresConsulta then reads its lines at search time.
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Title = Lang.Label("Selecione_um_arquivo"),
                    Filter = "Text files|*.txt",
                    Multiselect = false
                };

                if (openFileDialog.ShowDialog() != true)
                {
                    return;
                }

                tbValorPesquisa.Text = openFileDialog.FileName;
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the key dialog modally and then rebuilds the provider tree, so changed credentials
        /// enable or disable providers. The rebuild also resets the checked providers to their
        /// preselected state.
        /// </summary>
        private void btnGerarChave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var janelaResultadoDeConsultas = new GerarChave();

                janelaResultadoDeConsultas.Owner = this;
                janelaResultadoDeConsultas.ShowDialog();

                tvFonteDeDados.Items.Clear();
                PreencherFontesDeDados();
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnHistorico_Click(object sender, RoutedEventArgs e)
        {
        }
        
        #endregion

        #region ComboBox

        private void cbCampoPesquisa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Sends the cursor to the value box after a field is picked.
                tbValorPesquisa.Focus();
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Replaces the field choices with the chosen entity's Parametros and selects the first
        /// one. For example, Veículo gives Placa and Chassi, with Placa selected.
        /// </summary>
        private void cbItemPesquisa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (sender is ComboBox combo)
                {
                    if (combo.SelectedItem is EntidadePesquisa entidade)
                    {
                        // Exibe os dados da Entidade na ComboBox de Campos de Pesquisa
                        cbCampoPesquisa.Items.Clear();
                        foreach (var parametro in entidade.Parametros)
                        {
                            cbCampoPesquisa.Items.Add(parametro);
                        }

                        cbCampoPesquisa.SelectedIndex = 0;
                    }
                }
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        private void CbFonte_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The checkbox's DataContext is the node's MapaDeEnriquecimento header. A category node
        /// updates its provider's state. A provider node pushes its state to its categories and
        /// updates servicosSelecionados.
        /// </summary>
        private void CbFonte_Checked(object sender, RoutedEventArgs e)
        {
            try
            {

                var itemEnriquecimento = ((CheckBox)sender).DataContext as MapaDeEnriquecimento;

                if (itemEnriquecimento.TipoEntidade != null)
                {
                    MarcarItemPai(itemEnriquecimento);
                }
                else
                {
                    // Read before the config check, so the provider's new state is known even if
                    // the check below throws.
                    bool foiSelecionado = itemEnriquecimento.Selecionado.Value;

                    if (sender is CheckBox)
                    {
                        ServicosED servico = itemEnriquecimento.ServicoED.Value;

                        cbTribunais.Visibility = Visibility.Collapsed;

                        // A provider with no ItensPadrao entry in the model throws here. The catch
                        // shows the message, and neither the children nor servicosSelecionados
                        // change.
                        var itensServico = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == servico.ToString());

                        if (itensServico == null)
                        {
                            throw new Exception(Lang.Message("Nao_foi_encontrada_uma_configuracao_p0_de_Itens_Padrao_no_Designer", servico.ToString()));
                        }

                        MarcarFilhos(itemEnriquecimento);

                        if (foiSelecionado)
                        {
                            // The Any check keeps servicosSelecionados free of duplicate ids when
                            // the same provider is checked again.
                            if (!servicosSelecionados.Any(x => x == (int)servico))
                                servicosSelecionados.Add((int)servico);
                        }
                        else
                        {
                            // Remove deletes one occurrence and does nothing when the id is
                            // absent.
                            servicosSelecionados.Remove((int)servico);
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                CbMessageBox.Show(exc.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
