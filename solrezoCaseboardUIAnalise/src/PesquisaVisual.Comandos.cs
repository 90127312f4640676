/*
 * Declares the static routed commands for the visual search window's toolbar actions and handles
 * the window's Closing event. The handler returns at once when FecharSemPerguntar is set.
 * Otherwise, if the board has unsaved edits, it asks whether to save, keeping the window open on
 * Cancel or when Salvar fails. It then requests cancellation of the background worker if one is
 * running.
 */
using System;
using System.ComponentModel;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using _solrezo.Languages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using System.Timers;
using System.Runtime.CompilerServices;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PesquisaVisual.xaml
    /// </summary>
    public partial class PesquisaVisual : Syncfusion.Windows.Shared.ChromelessWindow
    {
        #region Componentes e Variáveis de classe

        /// <summary>
        /// These are static fields, so one command object per action is shared by every window of
        /// this class.
        /// </summary>
        public static RoutedCommand btnNovaPesquisa = new RoutedCommand();
        public static RoutedCommand btnAbrir = new RoutedCommand();
        public static RoutedCommand btnSalvar = new RoutedCommand();
        public static RoutedCommand btnSalvarComo = new RoutedCommand();
        public static RoutedCommand btnPesquisarComoTabela = new RoutedCommand();
        public static RoutedCommand btnPesquisar = new RoutedCommand();
        public static RoutedCommand btnCancelarPesquisa = new RoutedCommand();
        public static RoutedCommand btnExcluirSelecionados = new RoutedCommand();

        // (Método) Logo que fechar a PesquisaVisual
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (FecharSemPerguntar)
                    return;

                if (Board.Editado)
                {
                    var resposta = CbMessageBox.Show(Lang.Message("Deseja_salvar_as_alteracoes_antes_de_fechar"), Lang.Label("Salvar_alteracoes"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                    // Only Cancel and Yes are handled, so any other answer closes the window
                    // without saving.
                    if (resposta == MessageBoxResult.Cancel)
                        e.Cancel = true;
                    else if (resposta == MessageBoxResult.Yes)
                    {
                        // A false result from Salvar keeps the window open, so the unsaved edits
                        // are not discarded.
                        if (!Salvar())  // Erro ao salvar - cancela
                            e.Cancel = true;
                    }

                    this.Owner = null;
                }

                // CancelAsync only sets a request flag, and the worker stops when its own code
                // checks that flag.
                if (worker.IsBusy)
                    worker.CancelAsync();
            }
            catch (Exception ex)
            {
                // The exception is shown rather than rethrown, so closing goes on unless e.Cancel
                // was already set.
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
