/*
 * Holds one record as public auto-properties, with no logic or validation.
 */
namespace _solrezo.Caseboard.UI.Analise {
    public class CasosMensagem {
        public int id { get; set; }
        public int usuarioid { get; set; }
        /// <summary>
        /// Nullable, unlike usuarioid, so a missing value stays null instead of zero.
        /// </summary>
        public int? usuarioiddestinatario { get; set; }
        public string mensagem { get; set; }
        public int? idcaso { get; set; }
        public int tipo { get; set; }
        public System.DateTime datahora { get; set; }
        public System.DateTime? datahoraleitura { get; set; }
    }
}
