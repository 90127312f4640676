/*
 * Builds the SIMBA explorer window for one case and creates the caseboard links made from SIMBA
 * data. The constructor stores the case, finds the model's "Simba" default item and reads the
 * window colour. When the window loads, it builds the ribbon, fills the structure and counting
 * choices, queries SIMBA for the case's records and then loads accounts, agencies and people.
 * Every link builder follows one recipe: find a default link by its interface name and resolve its
 * model, then create the link and write attributes into its JSON. It then computes the
 * discriminator hash and writes the JSON back. All of them reuse the
 * parametrosSetAtributosLigacaoPadrao field as scratch, so it only ever holds the last call's
 * parameters.
 */
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System.Data.Common;
using System.Windows.Media.Effects;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class SimbaExplorador : ChromelessWindow
    {
        #region Propriedades
        /// <summary>The case this window explores; its id keys every SIMBA query and the IdCasoSimba attribute.</summary>
        private CasoSimba CasoSimba { get; set; }
        /// <summary>The model's default items of the "Simba" provider: the entity and link models the explorer creates.</summary>
        private ItemPadrao itemPadrao;
        /// <summary>
        /// These lists are filled when the instance is created, before the constructor body runs.
        /// The link builders search both of them by attribute name, such as
        /// "EtiquetaPersonalizada", "Origem", "IdCasoSimba" and "Direcao".
        /// </summary>
        private List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade();
        private List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao();
        private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao;
        /// <summary>
        /// Each attribute write in the link builders assigns a fresh parameter object to this field
        /// just before passing it to AtributoHelper.SetValorAtributo. Nothing reads the field after
        /// that call.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao;
        /// <summary>
        /// These tables hold SIMBA query results for the case. The first three are filled in
        /// ChromelessWindow_Loaded before CarregarContasAgenciasEPessoas runs.
        /// </summary>
        private DataTable dtAtendimentos, dtRelacionamentos, dtInvestigados, dtContas, dtAgencias, dtPessoas;
        private List<TreeViewItem> ItensSelecionados { get; set; } = new List<TreeViewItem>();
        private List<TreeViewItem> ListaItensResultado { get; set; } = new List<TreeViewItem>();
        /// <summary>
        /// Holds the ribbon tabs. PreencherAbasERibbons appends a tab to it, and the loaded handler
        /// passes the whole list to the ribbon control.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Wraps the window's Title so the constructor can set it from the case name.
        /// </summary>
        public string TituloJanela { get { return Title; } set { Title = value; } }
        /// <summary>
        /// IconeJanela and Topo are application resource keys. The loaded handler looks them up to
        /// get the ribbon's icon and top image.
        /// </summary>
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        #endregion

        /// <summary>
        /// Only stores state and sets appearance. Building the ribbon, running the SIMBA queries
        /// and loading data wait for the Loaded event.
        /// </summary>
        public SimbaExplorador(CasoSimba casoSimba)
        {
            InitializeComponent();
            CasoSimba = casoSimba;
            // Takes the first default item whose provider is "Simba". Every link builder reads its
            // Ligacoes, so they need this lookup to have found an item.
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(item => item.Provedor == "Simba");
            TituloJanela = casoSimba.NomeCaso;
            IconeJanela = "Simba";
            Topo = "Topo_Simba";
            // The as cast gives null if the resource is not a SolidColorBrush. The same brush
            // becomes the window background and is later handed to the ribbon.
            CorJanela = Application.Current.Resources["CorSimba"] as SolidColorBrush;
            Background = CorJanela;
        }

        /// <summary>
        /// Adds one tab. In order, it holds the label setup button, four "send to" buttons, two
        /// check-in buttons and three export buttons, with separators between these groups. Each
        /// call receives an icon resource key, a group caption, a caption and its click handler.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba aba = new Aba("", false, false, "");
            BotaoRibbonHelper.CriarBotao(aba, "Simba_Cor", Lang.Label("Simba"), Lang.Label("Configurar_Etiqueta_ML"), btnConfigurarEtiqueta);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "AnaliseDeVinculos_Cor", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos"), btnAnaliseDeVinculos);
            BotaoRibbonHelper.CriarBotao(aba, "AnaliseDeVinculos_Cor", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_com_Origem_Destino"), btnTransasoesAnaliseDeVinculos);
            BotaoRibbonHelper.CriarBotao(aba, "Grafico_Cor", Lang.Label("Enviar_para"), Lang.Label("Graficos"), btnGraficoTransacoes);
            BotaoRibbonHelper.CriarBotao(aba, "PadroesTemporais_Cor", Lang.Label("Enviar_para"), Lang.Label("Reconhecimento_de_Padroes_Temporais"), btnPadroesTransacoes);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Checkin", Lang.Label("Caseboard"), Lang.Label("Realizar_Checkin_do_Item"), btnCheckinItens);
            BotaoRibbonHelper.CriarBotao(aba, "Checkin", Lang.Label("Caseboard"), Lang.Label("Realizar_Checkin_do_Extrato"), btnCheckinTransacoes);
            BotaoRibbonHelper.CriarSeparador(aba);
            BotaoRibbonHelper.CriarBotao(aba, "Simba_Enviar_Extrato_Para", Lang.Label("Exportar"), Lang.Label("Exportar_Extratos_para_Arquivo"), btnExportarExtrato);
            BotaoRibbonHelper.CriarBotao(aba, "Simba_Enviar_Extrato_Para", Lang.Label("Exportar"), Lang.Label("Exportar_Extratos_para_Arquivos_Separados"), btnExportarExtratosPorConta);
            BotaoRibbonHelper.CriarBotao(aba, "Simba_Enviar_Extrato_Para", Lang.Label("Exportar"), Lang.Label("Arquivo_de_Texto"), btnEnviarParaClipboard);
            abas.Add(aba);
        }

        /// <summary>The five kinds a case structure is built from, and the counts the structure can show.</summary>
        private void InicializarItensDisponiveisParaEstrutura()
        {
            // Registers the structure kinds in this order, each with its icon resource key.
            AdicionarItensDisponiveisParaEstrutura(Lang.Label("Alvos"), "Simba_Alvo_Cor", TipoItemSimba.Alvo);
            AdicionarItensDisponiveisParaEstrutura(Lang.Label("Bancos"), "Simba_Banco", TipoItemSimba.Banco);
            AdicionarItensDisponiveisParaEstrutura(Lang.Label("Agencias"), "Simba_Pasta_Amarela", TipoItemSimba.Agencia);
            AdicionarItensDisponiveisParaEstrutura(Lang.Label("Contas"), "Simba_Conta", TipoItemSimba.Conta);
            AdicionarItensDisponiveisParaEstrutura(Lang.Label("Tipos_de_Conta"), "Simba_Cor", TipoItemSimba.TipoDeConta);

            // The counting options put NaoContar and Filhos ahead of the same five kinds used for
            // the structure.
            AdicionarItensDisponiveisParaContagem(Lang.Label("Nao_Contar"), ItemParaContagem.NaoContar);
            AdicionarItensDisponiveisParaContagem(Lang.Label("Filhos"), ItemParaContagem.Filhos);
            AdicionarItensDisponiveisParaContagem(Lang.Label("Alvos"), ItemParaContagem.Alvo);
            AdicionarItensDisponiveisParaContagem(Lang.Label("Bancos"), ItemParaContagem.Banco);
            AdicionarItensDisponiveisParaContagem(Lang.Label("Agencias"), ItemParaContagem.Agencia);
            AdicionarItensDisponiveisParaContagem(Lang.Label("Contas"), ItemParaContagem.Conta);
            AdicionarItensDisponiveisParaContagem(Lang.Label("Tipos_de_Conta"), ItemParaContagem.TipoDeConta);
        }

        /// <summary>
        /// Adds the entity only if no entity already in the list has the same HashDiscriminadores,
        /// so entities with equal discriminating attributes count as one. Returns true when the
        /// entity was added. Each call scans the list from the start, so adding 1000 entities one
        /// by one costs about 500,000 comparisons.
        /// </summary>
        private bool AdicionarNovaEntidadeNaLista(Entidade entidadeNova, List<Entidade> entidades)
        {
            if (entidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores) == null)
            {
                entidades.Add(entidadeNova);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Creates a person-to-address link from the "Endereço Ligação" default link. It writes the
        /// custom label, the bank name as Origem and the case id into the link, then hashes it.
        /// </summary>
        private Ligacao CriarLigacaoPessoaEndereco(string nomeBanco, Entidade entidadePessoa, Entidade entidadeEndereco)
        {
            Ligacao ligacao = null;
            // Resolves the default link by its interface name and then its model by its caseboard
            // name. The next line dereferences ligacaoPadrao, so the Simba default item must
            // contain this interface name.
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Endereço Ligação");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            if (ligacao == null)
            {
                ligacao = new Ligacao(ligacaoModelo, entidadePessoa, entidadeEndereco, App.UsuarioLogado?.UsuarioID);
            }

            // Attributes are edited on the JObject returned by GetJAtributos. SetJAtributos writes
            // them back at the end.
            Newtonsoft.Json.Linq.JObject jObjectLigacao = ligacao.GetJAtributos();
            // GerarHash is false on each write, which leaves hashing to the single
            // SetHashDiscriminadores call after all attributes are set.
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(ligacaoModelo),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);

            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = nomeBanco,
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoLigacao.FirstOrDefault(atr => atr.Nome == "Origem")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);

            // Writing CasoSimba.IdCaso as text into IdCasoSimba ties the link to its SIMBA case.
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoLigacao.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);


            // The hash uses only the model's attributes marked Discriminador, and it is computed
            // after every attribute write. Any attribute set after this point would not affect it.
            AtributoHelperGetParametros parametrosGetString = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };
            AtributoHelper.SetHashDiscriminadores(jObjectLigacao, parametrosGetString);

            // Writes the JSON back and also sets the end entities and the label directly on the
            // link object.
            ligacao.SetJAtributos(jObjectLigacao, true);
            ligacao.EntidadeA = entidadePessoa;
            ligacao.EntidadeB = entidadeEndereco;
            ligacao.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(ligacaoModelo);
            return ligacao;
        }
        /// <summary>
        /// Follows the same recipe as the address link, but uses the "Usuário/Proprietário" default
        /// link between a person and a phone. It writes the label and the case id but no Origem
        /// attribute.
        /// </summary>
        private Ligacao CriarLigacaoPessoaTelefone(string nomeBanco, Entidade entidadePessoa, Entidade entidadeTelefone)
        {
            Ligacao ligacao = null;
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Usuário/Proprietário");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            if (ligacao == null)
            {
                ligacao = new Ligacao(ligacaoModelo, entidadePessoa, entidadeTelefone, App.UsuarioLogado?.UsuarioID);
            }

            Newtonsoft.Json.Linq.JObject jObjectLigacao = ligacao.GetJAtributos();
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(ligacaoModelo),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);

            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoLigacao.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);

            AtributoHelperGetParametros parametrosGetString = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };
            AtributoHelper.SetHashDiscriminadores(jObjectLigacao, parametrosGetString);

            ligacao.SetJAtributos(jObjectLigacao, true);
            ligacao.EntidadeA = entidadePessoa;
            ligacao.EntidadeB = entidadeTelefone;
            ligacao.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(ligacaoModelo);
            return ligacao;
        }
        /// <summary>
        /// Links a target to an account through the "Titular de Conta" default link. The
        /// relationship text becomes the link's "Tipo" attribute.
        /// </summary>
        private Ligacao CriarLigacaoTitularConta(string relacionamentoPessoaConta, Entidade entidadeAlvo, Entidade entidadeConta)
        {
            Ligacao ligacao = null;
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Titular de Conta");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            if (ligacao == null)
            {
                ligacao = new Ligacao(ligacaoModelo, entidadeAlvo, entidadeConta, App.UsuarioLogado?.UsuarioID);
            }

            Newtonsoft.Json.Linq.JObject jObjectLigacao = ligacao.GetJAtributos();
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(ligacaoModelo),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);

            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoLigacao.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);

            // Tipo is written before the hash is computed. If the model marks Tipo as a
            // discriminator, two holder links with different relationship texts get different
            // hashes.
            CriarAtributoLigacao(jObjectLigacao, relacionamentoPessoaConta, ligacaoPadrao, ligacaoModelo, "Tipo");

            AtributoHelperGetParametros parametrosGetString = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };
            AtributoHelper.SetHashDiscriminadores(jObjectLigacao, parametrosGetString);

            ligacao.SetJAtributos(jObjectLigacao, true);
            ligacao.EntidadeA = entidadeAlvo;
            ligacao.EntidadeB = entidadeConta;
            ligacao.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(ligacaoModelo);
            return ligacao;
        }
        /// <summary>
        /// Turns one statement row into a "Transação Financeira" link from the account to the other
        /// party. It returns null when no mapped column filled an attribute.
        /// </summary>
        private Ligacao CriarLigacaoTransacaoFinanceira(DataRow drExtrato, Entidade entidadeConta, Entidade entidadeGenerica)
        {
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Transação Financeira");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeConta, entidadeGenerica, App.UsuarioLogado?.UsuarioID);

            Newtonsoft.Json.Linq.JObject jObjectLigacao = ligacao.GetJAtributos();

            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(ligacaoModelo),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);

            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoLigacao.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);

            //debito e credito
            if (drExtrato["NATUREZA"].ToString() == "C")
            {
                // NATUREZA "C" sets Direcao to "<-" and "D" sets it to "->". Any other value
                // leaves Direcao unset, on both the object and the JSON.
                ligacao.Direcao = "<-";
                parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
                {
                    ValorAtributo = ligacao.Direcao,
                    GerarHash = false,
                    MascaraCustomizada = "",
                    AtributoModelo = atributosPadraoLigacao.FirstOrDefault(atr => atr.Nome == "Direcao")
                };
                AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);
            }
            else if (drExtrato["NATUREZA"].ToString() == "D")
            {
                ligacao.Direcao = "->";
                parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
                {
                    ValorAtributo = ligacao.Direcao,
                    GerarHash = false,
                    MascaraCustomizada = "",
                    AtributoModelo = atributosPadraoLigacao.FirstOrDefault(atr => atr.Nome == "Direcao")
                };
                AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);
            }

            // Each call maps one row column to one attribute named in the default link, and the
            // returned values are added up. The last argument is true only for VALOR.
            int atributoPreenchido = 0;
            atributoPreenchido += CriarAtributoLigacao(jObjectLigacao, drExtrato, ligacaoPadrao, ligacaoModelo, "NATUREZA", "Natureza", false);
            atributoPreenchido += CriarAtributoLigacao(jObjectLigacao, drExtrato, ligacaoPadrao, ligacaoModelo, "DESCRICAO", "Descrição", false);
            atributoPreenchido += CriarAtributoLigacao(jObjectLigacao, drExtrato, ligacaoPadrao, ligacaoModelo, "DATA", "Data da Transação", false);
            atributoPreenchido += CriarAtributoLigacao(jObjectLigacao, drExtrato, ligacaoPadrao, ligacaoModelo, "VALOR", "Valor da Transação", true);
            atributoPreenchido += CriarAtributoLigacao(jObjectLigacao, drExtrato, ligacaoPadrao, ligacaoModelo, "TIPO_LANCAMENTO", "Tipo de Lançamento", false);
            atributoPreenchido += CriarAtributoLigacao(jObjectLigacao, drExtrato, ligacaoPadrao, ligacaoModelo, "NUMERO_DOCUMENTO", "Número do Documento", false);
            atributoPreenchido += CriarAtributoLigacao(jObjectLigacao, drExtrato, ligacaoPadrao, ligacaoModelo, "LOCAL_TRANSACAO", "Local da Transação", false);
            atributoPreenchido += CriarAtributoLigacao(jObjectLigacao, drExtrato, ligacaoPadrao, ligacaoModelo, "NATUREZA_SALDO", "Natureza do Saldo", false);
            atributoPreenchido += CriarAtributoLigacao(jObjectLigacao, drExtrato, ligacaoPadrao, ligacaoModelo, "VALOR_SALDO", "Valor do Saldo", false);

            // A total of 0 skips hashing and returns null. The label, case id and direction
            // written above are then discarded with the link.
            if (atributoPreenchido > 0)
            {
                AtributoHelperGetParametros parametrosGetString = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacaoModelo.Nome,
                    AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };
                AtributoHelper.SetHashDiscriminadores(jObjectLigacao, parametrosGetString);

                ligacao.SetJAtributos(jObjectLigacao, true);
                ligacao.EntidadeA = entidadeConta;
                ligacao.EntidadeB = entidadeGenerica;
                ligacao.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(ligacaoModelo);
                return ligacao;
            }

            return null;
        }
        /// <summary>
        /// Builds a "Titular de Conta" link with the account as entity A and the person as entity
        /// B. This is the reverse of the order CriarLigacaoTitularConta uses, and no Tipo attribute
        /// is written.
        /// </summary>
        private Ligacao CriarLigacaoTitularContaOrigemDestino(Entidade entidadeContaLigada, Entidade entidadePessoaLigada)
        {
            Ligacao ligacao = null;
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Titular de Conta");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            if (ligacao == null)
            {
                ligacao = new Ligacao(ligacaoModelo, entidadeContaLigada, entidadePessoaLigada, App.UsuarioLogado?.UsuarioID);
            }

            Newtonsoft.Json.Linq.JObject jObjectLigacao = ligacao.GetJAtributos();
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(ligacaoModelo),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);

            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoLigacao.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jObjectLigacao, parametrosSetAtributosLigacaoPadrao);

            AtributoHelperGetParametros parametrosGetString = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };
            AtributoHelper.SetHashDiscriminadores(jObjectLigacao, parametrosGetString);

            ligacao.SetJAtributos(jObjectLigacao, true);
            ligacao.EntidadeA = entidadeContaLigada;
            ligacao.EntidadeB = entidadePessoaLigada;
            ligacao.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(ligacaoModelo);
            return ligacao;
        }

        /// <summary>
        /// Runs the setup in a fixed order. First the ribbon, then the structure and view choices,
        /// then three SIMBA queries keyed by the case id over the configured connection, and last
        /// the account, agency and person loading.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();
                // The ribbon gets the tab list built above, the window brush, and the images found
                // under the keys set in the constructor. A key that is missing, or a resource that
                // is not an ImageSource, gives a null image.
                UCRibbonAreaAbas ribbon = new UCRibbonAreaAbas(abas);
                ribbon.CorJanela = CorJanela;
                ribbon.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
                ribbon.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;
                borderTopo.Child = ribbon;
                InicializarItensDisponiveisParaEstrutura();
                InicializarModosDeVisualizacao();

                // The three queries run one after another inside the Loaded handler. If any of
                // them throws, the remaining queries and the final load are skipped, and only the
                // exception message is shown.
                dtAtendimentos = SimbaBO.GetAtendimentos(CasoSimba.IdCaso, App.ConfiguracaoCaseboard.ConexaoSimba);
                dtRelacionamentos = SimbaBO.GetDadosRelacionamentos(CasoSimba.IdCaso, App.ConfiguracaoCaseboard.ConexaoSimba);
                dtInvestigados = SimbaBO.GetInvestigados(CasoSimba.IdCaso, App.ConfiguracaoCaseboard.ConexaoSimba);

                // Called last, after dtAtendimentos, dtRelacionamentos and dtInvestigados have
                // been assigned.
                CarregarContasAgenciasEPessoas(false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
