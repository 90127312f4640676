/*
 * Thin lookups over a model: three methods find an entity by name through ModeloHelper.GetEntidade
 * and return its attributes, icons or semantic type, and one finds an attribute by name.
 */
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    public class EntidadeModeloHelper
    {
        public static List<AtributoModelo> GetAtributos(Modelo modelo, string nomeEntidade)
        {
            return ModeloHelper.GetEntidade(modelo, nomeEntidade).Atributos;
        }

        public static AtributoModelo GetAtributo(EntidadeModelo entidade, string nomeAtributo)
        {
            // Returns null when no attribute has that name. The name comparison is case-sensitive.
            return entidade.Atributos.FirstOrDefault(atr => atr.Nome == nomeAtributo);
        }

        public static List<string> GetIcones(Modelo modelo, string nomeEntidade)
        {
            return ModeloHelper.GetEntidade(modelo, nomeEntidade).Icones;
        }

        public static string GetTipoSemantico(Modelo modelo, string nomeEntidade)
        {
            return ModeloHelper.GetEntidade(modelo, nomeEntidade).TipoSemantico;
        }
    }
}
