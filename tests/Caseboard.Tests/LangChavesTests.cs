using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>The keys the program's code hands Lang as literals stand in the resources (Labels, Messages, Icons).</summary>
    public class LangChavesTests
    {
        /// <summary>The repository's root, above the test's build folder.</summary>
        public static string Raiz()
        {
            var pasta = new DirectoryInfo(System.AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(pasta.FullName, "Caseboard.sln")))
                pasta = pasta.Parent;
            return pasta.FullName;
        }

        [Fact]
        public void EveryLiteralKeyTheCodeLooksUpHasAnEntry()
        {
            string raiz = Raiz();
            var recursos = new[] { "Labels", "Messages", "Icons" }.ToDictionary(r => r, r =>
                XDocument.Load(Path.Combine(raiz, "solrezoLanguages", "src", r + ".resx")).Root.Elements("data").Select(d => (string)d.Attribute("name")).ToHashSet());
            // C#: Lang.Label("key"…), Lang.Message("key"…), Lang.Icons("key"); XAML: {custom:Label Label=key}, {custom:BindingLang key}.
            // An empty literal names no key and is not counted.
            var cs = new Regex(@"Lang\.(Label|Message|Icons)\s*\(\s*""((?:[^""\\]|\\.)+)""");
            var xaml = new Regex(@"\{custom:(?:Label Label=|BindingLang )([^}\s]+)\}");
            var faltando = Directory.EnumerateDirectories(raiz)
                .Where(d => Regex.IsMatch(Path.GetFileName(d), @"^solrezo"))
                .SelectMany(d => Directory.EnumerateFiles(d, "*.*", SearchOption.AllDirectories))
                .Where(f => !Regex.IsMatch(f, @"[\\/](obj|bin)[\\/]"))
                .SelectMany(f => f.EndsWith(".cs")
                    ? cs.Matches(File.ReadAllText(f)).Select(m => (Recurso: m.Groups[1].Value == "Icons" ? "Icons" : m.Groups[1].Value + "s", Chave: m.Groups[2].Value, Arquivo: f))
                    : f.EndsWith(".xaml")
                        ? xaml.Matches(File.ReadAllText(f)).Select(m => (Recurso: "Labels", Chave: m.Groups[1].Value, Arquivo: f))
                        : Enumerable.Empty<(string Recurso, string Chave, string Arquivo)>())
                .Where(c => !recursos[c.Recurso].Contains(c.Chave))
                .Select(c => $"{c.Recurso}:{c.Chave} ({Path.GetFileName(c.Arquivo)})")
                .Distinct();

            Assert.Empty(faltando);
        }
    }
}
