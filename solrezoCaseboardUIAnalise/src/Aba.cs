/*
 * Holds the settings for one tab: its name, whether the tab and its groups are shown, a title
 * colour string, and the menu elements placed in it.
 */
using System.Collections.Generic;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public class Aba
    {
        public string NomeAba { get; set; }
        public bool MostrarAba { get; set; } = true;
        public bool MostrarGrupos { get; set; } = true;
        public string CorTitulo { get; set; }
        public List<FrameworkElement> ItemMenu { get; set; } = new List<FrameworkElement>();
        /// <summary>
        /// The parameterless constructor leaves NomeAba and CorTitulo null, while both visibility
        /// flags start true and ItemMenu starts as an empty list.
        /// </summary>
        public Aba() { }

        public Aba(string nomeAba, bool mostrarAba = true, bool mostrarGrupos = true, string corTitulo = "") {
            this.NomeAba = nomeAba;
            this.MostrarAba = mostrarAba;
            this.MostrarGrupos = mostrarGrupos;
            this.CorTitulo = corTitulo;
        }




    }
}
