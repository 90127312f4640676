/*
 * Reads values out of an XML extraction report. GetElemento streams the file to find a modelType
 * element of a given type. The other helpers work on such an XElement: they filter or count its
 * children by the text of their field named Source, or read a named field as a trimmed string or a
 * date. Every field they inspect is expected to carry a name attribute, since most helpers read it
 * without a null check.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class RelatorioExtracaoHelper
    {
        #region Metodos de Extração XML
        /// <summary>
        /// Returns the last matching modelType found, or null if there is none. XNode.ReadFrom
        /// consumes the matched element and moves the reader past it, while the loops keep reading
        /// to the end of the file.
        /// </summary>
        internal static XElement GetElemento(string caminhoRelatorio, string nomeNode)
        {
            XElement contactsXml = null;
            using (XmlReader xmlDoc = XmlReader.Create(caminhoRelatorio))
            {
                while (xmlDoc.ReadToFollowing("decodedData"))
                {
                    while (xmlDoc.ReadToFollowing("modelType"))
                    {
                        if (xmlDoc.NodeType == XmlNodeType.Element)
                        {
                            if (xmlDoc.LocalName == "modelType" && xmlDoc.GetAttribute("type") == nomeNode)
                            {
                                contactsXml = XNode.ReadFrom(xmlDoc) as XElement;
                            }
                        }
                    }
                }
            }
            return contactsXml;
        }

        internal static XElement GetElementoPorTipo(this IEnumerable<XElement> elementos, string tipo)
        {
            return elementos.FirstOrDefault(x => x.Attribute("type")?.Value == tipo);

        }
        internal static IEnumerable<XElement> GetElementos(XElement elemento, string item)
        {
            // Keeps children whose first field named Source has text equal to item. A child with
            // no Source field yields null and is dropped.
            return elemento.Elements().Where(x => x.Elements().FirstOrDefault(z => z.Attribute("name").Value == "Source")?.Value == item);

        }
        /// <summary>
        /// Applies the same filter as GetElementos with item fixed to Unknown.
        /// </summary>
        internal static IEnumerable<XElement> GetElementosNaoIdentificados(XElement elemento)
        {
                return elemento.Elements().Where(x => x.Elements().FirstOrDefault(z => z.Attribute("name").Value == "Source")?.Value == "Unknown");
        }


        internal static int GetContagemItemPorFonteXml(this XElement element, string item)
        {
            return element.Elements().Count(x => x.Elements().FirstOrDefault(z => z.Attribute("name").Value == "Source")?.Value == item);
        }
        internal static int GetContagemItemNodeXml(IEnumerable<XElement> elementos, string item)
        {
            // Sums, over all given elements, the child elements inside each field named item; e.g.
            // two records whose item field holds 3 and 2 children give 5.
            return elementos.SelectMany(x => x.Elements().Where(z => z.Attribute("name").Value == item)).Sum(x => x.Elements().Count());
        }
        internal static int GetContagemItemPorFonteVazioXml(this XElement element)
        {
            // Counts children whose Source field exists but has no child elements. Children
            // without a Source field give null, which does not equal 0, so they are not counted.
            return element.Elements().Count(x => x.Elements().FirstOrDefault(z => z.Attribute("name").Value == "Source")?.Elements().Count() == 0);
        }
        internal static string GetValorAtributo(XElement elemento, string nomeAtributo)
        {
            var valor = elemento.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == nomeAtributo)?.Value;
            // Returns null when the field is absent; otherwise leading and trailing whitespace is
            // removed.
            return valor?.TrimStart().TrimEnd();
        }

        internal static DateTime? GetValorAtributoData(XElement elemento, string nomeAtributo)
        {
            string valor = elemento.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == nomeAtributo)?.Value;
            valor = valor?.TrimStart().TrimEnd();

            // Absent, empty or whitespace-only values give null, since trimming has already
            // emptied the whitespace.
            if (string.IsNullOrEmpty(valor))
                return null;


            // The value is parsed with the culture of the configured language.
            if (DateTime.TryParse(valor, IdiomaCaseboard.GetCultureInfo(App.ConfiguracaoCaseboard.Idioma), System.Globalization.DateTimeStyles.None, out var dataParse))
            {
                return dataParse;
            }

            // Text that does not parse in that culture returns null rather than throwing.
            return null;
        }
        #endregion
    }
}
