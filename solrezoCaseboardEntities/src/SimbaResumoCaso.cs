/*
 * Builds the figures for a case summary from bank statement data. DefinirDadosDoResumo stores the
 * lists it receives, then CalcularValoresDeTransacoes scans the statement DataTable to add counts
 * and amounts. Rows are split by NATUREZA "C" or "D" and by whether the counterpart is identified.
 * Last, the identified credit and debit totals of the origin–destination pairs are summed into the
 * "between investigated" fields. The other classes hold bank, service, account, person, address
 * and pair data. Several of them expose amounts as currency text, and the item classes give
 * display text through GetValorExibicao.
 */
using _solrezo.Languages;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    public class SimbaResumoCaso
    {
        /// <summary>
        /// Envolvidos, Contas and Extrato are only reached through their setters; neither method of
        /// this class fills them.
        /// </summary>
        public SimbaEnvolvidos Envolvidos { get; set; }
        public SimbaContas Contas { get; set; }
        public SimbaExtrato Extrato { get; set; }
        public List<BancoSimba> ListaBancos { get; set; }
        public List<AtendimentoSimba> ListaAtendimentos { get; set; }
        public List<Titularidade> ListaTitularidades { get; set; }
        public List<ContaSimba> ListaContas { get; set; }
        public List<PessoaSimba> ListaPessoas { get; set; }
        /// <summary>
        /// Kept only as the table handed to DefinirDadosDoResumo; CalcularValoresDeTransacoes works
        /// on whatever table it is passed.
        /// </summary>
        private DataTable _dtExtrato { get; set; }
        public int ContagemTotalTransacoes { get; set; }
        public double MontanteTotalTransacoes { get; set; }
        /// <summary>
        /// Display copy of the amount in the current culture's currency format with two decimals,
        /// e.g. 1234.5 under en-US gives "$1,234.50"; the same pattern repeats for every
        /// underscored amount below.
        /// </summary>
        public string _montanteTotalTransacoes 
        { 
            get 
            { 
                return MontanteTotalTransacoes.ToString("C2", CultureInfo.CurrentCulture); 
            } 
        }

        public int ContagemTotalTransacoesCredito { get; set; }
        public double MontanteTotalTransacoesCredito { get; set; }
        public string _montanteTotalTransacoesCredito
        {
            get
            {
                return MontanteTotalTransacoesCredito.ToString("C2", CultureInfo.CurrentCulture);
            }
        }

        public int ContagemTotalTransacoesDebito { get; set; }
        public double MontanteTotalTransacoesDebito { get; set; }
        public string _montanteTotalTransacoesDebito
        {
            get
            {
                return MontanteTotalTransacoesDebito.ToString("C2", CultureInfo.CurrentCulture);
            }
        }

        public int ContagemTotalTransacoesIdentificado { get; set; }
        public double MontanteTotalTransacoesIdentificado { get; set; }
        public string _montanteTotalTransacoesIdentificado
        {
            get
            {
                return MontanteTotalTransacoesIdentificado.ToString("C2", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// ContagemTotalCreditoIdentificado is the count that pairs with
        /// MontanteTotalTransacoesCreditoIdentificado, though the names differ in shape.
        /// </summary>
        public int ContagemTotalCreditoIdentificado { get; set; }
        public double MontanteTotalTransacoesCreditoIdentificado { get; set; }
        public string _montanteTotalTransacoesCreditoIdentificado
        {
            get
            {
                return MontanteTotalTransacoesCreditoIdentificado.ToString("C2", CultureInfo.CurrentCulture);
            }
        }

        public int ContagemTotalDebitoIdentificado { get; set; }
        public double MontanteTotalTransacoesDebitoIdentificado { get; set; }
        public string _montanteTotalTransacoesDebitoIdentificado
        {
            get
            {
                return MontanteTotalTransacoesDebitoIdentificado.ToString("C2", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// These between-investigated figures are overwritten from the pairs, not accumulated like
        /// the statement totals above.
        /// </summary>
        public int ContagemTotalCreditoEntreInvestigados { get; set; }
        public double MontanteTotalTransacoesCreditoEntreInvestigados { get; set; }
        public string _montanteTotalTransacoesCreditoEntreInvestigados
        {
            get
            {
                return MontanteTotalTransacoesCreditoEntreInvestigados.ToString("C2", CultureInfo.CurrentCulture);
            }
        }

        public int ContagemTotalDebitoEntreInvestigados { get; set; }
        public double MontanteTotalTransacoesDebitoEntreInvestigados { get; set; }
        public string _montanteTotalTransacoesDebitoEntreInvestigados
        {
            get
            {
                return MontanteTotalTransacoesDebitoEntreInvestigados.ToString("C2", CultureInfo.CurrentCulture);
            }
        }


        /// <summary>
        /// The lists are stored as references, so later changes to them by the caller show here.
        /// The statement is computed before the pair totals, and the two steps write disjoint
        /// fields. Calling this twice adds the table's totals again because
        /// CalcularValoresDeTransacoes uses +=, while the pair totals are replaced.
        /// </summary>
        public void DefinirDadosDoResumo(List<BancoSimba> listaBancos, List<AtendimentoSimba> listaAtendimentos,
            List<Titularidade> listaTitularidades, List<ContaSimba> listaContas, List<PessoaSimba> listaPessoas,
            DataTable dtExtrato, List<ParOrigemDestino> paresOrigemDestino)
        {
            ListaBancos = listaBancos;
            ListaAtendimentos = listaAtendimentos;
            ListaTitularidades = listaTitularidades;
            ListaContas = listaContas;
            ListaPessoas = listaPessoas;
            _dtExtrato = dtExtrato;

            // A null table throws ArgumentNullException from AsEnumerable before any pair total is
            // set.
            CalcularValoresDeTransacoes(_dtExtrato);
            PreencherDadosDeTransacoesEntreInvestigados(paresOrigemDestino);
        }

        /// <summary>
        /// Sums the identified credit and debit counts and amounts over all pairs; an empty list
        /// yields zeros, and a null list throws ArgumentNullException from Sum.
        /// </summary>
        private void PreencherDadosDeTransacoesEntreInvestigados(List<ParOrigemDestino> paresOrigemDestino)
        {
            ContagemTotalCreditoEntreInvestigados = paresOrigemDestino.Sum(par => par.ContagemTotalCreditoIdentificado);
            MontanteTotalTransacoesCreditoEntreInvestigados = paresOrigemDestino.Sum(par => par.MontanteTotalTransacoesCreditoIdentificado);
            ContagemTotalDebitoEntreInvestigados = paresOrigemDestino.Sum(par => par.ContagemTotalDebitoIdentificado);
            MontanteTotalTransacoesDebitoEntreInvestigados = paresOrigemDestino.Sum(par => par.MontanteTotalTransacoesDebitoIdentificado);
        }

        /// <summary>
        /// Adds to the current totals rather than resetting them, so a fresh object or zeroed
        /// fields are needed for a single-table result. Each total re-scans the table. The rows
        /// must have NATUREZA, VALOR, NUMERO_CONTA_OD, NUMERO_AGENCIA_OD, NUMERO_BANCO_OD, CPF_CNPJ
        /// and NOME columns, since a missing column makes the DataRow indexer throw.
        /// </summary>
        public void CalcularValoresDeTransacoes(DataTable dtTransacoes)
        {
            // Only NATUREZA exactly "C" or "D" counts; "c" or " C" are skipped. VALOR is summed as
            // stored, with no sign change for debits. Example: rows C 100, D 40 and X 5 give a
            // total of 140 with a count of 2, credit 100 with a count of 1, and debit 40 with a
            // count of 1.
            MontanteTotalTransacoes += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "C" || dr["NATUREZA"].ToString() == "D")
                .Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();

            ContagemTotalTransacoes += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "C" || dr["NATUREZA"].ToString() == "D")
                .Select(dr => Convert.ToDouble(dr["VALOR"])).Count();

            MontanteTotalTransacoesCredito += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "C")
                .Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();

            ContagemTotalTransacoesCredito += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "C")
                .Select(dr => Convert.ToDouble(dr["VALOR"])).Count();

            MontanteTotalTransacoesDebito += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "D")
                .Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();

            ContagemTotalTransacoesDebito += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "D")
                .Select(dr => Convert.ToDouble(dr["VALOR"])).Count();

            // A row is identified when the counterpart account, agency and bank texts are each
            // longer than one character, or CPF_CNPJ or NOME is non-empty. DBNull becomes ""
            // through ToString, so null fields count as empty. Example: account "12345", agency
            // "1" and bank "001" with empty CPF_CNPJ and NOME is not identified, because the
            // agency has length 1.
            MontanteTotalTransacoesIdentificado += dtTransacoes.AsEnumerable().Where(dr => (dr["NATUREZA"].ToString() == "C" || dr["NATUREZA"].ToString() == "D")
                && ((dr["NUMERO_CONTA_OD"].ToString().Length > 1 && dr["NUMERO_AGENCIA_OD"].ToString().Length > 1 && dr["NUMERO_BANCO_OD"].ToString().Length > 1)
                || !string.IsNullOrEmpty(dr["CPF_CNPJ"].ToString()) || !string.IsNullOrEmpty(dr["NOME"].ToString()))).Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();

            ContagemTotalTransacoesIdentificado += dtTransacoes.AsEnumerable().Where(dr => (dr["NATUREZA"].ToString() == "C" || dr["NATUREZA"].ToString() == "D")
                && ((dr["NUMERO_CONTA_OD"].ToString().Length > 1 && dr["NUMERO_AGENCIA_OD"].ToString().Length > 1 && dr["NUMERO_BANCO_OD"].ToString().Length > 1)
                || !string.IsNullOrEmpty(dr["CPF_CNPJ"].ToString()) || !string.IsNullOrEmpty(dr["NOME"].ToString()))).Select(dr => Convert.ToDouble(dr["VALOR"])).Count();

            // Same identification rule restricted to credits, so credit identified plus debit
            // identified always equals the combined identified total for the same table.
            MontanteTotalTransacoesCreditoIdentificado += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "C"
                && ((dr["NUMERO_CONTA_OD"].ToString().Length > 1 && dr["NUMERO_AGENCIA_OD"].ToString().Length > 1 && dr["NUMERO_BANCO_OD"].ToString().Length > 1)
                || !string.IsNullOrEmpty(dr["CPF_CNPJ"].ToString()) || !string.IsNullOrEmpty(dr["NOME"].ToString()))).Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();
            ContagemTotalCreditoIdentificado += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "C"
                && ((dr["NUMERO_CONTA_OD"].ToString().Length > 1 && dr["NUMERO_AGENCIA_OD"].ToString().Length > 1 && dr["NUMERO_BANCO_OD"].ToString().Length > 1)
                || !string.IsNullOrEmpty(dr["CPF_CNPJ"].ToString()) || !string.IsNullOrEmpty(dr["NOME"].ToString()))).Select(dr => Convert.ToDouble(dr["VALOR"])).Count();

            MontanteTotalTransacoesDebitoIdentificado += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "D"
                && ((dr["NUMERO_CONTA_OD"].ToString().Length > 1 && dr["NUMERO_AGENCIA_OD"].ToString().Length > 1 && dr["NUMERO_BANCO_OD"].ToString().Length > 1)
                || !string.IsNullOrEmpty(dr["CPF_CNPJ"].ToString()) || !string.IsNullOrEmpty(dr["NOME"].ToString()))).Select(dr => Convert.ToDouble(dr["VALOR"])).Sum();
            ContagemTotalDebitoIdentificado += dtTransacoes.AsEnumerable().Where(dr => dr["NATUREZA"].ToString() == "D"
                && ((dr["NUMERO_CONTA_OD"].ToString().Length > 1 && dr["NUMERO_AGENCIA_OD"].ToString().Length > 1 && dr["NUMERO_BANCO_OD"].ToString().Length > 1)
                || !string.IsNullOrEmpty(dr["CPF_CNPJ"].ToString()) || !string.IsNullOrEmpty(dr["NOME"].ToString()))).Select(dr => Convert.ToDouble(dr["VALOR"])).Count();
        }
    }

    /// <summary>
    /// Plain counters; nothing here keeps Total equal to the sum of its parts.
    /// </summary>
    public class SimbaEnvolvidos
    {
        public int Total { get; set; }
        public SimbaInvestigados Investigados { get; set; }
        public SimbaInvestigados NaoInvestigados { get; set; }
        public int SemIdentificacao {  get; set; }
    }

    public class SimbaInvestigados
    {
        public int Total { get; set; }
        public int PessoaFisica { get; set; }
        public int PessoaJuridica { get; set; }
    }

    /// <summary>
    /// TotalContas adds the four type totals on every read and throws NullReferenceException if any
    /// of the four SimbaTipoDeConta objects is null.
    /// </summary>
    public class SimbaContas
    {
        public int Bancos { get; set; }
        public int Agencias { get; set; }
        public int TotalContas { get { return Corrente.Total + Poupanca.Total + Investimentos.Total + Outros.Total; } }
        public SimbaTipoDeConta Corrente { get; set; }
        public SimbaTipoDeConta Poupanca { get; set; }
        public SimbaTipoDeConta Investimentos { get; set; }
        public SimbaTipoDeConta Outros { get; set; }
    }

    public class SimbaTipoDeConta
    {
        public TipoDeConta TipoDeConta { get; set; }
        public int Total { get; set; }
        public int Ativa { get; set; }
        /// <summary>
        /// Derived on read; nothing keeps Ativa within Total, so Ativa 5 with Total 3 gives -2.
        /// </summary>
        public int Inativa { get { return Total - Ativa; } }
    }

    /// <summary>
    /// Plain holder; VolumeTotal and ContagemTotal are not computed from Credito and Debito here.
    /// </summary>
    public class SimbaExtrato
    {
        public double VolumeTotal { get; set; }

        public int ContagemTotal { get; set; }
        public SimbaNaturezaExtrato Credito { get; set; }
        public SimbaNaturezaExtrato Debito { get; set; }
    }

    public class SimbaNaturezaExtrato
    {
        public double VolumeTotal { get; set; }

        public int ContagemTotal { get; set; }

        public double Identificado { get; set; }

        public int ContagemIdentificado { get; set; }

        public double EntreInvestigados { get; set; }

        public int ContagemEntreInvestigados { get; set; }

    }

    /// <summary>
    /// Base for items shown in the analysis. GetValorExibicao returns "" unless a subclass
    /// overrides it, as BancoSimba, ContaSimba and PessoaSimba do. IdsAtendimentos starts as an
    /// empty list, so ids can be added without a null check.
    /// </summary>
    public class ItemAnaliseSimba
    {
        public ResumoTransacoes ResumoTransacoes { get; set; }
        public virtual string GetValorExibicao()
        {
            return "";
        }
        public List<int> IdsAtendimentos { get; set; } = new List<int>();

    }

    public class BancoSimba : ItemAnaliseSimba
    {
        public int CodigoBanco { get; set; }
        public string Nome { get; set; }
        public int TotalContas { get; set; }
        public int ContasComMovimentacao {  get; set; }
        public int ContasInvestigadas { get; set; }
        public int TotalPessoas {  get; set; }
        public int PessoasInvestigadas { get; set; }
        public ResumoContas ResumoContas { get; set; }
        public override string GetValorExibicao()
        {
            // Example: CodigoBanco 1 with Nome "Alpha" gives "1 - Alpha".
            return $"{CodigoBanco} - {Nome}";
        }
    }

    public class AtendimentoSimba
    {
        public int ID { get; set; }
        public int CodigoBanco { get; set; }
        public string NomeBanco { get; set; }
        public string Descricao { get; set; }
        public string NomeFuncionarioResponsavel { get; set; }
        public string TelefoneFuncionarioResponsavel {  get; set; }
        public string EmailFuncionarioResponsavel { get; set; }
        public DateTime DataInicioAfastamento {  get; set; }
        public DateTime DataFimAfastamento { get; set; }
        public DateTime DataRecebimento { get; set; }
        /// <summary>
        /// Date only, in the current culture's short date pattern.
        /// </summary>
        public string _dataRecebimento { get { return DataRecebimento.ToString("d", CultureInfo.CurrentCulture); } }
        public string NumeroOficio { get; set; }
        public string NumeroProcesso { get; set; }
        public string NomeTribunal { get; set; }
        public string NumeroVara { get; set; }
        public string NomeMagistrado { get; set; }
        public string CargoMagistrado { get; set; }
        public string Hash {  get; set; }
    }

    public class ContaSimba : ItemAnaliseSimba
    {
        public long ID { get; set; }
        public int AtendimentoID { get; set; }
        public int CodigoBanco { get; set; }
        public string NomeBanco { get; set; }
        public int Agencia {  get; set; }
        public string NomeAgencia { get; set; }
        /// <summary>
        /// Numero is a double, so the interpolation below uses its current-culture text; 12345 with
        /// Agencia 678 gives "12345 - 678 " followed by Tipo.
        /// </summary>
        public double Numero { get; set; }
        public string Tipo {  get; set; }
        public bool ComMovimentacao { get; set; }
        public bool Investigado {  get; set; }
        public override string GetValorExibicao()
        {
            return $"{Numero} - {Agencia} {Tipo}";
        }
    }

    public class PessoaSimba : ItemAnaliseSimba
    {
        public long ID { get; set; }
        public int AtendimentoID { get; set; }
        public double Documento { get; set; }

        /// <summary>
        /// The double is rounded to a long and shaped by a custom mask whose escaped dots, slash
        /// and dash are literals, while zeros pad on the left. For PF, 1234567890 gives
        /// "012.345.678-90"; for PJ, 12345678000195 gives "12.345.678/0001-95". Any Tipo other than
        /// exactly "PF" or "PJ" gives "".
        /// </summary>
        public string DocumentoFormatado
        {
            get
            {
                switch (Tipo)
                {
                    case "PF":
                        return Convert.ToInt64(Documento).ToString(@"000\.000\.000-00");
                    case "PJ":
                        return Convert.ToInt64(Documento).ToString(@"00\.000\.000\/0000\-00");
                    default:
                        return "";
                }
            }
        }
        public string Tipo { get; set; }
        /// <summary>
        /// Any Tipo other than "PF", including null or "", gets the Pessoa_Juridica label, unlike
        /// DocumentoFormatado, which returns "" in that case.
        /// </summary>
        public string TipoFormatado
        {
            get
            {
                if (Tipo == "PF")
                    return Lang.Label("Pessoa_Fisica");
                else return Lang.Label("Pessoa_Juridica");
            }
        }
        public string Nome { get; set; }
        public bool Investigado { get; set; }
        /// <summary>
        /// Wraps the Investigado label in parentheses only when Investigado is true, so display
        /// text needs no extra check.
        /// </summary>
        public string TextoInvestigado
        {
            get
            {
                if (Investigado)
                    return @"(" + Lang.Label("Investigado") + @")";
                else
                    return string.Empty;
            }
        }
        public TelefoneSimba Telefone { get; set; }
        public EnderecoSimba Endereco { get; set; }
        public ResumoContas ResumoContas { get; set; }
        /// <summary>
        /// Example: a PF person with Documento 12345678901 who is investigated shows Nome, then " -
        /// 123.456.789-01 ", then the parenthesized label. When not investigated, a trailing space
        /// remains.
        /// </summary>
        public override string GetValorExibicao()
        {
            return $"{Nome} - {DocumentoFormatado} {TextoInvestigado}";
        }

    }

    public class TelefoneSimba
    {
        public string Numero { get; set; }
    }

    public class EnderecoSimba
    {
        public string Logradouro { get; set; }
        public string Cidade { get; set; }
        public string UF { get; set; }
        public string CEP { get; set; }
        public string Pais { get; set; }
    }

    /// <summary>
    /// Holds one pair of people with their transactions and identified totals. The credit and debit
    /// totals here are what PreencherDadosDeTransacoesEntreInvestigados sums. Nothing in this class
    /// derives them from TransacoesDoPar, which starts as an empty list.
    /// </summary>
    public class ParOrigemDestino
    {
        public int Numero {  get; set; }
        public List<TransacaoSimba> TransacoesDoPar { get; set; } = new List<TransacaoSimba>();
        public PessoaSimba PessoaA { get; set; }
        public PessoaSimba PessoaB { get; set; }
        public int ContagemTotalTransacoesIdentificado { get; set; }
        public double MontanteTotalTransacoesIdentificado { get; set; }
        public string _montanteTotalTransacoesIdentificado
        {
            get
            {
                return MontanteTotalTransacoesIdentificado.ToString("C2", CultureInfo.CurrentCulture);
            }
        }

        public int ContagemTotalCreditoIdentificado { get; set; }
        public double MontanteTotalTransacoesCreditoIdentificado { get; set; }
        public string _montanteTotalTransacoesCreditoIdentificado
        {
            get
            {
                return MontanteTotalTransacoesCreditoIdentificado.ToString("C2", CultureInfo.CurrentCulture);
            }
        }

        public int ContagemTotalDebitoIdentificado { get; set; }
        public double MontanteTotalTransacoesDebitoIdentificado { get; set; }
        public string _montanteTotalTransacoesDebitoIdentificado
        {
            get
            {
                return MontanteTotalTransacoesDebitoIdentificado.ToString("C2", CultureInfo.CurrentCulture);
            }
        }

    }

    public class ResumoContas
    {
        public int Corrente {  get; set; }
        public int Poupanca { get; set; }
        public int Investimento {  get; set; }
        public int Outros {get; set;}

        /// <summary>
        /// The int sum is boxed as object, so callers must cast it back to int to use it as a
        /// number.
        /// </summary>
        public object GetTotalContas()
        {
            return Corrente + Poupanca + Investimento + Outros;
        }
    }

}
