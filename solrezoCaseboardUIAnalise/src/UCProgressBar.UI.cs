namespace _solrezo.Caseboard.UI
{
    /// <summary>The progress bar (Analise.UCProgressBar) as the views that map the namespace _solrezo.Caseboard.UI name it.</summary>
    public class UCProgressBar : Analise.UCProgressBar
    {
    }
}
