/*
 * A group record with creation and optional change audit fields, plus an optional parent group ID.
 */
namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class Grupo: IEquatable<Grupo>
    {
        public int GrupoID { get; set; }
        public string Nome { get; set; }
        public DateTime DataCriacao { get; set; }
        public int UsuarioIDCriacao { get; set; }
        public DateTime? DataAlteracao { get; set; } = null;
        public int? UsuarioIDAlteracao { get; set; } = null;
        public int? IDGrupoPai { get; set; } = null;
        /// <summary>
        /// Only GrupoID is compared, so List.Contains and IndexOf treat equal IDs as the same
        /// group. other must not be null.
        /// </summary>
        public bool Equals(Grupo other)
        {
            return this.GrupoID == other.GrupoID;
        }
    }
}
