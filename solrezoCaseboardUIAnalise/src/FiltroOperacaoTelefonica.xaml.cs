using _solrezo.Languages;
using Entities = _solrezo.Caseboard.Entities;
using MaterialDesignThemes.Wpf;
using Syncfusion.Windows.Shared;
using System;
using System.Windows;
using System.Windows.Controls;
using CbMessageBox = _solrezo.Caseboard.UI.CbMessageBox;
using MessageBoxBotao = _solrezo.Caseboard.UI.MessageBoxBotao;
using MessageBoxImagem = _solrezo.Caseboard.UI.MessageBoxImagem;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class FiltroOperacaoTelefonica : ChromelessWindow
    {
        #region PROPRIEDADES AUXILIARES

        /// <summary>
        /// Propriedade booleana que representa se deve-se enviar Entidades do tipo Pessoa Física para carregar as
        /// operações telefônicas
        /// </summary>
        public bool EnviarPessoaFisica { get; set; }

        /// <summary>
        /// Propriedade booleana que representa se deve-se enviar Entidades do tipo Pessoa Jurídica para carregar as
        /// operações telefônicas
        /// </summary>
        public bool EnviarPessoaJuridica { get; set; }

        /// <summary>
        /// Propriedade booleana que representa se deve-se enviar Entidades do tipo Telefone para carregar as
        /// operações telefônicas
        /// </summary>
        public bool EnviarTelefone { get; set; }

        /// <summary>
        /// Propriedade booleana que representa se deve-se enviar Entidades do tipo Célula para carregar as
        /// operações telefônicas
        /// </summary>
        public bool EnviarERB { get; set; }


        /// <summary>
        /// Propriedade booleana que representa se deve-se enviar Entidades do tipo IMEI para carregar as
        /// operações telefônicas
        /// </summary>
        public bool EnviarIMEI { get; set; }

        /// <summary>
        /// Propriedade booleana que representa se deve-se enviar operações do tipo Ligação Telefônica para carregar as
        /// operações telefônicas
        /// </summary>
        public bool EnviarChamadaTelefonica { get; set; }

        /// <summary>
        /// Propriedade booleana que representa se deve-se enviar operações do tipo Sms para carregar as
        /// operações telefônicas
        /// </summary>
        public bool EnviarSMS { get; set; }

        /// <summary>
        /// Propriedade booleana que representa se deve-se enviar operações do tipo Uso de Célula para carregar as
        /// operações telefônicas
        /// </summary>
        public bool EnviarUsoERB { get; set; }

        /// <summary>
        /// Propriedade booleana que representa se deve-se enviar operações do tipo Uso de IMEI para carregar as
        /// operações telefônicas
        /// </summary>
        public bool EnviarUsoIMEI { get; set; }

        /// <summary>
        /// Propriedade booleana que representa se deve-se enviar operações do tipo Proprietário para carregar as
        /// operações telefônicas
        /// </summary>
        public bool EnviarProprietario { get; set; }

        /// <summary>
        /// Propriedade que representa a data a ser utilizada para filtrar as ligações telefônicas
        /// inicialmente
        /// </summary>
        public string DataInicial { get; set; }

        /// <summary>
        /// Propriedade que representa a data a ser utilizada para filtrar as ligações telefônicas
        /// finalmente
        /// </summary>
        public string DataFinal { get; set; }

        /// <summary>
        /// Propriedade que representa a data a ser utilizada para filtrar os SMS
        /// pelo primeiro registro
        /// </summary>
        public string DataPrimeiroSMS { get; set; }

        /// <summary>
        /// Propriedade que representa a data a ser utilizada para filtrar os SMS
        /// pelo última registro
        /// </summary>
        public string DataUltimoSMS { get; set; }

        public string Duracao { get; set; }

        public string Duracao2 { get; set; }

        public string Conteudo { get; set; }

        public string Operador { get; set; }

        public string OperadorSMS { get; set; }

        #endregion

        #region CONSTRUTORES

        public FiltroOperacaoTelefonica()
        {
            InitializeComponent();
        }

        #endregion

        #region R - REGIAO - EVENTOS

        #region EVENTOS DE INICIALIZAÇÃO

        /// <summary>
        /// Evento disparado ao carregar a janela de filtro de operações telefônicas
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Every record and event type starts checked, which overrides the unchecked defaults
            // in the XAML.
            ckChamadasTelefonicas.IsChecked = true;
            ckPessoaFisica.IsChecked = true;
            ckPessoaJuridica.IsChecked = true;
            ckTelefone.IsChecked = true;
            ckERB.IsChecked = true;
            ckIMEI.IsChecked = true;
            ckSMS.IsChecked = true;
        }

        #endregion

        #region E - EVENTOS DE CLICK

        /// <summary>
        /// Evento disparado ao clicar no botão para cancelar a operação
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, so callers must
            // not read the properties as confirmed.
            Close();
        }

        /// <summary>
        /// Evento disparado ao confirmar a operação
        /// </summary>
        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Caso retorne falso aborta operação do método.
                if (!ValidarSelecaoDeObjetosParaEnvio())
                {
                    // When nothing is checked, the click is ignored without showing a message.
                    return;
                }

                // The flags are copied before the duration check because ValidarFiltroDuracao
                // reads EnviarChamadaTelefonica and EnviarSMS. Moving this block after it would
                // validate against values left from an earlier confirm, or the defaults of false.
                EnviarPessoaFisica = ckPessoaFisica.IsChecked.Value;
                EnviarPessoaJuridica = ckPessoaJuridica.IsChecked.Value;
                EnviarTelefone = ckTelefone.IsChecked.Value;
                EnviarERB = ckERB.IsChecked.Value;
                EnviarIMEI = ckIMEI.IsChecked.Value;
                EnviarChamadaTelefonica = ckChamadasTelefonicas.IsChecked.Value;
                EnviarSMS = ckSMS.IsChecked.Value;

                // Date texts are copied only for the event types that are enabled. A disabled type
                // keeps its previous value, which is null on a new window.
                ValidarFiltroDeData();

                // Caso retorne falso aborta operação do método.
                if (!ValidarFiltroDuracao())
                {
                    return;
                }

                // DialogResult becomes true only after every check passes. Each earlier return
                // leaves the dialog open so the analyst can correct the input.
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                // Any exception is shown to the analyst and the window stays open with
                // DialogResult unset.
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Valida a duração das ligações telefonicas.
        /// </summary>
        private bool ValidarFiltroDuracao()
        {
            // Duracao and Duracao2 are read even when calls are off, so they always reflect the
            // text boxes after a confirm that reaches this point.
            Duracao = tbDuracao.Text;
            Duracao2 = tbDuracao2.Text;
            if (EnviarChamadaTelefonica)
            {
                // The duration operator and the first value must be set together. Either both are
                // empty, meaning no duration filter, or both are filled.
                if (cbDuracao.SelectedItem == null && !String.IsNullOrWhiteSpace(Duracao))
                {
                    CbMessageBox.Show(Lang.Message("Selecione_ao_menos_um_filtro_de_duracao"), Lang.Label("Operacoes_Telefonicas"),
                        MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }

                // A selected operator with a blank or whitespace-only value is rejected.
                if (cbDuracao.SelectedItem != null && String.IsNullOrWhiteSpace(Duracao))
                {
                    CbMessageBox.Show(Lang.Message("Preencha_o_campo_de_duracao_para_continuar"), Lang.Label("Operacoes_Telefonicas"),
                        MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }

                // This compares the item's displayed text with the localized "Entre" label, while
                // the selection handler uses cbiEntre.IsSelected. The second value is required
                // here only when the item's Content matches that label, so changing either text
                // changes this rule.
                if (cbDuracao.SelectedItem != null && (cbDuracao.SelectedItem as ComboBoxItem).Content.ToString() == Lang.Label("Entre") && String.IsNullOrWhiteSpace(Duracao2))
                {
                    CbMessageBox.Show(Lang.Message("Preencha_o_segundo_campo_de_duracao_para_continuar"), Lang.Label("Operacoes_Telefonicas"),
                        MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }

            // The same pairing rule applies to the message-text operator and its text. It is
            // checked only when SMS is selected.
            Conteudo = tbConteudo.Text;
            if (EnviarSMS)
            {
                if (cbConteudo.SelectedItem == null && !String.IsNullOrWhiteSpace(Conteudo))
                {
                    CbMessageBox.Show(Lang.Message("Selecione_ao_menos_um_filtro_de_duracao"), Lang.Label("Operacoes_Telefonicas"),
                        MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }

                if (cbConteudo.SelectedItem != null && String.IsNullOrWhiteSpace(Conteudo))
                {
                    CbMessageBox.Show(Lang.Message("Preencha_o_campo_de_duracao_para_continuar"), Lang.Label("Operacoes_Telefonicas"),
                        MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }


            // The operators are handed on as displayed text, not as an index or item name. They
            // are null when nothing is selected, and whatever reads them must match the same
            // strings.
            Operador = (cbDuracao.SelectedItem as ComboBoxItem)?.Content.ToString();
            OperadorSMS = (cbConteudo.SelectedItem as ComboBoxItem)?.Content.ToString();
            return true;
        }

        private void ValidarFiltroDeData()
        {
            if (EnviarChamadaTelefonica)
            {
                DataInicial = dtinicial.Text;
                DataFinal = dtFinal.Text;
            }

            if (EnviarSMS)
            {
                DataPrimeiroSMS = dtPrimeiroSMS.Text;
                DataUltimoSMS = dtUltimoSMS.Text;
            }
        }

        /// <summary>
        /// Valida se ao menos um filtro de operação telefonica foi escolhido.
        /// </summary>
        private bool ValidarSelecaoDeObjetosParaEnvio()
        {
            // Comparing with true treats an indeterminate (null) check box as unchecked.
            if (ckPessoaFisica.IsChecked == true || ckPessoaJuridica.IsChecked == true || ckTelefone.IsChecked == true || ckERB.IsChecked == true ||
                ckIMEI.IsChecked == true || ckChamadasTelefonicas.IsChecked == true || ckSMS.IsChecked == true)
            {
                return true;
            }

            return false;
        }

        #endregion

        #endregion

        #region A - EVENTOS DE ALTERAÇÃO

        private void cbDuracao_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The second duration box is shown only for "Entre", where the first box becomes
                // the lower bound. For every other operator it collapses again, but its text is
                // kept and still copied to Duracao2.
                if (cbiEntre.IsSelected)
                {
                    tbDuracao2.Visibility = System.Windows.Visibility.Visible;
                    HintAssist.SetHint(tbDuracao, Lang.Label("De"));
                }
                else
                {
                    tbDuracao2.Visibility = System.Windows.Visibility.Collapsed;
                    HintAssist.SetHint(tbDuracao, Lang.Label("Duracao"));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void cbConteudo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion
    }
}
