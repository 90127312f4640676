/*
 * Enables entries in the tvItensParaEnviar tree according to which kinds of phone data are
 * present. AplicarValidacaoNoItemDeEnvio turns one DadosCelular value into fixed tree positions
 * and passes them to AlternarDisponibilidadeDoItem, which enables either a top-level node or one
 * of its children. For two kinds it also calls AlternarDisponibilidadeDosCalendarios, which
 * enables those children of a node whose labels end with the letter of a selected device. Every
 * position is a hard-coded index, so the code depends on the tree keeping its current order of
 * nodes and children. Nothing here sets IsEnabled to false.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para EnviarDados.xaml
    /// </summary>
    public partial class EnviarDados : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Each case maps one data kind to a parent index and an optional child index in
        /// tvItensParaEnviar. For example, MensagensTelegram maps to child 3 of top-level node 1. A
        /// value with no matching case leaves the tree unchanged.
        /// </summary>
        private void AplicarValidacaoNoItemDeEnvio(DadosCelular dados)
        {
            switch (dados)
            {
                case DadosCelular.ContatosTelefone:
                    AlternarDisponibilidadeDoItem(0, 0);
                    break;
                case DadosCelular.LigacoesTelefone:
                    AlternarDisponibilidadeDoItem(0, 1);
                    break;
                case DadosCelular.SMSNativo:
                    AlternarDisponibilidadeDoItem(0, 3);
                    break;
                case DadosCelular.MensagensMMS:
                    AlternarDisponibilidadeDoItem(0, 2);
                    break;
                case DadosCelular.MensagensNotificacao:
                    AlternarDisponibilidadeDoItem(0, 4);
                    break;
                case DadosCelular.MensagensWhatsApp:
                    AlternarDisponibilidadeDoItem(1, 0);
                    break;
                // WhatsApp and its combined-single variant both enable child 0 of node 1, so
                // either kind makes the same entry available.
                case DadosCelular.MensagensWhatsAppCombinedSingle:
                    AlternarDisponibilidadeDoItem(1, 0);
                    break;
                case DadosCelular.MensagensWhatsAppCombinedGroup:
                    AlternarDisponibilidadeDoItem(1, 1);
                    break;
                case DadosCelular.MensagensTelegram:
                    AlternarDisponibilidadeDoItem(1, 3);
                    break;
                case DadosCelular.MensagensTelegramCombinedSingle:
                    AlternarDisponibilidadeDoItem(1, 4);
                    break;
                case DadosCelular.MensagensTelegramCombinedGroup:
                    AlternarDisponibilidadeDoItem(1, 2);
                    break;
                case DadosCelular.MensagensMessenger:
                    AlternarDisponibilidadeDoItem(1, 6);
                    break;
                case DadosCelular.MensagensMessengerCombinedGroup:
                    AlternarDisponibilidadeDoItem(1, 5);
                    break;
                case DadosCelular.MensagensSKYPEText:
                    AlternarDisponibilidadeDoItem(2, 1);
                    break;
                case DadosCelular.MensagensSignalText:
                    AlternarDisponibilidadeDoItem(3, 0);
                    break;
                case DadosCelular.MensagensSignal:
                    AlternarDisponibilidadeDoItem(3, 1);
                    break;
                case DadosCelular.MensagensSignalCombinedSingle:
                    AlternarDisponibilidadeDoItem(3, 2);
                    break;
                // Voicemail enables top-level node 5 as a whole, then enables only those of its
                // children labelled for a selected device.
                case DadosCelular.Voicemail:
                    AlternarDisponibilidadeDoItem(5);
                    AlternarDisponibilidadeDosCalendarios(5);
                    break;
                case DadosCelular.DataDevice:
                    AlternarDisponibilidadeDoItem(4, 0);
                    break;
                case DadosCelular.DataSIM:
                    AlternarDisponibilidadeDoItem(4, 1);
                    break;
                case DadosCelular.DataUICC:
                    AlternarDisponibilidadeDoItem(6);
                    AlternarDisponibilidadeDosCalendarios(6);
                    break;
                // A single index enables the top-level node itself, and none of its children is
                // touched.
                case DadosCelular.CallLog:
                    AlternarDisponibilidadeDoItem(7);
                    break;
                case DadosCelular.HistoricoDeNavegacao:
                    AlternarDisponibilidadeDoItem(14, 0);
                    break;
                // Combined browsers enable two entries at once: child 0 of node 2 and child 1 of
                // node 14.
                case DadosCelular.NavegadoresCombined:
                    AlternarDisponibilidadeDoItem(2, 0);
                    AlternarDisponibilidadeDoItem(14, 1);
                    break;
                case DadosCelular.NavegadoresWithURLs:
                    AlternarDisponibilidadeDoItem(14, 2);
                    break;
                case DadosCelular.NavegadoresCombinedWithURLs:
                    AlternarDisponibilidadeDoItem(14, 3);
                    break;
                case DadosCelular.RedesWireless:
                    AlternarDisponibilidadeDoItem(9, 0);
                    break;
                case DadosCelular.RedesWiFiCombinedGeo:
                    AlternarDisponibilidadeDoItem(9, 1);
                    break;
                case DadosCelular.RedesWiFiCombinedGeoTime:
                    AlternarDisponibilidadeDoItem(9, 2);
                    break;
                case DadosCelular.RedesWiFiCombinedGeoTemporal:
                    AlternarDisponibilidadeDoItem(9, 3);
                    break;
                case DadosCelular.Wallpapers:
                    AlternarDisponibilidadeDoItem(10, 0);
                    break;
                case DadosCelular.WallpapersWallpaperOnly:
                    AlternarDisponibilidadeDoItem(10, 1);
                    break;
                case DadosCelular.WallpapersBoth:
                    AlternarDisponibilidadeDoItem(10, 3);
                    break;
                case DadosCelular.WallpapersWithDateTime:
                    AlternarDisponibilidadeDoItem(10, 2);
                    break;
                case DadosCelular.WiFi:
                    AlternarDisponibilidadeDoItem(8);
                    break;
                case DadosCelular.WhatsAppCombinedGeo:
                    AlternarDisponibilidadeDoItem(11);
                    break;
                case DadosCelular.WhatsAppCombinedGeoTemporal:
                    AlternarDisponibilidadeDoItem(12);
                    break;
                case DadosCelular.WhatsAppWithDeleted:
                    AlternarDisponibilidadeDoItem(13);
                    break;
            }
        }

        /// <summary>
        /// Enables the children of top-level node indexPai whose label text ends with the Letra of
        /// any device in DispositivosSelecionados. With no selected devices, nothing is enabled. A
        /// child that matches several devices is simply enabled again. The parent node itself is
        /// not changed here.
        /// </summary>
        private void AlternarDisponibilidadeDosCalendarios(int indexPai)
        {
            // OfType skips children that are not TreeViewItem. Each remaining child's Header is
            // expected to be a UCTreeViewItemDadosCheckBox, or the cast below throws.
            foreach (var item in (tvItensParaEnviar.Items[indexPai] as TreeViewItem).Items.OfType<TreeViewItem>())
            {
                var itemAtual = item;

                // Example: with selected devices whose Letra values are A and B, a child whose
                // label ends in B is enabled, and one ending in C keeps its current state.
                foreach (var disp in DispositivosSelecionados)
                    if (((UCTreeViewItemDadosCheckBox)itemAtual.Header).tbItem.Text.EndsWith(disp.Letra))
                        itemAtual.IsEnabled = true;
            }
        }

        /// <summary>
        /// A null indexFilho means the target is the top-level node indexPai; otherwise the target
        /// is child indexFilho of that node. Only IsEnabled = true is ever assigned.
        /// </summary>
        private void AlternarDisponibilidadeDoItem(int indexPai, int? indexFilho = null)
        {
            if (indexFilho == null)
            {
                ((TreeViewItem)tvItensParaEnviar.Items[indexPai]).IsEnabled = true;
                // The early return is needed because indexFilho.Value below would throw
                // InvalidOperationException on a null int?.
                return;
            }

            ((TreeViewItem)((TreeViewItem)tvItensParaEnviar.Items[indexPai]).Items[indexFilho.Value]).IsEnabled = true;
        }
    }
}
