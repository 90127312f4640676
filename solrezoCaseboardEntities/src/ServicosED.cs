using System;
using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Implicit values; Assertiva = 0, and these do not line up with the ProvedorItemPadrao
    /// numbers.
    /// </summary>
    [Serializable]
    public enum ServicosED : int
    {
        Assertiva,
        Credilink,
        Diretrix,
        DMDataminer,
        Natt,
        OAB,
        UnitFour,
        PGMais,
        Escavador,
        PH3A,
        Pipl,
        // Appended: the providers EnriquecimentoDeDados lists, and the provider of the OAB analysis default items.
        BigDataCorp,
        DocFlex,
        ECONECTA_PF,
        ECONECTA_PJ,
        ConsultaProcesso,
        IPEMED,
        ReceitaWS,
        ReceitaCD,
        MonitorMercantil,
        DataValid,
        INFOCARD,
        Analise,
        // Appended: the services of the enrichment explode's credentials (ExplodirHelper, ItensRelacionados.EnriquecimentoDeDados).
        ConsultaPlenaHubPessoaFisica,
        ConsultaPlenaHubPessoaJuridica,
        ReceitaFederalAutonomaConsultarCnpj,
        ReceitaFederalConsultarCnpj,
        ReceitaFederalConsultarDependentes,
        ConsultaEmLote,
        ConsultaEmLoteNovo,
        ConsultaEmLoteCadastral,
        ConsultaEmLoteObito,
        ConsultaEmLoteBasico,
        ConsultaEmLoteAvancado,
        ConsultaEmLoteProcessos,
        ConsultaEmLoteVeiculo,
        ConsultaEmLoteLocalizacao
    }
}
