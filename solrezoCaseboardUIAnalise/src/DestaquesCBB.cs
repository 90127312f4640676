/*
 * Plain data holder pairing a display name and WPF image with a DestaquesPadrao value.
 */
using _solrezo.Caseboard.Entities;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public class DestaquesCBB
    {
        public string Nome { get; set; }

        public ImageSource Icone { get; set; }

        public DestaquesPadrao destaque { get; set; }
    }
}
