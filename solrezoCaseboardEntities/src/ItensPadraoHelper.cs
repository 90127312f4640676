/*
 * Loads the default-item templates and checks a list of items against them. Templates are matched
 * to items by system name and then provider name. An item passes when every entity and link in its
 * template, and each of their attributes, has a counterpart with the same NomeNaInterface. Items
 * may carry extra entities, links or attributes that the template lacks.
 */
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    public class ItensPadraoHelper
    {
        /// <summary>
        /// Returns the four templates in this fixed order.
        /// </summary>
        public static List<ModeloItensPadrao> GetModeloItensPadrao()
        {
            return new List<ModeloItensPadrao>
            {
                ObjetoHelper.GetModeloItensPadraoJson("Caseboard"),
                ObjetoHelper.GetModeloItensPadraoJson("EnriquecimentoDeDados"),
                ObjetoHelper.GetModeloItensPadraoJson("RedeLAB"),
                ObjetoHelper.GetModeloItensPadraoJson("RedesSociais")
            };

        }

        /// <summary>
        /// Stops at the first gap and returns false with "Sistema/Provedor", so an item with system
        /// "X" and provider "Y" that lacks a template entity gives (false, "X/Y"). An empty item
        /// list returns (true, "").
        /// </summary>
        public static (bool, string) ValidaPreenchimentoCampos(List<ModeloItensPadrao> ListaModelos, List<ItemPadrao> ListaItensPadrao)
        {
            foreach (ItemPadrao itemPadrao in ListaItensPadrao)
            {
                // A system name or provider absent from the templates
                // is skipped.
                var itemPadraoTemp = ListaModelos.Where(x => x.Nome == itemPadrao.Sistema).FirstOrDefault()?.Provedores.Where(z => z.Nome == itemPadrao.Provedor).FirstOrDefault();
                if (itemPadraoTemp == null)
                {
                    continue;
                }

                foreach (EntidadeItemPadrao entidadesItemPadrao in itemPadraoTemp.Entidades)
                {
                    var entidadePadraoTemp = itemPadrao.Entidades.Where(z => z.NomeNaInterface == entidadesItemPadrao.Nome).FirstOrDefault();
                    if (entidadePadraoTemp == null)
                    {
                        return (false, itemPadrao.Sistema + "/" + itemPadrao.Provedor);
                    }


                    foreach (AtributoItemPadrao atributoItemPadrao in entidadesItemPadrao.Atributos)
                    {
                        if (entidadePadraoTemp.Atributos.Where(z => z.NomeNaInterface == atributoItemPadrao.Nome).FirstOrDefault() == null)
                        {
                            return (false, itemPadrao.Sistema + "/" + itemPadrao.Provedor);
                        }
                    }
                }

                // Links are checked the same way as entities, and a missing link or link attribute
                // also fails the item.
                foreach (LigacaoItemPadrao ligacaoItemPadrao in itemPadraoTemp.Ligacoes)
                {
                    var entidadePadraoTemp = itemPadrao.Ligacoes.Where(z => z.NomeNaInterface == ligacaoItemPadrao.Nome).FirstOrDefault();
                    if (entidadePadraoTemp == null)
                    {
                        return (false, itemPadrao.Sistema + "/" + itemPadrao.Provedor);
                    }

                    foreach (AtributoItemPadrao atributoItemPadrao in ligacaoItemPadrao.Atributos)
                    {
                        if (entidadePadraoTemp.Atributos.Where(z => z.NomeNaInterface == atributoItemPadrao.Nome).FirstOrDefault() == null)
                        {
                            return (false, itemPadrao.Sistema + "/" + itemPadrao.Provedor);
                        }
                    }
                }
            }

            return (true, "");
        }


        public static string GetNomeAtributoNoCaseboad(SistemItemPadrao sistema, ProvedorItemPadrao provedor, string nomeObjeto, string nomeAtributoPadrao)
        {
            return "";
        }
    }
}
