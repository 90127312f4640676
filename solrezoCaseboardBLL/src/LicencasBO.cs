/*
 * Loads and rewrites the licence store: three tables named definition, location and value, whose
 * rows hold encrypted JSON blobs. GetRegistrosBanco decrypts every row into a
 * RegistroServidorLicenca and tags the rows that yield no object as TipoRegistroBDLic.om. It keeps
 * their length so they can be overwritten or dropped later. EfetivarAlteracoes takes that list
 * back after callers set AcaoBanco. It runs deletes, then updates, then inserts. Each step also
 * rewrites or deletes some of the om rows, taken from one shared list that shrinks as it goes. The
 * Criar* methods build the raw SQL text that LicencasDAL.ExecuteNonQuery runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Caseboard.DAL;
using System.Data;
using Newtonsoft.Json;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using _solrezo.Languages;

namespace _solrezo.Caseboard.BLL
{
    public class LicencasBO
    {
        /// <summary>
        /// Turns each row into a column-name to string map. Every cell goes through ToString, so
        /// DBNull becomes an empty string. An empty table gives an empty list.
        /// </summary>
        public static List<Dictionary<string, string>> GetDataTableDictionaryList(DataTable dt)
        {
            var result = dt.AsEnumerable().Select(row => dt.Columns.Cast<DataColumn>().ToDictionary(
                column => column.ColumnName,
                column => row[column].ToString()
            )).ToList();
            return result;
        }

        /// <summary>
        /// Each database row can hold several encrypted columns. They share one
        /// RegistroServidorLicenca, and every column that decrypts and matches a case overwrites
        /// Objeto, Tipo, Tabela and ChavePrimaria, so the last such column in property order wins.
        /// A row where no column produced an object comes back tagged om with its size instead.
        /// </summary>
        public static List<RegistroServidorLicenca> GetRegistrosBanco(Conexao conexao)
        {
            List<RegistroServidorLicenca> registros = new List<RegistroServidorLicenca>();

            // Oracle returns unquoted identifiers in upper case, so the prefixes used to find the
            // encrypted columns, the table name and the key column change case with the provider.
            string col = conexao.Tipo == BancoDeDados.Oracle ? "COL" : "col";
            string tabela = conexao.Tipo == BancoDeDados.Oracle ? "TABELA" : "tabela";
            string _chave = conexao.Tipo == BancoDeDados.Oracle ? "CHAVE" : "chave";
            try
            {
                DataTable dt = new LicencasDAL(conexao).GetRegistrosBanco();
                // The table is round-tripped through JSON only so that each row can be walked as a
                // JObject whose properties are matched by name prefix.
                JArray json = JArray.Parse(JsonConvert.SerializeObject(GetDataTableDictionaryList(dt)));
                dt.Dispose();
                foreach (JObject jsonRegistro in json)
                {

                    RegistroServidorLicenca registro = new RegistroServidorLicenca();
                    // Only columns whose name starts with the col prefix are decrypted. The tabela
                    // and chave columns are read for each row that produces a record.
                    foreach (var propertyRegistro in jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(col)))
                    {
                        string regCript = propertyRegistro.Value.ToString();
                        // Any exception in this block is swallowed for this column alone: a failed
                        // decrypt, missing content or value properties, or a JSON error. Objeto
                        // then keeps whatever an earlier column set, or stays null.
                        try
                        {
                            // The first decryption yields a wrapper object. Its "content" property
                            // holds a second encrypted payload, and its "value" property selects
                            // the payload type.
                            JObject regDecript = JObject.Parse(_solrezo.Caseboard.SEC.Crypto4sec.Decifrar(regCript.ToString(), "CHAVE_LICENCA_PLACEHOLDER"));
                            string regDecryptBase64 = regDecript.Properties().Where(prop => prop.Name.StartsWith("content")).FirstOrDefault().Value.ToString();
                            // A wrapper whose value is "4" is skipped without a second decryption.
                            // Values with no case below, such as "6", also leave the record
                            // untouched. Either way, the row becomes om if no other column fills
                            // it.
                            if (regDecript.Properties().Where(prop => prop.Name.StartsWith("value")).FirstOrDefault().Value.ToString() != "4")
                            {
                                string regJson = Crypto4sec.Decifrar(regDecryptBase64, "CHAVE_LICENCA_PLACEHOLDER");
                                switch (regDecript.Properties().Where(prop => prop.Name.StartsWith("value")).FirstOrDefault().Value.ToString())
                                {
                                    case "0":
                                        Usuario usuario = JsonConvert.DeserializeObject<Usuario>(regJson);
                                        usuario.CorririrTipoDeUsuario();
                                        registro.Tipo = TipoRegistroBDLic.io;
                                        registro.Tabela = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(tabela)).FirstOrDefault().Value.ToString();
                                        registro.ChavePrimaria = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(_chave)).FirstOrDefault().Value.ToString();
                                        registro.Objeto = usuario;
                                        break;
                                    case "1":
                                        // Cuts the raw text between "Ferramentas":" and
                                        // ","VersaoCaseboard. If either marker is missing, IndexOf
                                        // returns -1 and Substring throws, which the catch above
                                        // absorbs.
                                        string ferramentasString = regJson.Substring(regJson.IndexOf("\"Ferramentas\":\"") + "\"Ferramentas\":\"".Length, regJson.IndexOf("\",\"VersaoCaseboard") - regJson.IndexOf("\"Ferramentas\":\"") - "\"Ferramentas\":\"".Length);
                                        // Short tool strings are padded with '1' up to 50
                                        // characters before deserializing. For example, "1010"
                                        // becomes "1010" followed by 46 ones. Replace swaps every
                                        // occurrence of the short text in the JSON, not only the
                                        // field.
                                        if (ferramentasString.Length < 50)
                                        {
                                            string ferramentasCompletadaString = ferramentasString.PadRight(50, '1');
                                            regJson = regJson.Replace(ferramentasString, ferramentasCompletadaString);
                                        }
                                        LicencaBancoDeLicencas licBancoLic = JsonConvert.DeserializeObject<LicencaBancoDeLicencas>(regJson);
                                        registro.Tipo = TipoRegistroBDLic.ca;
                                        registro.Tabela = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(tabela)).FirstOrDefault().Value.ToString();
                                        registro.ChavePrimaria = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(_chave)).FirstOrDefault().Value.ToString();
                                        registro.Objeto = licBancoLic;
                                        break;
                                    case "2":
                                        Grupo grupo = JsonConvert.DeserializeObject<Grupo>(regJson);
                                        registro.Tipo = TipoRegistroBDLic.po;
                                        registro.Tabela = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(tabela)).FirstOrDefault().Value.ToString();
                                        registro.ChavePrimaria = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(_chave)).FirstOrDefault().Value.ToString();
                                        registro.Objeto = grupo;
                                        break;
                                    case "3":
                                        GrupoDeLicencas grupoDeLicencas = JsonConvert.DeserializeObject<GrupoDeLicencas>(regJson);
                                        registro.Tipo = TipoRegistroBDLic.gl;
                                        registro.Tabela = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(tabela)).FirstOrDefault().Value.ToString();
                                        registro.ChavePrimaria = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(_chave)).FirstOrDefault().Value.ToString();
                                        registro.Objeto = grupoDeLicencas;
                                        break;
                                    case "5":
                                        LicencaOffline licencaOffline = JsonConvert.DeserializeObject<LicencaOffline>(regJson);
                                        registro.Tipo = TipoRegistroBDLic.ne;
                                        registro.Tabela = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(tabela)).FirstOrDefault().Value.ToString();
                                        registro.ChavePrimaria = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(_chave)).FirstOrDefault().Value.ToString();
                                        registro.Objeto = licencaOffline;
                                        break;
                                    case "7":
                                        PoliticaDeSenha politicaDeSenhas = JsonConvert.DeserializeObject<PoliticaDeSenha>(regJson);
                                        registro.Tipo = TipoRegistroBDLic.ps;
                                        registro.Tabela = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(tabela)).FirstOrDefault().Value.ToString();
                                        registro.ChavePrimaria = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(_chave)).FirstOrDefault().Value.ToString();
                                        registro.Objeto = politicaDeSenhas;
                                        break;
                                    case "8":
                                        ParametrosSenha parametrosDeSenhas = JsonConvert.DeserializeObject<ParametrosSenha>(regJson);
                                        registro.Tipo = TipoRegistroBDLic.pa;
                                        registro.Tabela = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(tabela)).FirstOrDefault().Value.ToString();
                                        registro.ChavePrimaria = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(_chave)).FirstOrDefault().Value.ToString();
                                        registro.Objeto = parametrosDeSenhas;
                                        break;
                                    case "9":
                                        ParametrosFerramentas parametrosFerramentas = JsonConvert.DeserializeObject<ParametrosFerramentas>(regJson);
                                        registro.Tipo = TipoRegistroBDLic.pf;
                                        registro.Tabela = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(tabela)).FirstOrDefault().Value.ToString();
                                        registro.ChavePrimaria = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(_chave)).FirstOrDefault().Value.ToString();
                                        registro.Objeto = parametrosFerramentas;
                                        break;
                                }
                            }
                        }
                        catch { }
                    }
                    // Rows that produced an object are returned as decoded records. All others are
                    // returned as om entries that carry only their location and size.
                    if (registro.Objeto != null)
                    {
                        registros.Add(registro);
                    }
                    else
                    {
                        RegistroServidorLicenca registroFalso = new RegistroServidorLicenca
                        {
                            Tipo = TipoRegistroBDLic.om,
                            Tabela = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(tabela)).FirstOrDefault().Value.ToString(),
                            ChavePrimaria = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(_chave)).FirstOrDefault().Value.ToString(),
                            TamanhoRegistro = jsonRegistro.Properties().Where(prop => prop.Name.StartsWith(col)).First().Value.ToString().Length
                        };
                        registros.Add(registroFalso);
                    }
                }
                return registros;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static int GetNovoID(Conexao conexao)
        {
            LicencasDAL conexaoDAL = new LicencasDAL(conexao);
            return conexaoDAL.GetNovoID();
        }

        /// <summary>
        /// The om entries are collected once and passed by reference to all three phases. Each
        /// phase removes the om rows it touches, so a row is never reused within one call. Phases
        /// run in a fixed order: delete, update, insert.
        /// </summary>
        public static void EfetivarAlteracoes(Conexao conexao, List<RegistroServidorLicenca> registros)
        {
            List<RegistroServidorLicenca> aleatorios = (from reg in registros
                                                        where reg.Tipo == TipoRegistroBDLic.om
                                                        select reg).ToList();
            List<RegistroServidorLicenca> registrosDeletar = (from reg in registros
                                                              where reg.AcaoBanco == AcaoNoBanco.Deletar
                                                              select reg).ToList();
            List<RegistroServidorLicenca> registrosAlterar = (from reg in registros
                                                              where reg.AcaoBanco == AcaoNoBanco.Atualizar
                                                              select reg).ToList();
            List<RegistroServidorLicenca> registrosInserir = (from reg in registros
                                                              where reg.AcaoBanco == AcaoNoBanco.Inserir
                                                              select reg).ToList();
            LicencasDAL conexaoDAL = new LicencasDAL(conexao);

            // Each phase is skipped when it has no records. In that case it consumes no om rows.
            if (registrosDeletar.Count > 0)
            {
                DeletarRegistros(conexaoDAL, registrosDeletar, aleatorios);
            }
            if (registrosAlterar.Count > 0)
            {
                AlterarRegistros(conexaoDAL, registrosAlterar, aleatorios);
            }
            if (registrosInserir.Count > 0)
            {
                InserirRegistros(conexaoDAL, registrosInserir, aleatorios);
            }
        }

        /// <summary>
        /// A "deleted" record's row is not removed. It is overwritten with three om-tagged filler
        /// entries the size of its encrypted form. One separate om row is dropped for each record,
        /// so the row count still falls by one.
        /// </summary>
        private static void DeletarRegistros(LicencasDAL conexaoDAL, List<RegistroServidorLicenca> registrosDeletar, List<RegistroServidorLicenca> aleatorios)
        {
            Random rnd = new Random();
            foreach (RegistroServidorLicenca registro in registrosDeletar)
            {
                string valorCriptografado = _solrezo.Caseboard.SEC.Crypto4sec.Cifrar(JsonConvert.SerializeObject(registro.Objeto), "CHAVE_LICENCA_PLACEHOLDER");
                // ExcluirRegistroAleatorio calls First, which throws when no om rows remain. So
                // each record here needs at least one om row still in the list.
                ExcluirRegistroAleatorio(conexaoDAL, aleatorios);
                AlterarRegistro(conexaoDAL, StringHelper.retornaStringAleatoria(valorCriptografado.Length, rnd), TipoRegistroBDLic.om, registro.Tabela, registro.ChavePrimaria);
            }
        }

        /// <summary>
        /// Each record is re-encrypted and written back over its own row. Then up to two om rows
        /// are refreshed with new filler.
        /// </summary>
        private static void AlterarRegistros(LicencasDAL conexaoDAL, List<RegistroServidorLicenca> registrosAlterar, List<RegistroServidorLicenca> aleatorios)
        {
            foreach (RegistroServidorLicenca registro in registrosAlterar)
            {
                string valorCriptografado = _solrezo.Caseboard.SEC.Crypto4sec.Cifrar(JsonConvert.SerializeObject(registro.Objeto), "CHAVE_LICENCA_PLACEHOLDER");
                AlterarRegistro(conexaoDAL, valorCriptografado, registro.Tipo, registro.Tabela, registro.ChavePrimaria);
                AlterarRegistroAleatorio(conexaoDAL, aleatorios, 2);
            }
        }

        /// <summary>
        /// Each insert adds two rows holding six entries and then drops one om row, so the net row
        /// count grows by one per record.
        /// </summary>
        private static void InserirRegistros(LicencasDAL conexaoDAL, List<RegistroServidorLicenca> registrosInserir, List<RegistroServidorLicenca> aleatorios)
        {
            foreach (RegistroServidorLicenca registro in registrosInserir)
            {
                string valorCriptografado = _solrezo.Caseboard.SEC.Crypto4sec.Cifrar(JsonConvert.SerializeObject(registro.Objeto), "CHAVE_LICENCA_PLACEHOLDER");
                GravarRegistroComAleatorios(conexaoDAL, valorCriptografado, registro.Tipo);
                AlterarRegistroAleatorio(conexaoDAL, aleatorios, 1);
                // Runs after AlterarRegistroAleatorio has already removed one om entry. Starting
                // from exactly one om row, the update takes it and this call finds an empty list
                // and throws, so each insert needs two om entries left.
                ExcluirRegistroAleatorio(conexaoDAL, aleatorios);
            }
        }

        /// <summary>
        /// The real entry is mixed with five filler entries of the same length. After shuffling,
        /// they are split three and three across two INSERT statements, so the real entry can land
        /// in either row.
        /// </summary>
        private static void GravarRegistroComAleatorios(LicencasDAL conexaoDAL, string valorCriptografado, TipoRegistroBDLic tipo)
        {
            Random rnd = new Random();
            List<string> colunasCriptografadas = new List<string>();
            colunasCriptografadas.Add(Licenca.GetJsonLicencaCifrada(valorCriptografado, tipo, rnd));
            for (int i = 0; i < 5; i++)
            {
                string valorCriptografadoRandom = StringHelper.retornaStringAleatoria(valorCriptografado.Length, rnd);
                colunasCriptografadas.Add(Licenca.GetJsonLicencaCifrada(valorCriptografadoRandom, TipoRegistroBDLic.om, rnd));
            }
            colunasCriptografadas = colunasCriptografadas.OrderBy(x => rnd.Next()).ToList();
            // Each table name appears three times, so the shuffled first pick is equally likely to
            // be any of the three tables.
            List<string> tabelas = new List<string> { "definition", "location", "value", "value", "location", "definition", "location", "definition", "value" };
            string str1 = CriarSQLInsertTabelaLicencas(tabelas.OrderBy(x => rnd.Next()).ToList()[0], colunasCriptografadas.Take(3).ToList(), conexaoDAL.conexao.GetSchema());
            // Uses the unshuffled list, so the second insert goes to tabelas[1], which is
            // "location".
            string str2 = CriarSQLInsertTabelaLicencas(tabelas[1], colunasCriptografadas.Skip(3).Take(3).ToList(), conexaoDAL.conexao.GetSchema());
            string queryFinal = $"{str1}; {str2}";
            // Oracle will not run two statements separated by a semicolon in one command. The pair
            // is wrapped as BEGIN INSERT...; INSERT...; END; so it runs as one anonymous PL/SQL
            // block.
            if (conexaoDAL.conexao.Tipo == BancoDeDados.Oracle)
            {
                queryFinal = $"BEGIN {queryFinal}";
                queryFinal += "; END;";
            }
            conexaoDAL.ExecuteNonQuery(queryFinal);
        }

        /// <summary>
        /// Rewrites one existing row with three shuffled entries: the given value tagged with tipo,
        /// plus two fillers of the same length tagged om. The three-entry list matches the three
        /// SET columns in CriarSQLUpdateTabelaLicencas.
        /// </summary>
        private static void AlterarRegistro(LicencasDAL conexaoDAL, string valorCriptografado, TipoRegistroBDLic tipo, string tabela, string chavePrimaria)
        {
            Random rnd = new Random();
            List<string> colunasCriptografadas = new List<string>();
            colunasCriptografadas.Add(Licenca.GetJsonLicencaCifrada(valorCriptografado, tipo, rnd));
            for (int i = 0; i < 2; i++)
            {
                string valorCriptografadoRandom = StringHelper.retornaStringAleatoria(valorCriptografado.Length, rnd);
                colunasCriptografadas.Add(Licenca.GetJsonLicencaCifrada(valorCriptografadoRandom, TipoRegistroBDLic.om, rnd));
            }
            colunasCriptografadas = colunasCriptografadas.OrderBy(x => rnd.Next()).ToList();
            string str = CriarSQLUpdateTabelaLicencas(tabela, colunasCriptografadas, chavePrimaria, conexaoDAL.conexao.GetSchema());
            conexaoDAL.ExecuteNonQuery(str);
        }

        /// <summary>
        /// The quantity is clamped to the om entries left. For example, a request for 2 with 1 left
        /// rewrites only one row. Each chosen row gets three om fillers sized by its
        /// TamanhoRegistro.
        /// </summary>
        private static void AlterarRegistroAleatorio(LicencasDAL conexaoDAL, List<RegistroServidorLicenca> aleatoriosAlterar, int quantidade)
        {
            Random rnd = new Random();
            if (quantidade > aleatoriosAlterar.Count())
                quantidade = aleatoriosAlterar.Count();
            for (int i = 0; i < quantidade; i++)
            {
                // Shuffling and taking the first element picks one om entry at random. The list is
                // never empty here, because the loop bound was clamped to its count.
                RegistroServidorLicenca registroAleatorio = aleatoriosAlterar.OrderBy(x => rnd.Next()).First();
                List<string> colunasCriptografadas = new List<string>();
                for (int j = 0; j < 3; j++)
                {
                    string valorCriptografadoRandom = StringHelper.retornaStringAleatoria(registroAleatorio.TamanhoRegistro, rnd);
                    colunasCriptografadas.Add(Licenca.GetJsonLicencaCifrada(valorCriptografadoRandom, TipoRegistroBDLic.om, rnd));
                }
                string str = CriarSQLUpdateTabelaLicencas(registroAleatorio.Tabela, colunasCriptografadas, registroAleatorio.ChavePrimaria, conexaoDAL.conexao.GetSchema());
                conexaoDAL.ExecuteNonQuery(str);
                // Removal from the shared list stops this row from being rewritten again or
                // deleted later in the same EfetivarAlteracoes call.
                aleatoriosAlterar.Remove(registroAleatorio);
            }
        }

        /// <summary>
        /// Picks one om entry at random, deletes its row and drops it from the shared list. The
        /// list must not be empty, because First throws InvalidOperationException on an empty
        /// sequence.
        /// </summary>
        private static void ExcluirRegistroAleatorio(LicencasDAL conexaoDAL, List<RegistroServidorLicenca> aleatoriosExcluir)
        {
            Random rnd = new Random();
            RegistroServidorLicenca registroAleatorio = aleatoriosExcluir.OrderBy(x => rnd.Next()).First();
            string str = CriarSQLDeleteTabelaLicencas(registroAleatorio.Tabela, registroAleatorio.ChavePrimaria, conexaoDAL.conexao.GetSchema());
            conexaoDAL.ExecuteNonQuery(str);

            aleatoriosExcluir.Remove(registroAleatorio);
        }

        public static void AtualizarChaveServidorBancoDeLicencas(LicencaBancoDeLicencas licenca, Conexao conexao)
        {

        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a SQL string literal: O'Neil becomes
        /// O''Neil. A null value stays null, and string.Format then renders it as empty.
        /// </summary>
        private static string EscaparSql(string valor)
        {
            return valor?.Replace("'", "''");
        }

        /// <summary>
        /// Values are positional, so the target table must have exactly three columns, and valores
        /// must hold at least three items. The schema is put right before the table name with no
        /// separator, so it must carry its own trailing dot or be empty.
        /// </summary>
        public static string CriarSQLInsertTabelaLicencas(string nomeTabela, List<string> valores, string schema)
        {
            string result = string.Format("INSERT INTO {0}{1} VALUES('{2}', '{3}', '{4}')", schema, nomeTabela, EscaparSql(valores[0]), EscaparSql(valores[1]), EscaparSql(valores[2]));
            return result;
        }

        /// <summary>
        /// A table name other than the three known ones returns an empty string. The row is found
        /// by a prefix LIKE on its first column, with chavePrimaria as the prefix. EscaparSql
        /// doubles only quotes, so % or _ in the key still act as LIKE wildcards.
        /// </summary>
        public static string CriarSQLUpdateTabelaLicencas(string nomeTabela, List<string> valores, string chavePrimaria, string schema)
        {
            string result = "";
            switch (nomeTabela)
            {
                case "definition":
                    result = string.Format("UPDATE {0}definition SET def01 = '{1}', def02 = '{2}', def03 = '{3}' WHERE def01 LIKE '{4}%'", schema, EscaparSql(valores[0]), EscaparSql(valores[1]), EscaparSql(valores[2]), EscaparSql(chavePrimaria));
                    break;
                case "location":
                    result = string.Format("UPDATE {0}location SET loc01 = '{1}', loc02 = '{2}', loc03 = '{3}' WHERE loc01 LIKE '{4}%'", schema, EscaparSql(valores[0]), EscaparSql(valores[1]), EscaparSql(valores[2]), EscaparSql(chavePrimaria));
                    break;
                case "value":
                    result = string.Format("UPDATE {0}value SET val01 = '{1}', val02 = '{2}', val03 = '{3}' WHERE val01 LIKE '{4}%'", schema, EscaparSql(valores[0]), EscaparSql(valores[1]), EscaparSql(valores[2]), EscaparSql(chavePrimaria));
                    break;
            }
            return result;
        }

        /// <summary>
        /// Matches rows the same way as the update builder, by a LIKE prefix on the first column.
        /// An unknown table name gives an empty string.
        /// </summary>
        public static string CriarSQLDeleteTabelaLicencas(string nomeTabela, string chavePrimaria, string schema)
        {
            string result = "";
            switch (nomeTabela)
            {
                case "definition":
                    result = $"DELETE FROM {schema}definition WHERE def01 LIKE '{EscaparSql(chavePrimaria)}%'";
                    break;
                case "location":
                    result = $"DELETE FROM {schema}location WHERE loc01 LIKE '{EscaparSql(chavePrimaria)}%'";
                    break;
                case "value":
                    result = $"DELETE FROM {schema}value WHERE val01 LIKE '{EscaparSql(chavePrimaria)}%'";
                    break;
            }
            return result;
        }

        /// <summary>
        /// The decrypted code must be text with at least six fields separated by '|', in a fixed
        /// order. The sixth field maps to true only when it is exactly "T".
        /// </summary>
        public static CodigoExclusaoLicencaOffline TranscreveTextoParaCodigoExclusao(string codigoStr)
        {
            try
            {
                string codigoDecriptString = Crypto4sec.Decifrar(codigoStr, "CHAVE_CRIPTOGRAFIA_PLACEHOLDER");
                // If there are fewer than six parts, indexing throws. For example, "a|b|c|d|e"
                // fails at codigoParams[5].
                string[] codigoParams = codigoDecriptString.Split('|');
                CodigoExclusaoLicencaOffline codigoDecrip = new CodigoExclusaoLicencaOffline
                {
                    CodigoExclusaoID = codigoParams[0],
                    LicencaMaquinaOfflineID = codigoParams[1],
                    CodigoAtivacao = codigoParams[2],
                    DataHoraRequisicao = StringHelper.StringToDate(codigoParams[3]),
                    Exclusao = codigoParams[4],
                    Gerada4Sec = codigoParams[5] == "T" ? true : false
                };
                return codigoDecrip;
            }
            catch
            {
                // Every failure is replaced by one localized message, and the original exception
                // is discarded. These failures include decryption, too few fields and date
                // parsing.
                throw new Exception(Lang.Message("Codigo_de_exclusao_invalido"));
            }
        }
    }
}
