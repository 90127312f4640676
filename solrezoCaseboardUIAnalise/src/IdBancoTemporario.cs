namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// What IdBanco marks on an entity or link drawn on a visual query's board: Saida (shown in the result, the
    /// default on drop) or Base (only a condition of the query), as PesquisaVisualPontuada writes 1 and 0.
    /// </summary>
    public enum IdBancoTemporario
    {
        Base = 0,
        Saida = 1
    }
}
