/*
 * Modal search dialog: when the user enters non-blank text, it is stored in PalavraBuscada and the
 * window closes with DialogResult true, while cancelling closes with false. The Enter key, a click
 * on the search button and a touch entering that button all call BuscarPelaPalavraChave. Setting
 * DialogResult only works when the window was opened with ShowDialog; otherwise WPF throws, and
 * each handler's catch shows the message.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para BuscarTexto_EA.xaml
    /// </summary>
    public partial class BuscarTexto_EA : ChromelessWindow
    {
        public List<ArquivoEvidencia> ArquivosDoAmbiente { get; }
        public Dictionary<string, string> IndexDeArquivos { get; set; } = new Dictionary<string, string>();

        public string PalavraBuscada { get; set; }

        /// <summary>
        /// The dictionary passed in replaces the empty one created by the property initializer.
        /// </summary>
        public BuscarTexto_EA(List<ArquivoEvidencia> arquivosDoAmbiente, Dictionary<string, string> arquivosIndexados)
        {
            InitializeComponent();
            ArquivosDoAmbiente = arquivosDoAmbiente;
            IndexDeArquivos = arquivosIndexados;
        }

        public void BuscarPelaPalavraChave()
        {
            // Whitespace-only text such as "   " returns without closing and leaves PalavraBuscada
            // unchanged.
            if (StringExtensions.IsNullOrWhiteSpace(tbPesquisaTextoIndexado.Text)) { return; }
            PalavraBuscada = tbPesquisaTextoIndexado.Text;
            DialogResult = true;
            Close();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }        

        private void txtPesquisa_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Blank text disables the button and returns before the Enter check, so pressing
                // Enter in an empty box does nothing.
                if (StringExtensions.IsNullOrWhiteSpace(tbPesquisaTextoIndexado.Text))
                {
                    btnBuscar.IsEnabled = false;
                    return;
                }

                if (e.Key == Key.Enter)
                {
                    BuscarPelaPalavraChave();
                }

                // Reached for any other key on non-blank text, so typing re-enables the button.
                btnBuscar.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"),
                        MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnBuscar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BuscarPelaPalavraChave();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"),
                        MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The search runs as soon as a touch enters the button, not when it is released.
        /// </summary>
        private void btnBuscar_TouchEnter(object sender, TouchEventArgs e)
        {
            try
            {
                BuscarPelaPalavraChave();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"),
                        MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"),
                        MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
