/*
 * Converts three kinds of saved caseboard state to and from Newtonsoft JSON objects: importer
 * settings, visual-search conditions and integrated-database settings. Importer and visual-search
 * loads call DesserializarBoard first, because binds and conditions are then matched by Guid to
 * the entities and links of the rebuilt board. Visual-search data sits in the same JObject as the
 * board, under an extra "Condicoes" key. The "explodir" variant stores the referenced entities and
 * links themselves instead of a board. Lists of column names are saved as comma-joined strings and
 * split on commas when loaded.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Syncfusion.Data.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class Serializador
    {
        #region IMPORTADOR

        /// <summary>
        /// Writes the importer settings as a new object under the "ConfiguracaoImportacao" key of
        /// jImportador, which DesserializarImportador reads back. Other keys already in jImportador
        /// are left as they are. For the column lists to come back unchanged, column names must not
        /// contain commas: a name "A,B" would load as two entries, "A" and "B".
        /// </summary>
        public static void SerializarConfiguracaoImportador(JObject jImportador, ConfiguracaoImportador configuracaoImportador)
        {
            JObject jConfig = new JObject();
            jConfig["PlanilhaSelecionada"] = configuracaoImportador.PlanilhaSelecionada;
            jConfig["NomeDelimitadorCampo"] = configuracaoImportador.NomeDelimitadorCampo;
            jConfig["TextoDelimitadorCampo"] = configuracaoImportador.TextoDelimitadorCampo;
            jConfig["QualificadorTexto"] = configuracaoImportador.QualificadorTexto;
            jConfig["PrimeiraLinhaContemTitulo"] = configuracaoImportador.PrimeiraLinhaContemTitulo;
            jConfig["ExtensaoArquivosDeDados"] = configuracaoImportador.ExtensaoArquivosDeDados;
            jConfig["ArquivoSelecionado"] = configuracaoImportador.ArquivoSelecionado;
            // Joins the columns with commas, with no leading comma. ["Id","Nome"] becomes
            // "Id,Nome". An empty list becomes "", which loads back as a list holding one empty
            // string.
            string colunasArquivo = "";
            bool first = true;
            foreach (var col in configuracaoImportador.ColunasArquivo)
            {
                if (first)
                {
                    colunasArquivo += col;
                    first = false;
                }
                else
                    colunasArquivo += "," + col;
            }
            jConfig["ColunasArquivo"] = colunasArquivo;
            JArray jTabelasDoArquivo = new JArray();
            foreach (var tab in configuracaoImportador.TabelasDoArquivo)
            {
                JObject jTabela = new JObject();
                jTabela["NomeTabela"] = tab.NomeTabela;
                string colunas = "";
                // The shared flag is reset for each table, so each table's column string starts
                // without a comma.
                first = true;
                foreach (var col in tab.Colunas)
                {
                    if (first)
                    {
                        colunas += col;
                        first = false;
                    }
                    else
                        colunas += "," + col;
                }
                jTabela["Colunas"] = colunas;
                jTabelasDoArquivo.Add(jTabela);
            }
            jConfig["TabelasDoArquivo"] = jTabelasDoArquivo;
            JArray jArquivosDeDados = new JArray();
            foreach (var arq in configuracaoImportador.ArquivosDeDados)
            {
                JObject jArquivo = new JObject();
                jArquivo["Indice"] = arq.Indice;
                jArquivo["NomeArquivo"] = arq.NomeArquivo;
                jArquivosDeDados.Add(jArquivo);
            }
            jConfig["ArquivosDeDados"] = jArquivosDeDados;
            JArray jAcoesDasColunas = new JArray();
            foreach (var acao in configuracaoImportador.AcoesDasColunas)
            {
                JObject jAcao = new JObject();
                // The action type is written through EnumsTransform.GetEnumAcaoColuna, and the
                // load path maps the saved value back with the same helper.
                jAcao["TipoAcao"] = EnumsTransform.GetEnumAcaoColuna(acao.TipoAcao);
                jAcao["NomeColuna"] = acao.NomeColuna;
                jAcao["Operacao"] = acao.Operacao;
                jAcao["ValorParametro1"] = acao.ValorParametro1;
                jAcao["ValorParametro2"] = acao.ValorParametro2;
                jAcao["ValorParametro3"] = acao.ValorParametro3;
                jAcoesDasColunas.Add(jAcao);
            }
            jConfig["AcoesDasColunas"] = jAcoesDasColunas;
            jImportador["ConfiguracaoImportacao"] = jConfig;
        }

        /// <summary>
        /// The board must be loaded first. The binds are found by searching the visual entities and
        /// links of board.BoardVisual.BoardVirtual, and those are rebuilt from the board data. The
        /// settings are read last, from the nested "ConfiguracaoImportacao" object.
        /// </summary>
        public static void DesserializarImportador(Board board, ConfiguracaoImportador configuracaoImportador, JObject jImportador)
        {
            DesserializarBoard(board, jImportador);
            DesserializarBindsImportador(board, configuracaoImportador, jImportador);
            DesserializarConfiguracaoImportador(configuracaoImportador, jImportador["ConfiguracaoImportacao"] as JObject);
        }

        /// <summary>
        /// Replaces configuracaoImportador.Binds with a new list. Any bind whose "IdObjetoVisual"
        /// matches no visual entity or link is dropped without an error. Both
        /// "BindsEntidadesVisuais" and "BindsLigacoesVisuais" must be present: iterating a missing
        /// key throws a NullReferenceException.
        /// </summary>
        public static void DesserializarBindsImportador(Board board, ConfiguracaoImportador configuracaoImportador, JObject jImportador)
        {
            configuracaoImportador.Binds = new List<BindObjetoImporter>();

            foreach (JObject jBind in jImportador["BindsEntidadesVisuais"])
            {
                // This is a linear search by Guid for each bind. If two visual entities share a
                // Guid, the first one in dictionary order is used.
                EntidadeVisual entVisual = board.BoardVisual.BoardVirtual.EntidadesVisuais.Values.OfType<EntidadeVisual>().FirstOrDefault(ent => ent.Entidade.Guid == jBind["IdObjetoVisual"].ToString());
                if (entVisual is not null)
                {
                    BindObjetoImporter bind = DesserializarBindImportador(jBind, entVisual);
                    configuracaoImportador.Binds.Add(bind);
                }
            }

            foreach (JObject jBind in jImportador["BindsLigacoesVisuais"])
            {
                // Links are matched by the Guid of their Ligacao, not of the visual wrapper, in
                // the same way as entities above.
                LigacaoVisual ligVisual = board.BoardVisual.BoardVirtual.LigacoesVisuais.Values.OfType<LigacaoVisual>().FirstOrDefault(lig => lig.Ligacao.Guid == jBind["IdObjetoVisual"].ToString());
                if (ligVisual is not null)
                {
                    BindObjetoImporter bind = DesserializarBindImportador(jBind, ligVisual);
                    configuracaoImportador.Binds.Add(bind);
                }
            }
        }

        /// <summary>
        /// objetoVisual is stored untyped, so ObjetoBoard can hold either an EntidadeVisual or a
        /// LigacaoVisual. The "BindAtributos" array is required, and so are four boolean keys per
        /// attribute. The remaining date and time keys are optional, and when one is absent the
        /// object keeps its default value.
        /// </summary>
        public static BindObjetoImporter DesserializarBindImportador(JObject jBind, object objetoVisual)
        {
            BindObjetoImporter bind = new BindObjetoImporter();
            bind.ObjetoBoard = objetoVisual;
            bind.EtiquetaPersonalizada = jBind["EtiquetaPersonalizada"]?.ToString();
            bind.Icone = jBind["Icone"]?.ToString();
            foreach (JObject jBindAtributo in jBind["BindAtributos"])
            {
                BindAtributoImporter bindAtributo = new BindAtributoImporter();
                bindAtributo.NomeAtributo = jBindAtributo["NomeAtributo"]?.ToString();
                bindAtributo.NomeColunaFonteDeDados = jBindAtributo["NomeColunaFonteDeDados"]?.ToString();
                bindAtributo.FormatoDataHora = jBindAtributo["FormatoDataHora"]?.ToString();
                bindAtributo.FormatoData = jBindAtributo["FormatoData"]?.ToString();
                bindAtributo.FormatoHora = jBindAtributo["FormatoHora"]?.ToString();
                bindAtributo.SeparadorData = jBindAtributo["SeparadorData"]?.ToString();
                bindAtributo.SeparadorHora = jBindAtributo["SeparadorHora"]?.ToString();
                // bool.Parse needs these four keys: a missing key passes null and throws. A JSON
                // true comes through ToString as "True", which bool.Parse accepts because it
                // ignores case.
                bindAtributo.PossuiData = bool.Parse(jBindAtributo["PossuiData"]?.ToString());
                bindAtributo.PossuiHora = bool.Parse(jBindAtributo["PossuiHora"]?.ToString());
                bindAtributo.Padrao = bool.Parse(jBindAtributo["Padrao"]?.ToString());
                bindAtributo.TextoFixo = bool.Parse(jBindAtributo["TextoFixo"]?.ToString());
                // The keys from here to the end of the loop are read only when present. Older or
                // partial JSON then leaves these properties at their initial values instead of
                // failing.
                if (jBindAtributo["DataHoraConfiguradaPeloUsuario"] != null)
                    bindAtributo.DataHoraConfiguradaPeloUsuario = bool.Parse(jBindAtributo["DataHoraConfiguradaPeloUsuario"]?.ToString());
                if (jBindAtributo["FormatoDataSelecionada"] != null)
                    bindAtributo.FormatoDataSelecionada = int.Parse(jBindAtributo["FormatoDataSelecionada"]?.ToString());
                if (jBindAtributo["Ano4Digitos"] != null)
                    bindAtributo.Ano4Digitos = bool.Parse(jBindAtributo["Ano4Digitos"]?.ToString());
                if (jBindAtributo["DiaComZero"] != null)
                    bindAtributo.DiaComZero = bool.Parse(jBindAtributo["DiaComZero"]?.ToString());
                if (jBindAtributo["MesComZero"] != null)
                    bindAtributo.MesComZero = bool.Parse(jBindAtributo["MesComZero"]?.ToString());
                if (jBindAtributo["FormatoHoraSelecionada"] != null)
                    bindAtributo.FormatoHoraSelecionada = int.Parse(jBindAtributo["FormatoHoraSelecionada"]?.ToString());
                if (jBindAtributo["AMPM"] != null)
                    bindAtributo.AMPM = bool.Parse(jBindAtributo["AMPM"]?.ToString());
                if (jBindAtributo["Hora24"] != null)
                    bindAtributo.Hora24 = bool.Parse(jBindAtributo["Hora24"]?.ToString());
                if (jBindAtributo["HoraComZero"] != null)
                    bindAtributo.HoraComZero = bool.Parse(jBindAtributo["HoraComZero"]?.ToString());
                if (jBindAtributo["SeparadorDataHora"] != null)
                    bindAtributo.SeparadorDataHora = jBindAtributo["SeparadorDataHora"]?.ToString();
                if (jBindAtributo["OrdemDataHora"] != null)
                    bindAtributo.OrdemDataHora = int.Parse(jBindAtributo["OrdemDataHora"]?.ToString());
                bind.BindAtributos.Add(bindAtributo);
            }
            // The direction settings taken from a file column are optional. When the key is
            // absent, BindDirecaoAPartirDeArquivo is not created here.
            if (jBind["BindDirecaoAPartirDeArquivo"] != null)
            {
                bind.BindDirecaoAPartirDeArquivo = new();
                var jArquivoDirecao = (JObject)jBind["BindDirecaoAPartirDeArquivo"];
                bind.BindDirecaoAPartirDeArquivo.NomeColuna = jArquivoDirecao["NomeColuna"]?.ToString();
                bind.BindDirecaoAPartirDeArquivo.ValorSemDirecao = jArquivoDirecao["ValorSemDirecao"]?.ToString();
                bind.BindDirecaoAPartirDeArquivo.ValorOrigemParaDestino = jArquivoDirecao["ValorOrigemParaDestino"]?.ToString();
                bind.BindDirecaoAPartirDeArquivo.ValorDestinoParaOrigem = jArquivoDirecao["ValorDestinoParaOrigem"]?.ToString();
                bind.BindDirecaoAPartirDeArquivo.ValorBidirecional = jArquivoDirecao["ValorBidirecional"]?.ToString();
                // Convert.ToInt32 on a missing "DirecaoPadrao" token gets null and returns 0. That
                // value is then cast to DirecaoDaLigacao as the enum member with value 0.
                bind.BindDirecaoAPartirDeArquivo.DirecaoPadrao = (DirecaoDaLigacao)Convert.ToInt32(jArquivoDirecao["DirecaoPadrao"]);
            }
            return bind;
        }

        /// <summary>
        /// Scalar settings and ColunasArquivo are overwritten. The table, file and action entries
        /// are appended to the collections the object already holds, so loading twice into the same
        /// instance doubles them.
        /// </summary>
        public static void DesserializarConfiguracaoImportador(ConfiguracaoImportador configuracaoImportador, JObject jImportador)
        {
            configuracaoImportador.PlanilhaSelecionada = jImportador["PlanilhaSelecionada"]?.ToString();
            configuracaoImportador.NomeDelimitadorCampo = jImportador["NomeDelimitadorCampo"]?.ToString();
            configuracaoImportador.TextoDelimitadorCampo = jImportador["TextoDelimitadorCampo"]?.ToString();
            configuracaoImportador.QualificadorTexto = jImportador["QualificadorTexto"]?.ToString();
            // This key is optional. When it is absent, PrimeiraLinhaContemTitulo keeps its current
            // value.
            if (jImportador["PrimeiraLinhaContemTitulo"] != null)
                configuracaoImportador.PrimeiraLinhaContemTitulo = bool.Parse(jImportador["PrimeiraLinhaContemTitulo"].ToString());
            configuracaoImportador.ExtensaoArquivosDeDados = jImportador["ExtensaoArquivosDeDados"]?.ToString();
            configuracaoImportador.ArquivoSelecionado = jImportador["ArquivoSelecionado"]?.ToString();
            // "ColunasArquivo" is required, since ToString on a missing key throws. Splitting
            // "Id,Nome" gives ["Id","Nome"], and splitting "" gives [""].
            string colunas = jImportador["ColunasArquivo"].ToString();
            configuracaoImportador.ColunasArquivo = colunas.Split(",").ToList();
            foreach (JObject jTabela in jImportador["TabelasDoArquivo"])
            {
                TabelaArquivo tabela = new TabelaArquivo();
                tabela.NomeTabela = jTabela["NomeTabela"]?.ToString();
                string colunasTabela = jTabela["Colunas"].ToString();
                tabela.Colunas = colunasTabela.Split(",").ToList();
                configuracaoImportador.TabelasDoArquivo.Add(tabela);
            }
            foreach (JObject jArquivo in jImportador["ArquivosDeDados"])
            {
                ArquivoDeDados arquivo = new ArquivoDeDados();
                // A missing "Indice" passes a null string to Convert.ToInt32, which returns 0
                // rather than throwing.
                arquivo.Indice = Convert.ToInt32(jArquivo["Indice"]?.ToString());
                arquivo.NomeArquivo = jArquivo["NomeArquivo"]?.ToString();
                configuracaoImportador.ArquivosDeDados.Add(arquivo);
            }
            foreach (JObject jAcao in jImportador["AcoesDasColunas"])
            {
                AcaoDaColuna acao = new AcaoDaColuna();
                acao.TipoAcao = EnumsTransform.GetEnumAcaoColuna(jAcao["TipoAcao"]?.ToString());
                acao.NomeColuna = jAcao["NomeColuna"]?.ToString();
                acao.Operacao = jAcao["Operacao"]?.ToString();
                acao.ValorParametro1 = jAcao["ValorParametro1"]?.ToString();
                acao.ValorParametro2 = jAcao["ValorParametro2"]?.ToString();
                acao.ValorParametro3 = jAcao["ValorParametro3"]?.ToString();
                // Every restored action is marked as already executed.
                acao.Executada = true;
                configuracaoImportador.AcoesDasColunas.Add(acao);
            }
        }

        #endregion

        #region PESQUISA VISUAL

        /// <summary>
        /// The conditions go into the same JObject that SerializarBoard returns, so one object
        /// holds the board and the "Condicoes" array. DesserializarPesquisaVisual reads both from
        /// that object.
        /// </summary>
        public static JObject SerializarPesquisaVisual(Board board, ObservableCollection<PesquisaVisualCondicao> condicoes)
        {
            JObject jPesquisaVisual = SerializarBoard(board);
            SerializarCondicoesPesquisaVisual(jPesquisaVisual, condicoes);
            return jPesquisaVisual;
        }

        public static JObject SerializarCondicoesPesquisaVisual(JObject jPesquisaVisual, ObservableCollection<PesquisaVisualCondicao> condicoes)
        {
            var jArrayCondicoes = new JArray();
            foreach (var condicao in condicoes)
            {
                var jCondicao = new JObject();
                // Each condition's Objeto must be an Objeto, because the cast throws otherwise.
                // Only its Guid is stored, and on load the object is found again by that Guid.
                jCondicao["GuidObjeto"] = ((Objeto)condicao.Objeto).Guid;
                jCondicao["IdCondicao"] = condicao.IdCondicao;
                jCondicao["NomeObjeto"] = condicao.NomeObjeto;
                // The enum is stored by name and parsed back by
                // EnumsTransform.GetEnumTipoCondicaoBusca.
                jCondicao["Tipo"] = condicao.Tipo.ToString();
                jCondicao["Selecionado"] = condicao.Selecionado;
                jCondicao["EOu"] = condicao.EOu;
                jCondicao["AbreParenteses"] = condicao.AbreParenteses;
                // A condition with no attribute selected writes a null name. On load, an attribute name
                // that is no longer found leaves Atributo null rather than failing.
                jCondicao["NomeAtributo"] = condicao.Atributo?.Nome;
                jCondicao["SemanticaAtributo"] = condicao.SemanticaAtributo;
                jCondicao["Operador"] = condicao.Operador;
                jCondicao["Valor1"] = condicao.Valor1;
                jCondicao["Valor2"] = condicao.Valor2;
                jCondicao["Pontuacao"] = condicao.Pontuacao;
                jCondicao["FechaParenteses"] = condicao.FechaParenteses;
                jArrayCondicoes.Add(jCondicao);
            }
            jPesquisaVisual["Condicoes"] = jArrayCondicoes;
            return jPesquisaVisual;
        }

        /// <summary>
        /// Loads the board first. It then passes the underlying Entidade and Ligacao objects of the
        /// rebuilt visuals as the only candidates for each condition's Guid.
        /// </summary>
        public static void DesserializarPesquisaVisual(Board board, ObservableCollection<PesquisaVisualCondicao> condicoes, JObject jPesquisaVisual)
        {
            DesserializarBoard(board, jPesquisaVisual);
            DesserializarCondicoesPesquisaVisual(jPesquisaVisual, 
                board.BoardVisual.BoardVirtual.EntidadesVisuais.Values.OfType<EntidadeVisual>().Select(ent => ent.Entidade).ToList(), 
                board.BoardVisual.BoardVirtual.LigacoesVisuais.Values.OfType<LigacaoVisual>().Select(lig => lig.Ligacao).ToList(), 
                condicoes);
        }

        /// <summary>
        /// Appends one condition per JSON entry to the collection passed in and returns that same
        /// collection. Entities are searched before links. A Guid that matches neither throws a
        /// localized exception, and any conditions added before that point stay in the collection.
        /// </summary>
        public static ObservableCollection<PesquisaVisualCondicao> DesserializarCondicoesPesquisaVisual(JObject jPesquisaVisual, List<Entidade> entidades, List<Ligacao> ligacoes, ObservableCollection<PesquisaVisualCondicao> condicoes)
        {
            foreach (JObject jCondicao in jPesquisaVisual["Condicoes"])
            {
                List<AtributoModelo> atributos = new List<AtributoModelo>(),
                    atributosLinkados = new List<AtributoModelo>();
                var entidadeObjeto = entidades.FirstOrDefault(ent => ent.Guid == jCondicao["GuidObjeto"].ToString());
                var ligacaoObjeto = ligacoes.FirstOrDefault(lig => lig.Guid == jCondicao["GuidObjeto"].ToString());
                PesquisaVisualCondicao novaCondicao;
                if (entidadeObjeto is not null)
                {
                    (atributos, atributosLinkados) = AtributoHelper.PreencherListaDeAtributosDoObjeto(entidadeObjeto, false);
                    novaCondicao = new PesquisaVisualCondicao(atributos, atributosLinkados);
                    novaCondicao.Objeto = entidadeObjeto;
                }
                else if (ligacaoObjeto is not null)
                {
                    (atributos, atributosLinkados) = AtributoHelper.PreencherListaDeAtributosDoObjeto(ligacaoObjeto, false);
                    novaCondicao = new PesquisaVisualCondicao(atributos, atributosLinkados);
                    novaCondicao.Objeto = ligacaoObjeto;
                }
                else
                    throw new Exception(Lang.Message("Erro_ao_desserializar_condicoes_da_pesquisa_visual"));
                // The key must exist, because a missing "NomeAtributo" throws on ToString. A JSON
                // null, as written for a condition with no attribute, turns into an empty string
                // that matches no attribute name.
                var atributoSelecionado = atributos.FirstOrDefault(atr => atr.Nome == jCondicao["NomeAtributo"].ToString());
                if (atributoSelecionado is null)
                    atributoSelecionado = atributosLinkados.FirstOrDefault(atr => atr.Nome == jCondicao["NomeAtributo"].ToString());
                novaCondicao.IdCondicao = Convert.ToInt32(jCondicao["IdCondicao"].ToString());
                novaCondicao.NomeObjeto = jCondicao["NomeObjeto"].ToString();
                novaCondicao.Tipo = EnumsTransform.GetEnumTipoCondicaoBusca(jCondicao["Tipo"].ToString());
                // "Selecionado" is optional and defaults to false. Convert.ToBoolean works on the
                // JToken directly.
                novaCondicao.Selecionado = jCondicao["Selecionado"] != null ? Convert.ToBoolean(jCondicao["Selecionado"]) : false;
                novaCondicao.EOu = jCondicao["EOu"].ToString();
                novaCondicao.AbreParenteses = jCondicao["AbreParenteses"].ToString();
                novaCondicao.Atributo = atributoSelecionado;
                // "SemanticaAtributo" is optional. When it is absent, the value set by the
                // constructor stays.
                if (jCondicao["SemanticaAtributo"] != null)
                    novaCondicao.SemanticaAtributo = jCondicao["SemanticaAtributo"].ToString();
                // These keys are required, and a missing one throws on ToString. A JSON null
                // becomes an empty string.
                novaCondicao.Operador = jCondicao["Operador"].ToString();
                novaCondicao.Valor1 = jCondicao["Valor1"].ToString();
                novaCondicao.Valor2 = jCondicao["Valor2"].ToString();
                novaCondicao.Pontuacao = jCondicao["Pontuacao"].ToString();
                novaCondicao.FechaParenteses = jCondicao["FechaParenteses"].ToString();
                condicoes.Add(novaCondicao);
            }
            return condicoes;
        }

        /// <summary>
        /// Stores the objects the conditions refer to, in "Entidades" and "Ligacoes", together with
        /// the conditions themselves. The conditions can then be rebuilt without a board, by
        /// DesserializarCondicoesExplodir.
        /// </summary>
        public static JObject SerializarCondicoesExplodir(ObservableCollection<PesquisaVisualCondicao> condicoes)
        {
            var jCondicoes = SerializarObjetosCondicoesExplodir(condicoes);
            SerializarCondicoesPesquisaVisual(jCondicoes, condicoes);
            return jCondicoes;
        }

        public static JObject SerializarObjetosCondicoesExplodir(ObservableCollection<PesquisaVisualCondicao > condicoes)
        {
            var jCondicoes = new JObject();
            var entidades = new JArray();
            var ligacoes = new JArray();
            // Conditions are grouped by their object's Guid, so each object is serialized once.
            // Three conditions on the same entity produce one entry, taken from the first
            // condition of the group. An object that is neither an Entidade nor a Ligacao is not
            // written.
            foreach (var objeto in condicoes.GroupBy(con => ((Objeto)con.Objeto).Guid))
            {
                if (objeto.First().Objeto is Entidade)
                    entidades.Add(SerializarEntidade(objeto.First().Objeto as Entidade));
                else if (objeto.First().Objeto is Ligacao)
                    ligacoes.Add(SerializarLigacao(objeto.First().Objeto as Ligacao));
            }
            jCondicoes["Entidades"] = entidades;
            jCondicoes["Ligacoes"] = ligacoes;
            return jCondicoes;
        }

        /// <summary>
        /// Rebuilds the stored entities and links and then matches each condition's Guid against
        /// those new instances. The conditions therefore refer to these copies, not to objects on
        /// an open board.
        /// </summary>
        public static void DesserializarCondicoesExplodir(ObservableCollection<PesquisaVisualCondicao> condicoes, JObject jCondicoes)
        {
            List<Entidade> entidades = new List<Entidade>();
            foreach (JObject jEntidade in jCondicoes["Entidades"])
            {
                entidades.Add(DesserializarEntidade(jEntidade));
            }
            List<Ligacao> ligacoes = new List<Ligacao>();
            foreach (JObject jLigacao in jCondicoes["Ligacoes"])
            {
                ligacoes.Add(DesserializarLigacao(jLigacao, null, null));
            }
            DesserializarCondicoesPesquisaVisual(jCondicoes, entidades, ligacoes, condicoes);
        }

        #endregion

        #region INTEGRACAO DE BASES

        /// <summary>
        /// Nests the board and the integrated-database settings under two keys, "Board" and
        /// "ConfiguracaoBaseIntegrada", instead of merging them into the board object as the
        /// importer and visual-search methods do.
        /// </summary>
        public static JObject SerializarConfiguracaoBasesIntegradas(Board board, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada)
        {
            JObject jConfiguracaoBaseIntegrada = new JObject
            {
                ["Board"] = SerializarBoard(board),
                ["ConfiguracaoBaseIntegrada"] = SerializarConfiguracaoBaseIntegrada(configuracaoBaseIntegrada)
            };
            return jConfiguracaoBaseIntegrada;
        }

        /// <summary>
        /// The scalar fields are set in the initializer. The connection and the binds are then
        /// added to the same JObject by the two helpers, in that order, and the filled object is
        /// returned.
        /// </summary>
        private static JObject SerializarConfiguracaoBaseIntegrada(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada)
        {
            JObject jConfiguracaoBaseIntegrada = new JObject
            {
                ["ID"] = configuracaoBaseIntegrada.ID,
                ["Nome"] = configuracaoBaseIntegrada.Nome,
                ["UsuarioTabelas"] = configuracaoBaseIntegrada.UsuarioTabelas,
                ["SomenteLeitura"] = configuracaoBaseIntegrada.SomenteLeitura,
                ["UsarNaBuscaVisual"] = configuracaoBaseIntegrada.UsarNaBuscaVisual
            };
            SerializarConexaoBaseIntegrada(jConfiguracaoBaseIntegrada, configuracaoBaseIntegrada.Conexao);
            SerializarBindItensBaseIntegrada(jConfiguracaoBaseIntegrada, configuracaoBaseIntegrada.binds);
            return jConfiguracaoBaseIntegrada;
        }

        #endregion
    }
}
