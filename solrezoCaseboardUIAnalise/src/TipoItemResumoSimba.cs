namespace _solrezo.Caseboard.UI.Analise
{
    //OBS.: Não shibar nem trocar a ordem dos itens em um Enum que está no banco
    //Os itens estão sendo utilizado para definir a prioridade na escolha dos itens para montar o resumo retorno da procedure
    public enum TipoItemResumoSimba
    {
        /// <summary>
        /// The index sets priority: Bancos 0, Contas 1, Pessoas 2, Investigados 3.
        /// </summary>
        Bancos,
        Contas,
        Pessoas,
        Investigados,
        NaoSelecionado
    }
}
