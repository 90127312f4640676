/*
 * Keeps per-workflow default attribute patterns, and a counter for each pattern, as two encrypted
 * JSON documents in the database through WorkFlowBO. It also maps task statuses and types to WPF
 * styles and localized labels. AtualizarParametrosPadroesEmAtributos reads the whole patterns
 * document and replaces the workflow's entry under PadroesAtributo with freshly serialized task
 * configurations. It then writes the document back and gives every pattern in that entry a zero
 * counter under SequencialAtributos if it has none. GetPadraoDoAtributo reads one task's patterns
 * back, and MontarPadraoDeAtributo turns a pattern and a counter into a value. Each read and write
 * uses Crypto4sec with the same key, so both sides must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    internal static class TarefaHelper
    {
        /// <summary>
        /// Copies only the name and display name; every other field of the configuration keeps its
        /// current value.
        /// </summary>
        internal static void SetJEntidadeModelo(this ConfiguracaoAtributos configuracaoAtributos, EntidadeModelo entidadeModelo)
        {
            configuracaoAtributos.Nome = entidadeModelo.Nome;
            configuracaoAtributos.NomeExibicao = entidadeModelo.NomeExibicao;
        }

        internal static void SetJAtributo(this AtributoTarefa atributoTarefa, AtributoModelo atributoModelo)
        {
            atributoTarefa.Nome = atributoModelo.Nome;
            atributoTarefa.NomeExibicao = atributoModelo.NomeExibicao;
            // Stores the model's Tipo as an integer through Convert.ToInt32.
            atributoTarefa.Tipo = Convert.ToInt32(atributoModelo.Tipo);
        }

        /// <summary>
        /// Reads the whole document first so that entries for other workflows survive the write.
        /// Entries are keyed by the workflow's Nome, so two workflows with the same name share one
        /// entry.
        /// </summary>
        internal static void AtualizarParametrosPadroesEmAtributos(ModeloWorkFlow modeloWorkFlow, IEnumerable<ConfiguracaoAtributos> configuracoesAtributo)
        {
            JObject jParams = GetParametrosPadroesEmAtributos();

            if (jParams["PadroesAtributo"] == null)
            {
                jParams["PadroesAtributo"] = new JObject();
            }

            if (jParams["PadroesAtributo"][modeloWorkFlow.Nome] == null)
            {
                jParams["PadroesAtributo"][modeloWorkFlow.Nome] = new JObject();
            }
            
            // Replaces the entry as a whole, so any task configuration not passed in
            // configuracoesAtributo is dropped from storage.
            jParams["PadroesAtributo"][modeloWorkFlow.Nome] = InserirConfiguracoesDeAtributos(modeloWorkFlow, configuracoesAtributo);            

            GravarParametrosPadroesEmAtributos(jParams);

            // Runs after the write and takes only this workflow's entry, so the counters are
            // registered for exactly the patterns just saved.
            AtualizarParametrosSequenciasEmAtributos(jParams["PadroesAtributo"][modeloWorkFlow.Nome] as JObject);
        }

        private static void GravarParametrosPadroesEmAtributos(JObject jParams)
        {
            // Serializes the whole document and encrypts it before handing it to WorkFlowBO.
            // GetParametrosPadroesEmAtributos must decrypt with the same key.
            WorkFlowBO.InserirParametrosPadroesEmAtributos(Crypto4sec.Cifrar(jParams.ToString(), "<ENCRYPTION_KEY>"), App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Builds an entry shaped as {"IdModelo": id, "ModeloWorkflow": name, "Configuracoes":
        /// [...]}, which GetPadraoDoAtributo and AtualizarParametrosSequenciasEmAtributos read
        /// back.
        /// </summary>
        private static JObject InserirConfiguracoesDeAtributos(ModeloWorkFlow modeloWorkFlow, IEnumerable<ConfiguracaoAtributos> configuracoesAtributo)
        {
            return new JObject()
            {
                { "IdModelo", modeloWorkFlow.IdBanco },
                { "ModeloWorkflow", modeloWorkFlow.Nome},
                { "Configuracoes" , SerializarConfiguracoes(configuracoesAtributo) },
            };
        }

        /// <summary>
        /// Finds the database column behind the "Nome" attribute of the default "Caso" entity, then
        /// asks WorkFlowBO for that column in the entity's table for the case id. If either lookup
        /// finds nothing, FirstOrDefault yields null and the next member access throws
        /// NullReferenceException.
        /// </summary>
        internal static string GetNomeCaso(this TarefaCaso tarefaCaso)
        {
            EntidadeModelo entidadeModelo = GestorHelper.GetEntidadeModeloGestorDeCasos();
            AtributoPadrao atributoPadrao = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            string nomeAtributoNoBanco = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard).Nome;
            string nomeTabela = entidadeModelo.NomeTabelaBanco;
            return WorkFlowBO.GetNomeDoCaso(tarefaCaso.IdCaso, nomeAtributoNoBanco, nomeTabela, App.ConfiguracaoCaseboard.Conexao);
        }

        private static JArray SerializarConfiguracoes(IEnumerable<ConfiguracaoAtributos> configuracoesAtributo)
        {
            JArray jConfiguracoesAtributos = new JArray();
            // Null configurations are skipped, so the array can be shorter than the input.
            foreach (ConfiguracaoAtributos configuracao in configuracoesAtributo.Where(x => x != null))
            {
                jConfiguracoesAtributos.Add(SerializarConfiguracao(configuracao));
            }
            return jConfiguracoesAtributos;
        }

        private static JObject SerializarConfiguracao(ConfiguracaoAtributos configuracao)
        {
            if (configuracao == null)
            {
                return null;
            }

            return
            new JObject()
            {
                { "IdTarefa", configuracao.IdTarefa },
                { "NomeEntidade", configuracao.Nome },
                { "Atributos", SerializarAtributos(configuracao.Atributos) },
            };
        }
        
        /// <summary>
        /// Returns null when the stored document lacks the PadroesAtributo section, the workflow's
        /// entry, or a configuration whose IdTarefa matches. Otherwise it maps attribute name to
        /// pattern. A stored array holding the same attribute name twice makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        internal static Dictionary<string,string> GetPadraoDoAtributo(ModeloWorkFlow modeloWorkFlow, ConfiguracaoAtributos configuracao)
        {
            Dictionary<string, string> atributos = new Dictionary<string,string>();
            JObject jParams = GetParametrosPadroesEmAtributos();

            // GetParametrosPadroesEmAtributos gives an empty object, not null, when nothing is
            // stored; the PadroesAtributo check below handles that case.
            if (jParams == null)
            {
                return null;
            }

            if (jParams["PadroesAtributo"] == null)
            {
                return null;
            }

            if (jParams["PadroesAtributo"][modeloWorkFlow.Nome] == null)
            {
                return null;
            }

            // The stored IdTarefa is converted with Convert.ToInt32 before comparing, and the
            // first match wins.
            JObject confTarefa = ((jParams["PadroesAtributo"][modeloWorkFlow.Nome] as JObject)["Configuracoes"] as JArray)
                                                   .FirstOrDefault(x => Convert.ToInt32(x["IdTarefa"]) == configuracao.IdTarefa) as JObject;

            if (confTarefa == null)
            {
                return null;
            }

            foreach (JObject atr in confTarefa["Atributos"] as JArray)
            {
                atributos.Add(atr["Nome"].ToString(), atr["Padrao"].ToString());
            }

            return atributos;
        }

        private static JArray SerializarAtributos(List<AtributoTarefa> atributos)
        {
            JArray jAtributos = new JArray();

            // Only attributes with AplicarPadrao set are stored, so GetPadraoDoAtributo returns
            // only those.
            foreach (AtributoTarefa atributoTarefa in atributos.Where(atr => atr.AplicarPadrao))
            {
                jAtributos.Add(SerializarAtributo(atributoTarefa));
            }
            return jAtributos;
        }

        private static JObject SerializarAtributo(AtributoTarefa atributoTarefa)
        {
            return
            new JObject()
            {
                { "Nome", atributoTarefa.Nome },
                { "Padrao", atributoTarefa.Padrao },
            };
        }

        /// <summary>
        /// A null or empty stored value yields an empty JObject. Otherwise the value is decrypted
        /// and parsed, and text that does not decrypt to valid JSON makes JObject.Parse throw.
        /// </summary>
        internal static JObject GetParametrosPadroesEmAtributos()
        {
            string jsonConfiguracoes = WorkFlowBO.GetParametrosPadraoDeAtributosTarefa(App.ConfiguracaoCaseboard.Conexao);

            if (string.IsNullOrEmpty(jsonConfiguracoes))
            {
                return new JObject();
            }

            return JObject.Parse(Crypto4sec.Decifrar(jsonConfiguracoes, "<ENCRYPTION_KEY>"));
        }
        
        /// <summary>
        /// Gathers the distinct pattern strings of all tasks in one workflow entry and makes sure
        /// each has a counter. Existing counters are left untouched and unused ones are never
        /// removed. Counters are keyed by pattern text alone, so workflows using the same pattern
        /// share one counter.
        /// </summary>
        internal static void AtualizarParametrosSequenciasEmAtributos(JObject jConfiguracao)
        {
            List<string> padroes = new List<string>();
            JObject jSequencias;

            //levantar os padroes
            foreach(JObject jTarefas in jConfiguracao["Configuracoes"] as JArray)
            {
                foreach (JObject jAtributo in jTarefas["Atributos"])
                {
                    // Duplicates are detected by exact, case-sensitive string match.
                    if (!padroes.Contains(jAtributo["Padrao"].ToString()))
                    {
                        padroes.Add(jAtributo["Padrao"].ToString());
                    }
                }
            }

            // The sequences document is separate from the patterns document and is read fresh here
            // before being updated.
            jSequencias = GetParametrosSequenciasEmAtributos();

            if (jSequencias["SequencialAtributos"] == null)
            {
                jSequencias["SequencialAtributos"] = new JObject();
            }

            //iniciar com zero os que nao existem
            foreach(string padrao in padroes)
            {
                if (jSequencias["SequencialAtributos"][padrao] == null)
                {
                    jSequencias["SequencialAtributos"][padrao] = 0;
                }
            }

            GravarParametrosSequenciasEmAtributos(jSequencias);
        }

        /// <summary>
        /// Behaves like GetParametrosPadroesEmAtributos, but for the sequences document.
        /// </summary>
        internal static JObject GetParametrosSequenciasEmAtributos()
        {
            string jsonConfiguracoes = WorkFlowBO.GetParametrosSequeiciasEmAtributos(App.ConfiguracaoCaseboard.Conexao);

            if (string.IsNullOrEmpty(jsonConfiguracoes))
            {
                return new JObject();
            }

            return JObject.Parse(Crypto4sec.Decifrar(jsonConfiguracoes, "<ENCRYPTION_KEY>"));
        }

        internal static void GravarParametrosSequenciasEmAtributos(JObject jParams)
        {
            WorkFlowBO.GravarParametrosSequenciasEmAtributos(Crypto4sec.Cifrar(jParams.ToString(), "<ENCRYPTION_KEY>"), App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Uses the text inside the last {...} block as a numeric format for sequencia + 1. With
        /// "PROC-{0000}" and 41, the block starts at index 5 and ends at 11, giving "{0000}" and
        /// the mask "0000". The result is "PROC-0042". A pattern without braces gives Substring(-1,
        /// 1), which throws ArgumentOutOfRangeException. The stored counter is not changed here.
        /// </summary>
        internal static string MontarPadraoDeAtributo(string padrao,  int sequencia)
        {
            string padraoParaAtributo = string.Empty;
            int comecoDoPadrao = padrao.LastIndexOf('{');
            int fimDoPadrao = padrao.LastIndexOf('}') + 1;

            string padraoDaSequencial = padrao.Substring(comecoDoPadrao, fimDoPadrao - comecoDoPadrao);
            string mascaraParaSequencial = padraoDaSequencial.Substring(1, padraoDaSequencial.Length - 1 - 1);

            // Converting to double lets the custom numeric format string apply under the current
            // culture. Replace swaps every occurrence of the block, not only the last one.
            padraoParaAtributo = padrao.Replace(padraoDaSequencial, (Convert.ToDouble(sequencia+1).ToString(mascaraParaSequencial)));

            return padraoParaAtributo;
        }


        //Style das Tarefas nas lanes            
        internal static Style GetStyle(StatusTarefa status)
        {
            // Finalizada and FinalizadaComAtraso share one style. An unknown status, a missing
            // resource or a resource that is not a Style all yield null.
            switch (status)
            {
                case StatusTarefa.EmEspera:
                    return Application.Current.Resources["styleNodes2"] as Style;
                case StatusTarefa.EmDia:
                    return Application.Current.Resources["styleNodes"] as Style;
                case StatusTarefa.Atrasada:
                    return Application.Current.Resources["styleNodes3"] as Style;
                case StatusTarefa.Cancelada:
                    return Application.Current.Resources["styleNodesCancelado"] as Style;
                case StatusTarefa.Finalizada:
                case StatusTarefa.FinalizadaComAtraso:
                    return Application.Current.Resources["styleNodes1"] as Style;
                case StatusTarefa.Pausada:
                    return Application.Current.Resources["styleNodesPausado"] as Style;
                case StatusTarefa.Vencendo:
                    return Application.Current.Resources["styleNodesVencendo"] as Style;
                case StatusTarefa.EmEsperaGateway:
                    return Application.Current.Resources["styleNodesHachura"] as Style;
                default:
                    return null;
            }
        }

        internal static string GetStringStatus(StatusTarefa status)
        {
            // Each status maps to a Lang label key, and FinalizadaComAtraso gets its own label
            // here, unlike in GetStyle. An unknown status returns an empty string.
            switch (status)
            {
                case StatusTarefa.EmEspera:
                    return Lang.Label("Em_Espera");
                case StatusTarefa.EmDia:
                    return Lang.Label("Em_Dia");
                case StatusTarefa.Atrasada:
                    return Lang.Label("Atrasada");
                case StatusTarefa.Cancelada:
                    return Lang.Label("Cancelada");
                case StatusTarefa.Finalizada:
                    return Lang.Label("Finalizada");
                case StatusTarefa.Pausada:
                    return Lang.Label("Pausada");
                case StatusTarefa.Vencendo:
                    return Lang.Label("Vencendo");
                case StatusTarefa.EmEsperaGateway:
                    return Lang.Label("Em_Espera_Por_Gateway");
                case StatusTarefa.FinalizadaComAtraso:
                    return Lang.Label("Finalizada_com_Atraso");
                default:
                    return "";
            }
        }

        internal static string GetStringTipo(TipoTarefa tipo)
        {
            // Each task type maps to a Lang label key; an unknown type returns an empty string.
            switch (tipo)
            {
                case TipoTarefa.Generico:
                    return Lang.Label("Generica");
                case TipoTarefa.Servico:
                    return Lang.Label("Servico");
                case TipoTarefa.Manual:
                    return Lang.Label("Manual");
                case TipoTarefa.RegraDeNegocio:
                    return Lang.Label("Regra_de_Negocio");
                case TipoTarefa.Script:
                    return Lang.Label("Script");
                case TipoTarefa.Usuario:
                    return Lang.Label("Usuario");
                default:
                    return "";
            }
        }

    }
}
