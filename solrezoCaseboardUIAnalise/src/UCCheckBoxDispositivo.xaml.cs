/*
 * Shows one device as a checkable row: a strip in the device's color, an Apple or Android icon,
 * and rich text with its evidence code and investigated person, built when the control loads.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCCheckBoxDispositivo.xaml
    /// </summary>
    public partial class UCCheckBoxDispositivo : UserControl
    {
        /// <summary>
        /// One handler is attached to both Checked and Unchecked, so it runs on every toggle and
        /// has to read the check box state itself to tell the two apart.
        /// </summary>
        public UCCheckBoxDispositivo(Dispositivo dispositivo, RoutedEventHandler eventoChecked)
        {
            InitializeComponent();

            DispositivoCelular = dispositivo;
            cbDispositivo.Checked += eventoChecked;
            cbDispositivo.Unchecked += eventoChecked;
            grdCor.Background = dispositivo.Cor;
        }

        public Dispositivo DispositivoCelular { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the exact string "IPhone" gives the Apple icon; any other type, null included,
            // gets the Android one.
            if (DispositivoCelular.Tipo == "IPhone")
            {
                imgTipo.Source = Application.Current.Resources["Ico_Apple"] as ImageSource;
            }
            else
            {
                imgTipo.Source = Application.Current.Resources["Ico_Android"] as ImageSource;
            }


            // Clearing first keeps paragraphs from doubling if Loaded fires again when the control
            // re-enters a loaded tree.
            rtbTexto.SelectAll();
            rtbTexto.Selection.Text = "";

            if (!string.IsNullOrEmpty(DispositivoCelular.CodigoEvidencia))
            {
                Paragraph paragraph = new Paragraph();
                paragraph.LineHeight = 0.5d;
                paragraph.Inlines.Add(new Bold(new Run(Lang.Label("Evidencia") + ": ")));
                paragraph.Inlines.Add(new Run(DispositivoCelular.CodigoEvidencia));
                paragraph.Inlines.Add(new Run(" " + DispositivoCelular.Letra));
                rtbTexto.Document.Blocks.Add(paragraph);
            }

            if (!string.IsNullOrEmpty(DispositivoCelular.NomeInvestigado))
            {
                Paragraph paragraph = new Paragraph();
                paragraph.LineHeight = 0.5d;
                paragraph.Inlines.Add(new Bold(new Run(Lang.Label("Investigado") + ": ")));
                paragraph.Inlines.Add(new Run(DispositivoCelular.NomeInvestigado));
                rtbTexto.Document.Blocks.Add(paragraph);
            }
        }
    }
}
