/*
 * Wraps enum values and analysis entities as small WPF binding objects that supply localized
 * labels, icons and a few mutable values for a case-analysis screen. Each wrapper keeps one value,
 * or for the ownership row a person and an account plus a text. Labels come from
 * Languages.Lang.Label keyed per enum member, and icons come from keys looked up in
 * Application.Current.Resources. These derived properties are recomputed on every read and share
 * no state across classes, and only Executado and Valor raise change notifications.
 */
using System.Windows;
using Ent = _solrezo.Caseboard.Entities;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Filter option that pairs a filter kind with a flag for whether it has run; its label and
    /// icon both follow Tipo.
    /// </summary>
    public class FiltroCasosSimba : ObjetoSelecao
    {
        /// <summary>
        /// Backing field for Executado; it starts false until a caller sets it.
        /// </summary>
        private bool _executado;

        public FiltroCasosSimba(TipoFiltroSimba tipo)
        {
            this.Tipo = tipo;
        }

        public string Nome
        {
            get
            {
                // Recomputed from Tipo on each read, but Tipo's setter raises no notification, so
                // a bound view keeps the old label if Tipo changes later.
                return GetNome(this.Tipo);
            }
        }

        public TipoFiltroSimba Tipo { get; set; }

        /// <summary>
        /// Reads the kind from its parameter rather than this.Tipo; any value without a case, such
        /// as an unlisted enum member, yields an empty label.
        /// </summary>
        private string GetNome(TipoFiltroSimba tipo)
        {
            switch (tipo)
            {
                case TipoFiltroSimba.ContasPorBanco:
                    return Languages.Lang.Label("Contas_por_Banco");
                case TipoFiltroSimba.InvestigadosPorBanco:
                    return Languages.Lang.Label("Investigados_por_Banco");
                case TipoFiltroSimba.TransacoesPorBanco:
                    return Languages.Lang.Label("Transacoes_por_Banco");
                case TipoFiltroSimba.TransacoesPorInvestigado:
                    return Languages.Lang.Label("Transacoes_por_Investigado");
                case TipoFiltroSimba.TransacoesEntreInvestigados:
                    return Languages.Lang.Label("Transacoes_entre_Investigados");
                case TipoFiltroSimba.TransacoesEntreEnvolvidos:
                    return Languages.Lang.Label("Transacoes_entre_Envolvidos");
                case TipoFiltroSimba.PadroesNasTransacoes:
                    return Languages.Lang.Label("Padroes_nas_Transacoes");
                default:
                    return "";
            }
        }

        public ImageSource Icone
        {
            // The key comes from GetStringIcone; the as cast turns a resource that is not an
            // ImageSource into null instead of throwing.
            get { return Application.Current.Resources[this.GetStringIcone()] as ImageSource; }
        }

        /// <summary>
        /// Every path returns a key, so each kind gets some icon; for example
        /// TransacoesPorInvestigado has no case of its own and falls through to "Simba_Cor".
        /// </summary>
        private object GetStringIcone()
        {
            switch (this.Tipo)
            {
                case TipoFiltroSimba.ContasPorBanco:
                    return "Simba_Conta";
                case TipoFiltroSimba.InvestigadosPorBanco:
                    return "Simba_Pasta_Amarela";
                case TipoFiltroSimba.TransacoesPorBanco:
                    return "Simba_Checkin_Transacoes";
                case TipoFiltroSimba.TransacoesEntreInvestigados:
                    return "Simba_Alvos_Quadrado";
                case TipoFiltroSimba.TransacoesEntreEnvolvidos:
                    return "Simba_Alvos";
                case TipoFiltroSimba.PadroesNasTransacoes:
                    return "PadroesTemporais_Cor";
                default:
                    return "Simba_Cor";
            }
        }

        public bool Executado
        {
            get
            {
                return _executado;
            }
            set
            {
                _executado = value;
                // Notifies on every assignment, even when the value is unchanged, so bound views
                // refresh each time it is set.
                NotifyPropertyChanged("Executado");
            }
        }
    }

    /// <summary>
    /// Summary row that shows a category label and icon next to a count held in Valor.
    /// </summary>
    public class ItemResumoCasosSimba : ObjetoDeTela
    {
        private int _valor;

        public ItemResumoCasosSimba(TipoItemResumoSimba tipo)
        {
            this.Tipo = tipo;
        }

        public TipoItemResumoSimba Tipo { get; set; }

        public string Item
        {
            get
            {
                return GetStringItem();
            }
        }

        private string GetStringItem()
        {
            switch (this.Tipo)
            {
                case TipoItemResumoSimba.Bancos:
                    return Languages.Lang.Label("Bancos");
                case TipoItemResumoSimba.Contas:
                    return Languages.Lang.Label("Contas");
                case TipoItemResumoSimba.Pessoas:
                    return Languages.Lang.Label("Pessoas");
                case TipoItemResumoSimba.Investigados:
                    return Languages.Lang.Label("Investigados");
                default:
                    return "";
            }
        }

        public ImageSource Icone
        {
            get
            {
                return GetIcone();
            }
        }

        private ImageSource GetIcone()
        {
            // Unlike FiltroCasosSimba, an unknown Tipo here returns null at once instead of a
            // fallback key, so that row shows no icon.
            string str = string.Empty;
            switch (this.Tipo)
            {
                case TipoItemResumoSimba.Bancos:
                    str = "Simba_Banco";
                    break;
                case TipoItemResumoSimba.Contas:
                    str = "Simba_Conta";
                    break;
                case TipoItemResumoSimba.Pessoas:
                    str = "Simba_Alvos";
                    break;
                case TipoItemResumoSimba.Investigados:
                    str = "Simba_Alvos_Quadrado";
                    break;
                default:
                    return null;
            }
            return Application.Current.Resources[str] as ImageSource;
        }

        public int Valor
        {
            get
            {
                return _valor;
            }
            set
            {
                _valor = value;
                // Raised on every set, so a caller that updates the count always makes the bound
                // display refresh.
                NotifyPropertyChanged("Valor");
            }
        }
    }

    /// <summary>
    /// Plain display wrapper for a transaction-nature choice; it has no base class and raises no
    /// notifications, so changing Tipo after binding is not shown.
    /// </summary>
    public class ItemFiltroNaturezaTransacao
    {
        public ItemFiltroNaturezaTransacao(FiltroNaturezaTransacao filtro)
        {
            this.Tipo = filtro;
        }

        public string Nome
        {
            get
            {
                return GetNomeItem();
            }
        }

        public FiltroNaturezaTransacao Tipo { get; set; }

        /// <summary>
        /// Unlisted values of the enum map to an empty label.
        /// </summary>
        private string GetNomeItem()
        {
            switch (this.Tipo)
            {
                case FiltroNaturezaTransacao.Todos:
                    return Languages.Lang.Label("Todos");
                case FiltroNaturezaTransacao.Credito:
                    return Languages.Lang.Label("Credito");
                case FiltroNaturezaTransacao.Debito:
                    return Languages.Lang.Label("Debito");
                case FiltroNaturezaTransacao.CreditoOrigemDestino:
                    return Languages.Lang.Label("Credito_Origem_Destino");
                case FiltroNaturezaTransacao.DebitoOrigemDestino:
                    return Languages.Lang.Label("Debito_Origem_Destino");
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// Display wrapper for a date-grouping choice; it works like ItemFiltroNaturezaTransacao,
    /// mapping each grouping to a label key with an empty label as fallback.
    /// </summary>
    public class ItemFiltroAgrupamentoData
    {
        public ItemFiltroAgrupamentoData(FiltroAgrupamentoData filtro)
        {
            this.Tipo = filtro;
        }

        public string Nome
        {
            get
            {
                return GetNomeItem();
            }
        }

        public FiltroAgrupamentoData Tipo { get; set; }

        private string GetNomeItem()
        {
            switch (this.Tipo)
            {
                case FiltroAgrupamentoData.Dia:
                    return Languages.Lang.Label("Dia");
                case FiltroAgrupamentoData.DiaDaSemana:
                    return Languages.Lang.Label("Dia_da_Semana");
                case FiltroAgrupamentoData.Mes:
                    return Languages.Lang.Label("Mes");
                case FiltroAgrupamentoData.Bimestre:
                    return Languages.Lang.Label("Bimestre");
                case FiltroAgrupamentoData.Trimestre:
                    return Languages.Lang.Label("Trimestre");
                case FiltroAgrupamentoData.Semestre:
                    return Languages.Lang.Label("Semestre");
                case FiltroAgrupamentoData.Ano:
                    return Languages.Lang.Label("Ano");
                case FiltroAgrupamentoData.MesAno:
                    return Languages.Lang.Label("MesAno");
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// Selectable entry that wraps one analysis entity, showing that entity's own display text and
    /// an icon chosen by its runtime type.
    /// </summary>
    public class ItemFiltroTransacoesSimba: ObjetoSelecao
    {
        /// <summary>
        /// Must be set before ValorExibicao is read, because GetValorExibicao calls a method on it
        /// directly.
        /// </summary>
        public Ent.ItemAnaliseSimba Item { get; set; }

        public string ValorExibicao
        {
            get { return GetValorExibicao(); }
        }

        private string GetValorExibicao()
        {
            return Item.GetValorExibicao();
        }

        public ImageSource Icone
        {
            get
            {
                return GetIcone();
            }
        }

        private ImageSource GetIcone()
        {
            string str = string.Empty;
            // Type tests run in this order and the first match wins; for a person the icon also
            // depends on Investigado, and for an account on ComMovimentacao. If Item matches none
            // of these types, str keeps its initial value and that is the key looked up.
            if (Item is Ent.BancoSimba)
                str = "Simba_Banco";
            else if (Item is Ent.PessoaSimba)
                str = (Item as Ent.PessoaSimba).Investigado ? "Simba_Alvo_Cor" : "Usuarios_Azul";
            else if (Item is Ent.ContaSimba)
                str = (Item as Ent.ContaSimba).ComMovimentacao ? "Simba_Conta_Verde" : "Simba_Conta_Vermelha";
            else if (Item is Ent.TipoTransacao)
                str = "Simba_Cor";

            return Application.Current.Resources[str] as ImageSource;
        }
    }

    /// <summary>
    /// Holds summed credit and debit amounts for one group, each paired with a text form for
    /// display.
    /// </summary>
    public class ItemGraficoTransacoesAgrupadas
    {
        public double SomaCredito { get; set; }
        /// <summary>
        /// Formatted on each read from SomaCredito through FormatarTextoMonetario, so it always
        /// matches the current amount.
        /// </summary>
        public string _somaCredito
        {
            get
            {
                return _solrezo.UTILS.StringHelper.FormatarTextoMonetario(this.SomaCredito);
            }
        }

        public double SomaDebito { get; set; }
        /// <summary>
        /// Same as _somaCredito, but for SomaDebito.
        /// </summary>
        public string _somaDebito
        {
            get
            {
                return _solrezo.UTILS.StringHelper.FormatarTextoMonetario(this.SomaDebito);
            }
        }
    }

    /// <summary>
    /// Display wrapper for a search operator; the label comes from
    /// EnumsTransform.RetornaStringOperadorPesquisa instead of a per-class switch.
    /// </summary>
    public class ItemOperacaoFiltro
    {
        public ItemOperacaoFiltro(Ent.OperadorPesquisa operador)
        {
            this.Operador = operador;
        }

        public Ent.OperadorPesquisa Operador { get; set; }

        public string Nome
        {
            get
            {
                return _solrezo.Caseboard.Entities.EnumsTransform.RetornaStringOperadorPesquisa(this.Operador);
            }
        }
    }

    /// <summary>
    /// Flattens one person-and-account pair, plus the ownership text given at construction, into a
    /// single row for display.
    /// </summary>
    public class ItemTitularidadeSimba
    {
        public ItemTitularidadeSimba(Ent.PessoaSimba pessoaSimba, Ent.ContaSimba contaSimba, string titularidade)
        {
            this.Pessoa = pessoaSimba;
            this.Conta = contaSimba;
            this.Titularidade = titularidade;
        }

        /// <summary>
        /// Nome, Documento, Agencia and Numero read through Pessoa and Conta on each access, so
        /// both must be non-null before any of them is read, and later changes to those objects
        /// show up on the next read.
        /// </summary>
        public string Nome
        {
            get
            {
                return this.Pessoa.Nome;
            }
        }

        public string Documento
        {
            get
            {
                return this.Pessoa.DocumentoFormatado;
            }
        }

        public long Agencia
        {
            get
            {
                return this.Conta.Agencia;
            }
        }

        /// <summary>
        /// Returned as a double, matching the type of Conta.Numero.
        /// </summary>
        public double Numero
        {
            get
            {
                return this.Conta.Numero;
            }
        }

        public Ent.PessoaSimba Pessoa { get; set; }        

        public Ent.ContaSimba Conta { get; set; }

        /// <summary>
        /// Stored exactly as passed to the constructor; nothing here derives it from Pessoa or
        /// Conta.
        /// </summary>
        public string Titularidade { get; set; }
    }
}
