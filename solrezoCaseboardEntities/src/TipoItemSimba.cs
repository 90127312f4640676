using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoItemSimba
    {
        //inicialmente usados para importador de Excel de TED/TEC
        Alvo,     //PF, PJ
        /// <summary>
        /// Implicit values follow order after Alvo = 0.
        /// </summary>
        Banco,
        Agencia,
        Conta,
        TipoDeConta      //Corrente, Poupanca, Investimento, Outros
    }
}
