/*
 * Shows a window that checks local entities and links against the shared Colab model and then
 * writes them to the Colab database. The constructor wraps each given entity and link in an
 * ItemCheckinColab held in ObjetosCheckin. On load, the ribbon is built, the two grids receive
 * filtered copies of that list and ModeloColab is fetched. Validation matches each distinct local
 * model to a Colab model by semantic type, then stamps status, alert and the matched Colab model
 * on every row of that model. Check-in runs on a BackgroundWorker, saving ready entities first and
 * links second, inserting new records or altering existing ones according to
 * Parametros.OpcaoCheckin.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para CheckinColab.xaml
    /// </summary>
    public partial class CheckinColab : ChromelessWindow
    {
        #region PROPRIEDADES
        /// <summary>
        /// Maps straight onto the window's own Title, so setting it changes the caption shown by
        /// the chrome.
        /// </summary>
        public string TituloJanela
        {
            get { return base.Title; }
            set { base.Title = value; }
        }

        /// <summary>
        /// Resource key looked up in Application.Current.Resources on load to get the icon image
        /// for the ribbon area.
        /// </summary>
        public string IconeJanela { get; set; }

        /// <summary>
        /// Resource key for the ribbon area's background image, resolved the same way on load.
        /// </summary>
        public string Topo { get; set; }

        /// <summary>
        /// Brush taken from the CorInteligenciaCompartilhada application resource in the
        /// constructor; it paints the window, the status bar and the ribbon area.
        /// </summary>
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed on every read by darkening CorJanela, so it follows any later change to that
        /// brush.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

        /// <summary>
        /// Colab model fetched in the Loaded handler; validation reads its Entidades and Ligacoes,
        /// so it must be set before validation runs.
        /// </summary>
        Modelo ModeloColab { get; set; }

        /// <summary>
        /// Master list of every row in constructor order, entities before links. The grids get new
        /// collections holding the same item objects, so later adds here don't reach the grids,
        /// while status changes on an item show in both.
        /// </summary>
        ObservableCollection<ItemCheckinColab> ObjetosCheckin { get; set; } = new ObservableCollection<ItemCheckinColab>();

        /// <summary>
        /// OpcaoCheckin decides, in AlterarEntidade and AlterarLigacao, which side is passed as the
        /// source when a record already exists in Colab.
        /// </summary>
        public ParametrosCheckin Parametros { get; set; } = new ParametrosCheckin();

        /// <summary>
        /// Colab user resolved once in the constructor from the license ID, the logged user and the
        /// Colab connection; its ID and Instituicao go into every record built or saved here.
        /// </summary>
        UsuarioColab UsuarioColabAtivo { get; set; }

        /// <summary>
        /// Counts items that failed during check-in; any value above zero makes the completion
        /// message report errors.
        /// </summary>
        int Erros { get; set; }

        #endregion

        #region COMANDOS RIBBON

        /// <summary>
        /// Each routed command is bound to its handler in CarregarEventosRoteados and attached to a
        /// ribbon button in PreencherAbasERibbons.
        /// </summary>
        RoutedCommand btnExecutarCheckin = new RoutedCommand();

        RoutedCommand btnCompararModelos = new RoutedCommand();

        RoutedCommand btnValidarTiposSemanticos = new RoutedCommand();

        #endregion

        #region VARIAVEIS

        /// <summary>
        /// Ribbon tabs filled by PreencherAbasERibbons and handed to UCRibbonAreaAbas on load.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Runs Worker_DoWork off the UI thread, can be cancelled from the Closing handler and
        /// reports phase and per-item progress.
        /// </summary>
        private readonly BackgroundWorker Worker = new BackgroundWorker();

        #endregion

        #region MÉTODOS

        /// <summary>
        /// Entities and links may each be null, in which case that kind is skipped. Every row
        /// starts with the Verificar_Tipo_Semantico status, which Worker_DoWork skips, so a row
        /// becomes eligible for check-in only after validation marks it ready.
        /// </summary>
        public CheckinColab(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            InitializeComponent();

            //CONFIGURAÇÕES DO FORMULÁRIO
            CarregarEventosRoteados();
            TituloJanela = Lang.Label("Colab");
            IconeJanela = "BaseDeInteligenciaCompartilhada";
            Topo = "Topo_Base_Inteligencia_Compartilhada";
            // The 'as' cast leaves CorJanela null if the resource is missing or is not a
            // SolidColorBrush.
            CorJanela = (System.Windows.Application.Current.Resources["CorInteligenciaCompartilhada"] as SolidColorBrush);
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            //CONFIGURAÇÕES DO WORKER
            Worker.DoWork += Worker_DoWork;
            // Cancellation and progress must be enabled for CancelAsync in Closing and
            // ReportProgress in DoWork to work; BackgroundWorker throws on either call otherwise.
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.WorkerSupportsCancellation = true;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.WorkerReportsProgress = true;

            this.UsuarioColabAtivo = ColabHelper.GetUsuarioColabAtivo(new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas().ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);

            if (entidades != null)
            {
                foreach (var item in entidades)
                {
                    this.ObjetosCheckin.Add(new ItemCheckinColab() { Objeto = item, Status = Lang.Label("Verificar_Tipo_Semantico") });
                }
            }

            if (ligacoes != null)
            {
                foreach (var item in ligacoes)
                {
                    this.ObjetosCheckin.Add(new ItemCheckinColab() { Objeto = item, Status = Lang.Label("Verificar_Tipo_Semantico") });
                }
            }
        }

        /// <summary>
        /// Registers each routed command on this window, so a ribbon button carrying that command
        /// runs the matching handler when executed inside this window.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            //RIBBON
            this.CommandBindings.Add(new CommandBinding(btnExecutarCheckin, new ExecutedRoutedEventHandler(this.btnExecutarCheckin_Executed)));
            this.CommandBindings.Add(new CommandBinding(btnCompararModelos, new ExecutedRoutedEventHandler(this.btnCompararModelos_Executed)));
            this.CommandBindings.Add(new CommandBinding(btnValidarTiposSemanticos, new ExecutedRoutedEventHandler(this.btnValidarTiposSemanticos_Executed)));
        }

        /// <summary>
        /// Builds a single tab holding two diagnostic buttons, a separator and then the check-in
        /// button. It is called once from the Loaded handler; each further call would add another
        /// tab to abas.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba aba = new Aba("", false, true, "");

            BotaoRibbonHelper.CriarBotao(aba, "Comparar_Modelos", Lang.Label("Diagnostico"), Lang.Label("Comparar_Modelos_ML"), this.btnCompararModelos);
            BotaoRibbonHelper.CriarBotao(aba, "ValidarTiposSemanticos", Lang.Label("Diagnostico"), Lang.Label("Validar_Semantica_ML"), this.btnValidarTiposSemanticos);

            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Checkin", Lang.Label("Checkin"), Lang.Label("Executar"), this.btnExecutarCheckin);

            this.abas.Add(aba);
        }

        /// <summary>
        /// Matches each distinct local model to the Colab model and records the outcome on its rows
        /// through AlterarStatusDosItensCheckin. The checks run in a fixed order and the first
        /// failing one wins. A missing semantic type gives Inexistente, and no Colab model with
        /// that semantic type gives Incompativel. No attribute with a semantic type gives
        /// AtributosIncompativeis. Otherwise the attribute comparison gives AtributosTipos,
        /// AtributosTruncados or Nenhum.
        /// </summary>
        private void ValidarTiposSemanticosDoModeloAtual(List<EntidadeModelo> entidadesModelo, List<LigacaoModelo> ligacoesModelo)
        {
            string semantica = string.Empty;
            foreach (var item in entidadesModelo)
            {
                semantica = item.TipoSemantico;

                //VERIFICAÇÃO DE ENTIDADES SEM TIPO SEMÂNTICO
                if (String.IsNullOrEmpty(semantica))
                {
                    AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.Inexistente);
                    continue;
                }

                //VERIFICAÇÃO DE SEMÂNTICAS QUE NÃO EXISTEM NO MODELO DA INTELIGÊNCIA COMPARTILHADA
                EntidadeModelo modelo = ModeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == semantica);
                // Only the first Colab entity model with this semantic type is used; any others
                // sharing it are ignored.
                if (modelo == null)
                {
                    AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.Incompativel);
                    continue;
                }

                //VERIFICAÇÃO DE ENTIDADES COM ATRIBUTOS 
                //SEM SEMANTICAS OU SEM SEMANTICA EM COMUM
                int atributosIncompativeis = 0;

                // True when every attribute lacks a semantic type. This includes a model with no
                // attributes at all (0 == 0), so such a model is also marked
                // AtributosIncompativeis.
                if (item.Atributos.Count(atr => string.IsNullOrEmpty(atr.TipoSemantico)) == item.Atributos.Count)
                {
                    AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.AtributosIncompativeis, modelo);
                    continue;
                }
                // Only attributes whose semantic type also exists on the Colab model are compared;
                // the rest are ignored. A type mismatch ends the loop with 1, while a size
                // mismatch sets 2 and keeps looking, so a later type mismatch still wins. Example:
                // attributes [size differs, type differs] give 2 then 1, reported as
                // AtributosTipos; [type differs, size differs] stop at 1.
                foreach (var atributo in item.Atributos)
                {
                    string semanticaAtributo = atributo.TipoSemantico;
                    if (!string.IsNullOrEmpty(semanticaAtributo))
                    {
                        AtributoModelo atributoComEssaSemantica = modelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == semanticaAtributo);
                        if (atributoComEssaSemantica != null)
                        {
                            if (atributoComEssaSemantica.Tipo != atributo.Tipo)
                            {
                                atributosIncompativeis = 1;
                                break;
                            }
                            if (atributoComEssaSemantica.Tamanho != atributo.Tamanho)
                            {
                                atributosIncompativeis = 2;
                                continue;
                            }
                        }
                    }
                }

                // Both 1 and 2 leave the rows ready for check-in but with a warning icon; 0 marks
                // them ready with no icon.
                if (atributosIncompativeis == 1)
                {
                    AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.AtributosTipos, modelo);
                    continue;
                }
                else if (atributosIncompativeis == 2)
                {
                    AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.AtributosTruncados, modelo);
                    continue;
                }
                AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.Nenhum, modelo);
            }

            // Links go through the same checks as entities, against ModeloColab.Ligacoes.
            foreach (var item in ligacoesModelo)
            {
                semantica = item.TipoSemantico;

                //VERIFICAÇÃO DE LIGAÇÕES SEM TIPO SEMÂNTICO
                if (string.IsNullOrEmpty(semantica))
                {
                    AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.Inexistente);
                    continue;
                }

                //VERIFICAÇÃO DE SEMÂNTICAS QUE NÃO EXISTEM NO MODELO DA INTELIGÊNCIA COMPARTILHADA
                LigacaoModelo modelo = ModeloColab.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == semantica);
                if (modelo == null)
                {
                    AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.Incompativel);
                    continue;
                }

                //VERIFICAÇÃO DE LIGAÇÕES COM ATRIBUTOS
                //SEM SEMANTICAS OU SEM SEMANTICA EM COMUM
                int atributosIncompativeis = 0;

                // Same rule as for entities: a link model with no attributes also ends up here.
                if (item.Atributos.Count(atr => string.IsNullOrEmpty(atr.TipoSemantico)) == item.Atributos.Count)
                {
                    AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.AtributosIncompativeis, modelo);
                    continue;
                }
                // Same comparison as for entity attributes, where a type mismatch outranks a size
                // mismatch.
                foreach (var atributo in item.Atributos)
                {
                    string semanticaAtributo = atributo.TipoSemantico;
                    if (!string.IsNullOrEmpty(semanticaAtributo))
                    {
                        AtributoModelo atributoComEssaSemantica = modelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == semanticaAtributo);
                        if (atributoComEssaSemantica != null)
                        {
                            if (atributoComEssaSemantica.Tipo != atributo.Tipo)
                            {
                                atributosIncompativeis = 1;
                                break;
                            }
                            if (atributoComEssaSemantica.Tamanho != atributo.Tamanho)
                            {
                                atributosIncompativeis = 2;
                                continue;
                            }
                        }
                    }
                }

                if (atributosIncompativeis == 1)
                {
                    AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.AtributosTipos, modelo);
                    continue;
                }
                else if (atributosIncompativeis == 2)
                {
                    AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.AtributosTruncados, modelo);
                    continue;
                }

                AlterarStatusDosItensCheckin(item, AvisoTipoSemantico.Nenhum, modelo);
            }
        }

        /// <summary>
        /// Rows are matched by the NomeExibicao of their local model, so every row whose model
        /// shares that display name gets the same result. Any object that is not an EntidadeModelo
        /// is handled as a LigacaoModelo. TipoAlerta is always set, and the status text and icon
        /// then follow from the warning.
        /// </summary>
        private void AlterarStatusDosItensCheckin(object itemModelo, AvisoTipoSemantico aviso, object objetoColab = null)
        {
            if (itemModelo is EntidadeModelo)
            {
                // The Colab model is stored on the rows only when one was found; Worker_DoWork
                // builds the Colab record from it, and SelecionarEntidadeADaLista searches for it
                // later.
                if (objetoColab != null)
                {
                    (dgEntidades.ItemsSource as ObservableCollection<ItemCheckinColab>).Where(x => ((x.Objeto as Entidade).EntidadeModelo).NomeExibicao == (itemModelo as EntidadeModelo).NomeExibicao).ToList().ForEach(x =>
                    {
                        x.ObjetoModeloColab = objetoColab;
                    });
                }

                (dgEntidades.ItemsSource as ObservableCollection<ItemCheckinColab>).Where(x => ((x.Objeto as Entidade).EntidadeModelo).NomeExibicao == (itemModelo as EntidadeModelo).NomeExibicao).ToList().ForEach(x =>
                {
                    x.TipoAlerta = aviso;
                });

                // Only the ready label lets Worker_DoWork pick a row up, since it compares Status
                // with Pronto_para_checkin. Truncation and type warnings stay ready with the
                // Exclamacao icon, while the other failures get Objeto_incompativel with
                // Exclamacao_Vermelho.
                switch (aviso)
                {
                    case AvisoTipoSemantico.Nenhum:
                        PreencherAvisoNosItensEntidade(itemModelo as EntidadeModelo, Lang.Label("Pronto_para_checkin"));
                        break;
                    case AvisoTipoSemantico.AtributosTruncados:
                    case AvisoTipoSemantico.AtributosTipos:
                        PreencherAvisoNosItensEntidade(itemModelo as EntidadeModelo, Lang.Label("Pronto_para_checkin"), Application.Current.Resources["Exclamacao"] as ImageSource);
                        break;
                    case AvisoTipoSemantico.Inexistente:
                    case AvisoTipoSemantico.Incompativel:
                    case AvisoTipoSemantico.AtributosIncompativeis:
                        PreencherAvisoNosItensEntidade(itemModelo as EntidadeModelo, Lang.Label("Objeto_incompativel"), Application.Current.Resources["Exclamacao_Vermelho"] as ImageSource);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Same steps for links, applied to the links grid.
                if (objetoColab != null)
                {
                    (dgLigacoes.ItemsSource as ObservableCollection<ItemCheckinColab>).Where(x => ((x.Objeto as Ligacao).LigacaoModelo).NomeExibicao == (itemModelo as LigacaoModelo).NomeExibicao).ToList().ForEach(x =>
                    {
                        x.ObjetoModeloColab = objetoColab;
                    });
                }

                (dgLigacoes.ItemsSource as ObservableCollection<ItemCheckinColab>).Where(x => ((x.Objeto as Ligacao).LigacaoModelo).NomeExibicao == (itemModelo as LigacaoModelo).NomeExibicao).ToList().ForEach(x =>
                {
                    x.TipoAlerta = aviso;
                });

                switch (aviso)
                {
                    case AvisoTipoSemantico.Nenhum:
                        PreencherAvisoNosItensLigacao(itemModelo as LigacaoModelo, Lang.Label("Pronto_para_checkin"));
                        break;
                    case AvisoTipoSemantico.AtributosTruncados:
                    case AvisoTipoSemantico.AtributosTipos:
                        PreencherAvisoNosItensLigacao(itemModelo as LigacaoModelo, Lang.Label("Pronto_para_checkin"), Application.Current.Resources["Exclamacao"] as ImageSource);
                        break;
                    case AvisoTipoSemantico.Inexistente:
                    case AvisoTipoSemantico.Incompativel:
                    case AvisoTipoSemantico.AtributosIncompativeis:
                        PreencherAvisoNosItensLigacao(itemModelo as LigacaoModelo, Lang.Label("Objeto_incompativel"), Application.Current.Resources["Exclamacao_Vermelho"] as ImageSource);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sets status and icon on every link row whose model shares the display name. A null image
        /// clears any earlier icon, which the Nenhum case relies on.
        /// </summary>
        private void PreencherAvisoNosItensLigacao(LigacaoModelo ligacaoModelo, string status, ImageSource image = null)
        {
            (dgLigacoes.ItemsSource as ObservableCollection<ItemCheckinColab>).Where(x => ((x.Objeto as Ligacao).LigacaoModelo).NomeExibicao == ligacaoModelo.NomeExibicao).ToList().ForEach(x =>
            {
                x.Status = status;
            });
            (dgLigacoes.ItemsSource as ObservableCollection<ItemCheckinColab>).Where(x => ((x.Objeto as Ligacao).LigacaoModelo).NomeExibicao == ligacaoModelo.NomeExibicao).ToList().ForEach(x =>{x.Aviso = image;});
        }

        /// <summary>
        /// Entity counterpart of PreencherAvisoNosItensLigacao, with the same matching by display
        /// name and the same clearing on a null image.
        /// </summary>
        private void PreencherAvisoNosItensEntidade(EntidadeModelo entidadeModelo, string status, ImageSource image = null)
        {
            (dgEntidades.ItemsSource as ObservableCollection<ItemCheckinColab>).Where(x => ((x.Objeto as Entidade).EntidadeModelo).NomeExibicao == entidadeModelo.NomeExibicao).ToList().ForEach(x =>
            {
                x.Status = status;
            });
            (dgEntidades.ItemsSource as ObservableCollection<ItemCheckinColab>).Where(x => ((x.Objeto as Entidade).EntidadeModelo).NomeExibicao == entidadeModelo.NomeExibicao).ToList().ForEach(x =>
            {
                x.Aviso = image;
            });
        }

        /// <summary>
        /// Updates an entity that already exists in Colab. The three checkin options pass the local
        /// entity first and the Colab one second, then make the Colab record the row's Objeto. The
        /// banco options and any other value pass them the other way round and leave Objeto as is.
        /// Exceptions are not caught here, so callers must handle them.
        /// </summary>
        private void AlterarEntidade(ItemCheckinColab entidadeCheckin, Entidade entidadeColab)
        {
            switch (Parametros.OpcaoCheckin)
            {
                case OpcoesCheckin.checkinSubstituir:
                case OpcoesCheckin.checkinMesclar:
                case OpcoesCheckin.checkinAtualizar:
                    if (ColabBO.AlteraComAcoesParaRegistrosDuplicadosEntidade(this.Parametros.OpcaoCheckin, entidadeCheckin.Objeto as Entidade, entidadeColab, this.UsuarioColabAtivo.ID, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoColab))
                        entidadeCheckin.Status = Lang.Label("Atualizado");
                    else
                        entidadeCheckin.Status = Lang.Message("Sem_alteracoes");
                    // Runs whether or not anything changed, so after this the row points at the
                    // stored record.
                    entidadeCheckin.Objeto = entidadeColab;
                    break;
                case OpcoesCheckin.bancoSubstituir:
                case OpcoesCheckin.bancoMesclar:
                default:
                    if (ColabBO.AlteraComAcoesParaRegistrosDuplicadosEntidade(this.Parametros.OpcaoCheckin, entidadeColab, entidadeCheckin.Objeto as Entidade, this.UsuarioColabAtivo.ID, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoColab))
                        entidadeCheckin.Status = Lang.Label("Atualizado");
                    else
                        entidadeCheckin.Status = Lang.Message("Sem_alteracoes");
                    break;
            }

        }

        /// <summary>
        /// When entidade is supplied, that record is inserted in place of Objeto, and it replaces
        /// Objeto only after the insert succeeds. Errors are written into the item's status, the
        /// item is marked as an error and Erros is incremented.
        /// </summary>
        private void InserirEntidade(ItemCheckinColab entidadeCheckin, Entidade entidade = null)
        {
            try
            {
                ColabBO.InserirEntidade(entidade != null ? entidade : entidadeCheckin.Objeto as Entidade, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoColab);
                if (entidade != null)
                    entidadeCheckin.Objeto = entidade;

                entidadeCheckin.Status = Lang.Label("Inserido");
            }
            catch (Exception e)
            {
                // Unlike the catch in Worker_DoWork, this one wraps the message in the Erro:_P0
                // template.
                entidadeCheckin.Status = Lang.Message("Erro:_P0", e.Message);
                entidadeCheckin.CheckinStatus = CheckinStatus.Falhou;
                Erros++;
            }
        }

        /// <summary>
        /// Link counterpart of AlterarEntidade, with the same option rules and the same swap of
        /// argument order; exceptions reach the caller.
        /// </summary>
        private void AlterarLigacao(ItemCheckinColab ligacaoCheckin, Ligacao ligacaoColab)
        {
            switch (Parametros.OpcaoCheckin)
            {
                case OpcoesCheckin.checkinSubstituir:
                case OpcoesCheckin.checkinMesclar:
                case OpcoesCheckin.checkinAtualizar:
                    if (ColabBO.AlteraComAcoesParaRegistrosDuplicadosLigacao(this.Parametros.OpcaoCheckin, ligacaoCheckin.Objeto as Ligacao, ligacaoColab, this.UsuarioColabAtivo.ID, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoColab))
                        ligacaoCheckin.Status = Lang.Label("Atualizado");
                    else
                        ligacaoCheckin.Status = Lang.Message("Sem_alteracoes");
                    ligacaoCheckin.Objeto = ligacaoColab;
                    break;
                case OpcoesCheckin.bancoSubstituir:
                case OpcoesCheckin.bancoMesclar:
                default:
                    if (ColabBO.AlteraComAcoesParaRegistrosDuplicadosLigacao(this.Parametros.OpcaoCheckin, ligacaoColab, ligacaoCheckin.Objeto as Ligacao, this.UsuarioColabAtivo.ID, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoColab))
                        ligacaoCheckin.Status = Lang.Label("Atualizado");
                    else
                        ligacaoCheckin.Status = Lang.Message("Sem_alteracoes");
                    break;
            }
        }

        /// <summary>
        /// Inserts a link whose endpoints must first exist in Colab. For each endpoint in turn, a
        /// Colab-model entity is built from the endpoint's attributes and looked up by
        /// discriminators. It is then inserted or altered through a temporary row that never
        /// appears in the grid, and the link is repointed to the resulting entity. Only after both
        /// endpoints is the link inserted; any exception marks it failed and counts one error.
        /// </summary>
        private void InserirLigacao(ItemCheckinColab ligacaoCheckin)
        {
            try
            {
                EntidadeModelo entidadeModelo = null;
                // The entity grid is a UI object, so this lookup runs on the UI thread through the
                // dispatcher while the method itself runs on the worker thread.
                Application.Current.Dispatcher.Invoke(() => { entidadeModelo = SelecionarEntidadeADaLista(ligacaoCheckin); });
                // If no entity row holds a matching Colab model, entidadeModelo is null and this
                // line throws, sending the link to the catch below.
                Entidade entidadeA = new Entidade(entidadeModelo, this.UsuarioColabAtivo.ID, entidadeModelo.Icones.First());
                ColabHelper.PreencherAtributosSemanticosNaEntidade((ligacaoCheckin.Objeto as Ligacao).EntidadeA, entidadeA, this.UsuarioColabAtivo.Instituicao);
                Entidade entidadeAColab = ColabBO.RecuperaEntidadeColabPelosDiscriminadores(entidadeA, this.UsuarioColabAtivo.ID, App.ConfiguracaoCaseboard.ConexaoColab).FirstOrDefault();

                // InserirEntidade catches and counts its own errors, so a failed endpoint insert
                // does not stop the link from being attempted; errors from AlterarEntidade do
                // reach this catch.
                if (entidadeAColab == null)
                    this.InserirEntidade(new ItemCheckinColab() { Objeto = entidadeA, Status = Lang.Label("Pronto_para_checkin") });
                else
                    this.AlterarEntidade(new ItemCheckinColab() { Objeto = entidadeA, Status = Lang.Label("Pronto_para_checkin") }, entidadeAColab);
                (ligacaoCheckin.Objeto as Ligacao).EntidadeA = entidadeAColab == null ? entidadeA : entidadeAColab;

                Application.Current.Dispatcher.Invoke(() => { entidadeModelo = SelecionarEntidadeBDaLista(ligacaoCheckin); });
                Entidade entidadeB = new Entidade(entidadeModelo, this.UsuarioColabAtivo.ID, entidadeModelo.Icones.First());
                ColabHelper.PreencherAtributosSemanticosNaEntidade((ligacaoCheckin.Objeto as Ligacao).EntidadeB, entidadeB, this.UsuarioColabAtivo.Instituicao);
                Entidade entidadeBColab = ColabBO.RecuperaEntidadeColabPelosDiscriminadores(entidadeB, this.UsuarioColabAtivo.ID, App.ConfiguracaoCaseboard.ConexaoColab).FirstOrDefault();

                if (entidadeBColab == null)
                    this.InserirEntidade(new ItemCheckinColab() { Objeto = entidadeB, Status = Lang.Label("Pronto_para_checkin") });
                else
                    this.AlterarEntidade(new ItemCheckinColab() { Objeto = entidadeB, Status = Lang.Label("Pronto_para_checkin") }, entidadeBColab);
                (ligacaoCheckin.Objeto as Ligacao).EntidadeB = entidadeBColab == null ? entidadeB : entidadeBColab;

                // Runs only after both endpoints were handled, so the link is written with the
                // repointed EntidadeA and EntidadeB.
                ColabBO.InserirLigacao(ligacaoCheckin.Objeto as Ligacao, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoColab);
                ligacaoCheckin.Status = Lang.Label("Inserido");
            }
            catch (Exception e)
            {
                ligacaoCheckin.Status = Lang.Message("Erro:_P0", e.Message);
                ligacaoCheckin.CheckinStatus = CheckinStatus.Falhou;
                Erros++;
            }
        }

        /// <summary>
        /// Returns the first entity row's stored Colab model whose semantic type equals that of the
        /// link's EntidadeA model, or null when no row has one.
        /// </summary>
        private EntidadeModelo SelecionarEntidadeADaLista(ItemCheckinColab ligacaoCheckin)
        {
            return (dgEntidades.ItemsSource as ObservableCollection<ItemCheckinColab>).Select(x => x.ObjetoModeloColab as EntidadeModelo).FirstOrDefault(ent => ent != null && ent.TipoSemantico == (ligacaoCheckin.Objeto as Ligacao).EntidadeA.EntidadeModelo.TipoSemantico);
        }

        /// <summary>
        /// Same search, for EntidadeB.
        /// </summary>
        private EntidadeModelo SelecionarEntidadeBDaLista(ItemCheckinColab ligacaoCheckin)
        {
            return (dgEntidades.ItemsSource as ObservableCollection<ItemCheckinColab>).Select(x => x.ObjetoModeloColab as EntidadeModelo).FirstOrDefault(ent => ent != null && ent.TipoSemantico == (ligacaoCheckin.Objeto as Ligacao).EntidadeB.EntidadeModelo.TipoSemantico);
        }
        #endregion

        #region EVENTOS

        /// <summary>
        /// Order matters here. The ribbon tab must exist before UCRibbonAreaAbas receives abas, and
        /// the grids must be filled before validation or check-in read their ItemsSource. If any
        /// step throws, the error is shown and the later steps stay undone.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();
                borderTopo.Child = new UCRibbonAreaAbas(abas) { CorJanela = CorJanela, ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource, ImagemBackground = Application.Current.Resources[Topo] as ImageSource };
                // Each grid gets its own collection of the same item objects; other methods cast
                // ItemsSource back to ObservableCollection<ItemCheckinColab>, so it must stay that
                // type.
                dgEntidades.ItemsSource = new ObservableCollection<ItemCheckinColab>((ObjetosCheckin.Where(x => x.Objeto is Entidade)).ToList());
                dgLigacoes.ItemsSource = new ObservableCollection<ItemCheckinColab>((ObjetosCheckin.Where(x => x.Objeto is Ligacao)).ToList());
                ModeloColab = ColabHelper.GetModeloColab();

            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Only requests cancellation; the window still closes, and the worker stops at its next
        /// item check.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (Worker.IsBusy)
                {
                    Worker.CancelAsync();
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Validates synchronously on the UI thread first, so the statuses that Worker_DoWork
        /// filters on are current before it starts. Unlike the validate button, this handler does
        /// not stop on an empty list.
        /// </summary>
        private void btnExecutarCheckin_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // GroupBy on the model yields one key per distinct model under its equality, so
                // each model is checked once for all of its rows.
                List<EntidadeModelo> entidadesModelo = ObjetosCheckin.Where(x => x.Objeto is Entidade).GroupBy(x => (x.Objeto as Entidade).EntidadeModelo).Select(x => x.Key).ToList();
                List<LigacaoModelo> ligacoesModelo = ObjetosCheckin.Where(x => x.Objeto is Ligacao).GroupBy(x => (x.Objeto as Ligacao).LigacaoModelo).Select(x => x.Key).ToList();

                ValidarTiposSemanticosDoModeloAtual(entidadesModelo, ligacoesModelo);

                WaitCursor cursor = new WaitCursor(TipoCursor.Checkin);

                this.ucProgressBar.Infinita = false;
                // The maximum counts every row in both grids, while the worker advances the bar
                // only for rows that were ready.
                this.ucProgressBar.progressBar.Maximum = (double)(this.dgEntidades.Items.Count + this.dgLigacoes.Items.Count);
                this.ucProgressBar.Visibility = System.Windows.Visibility.Visible;

                // RunWorkerAsync throws InvalidOperationException while a previous run is still
                // busy, which lands in the catch below.
                Worker.RunWorkerAsync();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens a non-modal window that compares the application's model with the Colab
        /// connection.
        /// </summary>
        private void btnCompararModelos_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                var compararModelos = new CompararModelos(App.Modelo, App.ConfiguracaoCaseboard.ConexaoColab);
                compararModelos.Show();

            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs the same validation as check-in without saving anything, then refreshes both grids
        /// so the new statuses and icons appear.
        /// </summary>
        private void btnValidarTiposSemanticos_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ObjetosCheckin.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Lista_de_itens_para_checkin_vazia"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                List<EntidadeModelo> entidadesModelo = ObjetosCheckin.Where(x => x.Objeto is Entidade).GroupBy(x => (x.Objeto as Entidade).EntidadeModelo).Select(x => x.Key).ToList();
                List<LigacaoModelo> ligacoesModelo = ObjetosCheckin.Where(x => x.Objeto is Ligacao).GroupBy(x => (x.Objeto as Ligacao).LigacaoModelo).Select(x => x.Key).ToList();

                ValidarTiposSemanticosDoModeloAtual(entidadesModelo, ligacoesModelo);

                dgEntidades.Items.Refresh();
                dgLigacoes.Items.Refresh();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs on the UI thread, and the progress value works as a code. Codes 1 and 2 set the
        /// phase label for entities and links. Code 3 advances the bar and brings the reported row
        /// into view in the entity grid; errors in that scroll are swallowed so progress continues.
        /// </summary>
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (e.ProgressPercentage == 1)
                {
                    this.ucProgressBar.SetLabel(Lang.Label("Gravando_as_Entidades"));
                }
                else if (e.ProgressPercentage == 2)
                {
                    this.ucProgressBar.SetLabel(Lang.Label("Gravando_as_Ligacoes"));
                }
                else if (e.ProgressPercentage == 3)
                {
                    this.ucProgressBar.Next();
                    try
                    {
                        ItemCheckinColab item = (ItemCheckinColab)e.UserState;
                        this.dgEntidades.ScrollIntoView(item);
                    }
                    catch { }
                }
                else
                {
                    this.ucProgressBar.Next();
                    try
                    {
                        ItemCheckinColab item = (ItemCheckinColab)e.UserState;
                        this.dgEntidades.ScrollIntoView(item);
                    }
                    catch { }
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Hides the progress bar and clears the cursor override. Success is reported only when no
        /// item failed, the run was not cancelled and e.Error is null.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.ucProgressBar.Visibility = System.Windows.Visibility.Collapsed;
                Mouse.OverrideCursor = Cursors.Arrow;

                if (Erros == 0 && !e.Cancelled && e.Error == null)
                    CbMessageBox.Show(Lang.Message("Checkin_finalizado_com_sucesso"));
                else
                    CbMessageBox.Show(Lang.Message("Checkin_finalizado_com_erros"));
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs on the worker thread and saves entities before links, because link endpoints are
        /// resolved through the Colab models held on entity rows. Only rows whose status equals the
        /// ready label are processed; each one is marked Processando and reported with code 3. An
        /// error within an item marks it failed, counts one error and moves on to the next.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.Worker.ReportProgress(1);

                Modelo modelo;

                // ItemsSource is read through the dispatcher, but the enumeration and the changes
                // to each item happen here on the worker thread.
                foreach (ItemCheckinColab entidadeCheckin in Application.Current.Dispatcher.Invoke(() => this.dgEntidades.ItemsSource))
                {
                    // Cancellation is checked once per item, before any work on it.
                    if (Worker.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (entidadeCheckin.Status != Lang.Label("Pronto_para_checkin"))
                        continue;

                    entidadeCheckin.CheckinStatus = CheckinStatus.Processando;
                    this.Worker.ReportProgress(3, entidadeCheckin);

                    try
                    {
                        // Uses the Colab model stored by validation: the new entity is built in
                        // Colab terms and given the local entity's semantic attributes.
                        EntidadeModelo entidadeModelo = entidadeCheckin.ObjetoModeloColab as EntidadeModelo;
                        Entidade entidadeCaseboard = new Entidade(entidadeModelo, this.UsuarioColabAtivo.ID, entidadeModelo.Icones.First());
                        ColabHelper.PreencherAtributosSemanticosNaEntidade(entidadeCheckin.Objeto as Entidade, entidadeCaseboard, this.UsuarioColabAtivo.Instituicao);

                        // An existing Colab record is looked up by discriminator values; only the
                        // first match is used.
                        Entidade entidadeColab = ColabBO.RecuperaEntidadeColabPelosDiscriminadores(entidadeCaseboard, this.UsuarioColabAtivo.ID, App.ConfiguracaoCaseboard.ConexaoColab).FirstOrDefault();

                        if (entidadeColab == null)
                            this.InserirEntidade(entidadeCheckin, entidadeCaseboard);
                        else
                        {
                            // The row holds the Colab-shaped entity before AlterarEntidade runs;
                            // with the checkin options, that call replaces it again with the
                            // stored record.
                            entidadeCheckin.Objeto = entidadeCaseboard;
                            this.AlterarEntidade(entidadeCheckin, entidadeColab);
                        }
                    }
                    catch (Exception erro)
                    {
                        entidadeCheckin.Status = erro.Message;
                        entidadeCheckin.CheckinStatus = CheckinStatus.Falhou;
                        Erros++;
                    }
                }

                // Fetched again after the entities are saved, then used for the link discriminator
                // lookups.
                modelo = ColabHelper.GetModeloColab();

                this.Worker.ReportProgress(2);

                foreach (ItemCheckinColab ligacaoCheckin in Application.Current.Dispatcher.Invoke(() => this.dgLigacoes.ItemsSource))
                {
                    if (Worker.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (ligacaoCheckin.Status != Lang.Label("Pronto_para_checkin"))
                        continue;
                    ligacaoCheckin.CheckinStatus = CheckinStatus.Processando;
                    this.Worker.ReportProgress(3, ligacaoCheckin);
                    try
                    {
                        Ligacao ligacaoCheckinEntrada = ligacaoCheckin.Objeto as Ligacao;
                        // Built with the original link's endpoints, which InserirLigacao later
                        // reads from the row to resolve both entities in Colab.
                        Ligacao ligacaoCaseboard = new Ligacao(ligacaoCheckin.ObjetoModeloColab as LigacaoModelo, ligacaoCheckinEntrada.EntidadeA, ligacaoCheckinEntrada.EntidadeB, this.UsuarioColabAtivo.ID);
                        ColabHelper.PreencherAtributosSemanticosNaLigacao(ligacaoCheckinEntrada, ligacaoCaseboard, this.UsuarioColabAtivo.Instituicao);

                        Ligacao ligacaoGravadaClone = ColabBO.RecuperaLigacaoColabPelosDiscriminadores(ligacaoCaseboard, modelo, this.UsuarioColabAtivo.ID, App.ConfiguracaoCaseboard.ConexaoColab).FirstOrDefault();

                        // Set before the insert or alter, because both InserirLigacao and
                        // AlterarLigacao work from the row's Objeto.
                        ligacaoCheckin.Objeto = ligacaoCaseboard;

                        if (ligacaoGravadaClone == null)
                        {
                            this.InserirLigacao(ligacaoCheckin);
                        }
                        else
                        {
                            this.AlterarLigacao(ligacaoCheckin, ligacaoGravadaClone);
                        }
                    }
                    catch (Exception erro)
                    {
                        ligacaoCheckin.Status = erro.Message;
                        ligacaoCheckin.CheckinStatus = CheckinStatus.Falhou;
                        Erros++;
                    }
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
