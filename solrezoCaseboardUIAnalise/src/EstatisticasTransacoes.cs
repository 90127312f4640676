/*
 * Adds up the transaction totals of a set of analysis items once, in the constructor: the overall,
 * credit and debit amounts, and the identified part of each. Each total is kept as a settable
 * number and exposed as a display string built from its current value. The identified strings also
 * show that part's share of the matching total as a percentage.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public class EstatisticasTransacoes
    {
        /// <summary>
        /// Each sum walks the sequence again, so the input is enumerated six times; an empty
        /// sequence leaves every total at zero.
        /// </summary>
        public EstatisticasTransacoes(IEnumerable<ItemAnaliseSimba> listaItens)
        {
            Total = listaItens.Sum(b => b.ResumoTransacoes.MontanteTotalTransacoes);
            Credito = listaItens.Sum(b => b.ResumoTransacoes.MontanteTotalTransacoesCredito);
            Debito = listaItens.Sum(b => b.ResumoTransacoes.MontanteTotalTransacoesDebito);

            TotalIdentificado = listaItens.Sum(b => b.ResumoTransacoes.MontanteTotalTransacoesIdentificado);
            CreditoIdentificado = listaItens.Sum(b => b.ResumoTransacoes.MontanteTotalTransacoesCreditoIdentificado);
            DebitoIdentificado = listaItens.Sum(b => b.ResumoTransacoes.MontanteTotalTransacoesDebitoIdentificado);
        }

        public double Total { get; set; }
        public string TotalFormatado { get => StringHelper.FormatarTextoMonetario(Total); }

        public double TotalIdentificado { get; set; }
        /// <summary>
        /// For example, 250 identified out of a total of 1000 gives a percentage of 25, printed
        /// with two decimals after the monetary text.
        /// </summary>
        public string TotalIdentificadoFormatado { get => $"{StringHelper.FormatarTextoMonetario(TotalIdentificado)} ({Percentual(TotalIdentificado, Total):N2}%)"; }

        public double Credito { get; set; }
        public string CreditoFormatado { get => StringHelper.FormatarTextoMonetario(Credito); }
        public string CreditoIdentificadoFormatado { get => $"{StringHelper.FormatarTextoMonetario(CreditoIdentificado)} ({Percentual(CreditoIdentificado, Credito):N2}%)"; }
        public double CreditoIdentificado { get; set; }

        public double Debito { get; set; }
        public string DebitoFormatado { get => StringHelper.FormatarTextoMonetario(Debito); }
        public double DebitoIdentificado { get; set; }
        public string DebitoIdentificadoFormatado { get => $"{StringHelper.FormatarTextoMonetario(DebitoIdentificado)} ({Percentual(DebitoIdentificado, Debito):N2}%)"; }

        /// <summary>
        /// Returns parte as a percentage of total; a zero total yields 0 instead of dividing by
        /// zero, so a kind with no transactions shows 0%.
        /// </summary>
        private static double Percentual(double parte, double total)
        {
            return total == 0 ? 0 : parte / total * 100;
        }
    }
}
