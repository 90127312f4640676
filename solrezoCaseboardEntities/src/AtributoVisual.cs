/*
 * Enumerates the visual attributes that can be set on a board element, grouped by element kind:
 * icon entities, geometric shapes, theme lines, event boxes, links and label text. Values are
 * implicit and follow declaration order, so inserting a member anywhere but the end renumbers
 * every later one.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum AtributoVisual : int
    {
        /// <summary>
        /// Icon entity attributes, from type through highlight removal.
        /// </summary>
        TipoEntidade,
        IconeEntidade,
        ImagemExibicaoEntidade,
        TamanhoIconeEntidade,
        EstiloIconeEntidade,
        MostrarEtiquetaEntidade,
        CorIconeEntidade,
        CorContornoIconeEntidade,
        DestacarEntidade,
        EstiloDestaqueEntidade,
        CorDestaqueEntidade,
        RemoverDestaqueEntidade,
        FormaGeometrica,
        EspessuraContornoFormaGeometrica,
        CorContornoFormaGeometrica,
        CorFundoFormaGeometrica,
        /// <summary>
        /// Theme line attributes, including its reach (AbrangenciaLinhaDeTema).
        /// </summary>
        FormaTerminalEsquerdoLinhaDeTema,
        FormaTerminalDireitoLinhaDeTema,
        EstiloLinhaDeTema,
        CorLinhaDeTema,
        EspessuraLinhaDeTema,
        AbrangenciaLinhaDeTema,
        EstiloLinhaCaixaDeEvento,
        CorLinhaCaixaDeEvento,
        CorFundoCaixaDeEvento,
        EspessuraLinhaCaixaDeEvento,
        EstiloLinhaLigacao,
        DirecaoLigacao,
        EspessuraLigacao,
        CorLigacao,
        CorContornoSetaLigacao,
        CorFundoSetaLigacao,
        MostrarEtiquetaLigacao,
        DistanciaEntidadesLigacao,
        DistanciaEntreLigacoesLigacao,
        /// <summary>
        /// Label font and alignment attributes close the list.
        /// </summary>
        NomeFonteTextoEtiqueta,
        TamanhoFonteTextoEtiqueta,
        CorFonteTextoEtiqueta,
        NegritoTextoEtiqueta,
        ItalicoTextoEtiqueta,
        SublinhadoTextoEtiqueta,
        TachadoTextoEtiqueta,
        AlinhamentoEsquedaTextoEtiqueta,
        AlinhamentoCentroTextoEtiqueta,
        AlinhamentoDireitaTextoEtiqueta
    }
}
