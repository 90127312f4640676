/*
 * Bundles a visual attribute, entity and link with an untyped value object, in one settable record
 * with no logic.
 */
namespace _solrezo.Caseboard.UI.Analise;

#nullable disable
using _solrezo.Caseboard.Entities;

public class DRAlteracaoVisual
{
    public AtributoVisual AtributoVisual { get; set; }

    public EntidadeVisual EntidadeVisual { get; set; }

    public LigacaoVisual LigacaoVisual { get; set; }

    public object ValorObjeto { get; set; }
}
