using System;

namespace _solrezo.Caseboard.UI.Analise
{
    //prioridade de acordo com o indice do Enum no banco
    public enum GraficoConsulta
    {
        /// <summary>
        /// Geral is 0 and Servico is 1; these indexes give the priority.
        /// </summary>
        Geral,
        Servico,
    }
}
