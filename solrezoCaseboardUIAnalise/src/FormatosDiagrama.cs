using System;

namespace _solrezo.Caseboard.UI.Analise
{
    //Não shibar nem trocar a ordem dos itens em um Enum que está nas propriedades do usuário
    internal enum FormatosDiagrama
    {
        /// <summary>
        /// Implicit values run from 0 to 19, with AgrupamentoTemporal as 19. New formats go after
        /// it to keep saved settings valid.
        /// </summary>
        Leque,
        LequeDelimitado,
        LequeCompacto,
        Circular,
        CircularPorGrupos,
        CircularCheio,
        CircularCheioPorGrupos,
        CircularHierarquico,
        Arvore,
        Hierarquia,
        Indentado,
        MapaMental,
        Bloco,
        BlocoHorizontal,
        BlocoVertical,
        Vertical,
        VerticalPorGrupos,
        Horizontal,
        HorizontalPorDataHora,
        AgrupamentoTemporal,
    }
}
