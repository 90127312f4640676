namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// A chat participant with group roles. Administrator and owner are independent flags.
    /// </summary>
    public class ChatParticipante
    {
        /// <summary>
        /// Id interno
        /// </summary>
        public int Id { get; set; }


        /// <summary>
        /// Nome do participante
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// Indica se é administrador do grupo
        /// </summary>
        public bool Administrador { get; set; }

        /// <summary>
        /// Indica se é o proprietário do grupo
        /// </summary>
        public bool Proprietario { get; set; }

        /// <summary>
        /// Contato do explorador
        /// </summary>
        public ContatoExplorador Contato { get; set; }
    }
}
