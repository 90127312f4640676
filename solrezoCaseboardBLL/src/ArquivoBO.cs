/*
 * Turns rows returned by ArquivoDAL into file objects and forwards segmentation writes to the same
 * DAL. Each public method builds its own ArquivoDAL on the connection it is given, runs one or
 * more queries, converts DataTable columns with Convert and casts, and rethrows any exception
 * unchanged. The two shared-file readers read a tool code from each share row. From that code they
 * derive the table name through BancoDeDadosHelper, and the binary, public and editable column
 * names through the three private switch helpers, before fetching the file row itself. Only
 * GetSegmentacoesDoArquivo and AlterarSegmentacaoDoArquivo close their DAL connection, in a
 * finally block.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Plain property bag for mail fields with no behaviour; every property is typed object, so a
    /// reader must cast or convert each value it takes out.
    /// </summary>
    public class gmail
    {
        public object mail_id { get; set; }
        public object owner_account_id { get; set; }
        public object mail_from { get; set; }
        public object mail_to { get; set; }
        public object mail_cc { get; set; }
        public object mail_bcc { get; set; }
        public object mail_sent_date { get; set; }
        public object mail_subject { get; set; }
        public object mail_abstract { get; set; }
        public object mail_content { get; set; }
        public object mail_read_status { get; set; }
        public object mail_group { get; set; }
        public object mail_save_dir { get; set; }
        public object mail_send_status { get; set; }
        public object mail_recall_status { get; set; }
        public object mail_ip { get; set; }
        public object mail_size { get; set; }
        public object mail_labels { get; set; }
    }
    public static class ArquivoBO
    {
        /// <summary>
        /// Returns the count straight from ArquivoDAL on the given connection; the catch only runs
        /// throw;, which rethrows with the original stack trace.
        /// </summary>
        public static int GetContagemDeArquivos(Conexao conexao)
        {
            try
            {
                ArquivoDAL arquivoDAL = new ArquivoDAL(conexao);
                return arquivoDAL.GetContagemDeArquivos();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a dictionary keyed by each row's id column, whose value holds the objetoid column
        /// (named pesquisaId), the txt text and an Arquivo of type Documento. Example: a row with
        /// id 7 and objetoid 3 yields arquivos[7] = (3, txt, arquivo). Dictionary.Add throws
        /// ArgumentException if two rows share an id, and the byte[] cast throws
        /// InvalidCastException if binario is DBNull.
        /// </summary>
        public static Dictionary<int, (int pesquisaId, string txt, Arquivo arquivo)> GetArquivos(Conexao conexaoServidorAnalise)
        {
            Dictionary<int, (int pesquisaId, string txt, Arquivo arquivo)> arquivos = new Dictionary<int, (int, string, Arquivo)>();
            try
            {
                ArquivoDAL arquivoDAL = new ArquivoDAL(conexaoServidorAnalise);
                DataTable tableArquivos = arquivoDAL.GetArquivos();

                foreach (DataRow item in tableArquivos.Rows)
                {
                    // ToString on a DBNull value gives an empty string, so a null txt arrives as
                    // "" rather than null.
                    string txt = item["txt"].ToString();

                    Arquivo arquivo = new Arquivo()
                    {
                        TipoObjeto = TipoObjeto.Documento,
                        Binario = (byte[])item["binario"],
                        Extensao = item["extensao"].ToString(),
                        NomeArquivo = item["nome"].ToString(),
                    };

                    arquivos.Add(Convert.ToInt32(item["id"]), (Convert.ToInt32(item["objetoid"]), txt, arquivo));
                }

                return arquivos;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists the usuarioidcriacao values of the rows the DAL returns for this user in the
        /// calling tool's table. Values go into a list, not a set, so repeated IDs are kept in the
        /// order the rows arrive.
        /// </summary>
        public static List<int> GetIDUsuariosDeArquivosPublicos(int usuarioID, Ferramenta ferramentaChamadora, ConexaoCaseboard conexao)
        {
            List<int> usuariosID = new List<int>();
            try
            {
                ArquivoDAL arquivoDAL = new ArquivoDAL(conexao.ConexaoServidorAnalise);

                string nomeTabelaFerramenta = BancoDeDadosHelper.RetornaNomeTabelaDaFerramenta(ferramentaChamadora);
                // A tool with no table name (null or empty) returns the empty list without running
                // any query.
                if (string.IsNullOrEmpty(nomeTabelaFerramenta))
                {
                    return usuariosID;
                }

                DataTable dataTable = arquivoDAL.GetIDUsuariosDeArquivosPublicos(usuarioID, nomeTabelaFerramenta);
                foreach (DataRow row in dataTable.Rows)
                {
                    usuariosID.Add(Convert.ToInt32(row["usuarioidcriacao"]));
                }
                return usuariosID;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads one file's segmentation rows for one tool, stamping each with the given file ID
        /// and tool. The DAL is created outside the try so the finally can close its connection
        /// whether the loop returns normally or throws.
        /// </summary>
        public static List<SegmentacaoArquivo> GetSegmentacoesDoArquivo(int arquivoID, Ferramenta ferramenta, ConexaoCaseboard conexao)
        {
            List<SegmentacaoArquivo> listaSegmentacaoArquivo = new List<SegmentacaoArquivo>();
            ArquivoDAL arquivoDAL = new ArquivoDAL(conexao.ConexaoServidorAnalise);
            try
            {
                DataTable dataTable = arquivoDAL.GetSegmentacoesDoArquivo(arquivoID, ferramenta);
                foreach (DataRow row in dataTable.Rows)
                {
                    SegmentacaoArquivo Segmentacao = new SegmentacaoArquivo()
                    {
                        ArquivoID = arquivoID,
                        Ferramenta = ferramenta,
                        Tipo = (TipoSegmentacao)Convert.ToInt32(row["tiposegmentacao"]),
                        UsuarioGrupoID = Convert.ToInt32(row["usuariogrupo"])
                    };

                    listaSegmentacaoArquivo.Add(Segmentacao);
                }
                return listaSegmentacaoArquivo;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                arquivoDAL.EncerrarConexao();
            }
        }

        /// <summary>
        /// The rows are written under whichever tool the caller passes, whereas
        /// AlterarSegmentacaoDoArquivo always passes the file's own Tipo.
        /// </summary>
        public static void InserirSegmantacaoDoArquivo(ArquivoCaseboard arquivoCaseboard, Ferramenta ferramenta, Conexao conexao)
        {
            try
            {
                ArquivoDAL arquivoDAL = new ArquivoDAL(conexao);
                arquivoDAL.InserirSegmantacaoDoArquivo(arquivoCaseboard, ferramenta);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Collects the files shared directly with the user. Each share row names a tool
        /// (tipoarquivo) and a file id; the tool decides which table is read and which columns hold
        /// the binary and the public and editable flags, since these names differ per tool. Share
        /// rows whose file lookup returns null are skipped.
        /// </summary>
        public static List<ArquivoCaseboard> GetArquivosCompartilhadosComUsuario(int usuarioID, Conexao conexao)
        {
            List<ArquivoCaseboard> arquivosCaseboards = new List<ArquivoCaseboard>();
            try
            {
                ArquivoDAL arquivoDAL = new ArquivoDAL(conexao);

                foreach (DataRow row in arquivoDAL.GetArquivosCompartilhadosComUsuario(usuarioID).Rows)
                {
                    // Example: a share row for Ferramenta.Mapa reads its binary from column mapa
                    // and its flags from publico and editavel, while ConfiguracaoWebService reads
                    // confwebservice, configuracaopublica and configuracaoeditavel.
                    Ferramenta tipoArquivo = (Ferramenta)Convert.ToInt32(row["tipoarquivo"]);
                    string nomeTabelaFerramenta = BancoDeDadosHelper.RetornaNomeTabelaDaFerramenta(tipoArquivo);
                    string nomeBinario = GetNomeColunaBinario(tipoArquivo);
                    string nomeColunaPublico = GetNomeColunaPublico(tipoArquivo);
                    string nomeColunaEditaver = GetNomeColunaEditavel(tipoArquivo);

                    DataRow arquivo = arquivoDAL.GetArquivoCompartilhado(nomeTabelaFerramenta, Convert.ToInt32(row["arquivoid"]));
                    if (arquivo != null)
                    {
                        ArquivoCaseboard arquivoCaseboard = new ArquivoCaseboard();
                        arquivoCaseboard.Tipo = tipoArquivo;
                        arquivoCaseboard.ID = Convert.ToInt32(arquivo["id"]);
                        arquivoCaseboard.NomeArquivo = arquivo["nome"].ToString();
                        arquivoCaseboard.IDPasta = Convert.ToInt32(arquivo["pastaid"]);
                        // conexao.Tipo is passed along with the raw value so the helper can read
                        // the flag according to the connection's type.
                        arquivoCaseboard.Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.Tipo, arquivo[nomeColunaPublico]);
                        arquivoCaseboard.Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.Tipo, arquivo[nomeColunaEditaver]);
                        arquivoCaseboard.IDUsuarioCriacao = Convert.ToInt32(arquivo["usuarioidcriacao"]);
                        arquivoCaseboard.DataCriacao = Convert.ToDateTime(arquivo["datacriacao"]);
                        arquivoCaseboard.ArquivoBinario = (byte[])arquivo[nomeBinario];

                        // A DBNull alteration date turns into an empty string here, so the test
                        // skips it and DataUltimaAlteracao is left unset instead of failing in
                        // Convert.ToDateTime.
                        if (arquivo["dataalteracao"].ToString() != "")
                        {
                            arquivoCaseboard.DataUltimaAlteracao = Convert.ToDateTime(arquivo["dataalteracao"]);
                        }
                        // Same empty-string test for the altering user, so a null
                        // usuarioidalteracao leaves IDUsuarioAlteracao unset.
                        if (arquivo["usuarioidalteracao"].ToString() != "")
                        {
                            arquivoCaseboard.IDUsuarioAlteracao = Convert.ToInt32(arquivo["usuarioidalteracao"]);
                        }

                        arquivosCaseboards.Add(arquivoCaseboard);
                    }
                }
                return arquivosCaseboards;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Same per-row mapping as GetArquivosCompartilhadosComUsuario, but the share rows come
        /// from the DAL query over the user's groups. Nothing here removes duplicate share rows, so
        /// the result follows whatever rows that query returns.
        /// </summary>
        public static List<ArquivoCaseboard> GetArquivosCompartilhadosComGruposDoUsuario(IEnumerable<Grupo> gruposUsuario, Conexao conexao)
        {
            List<ArquivoCaseboard> arquivosCaseboards = new List<ArquivoCaseboard>();
            try
            {
                ArquivoDAL arquivoDAL = new ArquivoDAL(conexao);

                foreach (DataRow row in arquivoDAL.GetArquivosCompartilhadosComGruposDoUsuario(gruposUsuario).Rows)
                {
                    Ferramenta tipoArquivo = (Ferramenta)Convert.ToInt32(row["tipoarquivo"]);
                    string nomeTabelaFerramenta = BancoDeDadosHelper.RetornaNomeTabelaDaFerramenta(tipoArquivo);
                    string nomeBinario = GetNomeColunaBinario(tipoArquivo);
                    string nomeColunaPublico = GetNomeColunaPublico(tipoArquivo);
                    string nomeColunaEditaver = GetNomeColunaEditavel(tipoArquivo);

                    // The tool from the share row chooses the table, so share rows for different
                    // tools are looked up in different tables by the same id column.
                    DataRow arquivo = arquivoDAL.GetArquivoCompartilhado(nomeTabelaFerramenta, Convert.ToInt32(row["arquivoid"]));
                    if (arquivo != null)
                    {
                        ArquivoCaseboard arquivoCaseboard = new ArquivoCaseboard();
                        arquivoCaseboard.Tipo = tipoArquivo;
                        arquivoCaseboard.ID = Convert.ToInt32(arquivo["id"]);
                        arquivoCaseboard.NomeArquivo = arquivo["nome"].ToString();
                        arquivoCaseboard.IDPasta = Convert.ToInt32(arquivo["pastaid"]);
                        arquivoCaseboard.Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.Tipo, arquivo[nomeColunaPublico]);
                        arquivoCaseboard.Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.Tipo, arquivo[nomeColunaEditaver]);
                        arquivoCaseboard.IDUsuarioCriacao = Convert.ToInt32(arquivo["usuarioidcriacao"]);
                        arquivoCaseboard.DataCriacao = Convert.ToDateTime(arquivo["datacriacao"]);
                        arquivoCaseboard.ArquivoBinario = (byte[])arquivo[nomeBinario];

                        // As in the per-user reader, the empty-string test filters out DBNull so
                        // both optional alteration fields stay unset when the row holds null.
                        if (arquivo["dataalteracao"].ToString() != "")
                        {
                            arquivoCaseboard.DataUltimaAlteracao = Convert.ToDateTime(arquivo["dataalteracao"]);
                        }
                        if (arquivo["usuarioidalteracao"].ToString() != "")
                        {
                            arquivoCaseboard.IDUsuarioAlteracao = Convert.ToInt32(arquivo["usuarioidalteracao"]);
                        }
                        arquivosCaseboards.Add(arquivoCaseboard);
                    }
                }
                return arquivosCaseboards;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Maps a tool to the column that holds its stored binary. Paired tools share one column:
        /// both PesquisaVisual variants read pesquisavisual, and Grafico and its export variant
        /// read grafico. Any tool not listed gets an empty name.
        /// </summary>
        private static string GetNomeColunaBinario(Ferramenta ferramenta)
        {
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                    return "canvas";
                case Ferramenta.PesquisaVisual:
                case Ferramenta.ExportarInformacoesPesquisaVisual:
                    return "pesquisavisual";
                case Ferramenta.Mapa:
                    return "mapa";
                case Ferramenta.Grafico:
                case Ferramenta.ExportarInformacoesPesquisaVisualEmGrafico:
                    return "grafico";
                case Ferramenta.ManipulacaoDesign:
                    return "estrutura_xaml";
                case Ferramenta.ConfiguracaoBasesIntegradas:
                    return "confbasesintegradas";
                case Ferramenta.ConfiguracaoWebService:
                    return "confwebservice";
                default:
                    return "";
            }
        }
        /// <summary>
        /// The two configuration tools keep their editable flag in configuracaoeditavel, every
        /// other listed tool uses editavel, and unlisted tools get an empty name.
        /// </summary>
        private static string GetNomeColunaEditavel(Ferramenta ferramenta)
        {
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                case Ferramenta.PesquisaVisual:
                case Ferramenta.ExportarInformacoesPesquisaVisual:
                case Ferramenta.ExportarInformacoesPesquisaVisualEmMapa:
                case Ferramenta.Mapa:
                case Ferramenta.Grafico:
                case Ferramenta.ManipulacaoDesign:
                case Ferramenta.ExportarInformacoesPesquisaVisualEmGrafico:
                    return "editavel";
                case Ferramenta.ConfiguracaoBasesIntegradas:
                case Ferramenta.ConfiguracaoWebService:
                    return "configuracaoeditavel";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Uses the same tool groups as GetNomeColunaEditavel: configuracaopublica for the two
        /// configuration tools, publico for the other listed tools, and empty for the rest.
        /// </summary>
        private static string GetNomeColunaPublico(Ferramenta ferramenta)
        {
            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                case Ferramenta.PesquisaVisual:
                case Ferramenta.ExportarInformacoesPesquisaVisual:
                case Ferramenta.ExportarInformacoesPesquisaVisualEmMapa:
                case Ferramenta.Mapa:
                case Ferramenta.Grafico:
                case Ferramenta.ManipulacaoDesign:
                case Ferramenta.ExportarInformacoesPesquisaVisualEmGrafico:
                    return "publico";
                case Ferramenta.ConfiguracaoBasesIntegradas:
                case Ferramenta.ConfiguracaoWebService:
                    return "configuracaopublica";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Replaces a file's segmentation by deleting its existing rows and then inserting the new
        /// list when it has entries. An ID of 0 returns at once, before any DAL is created and
        /// before the flags change.
        /// </summary>
        public static void AlterarSegmentacaoDoArquivo(ArquivoCaseboard arquivoCaseboard, List<SegmentacaoArquivo> segmentacoesArquivo, Conexao conexao)
        {
            if (arquivoCaseboard.ID == 0)
            {
                return;
            }

            ArquivoDAL arquivoDAL = new ArquivoDAL(conexao);
            // Publico and Editavel are cleared on the caller's object before the try, so they stay
            // false even when the delete or insert throws.
            arquivoCaseboard.Publico = false;
            arquivoCaseboard.Editavel = false;
            try
            {
                // The delete runs before the insert so the old rows are gone before the new list
                // is written.
                arquivoDAL.ExcluirSegmentacoesDoArquivo(arquivoCaseboard.ID);
                // The list becomes the file's segmentation, which the insert writes under the
                // file's own Tipo. An empty list leaves the file with no segmentation rows at all.
                arquivoCaseboard.SegementacoesArquivo = segmentacoesArquivo;
                if (segmentacoesArquivo.Any())
                {
                    arquivoDAL.InserirSegmantacaoDoArquivo(arquivoCaseboard, arquivoCaseboard.Tipo);
                }
                return;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Closing here runs on the normal return and on a rethrown exception alike, so the
                // connection this method opened is released either way.
                arquivoDAL.EncerrarConexao();
            }
        }
    }
}
