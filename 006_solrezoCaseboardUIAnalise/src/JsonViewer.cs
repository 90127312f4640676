using System.Linq;
using System.Windows.Controls;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>A web-service answer in JSON shown as a tree of its properties and values (VisualizarResposta).</summary>
    public class JsonViewer : UserControl
    {
        private readonly TreeView _arvore = new TreeView();

        public JsonViewer()
        {
            Content = _arvore;
        }

        public void Load(string json)
        {
            _arvore.Items.Clear();
            _arvore.Items.Add(Item("JSON", JToken.Parse(json)));
        }

        private static TreeViewItem Item(string nome, JToken token)
        {
            if (token is JValue valor)
                return new TreeViewItem { Header = nome + ": " + valor };
            var item = new TreeViewItem { Header = nome, IsExpanded = true };
            var filhos = token is JObject objeto
                ? objeto.Properties().Select(p => Item(p.Name, p.Value))
                : token.Children().Select((filho, i) => Item("[" + i + "]", filho));
            foreach (var filho in filhos)
                item.Items.Add(filho);
            return item;
        }
    }

    /// <summary>A web-service answer in XML shown as a tree of its elements, attributes and texts (VisualizarResposta).</summary>
    public class XMLViewer : UserControl
    {
        private readonly TreeView _arvore = new TreeView();
        private XmlDocument _xmlDocument;

        public XMLViewer()
        {
            Content = _arvore;
        }

        public XmlDocument xmlDocument
        {
            get => _xmlDocument;
            set
            {
                _xmlDocument = value;
                _arvore.Items.Clear();
                if (value?.DocumentElement != null)
                    _arvore.Items.Add(Item(value.DocumentElement));
            }
        }

        private static TreeViewItem Item(XmlNode no)
        {
            if (no is XmlText || no is XmlCDataSection)
                return new TreeViewItem { Header = no.Value };
            var item = new TreeViewItem { Header = no.Name, IsExpanded = true };
            if (no.Attributes != null)
                foreach (XmlAttribute atributo in no.Attributes)
                    item.Items.Add(new TreeViewItem { Header = "@" + atributo.Name + ": " + atributo.Value });
            foreach (XmlNode filho in no.ChildNodes)
                item.Items.Add(Item(filho));
            return item;
        }
    }
}
