/*
 * Data holders for chart points: a label or date, an integer value, and the id or ids of the
 * underlying objects.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemGrafico
    {
        public String Item { get; set; }
        public Int32 Valor { get; set; }
        public Int32 IdObjeto { get; set; }
        public ItemGrafico() { }
    }
    public class ItemGraficoData
    {
        public DateTime Item { get; set; }
        /// <summary>
        /// Date formatted as the current culture's short date pattern.
        /// </summary>
        public String _item { get => Item.ToString("d", System.Globalization.CultureInfo.CurrentCulture); }
        public Int32 Valor { get; set; }
        public IEnumerable<Int32> IdObjetos { get; set; }
        public ItemGraficoData() { }
    }
}
