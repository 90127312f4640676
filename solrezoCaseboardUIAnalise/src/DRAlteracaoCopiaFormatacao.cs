/*
 * Bundles a visual entity, a visual link and a JSON formatting object into one settable record.
 */
namespace _solrezo.Caseboard.UI.Analise;

#nullable disable
using Newtonsoft.Json.Linq;

public class DRAlteracaoCopiaFormatacao
{
    public EntidadeVisual EntidadeVisual { get; set; }

    public LigacaoVisual LigacaoVisual { get; set; }

    public JObject JFormatacao { get; set; }
}
