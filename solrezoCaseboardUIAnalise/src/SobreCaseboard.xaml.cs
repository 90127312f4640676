/*
 * Shows the About window. On Loaded it fills the license, activation, version and language fields
 * from App state, and it hides the three license rows and shrinks the window when no license data
 * comes back. Links open their own text through the shell, and Enter or the close button dismisses
 * the window. Choosing a language writes it into App.ConfiguracaoCaseboard, applies the culture
 * and saves the configuration. Changing the key runs the Ativacao dialog and refreshes the
 * activation fields. IdiomaCaseboard is the language combo's item type.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Diagnostics;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for SobreCaseboard.xaml
    /// </summary>
    public partial class SobreCaseboard : ChromelessWindow
    {
        #region Construtor

        /// <summary>
        /// Construtor principal
        /// </summary>
        public SobreCaseboard()
        {
            InitializeComponent();
        }

        #endregion


        #region Eventos


        private void tbHyperlnk_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // UseShellExecute set to true makes the operating system open the text with its
                // default handler, such as a browser for a web address, instead of trying to start
                // it as an executable.
                Process.Start(new ProcessStartInfo(tbHyperlnk.Text) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);

            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var dadosLicenca = App.LicencaHelper.GetLicencaBancoDeLicencas();
                // With no license record, the three license rows are collapsed and the height is
                // fixed at 320 so the window does not keep their space.
                if (dadosLicenca != null)
                {
                    tbTipoDeLicenca.Text = EnumsTransform.RetornaStringTipoDeContrato(dadosLicenca.TipoContrato);
                    tbDataExpiracaoLicenca.Text = dadosLicenca.DataValidade.ToString("d", CultureInfo.CurrentCulture);
                    tbDataExpiracaoContrato.Text = dadosLicenca.DataFimContrato.ToString("d", CultureInfo.CurrentCulture);
                }
                else
                {
                    stkExpiracaoSuporte.Visibility = Visibility.Collapsed;
                    stkTipoDeContrato.Visibility = Visibility.Collapsed;
                    stkValidadeLicenca.Visibility = Visibility.Collapsed;
                    Height = 320;
                }

                // VersaoCaseboard is nullable and read with .Value, so a configuration without a
                // version throws InvalidOperationException, which the catch below shows.
                tbAtivacaoCaseboard.Text = EnumsTransform.RetornaStringVersaoCaseboard(App.ConfiguracaoCaseboard.VersaoCaseboard.Value);
                tbDataValidadeAtivacao.Text = LicencaBancoDeLicencas.GetStringValidadeAtivacao(App.ConfiguracaoCaseboard.ChaveAtivacaoMaquina);
                tbVersaoAplicacao.Text = App.GetVersaoDaAplicacao();
                // The saved integer is used directly as the combo index, so the items must be in
                // the same order as those integers. Setting the index can raise
                // cbLinguagem_SelectionChanged, which then saves the configuration again.
                cbLinguagem.SelectedIndex = App.ConfiguracaoCaseboard.Idioma;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                    Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);

            }
        }

        private void tbHyperlnk_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(tbHyperlnk.Text) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void tbContato_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(tbContato.Text) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void cbLinguagem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Nothing is saved while the combo has no selection.
                if (cbLinguagem.SelectedItem == null)
                {
                    return;
                }
                IdiomaCaseboard linguagemSelecionada = cbLinguagem.SelectedItem as IdiomaCaseboard;
                // The TipoIdioma value is stored as its integer. IdiomaCaseboard.GetCultureInfo
                // turns that integer back into a culture before Lang.SetLocale applies it and the
                // configuration file is written.
                App.ConfiguracaoCaseboard.Idioma = Convert.ToInt32(linguagemSelecionada.Locale);
                Languages.Lang.SetLocale(IdiomaCaseboard.GetCultureInfo(App.ConfiguracaoCaseboard.Idioma));
                App.SalvarArquivoConfiguracao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }


        }

        private void btnAlterarChave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an explicit No stops here; any other result of the confirmation goes on to
                // the activation dialog.
                if (CbMessageBox.Show(Lang.Message("Ao_alterar_a_chave_de_ativacao_a_versao_atualmente_ativa_nas_configuracoes_Caseboard_nao_poderao_ser_desfeitas_Deseja_continuar"),
                 Lang.Label("Caseboard"),
                 MessageBoxBotao.Confirmacao,
                 MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    return;
                
                var ativacaoWindow = new Ativacao();
                bool? result = ativacaoWindow.ShowDialog();
                // The activation fields are refreshed only when Ativacao closes with true;
                // cancelling leaves this window unchanged.
                if (result != true)
                    return;

                // After these two fields, the main window's Loaded handler is run again. The
                // success message comes last, so it is not shown if any earlier step throws.
                tbAtivacaoCaseboard.Text = EnumsTransform.RetornaStringVersaoCaseboard(App.ConfiguracaoCaseboard.VersaoCaseboard.Value);
                tbDataValidadeAtivacao.Text = LicencaBancoDeLicencas.GetStringValidadeAtivacao(App.ConfiguracaoCaseboard.ChaveAtivacaoMaquina);

                ((CellphoneExplorer)Application.Current.MainWindow).ChromelessWindow_Loaded(null, new RoutedEventArgs());

                CbMessageBox.Show(Lang.Message("Chave_alterada_com_sucesso"), MessageBoxImagem.Happy);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

    }

    /// <summary>
    /// Item type for the language combo: Idioma gives the localized text to display and CultureInfo
    /// the matching culture, both derived from Locale on each read.
    /// </summary>
    public class IdiomaCaseboard
    {
        /// <summary>
        /// Local do idioma
        /// </summary>
        public TipoIdioma Locale { get; set; }
        /// <summary>
        /// idioma
        /// </summary>
        public string Idioma => GetString();

        /// <summary>
        /// CultureInfo do idioma
        /// </summary>
        public CultureInfo CultureInfo => GetCultureInfo();

        private CultureInfo GetCultureInfo() => Locale switch
        {
            TipoIdioma.Local => CultureInfo.InstalledUICulture,
            TipoIdioma.Brasil => CultureInfo.GetCultureInfo("pt-BR"),
            TipoIdioma.Ingles => CultureInfo.GetCultureInfo("en-US"),
            TipoIdioma.Espanhol => CultureInfo.GetCultureInfo("es-ES"),
            _ => CultureInfo.InvariantCulture,
        };

        /// <summary>
        /// Maps the integer kept in the configuration to a culture using the literal values 0 to 3,
        /// in the same order of cultures as the instance switch above. Any other value, such as 7,
        /// falls back to InvariantCulture.
        /// </summary>
        internal static CultureInfo GetCultureInfo(int idioma) => idioma switch
        {
            0 => CultureInfo.InstalledUICulture,
            1 => CultureInfo.GetCultureInfo("pt-BR"),
            2 => CultureInfo.GetCultureInfo("en-US"),
            3 => CultureInfo.GetCultureInfo("es-ES"),
            _ => CultureInfo.InvariantCulture,
        };

        /// <summary>
        /// An unlisted TipoIdioma gets an empty label instead of an exception.
        /// </summary>
        private string GetString() => Locale switch
        {
            TipoIdioma.Local => Lang.Label("Usar_idioma_do_Windows"),
            TipoIdioma.Brasil => Lang.Label("Brasil"),
            TipoIdioma.Ingles => Lang.Label("Ingles"),
            TipoIdioma.Espanhol => Lang.Label("Espanhol"),
            _ => "",
        };
    }
}
