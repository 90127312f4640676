/*
 * Plain data pairing an account ID with a person ID and a kind of holding.
 */
namespace _solrezo.Caseboard.Entities
{
    public class Titularidade
    {
        public long ContaID { get; set; }

        public double PessoaID { get; set; }

        public string TipoTitularidade { get; set; }
    }
}
