/*
 * Serializable set of Usuario, Senha and Chave for one ServicosED value, plus
 * SelecionadoSessaoCaseboard.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class CredencialED
    {
        public ServicosED Servico { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public string Chave { get; set; }
        public bool SelecionadoSessaoCaseboard { get; set; }
    }
}
