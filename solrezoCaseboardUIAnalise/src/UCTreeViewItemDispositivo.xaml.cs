/*
 * Shows one device as a tree view item: a strip in the device's color, an Apple or Android icon,
 * and rich text with its evidence code and investigated person, built when the control loads. The
 * tab control passed in by the caller is kept in ControleDeAbas.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCTreeViewItemDispositivo.xaml
    /// </summary>
    public partial class UCTreeViewItemDispositivo : UserControl
    {
        public UCTreeViewItemDispositivo(Dispositivo dispositivo, TabControlExt tbControl)
        {
            InitializeComponent();

            DispositivoCelular = dispositivo;
            ControleDeAbas = tbControl;
            grdCor.Background = dispositivo.Cor;
        }

        public Dispositivo DispositivoCelular { get; set; }
        public TabControlExt ControleDeAbas { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            { 
            // Invoke blocks until the delegate finishes and rethrows its exceptions, so the catch
            // below reports failures from the whole block.
            Application.Current.Dispatcher.Invoke(delegate
            {
                // Only the exact string "IPhone" selects the Apple icon; any other value, null
                // included, gets the Android one.
                if (DispositivoCelular.Tipo == "IPhone")
                {
                    imgTipo.Source = Application.Current.Resources["Ico_Apple"] as ImageSource;
                }
                else
                {
                    imgTipo.Source = Application.Current.Resources["Ico_Android"] as ImageSource;
                }


                // Clearing first keeps paragraphs from doubling when Loaded fires again as the
                // control re-enters a loaded tree.
                rtbTexto.SelectAll();
                rtbTexto.Selection.Text = "";

                if (!string.IsNullOrEmpty(DispositivoCelular.CodigoEvidencia))
                {
                    Paragraph paragraph = new Paragraph();
                    paragraph.LineHeight = 0.5d;
                    paragraph.Inlines.Add(new Bold(new Run(Lang.Label("Evidencia") + ": ")));
                    paragraph.Inlines.Add(new Run(DispositivoCelular.CodigoEvidencia));
                    // The line reads as the bold localized label, then the code, one space and the
                    // letter, e.g. "label: E12 B".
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
            });
        }
        catch (Exception ex)
        {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
