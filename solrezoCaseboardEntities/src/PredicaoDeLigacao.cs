/*
 * Link prediction scores between graph nodes: common neighbours, Jaccard, Sørensen, Salton cosine,
 * hub indices, Adamic-Adar and others, numbered 0 to 10.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum PredicaoDeLigacao:int
    {
        VizinhosComuns,
        CoeficienteDeJaccard,
        IndiceDeSorensen,
        SemelhancaDoCossenoDeSalton,
        HubPromovido,
        HubDeprimido,
        LeichtHolmeNerman,
        DependenteDeParametro,
        CoeficienteAdamicAdar,
        AnexoPreferencial,
        AlocacaoDeRecursos
    }
}
