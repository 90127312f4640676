/*
 * Shows a grid of wireless network records and, whenever the selection changes, rebuilds a rich
 * text panel with the selected network's details. Each field becomes its own paragraph: a bold
 * localized label followed by the value. ID always appears, and the other fields appear only when
 * they are present. Timestamps use a fixed day, month, year and 24-hour pattern.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCWifi.xaml
    /// </summary>
    public partial class UCWifi : UserControl
    {

        public UCWifi()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The panel is cleared before the null check. Deselecting a row, or selecting an item that
        /// is not a RedeWireless, therefore leaves the panel empty.
        /// </summary>
        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RedeWireless registro = dgDados.SelectedItem as RedeWireless;
            var teste = ObjetoVisualHelper.LocalizarParent<UCWifi>(sender as DataGrid);
            rtbDados.SelectAll();
            rtbDados.Selection.Text = "";

            if (registro == null)
            {
                return;
            }
            
            Paragraph p = new Paragraph();
            p.LineHeight = 7;
            // ID is written unconditionally, because Id is converted with ToString without any
            // presence check.
            p.Inlines.Add(new Bold(new Run($"{Lang.Label("ID")}: ")));
            p.Inlines.Add(new Run(registro.Id.ToString()));
            rtbDados.Document.Blocks.Add(p);

            // Text fields are skipped when null or empty, so no label appears without a value.
            if (!String.IsNullOrEmpty(registro.Ssid))
            {
                p = new Paragraph();
                p.LineHeight = 7;
                p.Inlines.Add(new Bold(new Run($"{Lang.Label("SSID")}: ")));
                p.Inlines.Add(new Run(registro.Ssid));
                rtbDados.Document.Blocks.Add(p);
            }

            if (!String.IsNullOrEmpty(registro.BSSId))
            {
                p = new Paragraph();
                p.LineHeight = 7;
                p.Inlines.Add(new Bold(new Run($"{Lang.Label("BSSID")}: ")));
                p.Inlines.Add(new Run(registro.BSSId));
                rtbDados.Document.Blocks.Add(p);
            }

            if (!String.IsNullOrEmpty(registro.Security))
            {
                p = new Paragraph();
                p.LineHeight = 7;
                p.Inlines.Add(new Bold(new Run($"{Lang.Label("Seguranca")}: ")));
                p.Inlines.Add(new Run(registro.Security));
                rtbDados.Document.Blocks.Add(p);
            }


            // Date fields are skipped when null. In the custom pattern, "/" and ":" are replaced
            // by the current culture's date and time separators, so only the field order is fixed.
            if (registro.LastJoined != null)
            {
                p = new Paragraph();
                p.LineHeight = 7;
                p.Inlines.Add(new Bold(new Run($"{Lang.Label("Ultima_conexao_ABV")}: ")));
                p.Inlines.Add(new Run($"{registro.LastJoined?.ToString("dd/MM/yyyy HH:mm:ss")}"));
                rtbDados.Document.Blocks.Add(p);
            }

            if (registro.LastAutoJoined != null)
            {
                p = new Paragraph();
                p.LineHeight = 7;
                p.Inlines.Add(new Bold(new Run($"{Lang.Label("Ultima_conexa_automatica_ABV")}: ")));
                p.Inlines.Add(new Run($"{registro.LastAutoJoined?.ToString("dd/MM/yyyy HH:mm:ss")}"));
                rtbDados.Document.Blocks.Add(p);
            }

            if (registro.Data != null)
            {
                p = new Paragraph();
                p.LineHeight = 7;
                p.Inlines.Add(new Bold(new Run($"{Lang.Label("Data")}: ")));
                p.Inlines.Add(new Run($"{registro.Data?.ToString("dd/MM/yyyy HH:mm:ss")}"));
                rtbDados.Document.Blocks.Add(p);

            }
        }
    }
}
