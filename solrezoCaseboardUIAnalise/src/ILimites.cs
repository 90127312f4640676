using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// A usercontrol que implementa esta interface representa um visual na interface, baseado em imagens carregadas da base
    /// O visual pode incluir posições de face, normalmente representando detalhes, trechos destacados, de uma ou várias imagens
    /// </summary>
    public interface ILimites
    {
        /// <summary>
        /// Um retângulo, em coordenadas da tela, que indica o espaço ocupado pelo visual na tela
        /// </summary>
        Rect RectImagemExibicao { get; }

        /// <summary>
        /// Um retângulo, em coordenadas da tela, que indica um detalhe em destaque na exibição do visual
        /// </summary>
        Rect RectDestaque { get; }

        /// <summary>
        /// Controla diversso comportamentos do visual baseado no tipo de uso que a exibição
        /// requerer - crop, erase, zoom - etc
        /// </summary>
        EtiquetaVisual EtiquetaVisual { get; set; }

    }
}
