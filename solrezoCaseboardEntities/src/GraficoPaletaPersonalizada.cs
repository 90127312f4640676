/*
 * A named colour palette held as colour texts, with a default flag.
 */
namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class GraficoPaletaPersonalizada
    {
        public string Nome { get; set; }
        public bool Default { get; set; }
        public List<string> Cores { get; set; } = new List<string>();
    }
}
