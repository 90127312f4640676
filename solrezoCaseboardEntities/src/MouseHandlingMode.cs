/*
 * Mouse modes: plain pointer (Arrow, 0) or panning the view (1).
 */
namespace _solrezo.Caseboard.Entities
{
    public enum MouseHandlingMode : int
    {
        Arrow,
        Panning
    }
}
