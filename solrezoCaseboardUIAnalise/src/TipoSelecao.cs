namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// What a selection button of the board's ribbon (UCRibbonButtonDropDown) selects or unselects.
    /// </summary>
    public enum TipoSelecao
    {
        SelecionarTudo,
        SelecionarTudoEsquerda,
        SelecionarInvertido,
        RemoverTudo,
        RemoverTudoEsquerda,
        RemoverTudoDireita,
        SelecionarLigacoes,
        SelecionarLigacoesEntidade,
        Selecionar,
        SelecionarVizinhos,
        SelecionarVizinhosUnico,
        EntidadesTodas,
        LigacoesTodas,
        LigacoesDasEntidades,
        Rede,
        VizinhosEmComum,
        VizinhosEmComumCompleto,
        EntidadesRemoverSelecao,
        LigacoesRemoverSelecao
    }
}
