/*
 * Decides whether an operation over entities from integrated bases may go ahead, and returns false
 * if the user must not or will not continue. It checks three things in order: at least one
 * connection is selected for the session, the selection includes proxy entities, and every proxy
 * id points to a selected connection. The first two failures show a notice and stop. The third
 * asks the user to confirm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using _solrezo.UTILS;
using _solrezo.Languages;
using Label = _solrezo.Languages.Lang;
using Message = _solrezo.Languages.Lang;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Clipboard = System.Windows.Clipboard;
using DataObject = System.Windows.DataObject;
using Orientation = System.Windows.Controls.Orientation;
using Panel = System.Windows.Controls.Panel;
using UserControl = System.Windows.Controls.UserControl;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados
    {
        /// <summary>
        /// With both lists empty, the second check passes, so the result rests only on the
        /// open-connection count.
        /// </summary>
        private static bool ValidarExplosaoBasesIntegradas(List<EntidadeVisual> entidadesSelecionadas, List<EntidadeVisual> entidadesSelecionadasProxy)
        {
            var existeBaseAberta = App.ConexoesBasesIntegradas.Where(con => con.SelecionadoSessaoCaseboard).Count();
            if (existeBaseAberta == 0)
            {
                // Dispatcher.Invoke runs the dialog synchronously on the UI thread, so callers off
                // that thread block until it closes.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("Nenhuma_conexao_de_base_integrada_esta_aberta_Por_favor_conecte_se_a_alguma_base_e_tente_novamente"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                });
                return false;
            }

            // For example, 3 selected entities and 0 proxy entities gives a notice and false.
            if (entidadesSelecionadas.Count > 0 && entidadesSelecionadasProxy.Count == 0)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("Nenhuma_das_entidades_selecionadas_sao_oriundas_de_alguma_base_integrada"), Lang.Label("Explodir"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                });
                return false;
            }

            // A single unmatched id clears the flag, and later matches never set it back.
            bool todosItensConectados = true;
            foreach (var item in entidadesSelecionadasProxy)
            {
                foreach (var proxy in item.Entidade.GetIdsBasesIntegradas())
                {
                    // Ids of zero or below are skipped, so they never count as disconnected.
                    if (proxy.IdConfiguracaoProxy > 0)
                    {
                        var repassador = App.ConexoesBasesIntegradas.FirstOrDefault(con => con.ID == proxy.IdConfiguracaoProxy && con.SelecionadoSessaoCaseboard);
                        if (repassador == null)
                        {
                            todosItensConectados = false;
                        }
                    }
                }
            }

            if (!todosItensConectados)
            {
                string mensagemAviso = _solrezo.Languages.Lang.Message("Alguns_itens_selecionados_estao_relacionados_a_configuracoes_debases_integradas_que_nao_estao_conectadas");
                mensagemAviso += "\n\n";
                mensagemAviso += _solrezo.Languages.Lang.Message("Deseja_prosseguir_com_a_explosao_e_ignorar_os_itens_cujas_bases_nao_estao_conectadas");

                // The lambda writes into this captured variable, and Invoke waits, so the check
                // below sees the user's answer.
                MessageBoxResult continuarExplosao = MessageBoxResult.Cancel;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    continuarExplosao = CbMessageBox.Show(mensagemAviso, Lang.Label("Explodir"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                });

                // Only Cancel stops the operation; any other result goes ahead.
                if (continuarExplosao == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
