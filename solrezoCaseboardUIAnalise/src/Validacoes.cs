using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// The phone explorers' tabs: one tab per tree node and device, named after both; a node's tab opens once.
    /// </summary>
    public static class Validacoes
    {
        /// <summary>
        /// True when the tab control has no tab of that name yet (the caller then builds it); otherwise the
        /// existing tab is selected and the answer is false.
        /// </summary>
        public static bool VerificaSeTabItemJaExiste(TabControl tabControl, string nomeTab)
        {
            var existente = tabControl.Items.OfType<TabItem>().FirstOrDefault(t => t.Name == nomeTab);
            if (existente == null)
                return true;
            tabControl.SelectedItem = existente;
            return false;
        }

        /// <summary>
        /// The tab's Name (a valid element name): the device and the node's path in the tree, without counts.
        /// </summary>
        public static string GetNomeTabView(TreeViewItem item, string dispositivo)
        {
            var nome = new StringBuilder();
            for (var no = item; no != null; no = no.Parent as TreeViewItem)
                nome.Insert(0, "_" + TextoDoNo(no));
            nome.Insert(0, "_" + dispositivo);
            return Regex.Replace(nome.ToString(), @"[^\p{L}\p{Nd}_]", "_");
        }

        /// <summary>The tab's header: the node's text, the number of items and the evidence.</summary>
        public static string GetHeaderTabView(TreeViewItem item, int quantidade, string evidencia)
        {
            return $"{TextoDoNo(item)} ({quantidade}) - {evidencia}";
        }

        private static string TextoDoNo(TreeViewItem item)
        {
            var texto = item.Header is UCTreeViewItemEXC uc ? uc.tbTexto.Text : item.Header?.ToString() ?? "";
            return Regex.Replace(texto, @"\s*\(\d+\)\s*$", "");
        }
    }
}
