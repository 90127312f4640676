/*
 * Carries the inputs for an attribute lookup: an object's model name, its discriminator
 * attributes, one attribute model and two boolean options, with a constructor that derives the
 * name and discriminators from an Objeto.
 */
using System.Collections.Generic;
using System.Linq;
namespace _solrezo.Caseboard.Entities
{
    public class AtributoHelperGetParametros
    {
        public string NomeObjeto { get; set; } = "";

        public List<AtributoModelo> AtributosDiscriminadores { get; set; }
        public AtributoModelo AtributoModelo { get; set; }

        public bool AplicarMascara { get; set; }

        public bool RetornarComoString { get; set; }


        public AtributoHelperGetParametros()
        {

        }

        /// <summary>
        /// Sets only NomeObjeto and AtributosDiscriminadores; the other properties keep their
        /// defaults.
        /// </summary>
        public AtributoHelperGetParametros(Objeto objeto)
        {
            if (objeto is Entidade)
            {
                NomeObjeto = (objeto as Entidade).EntidadeModelo.Nome;
                // Keeps only the model's attributes flagged Discriminador, in a new list.
                AtributosDiscriminadores = (objeto as Entidade).EntidadeModelo.Atributos.Where(x=> x.Discriminador).ToList();
                return;
            }

            // Any Objeto that is not an Entidade is read as a Ligacao.
            NomeObjeto = (objeto as Ligacao).LigacaoModelo.Nome;
            AtributosDiscriminadores = (objeto as Ligacao).LigacaoModelo.Atributos.Where(x => x.Discriminador).ToList();
            return;
        }

    }
}
