/*
 * Display models for Simba case data. Each class holds raw doubles and exposes lower-case string
 * twins that scale an amount into Mil, Mi, Bi or Tri units, using the currency format of
 * CultureInfo.CurrentCulture, so the symbol and separators follow the running thread. Percentage
 * properties are computed on every read and never cached. CasoSimbaDataGrid derives its total from
 * Entrada and Saida and owns CasoOrigemDestino rows. SimbaCasoSelecionado also formats the
 * Investigado digits according to Tipo, and SimbaResumo gives unrounded shares of TotalExtrato.
 * Unlike the other entities, none of these classes is marked Serializable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Plain case header whose DateTime fields read DateTime.MinValue when unset.
    /// </summary>
    public class CasoSimba
    {
        public int IdCaso { get; set; }
        public int NumeroCaso { get; set; }
        public string NomeCaso { get; set; }
        public string NumeroProcesso { get; set; }
        public string JuizRelator { get; set; }
        public string VaraTribunal { get; set; }
        public DateTime DataCadastro { get; set; }
        public string Situacao { get; set; }
        public string TelefoneContato { get; set; }
        public DateTime DataInicio_Afastamento { get; set; }
        public DateTime DataFim_Afastamento { get; set; }
    }

    /// <summary>
    /// Grid row summarising one case: movement totals with their formatted strings, an
    /// identified-volume share and per-case origin/destination rows.
    /// </summary>
    public class CasoSimbaDataGrid
    {
        public int NumeroCaso { get; set; }
        public int Investigados { get; set; }
        /// <summary>
        /// Recomputed on every read; for example, Entrada 600 and Saida 400 give 1000.
        /// </summary>
        public double TotalMovimentacoes { get { return Entrada + Saida; } }
        public double Entrada { get; set; }
        /// <summary>
        /// Each test divides by the next threshold and checks whether the result is below 1, so the
        /// first unit that fits is used.
        /// </summary>
        public string entrada
        {
            get
            {
                double entradaAux = Entrada;
                string valorCalculado = string.Empty;
                // Any value under one million lands here, including zero and every negative
                // amount, so -5000000 shows as -5000 in Mil.
                if ((entradaAux / 1000000 < 1))
                {
                    // 750000 becomes 750 in two-decimal currency followed by " Mil"; 999999
                    // becomes 999.999, which C2 rounds to 1000.00 Mil rather than switching to Mi.
                    string mil = (entradaAux / 1000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mil", mil);
                }
                else if ((entradaAux / 1000000000) < 1)
                {
                    // 2500000 divided by 10^6 prints as 2.50 followed by " Mi".
                    string mi = (entradaAux / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mi", mi);
                }
                else if ((entradaAux / 1000000000000) < 1)
                {
                    // 3400000000 divided by 10^9 prints as 3.40 followed by " Bi".
                    string mi = (entradaAux / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Bi", mi);
                }
                else
                {
                    // At one trillion and above the unit stops growing and C3 gives three
                    // decimals: 1500000000000 prints as 1.500 Tri, and 2500000000000000 as
                    // 2500.000 Tri.
                    string mi = (entradaAux / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Tri", mi);
                }

                return valorCalculado;
            }
        }
        public double Saida { get; set; }
        /// <summary>
        /// Applies the same ladder as entrada to Saida; any change to the thresholds, suffixes or
        /// formats has to be repeated in every such property in this file.
        /// </summary>
        public string saida
        {
            get
            {
                double saidaAux = Saida;
                string valorCalculado = string.Empty;
                if ((saidaAux / 1000000) < 1)
                {
                    string mil = (saidaAux / 1000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mil", mil);
                }
                else if ((saidaAux / 1000000000) < 1)
                {
                    string mi = (saidaAux / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mi", mi);
                }
                else if ((saidaAux / 1000000000000) < 1)
                {
                    string mi = (saidaAux / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Bi", mi);
                }
                else
                {
                    string mi = (saidaAux / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Tri", mi);
                }

                return valorCalculado;
            }
        }
        /// <summary>
        /// This list is not initialised, so it is null until assigned, unlike the lists on the
        /// social-media entities.
        /// </summary>
        public List<CasoOrigemDestino> OrigemDestino { get; set; }
        /// <summary>
        /// The value is always recomputed through GetPorcentagem; the setter discards what is
        /// assigned, so writing it has no effect on later reads.
        /// </summary>
        public double PorcentagemIdentificacao { get { return GetPorcentagem(); } set { } }
        public double VolumeIdentificado { get; set; }
        /// <summary>
        /// Applies the same ladder as entrada to VolumeIdentificado.
        /// </summary>
        public string volumeIdentificado
        {
            get
            {
                double volumeAux = VolumeIdentificado;
                string valorCalculado = string.Empty;
                if ((volumeAux / 1000000) < 1)
                {
                    string mil = (volumeAux / 1000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mil", mil);
                }
                else if ((volumeAux / 1000000000) < 1)
                {
                    string mi = (volumeAux / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mi", mi);
                }
                else if ((volumeAux / 1000000000000) < 1)
                {
                    string mi = (volumeAux / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Bi", mi);
                }
                else
                {
                    string mi = (volumeAux / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Tri", mi);
                }

                return valorCalculado;
            }
        }

        private double GetPorcentagem()
        {
            // Gives the share of the total that was identified, rounded to two decimals:
            // VolumeIdentificado 250 with Entrada 600 and Saida 400 gives 25. Because the division
            // is in double, a zero total yields Infinity, or NaN when the volume is also zero, not
            // an exception.
            return Math.Round((VolumeIdentificado * 100) / TotalMovimentacoes, 2);
        }
    }

    /// <summary>
    /// Origin/destination split of one case, where each percentage is that side's share of
    /// VolumeOrigem plus VolumeDestino.
    /// </summary>
    public class CasoOrigemDestino
    {
        public int NumeroCaso { get; set; }
        /// <summary>
        /// Computed on read and read-only; VolumeOrigem 30 with VolumeDestino 70 gives 30 here and
        /// 70 for PorcentagemDestino.
        /// </summary>
        public double PorcentagemOrigem { get { return GetPorcentagem(VolumeOrigem); } }
        public double VolumeOrigem { get; set; }
        /// <summary>
        /// Applies the same ladder as entrada to VolumeOrigem; despite the underscore, this is a
        /// public property and not a field.
        /// </summary>
        public string _volumeOrigem
        {
            get
            {
                double volumeAux = VolumeOrigem;
                string valorCalculado = string.Empty;
                if ((volumeAux / 1000000) < 1)
                {
                    string mil = (volumeAux / 1000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mil", mil);
                }
                else if ((volumeAux / 1000000000) < 1)
                {
                    string mi = (volumeAux / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mi", mi);
                }
                else if ((volumeAux / 1000000000000) < 1)
                {
                    string mi = (volumeAux / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Bi", mi);
                }
                else
                {
                    string mi = (volumeAux / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Tri", mi);
                }

                return valorCalculado;
            }
        }
        public double PorcentagemDestino { get { return GetPorcentagem(VolumeDestino); } }
        public double VolumeDestino { get; set; }
        /// <summary>
        /// Applies the same ladder as entrada to VolumeDestino.
        /// </summary>
        public string _volumeDestino
        {
            get
            {
                double volumeAux = VolumeDestino;
                string valorCalculado = string.Empty;
                if ((volumeAux / 1000000) < 1)
                {
                    string mil = (volumeAux / 1000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mil", mil);
                }
                else if ((volumeAux / 1000000000) < 1)
                {
                    string mi = (volumeAux / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mi", mi);
                }
                else if ((volumeAux / 1000000000000) < 1)
                {
                    string mi = (volumeAux / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Bi", mi);
                }
                else
                {
                    string mi = (volumeAux / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Tri", mi);
                }

                return valorCalculado;
            }
        }
        private double GetPorcentagem(double valor)
        {
            double volumeAux = VolumeOrigem + VolumeDestino;
            // When both volumes are zero the division is 0/0, so both percentages read NaN.
            // Math.Round rounds midpoints to even by default, so an exact 12.125 gives 12.12.
            return Math.Round((valor * 100) / volumeAux, 2);
        }
    }

    /// <summary>
    /// Per-year, per-bank row of case counts, with credit and debit amounts and their formatted
    /// strings.
    /// </summary>
    public class SimbaCasos
    {
        public string Ano { get; set; }
        public int Casos { get; set; }
        public string Banco { get; set; }
        public string NomeBanco { get; set; }
        public double Credito { get; set; }
        /// <summary>
        /// Applies the same Mil/Mi/Bi/Tri ladder as CasoSimbaDataGrid.entrada to Credito.
        /// </summary>
        public string credito
        {
            get
            {
                double credAux = this.Credito;
                string valorCalculado = string.Empty;
                if ((credAux / 1000000) < 1)
                {
                    string mil = (credAux / 1000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mil", mil);
                }
                else if ((credAux / 1000000000) < 1)
                {
                    string mi = (credAux / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mi", mi);
                }
                else if ((credAux / 1000000000000) < 1)
                {
                    string mi = (credAux / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Bi", mi);
                }
                else
                {
                    string mi = (credAux / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Tri", mi);
                }

                return valorCalculado;
            }
        }
        public double Debito { get; set; }

        /// <summary>
        /// Applies the same ladder to Debito.
        /// </summary>
        public string debito
        {
            get
            {
                double debitoAux = Debito;
                string valorCalculado = string.Empty;
                if ((debitoAux / 1000000) < 1)
                {
                    string mil = (debitoAux / 1000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mil", mil);
                }
                else if ((debitoAux / 1000000000) < 1)
                {
                    string mi = (debitoAux / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mi", mi);
                }
                else if ((debitoAux / 1000000000000) < 1)
                {
                    string mi = (debitoAux / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Bi", mi);
                }
                else
                {
                    string mi = (debitoAux / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Tri", mi);
                }
                return valorCalculado;
            }
        }
        public int Investigados { get; set; }
        public int Caso { get; set; }
        /// <summary>
        /// Movimentacoes and Origem_Destino are plain doubles with no formatted twin in this class.
        /// </summary>
        public double Movimentacoes { get; set; }
        public double Origem_Destino { get; set; }

    }

    /// <summary>
    /// Detail row for one account in a selected case. investigado formats the raw Investigado
    /// digits according to Tipo, and debito and credito scale amounts like the other rows.
    /// </summary>
    public class SimbaCasoSelecionado
    {
        public double Conta { get; set; }
        public string Investigado { get; set; }
        public string Nome { get; set; }
        public string investigado
        {
            get
            {
                string investigadoAux = Investigado;
                string valorCalculado = string.Empty;
                // Only the exact, case-sensitive "PF" takes the 11-digit mask; "pf", null or any
                // other Tipo takes the 14-digit mask.
                if (Tipo == "PF")
                {
                    // Convert.ToUInt64 returns 0 for a null string, which prints as
                    // 000.000.000-00, and throws FormatException on dots, dashes or letters, so
                    // Investigado must hold digits only. The mask's zeros restore dropped leading
                    // zeros, so "01234567890" prints as 012.345.678-90.
                    valorCalculado = Convert.ToUInt64(investigadoAux).ToString(@"000\.000\.000-00");
                }
                else
                {
                    // The slash and dash are escaped as literals, so 11222333000144 prints as
                    // 11.222.333/0001-44.
                    valorCalculado = Convert.ToUInt64(investigadoAux).ToString(@"00\.000\.000\/0000\-00");
                }
                return valorCalculado;
            }
        }
        public string Tipo { get; set; }
        public double Valor { get; set; }
        public int Origem { get; set; }
        public int Destino { get; set; }
        public double Debito { get; set; }
        /// <summary>
        /// Applies the same ladder to Debito.
        /// </summary>
        public string debito
        {
            get
            {
                double debitoAux = Debito;
                string valorCalculado = string.Empty;
                if ((debitoAux / 1000000) < 1)
                {
                    string mil = (debitoAux / 1000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mil", mil);
                }
                else if ((debitoAux / 1000000000) < 1)
                {
                    string mi = (debitoAux / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mi", mi);
                }
                else if ((debitoAux / 1000000000000) < 1)
                {
                    string mi = (debitoAux / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Bi", mi);
                }
                else
                {
                    string mi = (debitoAux / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Tri", mi);
                }

                return valorCalculado;
            }
        }
        public double Credito { get; set; }
        /// <summary>
        /// Applies the same ladder to Credito.
        /// </summary>
        public string credito
        {
            get
            {
                double creditoAux = Credito;
                string valorCalculado = string.Empty;
                if ((creditoAux / 1000000) < 1)
                {
                    string mil = (creditoAux / 1000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mil", mil);
                }
                else if ((creditoAux / 1000000000) < 1)
                {
                    string mi = (creditoAux / 1000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Mi", mi);
                }
                else if ((creditoAux / 1000000000000) < 1)
                {
                    string mi = (creditoAux / 1000000000).ToString("C2", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Bi", mi);
                }
                else
                {
                    string mi = (creditoAux / 1000000000000).ToString("C3", CultureInfo.CurrentCulture);
                    valorCalculado = string.Format("{0} Tri", mi);
                }
                return valorCalculado;
            }
        }

    }

    /// <summary>
    /// Each percentage is an amount's unrounded share of TotalExtrato; because TotalExtrato is set
    /// independently, the two shares need not sum to 100.
    /// </summary>
    public class SimbaResumo
    {
        public double TotalSaidas { get; set; }
        public double TotalEntradas { get; set; }
        public double TotalExtrato { get; set; }
        public double PorcentagemSaida { get { return GetPorcentagem(TotalSaidas); } }
        public double PorcentagemEntrada { get { return GetPorcentagem(TotalEntradas); } }

        private double GetPorcentagem(double valor)
        {
            // TotalSaidas 200 with TotalExtrato 800 gives 25. Because the division is in double, a
            // zero TotalExtrato gives Infinity, or NaN for a zero amount, not an exception.
            return (valor * 100) / TotalExtrato;
        }
    }
}
