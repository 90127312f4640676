/*
 * Row model pairing a Ligacao with an involved Entidade; its computed properties read through
 * both, so reading them while either is null throws.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemEnvolvido
    {
        public Ligacao Ligacao { get; set; }
        public Entidade EntidadeEnvolvido { get; set; }
        public string NomeLigacao => Ligacao.LigacaoModelo.NomeExibicao;
        public string EtiquetaLigacao => Ligacao.Etiqueta;
        public string Nome { get; set; }
        public string EtiquetaEnvolvido => EntidadeEnvolvido.Etiqueta;
    }
}
