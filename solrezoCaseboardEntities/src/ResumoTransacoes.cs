/*
 * Adds transaction amounts from a DataTable to running totals and shows each total as a currency
 * string. CalcularValoresDeTransacoes reads the NATUREZA, VALOR, counterpart account, agency and
 * bank, CPF_CNPJ and NOME columns of each row and adds to the amount properties. The count
 * properties and the Transacoes list are left as they are. Each formatted property rebuilds its
 * text from its amount on every read, using the current culture.
 */
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    public class ResumoTransacoes
    {
        /// <summary>
        /// Starts as an empty list, so readers can enumerate it without a null check unless a
        /// caller assigns null.
        /// </summary>
        public List<TransacaoSimba> Transacoes { get; set; } = new List<TransacaoSimba>();

        public int ContagemTotalTransacoes { get; set; }
        public double MontanteTotalTransacoes { get; set; }
        /// <summary>
        /// Rebuilt on every read: "C2" gives the current culture's currency symbol and two
        /// decimals, so 1234.5 prints as R$ 1.234,50 under pt-BR.
        /// </summary>
        public string _montanteTotalTransacoes { get => MontanteTotalTransacoes.ToString("C2", System.Globalization.CultureInfo.CurrentCulture); }
        public int ContagemTotalTransacoesCredito { get; set; }
        public double MontanteTotalTransacoesCredito { get; set; }
        public string _montanteTotalTransacoesCredito { get => MontanteTotalTransacoesCredito.ToString("C2", System.Globalization.CultureInfo.CurrentCulture); }
        public int ContagemTotalTransacoesDebito { get; set; }
        public double MontanteTotalTransacoesDebito { get; set; }
        public string _montanteTotalTransacoesDebito { get => MontanteTotalTransacoesDebito.ToString("C2", System.Globalization.CultureInfo.CurrentCulture); }
        public int ContagemTotalTransacoesIdentificado { get; set; }
        public double MontanteTotalTransacoesIdentificado { get; set; }
        public string _montanteTotalTransacoesIdentificado { get => MontanteTotalTransacoesIdentificado.ToString("C2", System.Globalization.CultureInfo.CurrentCulture); }
        public int ContagemTotalCreditoIdentificado { get; set; }
        public double MontanteTotalTransacoesCreditoIdentificado { get; set; }
        public string _montanteTotalTransacoesCreditoIdentificado { get => MontanteTotalTransacoesCreditoIdentificado.ToString("C2", System.Globalization.CultureInfo.CurrentCulture); }
        public int ContagemTotalDebitoIdentificado { get; set; }
        public double MontanteTotalTransacoesDebitoIdentificado { get; set; }
        public string _montanteTotalTransacoesDebitoIdentificado { get => MontanteTotalTransacoesDebitoIdentificado.ToString("C2", System.Globalization.CultureInfo.CurrentCulture); }


        /// <summary>
        /// Every total uses +=, so calling this twice with the same table doubles the amounts; set
        /// the properties back to zero before recomputing. Only rows whose NATUREZA is exactly "C"
        /// or "D" count, so lowercase or padded values are skipped. Example: rows (C, 100, NOME
        /// set), (D, 40, no identifiers) and (E, 10) add 140 to the total, 100 to credit, 40 to
        /// debit, 100 to identified, 100 to credit identified and 0 to debit identified.
        /// </summary>
        public void CalcularValoresDeTransacoes(DataTable dtTransacoes)
        {
            MontanteTotalTransacoes += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "C" || dr["NATUREZA"].ToString() == "D").Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();
            MontanteTotalTransacoesCredito += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "C").Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();

            MontanteTotalTransacoesDebito += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "D").Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();

            // A row counts as identified when the counterpart account, agency and bank numbers
            // each render to more than one character, or when CPF_CNPJ or NOME is non-empty. A
            // DBNull cell renders as an empty string, so null columns never make a row identified.
            // A one-digit bank number such as 1 fails the length test.
            MontanteTotalTransacoesIdentificado +=
                dtTransacoes.AsEnumerable().Where(dr => (dr["NATUREZA"].ToString() == "C" || dr["NATUREZA"].ToString() == "D")
                && ((dr["NUMERO_CONTA_OD"].ToString().Length > 1
                    && dr["NUMERO_AGENCIA_OD"].ToString().Length > 1
                    && dr["NUMERO_BANCO_OD"].ToString().Length > 1)
                    || !string.IsNullOrEmpty(dr["CPF_CNPJ"].ToString())
                    || !string.IsNullOrEmpty(dr["NOME"].ToString())))
                    .Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();

            // Uses the same identification rule, limited to credits. Because the filters split on
            // NATUREZA, credit identified plus debit identified always equals the combined
            // identified amount added in one call.
            MontanteTotalTransacoesCreditoIdentificado +=
                dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "C"
                && ((dr["NUMERO_CONTA_OD"].ToString().Length > 1
                    && dr["NUMERO_AGENCIA_OD"].ToString().Length > 1
                    && dr["NUMERO_BANCO_OD"].ToString().Length > 1)
                    || !string.IsNullOrEmpty(dr["CPF_CNPJ"].ToString())
                    || !string.IsNullOrEmpty(dr["NOME"].ToString())))
                    .Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();
            MontanteTotalTransacoesDebitoIdentificado +=
                dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "D"
               && ((dr["NUMERO_CONTA_OD"].ToString().Length > 1
                   && dr["NUMERO_AGENCIA_OD"].ToString().Length > 1
                   && dr["NUMERO_BANCO_OD"].ToString().Length > 1)
                   || !string.IsNullOrEmpty(dr["CPF_CNPJ"].ToString())
                   || !string.IsNullOrEmpty(dr["NOME"].ToString())))
                   .Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();
        }
    }
}
