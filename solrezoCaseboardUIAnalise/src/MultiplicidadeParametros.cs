/*
 * Plain settings holder: Prefixo and Sufixo default to empty strings, CasasDecimais to -1 and
 * PontoDeMilhar to true.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public class MultiplicidadeParametros
    {
        public string AtributoSoma { get; set; }
        public string Prefixo { get; set; } = "";
        public string Sufixo { get; set; } = "";
        public int CasasDecimais { get; set; } = -1;
        public bool PontoDeMilhar { get; set; } = true;
    }
}
