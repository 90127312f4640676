/*
 * Maps the AmbienteRegistros value held in Tipo to a localized label and to an icon taken from the
 * application's resources. Both properties recompute from Tipo on every read, so they reflect
 * whatever Tipo holds at that moment.
 */
using _solrezo.Languages;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public class AmbienteLog
    {
        /// <summary>
        /// Computed on each read by GetAmbiente rather than stored.
        /// </summary>
        public string Ambiente { get { return GetAmbiente(); } }
        public AmbienteRegistros Tipo { get; set; }
        public ImageSource Source { get { return GetIcone(); } }

        private string GetAmbiente()
        {
            switch (this.Tipo)
            {
                case AmbienteRegistros.Todos:
                    return Lang.Label(nameof(AmbienteRegistros.Todos));
                case AmbienteRegistros.Licencas:
                    return Lang.Label("Servidor_de_Licencas");
                case AmbienteRegistros.Analise:
                    return Lang.Label("Servidor_de_Analise");
                default:
                    // Any value besides the three handled ones gives an empty label instead of an
                    // exception.
                    return "";
            }
        }

        private ImageSource GetIcone()
        {
            switch (this.Tipo)
            {
                case AmbienteRegistros.Todos:
                    return System.Windows.Application.Current.Resources["Logomarca_Caseboard"] as ImageSource;
                case AmbienteRegistros.Licencas:
                    return System.Windows.Application.Current.Resources["Config_AdmLicencas_Cor"] as ImageSource;
                case AmbienteRegistros.Analise:
                    return System.Windows.Application.Current.Resources["Config_ConexoesBancos_Caseboard_Hover"] as ImageSource;
                default:
                    // An unmatched value, a missing resource key or a resource that isn't an
                    // ImageSource all give null.
                    return null;
            }
        }
    }
}
