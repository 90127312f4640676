/*
 * Same shape as the entity move record, but for a visual link: start point plus offset.
 */
namespace _solrezo.Caseboard.UI.Analise;

#nullable disable
using System.Windows;

public class DRMovimentarLigacaoVisual
{
    public LigacaoVisual LigacaoVisual { get; set; }

    public Point PosicaoInicial { get; set; }

    public Point DeltaMovimentacao { get; set; }
}
