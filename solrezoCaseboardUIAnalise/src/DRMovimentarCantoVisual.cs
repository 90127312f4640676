/*
 * Records one visual corner with its starting point and a movement offset, as WPF Points.
 */
namespace _solrezo.Caseboard.UI.Analise;

#nullable disable
using System.Windows;

public class DRMovimentarCantoVisual
{
    public CantoVisual CantoVisual { get; set; }

    public Point PosicaoInicial { get; set; }

    public Point DeltaMovimentacao { get; set; }
}
