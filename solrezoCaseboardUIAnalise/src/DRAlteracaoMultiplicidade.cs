/*
 * Bundles a visual link with a multiplicity value and its parameters in one settable record with
 * no logic.
 */
namespace _solrezo.Caseboard.UI.Analise;

#nullable disable
using _solrezo.Caseboard.Entities;

public class DRAlteracaoMultiplicidade
{
    public LigacaoVisual LigacaoVisual { get; set; }

    public Multiplicidade Multiplicidade { get; set; }

    public MultiplicidadeParametros MultiplicidadeParametros { get; set; }
}
