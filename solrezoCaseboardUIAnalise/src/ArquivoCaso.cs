namespace _solrezo.Caseboard.UI.Analise
{
    public enum ArquivoCaso
    {
        Todos,
        Publico,
        Conclusao,
        Tarefa,
        Outros
    }
}
