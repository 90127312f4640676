/*
 * Five map item sizes, from Large at 0 down to Tiny at 4.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum MapItemSize
    {
        Large,
        Big,
        Normal,
        Small,
        Tiny
    }
}
