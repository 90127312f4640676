/*
 * Shows which tools the offline license enables and a text describing the installed edition. On
 * load it reads FerramentasDisponiveis, a string with one character per Ferramenta value. It adds
 * a FerramentaCaseboard item for each position not holding '0' and then sets the description.
 * Clicking the hyperlink text block opens its own text through the shell, and the button closes
 * the window.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// Interaction logic for CbAvisoVersao.xaml
    /// </summary>
    public partial class CbAvisoVersao : ChromelessWindow
    {
        public CbAvisoVersao()
        {
            InitializeComponent();
        }

        private void Button_click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared first so that no items from an earlier load or from the markup remain.
                this.lbItens.Items.Clear();
                // The license must be a LicencaDinamica; otherwise the cast or the property read
                // throws, and the catch shows the message, leaving the list empty and the
                // description unset.
                string ferramentas = ((LicencaDinamica)App.ConfiguracaoCaseboard.LicencaOffline).FerramentasDisponiveis;
                // Position i is read as the enum value (Ferramenta)i, so the string order must
                // follow the enum. For example, '1' at position 2 lists the tool with value 2,
                // provided 2 is neither ToolsContainer nor above Relatorio.
                for (int i = 0; i < ferramentas.Length; i++)
                {
                    // ToolsContainer is always skipped, and positions after Relatorio (the last tool)
                    // end the scan, whatever the string still holds.
                    if (i == (int)Ferramenta.ToolsContainer)
                        continue;
                    else if (i > (int)Ferramenta.Relatorio)
                        break;
                    else if (ferramentas[i] != '0')
                    {
                        this.lbItens.Items.Add(new UI.FerramentaCaseboard()
                        {
                            Ferramenta = (Ferramenta)i,
                        });
                    }
                }

                // Set only after the scan, so an exception there leaves the description unchanged.
                this.tbVersaoCaseboard.Text = GetDescricaoDaVersaoCasboardInstalada();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void tbHyperlnk_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The block's own text is the target, and UseShellExecute lets the shell open it
                // with its default handler, such as a browser for a web address.
                Process.Start(new ProcessStartInfo(tbHyperlnk.Text) { UseShellExecute = true });

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private string GetDescricaoDaVersaoCasboardInstalada()
        {
            // Every edition other than Educacional, not only Lite, gets the Lite description.
            return ((App.ConfiguracaoCaseboard.VersaoCaseboard == VersaoCaseboard.Educacional) ?
                Lang.Label("A_versao_da_licenca_atualmente_em_uso_nesta_maquina_Educacional_permite_o_uso_de_algumas_ferramentas_de_analise_de_dados_consultas_e_persistencia_em_base_de_inteligencia_local_e_o_uso_de_um_modelo_de_dados_personalizavel_nao_sendo_possivel_a_administracao_do_servidor_de_licencas_e_usuarios_Caseboard") :
                Lang.Label("A_versao_Lite_do_Caseboard_permite_o_uso_de_poucas_ferramentas_de_analise_e_o_uso_de_um_modelo_de_dados_padrao_nao_sendo_possivel_a_consulta_e_persistencia_em_base_de_inteligencia_nem_o_uso_das_demais_ferramentas_administrativas"));
        }

        private void tbHyperlnk_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
        }
    }
}
