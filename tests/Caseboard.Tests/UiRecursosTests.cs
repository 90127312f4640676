using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// The UI's markup and code read as text: every key that {StaticResource} or FindResource names is defined in some
    /// dictionary, and every pack URI names a file that the UI project ships (a Resource item or a XAML page). The
    /// IconeJanela strings are resource keys that are never loaded, so their lines are left out.
    /// </summary>
    public class UiRecursosTests
    {
        [Fact]
        public void ChavesEUrisDaInterfaceExistem()
        {
            var raiz = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(raiz.FullName, "solrezoCaseboardUIAnalise"))) raiz = raiz.Parent;
            var ui = Path.Combine(raiz.FullName, "solrezoCaseboardUIAnalise");
            string[] Arquivos(string pasta, string padrao) => Directory.GetFiles(pasta, padrao, SearchOption.AllDirectories)
                .Where(f => !Path.GetRelativePath(pasta, f).Split(Path.DirectorySeparatorChar).Any(p => p == "bin" || p == "obj")).ToArray();
            var xamlUi = Arquivos(ui, "*.xaml");
            var fontesUi = xamlUi.Concat(Arquivos(ui, "*.cs")).ToArray();
            var stubs = Path.Combine(raiz.FullName, "stubs");
            string Chaves(string f, string padrao) => string.Join("\n", Regex.Matches(File.ReadAllText(f), padrao).Select(m => m.Groups[1].Value));

            var definidas = xamlUi.Concat(Arquivos(stubs, "*.xaml")).Select(f => Chaves(f, "x:Key=\"([^\"]+)\""))
                .Concat(Arquivos(ui, "*.cs").Concat(Arquivos(stubs, "*.cs")).Select(f => Chaves(f, @"Resources(?:\.Add\(|\[)\s*""([^""]+)""\s*(?:,|\]\s*=[^=])")))
                .SelectMany(c => c.Split('\n')).ToHashSet();
            var faltas = fontesUi.Select(f => Chaves(f, @"(?:\{StaticResource\s+(?:ResourceKey=)?|FindResource\(\s*"")([\w.]+)"))
                .SelectMany(c => c.Split('\n')).Where(k => k != "" && !definidas.Contains(k)).Distinct().OrderBy(k => k).ToList();

            var projeto = XDocument.Load(Path.Combine(ui, "solrezoCaseboardUIAnalise.csproj"));
            var assembly = projeto.Descendants("AssemblyName").Single().Value;
            string Normal(string p) => p.Replace('\\', '/').ToLowerInvariant();
            var links = projeto.Descendants().Where(e => e.Attribute("Link") != null)
                .ToDictionary(e => Normal((string)e.Attribute("Include") ?? (string)e.Attribute("Update")), e => Normal((string)e.Attribute("Link")));
            var enviados = projeto.Descendants("Resource").Select(r => (string)r.Attribute("Include"))
                .Concat(xamlUi.Select(f => Path.GetRelativePath(ui, f))).Select(Normal).Select(p => links.GetValueOrDefault(p, p)).ToHashSet();
            var uri = new Regex(@"pack://application:,,,/(?:(?<a>[\w.]+);component/)?(?<p>[^""'\s]+)|(?<="")/(?<a>[\w.]+);component/(?<p>[^""'\s]+)", RegexOptions.IgnoreCase);
            faltas.AddRange(fontesUi.SelectMany(f => File.ReadLines(f).Where(l => !l.Contains("IconeJanela")).SelectMany(l => uri.Matches(l)))
                .Where(m => (m.Groups["a"].Success && m.Groups["a"].Value != assembly) || !enviados.Contains(Normal(m.Groups["p"].Value)))
                .Select(m => m.Value).Distinct().OrderBy(u => u));

            Assert.True(faltas.Count == 0, "Not defined or not shipped:\n" + string.Join("\n", faltas));
        }
    }
}
