/*
 * Business layer over ColabDAL for the collaborative database. It handles requests, responses,
 * attachments, read markers, user keys, entities and links (ligações). Most public methods build a
 * fresh ColabDAL from the Conexao they receive and convert the DataTable, DataSet or DataRow it
 * returns into ints, strings, collections or domain objects. On error they write the exception
 * message to the console and rethrow, except GetQuantidadeDeNotificacoesColab and GetModeloColab,
 * which return 0 and null. Entity and link inserts and updates pass one DBHelper to each DAL call
 * inside a transaction that is committed on success, rolled back on failure and closed in finally.
 * The two AlteraComAcoesParaRegistrosDuplicados methods merge an incoming object's JSON attributes
 * into the stored collaborative copy by OpcoesCheckin, then persist through AlterarEntidade or
 * AlterarLigacao.
 */
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing is shared between calls except the
    /// Conexao or DBHelper a caller passes in. Most methods create their own ColabDAL, so two calls
    /// in a row do not share a connection or a transaction unless the method itself passes one
    /// DBHelper to several DALs.
    /// </summary>
    public class ColabBO
    {
        /// <summary>
        /// Connectivity probe: it builds a DBHelper from a PostgreSQL Conexao written inline, opens
        /// it and closes it straight away. Returning normally only means a connection could be
        /// opened. On failure the message is written to the console and the original exception
        /// propagates unchanged.
        /// </summary>
        public static void IniciarConexao(string conexao)
        {
            try
            {
                //Gera conexão e abre conexão para ser utilizada na funcionalidade
                var helper = new DBHelper(new Entities.Conexao
                {
                    Porta = "5432",
                    Servidor = "db.colab.example",
                    Tipo = BancoDeDados.Postgre,
                    BancoDeDados = "postgres",
                    Usuario = "postgres",
                    Senha = "<DB_PASSWORD>"
                });
                // Opening is the actual test. The connection is not kept, so callers must not
                // expect an open helper after this method.
                helper.ConexaoAbrir();
                // Closed immediately so the probe leaves no connection behind. An exception from
                // Open skips this line and goes to the catch.
                helper.ConexaoFechar();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A bare throw keeps the original exception type and stack trace, so the caller
                // sees the database error itself and not a wrapper.
                throw;
            }
        }

        /// <summary>
        /// Builds an id to user-name map from the DAL's user table. A null table gives an empty
        /// dictionary, not null, so callers can iterate the result without a null check.
        /// </summary>
        public static Dictionary<int, string> GetUsuariosColab(Conexao conexaoColab)
        {
            try
            {
                Dictionary<int, string> usuarios = new Dictionary<int, string>();

                DataTable dt = new ColabDAL(conexaoColab).GetUsuariosColab();

                // A null table is treated as "no users" rather than as an error.
                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Dictionary.Add throws ArgumentException on a repeated key, so two rows
                        // with the same id abort the whole call through the catch. A DBNull id
                        // makes Convert.ToInt32 throw InvalidCastException. Example: rows (7,
                        // "u7") and (9, "u9") give {7: "u7", 9: "u9"}.
                        usuarios.Add(Convert.ToInt32(dr["id"]), dr["usuario"].ToString());
                    }
                }

                return usuarios;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads a request's attachments fully into memory. Each row becomes an Arquivo whose bytes
        /// sit in Binario. A null table yields an empty list.
        /// </summary>
        public static List<Arquivo> GetAnexosRequisicaoColab(int requisicaoID, Conexao conexaoColab)
        {
            try
            {
                List<Arquivo> arquivos = new List<Arquivo>();
                DataTable dtAnexos = new ColabDAL(conexaoColab).GetAnexosRequisicaoColab(requisicaoID);
                if (dtAnexos != null)
                {
                    foreach (DataRow dr in dtAnexos.Rows)
                    {
                        // NomeArquivo joins nome and extensao as stored, with no separator added,
                        // so nome "laudo" and extensao ".pdf" give "laudo.pdf".
                        // Path.GetTempFileName creates a zero-byte temp file and returns its path.
                        // The GUID and extension are then appended to that path string, so
                        // NomeArquivoCompleto names a different path that this code does not
                        // create. Binario's cast throws InvalidCastException when the column is
                        // DBNull.
                        var arquivo = new Arquivo
                        {
                            NomeArquivo = dr["nome"].ToString() + dr["extensao"].ToString(),
                            NomeArquivoCompleto = System.IO.Path.GetTempFileName() + Guid.NewGuid().ToString() + dr["extensao"].ToString(),
                            Extensao = dr["extensao"].ToString(),
                            Binario = (byte[])dr["binario"]
                        };
                        // Rows keep the DAL's order. No sorting or de-duplication happens here.
                        arquivos.Add(arquivo);
                    }
                }
                return arquivos;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Pure pass-through that counts notifications for the given response ids and user. Unlike
        /// its neighbours, the catch rethrows without writing the message to the console.
        /// </summary>
        public static int GetNotificacaoRespostasDaRequisicaoColab(List<int> idsRespostas, int usuarioRequisicaoID, Conexao conexaoColab)
        {
            try
            {
                return new ColabDAL(conexaoColab).GetNotificacaoRespostasDaRequisicaoColab(idsRespostas, usuarioRequisicaoID);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the "id" column of every response row for the request, in row order. A null
        /// table gives an empty list.
        /// </summary>
        public static List<int> GetIDSRespostasColabDaRequisicao(int requisicaoID, Conexao conexaoColab)
        {
            try
            {
                List<int> listaIDSRsposta = new List<int>();
                DataTable dtRespostas = new ColabDAL(conexaoColab).GetIDSRespostasColabDaRequisicao(requisicaoID);
                if (dtRespostas != null)
                {
                    foreach (DataRow dr in dtRespostas.Rows)
                    {
                        // Convert.ToInt32 accepts the column's numeric type and throws on DBNull,
                        // which ends the call through the catch.
                        listaIDSRsposta.Add(Convert.ToInt32(dr["id"]));
                    }
                }
                return listaIDSRsposta;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Only usuarioColab.ID is forwarded, so the rest of the UsuarioColab object does not
        /// matter here. A null usuarioColab raises NullReferenceException before the DAL is called,
        /// and that exception is logged and rethrown.
        /// </summary>
        public static void AlterarLeituraDoObjetoColab(int objetoID, bool leitura, UsuarioColab usuarioColab, string tipo, Conexao conexaoColab)
        {
            try
            {
                new ColabDAL(conexaoColab).AlterarLeituraDoObjetoColab(objetoID, leitura, usuarioColab.ID, tipo);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The only call in this group that swallows errors: any exception is logged and 0 is
        /// returned. A caller therefore cannot tell a failed query from a user with zero
        /// notifications.
        /// </summary>
        public static int GetQuantidadeDeNotificacoesColab(int usuarioColabID, Conexao conexaoColab)
        {
            try
            {
                return new ColabDAL(conexaoColab).GetQuantidadeDeNotificacoesColab(usuarioColabID);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Collects the "idcolaborador" column for every user attached to the request.
        /// InserirRespostaColab uses this list to decide who gets a read marker for a new response.
        /// </summary>
        public static List<int> GetUsuariosColabDaRequisicao(int idRequisicao, Conexao conexaoColab)
        {
            try
            {
                List<int> listaIDSRsposta = new List<int>();
                DataTable dtRespostas = new ColabDAL(conexaoColab).GetUsuariosColabDaRequisicao(idRequisicao);
                if (dtRespostas != null)
                {
                    foreach (DataRow dr in dtRespostas.Rows)
                    {
                        listaIDSRsposta.Add(Convert.ToInt32(dr["idcolaborador"]));
                    }
                }
                return listaIDSRsposta;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Forwards the response id together with the acting Usuario and machine IP, which the DAL
        /// receives with the delete call.
        /// </summary>
        public static void ExcluirArquivosDaResposta(int respostaID, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            try
            {
                new ColabDAL(conexaoColab).ExcluirArquivosDaResposta(respostaID, usuario, ipMaquina);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same delegation pattern as ExcluirArquivosDaResposta. Deleting the response and deleting
        /// its files are separate calls, and this method does not tie them together in a
        /// transaction.
        /// </summary>
        public static void ExcluirRespostaColab(int respostaID, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            try
            {
                new ColabDAL(conexaoColab).ExcluirRespostaColab(respostaID, usuario, ipMaquina);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the DAL's model table as is. Any failure is logged and turned into null, so
        /// callers must check for null before reading rows.
        /// </summary>
        public static DataTable GetModeloColab(Conexao conexaoColab)
        {
            try
            {
                return new ColabDAL(conexaoColab).GetModeloColab();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns the collaborative user id and key for a local user id as a named tuple. With no
        /// matching row the result is (0, string.Empty), and callers can test IDColab == 0 to
        /// detect "no key".
        /// </summary>
        public static (int IDColab, string Chave) GetChaveCobabDoUsuario(int iD, Conexao conexaoColab)
        {
            try
            {

                int iDColab = 0;
                string chave = string.Empty;

                //Recupera chaves de usuário colab
                DataRow drChave = new ColabDAL(conexaoColab).GetChaveCobabDoUsuario(iD);
                if (drChave != null)
                {
                    // The tuple's IDColab comes from the "id" column and Chave from the "usuario"
                    // column of the same row.
                    iDColab = Convert.ToInt32(drChave["id"]);
                    chave = drChave["usuario"].ToString();
                }

                return (iDColab, chave);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Stores an already encrypted key for user iD and returns the DAL's result. A null or
        /// empty crypChave skips the database entirely and returns 0, although the ColabDAL is
        /// still constructed first.
        /// </summary>
        public static int InserirChaveColab(int iD, string crypChave, Usuario usuario, string iPMaquina, Conexao conexaoColab)
        {
            try
            {
                var dal = new ColabDAL(conexaoColab);

                if (!string.IsNullOrEmpty(crypChave))
                {
                    return dal.InserirChaveColab(iD, crypChave, usuario, iPMaquina);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Reads "idcolaborador" like GetUsuariosColabDaRequisicao but from a different DAL query,
        /// so the two lists can differ for the same request.
        /// </summary>
        public static List<int> GetRemetentesRequisicao(int idRequisicao, Conexao conexaoColab)
        {
            try
            {
                List<int> listaIDSRsposta = new List<int>();
                DataTable dtRespostas = new ColabDAL(conexaoColab).GetRemetentesRequisicao(idRequisicao);
                if (dtRespostas != null)
                {
                    foreach (DataRow dr in dtRespostas.Rows)
                    {
                        listaIDSRsposta.Add(Convert.ToInt32(dr["idcolaborador"]));
                    }
                }
                return listaIDSRsposta;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The DAL returns a number that is cast straight to the enum. A C# enum cast does not
        /// validate, so a value with no named member still comes back as a StatusRequisicaoColab.
        /// </summary>
        public static StatusRequisicaoColab GetStatusRequisicaoColab(int idRequisicao, Conexao conexaoColab)
        {
            try
            {
                return (StatusRequisicaoColab)new ColabDAL(conexaoColab).GetStatusRequisicaoColab(idRequisicao);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Inserts a response and then creates read markers for it. A null respostaColab returns 0
        /// without touching the database.
        /// </summary>
        public static int InserirRespostaColab(RespostaColab respostaColab, int usuarioColabID, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            try
            {
                var dal = new ColabDAL(conexaoColab);

                if (respostaColab != null)
                {
                    // The new response id must exist before the markers are written, because it is
                    // the object id that the read-relation rows point at.
                    int id = dal.InserirRespostaColab(respostaColab, usuario, ipMaquina);
                    // The user list comes from GetUsuariosColabDaRequisicao, which opens its own
                    // ColabDAL. The markers take the new id, the author (UsuarioRespostaID), the
                    // type tag "Resposta" and the acting collaborative user. The tag has to match
                    // the string GetRespostasRequisicaoColab passes to GetLeituraDoObjeto.
                    dal.InserirRelacaoLeituraRequisicaoResposta(GetUsuariosColabDaRequisicao(respostaColab.RequisicaoID, conexaoColab), id, respostaColab.UsuarioRespostaID, "Resposta", usuarioColabID);
                    return id;
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Deletes keys by a list of ids in one DAL call. The method does not check whether the
        /// list is empty.
        /// </summary>
        public static void ExcluirChavesColab(List<int> idsRemover, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            try
            {
                new ColabDAL(conexaoColab).ExcluirChavesColab(idsRemover, usuario, ipMaquina);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// An empty list skips the DAL call, and a null list throws NullReferenceException on
        /// Count. idResposta defaults to 0 when the caller passes none, and the value goes to the
        /// DAL unchanged.
        /// </summary>
        public static void InserirAnexosDaRequisicao(List<System.IO.FileInfo> listaAnexos, int idRequisicao, Usuario usuario, string ipMaquina, Conexao conexaoColab, int idResposta = 0)
        {
            try
            {
                var dal = new ColabDAL(conexaoColab);
                if (listaAnexos.Count != 0)
                {
                    dal.InserirAnexosDaRequisicao(listaAnexos, idRequisicao, idResposta, usuario, ipMaquina);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same row-to-Arquivo mapping as GetAnexosRequisicaoColab, but the rows are selected by
        /// response id.
        /// </summary>
        public static List<Arquivo> GetAnexosRespostaColab(int respostaID, Conexao conexaoColab)
        {
            try
            {
                List<Arquivo> arquivos = new List<Arquivo>();
                DataTable dtAnexos = new ColabDAL(conexaoColab).GetAnexosRespostaColab(respostaID);
                if (dtAnexos != null)
                {
                    foreach (DataRow dr in dtAnexos.Rows)
                    {
                        var arquivo = new Arquivo
                        {
                            NomeArquivo = dr["nome"].ToString() + dr["extensao"].ToString(),
                            NomeArquivoCompleto = System.IO.Path.GetTempFileName() + Guid.NewGuid().ToString() + dr["extensao"].ToString(),
                            Extensao = dr["extensao"].ToString(),
                            Binario = (byte[])dr["binario"]
                        };
                        arquivos.Add(arquivo);
                    }
                }
                return arquivos;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Builds RespostaColab objects for a request. For each row, Leitura needs one extra DAL
        /// query for the given collaborative user, so 5 responses cost 1 + 5 database calls.
        /// RequisicaoID is copied from the argument, not read from the row.
        /// </summary>
        public static List<RespostaColab> GetRespostasRequisicaoColab(int requisicaoID, int usuarioColabID, Conexao conexaoColab)
        {
            try
            {
                List<RespostaColab> usuarios = new List<RespostaColab>();
                var dal = new ColabDAL(conexaoColab);
                DataTable dt = dal.GetRespostasRequisicaoColab(requisicaoID);

                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // DataCriacao's direct DateTime cast throws if the column is DBNull or not
                        // a DateTime. Leitura uses the "Resposta" tag that InserirRespostaColab
                        // writes.
                        RespostaColab requis = new RespostaColab
                        {
                            ID = Convert.ToInt32(dr["id"]),
                            RequisicaoID = requisicaoID,
                            UsuarioRespostaID = Convert.ToInt32(dr["idusuariocolab"]),
                            Resposta = dr["resposta"].ToString(),
                            Leitura = GetLeituraDoObjeto(dal, Convert.ToInt32(dr["id"]), "Resposta", usuarioColabID),
                            DataCriacao = (DateTime)dr["datacriacao"]
                        };
                        usuarios.Add(requis);
                    }
                }

                return usuarios;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Shared by both list builders and reuses the caller's ColabDAL, so the read lookups for
        /// one list go through one DAL instance.
        /// </summary>
        private static bool GetLeituraDoObjeto(ColabDAL dal, int objetoID, string tipo, int usuarioColabID)
        {
            try
            {
                return dal.GetLeituraDoObjeto(objetoID, tipo, usuarioColabID);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Pass-through that counts the responses of a request. Errors are logged and rethrown.
        /// </summary>
        public static int GetQuantidadeRespostasDaRequisicao(int requisicaoID, Conexao conexaoColab)
        {
            try
            {
                var dal = new ColabDAL(conexaoColab);
                return dal.GetQuantidadeRespostasDaRequisicao(requisicaoID);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The enum value goes to the DAL as is. Its numeric value is what GetStatusRequisicaoColab
        /// later casts back.
        /// </summary>
        public static void AlterarStatusRequisicaoColab(int requisicaoID, StatusRequisicaoColab status, Conexao conexaoColab)
        {
            try
            {
                new ColabDAL(conexaoColab).AlterarStatusRequisicaoColab(requisicaoID, status);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Sets or clears one user's visualization flag for one request. visualizar is forwarded
        /// without change.
        /// </summary>
        public static void AlterarVisualizacaoDaRequisicao(int usuarioColabID, int requisicaoID, bool visualizar, Conexao conexaoColab)
        {
            try
            {
                new ColabDAL(conexaoColab).AlterarVisualizacaoDaRequisicao(usuarioColabID, requisicaoID, visualizar);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the DAL's result for the inserted request, or 0 when requisicao is null.
        /// InserirRelacaoRequisicaoUsuario then takes that id as idRequisicao.
        /// </summary>
        public static int InserirRequisicaoColab(RequisicaoColab requisicao, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            try
            {
                var dal = new ColabDAL(conexaoColab);
                if (requisicao != null)
                {
                    return dal.InserirRequisicaoColab(requisicao, usuario, ipMaquina);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Two ordered steps on one ColabDAL. First the users are linked to the request, then read
        /// markers are created with tag "Requisicao". The creator id is passed as both the author
        /// and the acting user. GetRequisicoesDoUsuarioColab reads Leitura back with the same tag.
        /// </summary>
        public static void InserirRelacaoRequisicaoUsuario(List<int> idsUsuarios, int idRequisicao, int usuariocriacaoid, Conexao conexaoColab)
        {
            try
            {
                var dal = new ColabDAL(conexaoColab);
                dal.InserirRelacaoRequisicaoUsuario(idsUsuarios, idRequisicao);
                dal.InserirRelacaoLeituraRequisicaoResposta(idsUsuarios, idRequisicao, usuariocriacaoid, "Requisicao", usuariocriacaoid);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the "nome" column of each partner row, with an empty list for a null table. The
        /// list is created before the try, but only the successful path returns it.
        /// </summary>
        public static List<string> GetListaParceirosColab(Conexao conexaoColab)
        {
            List<string> listaParceiros = new List<string>();

            try
            {
                DataTable dt = new ColabDAL(conexaoColab).GetListaParceirosColab();

                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        listaParceiros.Add(dr["nome"].ToString());
                    }
                }
                return listaParceiros;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Groups the user's requests under the byte array in "pesquisavisual". The ids list keeps
        /// only the first row seen for each request id, so rows with ids 3, 3, 4 give two entries.
        /// The Leitura query still runs for every row, duplicates included. byte[] keys compare by
        /// reference, so a lookup with another array holding the same bytes finds nothing.
        /// </summary>
        public static Dictionary<byte[], RequisicaoColab> GetRequisicoesDoUsuarioColab(int usuarioColabID, Conexao conexaoColab)
        {
            Dictionary<byte[], RequisicaoColab> requisicoes = new Dictionary<byte[], RequisicaoColab>();
            List<int> ids = new List<int>();
            try
            {
                var dal = new ColabDAL(conexaoColab);
                DataTable dt = dal.GetRequisicoesDoUsuarioColab(usuarioColabID);

                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Status is cast from the numeric column. DataFinalizacao stays null when
                        // "datafinalizado" is DBNull, and DataCriacao's direct cast needs a
                        // non-null DateTime.
                        RequisicaoColab requis = new RequisicaoColab
                        {
                            ID = Convert.ToInt32(dr["id"]),
                            Nome = dr["nome"].ToString(),
                            Descricao = dr["descricao"].ToString(),
                            Status = (StatusRequisicaoColab)Convert.ToInt32(dr["status"]),
                            UsuarioColabID = Convert.ToInt32(dr["usuariocolabid"]),
                            Leitura = GetLeituraDoObjeto(dal, Convert.ToInt32(dr["id"]), "Requisicao", usuarioColabID),
                            DataCriacao = (DateTime)dr["datacriacao"],
                            DataFinalizacao = !dr.IsNull("datafinalizado") ? (DateTime?)dr["datafinalizado"] : null
                        };

                        if (!ids.Contains(Convert.ToInt32(dr["id"])))
                        {
                            ids.Add(Convert.ToInt32(dr["id"]));
                            // Dictionary.Add throws on a repeated key, but each row yields a new
                            // array instance, so only the ids check limits entries. The byte[]
                            // cast throws on DBNull.
                            requisicoes.Add((byte[])dr["pesquisavisual"], requis);
                        }
                    }
                }

                return requisicoes;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Deletes a request, its responses and its attachments through the one DBHelper owned by
        /// this ColabDAL, inside a transaction started on that helper. The dal is created outside
        /// the try so the catch can reach its Helper.
        /// </summary>
        public static void ExcluirRequisicaoColab(int requisicaoColabID, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            var dal = new ColabDAL(conexaoColab);

            try
            {


                // The transaction must start before the three deletes so that they run on the same
                // helper and are committed together.
                dal.Helper.TransacaoIniciar();

                dal.ExcluirRequisicaoColab(requisicaoColabID, usuario, ipMaquina);
                dal.ExcluirRespostasColab(requisicaoColabID, usuario, ipMaquina);
                dal.ExcluirAnexosRequisicao(requisicaoColabID, usuario, ipMaquina);

                // All three deletes have been issued before the commit. An exception from any of
                // them skips this line.
                dal.Helper.TransacaoCommit(false);
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
                // On failure the helper's connection is closed unless it is already closed, and
                // the original exception then propagates.
                if (dal.Helper.ConexaoStatus != ConnectionState.Closed)
                {
                    dal.Helper.ConexaoFechar();
                }
                throw;
            }
        }


        /// <summary>
        /// Finds collaborative entities matching the discriminators of novaEntidade and builds them
        /// with the model's first icon. Icones must be non-empty, or First throws
        /// InvalidOperationException. A null table gives an empty list.
        /// </summary>
        public static List<Entidade> RecuperaEntidadeColabPelosDiscriminadores(Entidade novaEntidade,
                                                                                int usuarioColabID,
                                                                                Conexao conexaoColab)
        {
            try
            {
                var dal = new ColabDAL(conexaoColab);
                List<Entidade> entidades = new List<Entidade>();

                DataTable dtEntidades = dal.RecuperaEntidadeColabPelosDiscriminadores(novaEntidade);
                if (dtEntidades != null)
                {
                    entidades.AddRange(EntidadeHelper.CriarEntidades(novaEntidade.EntidadeModelo, usuarioColabID, dtEntidades, novaEntidade.EntidadeModelo.Icones.First()));
                }

                return entidades;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Each table in the DataSet is matched to a model entity by TableName equal to
        /// NomeTabelaBanco. Every returned table name must exist in modeloColab.Entidades:
        /// FirstOrDefault then yields null and the next line throws NullReferenceException, which
        /// is logged and rethrown. Entities from all tables are concatenated in table order.
        /// </summary>
        public static List<Entidade> BuscaEntidadePelosAtributos(Entidade entidade, Modelo modeloColab, int usuarioColabID, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            List<Entidade> entidades = new List<Entidade>();

            try
            {
                var dal = new ColabDAL(conexaoColab);

                DataSet ds = dal.BuscaEntidadesPelosAtributos(entidade, usuario, ipMaquina);

                if (ds != null)
                {
                    foreach (DataTable tbEntidade in ds.Tables)
                    {
                        EntidadeModelo entidadeModelo = modeloColab.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == tbEntidade.TableName);
                        //Importa Entidades
                        entidades.AddRange(EntidadeHelper.CriarEntidades(entidadeModelo, usuarioColabID, tbEntidade, entidadeModelo.Icones.First()));
                    }
                }
                return entidades;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Inserts an entity in two steps that share one DBHelper and its transaction. On any
        /// exception the transaction is rolled back and the exception rethrown. finally closes the
        /// connection only while it is Open.
        /// </summary>
        public static void InserirEntidade(Entidade entidade, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            DBHelper helper = new DBHelper(conexaoColab);
            helper.TransacaoIniciar();

            try
            {
                //Banco Colab
                InserirNaCBEntidade(entidade, helper);
                // This runs after InserirNaCBEntidade on the same helper, so both writes are
                // committed or rolled back together.
                InserirEntidadeNasTabelasEspecificas(entidade, usuario, ipMaquina, helper);
                helper.TransacaoCommit(false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                helper.TransacaoRollback(false);
                throw;
            }
            finally
            {
                if (helper.ConexaoStatus == ConnectionState.Open)
                {
                    helper.ConexaoFechar();
                }
            }
        }

        /// <summary>
        /// The catch rethrows a new plain Exception carrying only the message, so the original
        /// exception type and stack trace do not reach InserirEntidade.
        /// </summary>
        private static void InserirEntidadeNasTabelasEspecificas(Entidade entidade, Usuario usuario, string ipMaquina, DBHelper helper)
        {
            try
            {
                //Insere na Tabela Específica
                new ColabDAL(helper).InserirEntidadeNasTabelasEspecificas(entidade, usuario, ipMaquina);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Uses the caller's DBHelper rather than a Conexao so that the write joins the transaction
        /// InserirEntidade opened.
        /// </summary>
        private static void InserirNaCBEntidade(Entidade entidade, DBHelper helper)
        {
            try
            {
                new ColabDAL(helper).InserirNaCBEntidade(entidade);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Reconciles an incoming entity with its stored collaborative copy. entidade is the
        /// incoming object and entidadeColab the stored one. The return value tells whether a write
        /// happened. Each paired option (checkin and banco) shares one branch: Mesclar fills gaps,
        /// Atualizar overwrites with non-empty incoming values, Substituir rewrites every model
        /// attribute. Any other value returns false without writing.
        /// </summary>
        public static bool AlteraComAcoesParaRegistrosDuplicadosEntidade(OpcoesCheckin opcaoCheckin, Entidade entidade, Entidade entidadeColab, int usuarioColabID, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            try
            {
                //Recupera as chaves do Json de atributos
                var jChaves = entidade.GetJAtributos();
                var jChavesColab = entidadeColab.GetJAtributos();

                //Recupera os Nodes de atributos

                var nodeAtributosEspecificosJ = jChaves["AtributosEspecificos"];
                // JObject indexers return the child tokens themselves, not copies, so changes made
                // through these node variables change jChavesColab directly.
                var nodeAtributosEspecificosColabJ = jChavesColab["AtributosEspecificos"];
                var nodeAtributosPadraoColabJ = jChavesColab["AtributosPadrao"];
                var nodeAtributosPadraoJ = jChavesColab["AtributosPadrao"];

                //Seta opcoes para gravação dos atributos
                AtributoHelperSetParametros paramsAtributo = new()
                {
                    MascaraCustomizada = string.Empty,
                    GerarHash = false
                };

                // Reused for reads and for the discriminator hash. RetornarComoString is what lets
                // GetValorAtributo(...).ToString() below give the stored value as text.
                AtributoHelperGetParametros paramsGetAtributo = new()
                {
                    AplicarMascara = false,
                    RetornarComoString = true
                };

                // Tells whether any field changed. In the two gap-filling branches it decides
                // whether anything is persisted.
                bool alterarEntidade = false;

                switch (opcaoCheckin)
                {
                    case OpcoesCheckin.checkinMesclar:
                    case OpcoesCheckin.bancoMesclar:
                        //Atualiza os atributos especificos que não existe
                        foreach (var atributosEspecificos in nodeAtributosEspecificosJ.Children())
                        {
                            // Each child of an AtributosEspecificos object is a JProperty, and the
                            // cast relies on that node being a JSON object.
                            var atributo = (JProperty)atributosEspecificos;

                            //Se existir na entidade da replica e no modelo do usuario atualizar
                            if (nodeAtributosEspecificosColabJ[atributo.Name] == null)
                            {
                                // Only attributes absent from the stored copy are added, and
                                // existing values are never overwritten. Example: incoming
                                // {"A":1,"B":2}, stored {"A":9} → stored becomes {"A":9,"B":2}.
                                nodeAtributosEspecificosColabJ[atributo.Name] = atributo.Value;
                                alterarEntidade = true;
                            }
                        }

                        //Atualiza atributos padrao que não existem
                        foreach (var atributosPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                        {
                            //Se existir na entidade da replica e no modelo do usuario atualizar
                            if (nodeAtributosPadraoJ[atributosPadrao.Nome] == null && nodeAtributosPadraoColabJ[atributosPadrao.Nome] != null)
                            {
                                nodeAtributosPadraoJ[atributosPadrao.Nome] = nodeAtributosPadraoColabJ[atributosPadrao.Nome];
                                alterarEntidade = true;
                            }
                        }

                        // Label and icon flow from the stored copy onto entidade whenever the
                        // stored one is non-empty, and alterarEntidade is then set even if both
                        // values were already equal.
                        if (!string.IsNullOrEmpty(entidadeColab.EtiquetaPersonalizada))
                        {
                            entidade.EtiquetaPersonalizada = entidadeColab.EtiquetaPersonalizada;
                            alterarEntidade = true;
                        }

                        if (!string.IsNullOrEmpty(entidadeColab.Icone))
                        {
                            entidade.Icone = entidadeColab.Icone;
                            alterarEntidade = true;
                        }

                        // IdsBancosTemporarios flows the other way, from the incoming entity to
                        // the stored copy. It is written into the JSON below as a standard
                        // attribute.
                        if (!string.IsNullOrEmpty(entidade.IdsBancosTemporarios))
                        {
                            entidadeColab.IdsBancosTemporarios = entidade.IdsBancosTemporarios;
                            alterarEntidade = true;
                        }

                        if (alterarEntidade)
                        {

                            //Atualiza campos padrões
                            jChavesColab["AtributosEspecificos"] = nodeAtributosEspecificosColabJ;
                            jChavesColab["AtributosPadrao"] = nodeAtributosPadraoJ;

                            // Change stamp: UsuarioIdAlteracao receives the collaborative user id.
                            // First throws InvalidOperationException if the standard attribute
                            // list has no attribute of that name.
                            paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                            paramsAtributo.ValorAtributo = usuarioColabID.ToString();
                            AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                            paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                            // DateTime.Now.ToString() uses the current culture and local time, so
                            // the stored text format depends on the machine running this.
                            paramsAtributo.ValorAtributo = DateTime.Now.ToString();
                            AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                            paramsGetAtributo.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeColab);
                            paramsGetAtributo.NomeObjeto = entidadeColab.EntidadeModelo.Nome;
                            // The discriminator hash is recomputed after the stamps. In this
                            // branch the entity model name is supplied as NomeObjeto.
                            AtributoHelper.SetHashDiscriminadores(jChavesColab, paramsGetAtributo);
                            paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "IdsBancosTemporarios");
                            paramsAtributo.ValorAtributo = entidadeColab.IdsBancosTemporarios;
                            AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                            // The merged collaborative JSON replaces entidade's attributes, and
                            // entidadeColab's IdBanco is copied over, so AlterarEntidade receives
                            // the merged data under the stored record's id.
                            entidade.SetJAtributos(jChavesColab);
                            entidade.IdBanco = entidadeColab.IdBanco;

                            //alterar no bando colab é fazer this.dalColab.Alterar
                            AlterarEntidade(entidade, usuario, ipMaquina, conexaoColab);
                            return true;
                        }
                        return false;
                    case OpcoesCheckin.checkinAtualizar:
                    case OpcoesCheckin.bancoAtualizar:
                        //Atualiza os atributos especificos que não existe
                        foreach (var atributosEspecificos in nodeAtributosEspecificosJ.Children())
                        {
                            var atributo = (JProperty)atributosEspecificos;

                            //Se existir na entidade da replica e no modelo do usuario atualizar
                            if (!string.IsNullOrEmpty(atributo.Value?.ToString()))
                            {
                                // Any incoming value whose text is non-empty overwrites the stored
                                // one. Empty and JSON null values leave it untouched. Example:
                                // incoming {"Nome":"X","Doc":""} over stored
                                // {"Nome":"Y","Doc":"1"} → {"Nome":"X","Doc":"1"}.
                                nodeAtributosEspecificosColabJ[atributo.Name] = atributo.Value;
                                alterarEntidade = true;
                            }
                        }

                        //Atualiza atributos padrao que não existem
                        foreach (var atributosPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                        {
                            //Se existir na entidade da replica e no modelo do usuario atualizar
                            if (nodeAtributosPadraoColabJ[atributosPadrao.Nome] != null)
                            {
                                nodeAtributosPadraoJ[atributosPadrao.Nome] = nodeAtributosPadraoColabJ[atributosPadrao.Nome];
                                alterarEntidade = true;
                            }
                        }

                        if (alterarEntidade)
                        {
                            paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                            paramsAtributo.ValorAtributo = usuarioColabID.ToString();
                            AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                            paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                            paramsAtributo.ValorAtributo = DateTime.Now.ToString();
                            AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                            // Recomputes the discriminator hash as in the merge branch, but
                            // without setting NomeObjeto. paramsGetAtributo keeps whatever
                            // NomeObjeto it already had, which is unset in this call.
                            paramsGetAtributo.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeColab);
                            AtributoHelper.SetHashDiscriminadores(jChavesColab, paramsGetAtributo);
                            entidade.SetJAtributos(jChavesColab);

                            //alterar no bando colab é fazer this.dalColab.Alterar
                            entidade.IdBanco = entidadeColab.IdBanco;
                            AlterarEntidade(entidade, usuario, ipMaquina, conexaoColab);
                            return true;
                        }
                        return false;
                    case OpcoesCheckin.checkinSubstituir:
                    case OpcoesCheckin.bancoSubstituir:
                        // Replacement walks every attribute declared in the incoming entity's
                        // model, not only the ones present in its JSON, so attributes the JSON
                        // lacks are written as null.
                        foreach (var atributosEspecificos in entidade.EntidadeModelo.Atributos)
                        {
                            paramsAtributo.AtributoModelo = atributosEspecificos;

                            // The JToken is indexed by the model attribute's Nome.
                            if (nodeAtributosEspecificosJ[atributosEspecificos.Nome] == null)
                            {
                                paramsAtributo.ValorAtributo = null;
                            }
                            else
                            {
                                paramsGetAtributo.AtributoModelo = atributosEspecificos;
                                // The value is read from the incoming JSON (jChaves) as a string
                                // and written into the stored JSON on the next step.
                                paramsAtributo.ValorAtributo = AtributoHelper.GetValorAtributo(jChaves, paramsGetAtributo).ToString();
                            }

                            AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                        }

                        //Atualiza atributos padrao que não existem
                        foreach (var atributosPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                        {
                            paramsAtributo.AtributoModelo = atributosPadrao;
                            //Se existir na entidade da replica e no modelo do usuario atualizar
                            if (nodeAtributosEspecificosJ[atributosPadrao.Nome] == null)
                            {
                                paramsAtributo.ValorAtributo = null;
                            }
                            else
                            {
                                paramsGetAtributo.AtributoModelo = atributosPadrao;
                                // In this standard-attribute loop the value is read from
                                // jChavesColab, the stored JSON, unlike the model-attribute loop
                                // above, which reads jChaves.
                                paramsAtributo.ValorAtributo = AtributoHelper.GetValorAtributo(jChavesColab, paramsGetAtributo).ToString();
                            }

                            AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                        }

                        paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                        paramsAtributo.ValorAtributo = usuarioColabID.ToString();
                        AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                        paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                        paramsAtributo.ValorAtributo = DateTime.Now.ToString();
                        AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                        paramsGetAtributo.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeColab);
                        AtributoHelper.SetHashDiscriminadores(jChavesColab, paramsGetAtributo);
                        // This branch persists and returns true in every case, with no
                        // changed-field check.
                        entidade.SetJAtributos(jChavesColab);

                        //alterar no bando colab é fazer this.dalColab.Alterar
                        entidade.IdBanco = entidadeColab.IdBanco;
                        AlterarEntidade(entidade, usuario, ipMaquina, conexaoColab);
                        return true;
                    default:
                        return false;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads stored links that match ligacaoColab's attributes and rebuilds each with both
        /// endpoint entities. The using declaration disposes the ColabDAL when the method returns.
        /// </summary>
        public static List<Ligacao> BuscaLigacaoPelosAtributos(Ligacao ligacaoColab, Modelo modeloColab, int usuarioColabID, Conexao conexaoColab)
        {
            try
            {
                using var dal = new ColabDAL(conexaoColab);
                List<Ligacao> listaLigacoesColab = new List<Ligacao>();

                DataSet ds = dal.RecuperaPelosAtributos(ligacaoColab);

                if (ds != null)
                {
                    // Only the first table of the DataSet is read. Each row names both endpoint
                    // tables and ids.
                    foreach (DataRow drLigacoes in ds.Tables[0].Rows)
                    {
                        try
                        {
                            // Endpoint models are found by matching the row's table name to
                            // NomeTabelaBanco. A missing match yields null, which is passed to
                            // RecuperarEntidadePeloID as is.
                            EntidadeModelo emA = modeloColab.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadea"].ToString());
                            EntidadeModelo emB = modeloColab.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadeb"].ToString());

                            // Each endpoint is loaded through its own ColabDAL, so one row costs
                            // two more DAL instances.
                            Entidade entidadeA = RecuperarEntidadePeloID(emA, Convert.ToInt32(drLigacoes["entidadeaid"]), usuarioColabID, conexaoColab);
                            Entidade entidadeB = RecuperarEntidadePeloID(emB, Convert.ToInt32(drLigacoes["entidadebid"]), usuarioColabID, conexaoColab);

                            listaLigacoesColab.Add(LigacaoHelper.CriarLigacao(ligacaoColab.LigacaoModelo, entidadeA, entidadeB, usuarioColabID, drLigacoes));
                        }
                        catch { }
                    }
                }

                return listaLigacoesColab;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Inserts a link in two steps sharing one DBHelper transaction, committed on success and
        /// rolled back on failure. finally closes the connection only while it is Open.
        /// </summary>
        public static void InserirLigacao(Ligacao ligacao, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            DBHelper helper = new DBHelper(conexaoColab);
            helper.TransacaoIniciar();

            try
            {
                InserirNaCBLigacoes(ligacao, helper);
                InserirLigacaoNasTabelasEspecificas(ligacao, usuario, ipMaquina, helper);
                helper.TransacaoCommit(false);
            }
            catch (Exception ex)
            {
                //Limpa o ID do objeto caso o mesmo tenha sido gerado em memória. Possa que o objeto já existe no BAncoL.
                ligacao.IdBanco = 0;
                Console.WriteLine(ex.Message);
                helper.TransacaoRollback(false);
                throw;
            }
            finally
            {
                if (helper.ConexaoStatus == ConnectionState.Open)
                {
                    helper.ConexaoFechar();
                }
            }
        }

        /// <summary>
        /// Joins the caller's transaction through the shared DBHelper. The using disposes only this
        /// ColabDAL instance, and InserirLigacao commits, rolls back and closes the helper
        /// afterwards.
        /// </summary>
        private static void InserirNaCBLigacoes(Ligacao ligacao, DBHelper helper)
        {
            try
            {
                using var dal = new ColabDAL(helper);
                dal.InserirNaCBLigacoes(ligacao);
            }
            catch (Exception ex)
            {
                // Rethrows a new plain Exception with only the message, so InserirLigacao logs and
                // rethrows that wrapper rather than the original error.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Second insert step. It runs only after InserirNaCBLigacoes succeeded on the same helper.
        /// </summary>
        private static void InserirLigacaoNasTabelasEspecificas(Ligacao ligacao, Usuario usuario, string ipMaquina, DBHelper helper)
        {
            try
            {
                using var dal = new ColabDAL(helper);
                //Insere na Tabela Específica
                dal.InserirLigacaoNasTabelasEspecificas(ligacao, usuario, ipMaquina);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Altera a ligação
        /// </summary>
        /// <param name="ligacaoColab"></param>
        /// <param name="usuario"></param>
        /// <param name="ipMaquina"></param>
        /// <param name="conexaoColab"></param>
        private static void AlterarLigacao(Ligacao ligacaoColab, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            // Owns its own DBHelper and transaction, so a link update is committed apart from
            // whatever the calling duplicate-handling method did.
            DBHelper helper = new DBHelper(conexaoColab);
            helper.TransacaoIniciar();

            try
            {
                using var dal = new ColabDAL(helper);
                int alterou = 0;
                //Percorre as fotos para buscar anexos alterados
                var jChaves = ligacaoColab.GetJAtributos();
                // Scans the link model's FotoIdentificacao attributes. Each value is read as
                // FotoFace, and a value of another type turns into null through the as cast.
                foreach (var fotoAtributo in ligacaoColab.LigacaoModelo.Atributos.Where(X => X.Tipo == TipoDeDado.FotoIdentificacao))
                {
                    if (fotoAtributo != null)
                    {
                        var paramsAtributo = new AtributoHelperGetParametros()
                        {
                            AtributoModelo = fotoAtributo
                        };

                        var valor = AtributoHelper.GetValorAtributo(jChaves, paramsAtributo) as FotoFace;

                        if (valor != null)
                        {
                            // The photo is tagged with its attribute name and the link's IdBanco
                            // before it is re-serialized.
                            valor.NomeAtributo = fotoAtributo.Nome;
                            valor.ObjetoID = ligacaoColab.IdBanco;

                            // A FotoFace whose ID is 0 is re-serialized with ToJObject(true) and
                            // written onto the link through SetValorAtributo, and alterou counts
                            // it. Photos with a non-zero ID are left unchanged.
                            if (valor.ID == 0)
                            {
                                //Seta o novo atributo
                                alterou++;
                                var paramsSetAtributo = new AtributoHelperSetParametros()
                                {
                                    AtributoModelo = fotoAtributo,
                                    ValorAtributo = valor.ToJObject(true).ToString()
                                };
                                AtributoHelper.SetValorAtributo(ligacaoColab, paramsSetAtributo);
                            }
                        }
                    }
                }
                // The JSON read before the loop is set back on the link only when at least one
                // photo was rewritten.
                if (alterou > 0)
                {
                    ligacaoColab.SetJAtributos(jChaves);
                }
                //Altera a ligacao
                dal.AlterarLigacao(ligacaoColab, usuario, ipMaquina);
                // Commit follows the DAL update on the same helper. Any exception before it
                // triggers the rollback below.
                helper.TransacaoCommit(false);
            }
            catch (Exception)
            {
                helper.TransacaoRollback(false);
                throw;
            }
            finally
            {
                if (helper.ConexaoStatus == ConnectionState.Open)
                {
                    helper.ConexaoFechar();
                }
            }
        }

        /// <summary>
        /// Link version of the duplicate handler. Here ligacaoColab is the object modified and
        /// saved, while ligacao is only read. The branch is picked by the enum name's text. Any
        /// option whose name contains neither "Mesclar" nor "Atualizar" falls into the replacement
        /// branch and returns true.
        /// </summary>
        public static bool AlteraComAcoesParaRegistrosDuplicadosLigacao(OpcoesCheckin opcaoCheckin, Ligacao ligacao, Ligacao ligacaoColab, int usuarioColabID, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            try
            {
                //Recupera as chaves do Json de atributos
                JObject jChaves = ligacao.GetJAtributos();
                JObject jChavesColab = ligacaoColab.GetJAtributos();

                //Recupera os Nodes de atributos

                var nodeAtributosEspecificosJ = jChaves["AtributosEspecificos"];
                var nodeAtributosEspecificosColabJ = jChavesColab["AtributosEspecificos"];
                var nodeAtributosPadraoColabJ = jChavesColab["AtributosPadrao"];
                var nodeAtributosPadraoJ = jChavesColab["AtributosPadrao"];

                //Seta opcoes para gravação dos atributos
                AtributoHelperSetParametros paramsAtributo = new()
                {
                    MascaraCustomizada = string.Empty,
                    GerarHash = false
                };

                AtributoHelperGetParametros paramsGetAtributo = new()
                {
                    AplicarMascara = false,
                    RetornarComoString = true
                };

                bool alterarEntidade = false;

                // Example: checkinMesclar.ToString() is "checkinMesclar", which contains
                // "Mesclar", so both checkinMesclar and bancoMesclar take this branch.
                if (opcaoCheckin.ToString().Contains("Mesclar"))
                {
                    //Atualiza os atributos especificos que não existe
                    foreach (var atributosEspecificos in nodeAtributosEspecificosJ.Children())
                    {
                        var atributo = (JProperty)atributosEspecificos;

                        //Se existir na entidade da replica e no modelo do usuario atualizar
                        if (nodeAtributosEspecificosColabJ[atributo.Name] == null)
                        {
                            // Gap filling: only attributes missing from the stored copy are added.
                            // Existing stored values win.
                            nodeAtributosEspecificosColabJ[atributo.Name] = atributo.Value;
                            alterarEntidade = true;
                        }
                    }

                    //Atualiza atributos padrao que não existem
                    foreach (var atributosPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                    {
                        //Se existir na entidade da replica e no modelo do usuario atualizar
                        if (nodeAtributosPadraoJ[atributosPadrao.Nome] == null && nodeAtributosPadraoColabJ[atributosPadrao.Nome] != null)
                        {
                            nodeAtributosPadraoJ[atributosPadrao.Nome] = nodeAtributosPadraoColabJ[atributosPadrao.Nome];
                            alterarEntidade = true;
                        }
                    }

                    // The incoming label is copied only when the stored label is null or empty.
                    // alterarEntidade is set even if the incoming label is empty as well.
                    if (string.IsNullOrEmpty(ligacaoColab.EtiquetaPersonalizada))
                    {
                        ligacaoColab.EtiquetaPersonalizada = ligacao.EtiquetaPersonalizada;
                        alterarEntidade = true;
                    }

                    if (alterarEntidade)
                    {
                        //Atualiza campos padrões
                        jChavesColab["AtributosEspecificos"] = nodeAtributosEspecificosColabJ;
                        jChavesColab["AtributosPadrao"] = nodeAtributosPadraoJ;

                        paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                        paramsAtributo.ValorAtributo = usuarioColabID.ToString();
                        AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                        paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                        paramsAtributo.ValorAtributo = DateTime.Now.ToString();
                        AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                        paramsGetAtributo.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoColab);
                        // NomeObjeto comes from the link model name, and then the discriminator
                        // hash is recomputed over the stamped JSON.
                        paramsGetAtributo.NomeObjeto = ligacaoColab.LigacaoModelo.Nome;
                        AtributoHelper.SetHashDiscriminadores(jChavesColab, paramsGetAtributo);
                        ligacaoColab.SetJAtributos(jChavesColab);

                        AlterarLigacao(ligacaoColab, usuario, ipMaquina, conexaoColab);
                        return true;
                    }
                    return false;
                }
                else if (opcaoCheckin.ToString().Contains("Atualizar"))
                {
                    //Atualiza os atributos especificos que não existe
                    foreach (var atributosEspecificos in nodeAtributosEspecificosJ.Children())
                    {
                        var atributo = (JProperty)atributosEspecificos;

                        //Se existir na entidade da replica e no modelo do usuario atualizar
                        if (!string.IsNullOrEmpty(atributo.Value?.ToString()))
                        {

                            // As in the entity update branch, a non-empty incoming value replaces
                            // the stored one, and empty or null values are skipped.
                            nodeAtributosEspecificosColabJ[atributo.Name] = atributo.Value;
                            alterarEntidade = true;
                        }
                    }

                    //Atualiza atributos padrao que não existem
                    foreach (var atributosPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                    {
                        //Se existir na entidade da replica e no modelo do usuario atualizar
                        if (nodeAtributosPadraoColabJ[atributosPadrao.Nome] != null)
                        {
                            nodeAtributosPadraoJ[atributosPadrao.Nome] = nodeAtributosPadraoColabJ[atributosPadrao.Nome];
                            alterarEntidade = true;
                        }
                    }

                    // Any difference in label, including one side being null, copies the incoming
                    // label and forces a save.
                    if (ligacaoColab.EtiquetaPersonalizada != ligacao.EtiquetaPersonalizada)
                    {
                        ligacaoColab.EtiquetaPersonalizada = ligacao.EtiquetaPersonalizada;
                        alterarEntidade = true;
                    }

                    if (alterarEntidade)
                    {
                        paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                        paramsAtributo.ValorAtributo = usuarioColabID.ToString();
                        AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                        paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                        paramsAtributo.ValorAtributo = DateTime.Now.ToString();
                        AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                        paramsGetAtributo.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoColab);
                        AtributoHelper.SetHashDiscriminadores(jChavesColab, paramsGetAtributo);
                        ligacaoColab.SetJAtributos(jChavesColab);

                        AlterarLigacao(ligacaoColab, usuario, ipMaquina, conexaoColab);
                        return true;
                    }
                    return false;
                }
                else
                {
                    // Every attribute in the incoming link's model is written to the stored JSON,
                    // as null when the incoming JSON lacks it.
                    foreach (var atributosEspecificos in ligacao.LigacaoModelo.Atributos)
                    {
                        paramsAtributo.AtributoModelo = atributosEspecificos;

                        if (nodeAtributosEspecificosJ[atributosEspecificos.Nome] == null)
                        {
                            paramsAtributo.ValorAtributo = null;
                        }
                        else
                        {
                            paramsGetAtributo.AtributoModelo = atributosEspecificos;
                            paramsAtributo.ValorAtributo = AtributoHelper.GetValorAtributo(jChaves, paramsGetAtributo).ToString();
                        }

                        AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                    }

                    //Atualiza atributos padrao que não existem
                    foreach (var atributosPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                    {
                        paramsAtributo.AtributoModelo = atributosPadrao;
                        //Se existir na entidade da replica e no modelo do usuario atualizar
                        if (nodeAtributosEspecificosJ[atributosPadrao.Nome] == null)
                        {
                            paramsAtributo.ValorAtributo = null;
                        }
                        else
                        {
                            paramsGetAtributo.AtributoModelo = atributosPadrao;
                            paramsAtributo.ValorAtributo = AtributoHelper.GetValorAtributo(jChavesColab, paramsGetAtributo).ToString();
                        }

                        AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                    }

                    // The label is overwritten unconditionally in replacement mode, and this
                    // branch always saves and returns true.
                    ligacaoColab.EtiquetaPersonalizada = ligacao.EtiquetaPersonalizada;

                    paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                    paramsAtributo.ValorAtributo = usuarioColabID.ToString();
                    AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                    paramsAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                    paramsAtributo.ValorAtributo = DateTime.Now.ToString();
                    AtributoHelper.SetValorAtributo(jChavesColab, paramsAtributo);
                    paramsGetAtributo.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoColab);
                    AtributoHelper.SetHashDiscriminadores(jChavesColab, paramsGetAtributo);
                    ligacaoColab.SetJAtributos(jChavesColab);

                    AlterarLigacao(ligacaoColab, usuario, ipMaquina, conexaoColab);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Like BuscaLigacaoPelosAtributos, but rows are selected by the discriminators of
        /// novaLigacao, with false as the DAL's second argument. Rows that throw while being built
        /// are dropped silently.
        /// </summary>
        public static List<Ligacao> RecuperaLigacaoColabPelosDiscriminadores(Ligacao novaLigacao, Modelo modelo, int usuarioColabID, Conexao conexaoColab)
        {
            try
            {
                using var dal = new ColabDAL(conexaoColab);

                List<Ligacao> listaLigacoes = new List<Ligacao>();
                DataSet ds = dal.RecuperaLigacaoPelosDiscriminadores(novaLigacao, false);
                if (ds != null)
                {
                    foreach (DataRow drLigacoes in ds.Tables[0].Rows)
                    {
                        try
                        {
                            // Endpoint models are resolved against the modelo argument by table
                            // name, as in BuscaLigacaoPelosAtributos.
                            EntidadeModelo emA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadea"].ToString());
                            EntidadeModelo emB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadeb"].ToString());

                            Entidade entidadeA = RecuperarEntidadePeloID(emA, Convert.ToInt32(drLigacoes["entidadeaid"]), usuarioColabID, conexaoColab);
                            Entidade entidadeB = RecuperarEntidadePeloID(emB, Convert.ToInt32(drLigacoes["entidadebid"]), usuarioColabID, conexaoColab);

                            listaLigacoes.Add(LigacaoHelper.CriarLigacao(novaLigacao.LigacaoModelo, entidadeA, entidadeB, usuarioColabID, drLigacoes));
                        }
                        catch
                        {

                        }
                    }
                }

                return listaLigacoes;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Each call builds a fresh ColabDAL from the Conexao, so the link loaders issue separate
        /// DAL instances for endpoint A and endpoint B of every row.
        /// </summary>
        private static Entidade RecuperarEntidadePeloID(EntidadeModelo entidadeModelo, int idEntidade, int usuarioColabID, Conexao conexaoColab)
        {
            try
            {
                return new ColabDAL(conexaoColab).RecuperarEntidadePeloID(entidadeModelo, idEntidade, usuarioColabID);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Entity counterpart of AlterarLigacao. It rewrites new FotoFace photos inside its own
        /// DBHelper transaction, then updates the entity, committing or rolling back as a unit.
        /// </summary>
        private static void AlterarEntidade(Entidade entidade, Usuario usuario, string ipMaquina, Conexao conexaoColab)
        {
            DBHelper helper = new DBHelper(conexaoColab);
            helper.TransacaoIniciar();

            try
            {
                var dal = new ColabDAL(helper);
                int alterou = 0;
                //Percorre as fotos para buscar anexos alterados
                var jChaves = entidade.GetJAtributos();
                foreach (var fotoAtributo in entidade.EntidadeModelo.Atributos.Where(X => X.Tipo == TipoDeDado.FotoIdentificacao))
                {
                    if (fotoAtributo != null)
                    {
                        var paramsAtributo = new AtributoHelperGetParametros()
                        {
                            AtributoModelo = fotoAtributo
                        };

                        var valor = AtributoHelper.GetValorAtributo(jChaves, paramsAtributo) as FotoFace;

                        // Attributes whose value is not a FotoFace are skipped with continue, so
                        // they never reach the ID check.
                        if (valor == null)
                        {
                            continue;
                        }

                        valor.NomeAtributo = fotoAtributo.Nome;
                        valor.ObjetoID = entidade.IdBanco;

                        // A FotoFace whose ID is 0 is re-serialized with ToJObject(true), stamped
                        // with the entity's IdBanco, written back, and counted in alterou.
                        if (valor.ID == 0)
                        {
                            //Seta o novo atributo
                            alterou++;
                            var paramsSetAtributo = new AtributoHelperSetParametros()
                            {
                                AtributoModelo = fotoAtributo,
                                ValorAtributo = valor.ToJObject(true).ToString()
                            };
                            AtributoHelper.SetValorAtributo(entidade, paramsSetAtributo);
                        }
                    }
                    // This check sits inside the photo loop, so SetJAtributos(jChaves, true) runs
                    // after each photo once any photo has been rewritten. With no photo attributes
                    // it never runs.
                    if (alterou > 0)
                    {
                        entidade.SetJAtributos(jChaves, true);
                    }
                }

                // The update runs on the helper whose transaction was opened above, so it is
                // committed together with any photo changes.
                dal.AlterarEntidade(entidade, usuario, ipMaquina);

                helper.TransacaoCommit(false);
            }
            catch (Exception ex)
            {
                helper.TransacaoRollback(false);
                throw ex;
            }
            finally
            {
                if (helper.ConexaoStatus == ConnectionState.Open)
                {
                    helper.ConexaoFechar();
                }
            }
        }

        /// <summary>
        /// Forwards the SQL text and the logged-in user to the DAL and returns its table. No
        /// processing happens here.
        /// </summary>
        public static DataTable ExecutarPesquisaVisual(string instrucaoSQL, Usuario usuarioLogado, Conexao conexaoColab)
        {
            try
            {
                return new ColabDAL(conexaoColab).ExecutarPesquisaVisual(instrucaoSQL, usuarioLogado);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public static List<Entidade> RecuperaEntidadesPelosIDs(EntidadeModelo entidadeModelo, List<long> idObjetos, Modelo modeloColab, Conexao conexaoColab, Usuario usuarioLogado)
        {
            try
            {
                // The id list is flattened to one comma-separated string for the DAL, so [4, 9,
                // 12] becomes "4,9,12".
                return new ColabDAL(conexaoColab).RecuperarEntidadesPelosIDs(entidadeModelo, string.Join(",", idObjetos), modeloColab, usuarioLogado);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads links by a comma-separated id string and builds them against entity objects the
        /// caller already has. A null DAL result becomes a null return, not an empty list.
        /// </summary>
        public static List<Ligacao> RecuperaLigacoesPelosIDs(LigacaoModelo ligacaoModelo, string idsLigacao, List<Entidade> entidades, Modelo modeloColab, Usuario usuarioLogado, Conexao conexaoColab)
        {
            try
            {
                using var dal = new ColabDAL(conexaoColab);

                var dr = dal.RecuperaLigacaoPelosIDs(ligacaoModelo, idsLigacao, usuarioLogado);

                // usuarioLogado?.UsuarioID passes null to CriarLigacoes when no logged-in user is
                // given, rather than throwing.
                return dr == null ? null : LigacaoHelper.CriarLigacoes(ligacaoModelo, entidades, usuarioLogado?.UsuarioID, dr);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
    }
}
