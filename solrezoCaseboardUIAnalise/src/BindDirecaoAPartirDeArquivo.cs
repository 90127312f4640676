using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Guarda os dados para informar a direção da ligação com base no valor armazenado em um campo do arquivo sendo importado.
    /// </summary>
    [System.Serializable]
    public class BindDirecaoAPartirDeArquivo
    {
        public BindDirecaoAPartirDeArquivo() { }

        /// <summary>
        /// Values in this column are compared with the four strings below to pick the link
        /// direction; DirecaoPadrao applies when none match.
        /// </summary>
        public string NomeColuna { get; set; }
        public string ValorSemDirecao { get; set; }
        public string ValorOrigemParaDestino { get; set; }
        public string ValorDestinoParaOrigem { get; set; }
        public string ValorBidirecional { get; set; }
        public DirecaoDaLigacao DirecaoPadrao { get; set; }
    }
}
