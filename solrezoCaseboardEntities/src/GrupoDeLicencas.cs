/*
 * A named group with a licence count, creation audit fields and its user IDs. IDUsuarios has no
 * initializer, so it is null until assigned.
 */
namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class GrupoDeLicencas
    {
        public int GrupoID { get; set; }
        public string Nome { get; set; }
        public int QuantidadeLicencas { get; set; }
        public DateTime DataCriacao { get; set; }
        public int UsuarioIDCriacao { get; set; }
        public List<int> IDUsuarios { get; set; }
    }
   
}
