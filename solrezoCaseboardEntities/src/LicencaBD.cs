using _solrezo.Languages;
using System;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    #region ChaveAtivacaoMaquina

    /// <summary>
    /// Chave de Ativacao de Maquina. Ela contem a informação de qual versao do Caseboard esta rodando na maquina do usuario.
    /// Da esta informação de versao para o aplicativo cliente
    /// </summary>
    [Serializable]
    public class ChaveAtivacaoMaquina
    {
        /// <summary>
        /// id da chave, caso a chave seja criada por excel, este campo vira em branco
        /// </summary>
        public string ChaveID { get; set; }
        /// <summary>
        /// Codigo de Ativacao da Maquina ou codigo Executor
        /// </summary>
        public string CodigoAtivacao { get; set; }

        /// <summary>
        /// Data da Criacao da Chave
        /// </summary>
        public DateTime DataCriacao { get; set; }

        /// <summary>
        /// Data de Validade da Escrita SQLite (provedorcaseboard.db)
        /// </summary>
        public DateTime? DataValidade { get; set; }

        /// <summary>
        /// Versao do Caseboard que esta dentro desta chave
        /// </summary>
        public string VersaoCaseboard { get; set; }

        /// <summary>
        /// Produces five pipe-delimited fields. The creation date follows the current culture's
        /// short date, while the expiry date uses invariant "G" format and is empty when there is
        /// none.
        /// </summary>
        public override string ToString()
        {
            // A '|' inside any value shifts every later field when the string is split.
            return String.Format(
                "{0}|{1}|{2}|{3}|{4}",
                ChaveID,
                CodigoAtivacao,
                DataCriacao.ToShortDateString(),
                VersaoCaseboard,
                !DataValidade.HasValue ? "" : DataValidade.Value.ToString("G", System.Globalization.CultureInfo.InvariantCulture)
            );
        }
    }

    #endregion

    #region LicencaBancoDeLicenca

    /// <summary>
    /// Licenca que inclui todas as informações do bando miniNote.licenca entregue para cada cliente
    /// </summary>
    [Serializable]
    public class LicencaBancoDeLicencas
    {
        /// <summary>
        /// string de identificador unico da licenca, serve para buscar no banco de dados da solrezo se a licenca esta assinada
        /// </summary>
        public String ID { get; set; }

        /// <summary>
        /// Data de Criacao na Sec
        /// </summary>
        public DateTime DataHoraCriacao { get; set; }

        /// <summary>
        /// Data de Bloqueio do banco de licencas
        /// </summary>
        public DateTime DataValidade { get; set; }

        /// <summary>
        /// Data de bloqueio da utilizacao da licenca
        /// </summary>
        public DateTime DataFimContrato { get; set; }

        /// <summary>
        /// Sigla do Cliente
        /// </summary>
        public string SiglaCliente { get; set; }

        /// <summary>
        /// Quantidade de Licencas
        /// </summary>
        public Int32 QuantidadeLicencas { get; set; }

        /// <summary>
        /// Ipv4 ou DNS para o banco de dados
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Instancia do banco + database
        /// </summary>
        public string Database { get; set; }

        /// <summary>
        /// Provedor do banco de dados:
        /// - Firebird
        /// - SQLServer
        /// - MySQL
        /// - MariaBD
        /// </summary>
        public string Provider { get; set; }

        /// <summary>
        /// Porta utilizada pelo banco
        /// </summary>
        public string Porta { get; set; }

        /// <summary>
        /// Ferramentas permitidas (pode ser da letra A até Z
        /// </summary>
        public string Ferramentas { get; set; }

        /// <summary>
        /// Tipo do enum VersaoCaseboard que indica se a licenca é para o Caseboard Standard ou Premium.
        /// </summary>
        public VersaoCaseboard VersaoCaseboard { get; set; }

        /// <summary>
        /// Define se o pacote de licencas eh gerada para Premium ou SaaS
        /// </summary>
        public TipoContrato TipoContrato { get; set; }

        /// <summary>
        /// licenca é gerada diretamente em nossos servidores solrezo (true) ou é uma licença retransmitida de um outro cliente (false)
        /// </summary>
        public bool Gerada4Sec { get; set; }

        /// <summary>
        /// O valor retornado é o LicencaID de onde a licenca veio, utilizado nos casos de descontinuados pois a licenca antiga é invalidada
        /// </summary>
        public string LicencaOrigem { get; set; }

        /// <summary>
        /// Retorna o enum VersaoCaseboard com letras B C ou P, para poder ser exportado em strings e ser importado sem ter que ter a classe inteira aqui
        /// </summary>
        /// <param name="versao"></param>
        public static string GetStringVersaoCaseboard(VersaoCaseboard? versao)
        {
            // A null version gives an empty string, as does any value not listed below.
            if (versao.HasValue)
            {
                // The letters must stay in step with GetEnumVersaoCaseboard. Standard is "C" and
                // Premium is "D", not "P"; "P" is Pro.
                switch (versao) // validate arg
                {
                    case VersaoCaseboard.Enterprise:
                        return "E";
                    case VersaoCaseboard.Standard:
                        return "C";
                    case VersaoCaseboard.Pro:
                        return "P";
                    case VersaoCaseboard.Light:
                        return "L";
                    case VersaoCaseboard.Premium:
                        return "D";
                }
            }
            return "";
        }

        /// <summary>
        /// Retorna o enum VersaoCaseboard à partir de strings utilizadas na parte 'editada' das licenças e retorna excessão caso não seja válida
        /// </summary>
        public static VersaoCaseboard GetEnumVersaoCaseboard(string versao)
        {
            // The match is exact and case-sensitive. Null, empty or unknown letters throw a
            // localized fatal error.
            switch (versao) // validate arg
            {
                case "E":
                    return VersaoCaseboard.Enterprise;
                case "C":
                    return VersaoCaseboard.Standard;
                case "P":
                    return VersaoCaseboard.Pro;
                case "L":
                    return VersaoCaseboard.Light;
                case "D":
                    return VersaoCaseboard.Premium;
                default:
                    throw new Exception(Lang.Message("Erro_Fatal_Versao_invalida"));
            }
        }

        /// <summary>
        /// Recebe uma ChaveAtivacaoMáquina (validada anteriormente) e retorna a data que ela expira de acordo com a versao
        /// Atualmente a ChaveAtivacaoMaquina não expira, mas nos próximos updates da segurança da chave, ela poderá expirar
        /// </summary>
        public static string GetStringValidadeAtivacao(ChaveAtivacaoMaquina chaveAtivacaoMaquina)
        {
            // Throws for an unknown version letter before reaching the switch.
            VersaoCaseboard versaoCaseboard = LicencaBancoDeLicencas.GetEnumVersaoCaseboard(chaveAtivacaoMaquina.VersaoCaseboard);

            // Every version currently returns the "not applicable" label.
            switch (versaoCaseboard) // validate arg
            {
                default:
                    return Lang.Label("Nao_se_aplica");
            }
        }

        /// <summary>
        /// Writes 16 values with a trailing "|". The time comes before the date for the creation
        /// moment. Dates use the current culture's short date, so the text depends on the machine's
        /// culture settings.
        /// </summary>
        public override string ToString()
        {
            // There are only 15 placeholders, {0} to {14}, so the 16th argument, LicencaOrigem, is
            // never written.
            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}|{11}|{12}|{13}|{14}|",
                    ID,
                    DataHoraCriacao.ToString("HH:mm:ss"),
                    DataHoraCriacao.ToShortDateString(),
                    DataValidade.ToShortDateString(),
                    DataFimContrato.ToShortDateString(),
                    SiglaCliente,
                    QuantidadeLicencas.ToString(),
                    Host,
                    Database,
                    Provider,
                    Porta,
                    string.Join("", Ferramentas),
                    LicencaBancoDeLicencas.GetStringVersaoCaseboard(VersaoCaseboard),
                    TipoContrato == TipoContrato.Perpetuo ? "P" : (TipoContrato == TipoContrato.SaaS ? "S" : "T"),
                    Gerada4Sec ? "T" : "F",
                    LicencaOrigem
            );
        }
    }
    #endregion

    #region LicencaDinamica

    /// <summary>
    /// Classe que representa a licenca dinamica
    /// </summary>
    [Serializable]
    public class LicencaDinamica
    {
        /// <summary>
        /// id da licenca em questao
        /// </summary>
        public string LicencaID { get; set; }

        /// <summary>
        /// codigo da maquina que esta requisitando a licença, em licencas dinamicas funciona como uma ativacao unica
        /// </summary>

        public string CodigoMaquina { get; set; }

        /// <summary>
        /// ip do cliente que fez a requisição
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// login do usuario que esta solicitando a licenca
        /// </summary>
        public string Usuario { get; set; }

        /// <summary>
        /// GrupoDeLicenca indica se a licenca em questao pertente a uma companhia que tem um numero maximo de licencas em uma provedor
        /// </summary>
        public int GrupoDeLicencaID { get; set; }

        /// <summary>
        /// PK do banco de dados
        /// </summary>
        public string PKBanco { get; set; }

        /// <summary>
        /// data e hora do ultimo acesso completo feito pela maquina, atualiza o campo toda vez que a maquina requisita a licenca, 
        /// utilizada pela rotina de revogacao de licencas de horas em horas
        /// </summary>
        public DateTime UltimaVerificacao { get; set; }

        /// <summary>
        /// flag de revogacao de licenca, não utilizada ainda
        /// </summary>
        public bool revogada { get; set; }

        /// <summary>
        /// Ferramentas separadas por virgula, definem o acesso para cada usuario. Ex: A,B,F
        /// </summary>
        public string FerramentasDisponiveis { get; set; }

        /// <summary>
        /// Caseboard Premium ou Caseboard Standard. Este campo indica que tipo de Caseboard é disponibilizado para o usuário
        /// </summary>
        public VersaoCaseboard VersaoCaseboard { get; set; }

        /// <summary>
        /// String com dados do registro anterior que estava na licença ANTES de adicionarmos esta coluna no banco de licenças.
        /// </summary>
        public string RegistroAnterior { get; set; }
    }

    #endregion

    #region LicencaOffline

    /// <summary>
    /// Classe que uma licenca offline, no formato da string hash montada abaixo
    /// </summary>
    [Serializable]
    public class LicencaOffline : LicencaDinamica
    {
        /// <summary>
        /// ID da máquina instalada
        /// </summary>
        public string ServidorID { get; set; }

        /// <summary>
        /// string com ID do usuario, se este ID for 0 indica que foi criada uma licenca por maquina (e nao por usuario)
        /// </summary>
        public int UsuarioID { get; set; }


        /// <summary>
        /// hash da maquina que esta gerando a licenca, aqui eh usado para identificar a maquina pois este campo eh unico
        /// </summary>
        public string CodigoAtivacao { get; set; }

        /// <summary>
        /// Indica se eh uma licenca de teste gerada pela solrezo ou se à partir de uma revalidação, a licenca foi gerada pelo comercial.
        /// </summary>
        public bool Gerada4Sec { get; set; }

        /// <summary>
        /// Indica a data e hora de criacao da licenca
        /// </summary>
        public DateTime DataCriacao { get; set; }

        /// <summary>
        /// Indica a data em que esta licenca expira (30 dias apos a data de criacao)
        /// </summary>
        public DateTime DataExpiracao { get; set; }

        /// <summary>
        /// Writes 11 pipe-delimited fields in the order given by the comment line below. The dates
        /// use the current culture's short date.
        /// </summary>
        public override string ToString()
        {
            //| LicencaID | CodigoAtivacao | Versao (C,P) | DataEmissao | DataExpiracao  |FerramentasDisponiveis | Gerada4Sec | UsuarioID | Usuario | GrupoDeLicencaID | ServidorID | 
            return string.Format(
                "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}",
                LicencaID,
                CodigoAtivacao,
                VersaoCaseboard == VersaoCaseboard.Standard ? "C" : "P" ,
                DataCriacao.ToShortDateString(),
                DataExpiracao.ToShortDateString(),
                FerramentasDisponiveis,
                Gerada4Sec ? "T" : "F",
                UsuarioID.ToString(),
                Usuario,
                GrupoDeLicencaID.ToString(), 
                ServidorID
            );
        }
    }

    #endregion

    #region CodigoExclusaoLicencaOffline

    /// <summary>
    /// Codigo de Exclusao Licenca Offline
    /// </summary>
    [Serializable]
    public class CodigoExclusaoLicencaOffline
    {
        /// <summary>
        /// ID do codigo de exclusao
        /// </summary>
        public string CodigoExclusaoID { get; set; }

        /// <summary>
        /// ID da licenca gerada para exclusao
        /// </summary>
        public string LicencaMaquinaOfflineID { get; set; }

        /// <summary>
        /// codigo de ativacao da maquina desativada
        /// </summary>
        public string CodigoAtivacao { get; set; }

        /// <summary>
        /// data e hora da desativacao da licenca em questao
        /// </summary>
        public DateTime DataHoraRequisicao { get; set; }

        /// <summary>
        /// string contendo a exclusao propriamente dita, no formato: Di - Desiste da Instalacao, Cn - Desativa Conector, Cx - Exclui Caseboard
        /// </summary>
        public string Exclusao { get; set; }

        /// <summary>
        /// Indica se codigo de exclusao foi gerada pela solrezo ou pelo comercial
        /// </summary>
        public bool Gerada4Sec { get; set; }

        /// <summary>
        /// Only the date part of the request time is written, in the current culture's short date,
        /// so the time of day is dropped.
        /// </summary>
        public override string ToString()
        {
            //| CodigoExclusaoID | LicencaMaquinaOfflineID | CodigoAtivacao | DataHoraRequisicao | Exclusao | Gerada4Sec  |
            return string.Format(
                "{0}|{1}|{2}|{3}|{4}|{5}",
                CodigoExclusaoID,
                LicencaMaquinaOfflineID,
                CodigoAtivacao,
                DataHoraRequisicao.ToShortDateString(),
                Exclusao,
                Gerada4Sec ? "T" : "F"
            );
        } 
    }

    #endregion

    #region RegistroServidorLicenca

    /// <summary>
    /// Contém os dados de qualquer registro de licença, seja Licenca Dinamica, Licenca Offline, Licenca BD Servidor, Etc
    /// </summary>
    [Serializable]
    public class RegistroServidorLicenca
    {
        /// <summary>
        /// Tipo do registro enum no FrameworkCaseboard e copiado aqui
        /// </summary>
        public TipoRegistroBDLic Tipo { get; set; }

        /// <summary>
        /// Tabela do registro utilizada no Log para criar o texto do Log
        /// </summary>
        public string Tabela { get; set; }

        /// <summary>
        /// Chave primaria do Registro a ser incluido, alterado, ou se no excluir uma licença
        /// </summary>
        public string ChavePrimaria { get; set; }

        /// <summary>
        /// Tamanho do Registro em Bytes, calculado na hora, e usado na exportação e nos logs
        /// </summary>
        public int TamanhoRegistro { get; set; }

        /// <summary>
        /// Objeto Obsoleto utilizado apenas na importacao do Excel no formato modelo da solrezo
        /// </summary>
        public object Objeto { get; set; }

        /// <summary>
        /// Ação utilizada tanto no Log quando na execução da tarefa de incluir, alterar ou excluir uma licença no BD de licenças
        /// </summary>
        public AcaoNoBanco AcaoBanco { get; set; }
    }

    #endregion

}
