using System.Windows.Controls;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Shows a JSON text as a tree: one node per property or array item, values as "name: value".
    /// VisualizarResposta loads a web service's reply into it.
    /// </summary>
    public class JsonViewer : TreeView
    {
        public void Load(string json)
        {
            Items.Clear();
            Items.Add(CriarNo("JSON", JToken.Parse(json)));
        }

        private static TreeViewItem CriarNo(string nome, JToken token)
        {
            if (token is JValue valor)
            {
                return new TreeViewItem { Header = nome + ": " + valor.Value };
            }

            var item = new TreeViewItem { Header = nome, IsExpanded = true };
            if (token is JObject objeto)
            {
                foreach (var propriedade in objeto.Properties())
                {
                    item.Items.Add(CriarNo(propriedade.Name, propriedade.Value));
                }
            }
            else if (token is JArray lista)
            {
                for (int i = 0; i < lista.Count; i++)
                {
                    item.Items.Add(CriarNo("[" + i + "]", lista[i]));
                }
            }

            return item;
        }
    }
}
