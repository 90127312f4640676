using System;

namespace _solrezo.Caseboard.UI.Analise
{
    //prioridade de acordo com o indice do Enum no banco
    public enum FuncaoFaces
    {
        /// <summary>
        /// Nenhum is 0, so it is also the default value.
        /// </summary>
        Nenhum,
        Pesquisar,
        Cluster,
        AnaliseDeVinculos
    }
}
