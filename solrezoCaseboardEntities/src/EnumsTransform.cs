/*
 * Translates between the entity enums and text, in both directions, as a set of independent static
 * lookups with no shared state. Parsers take either a fixed identifier (column actions, search
 * condition kinds, database names, numeric activity codes) or a label produced by Lang.Label. They
 * never throw: text that matches nothing yields a fixed default enum value. Formatters go the
 * other way and return either a Lang.Label result for display or a fixed identifier string (colour
 * names, icon names, cb-prefixed names, link arrows) that is never passed through Lang.Label.
 * Paired methods, such as the two GetEnumAcaoColuna overloads and the search-operator parser and
 * formatter, only round-trip while their strings and label keys stay identical.
 */
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Holds only static methods and no fields, so calls need no setup or ordering. Each result
    /// depends only on the argument and, for label-based methods, on what Lang.Label returns at the
    /// moment of the call.
    /// </summary>
    public static class EnumsTransform
    {
        /// <summary>
        /// Parses a column action from its exact, case-sensitive enum member name. These names
        /// match the strings written by the GetEnumAcaoColuna(AcaoColuna) overload, so a value
        /// formatted there comes back unchanged here. Labels from Lang.Label are not accepted. For
        /// example "Truncar" gives AcaoColuna.Truncar, while "truncar" or " Truncar" fall through
        /// to Nenhum.
        /// </summary>
        public static AcaoColuna GetEnumAcaoColuna(string nomeAcao)
        {
            switch (nomeAcao)
            {
                case "AdicionarPrefixo": return AcaoColuna.AdicionarPrefixo;
                case "AdicionarSufixo": return AcaoColuna.AdicionarSufixo;
                case "AlterarMaiusculaMinuscula": return AcaoColuna.AlterarMaiusculaMinuscula;
                case "SubstituirTexto": return AcaoColuna.SubstituirTexto;
                case "SubstituirTextoArquivo": return AcaoColuna.SubstituirTextoArquivo;
                case "SubstituirVazios": return AcaoColuna.SubstituirVazios;
                case "SuprimirCaracteresDuplicados": return AcaoColuna.SuprimirCaracteresDuplicados;
                case "RemoverPrefixo": return AcaoColuna.RemoverPrefixo;
                case "RemoverSufixo": return AcaoColuna.RemoverSufixo;
                case "RemoverPrefixoTamanhoFixo": return AcaoColuna.RemoverPrefixoTamanhoFixo;
                case "RemoverSufixoTamanhoFixo": return AcaoColuna.RemoverSufixoTamanhoFixo;
                case "Truncar": return AcaoColuna.Truncar;
                case "Completar": return AcaoColuna.Completar;
                case "AplicarTrim": return AcaoColuna.AplicarTrim;
                case "AplicarMascara": return AcaoColuna.AplicarMascara;
                case "DuplicarColuna": return AcaoColuna.DuplicarColuna;
                case "DividirColuna": return AcaoColuna.DividirColuna;
                case "UnirColunas": return AcaoColuna.UnirColunas;
                case "ExcluirColuna": return AcaoColuna.ExcluirColuna;
                case "ConverterParaGrauDecimal": return AcaoColuna.ConverterParaGrauDecimal;
            }
            // Unknown, differently cased or null text lands here. "Nenhum" has no case above and
            // also reaches this line, which gives the same result, so a stored "Nenhum" still
            // round-trips.
            return AcaoColuna.Nenhum;
        }

        /// <summary>
        /// Returns the display label for a contract type through Lang.Label; SaaS uses the longer
        /// key SaaS_Software_as_a_Service rather than the member name. Any value without a case,
        /// including one cast from an integer outside the enum, returns an empty string rather than
        /// a label.
        /// </summary>
        public static string RetornaStringTipoDeContrato(TipoContrato tipoContrato)
        {
            switch (tipoContrato)
            {
                case TipoContrato.Perpetuo: return Lang.Label("Perpetuo");
                case TipoContrato.SaaS: return Lang.Label("SaaS_Software_as_a_Service");
                case TipoContrato.Temporario: return Lang.Label("Temporario");
            }
            return "";
        }

        /// <summary>
        /// Despite the Get prefix this formats rather than parses: it returns the Lang.Label text
        /// for a workflow type, with an empty string for anything other than Fluxo and Subfluxo.
        /// The Subfluxo key is the one RetornaStringTipoDeTarefa uses for TipoTarefa.Subfluxo, so
        /// both show identical text.
        /// </summary>
        public static string GetTipoWorkflow(TipoWorkflow tipo)
        {
            switch(tipo)
            {
                case TipoWorkflow.Fluxo: return Lang.Label("Fluxo");
                case TipoWorkflow.Subfluxo: return Lang.Label("Subfluxo");
            }

            return "";
        }
        /// <summary>
        /// Inverse of the string overload: writes each column action as its exact member name,
        /// never translated, so stored values do not depend on Lang.Label. When a member is added
        /// to AcaoColuna, both overloads need a matching case; otherwise the new action is written
        /// as "Nenhum" here or parsed as Nenhum there.
        /// </summary>
        public static string GetEnumAcaoColuna(AcaoColuna acaoColuna)
        {
            switch (acaoColuna)
            {
                case AcaoColuna.Nenhum: return "Nenhum";
                case AcaoColuna.AdicionarPrefixo: return "AdicionarPrefixo";
                case AcaoColuna.AdicionarSufixo: return "AdicionarSufixo";
                case AcaoColuna.AlterarMaiusculaMinuscula: return "AlterarMaiusculaMinuscula";
                case AcaoColuna.SubstituirTexto: return "SubstituirTexto";
                case AcaoColuna.SubstituirTextoArquivo: return "SubstituirTextoArquivo";
                case AcaoColuna.SubstituirVazios: return "SubstituirVazios";
                case AcaoColuna.SuprimirCaracteresDuplicados: return "SuprimirCaracteresDuplicados";
                case AcaoColuna.RemoverPrefixo: return "RemoverPrefixo";
                case AcaoColuna.RemoverSufixo: return "RemoverSufixo";
                case AcaoColuna.RemoverPrefixoTamanhoFixo: return "RemoverPrefixoTamanhoFixo";
                case AcaoColuna.RemoverSufixoTamanhoFixo: return "RemoverSufixoTamanhoFixo";
                case AcaoColuna.Truncar: return "Truncar";
                case AcaoColuna.Completar: return "Completar";
                case AcaoColuna.AplicarTrim: return "AplicarTrim";
                case AcaoColuna.AplicarMascara: return "AplicarMascara";
                case AcaoColuna.DuplicarColuna: return "DuplicarColuna";
                case AcaoColuna.DividirColuna: return "DividirColuna";
                case AcaoColuna.UnirColunas: return "UnirColunas";
                case AcaoColuna.ExcluirColuna: return "ExcluirColuna";
                case AcaoColuna.ConverterParaGrauDecimal: return "ConverterParaGrauDecimal";
            }

            // Out-of-range values are written as "Nenhum", the same text as the explicit Nenhum
            // case, so this method always returns a name the string overload accepts.
            return "Nenhum";
        }

        /// <summary>
        /// Parses a capitalisation choice by comparing the text with four Lang.Label results in
        /// order, calling Lang.Label again for every comparison; the first equal label wins. The
        /// input must equal the label text exactly, with the same case and spacing, so text saved
        /// under one label set only parses while Lang.Label returns the same strings. No match
        /// gives Nenhum.
        /// </summary>
        public static AcaoColunaCapitalizar GetEnumAcaoColunaCapitalizar(string nomeAcao)
        {
            // The comparison is against the label text Lang.Label returns, not against the key
            // itself, so the differently cased keys matter only for the lookup and the input must
            // match the returned text.
            if (nomeAcao == Lang.Label("TUDO_EM_MAIUSCULAS"))
            {
                return AcaoColunaCapitalizar.Maiusculas;
            }
            else if (nomeAcao == Lang.Label("tudo_em_minusculas"))
            {
                return AcaoColunaCapitalizar.Minusculas;
            }
            else if (nomeAcao == Lang.Label("Primeira_Letra_Das_Palavras_Em_Maiuscula"))
            {
                return AcaoColunaCapitalizar.PrimeiraMaiusculaPalavras;
            }
            else if (nomeAcao == Lang.Label("Primeira_letra_da_frase_em_maiuscula"))
            {
                return AcaoColunaCapitalizar.PrimeiraMaiusculaTexto;
            }

            return AcaoColunaCapitalizar.Nenhum;
        }

        /// <summary>
        /// Parses the truncation direction from one of two Lang.Label texts, anything else giving
        /// Nenhum. For example, text equal to the label for Da_direita_para_a_esquerda gives
        /// DireitaParaEsquerda.
        /// </summary>
        public static AcaoColunaTruncar GetEnumAcaoColunaTruncar(string nomeAcao)
        {
            if (nomeAcao == Lang.Label("Da_direita_para_a_esquerda"))
            {
                return AcaoColunaTruncar.DireitaParaEsquerda;
            }
            else if (nomeAcao == Lang.Label("Da_esquerda_para_a_direita"))
            {
                return AcaoColunaTruncar.EsquerdaParaDireita;
            }

            return AcaoColunaTruncar.Nenhum;
        }

        /// <summary>
        /// Parses the padding side from the A_esquerda and A_direita labels. GetEnumAcaoColunaTrim
        /// uses the same two keys, so one label string parses to a Completar or a Trim value
        /// depending only on which method the caller picks; the label itself carries no action
        /// type.
        /// </summary>
        public static AcaoColunaCompletar GetEnumAcaoColunaCompletar(string nomeAcao)
        {
            if (nomeAcao == Lang.Label("A_esquerda"))
            {
                return AcaoColunaCompletar.Esquerda;
            }
            else if (nomeAcao == Lang.Label("A_direita"))
            {
                return AcaoColunaCompletar.Direita;
            }

            return AcaoColunaCompletar.Nenhum;
        }

        /// <summary>
        /// Parses the trim side, adding the Ambos label to the two side labels shared with
        /// GetEnumAcaoColunaCompletar. Checks run left, right, then both, and the first equal label
        /// wins, so if two labels produced the same text the later one could never be returned.
        /// </summary>
        public static AcaoColunaTrim GetEnumAcaoColunaTrim(string nomeAcao)
        {
            if (nomeAcao == Lang.Label("A_esquerda"))
            {
                return AcaoColunaTrim.Esquerda;
            }
            else if (nomeAcao == Lang.Label("A_direita"))
            {
                return AcaoColunaTrim.Direita;
            }
            else if (nomeAcao == Lang.Label("Ambos"))
            {
                return AcaoColunaTrim.Ambos;
            }

            return AcaoColunaTrim.Nenhum;
        }

        /// <summary>
        /// Parses a search condition kind from its exact member name, compared case-sensitively and
        /// without Lang.Label.
        /// </summary>
        public static TipoCondicaoPesquisa GetEnumTipoCondicaoBusca(string tipoCondicao)
        {
            // The if-else chain behaves like a switch: each test is an exact ordinal comparison of
            // the whole string, and the first hit returns.
            if (tipoCondicao == "CondicaoCampo") return TipoCondicaoPesquisa.CondicaoCampo; else
            if (tipoCondicao == "CondicaoSoma") return TipoCondicaoPesquisa.CondicaoSoma; else
            if (tipoCondicao == "CondicaoContagem") return TipoCondicaoPesquisa.CondicaoContagem; else
            if (tipoCondicao == "CondicaoConjunto") return TipoCondicaoPesquisa.CondicaoConjunto;

            // The fallback is CondicaoCampo, the same value as the first match, so a caller cannot
            // tell "CondicaoCampo" from misspelt input; for example "condicaoSoma" yields
            // CondicaoCampo, not CondicaoSoma.
            return TipoCondicaoPesquisa.CondicaoCampo;
        }

        /// <summary>
        /// Parses a search operator from its translated label, or from the comparison sign that the
        /// visual query's condition editor (PesquisaVisualParametros) lists for it. It is the inverse of
        /// RetornaStringOperadorPesquisa, so both methods must pass the same label key for each
        /// operator for a round trip to work. Unmatched text gives IgualA, so a caller cannot tell
        /// a real "equals" apart from a failed parse.
        /// </summary>
        public static OperadorPesquisa GetEnumOperadorPesquisa(string operador)
        {
            // Each label is fetched from Lang.Label at the moment of comparison and tested for
            // exact equality, top to bottom, with the first match returned.
            if (operador == Lang.Label("Comeca_com"))
            {
                return OperadorPesquisa.ComecaCom;
            }
            else if (operador == Lang.Label("Contem"))
            {
                return OperadorPesquisa.Contem;
            }
            else if (operador == Lang.Label("Diferente_de") || operador == "<>")
            {
                    // Reached for the Diferente_de label or the literal "<>". The signs are
                    // compared as fixed text and never translated, so they parse the same under
                    // any label set. RetornaStringOperadorPesquisa emits only labels, so parsing
                    // "<>" and formatting the result yields the Diferente_de label, not "<>".
                    return OperadorPesquisa.DiferenteDe;
            }
            else if (operador == Lang.Label("Entre"))
            {
                return OperadorPesquisa.Entre;
            }
            else if (operador == Lang.Label("Esta_na_lista"))
            {
                return OperadorPesquisa.EstaNaLista;
            }
            else if (operador == Lang.Label("Esta_vazio"))
            {
                return OperadorPesquisa.EstaVazio;
            }
            else if (operador == Lang.Label("Igual_a"))
            {
                // Equality has no sign alternative; a bare "=" matches none of the branches and
                // still yields IgualA through the final return.
                return OperadorPesquisa.IgualA;
            }
            else if (operador == Lang.Label("Maior_que") || operador == ">")
            {
                // Only the single signs ">" and "<" reach these two branches; ">=" and "<=" are
                // different strings and fall through to the or-equal branches below, so the order
                // of the sign checks cannot misroute them.
                return OperadorPesquisa.MaiorQue;
            }
            else if (operador == Lang.Label("Menor_que") || operador == "<")
            {
                return OperadorPesquisa.MenorQue;
            }
            else if (operador == Lang.Label("Maior_ou_igual_a") || operador == ">=")
            {
                return OperadorPesquisa.MaiorOuIgualA;
            }
            else if (operador == Lang.Label("Menor_ou_igual_a") || operador == "<=")
            {
                return OperadorPesquisa.MenorOuIgualA;
            }
            else if (operador == Lang.Label("Nao_comeca_com"))
            {
                return OperadorPesquisa.NaoComecaCom;
            }
            else if (operador == Lang.Label("Nao_contem"))
            {
                return OperadorPesquisa.NaoContem;
            }
            else if (operador == Lang.Label("Nao_esta_vazio"))
            {
                return OperadorPesquisa.NaoEstaVazio;
            }
            else if (operador == Lang.Label("Nao_termina_com"))
            {
                return OperadorPesquisa.NaoTerminaCom;
            }
            else if (operador == Lang.Label("Termina_com"))
            {
                return OperadorPesquisa.TerminaCom;
            }
            else if (operador == Lang.Label("Comparacao_Semantica"))
            {
                return OperadorPesquisa.ComparacaoSemantica;
            }

            return OperadorPesquisa.IgualA;
        }

        /// <summary>
        /// Parses a database kind from its exact, case-sensitive name. The Postgre entry is spelt
        /// "Postgre", so longer or differently cased spellings do not match it and only reach the
        /// same value through the fallback.
        /// </summary>
        public static BancoDeDados GetEnumBancoDeDados(string bancoDeDados)
        {
            switch(bancoDeDados)
            {
                case "Oracle" : return BancoDeDados.Oracle;
                case "SqlServer" : return BancoDeDados.SqlServer;
                case "Postgre" : return BancoDeDados.Postgre;
                case "MySQL" : return BancoDeDados.MySQL;
                case "MariaDB": return BancoDeDados.MariaDB;
                case "SQLite" : return BancoDeDados.SQLite;
                case "DB2" : return BancoDeDados.DB2;
                case "Firebird" : return BancoDeDados.Firebird;
                case "Sybase" : return BancoDeDados.Sybase;
                case "Teradata" : return BancoDeDados.Teradata;
                case "Access" : return BancoDeDados.Access;
                case "H2" : return BancoDeDados.H2;
                case "Hive" : return BancoDeDados.Hive;
                case "OleDb" : return BancoDeDados.OleDb;
                case "Spark" : return BancoDeDados.Spark;
                case "LocalDB" : return BancoDeDados.LocalDB;
                case "Impala" : return BancoDeDados.Impala;
                case "SybaseIQ" : return BancoDeDados.SybaseIQ;
                case "Athena" : return BancoDeDados.Athena;

            }

            // Every unrecognised name becomes Postgre, so a typo such as "Oracel" silently selects
            // Postgre instead of failing. A caller that needs to detect bad input must check the
            // name before calling.
            return BancoDeDados.Postgre;
        }

        /// <summary>
        /// Parses an activity data type from a numeric code held as text and compared as an exact
        /// string, so "07" or " 7" do not equal "7". Only ten codes are mapped and they are not
        /// contiguous, so values between them, such as "4", are unknown here.
        /// </summary>
        public static TipoDadoAtividade GetTipoDadoAtividade(string valor)
        {
            switch (valor)
            {
                case "2": return TipoDadoAtividade.Altura;
                case "3": return TipoDadoAtividade.Peso;
                case "5": return TipoDadoAtividade.BatimentoCardiaco;
                case "7": return TipoDadoAtividade.Passos;
                case "8": return TipoDadoAtividade.Distancia;
                case "9": return TipoDadoAtividade.EnergiaResistencia;
                case "10": return TipoDadoAtividade.EnergiaAtiva;
                case "12": return TipoDadoAtividade.LancesDeEscada;
                case "75": return TipoDadoAtividade.DePe;
                case "79": return TipoDadoAtividade.Treino;
            }

            // Unknown codes fall back to Altura, the same result as code "2", so a caller cannot
            // tell that code from an unmapped one.
            return TipoDadoAtividade.Altura;
        } 

        /// <summary>
        /// Returns the Lang.Label file-type name for a tool, which differs from
        /// RetornaStringFerramenta for several tools. For example, Conjuntos gives the Conjunto
        /// key, Workflow gives Modelo_Workflow instead of Gestor_de_Casos, AnaliseDeVinculos gives
        /// Board, and ReconhecimentoFacial gives Face_Processada.
        /// </summary>
        public static string RetornaStringTipoDeArquivo(Ferramenta ferramenta)
        {
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos: return Lang.Label("Board");
                // PesquisaVisual and PesquisaVisualBoard fall through to one label, so both show
                // the same type name.
                case Ferramenta.PesquisaVisual:
                case Ferramenta.PesquisaVisualBoard: return Lang.Label("Pesquisa_Visual");
                case Ferramenta.PesquisaPontuada: return Lang.Label("Pesquisa_Pontuada");
                case Ferramenta.Conjuntos: return Lang.Label("Conjunto");
                case Ferramenta.Mapa: return Lang.Label("Mapa");
                case Ferramenta.Grafico: return Lang.Label("Grafico");
                case Ferramenta.GraficoModelo: return Lang.Label("Modelo_de_Grafico");
                case Ferramenta.Workflow: return Lang.Label("Modelo_Workflow");
                case Ferramenta.Importador: return Lang.Label("Importacao");
                case Ferramenta.ConfiguracaoBasesIntegradas: return Lang.Label("Configuracao_Bases_Integradas");
                case Ferramenta.ReconhecimentoFacial: return Lang.Label("Face_Processada");
                case Ferramenta.ConfiguracaoWebService:
                case Ferramenta.ExplodirBasesIntegradas:
                case Ferramenta.ExplodirSimba:
                case Ferramenta.ExplodirEnriquecimento:
                case Ferramenta.ExploradorCaseboard:
                case Ferramenta.ExploradorArquivos:
                case Ferramenta.CadastroRapido:
                case Ferramenta.PesquisaRapida:
                case Ferramenta.EnriquecimentoDeDados:
                case Ferramenta.PesquisaEmArquivos:
                case Ferramenta.PesquisaWeb:
                case Ferramenta.PesquisaWebServices:
                case Ferramenta.BancoDeInteligencia:
                case Ferramenta.Colab:
                case Ferramenta.BancoTemporario:
                case Ferramenta.BasesIntegradas:
                case Ferramenta.Simba:
                case Ferramenta.PadroesTemporais:
                case Ferramenta.RedesSociais:
                case Ferramenta.ReconhecimentoDigitais:
                // The listed tools and every value not named anywhere in this switch, such as
                // ExplodirBancoCaseboard, UsuariosEGrupos or Log, all return an empty string; the
                // explicit cases have the same effect as the default.
                default: return "";
            }
        }

        /// <summary>
        /// Returns the display name of a tool through Lang.Label. Unlike most formatters here, an
        /// unknown value does not give an empty string but the Caseboard label, so callers always
        /// get some text.
        /// </summary>
        public static string RetornaStringFerramenta(Ferramenta ferramenta)
        {
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos: return Lang.Label("Analise_de_Vinculos");
                case Ferramenta.PesquisaVisual: return Lang.Label("Pesquisa_Visual");
                case Ferramenta.PesquisaPontuada: return Lang.Label("Pesquisa_Pontuada");
                case Ferramenta.Conjuntos: return Lang.Label("Conjuntos");
                case Ferramenta.Mapa: return Lang.Label("Mapa");
                case Ferramenta.Grafico: return Lang.Label("Grafico");
                case Ferramenta.Workflow: return Lang.Label("Gestor_de_Casos");
                case Ferramenta.Importador: return Lang.Label("Importador");
                case Ferramenta.PesquisaVisualBoard: return Lang.Label("Pesquisa_Visual_Board");
                case Ferramenta.ConfiguracaoBasesIntegradas: return Lang.Label("Configuracao_Bases_Integradas");
                case Ferramenta.ConfiguracaoWebService: return Lang.Label("Configuracao_Web_Service");
                case Ferramenta.ExplodirBancoCaseboard: return Lang.Label("Explodir_Banco_Caseboard");
                case Ferramenta.ExplodirBasesIntegradas: return Lang.Label("Explodir_Banco_Caseboard");
                case Ferramenta.ExplodirSimba: return Lang.Label("Explodir_Simba");
                case Ferramenta.ExplodirEnriquecimento: return Lang.Label("Explodir_Enriquecimento");
                case Ferramenta.ExploradorCaseboard: return Lang.Label("Explorador_Caseboard");
                case Ferramenta.ExploradorArquivos: return Lang.Label("Explorador_Arquivos");
                case Ferramenta.CadastroRapido: return Lang.Label("Cadastro_Rapido");
                case Ferramenta.PesquisaRapida: return Lang.Label("Pesquisa_Rapida");
                case Ferramenta.EnriquecimentoDeDados: return Lang.Label("Enriquecimento_de_Dados");
                case Ferramenta.PesquisaEmArquivos: return Lang.Label("Pesquisa_em_Arquivos");
                case Ferramenta.PesquisaWeb: return Lang.Label("Pesquisa_Web");
                case Ferramenta.PesquisaWebServices: return Lang.Label("Pesquisa_Web_Services");
                case Ferramenta.BancoDeInteligencia: return Lang.Label("Banco_de_Inteligencia");
                case Ferramenta.Colab: return Lang.Label("Colab");
                case Ferramenta.BancoTemporario: return Lang.Label("Banco_Temporario");
                case Ferramenta.BasesIntegradas: return Lang.Label("Bases_Integradas");
                case Ferramenta.Simba: return Lang.Label("Simba");
                case Ferramenta.PadroesTemporais: return Lang.Label("Padroes_Temporais");
                case Ferramenta.GraficoModelo: return Lang.Label("Grafico_Modelo");
                case Ferramenta.RedesSociais: return Lang.Label("Redes_Sociais");
                case Ferramenta.ReconhecimentoDigitais: return Lang.Label("Reconhecimento_de_Digitais");
                case Ferramenta.ReconhecimentoFacial: return Lang.Label("Reconhecimento_Facial");
                case Ferramenta.UsuariosEGrupos: return Lang.Label("Administrador_de_Usuarios_E_Grupos");
                case Ferramenta.AdministradorDeLicencas: return Lang.Label("Administrador_de_Licencas");
                case Ferramenta.Log: return Lang.Label("Log");
                case Ferramenta.ExploradorCelular: return Lang.Label("Explorador_de_Celulares");
            }
            // Reached by any Ferramenta value without a case above, for example one cast from an
            // integer outside the enum.
            return Lang.Label("Caseboard");
        }

        /// <summary>
        /// Returns a fixed, untranslated identifier naming a tool's light colour. Several tools
        /// share a colour through fall-through: AnaliseDeVinculos with PesquisaVisualBoard,
        /// PesquisaVisual with ExplodirBancoCaseboard, Grafico with GraficoModelo, and
        /// ExplodirBasesIntegradas, ExplodirEnriquecimento and ExplodirSimba with their base tools.
        /// Nothing here checks the strings, so a misspelt name is returned as is.
        /// </summary>
        public static string RetornaStringCorClaraFerramenta(Ferramenta ferramenta)
        {
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                case Ferramenta.PesquisaVisualBoard: return "CorAnaliseVinculosClara";
                case Ferramenta.PesquisaVisual:
                case Ferramenta.ExplodirBancoCaseboard: return "CorPesquisaVisualClara";
                case Ferramenta.PesquisaPontuada: return "CorPesquisaVisualPontuadaClara";
                case Ferramenta.Conjuntos: return "CorConjuntosClara";
                case Ferramenta.Mapa: return "CorMapaClara";
                case Ferramenta.Grafico:
                case Ferramenta.GraficoModelo: return "CorGraficoClara";
                case Ferramenta.Workflow: return "CorWorkflowClara";
                case Ferramenta.Importador: return "CorImportadorClara";
                case Ferramenta.ConfiguracaoBasesIntegradas:
                case Ferramenta.BasesIntegradas:
                case Ferramenta.ExplodirBasesIntegradas: return "CorConfigurarBasesIntegradasClara";
                case Ferramenta.ConfiguracaoWebService: return "CorConfigurarWebServicesClara";
                case Ferramenta.ExploradorCaseboard:
                case Ferramenta.ExploradorArquivos: return "CorExploradorCaseboardClara";
                case Ferramenta.CadastroRapido: return "CorCadastroRapidoClara";
                case Ferramenta.PesquisaRapida: return "CorPesquisaRapidaClara";
                case Ferramenta.ExplodirEnriquecimento:
                case Ferramenta.EnriquecimentoDeDados: return "CorPesquisaEnriquecimentoDeDadosClara";
                case Ferramenta.PesquisaEmArquivos: return "CorPesquisasEmArquivosClara";
                case Ferramenta.PesquisaWeb: return "CorPesquisaWebClara";
                case Ferramenta.PesquisaWebServices: return "CorPesquisaWebServicesClara";
                case Ferramenta.BancoDeInteligencia: return "CorOutrosClara";
                case Ferramenta.Colab: return "CorInteligenciaCompartilhadaClara";
                case Ferramenta.BancoTemporario: return "CorBancoTemporarioClara";
                case Ferramenta.ExplodirSimba: 
                case Ferramenta.Simba: return "CorSimbaClara";
                case Ferramenta.PadroesTemporais: return "CorPadroesTemporaisClara";
                case Ferramenta.RedesSociais: return "CorRedesSociaisClara";
                case Ferramenta.ReconhecimentoDigitais: return "CorReconhecimentoDigitalClara";
                case Ferramenta.ReconhecimentoFacial: return "CorReconhecimentoFacialClara";
                case Ferramenta.UsuariosEGrupos: return "CorAdministrarGruposEUsuariosClara";
                case Ferramenta.AdministradorDeLicencas: return "CorGerenciaradorDeLicencasClara";
                case Ferramenta.Log: return "CorLogClara";
                case Ferramenta.ExploradorCelular: return "CorExploradorCelularClara";
            }
            // Unknown values give an empty string, unlike RetornaStringFerramenta, which falls
            // back to a label.
            return "";
        }

        /// <summary>
        /// Returns a fixed icon identifier for a tool. Most names end in _Cor, but the
        /// configuration and administration tools use _Hover names, BancoDeInteligencia uses
        /// Logomarca_Caseboard, and PesquisaWeb and PesquisaWebServices both map to
        /// PesquisaWeb_Cor. PesquisaVisualBoard, GraficoModelo, ExploradorArquivos and the Explodir
        /// entries other than ExplodirBancoCaseboard have no case and return an empty string.
        /// </summary>
        public static string RetornaStringIconeFerramenta(Ferramenta ferramenta)
        {
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos: return "AnaliseDeVinculos_Cor";
                case Ferramenta.PesquisaVisual: return "PesquisaVisual_Cor";
                case Ferramenta.PesquisaPontuada: return "PesquisaVisualPontuada_Cor";
                case Ferramenta.Conjuntos: return "Conjuntos_Cor";
                case Ferramenta.Mapa: return "Mapa_Cor";
                case Ferramenta.Grafico: return "Grafico_Cor";
                case Ferramenta.Workflow: return "WorkFlow_Cor";
                case Ferramenta.Importador: return "ImportarDados_Cor";
                case Ferramenta.ConfiguracaoBasesIntegradas: return "Config_BasesIntegradas_Hover";
                case Ferramenta.ConfiguracaoWebService: return "Config_IntegracaoWebServices_Cor";
                case Ferramenta.ExploradorCaseboard: return "ExploradorCaseboard_Cor";
                case Ferramenta.CadastroRapido: return "CadastroRapido_Cor";
                case Ferramenta.PesquisaRapida: return "PesquisaRapida_Cor";
                case Ferramenta.EnriquecimentoDeDados: return "EnriquecimentoDeDados_Cor";
                case Ferramenta.PesquisaEmArquivos: return "PesquisaEmArquivos_Cor";
                case Ferramenta.PesquisaWeb: return "PesquisaWeb_Cor";
                case Ferramenta.PesquisaWebServices: return "PesquisaWeb_Cor";
                case Ferramenta.Colab: return "BaseDeInteligenciaCompartilhada_Cor";
                case Ferramenta.BancoTemporario: return "BancoTemporario_Cor";
                case Ferramenta.BasesIntegradas: return "BasesIntegradas_Cor";
                case Ferramenta.BancoDeInteligencia: return "Logomarca_Caseboard";
                case Ferramenta.Simba: return "Simba_Cor";
                case Ferramenta.PadroesTemporais: return "PadroesTemporais_Cor";
                case Ferramenta.RedesSociais: return "RedesSociais_Cor";
                case Ferramenta.ReconhecimentoDigitais: return "ReconhecimentoDigitais_Cor";
                case Ferramenta.ReconhecimentoFacial: return "ReconhecimentoFacial_Cor";
                case Ferramenta.UsuariosEGrupos: return "Config_AdministracaoUsuarios_Hover";
                case Ferramenta.AdministradorDeLicencas: return "Config_AdmLicencas_Hover";
                case Ferramenta.Log: return "Log_Cor";
                case Ferramenta.ExploradorCelular: return "ExploradorCelulares_Cor";
                case Ferramenta.ExplodirBancoCaseboard: return "Explodir";
            }
            return "";
        }

        /// <summary>
        /// Returns a fixed lowercase, cb-prefixed name for ten tools, with Grafico and
        /// GraficoModelo sharing cbgrafico. Every other tool, including Importador and all the
        /// Explodir entries, returns an empty string, so a caller building text from the result
        /// gets an empty name for those tools.
        /// </summary>
        public static string RetornaStringTabelaFerramenta(Ferramenta ferramenta)
        {
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos: return "cbboard";
                case Ferramenta.PesquisaVisual: return "cbpesquisavisual";
                case Ferramenta.PesquisaPontuada: return "cbpesquisavisualpontuada";
                case Ferramenta.Conjuntos: return "cbconjunto";
                case Ferramenta.Mapa: return "cbmapa";
                case Ferramenta.Grafico:
                case Ferramenta.GraficoModelo: return "cbgrafico";
                case Ferramenta.Workflow: return "cbworkflow";
                case Ferramenta.ConfiguracaoBasesIntegradas: return "cbbasesintegradas";
                case Ferramenta.ConfiguracaoWebService: return "cbwebservices";
            }
            return "";
        }

        /// <summary>
        /// Returns the display label for a field data type through Lang.Label. Several keys differ
        /// from the member names by added underscores and words, such as Data_Hora, Numero_Decimal
        /// and Foto_de_Identificacao. Unknown values return an empty string.
        /// </summary>
        public static string RetornaStringTipoDeDado(TipoDeDado tipo)
        {
            switch (tipo)
            {
                case TipoDeDado.Texto: return Lang.Label("Texto");
                case TipoDeDado.Memorando: return Lang.Label("Memorando");
                case TipoDeDado.Data: return Lang.Label("Data");
                case TipoDeDado.Hora: return Lang.Label("Hora");
                case TipoDeDado.DataHora: return Lang.Label("Data_Hora");
                case TipoDeDado.NumeroDecimal: return Lang.Label("Numero_Decimal");
                case TipoDeDado.NumeroInteiro: return Lang.Label("Numero_Inteiro");
                case TipoDeDado.NumeroLongo: return Lang.Label("Numero_Longo");
                case TipoDeDado.Valor: return Lang.Label("Valor");
                case TipoDeDado.SimNao: return Lang.Label("Sim_Nao");
                case TipoDeDado.Arquivo: return Lang.Label("Arquivo");
                case TipoDeDado.FotoIdentificacao: return Lang.Label("Foto_de_Identificacao");
                case TipoDeDado.Lista: return Lang.Label("Lista");
                case TipoDeDado.ListaPadrao: return Lang.Label("Lista_Padrao");
                case TipoDeDado.Hiperlink: return Lang.Label("Hiperlink");
                case TipoDeDado.Binario: return Lang.Label("Binario");
                case TipoDeDado.Pasta: return Lang.Label("Pasta");
                case TipoDeDado.Identificador: return Lang.Label("Identificador");
                case TipoDeDado.Digital: return Lang.Label("Digital");

            }

            return "";
        }

        /// <summary>
        /// Returns the label for an ArquivoExplorador kind. Any kind without a case returns the
        /// generic Arquivo label rather than an empty string, so every input gets displayable text.
        /// </summary>
        public static string RetornaStringTipoDeArquivoExploradorDeCelulares(ArquivoExplorador tipo)
        {
            switch (tipo)
            {
                case ArquivoExplorador.BancoDeDados: return Lang.Label("Banco_de_Dados");
                case ArquivoExplorador.Texto: return Lang.Label("Texto");
                case ArquivoExplorador.Documento: return Lang.Label("Documento");
                case ArquivoExplorador.Configuracao: return Lang.Label("Configuracao");
                case ArquivoExplorador.Aplicativo: return Lang.Label("Aplicativo");
                case ArquivoExplorador.Audio: return Lang.Label("Audio");
            }

            return Lang.Label("Arquivo");
        }

        /// <summary>
        /// Returns the label for a task type; unknown values fall back to the Generico label, so an
        /// unmapped type and TipoTarefa.Generico display identically.
        /// </summary>
        public static string RetornaStringTipoDeTarefa(TipoTarefa tipo)
        {
            switch (tipo)
            {
                case TipoTarefa.Generico: return Lang.Label("Generico");
                case TipoTarefa.Servico: return Lang.Label("Servico");
                case TipoTarefa.Manual: return Lang.Label("Manual");
                case TipoTarefa.RegraDeNegocio: return Lang.Label("Regra_de_Negocio");
                case TipoTarefa.Usuario: return Lang.Label("Usuario");
                case TipoTarefa.Script: return Lang.Label("Script");
                case TipoTarefa.Subfluxo: return Lang.Label("Subfluxo");
            }

            return Lang.Label("Generico");
        }

        /// <summary>
        /// Returns a fixed, untranslated arrow for a link direction: "-" for none, "-&gt;" origin
        /// to destination, "&lt;-" destination to origin, "&lt;-&gt;" both ways. Unknown values
        /// return "-", the same as SemDirecao.
        /// </summary>
        public static string RetornaStringDirecaoDaLigacao(DirecaoDaLigacao direcao)
        {
            switch (direcao)
            {
                case DirecaoDaLigacao.SemDirecao: return "-";
                case DirecaoDaLigacao.OrigemParaDestino: return "->";
                case DirecaoDaLigacao.DestinoParaOrigem: return "<-";
                case DirecaoDaLigacao.Bidirecional: return "<->";
            }

            return "-";
        }

        /// <summary>
        /// Takes a nullable entity type; null skips the switch and returns an empty string, as does
        /// any value without a case. Label keys do not always follow the lower-case member names.
        /// For example, parente uses Parentes, veiculoOnline uses Veiculos_Online and
        /// situacaoreceita uses Situacao_na_Receita. Most veiculo sub-entries drop the prefix, so
        /// veiculodebito shows the Debito label.
        /// </summary>
        public static string RetornaStringTipoEntidadeED(TipoEntidadeED? tipoEntidade)
        {
            if (tipoEntidade != null)
            {
                switch (tipoEntidade)
                {
                    case TipoEntidadeED.contabancaria: return Lang.Label("Conta_Bancaria");
                    case TipoEntidadeED.imovel: return Lang.Label("Imovel");
                    case TipoEntidadeED.alerta: return Lang.Label("Alerta");
                    case TipoEntidadeED.pessoa: return Lang.Label("Pessoa");
                    case TipoEntidadeED.endereco: return Lang.Label("Endereco");
                    case TipoEntidadeED.telefone: return Lang.Label("Telefone");
                    case TipoEntidadeED.email: return Lang.Label("Email");
                    case TipoEntidadeED.empresa: return Lang.Label("Empresa");
                    case TipoEntidadeED.situacaoreceita: return Lang.Label("Situacao_na_Receita");
                    case TipoEntidadeED.obito: return Lang.Label("Obito");
                    case TipoEntidadeED.ccf: return Lang.Label("CCF");
                    case TipoEntidadeED.veiculo: return Lang.Label("Veiculo");
                    case TipoEntidadeED.veiculocomunicacaodevenda: return Lang.Label("Comunicacao_de_Venda");
                    case TipoEntidadeED.veiculodebito: return Lang.Label("Debito");
                    case TipoEntidadeED.veiculogravame: return Lang.Label("Gravame");
                    case TipoEntidadeED.veiculoleilao: return Lang.Label("Leilao");
                    case TipoEntidadeED.veiculosinistro: return Lang.Label("Sinistro");
                    case TipoEntidadeED.veiculorestricao: return Lang.Label("Restricao");
                    case TipoEntidadeED.renda: return Lang.Label("Renda");
                    case TipoEntidadeED.veiculoOnline: return Lang.Label("Veiculos_Online");
                    case TipoEntidadeED.foto: return Lang.Label("Foto");
                    case TipoEntidadeED.documento: return Lang.Label("Documento");
                    case TipoEntidadeED.movimentacao: return Lang.Label("Movimentacao");
                    case TipoEntidadeED.inss: return Lang.Label("INSS");
                    case TipoEntidadeED.peca: return Lang.Label("Peca");
                    case TipoEntidadeED.mandadoprisao: return Lang.Label("Mandado_de_Prisao");
                    case TipoEntidadeED.processo: return Lang.Label("Processo");
                    case TipoEntidadeED.tribunal: return Lang.Label("Tribunal");
                    case TipoEntidadeED.parente: return Lang.Label("Parentes");
                    case TipoEntidadeED.advogado: return Lang.Label("Advogado");
                }
            }

            return "";
        }

        /// <summary>
        /// Returns the edition label; the Light member uses the Lite key, so the member name itself
        /// is never passed to Lang.Label. Unknown values return an empty string.
        /// </summary>
        public static string RetornaStringVersaoCaseboard(VersaoCaseboard versaoCaseboard)
        {
            switch (versaoCaseboard)
            {
                case VersaoCaseboard.Enterprise: return Lang.Label("Enterprise");
                case VersaoCaseboard.Standard: return Lang.Label("Standard");
                case VersaoCaseboard.Pro: return Lang.Label("Pro");
                case VersaoCaseboard.Light: return Lang.Label("Lite");
                case VersaoCaseboard.Premium: return Lang.Label("Premium");
            }

            return "";
        }

        /// <summary>
        /// Returns the label for an operation status; unknown values give an empty string.
        /// </summary>
        public static string RetornaStringStatusOperacaoTelefonica(StatusOperacao status)
        {
            switch (status)
            {
                case StatusOperacao.EmEspera: return Lang.Label("Em_Espera");
                case StatusOperacao.Iniciado: return Lang.Label("Iniciado");
                case StatusOperacao.Finalizado: return Lang.Label("Finalizado");
                case StatusOperacao.Pausado: return Lang.Label("Pausado");
                case StatusOperacao.Cancelado: return Lang.Label("Cancelado");
            }

            return "";
        }

        /// <summary>
        /// Returns the label for a face data source. The keys do not echo the member names:
        /// BancoDeDados shows Base_de_Inteligencia, Pasta the plural Pastas, and Video the generic
        /// Arquivo label. Unknown values give an empty string.
        /// </summary>
        public static string RetornaStringFonteDeDadosFaces(FonteDeDadosFaces fonteDeDados)
        {
            switch (fonteDeDados)
            {
                case FonteDeDadosFaces.BancoDeDados: return Lang.Label("Base_de_Inteligencia");
                case FonteDeDadosFaces.Pasta: return Lang.Label("Pastas");
                case FonteDeDadosFaces.Video: return Lang.Label("Arquivo");
            }

            return "";
        }

        /// <summary>
        /// Only labels are produced, never the comparison signs the parser also accepts; an
        /// operator value without a case returns an empty string.
        /// </summary>
        public static string RetornaStringOperadorPesquisa(OperadorPesquisa operador)
        {
            switch(operador)
            {
                case OperadorPesquisa.ComecaCom: return Lang.Label("Comeca_com");
                case OperadorPesquisa.Contem: return Lang.Label("Contem"); 
                case OperadorPesquisa.DiferenteDe: return Lang.Label("Diferente_de"); 
                case OperadorPesquisa.Entre: return Lang.Label("Entre");
                case OperadorPesquisa.EstaNaLista: return Lang.Label("Esta_na_lista");
                case OperadorPesquisa.EstaVazio: return Lang.Label("Esta_vazio");
                case OperadorPesquisa.IgualA: return Lang.Label("Igual_a");
                case OperadorPesquisa.MaiorQue: return Lang.Label("Maior_que");
                case OperadorPesquisa.MenorQue: return Lang.Label("Menor_que");
                case OperadorPesquisa.MaiorOuIgualA: return Lang.Label("Maior_ou_igual_a");
                case OperadorPesquisa.MenorOuIgualA: return Lang.Label("Menor_ou_igual_a");
                case OperadorPesquisa.NaoComecaCom: return Lang.Label("Nao_comeca_com");
                case OperadorPesquisa.NaoContem: return Lang.Label("Nao_contem");
                case OperadorPesquisa.NaoEstaVazio: return Lang.Label("Nao_esta_vazio");
                case OperadorPesquisa.NaoTerminaCom: return Lang.Label("Nao_termina_com");
                case OperadorPesquisa.TerminaCom: return Lang.Label("Termina_com");
                case OperadorPesquisa.ComparacaoSemantica: return Lang.Label("Comparacao_Semantica");
            }

            return "";
        }

        /// <summary>
        /// Returns the label for a user type. UserAdmin uses Administrador_de_Usuarios, which is
        /// distinct from the Administrador label shown for Administrador. Unknown values give an
        /// empty string.
        /// </summary>
        public static string RetornaStringTipoDeUsuarioCaseboard(UsuarioCaseboard tipoUsuario)
        {
            switch(tipoUsuario)
            {
                case UsuarioCaseboard.UserAdmin: return Lang.Label("Administrador_de_Usuarios");
                case UsuarioCaseboard.Administrador: return Lang.Label("Administrador");
                case UsuarioCaseboard.Comum: return Lang.Label("Comum");
            }

            return "";
        }
    }
}
