/*
 * Gathers the inputs for setting one attribute value: the owning object's model name, its
 * discriminator attributes, the target attribute, the raw value text, an optional mask (empty by
 * default) and a hash flag that defaults to true.
 */
namespace _solrezo.Caseboard.Entities
{
    public class AtributoHelperSetParametros
    {
        public string NomeObjeto { get; set; }
        public List<AtributoModelo> AtributosDiscriminadores { get; set; }
        public AtributoModelo AtributoModelo { get; set; }
        public string ValorAtributo { get; set; }
        public string MascaraCustomizada { get; set; } = "";
        public bool GerarHash { get; set; } = true;

        public AtributoHelperSetParametros()
        {

        }
        /// <summary>
        /// An Entidade supplies its name and discriminator attributes from EntidadeModelo. Any
        /// other object is cast to Ligacao and read from LigacaoModelo, so objeto must be one of
        /// the two and not null. The Where filter keeps only attributes flagged Discriminador, and
        /// the result may be an empty list.
        /// </summary>
        public AtributoHelperSetParametros(Objeto objeto)
        {
            if (objeto is Entidade)
            {
                this.NomeObjeto = (objeto as Entidade).EntidadeModelo.Nome;
                this.AtributosDiscriminadores = (objeto as Entidade).EntidadeModelo.Atributos.Where(x => x.Discriminador).ToList();

            }
            else
            {
                this.NomeObjeto = (objeto as Ligacao).LigacaoModelo.Nome;
                this.AtributosDiscriminadores = (objeto as Ligacao).LigacaoModelo.Atributos.Where(x => x.Discriminador).ToList();
            }

        }
    }
}
