/*
 * Holds settings for filtering transactions, with period, nature and value criteria each paired
 * with its own boolean switch, plus type, account and origin/destination settings, and no logic of
 * its own.
 */
using _solrezo.UTILS;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class FiltroTransacoesSimba
    {
        public bool SelecionarPeriodo { get; set; }
        public OperadorPesquisa OperadorPeriodo { get; set; }
        /// <summary>
        /// Nothing ties Periodo1 to Periodo2 or to the operator, so any pair can be stored.
        /// </summary>
        public DateTime Periodo1 { get; set; }
        public DateTime Periodo2 { get; set; }
        public bool SelecionarNatureza { get; set; }
        public FiltroNaturezaTransacao FiltroNaturezaTransacao { get; set; }
        public bool SelecionarValores { get; set; }
        public OperadorPesquisa OperadorValores { get; set; }
        public double Valor1 { get; set; }
        public double Valor2 { get; set; }
        /// <summary>
        /// TiposTransacao starts out null, as do Contas and FiltroNaturezaTransacao, because the
        /// constructor sets nothing.
        /// </summary>
        public IEnumerable<string> TiposTransacao { get; set; }
        public IEnumerable<long> Contas { get; set; }
        public bool SomenteOrigemDestino { get; set; }

        public FiltroTransacoesSimba()
        {
        }
    }
}
