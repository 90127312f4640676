/*
 * Plain data records for teams: a team holds a name, an actor type and its members, each member
 * carries contact details, a role and a leader flag, and a separate record tallies active,
 * due-soon and late items per person.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    public class EquipeWorkFlow
    {
        public int IdBanco { get; set; }
        public string Nome { get; set; }
        public string? Descricao { get; set; }
        public TipoAtor Tipo { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<Integrante> Integrantes { get; set; }
    }

    public class Integrante
    {
        public int IdAtor { get; set; }
        public int UsuarioId { get; set; }
        public bool Lider { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string? Telefone { get; set; }
        public string Funcao { get; set; }
        public string? Descricao { get; set; }
        public TipoIntegrante Tipo { get; set; }
    }

    public class Encarregado
    {
        public string Nome { get; set; }
        public int Ativas { get; set; }
        public int Vencendo { get; set; }
        public int Atrasadas { get; set; }
    }
}
