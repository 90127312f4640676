/*
 * Defines models for transaction lists. TransacaoSimba is one transaction, with its amount and
 * date formatted in the current culture, a localized origin/destination label and a row brush.
 * TipoTransacao totals one transaction type, splitting the total into credits and debits. Sumario
 * pairs a display name and a table with a count.
 */
using System;
using System.Windows.Media;
using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities
{
    // Transacao do simba

    public class TransacaoSimba
    {
        public long ID { get; set; }

        public string NumeroDocumento { get; set; }

        public  double Valor { get; set; }

        /// <summary>
        /// Rebuilt on every read, so changing Valor also changes this text. The class raises no
        /// change notifications, so a bound view shows a new value only when it reads again.
        /// </summary>
        public string ValorFormatado { get => Valor.ToString("C2", System.Globalization.CultureInfo.CurrentCulture); }

        public DateTime DataHora { get; set; }

        /// <summary>
        /// "G" gives the short date followed by the long time in the current culture's pattern.
        /// </summary>
        public string DataHoraFormatada { get => DataHora.ToString("G", System.Globalization.CultureInfo.CurrentCulture); }

        public long NumeroCaso { get; set; }

        public long IdCaso { get; set; }

        public long IdConta { get; set; }

        public long NumeroConta { get; set; }

        public long IdAtendimento { get; set; }

        public string Natureza { get; set; }

        /// <summary>
        /// Only an exact "D" gives the destination label. "C", null, empty and any other value all
        /// give the origin label.
        /// </summary>
        public string OrigemDestino { get
            {
                if(Natureza != "D")
                {
                    return Lang.Label("Origem");
                }

                return Lang.Label("Destino");
            } 
        }

        public string Tipo { get; set; }

        public string Descricao { get; set; }
        
        public string LocalTransacao { get; set; }

        public long? NumeroBanco_OD { get; set; }

        public long? NumeroAgencia_OD { get; set; }

        public ulong? NumeroConta_OD { get; set; }

        public long? TipoPessoa_OD { get; set; }

        public string CPF_CNPJ { get; set; }

        public string Nome { get; set; }

        /// <summary>
        /// Each instance gets its own brush parsed from the hex string, and this default brush is
        /// left unfrozen.
        /// </summary>
        public SolidColorBrush Cor { get; set; } = new BrushConverter().ConvertFrom("#1e1e1e") as SolidColorBrush;
        
        /// <summary>
        /// Builds a fresh brush instead of changing the old one. Freezing makes the brush
        /// read-only, which lets WPF share it across threads. A frozen brush can't be changed
        /// later, so any new color has to come through this method.
        /// </summary>
        public void SetCorLinha(string hex)
        {
            this.Cor = new BrushConverter().ConvertFrom(hex) as SolidColorBrush;
            if (this.Cor.CanFreeze)
                this.Cor.Freeze();
        }
    }

    // Tipo de transacao

    public class TipoTransacao : ItemAnaliseSimba
    {
        public string Nome { get; set; }

        public int Quantidade { get; set; }

        public double Total { get; set; }

        public string TotalFormatado { get => Total.ToString("C2", System.Globalization.CultureInfo.CurrentCulture); }

        public string TotalAbreviado { get => _solrezo.UTILS.StringHelper.FormatarTextoMonetario(Total); }

        public double Credito { get; set; }

        public string CreditoFormatado { get => Credito.ToString("C2", System.Globalization.CultureInfo.CurrentCulture); }

        public double Debito { get; set; }

        public string DebitoFormatado { get => Debito.ToString("C2", System.Globalization.CultureInfo.CurrentCulture); }
        /// <summary>
        /// Returns an empty string in place of null, so display code can use the result directly.
        /// </summary>
        public override string GetValorExibicao()
        {
            return Nome == null ? "" : Nome;
        }
    }

    public class Sumario
    {
        public object ObjetoModelo { get; set; }

        public string NomeExibicao { get; set; }

        public string Tabela { get; set; }

        public int Quantidade { get; set; }

    }
}
