/*
 * Implements a modal WPF dialog that edits a date/time format configuration carried in the Tag of
 * the button that opens it. The constructor reads that Tag, either a BindAtributoImporter or an
 * Entities.BindAtributoWebService, and copies its fields into the checkboxes, radio buttons, combo
 * boxes and separator text boxes. Each control change reruns ConfigurarFormato, which renders the
 * current moment with the chosen settings as a live sample. On OK, the control values and a .NET
 * custom DateTime format string built by PrepararStringDeDataEHora go into a new
 * BindAtributoImporter, which replaces the button's Tag.
 */
#region using

using Syncfusion.Pdf.Parsing;
using Syncfusion.Windows.Shared;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using _solrezo.Languages;

#endregion using

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class FormatarDataHora : ChromelessWindow
    {
        #region Properties

        /// <summary>
        /// The button that opened the dialog. Its Tag is both the input configuration read by the
        /// constructor and the slot where btnOK_Click stores the result.
        /// </summary>
        public Button btnChamador { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Builds the controls first, because the Montar methods write straight into them. It then
        /// fills them from the caller's Tag.
        /// </summary>
        public FormatarDataHora(Button chamador)
        {
            InitializeComponent();
            // Registered on PreviewKeyDown so Escape is seen by the window before any focused
            // child control can handle it.
            this.PreviewKeyDown += HandleEsc;

            this.btnChamador = chamador;

            // The "as" cast yields null for any other Tag type, which sends the constructor to the
            // web-service branch.
            BindAtributoImporter varBind = this.btnChamador.Tag as BindAtributoImporter;

            if (varBind != null)
            {
                MontarConfiguracoesBindImportador(varBind);
            }
            else
            {
                // Reached whenever the Tag is not a BindAtributoImporter. The method then treats
                // the Tag as an Entities.BindAtributoWebService.
                MontarConfiguracoesBindWebService();
            }



        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Copies a stored web-service configuration into the controls. It keeps the same
        /// field-to-control mapping as MontarConfiguracoesBindImportador, so both sources open the
        /// dialog in the same state.
        /// </summary>
        private void MontarConfiguracoesBindWebService()
        {
            Entities.BindAtributoWebService varBind = this.btnChamador.Tag as Entities.BindAtributoWebService;

            ChkHabilitarData.IsChecked = varBind.PossuiData;
            ChkHabilitarHora.IsChecked = varBind.PossuiHora;
            txtConfigurarSeparadorDataHora.Text = varBind.SeparadorDataHora;
            txtConfigurarSeparadorDataHora.Text = varBind.SeparadorDataHora;

            ChkHabilitarData.IsChecked = varBind.PossuiData;
            // The stored index selects the date order: 0 day-month-year, 1 month-day-year, 2
            // year-month-day, 3 year-day-month, 4 month-year-day, 5 day-year-month. These match
            // the cases in ConfigurarFormato and PrepararStringDeDataEHora.
            cbConfigurarFormatoData.SelectedIndex = varBind.FormatoDataSelecionada;
            txtConfigurarSeparadorData.Text = varBind.SeparadorData;

            // The year length is one radio pair, so exactly one of the two buttons is set from the
            // single flag.
            if (varBind.Ano4Digitos)
            {
                rbConfigurarAno4.IsChecked = true;
            }
            else
            {
                rbConfigurarAno2.IsChecked = true;
            }

            cbDiaComZero.IsChecked = varBind.DiaComZero;
            cbMesComZero.IsChecked = varBind.MesComZero;

            ChkHabilitarHora.IsChecked = varBind.PossuiHora;
            // Index 0 means hour-minute-second, 1 hour-minute, and 2 adds milliseconds after the
            // seconds.
            cbConfigurarFormatoHora.SelectedIndex = varBind.FormatoHoraSelecionada;
            txtConfigurarSeparadorHora.Text = varBind.SeparadorHora;
            cbAMPM.IsChecked = varBind.AMPM;
            // Hora24 true selects rbHoraH, which gives the "H"/"HH" 24-hour specifier. False
            // selects rbHorah, the 12-hour "h"/"hh".
            if (varBind.Hora24)
            {
                rbHoraH.IsChecked = true;
            }
            else
            {
                rbHorah.IsChecked = true;
            }
            cbHoraComZero.IsChecked = varBind.HoraComZero;

            txtConfigurarSeparadorDataHora.Text = varBind.SeparadorDataHora;
            // Index 0 puts the date before the time; index 1 puts the time first.
            cbConfigurarOrdemDataHora.SelectedIndex = varBind.OrdemDataHora;
        }

        /// <summary>
        /// Mirrors the web-service loader for an importer configuration, such as one saved earlier
        /// by btnOK_Click. This makes reopening the dialog restore the user's last choices.
        /// </summary>
        private void MontarConfiguracoesBindImportador(BindAtributoImporter bindAtributoImporter)
        {

            ChkHabilitarData.IsChecked = bindAtributoImporter.PossuiData;
            ChkHabilitarHora.IsChecked = bindAtributoImporter.PossuiHora;
            txtConfigurarSeparadorDataHora.Text = bindAtributoImporter.SeparadorDataHora;
            txtConfigurarSeparadorDataHora.Text = bindAtributoImporter.SeparadorDataHora;

            ChkHabilitarData.IsChecked = bindAtributoImporter.PossuiData;
            cbConfigurarFormatoData.SelectedIndex = bindAtributoImporter.FormatoDataSelecionada;
            txtConfigurarSeparadorData.Text = bindAtributoImporter.SeparadorData;

            if (bindAtributoImporter.Ano4Digitos)
            {
                rbConfigurarAno4.IsChecked = true;
            }
            else
            {
                rbConfigurarAno2.IsChecked = true;
            }

            cbDiaComZero.IsChecked = bindAtributoImporter.DiaComZero;
            cbMesComZero.IsChecked = bindAtributoImporter.MesComZero;

            ChkHabilitarHora.IsChecked = bindAtributoImporter.PossuiHora;
            cbConfigurarFormatoHora.SelectedIndex = bindAtributoImporter.FormatoHoraSelecionada;
            txtConfigurarSeparadorHora.Text = bindAtributoImporter.SeparadorHora;
            cbAMPM.IsChecked = bindAtributoImporter.AMPM;
            if (bindAtributoImporter.Hora24)
            {
                rbHoraH.IsChecked = true;
            }
            else
            {
                rbHorah.IsChecked = true;
            }
            cbHoraComZero.IsChecked = bindAtributoImporter.HoraComZero;

            txtConfigurarSeparadorDataHora.Text = bindAtributoImporter.SeparadorDataHora;
            cbConfigurarOrdemDataHora.SelectedIndex = bindAtributoImporter.OrdemDataHora;
        }

        /// <summary>
        /// Renders a sample for the preview box. It formats each date and time part of DateTime.Now
        /// separately, then joins the parts with the raw separator texts. The user's separators
        /// therefore appear literally in the sample and are never parsed as format characters.
        /// </summary>
        private void ConfigurarFormato()
        {
            txtConfigurarExemplo.Text = "";

            string textAMPM, stringDia, stringMes, stringAno, stringHora, separadorDataHora, separadorData, separadorHora, stringData, stringHorario, finalFormat;


            // The marker depends on whether the current hour is 12 or later, e.g. 15:00 gives "
            // PM". When the checkbox is off, both inner branches give an empty string.
            textAMPM = ((bool)cbAMPM.IsChecked) ? ((DateTime.Now.Hour >= 12) ? (" PM") : (" AM")) : ((DateTime.Now.Hour > 12) ? ("") : (""));

            // A custom format string of one character is read by .NET as a standard format ("d"
            // would be the short date pattern). Prefixing "%" forces the custom day or month
            // number, so "%d" on the 5th gives "5".
            stringDia = ((bool)cbDiaComZero.IsChecked) ? ("dd") : ("%d");
            stringMes = ((bool)cbMesComZero.IsChecked) ? ("MM") : ("%M");
            stringAno = ((bool)rbConfigurarAno4.IsChecked) ? ("yyyy") : ("yy");
            // The outer test picks zero padding and the inner test picks the clock. For example,
            // padded with rbHorah checked gives "hh", so 15:07 shows "03". Unpadded with rbHoraH
            // gives "%H", which shows "15".
            stringHora = ((bool)cbHoraComZero.IsChecked) ? ((((bool)rbHorah.IsChecked) ? ("hh") : ("HH"))) : (((bool)rbHorah.IsChecked) ? ("%h") : ("%H"));
            separadorDataHora = txtConfigurarSeparadorDataHora.Text;
            separadorData = txtConfigurarSeparadorData.Text;
            separadorHora = txtConfigurarSeparadorHora.Text;
            stringData = string.Empty;
            stringHorario = string.Empty;
            finalFormat = string.Empty;

            // An index outside 0–5, such as -1 with nothing selected, matches no case and leaves
            // the date part empty.
            switch (cbConfigurarFormatoData.SelectedIndex)
            {
                case 0:
                    stringData = DateTime.Now.ToString(stringDia) + separadorData + DateTime.Now.ToString(stringMes) + separadorData + DateTime.Now.ToString(stringAno);
                    break;
                case 1:
                    stringData = DateTime.Now.ToString(stringMes) + separadorData + DateTime.Now.ToString(stringDia) + separadorData + DateTime.Now.ToString(stringAno);
                    break;
                case 2:
                    stringData = DateTime.Now.ToString(stringAno) + separadorData + DateTime.Now.ToString(stringMes) + separadorData + DateTime.Now.ToString(stringDia);
                    break;
                case 3:
                    stringData = DateTime.Now.ToString(stringAno) + separadorData + DateTime.Now.ToString(stringDia) + separadorData + DateTime.Now.ToString(stringMes);
                    break;
                case 4:
                    stringData = DateTime.Now.ToString(stringMes) + separadorData + DateTime.Now.ToString(stringAno) + separadorData + DateTime.Now.ToString(stringDia);
                    break;
                case 5:
                    stringData = DateTime.Now.ToString(stringDia) + separadorData + DateTime.Now.ToString(stringAno) + separadorData + DateTime.Now.ToString(stringMes);
                    break;

            }

            switch (cbConfigurarFormatoHora.SelectedIndex)
            {
                case 0:
                    stringHorario = DateTime.Now.ToString(stringHora) + separadorHora + DateTime.Now.ToString("mm") + separadorHora + DateTime.Now.ToString("ss") + textAMPM;
                    break;
                case 1:
                    stringHorario = DateTime.Now.ToString(stringHora) + separadorHora + DateTime.Now.ToString("mm") + textAMPM;
                    break;
                case 2:
                    // Milliseconds are appended as a plain integer, so 7 ms shows as "7" rather
                    // than the zero-padded "007" that the saved "fff" format produces.
                    stringHorario = DateTime.Now.ToString(stringHora) + separadorHora + DateTime.Now.ToString("mm") + separadorHora + DateTime.Now.ToString("ss") + separadorHora + DateTime.Now.Millisecond + textAMPM;
                    break;
            }

            // Disabled parts are blanked after being built, so the switch statements above never
            // have to look at the enable checkboxes.
            if ((bool)!ChkHabilitarData.IsChecked)
            {
                stringData = string.Empty;
            }

            if ((bool)!ChkHabilitarHora.IsChecked)
            {
                stringHorario = string.Empty;
            }

            // With no date and no time, the date/time separator is dropped too, so the sample
            // stays empty.
            if (string.IsNullOrEmpty(stringData) && string.IsNullOrEmpty(stringHorario))
            {
                separadorDataHora = string.Empty;
            }

            // The separator is used only when both parts are enabled. With one part enabled, the
            // other string is empty, and plain concatenation in either order gives just the
            // enabled part.
            if ((bool)ChkHabilitarData.IsChecked && (bool)ChkHabilitarHora.IsChecked)
            {
                switch (cbConfigurarOrdemDataHora.SelectedIndex)
                {
                    case 0:
                        finalFormat = stringData + separadorDataHora + stringHorario;
                        break;
                    case 1:
                        finalFormat = stringHorario + separadorDataHora + stringData;
                        break;
                }
            }
            else
            {
                switch (cbConfigurarOrdemDataHora.SelectedIndex)
                {
                    case 0:
                        finalFormat = stringData + stringHorario;
                        break;
                    case 1:
                        finalFormat = stringHorario + stringData;
                        break;
                }
            }

            txtConfigurarExemplo.Text = finalFormat;
        }

        /// <summary>
        /// Builds the format string that is saved, as opposed to the sample text. It uses the same
        /// index meanings as ConfigurarFormato, but emits format specifiers instead of formatted
        /// values. Separators are inserted unescaped, so characters with format meaning, such as
        /// "/" or ":", are later interpreted by DateTime formatting as the culture's date or time
        /// separator.
        /// </summary>
        private string PrepararStringDeDataEHora()
        {
            // The casts need a non-null IsChecked. A checkbox left in the indeterminate state
            // would make the cast throw.
            bool habilitarData = (bool)ChkHabilitarData.IsChecked;
            bool habilitarHora = (bool)ChkHabilitarHora.IsChecked;

            // No "%" prefix is needed here, because each specifier is always combined with at
            // least two others into a longer pattern.
            string stringDia = ((bool)cbDiaComZero.IsChecked) ? ("dd") : ("d");
            string stringMes = ((bool)cbMesComZero.IsChecked) ? ("MM") : ("M");
            // The year test uses rbConfigurarAno2, the opposite radio from the preview. For a
            // two-button pair this gives the same result.
            string stringAno = ((bool)rbConfigurarAno2.IsChecked) ? ("yy") : ("yyyy");
            string stringHora = ((bool)cbHoraComZero.IsChecked) ? (((bool)rbHorah.IsChecked) ? ("hh") : ("HH")) : (((bool)rbHorah.IsChecked) ? ("h") : ("H"));
            string stringMinuto = "mm";
            string stringSegundo = "ss";
            string stringSegundoEMilesimo = "ss.fff";
            string TTPM = "tt";

            string stringData = string.Empty, stringHorario = string.Empty, finalFormat = string.Empty;

            if (habilitarData == true)
            {
                switch (cbConfigurarFormatoData.SelectedIndex)
                {
                    // Example: day and month padded, four-digit year, separator "/" gives
                    // "dd/MM/yyyy".
                    case 0: //DD/MM/YY
                        stringData = stringDia + txtConfigurarSeparadorData.Text + stringMes + txtConfigurarSeparadorData.Text + stringAno;
                        break;
                    case 1: //MM/DD/YY
                        stringData = stringMes + txtConfigurarSeparadorData.Text + stringDia + txtConfigurarSeparadorData.Text + stringAno;
                        break;
                    case 2: //YY/MM/DD
                        stringData = stringAno + txtConfigurarSeparadorData.Text + stringMes + txtConfigurarSeparadorData.Text + stringDia;
                        break;
                    case 3: //YY/DD/MM
                        stringData = stringAno + txtConfigurarSeparadorData.Text + stringDia + txtConfigurarSeparadorData.Text + stringMes;
                        break;
                    case 4: //MM/YY/DD
                        stringData = stringMes + txtConfigurarSeparadorData.Text + stringAno + txtConfigurarSeparadorData.Text + stringDia;
                        break;
                    case 5: // DD/YY/MM
                        stringData = stringDia + txtConfigurarSeparadorData.Text + stringAno + txtConfigurarSeparadorData.Text + stringMes;
                        break;
                    default:
                        stringData = string.Empty;
                        break;
                }
                // With only the date enabled, this is the final result. The time block below
                // replaces it when time is also enabled.
                finalFormat = stringData;
            }

            if (habilitarHora)
            {
                switch (cbConfigurarFormatoHora.SelectedIndex)
                {
                    case 0:
                        // "tt" is appended directly after the seconds with no space. Example:
                        // 12-hour padded, separator ":" and AM/PM on gives "hh:mm:sstt".
                        stringHorario = stringHora + txtConfigurarSeparadorHora.Text + stringMinuto + txtConfigurarSeparadorHora.Text + stringSegundo + ((bool)cbAMPM.IsChecked ? (TTPM) : (string.Empty));
                        break;
                    case 1:
                        stringHorario = stringHora + txtConfigurarSeparadorHora.Text + stringMinuto + ((bool)cbAMPM.IsChecked ? (TTPM) : (string.Empty));
                        break;
                    case 2:
                        // "ss.fff" writes seconds, a literal dot, and three-digit milliseconds,
                        // whatever the hour separator is.
                        stringHorario = stringHora + txtConfigurarSeparadorHora.Text + stringMinuto + txtConfigurarSeparadorHora.Text + stringSegundoEMilesimo + ((bool)cbAMPM.IsChecked ? (TTPM) : (string.Empty));
                        break;
                    default:
                        stringHorario = string.Empty;
                        break;
                }
                // Overwrites any date-only result. The combined block below rebuilds the value
                // when both parts are enabled.
                finalFormat = stringHorario;
            }
            // When both parts are enabled, the date and time patterns are recombined in the chosen
            // order. Example: "dd/MM/yyyy", "hh:mmtt", separator " " and order 0 give "dd/MM/yyyy
            // hh:mmtt".
            if (habilitarData == true && habilitarHora == true)
            {
                // An empty date/time separator joins the two patterns with nothing between them,
                // e.g. "dd/MM/yyyyHH:mm".
                if (string.IsNullOrEmpty(txtConfigurarSeparadorDataHora.Text))
                {
                    switch (cbConfigurarOrdemDataHora.SelectedIndex)
                    {
                        case 0: //DD/MM/YY hh:mmtt
                            finalFormat = stringData + stringHorario;
                            break;
                        case 1: //hh:mmtt DD/MM/YY
                            finalFormat = stringHorario + stringData;
                            break;
                    }
                }
                else
                {
                    switch (cbConfigurarOrdemDataHora.SelectedIndex)
                    {
                        case 0: //DD/MM/YY Separador hh:mmtt
                            finalFormat = stringData + txtConfigurarSeparadorDataHora.Text + stringHorario;
                            break;
                        case 1: //hh:mmtt Separador DD/MM/YY
                            finalFormat = stringHorario + txtConfigurarSeparadorDataHora.Text + stringData;
                            break;
                    }
                }
            }
            // Returns an empty string when neither part is enabled. btnOK_Click refuses that case
            // before calling this method.
            return finalFormat;
        }

        #endregion Methods

        #region Events

        /// <summary>
        /// These guards cover change events raised before every named control has been assigned, as
        /// can happen while InitializeComponent is still building the window.
        /// </summary>
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (txtConfigurarExemplo != null && txtConfigurarSeparadorData != null && txtConfigurarSeparadorHora != null && rbConfigurarAno2 != null && cbConfigurarFormatoData != null && cbConfigurarFormatoHora != null)
            {
                ConfigurarFormato();
            }
        }

        private void checkedChanged(object sender, RoutedEventArgs e)
        {
            if (txtConfigurarExemplo != null && txtConfigurarSeparadorData != null && txtConfigurarSeparadorHora != null && rbConfigurarAno2 != null && cbConfigurarFormatoData != null && cbConfigurarFormatoHora != null)
            {
                ConfigurarFormato();
            }
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Unlike the combo and check handlers, this guard also requires the date/time
            // separator box, which ConfigurarFormato reads.
            if (txtConfigurarExemplo != null && txtConfigurarSeparadorData != null && txtConfigurarSeparadorHora != null && rbConfigurarAno2 != null && cbConfigurarFormatoData != null && cbConfigurarFormatoHora != null && txtConfigurarSeparadorDataHora != null)
            {
                ConfigurarFormato();
            }
        }

        private void textBoxSeparadorDataHora_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtConfigurarExemplo != null && txtConfigurarSeparadorData != null && txtConfigurarSeparadorHora != null && rbConfigurarAno2 != null && cbConfigurarFormatoData != null && cbConfigurarFormatoHora != null && txtConfigurarSeparadorDataHora != null)
            {
                ConfigurarFormato();
                return;
            }
        }

        /// <summary>
        /// Checks that at least one part is enabled, snapshots every control into a new
        /// BindAtributoImporter, and attaches the computed format string.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With both parts disabled, the dialog shows an error and stays open. Nothing is
            // written to the Tag.
            if ((bool)!ChkHabilitarData.IsChecked && (bool)!ChkHabilitarHora.IsChecked)
            {
                CbMessageBox.Show(Lang.Message("Deve_possuir_data_ou_hora_para_poder_aplicar", MessageBoxBotao.Confirmacao, MessageBoxImage.Error));
                return;
            }

            // A new object is always created, so fields of the original Tag that are not set here
            // are not carried over. A web-service Tag is also replaced by an importer.
            BindAtributoImporter varBind = new BindAtributoImporter();

            varBind.PossuiData = (bool)ChkHabilitarData.IsChecked;
            varBind.PossuiHora = (bool)ChkHabilitarHora.IsChecked;
            varBind.SeparadorDataHora = txtConfigurarSeparadorDataHora.Text;
            varBind.SeparadorDataHora = txtConfigurarSeparadorDataHora.Text;
            varBind.PossuiData = (bool)ChkHabilitarData.IsChecked;
            varBind.FormatoDataSelecionada = cbConfigurarFormatoData.SelectedIndex;
            varBind.SeparadorData = txtConfigurarSeparadorData.Text;

            if ((bool)rbConfigurarAno4.IsChecked)
            {
                varBind.Ano4Digitos = true;
            }
            else
            {
                varBind.Ano4Digitos = false;
            }

            varBind.DiaComZero = (bool)cbDiaComZero.IsChecked;
            varBind.MesComZero = (bool)cbMesComZero.IsChecked;

            varBind.PossuiHora = (bool)ChkHabilitarHora.IsChecked;
            varBind.FormatoHoraSelecionada = cbConfigurarFormatoHora.SelectedIndex;
            varBind.SeparadorHora = txtConfigurarSeparadorHora.Text;
            varBind.AMPM = (bool)cbAMPM.IsChecked;

            if ((bool)rbHoraH.IsChecked)
            {
                varBind.Hora24 = true;
            }
            else
            {
                varBind.Hora24 = false;
            }

            varBind.HoraComZero = (bool)cbHoraComZero.IsChecked;
            varBind.SeparadorDataHora = txtConfigurarSeparadorDataHora.Text;
            varBind.OrdemDataHora = cbConfigurarOrdemDataHora.SelectedIndex;

            // Computed after all the control snapshots, from the same control state that was just
            // stored.
            var formatoDataHora = PrepararStringDeDataEHora();

            // FormatoDataHora always holds the combined pattern. FormatoData or FormatoHora gets a
            // copy only when that part is the sole enabled one; with both enabled, both stay
            // empty. Example: date only, "dd/MM/yyyy" goes into FormatoDataHora and FormatoData.
            if ((bool)ChkHabilitarData.IsChecked && (bool)ChkHabilitarHora.IsChecked)
            {
                varBind.FormatoDataHora = formatoDataHora;
                varBind.FormatoData = "";
                varBind.FormatoHora = "";
            }
            else if ((bool)ChkHabilitarData.IsChecked)
            {
                varBind.FormatoDataHora = formatoDataHora;
                varBind.FormatoData = formatoDataHora;
                varBind.FormatoHora = "";
            }
            else if ((bool)ChkHabilitarHora.IsChecked)
            {
                varBind.FormatoDataHora = formatoDataHora;
                varBind.FormatoData = "";
                varBind.FormatoHora = formatoDataHora;
            }
            // Marks the configuration as chosen in this dialog rather than defaulted.
            varBind.DataHoraConfiguradaPeloUsuario = true;

            // The result travels back through the caller's button. The caller reads Tag after the
            // dialog closes.
            this.btnChamador.Tag = varBind;

            // For a window shown with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Escape cancels the same way as the Cancel button. Setting DialogResult to false closes a
        /// modal window, and the Tag is left unchanged.
        /// </summary>
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                DialogResult = false;
            }
        }

        #region Checkbox bindings

        /// <summary>
        /// The enable checkboxes only refresh the sample, so the preview updates as parts are
        /// switched on or off.
        /// </summary>
        private void ChkHabilitarData_Checked(object sender, RoutedEventArgs e)
        {
            if (txtConfigurarExemplo != null)
            {
                ConfigurarFormato();
            }
        }

        private void ChkHabilitarData_Unchecked(object sender, RoutedEventArgs e)
        {
            if (txtConfigurarExemplo != null)
            {
                ConfigurarFormato();
            }
        }

        private void ChkHabilitarHora_Checked(object sender, RoutedEventArgs e)
        {
            if (txtConfigurarExemplo != null)
            {
                ConfigurarFormato();
            }
        }

        private void ChkHabilitarHora_Unchecked(object sender, RoutedEventArgs e)
        {
            if (txtConfigurarExemplo != null)
            {
                ConfigurarFormato();
            }
        }

        #endregion Checkbox bindings

        #endregion Events

        #region NullableBoolConverter

        /// <summary>
        /// Maps a nullable bool to a plain bool, treating null (indeterminate) as false.
        /// ConvertBack throws, so bindings using it must be one-way.
        /// </summary>
        public class NullableBoolConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var realValue = value as bool?;
                return realValue ?? false;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new InvalidOperationException("NullableBoolConverter can only be used OneWay.");
            }
        }

        /// <summary>
        /// Inverts a nullable bool, treating null as false, so null becomes true. ConvertBack
        /// applies the same inversion, which lets the converter serve two-way bindings: true and
        /// false round-trip to themselves.
        /// </summary>
        public class NotNullableBoolConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var realValue = value as bool?;
                return !(realValue ?? false);
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var realValue = value as bool?;
                return !(realValue ?? false);
            }
        }

        #endregion NullableBoolConverter
    }
}
