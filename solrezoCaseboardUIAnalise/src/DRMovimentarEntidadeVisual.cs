/*
 * Records one visual entity with its starting point and a movement offset, as WPF Points.
 */
namespace _solrezo.Caseboard.UI.Analise;

#nullable disable
using System.Windows;

public class DRMovimentarEntidadeVisual
{
    public EntidadeVisual EntidadeVisual { get; set; }

    public Point PosicaoInicial { get; set; }

    public Point DeltaMovimentacao { get; set; }
}
