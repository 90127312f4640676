/*
 * Wraps a Ferramenta for list display. Its name, and the resource key for its icon, come from
 * EnumsTransform on every read.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI
{
    public class FerramentaCaseboard
    {
        public Ferramenta Ferramenta { get; set; }
        public string NomeFerramenta { get { return EnumsTransform.RetornaStringFerramenta(Ferramenta); } }
        public ImageSource Icone { get { return Application.Current.Resources[EnumsTransform.RetornaStringIconeFerramenta(Ferramenta)] as ImageSource; } }
    }

}
