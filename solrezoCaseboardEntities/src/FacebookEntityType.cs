namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Unknown is value 3, not 0, so an uninitialised field reads as UserProfile.
    /// </summary>
    public enum FacebookEntityType : int
    {
        UserProfile,
        Group,
        Event,
        Unknown,
        FacebookPage
    }
}
