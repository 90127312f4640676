using System.Windows.Controls;
using System.Xml;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Shows an XML document as a tree: one node per element, its attributes as "@name: value" and
    /// its text as leaves. VisualizarResposta sets the reply of the XML web services on it.
    /// </summary>
    public class XMLViewer : TreeView
    {
        private XmlDocument documento;

        public XmlDocument xmlDocument
        {
            get { return documento; }
            set
            {
                documento = value;
                Items.Clear();
                if (value?.DocumentElement != null)
                {
                    Items.Add(CriarNo(value.DocumentElement));
                }
            }
        }

        private static TreeViewItem CriarNo(XmlNode no)
        {
            if (!(no is XmlElement elemento))
            {
                return new TreeViewItem { Header = no.Value };
            }

            var item = new TreeViewItem { Header = elemento.Name, IsExpanded = true };
            foreach (XmlAttribute atributo in elemento.Attributes)
            {
                item.Items.Add(new TreeViewItem { Header = "@" + atributo.Name + ": " + atributo.Value });
            }

            foreach (XmlNode filho in elemento.ChildNodes)
            {
                item.Items.Add(CriarNo(filho));
            }

            return item;
        }
    }
}
