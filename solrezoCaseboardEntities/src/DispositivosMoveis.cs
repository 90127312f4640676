/*
 * The two mobile platforms: Android is 0, IPhone is 1.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum DispositivosMoveis
    {
        Android,
        IPhone
    }
}
