namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// A Facebook contact. Every field, including the dates, is kept as the raw string read from
    /// the source.
    /// </summary>
    public class FacebookContact
    {
        /// <summary>
        /// ID do contato
        /// </summary>
        public string Id { get; set; }


        /// <summary>
        /// Nome do usuário
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// CampoId
        /// </summary>
        public string FbID { get; set; }

        /// <summary>
        /// Nome de usuário no messenger
        /// </summary>
        public string UsuarioMsgr { get; set; }

        /// <summary>
        /// Tipo de contato
        /// </summary>
        public string TipoContato { get; set; }

        /// <summary>
        /// Dia de aniversario
        /// </summary>
        public string DiaAniversario { get; set; }

        /// <summary>
        /// Mes do aniversario
        /// </summary>
        public string MesAniversário { get; set; }

        /// <summary>
        /// Data de criação
        /// </summary>
        public string Criado { get; set; }
    }
}
