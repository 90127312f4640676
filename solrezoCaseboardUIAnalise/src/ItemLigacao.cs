/*
 * Grid row for one Ligacao; its computed columns read through Ligacao, so it must be set first.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemLigacao
    {
        public Ligacao Ligacao { get; set; }
        public string Entidade { get; set; }
        public string NomeLigacao => Ligacao.LigacaoModelo.NomeExibicao;
        public string EtiquetaLigacao => Ligacao.Etiqueta;
    }
}
