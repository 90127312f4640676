using System;

namespace _solrezo.Caseboard.UI.Analise
{
    //prioridade de acordo com o indice do Enum no banco
    public enum Categoria
    {
        /// <summary>
        /// The stored index runs from Imagem 0 to ArquivosLegiveis 7.
        /// </summary>
        Imagem,
        Video,
        Audio,
        Documento,
        Programa,
        BancoDeDados,
        Outros,
        ArquivosLegiveis
    }
}
