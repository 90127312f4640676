/*
 * Value kinds: base access, most active user, most frequent action and most used tool.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum TipoValor
    {
        AcessoBase,
        UsuarioMaisAtivo,
        AcaoMaisRealizada,
        FerramentaMaisUsada,
    }
}
