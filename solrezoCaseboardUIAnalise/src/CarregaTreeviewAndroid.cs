/*
 * Builds the tree node for an Android device's analysed data, with a localized header and icon,
 * and fills it from either file-system data or a report.
 */
#region Using Directives

using System.IO;
using System.Resources;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Microsoft.WindowsAPICodePack.Dialogs;
using TreeViewItem = System.Windows.Controls.TreeViewItem;
using UserControl = System.Windows.Controls.UserControl;
using MessageBox = System.Windows.MessageBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Clipboard = System.Windows.Clipboard;
using Page = System.Windows.Controls.Page;
using File = System.IO.File;
using Binding = System.Windows.Data.Binding;

#endregion

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class CarregaTreeviewAndroid
    {
        public static TreeViewItem CarregaMenusDadosAnalisados(EventoRequesicao eventoRequest, Dispositivo dispositivo)
        {
            var treeViewItemDadosAnalisados = new TreeViewItem();
            // The header is a custom control built from the localized label for the
            // "Dados_Analisados" key and an icon key, not plain text.
            treeViewItemDadosAnalisados.Header = new UCTreeViewItemEXC(Lang.Label("Dados_Analisados"), "Ico_DadosAnalisados");
            // The device's UsarRelatorio flag picks the data source, and only one of the two
            // loaders fills the node.
            if (!dispositivo.UsarRelatorio)
            {
                CarregarDadosFileSystem(eventoRequest, dispositivo, treeViewItemDadosAnalisados);
            }
            else
            {
                CarregarDadosRelatorio(eventoRequest, dispositivo, treeViewItemDadosAnalisados);
            }

            // The node is returned even when the loader adds no children.
            return treeViewItemDadosAnalisados;
        }
    }
}
