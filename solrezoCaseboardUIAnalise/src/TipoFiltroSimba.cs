using System;

namespace _solrezo.Caseboard.UI.Analise
{
    //Não shibar nem trocar a ordem dos itens em um Enum que está no banco
    public enum TipoFiltroSimba
    {
        /// <summary>
        /// Nenhum is 0 and the default; PadroesNasTransacoes is 7.
        /// </summary>
        Nenhum,
        ContasPorBanco,
        InvestigadosPorBanco,
        TransacoesPorBanco,
        TransacoesPorInvestigado,
        TransacoesEntreInvestigados,
        TransacoesEntreEnvolvidos,
        PadroesNasTransacoes
    }
}
