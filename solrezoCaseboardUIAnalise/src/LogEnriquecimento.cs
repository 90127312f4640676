/*
 * Turns a stored log record into a display row for enrichment queries. The record's login, date,
 * IP and description are copied directly. The service, searched item, search value and response
 * structure are read from the JSON held in its log text. The interface name becomes a localized
 * label, and the timestamp is also exposed as a culture-formatted string for display.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;

namespace _solrezo.Caseboard.UI.Analise
{
    public class LogEnriquecimento
    {
        public LogEnriquecimento(Log registroLog)
        {
            // TextoLog must parse as a JSON object containing the keys Servico, NomeInterface,
            // ValorCampo and EstruturaDeResposta, since each one is read and converted with
            // ToString.
            var obj = JObject.Parse(registroLog.TextoLog);
            Servico = obj["Servico"].ToString();
            Usuario = registroLog.UsuarioLogin;
            DataHora= registroLog.Data;
            IP = registroLog.IP;
            Descricao = registroLog.Descricao;
            ItemPesquisa = GetStringItemPesquisa(obj["NomeInterface"].ToString());
            ParametroPesquisa = obj["ValorCampo"].ToString();
            EstruturaDeResposta = obj["EstruturaDeResposta"].ToString();            
        }

        /// <summary>
        /// Maps six known interface names to localized labels; any other name yields an empty
        /// string rather than a label.
        /// </summary>
        private string GetStringItemPesquisa(String nomeInterface)
        {
            switch (nomeInterface)
            {
                case "IPessoa":
                    return Lang.Label("Pessoa");
                case "IEmpresa":
                    return Lang.Label("Empresa");
                case "ITelefone":
                    return Lang.Label("Telefone");
                case "IEndereco":
                    return Lang.Label("Endereco");
                case "IEmail":
                    return Lang.Label("Email");
                case "IVeiculo":
                    return Lang.Label("Veiculo");
                default:
                    return "";
            }
        }

        public String Servico { get; set; }
        public String Usuario { get; set; }
        public DateTime DataHora { get; set;}
        /// <summary>
        /// Uses the general date/time pattern of the current thread's culture, so the same
        /// timestamp reads differently under different regional settings.
        /// </summary>
        public String _dataHora => DataHora.ToString("G", CultureInfo.CurrentCulture);
        public String IP { get; set; }
        public String Descricao { get; set; }
        public String ItemPesquisa { get; set; }
        public String ParametroPesquisa { get; set; }
        public String EstruturaDeResposta { get; set; }
    }
}
