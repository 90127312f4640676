/*
 * Turns a JSON object into a tree of JParChaveValor nodes under a TreeView, recursing through
 * objects and arrays. While walking, it records the attribute name of every leaf value in
 * atributosMapeados, once per name, and pairs each leaf's enclosing object name with that
 * attribute in niveisMapeados, repeats included. tvNivelNome is the shared state that carries the
 * current object name down the recursion. These collections are never cleared here, so repeated
 * loads accumulate.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public class JsonParaTreview
    {
        public ObservableCollection<ChaveValor> niveisMapeados = new();
        public ObservableCollection<String> atributosMapeados = new();
        public String tvNivelNome { get; set; }

        public void LoadJsonToTreeView(TreeView treeView, String json, String tipo)
        {
            // Null or blank input adds nothing; non-blank input that is not a JSON object makes
            // JObject.Parse throw.
            if (String.IsNullOrWhiteSpace(json))
            {
                return;
            }

            var knownColors = JObject.Parse(json);
            AddFirstLevel(knownColors, tipo, treeView.Items);
        }

        void AddFirstLevel(JObject @object, String name, ItemCollection tvDados)
        {
            JParChaveValor node = new() { Nome = name, Tipo = "REST" };
            tvDados.Add(node);
            foreach (var property in @object.Properties())
            {
                AddTokenNodes(property.Value, property.Name, node);
            }
        }

        private void AddObjectNodes(JObject @object, String name, JParChaveValor parent)
        {
            // The name is restored on leaving the object. For {"a":{"b":1},"c":2}, b gets context
            // "a" and c keeps the enclosing context; top-level values outside any object get null.
            String nivelAnterior = tvNivelNome;
            tvNivelNome = name;

            // Objects that sit directly inside an array are typed ItemJArray; all others take
            // their own name as Tipo.
            JParChaveValor node = new() { Nome = name, Tipo = parent.Tipo == "JArray" ? "ItemJArray" : name, Parent = parent };
            parent.TokensFilhos.Add(node);

            foreach (var property in @object.Properties())
            {
                AddTokenNodes(property.Value, property.Name, node);
            }

            tvNivelNome = nivelAnterior;
        }

        private void AddTokenNodes(JToken token, String name, JParChaveValor parent)
        {
            switch (token)
            {
                // A leaf shows as "name: value". Its Parent skips an ItemJArray wrapper, so for
                // {"l":[{"id":1}]} the id leaf is listed under the [0] node but points at the l
                // array node, with Contexto [0].
                case JValue:
                    parent.TokensFilhos.Add(new JParChaveValor
                    {
                        Nome = $"{name}: {((JValue)token).Value}",
                        Tipo = "JValue",
                        Contexto = tvNivelNome,
                        Parent = parent.Tipo == "ItemJArray" ? parent.Parent : parent
                    });

                    ChaveValor niv = new();
                    niv.Chave = tvNivelNome;
                    niv.Valor = name;
                    niveisMapeados.Add(niv);

                    if (!atributosMapeados.Contains(name))
                    {
                        atributosMapeados.Add(name);
                    }

                    break;

                case JArray:
                    AddArrayNodes((JArray)token, name, parent);
                    break;

                case JObject:
                    AddObjectNodes((JObject)token, name, parent);
                    break;
            }
        }

        private void AddArrayNodes(JArray array, String name, JParChaveValor parent)
        {
            JParChaveValor node = new() {  Nome = name, Parent = parent, Tipo = "JArray" };
            parent.TokensFilhos.Add(node);

            // Elements are named by index, so a plain value inside an array is recorded with the
            // attribute name [0], [1] and so on.
            for (Int32 i = 0; i < array.Count; i++)
            {
                AddTokenNodes(array[i], $"[{i}]", node);
            }
        }
    }
}
