/*
 * Reads BibliotecaSemantica.json from the Json\BibliotecaSemantica folder under the application
 * base directory as UTF-8, parses it, and stores the deserialized result in the shared
 * App.BibliotecaSemantica.
 */
using System.IO;
using System.Text;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise;

public static class BibliotecaSemanticaHelper
{
    /// <summary>
    /// Método que carrega modelo semantico
    /// </summary>
    public static void CarregarModeloSemantico()
    {
        var json = File.ReadAllText($"{AppDomain.CurrentDomain.BaseDirectory}\\Json\\BibliotecaSemantica\\BibliotecaSemantica.json", Encoding.UTF8);
        App.BibliotecaSemantica = Serializador.DesserializarTipoSemantico(JObject.Parse(json));
    }
}
