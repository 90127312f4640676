namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Coolign function for FR layout
    /// </summary>
    public enum FRCoolingFunction
    {
        /// <summary>
        /// Linear cooling function.
        /// </summary>
        Linear,

        /// <summary>
        /// Exponenctial cooling function.
        /// </summary>
        Exponential
    }
}
