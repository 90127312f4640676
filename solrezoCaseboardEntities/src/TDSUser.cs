namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A Telegram user as stored in the data blob of cache4.db's users table.
/// </summary>
public class TDSUser
{
}
