using System;

namespace _solrezo.Caseboard.UI.Analise
{
    //Não shibar nem trocar a ordem dos itens em um Enum que está no banco
    public enum PeriodoRegistrosConsulta
    {
        /// <summary>
        /// Stored values: Ultimos30Dias is 0, Ultimos6Meses is 1. Add new items at the end only.
        /// </summary>
        Ultimos30Dias,
        Ultimos6Meses,
    }
}
