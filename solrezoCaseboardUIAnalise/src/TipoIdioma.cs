/*
 * Language choices: local setting, Brazil, English or Spanish.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum TipoIdioma
    {
        Local,
        Brasil,
        Ingles,
        Espanhol
    }
}
