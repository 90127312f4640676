/*
 * Search thread states: ready, running, cancelled and stopped.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum SearchThreadState
    {
        ready,
        running,
        cancelled,
        stopped
    }
}
