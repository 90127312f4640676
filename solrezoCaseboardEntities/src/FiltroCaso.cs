namespace _solrezo.Caseboard.Entities
{
    public enum FiltroCaso
    {
        Todos,
        Atuais,
        Atrasados,
        Pausados,
        Cancelados,
        EmFinalizacao,
        Finalizados
    }
}
