/*
 * Manages sets ("Conjuntos") of entities and links in the analysis database, with the SQL work
 * left to ConjuntoDAL. Insert methods first look for an existing set with the same name and
 * folder. If none exists, they settle the folder and create the set through the DAL; if one does,
 * they look up its ID and add only the items it does not yet hold. Read methods turn DataRows into
 * Conjunto objects and can also load each set's entities and links, matching every result table to
 * a model type by its table name. Delete and remove methods gather IDs or objects either from the
 * in-memory set or from the database.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using _solrezo.Languages;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Every member is static and keeps no state; each call builds its own ConjuntoDAL and DBHelper
    /// from the connection or helper it is given.
    /// </summary>
    public class ConjuntoBO
    {
        #region Inserir
        /// <summary>
        /// Adds a set for the check-in flow; the name check loads every set of the user together
        /// with its entities and links.
        /// </summary>
        public static int InserirCheckin(Modelo modelo, Conjunto conjunto, List<Entidade> entidades, List<Ligacao> ligacoes,
            Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            // Each try/catch in this class ends in a bare throw;, which rethrows the original
            // exception with its stack trace, so these blocks add no handling of their own.
            try
            {
                ConjuntoDAL conjuntoDAL = new ConjuntoDAL(conexao, usuario);

                // A set counts as existing only when both Nome and PastaUsuarioID match, so the
                // same name in another folder is treated as a new set; the folder used here is the
                // one the caller passed in.
                if (GetConjuntos(modelo, usuario, conexao).Where(x => x.Nome == conjunto.Nome && x.PastaUsuarioID == conjunto.PastaUsuarioID).Count() == 0)
                {
                    // The user's root "Conjuntos" folder is found by PastaPaiID 0 and by the text
                    // returned from Lang.Label, so the match depends on that text.
                    PastaUsuario pastaUsuario = PastaUsuarioBO.GetPastasUsuario(usuario, conexao).Where(x => x.PastaPaiID == 0 && x.Nome == Lang.Label("Conjuntos")).FirstOrDefault();
                    if (pastaUsuario == null)
                    {
                        pastaUsuario = new PastaUsuario()
                        {
                            Nome = Lang.Label("Conjuntos"),
                            PastaPaiID = 0,
                            Publico = false,
                            UsuarioID = usuario.UsuarioID
                        };
                        // The new folder's ID is written to the folder object and then to the set;
                        // whichever branch runs, the new set ends up in the root "Conjuntos"
                        // folder, replacing any folder the caller gave.
                        pastaUsuario.ID = PastaUsuarioBO.Inserir(pastaUsuario, conexao);
                        conjunto.PastaUsuarioID = pastaUsuario.ID;
                    }
                    else
                        conjunto.PastaUsuarioID = pastaUsuario.ID;

                    // Returns whatever conjuntoDAL.Inserir returns for the new set.
                    return conjuntoDAL.Inserir(conjunto, entidades, ligacoes, usuario, ferramenta, ipMaquina);
                }
                else
                {
                    // Reads the sets again without their items to get the existing set's ID; First
                    // throws InvalidOperationException if the set is no longer there, for example
                    // when it was deleted between the two queries.
                    conjunto.ID = GetConjuntosSemObjetos(modelo, usuario, conexao).First(x => x.Nome == conjunto.Nome && x.PastaUsuarioID == conjunto.PastaUsuarioID).ID;
                    // The existing set's ID is already set on conjunto, which
                    // AdicionarItensAoConjunto needs for its queries, and that ID is what it
                    // returns.
                    return AdicionarItensAoConjunto(conjunto, entidades, ligacoes, usuario, ipMaquina, conexao);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Like InserirCheckin, but it keeps any positive folder the caller chose and checks names
        /// without loading set contents.
        /// </summary>
        public static int Inserir(Modelo modelo, Conjunto conjunto, List<Entidade> entidades, List<Ligacao> ligacoes,
            Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                ConjuntoDAL conjuntoDAL = new ConjuntoDAL(conexao, usuario);
                // The check uses the folder value as passed, before the folder is settled, so a
                // set with folder -1 is compared against stored sets with folder -1.
                if (!GetConjuntosSemObjetos(modelo, usuario, conexao).Any(x => x.Nome == conjunto.Nome && x.PastaUsuarioID == conjunto.PastaUsuarioID))
                {
                    // Reads every folder of the user once, ahead of the lookup below.
                    List<PastaUsuario> pastasUsuario = PastaUsuarioBO.GetPastasUsuario(usuario, conexao);

                    // A new folder is only created when no folder was chosen (0, or the set's
                    // default -1); a positive PastaUsuarioID is used as given, without checking
                    // that the folder exists.
                    if(conjunto.PastaUsuarioID <= 0)
                    {
                        // Report-tool sets reuse the user's root "Conjuntos" folder once it exists. For
                        // other tools this looks up a folder whose ID is the "no folder" value, so in
                        // practice it usually finds nothing and a new folder is created.
                        PastaUsuario pastaUsuario = pastasUsuario.Where(x => ferramenta == Ferramenta.Relatorio ? x.PastaPaiID == 0 && x.Nome == Lang.Label("Conjuntos") : x.ID == conjunto.PastaUsuarioID).FirstOrDefault();
                        if (pastaUsuario == null)
                        {
                            // The report tool shares one root "Conjuntos" folder, while any other
                            // tool gets a new root folder named after the set itself, so each such
                            // set goes into its own folder.
                            if(ferramenta == Ferramenta.Relatorio)
                                pastaUsuario = new PastaUsuario()
                                {
                                    Nome = Lang.Label("Conjuntos"),
                                    PastaPaiID = 0,
                                    Publico = false,
                                    UsuarioID = usuario.UsuarioID
                                };
                            else
                                pastaUsuario = new PastaUsuario()
                                {
                                    Nome = conjunto.Nome,
                                    PastaPaiID = 0,
                                    Publico = false,
                                    UsuarioID = usuario.UsuarioID
                                };

                            // PastaUsuarioBO.Inserir returns the new folder's ID, which then
                            // becomes the set's folder.
                            pastaUsuario.ID = PastaUsuarioBO.Inserir(pastaUsuario, conexao);
                            conjunto.PastaUsuarioID = pastaUsuario.ID;
                        }
                        else
                            conjunto.PastaUsuarioID = pastaUsuario.ID;  
                    }

                    // When PastaUsuarioID was positive the folder block is skipped, and the set is
                    // stored in exactly the folder that was passed.
                    return conjuntoDAL.Inserir(conjunto, entidades, ligacoes, usuario, ferramenta, ipMaquina);
                }
                else
                {
                    // Same ID lookup as in InserirCheckin; from here on the request adds items to
                    // the existing set.
                    conjunto.ID = GetConjuntosSemObjetos(modelo, usuario, conexao).First(x => x.Nome == conjunto.Nome && x.PastaUsuarioID == conjunto.PastaUsuarioID).ID;
                    return AdicionarItensAoConjunto(conjunto, entidades, ligacoes, usuario, ipMaquina, conexao);
                    
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Does not settle any folder: the set's PastaUsuarioID is used exactly as given, both for
        /// the name check and for the insert; the check loads every set's entities and links, as
        /// InserirCheckin does.
        /// </summary>
        public static int InserirConjuntoMesmaPastaPai(Modelo modelo, Conjunto conjunto, List<Entidade> entidades, List<Ligacao> ligacoes, 
            Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                ConjuntoDAL conjuntoDAL = new ConjuntoDAL(conexao, usuario);
                if (GetConjuntos(modelo, usuario, conexao).Where(x => x.Nome == conjunto.Nome && x.PastaUsuarioID == conjunto.PastaUsuarioID).Count() == 0)
                {
                    return conjuntoDAL.Inserir(conjunto, entidades, ligacoes, usuario, ferramenta, ipMaquina);
                }
                else
                {
                    conjunto.ID = GetConjuntosSemObjetos(modelo, usuario, conexao).First(x => x.Nome == conjunto.Nome && x.PastaUsuarioID == conjunto.PastaUsuarioID).ID;
                    return AdicionarItensAoConjunto(conjunto, entidades, ligacoes, usuario, ipMaquina, conexao);

                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds to an existing set only the entities and links whose IdBanco is not yet stored in
        /// it; conjunto.ID must already be set, and that same ID is returned even when nothing is
        /// added.
        /// </summary>
        public static int AdicionarItensAoConjunto(Conjunto conjunto, List<Entidade> entidades, List<Ligacao> ligacoes,
            Usuario usuario, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                ConjuntoDAL conjuntoDAL = new ConjuntoDAL(conexao, usuario);
                // The ID queries use a helper built from the analysis-server connection, while the
                // inserts go through the DAL built from the full connection.
                DBHelper helper = new DBHelper(conexao.ConexaoServidorAnalise);
                // Null lists throw on Count; empty lists skip both the query and the insert.
                if (entidades.Count > 0)
                {
                    List<int> idsEntidades = GetTodosIDSEntidadesDoConjunto(conjunto, helper, usuario);
                    // Only stored IDs are filtered out, not repeats inside the input: if the set
                    // holds 5 and 9 and the input is 5, 12, 12, then 12 is sent twice.
                    List<Entidade> novasEntidades = entidades.Where(x => !idsEntidades.Contains(x.IdBanco)).ToList();
                    if (novasEntidades.Any())
                        conjuntoDAL.AdicionarEntidadesAoConjunto(conjunto, novasEntidades, usuario, ipMaquina);
                }

                // Links are filtered the same way, against the set's stored link IDs.
                if (ligacoes.Count > 0)
                {
                    List<int> idsLigacoes = GetTodosIDsLigacoesDoConjunto(conjunto, helper, usuario);
                    List<Ligacao> novasLigacoes = ligacoes.Where(x => !idsLigacoes.Contains(x.IdBanco)).ToList();
                    if (novasLigacoes.Any())
                        conjuntoDAL.AdicionarLigacoesAoConjunto(conjunto, novasLigacoes, usuario, ipMaquina);
                }

                return conjunto.ID;
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Selecionar
        /// <summary>
        /// Maps each set row and then loads its entities and links, so for N sets this makes one
        /// list query plus two item reads per set.
        /// </summary>
        public static List<Conjunto> GetConjuntos(Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                List<Conjunto> conjuntos = new List<Conjunto>();

                foreach (System.Data.DataRow dr in new ConjuntoDAL(conexao, usuario).GetConjuntos(usuario).Rows)
                {
                    // Only dataalteracao and usuarioidalteracao may be DBNull and become null; a
                    // DBNull in any other column makes Convert throw, and booleans are read
                    // according to the database type.
                    Conjunto conjunto = new Conjunto
                    {
                        ID = Convert.ToInt32(dr["id"]),
                        Nome = dr["nome"].ToString(),
                        PastaUsuarioID = Convert.ToInt32(dr["pastausuarioid"]),
                        DataCriacao = Convert.ToDateTime(dr["datacriacao"]),
                        DataAlteracao = dr["dataalteracao"] != DBNull.Value ? Convert.ToDateTime(dr["dataalteracao"]) : null,
                        UsuarioIDCriacao = Convert.ToInt32(dr["usuarioidcriacao"]),
                        UsuarioIDAlteracao = dr["usuarioidalteracao"] != DBNull.Value ? Convert.ToInt32(dr["usuarioidalteracao"]) : null,
                        Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["publico"]),
                        Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["editavel"])
                    };

                    // Entities must be loaded before links, because GetLigacoesConjunto looks up
                    // each link's endpoints in conjunto.Entidades first and queries the database
                    // only for those it cannot find there.
                    conjunto.Entidades = GetEntidadesConjunto(modelo, conjunto, usuario, conexao);
                    conjunto.Ligacoes = GetLigacoesConjunto(modelo, conjunto, usuario, conexao);
                    conjuntos.Add(conjunto);
                }

                return conjuntos;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the same row mapping as GetConjuntos but leaves Entidades and Ligacoes alone, so
        /// only the single list query runs.
        /// </summary>
        public static List<Conjunto> GetConjuntosSemObjetos(Usuario usuario, DBHelper helper)
        {
            try
            {
                List<Conjunto> conjuntos = new List<Conjunto>();

                foreach (System.Data.DataRow dr in new ConjuntoDAL(helper, usuario).GetConjuntos(usuario).Rows)
                {
                    Conjunto conjunto = new Conjunto
                    {
                        ID = Convert.ToInt32(dr["id"]),
                        Nome = dr["nome"].ToString(),
                        PastaUsuarioID = Convert.ToInt32(dr["pastausuarioid"]),
                        DataCriacao = Convert.ToDateTime(dr["datacriacao"]),
                        DataAlteracao = dr["dataalteracao"] != DBNull.Value ? Convert.ToDateTime(dr["dataalteracao"]) : null,
                        UsuarioIDCriacao = Convert.ToInt32(dr["usuarioidcriacao"]),
                        UsuarioIDAlteracao = dr["usuarioidalteracao"] != DBNull.Value ? Convert.ToInt32(dr["usuarioidalteracao"]) : null,
                        Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(helper.Conexao.Tipo, dr["publico"]),
                        Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(helper.Conexao.Tipo, dr["editavel"])
                    };

                    conjuntos.Add(conjunto);
                }

                return conjuntos;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Wraps the helper overload with a DBHelper built on the analysis-server connection;
        /// modelo is not read.
        /// </summary>
        public static List<Conjunto> GetConjuntosSemObjetos(Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                DBHelper helper = new DBHelper(conexao.ConexaoServidorAnalise);
                return GetConjuntosSemObjetos(usuario, helper);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a DBHelper from the analysis-server connection and hands off to the helper
        /// overload.
        /// </summary>
        public static List<Entidade> GetEntidadesConjunto(Modelo modelo, Conjunto conjunto, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                DBHelper helper = new DBHelper(conexao.ConexaoServidorAnalise);
                return GetEntidadesConjunto(modelo, conjunto, usuario, helper);
            }
            catch
            {
                throw;
            }
        }

        public static List<Entidade> GetEntidadesConjunto(Modelo modelo, Conjunto conjunto, Usuario usuario, DBHelper helper)
        {
            try
            {
                List<Entidade> entidades = new List<Entidade>();

                // The DAL returns one DataTable per entity type, and each table's name matches an
                // entity model's NomeTabelaBanco.
                foreach (System.Data.DataTable dt in new ConjuntoDAL(helper, usuario).GetEntidadesConjunto(conjunto, usuario).Tables)
                {
                    // If a table name matches no model entity, entidadeModelo is null and the next
                    // line throws; a model with no icons makes First throw as well.
                    EntidadeModelo entidadeModelo = modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == dt.TableName);
                    entidades.AddRange(EntidadeHelper.CriarEntidades(entidadeModelo, usuario.UsuarioID, dt, entidadeModelo.Icones.First(), false, ""));
                }

                return entidades;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a DBHelper from the analysis-server connection and hands off to the helper
        /// overload.
        /// </summary>
        public static List<Ligacao> GetLigacoesConjunto(Modelo modelo, Conjunto conjunto, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                DBHelper helper = new DBHelper(conexao.ConexaoServidorAnalise);
                return GetLigacoesConjunto(modelo, conjunto, usuario, helper);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds Ligacao objects for a set, one DataTable per link type, and resolves both
        /// endpoints of each row.
        /// </summary>
        public static List<Ligacao> GetLigacoesConjunto(Modelo modelo, Conjunto conjunto, Usuario usuario, DBHelper helper)
        {
            try
            {
                List<Ligacao> ligacoes = new List<Ligacao>();

                foreach (System.Data.DataTable dt in new ConjuntoDAL(helper, usuario).GetLigacoesConjunto(conjunto, usuario).Tables)
                {
                    LigacaoModelo tipo = null;

                    // The "tcb_lGenerica" table maps to the model's generic link type, and any
                    // other table maps by NomeTabelaBanco; if no name matches, tipo stays null and
                    // is passed on as null.
                    if (dt.TableName == "tcb_lGenerica")
                        tipo = modelo.LigacaoGenerica;
                    else
                        tipo = modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == dt.TableName);

                    foreach (System.Data.DataRow dr in dt.Rows)
                    {
                        // conjunto.Entidades must not be null; for a row with entidadeaid 5 and
                        // entidadebid 8 in a set holding only entity 5, A comes from memory and B
                        // costs one extra query.
                        Entidade entidadeA = conjunto.Entidades.FirstOrDefault(x => x.IdBanco == Convert.ToInt32(dr["entidadeaid"]));
                        if (entidadeA == null)
                            entidadeA = EntidadeBO.RecuperarEntidadePeloID(Convert.ToInt32(dr["entidadeaid"]), modelo, usuario, helper);

                        Entidade entidadeB = conjunto.Entidades.FirstOrDefault(x => x.IdBanco == Convert.ToInt32(dr["entidadebid"]));
                        if (entidadeB == null)
                            entidadeB = EntidadeBO.RecuperarEntidadePeloID(Convert.ToInt32(dr["entidadebid"]), modelo, usuario, helper);

                        ligacoes.Add(LigacaoHelper.CriarLigacao(tipo, entidadeA, entidadeB, usuario.UsuarioID, dr));
                    }
                }

                return ligacoes;
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Alterar
        /// <summary>
        /// Passes the change, tool and IP straight to the DAL.
        /// </summary>
        public static void AlterarNome(Conjunto conjunto, string alteracao, ConexaoCaseboard conexao, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            try
            {
                new ConjuntoDAL(conexao, usuario).AlterarNome(conjunto, alteracao, usuario, ferramenta, ipMaquina);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Passes only the user's ID along with the new name and folder; no tool or IP is recorded
        /// here.
        /// </summary>
        public static void AlterarNomeEPasta(Conjunto conjunto, string novoNome, int idNovaPasta, ConexaoCaseboard conexao, Usuario usuario)
        {
            try
            {
                new ConjuntoDAL(conexao, usuario).AlterarNomeEPasta(conjunto, novoNome, idNovaPasta, usuario.UsuarioID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The set is named by conjuntoId alone, not by a Conjunto object.
        /// </summary>
        public static void AlterarAcessibilidade(bool publico, bool editavel, ConexaoCaseboard conexao, Usuario usuario, int conjuntoId)
        {
            try
            {
                new ConjuntoDAL(conexao, usuario).AlterarAcessibilidade(publico, editavel, usuario.UsuarioID, conjuntoId);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Excluir
        /// <summary>
        /// Builds a DBHelper from the analysis-server connection and hands off to the helper
        /// overload.
        /// </summary>
        public static void ExcluirConjunto(Conjunto conjunto, ConexaoCaseboard conexao, Usuario usuario, Modelo modelo, Ferramenta ferramenta, string ipMaquina)
        {
            try
            {
                DBHelper helper = new DBHelper(conexao.ConexaoServidorAnalise);
                ExcluirConjunto(conjunto, helper, usuario, modelo, ferramenta, ipMaquina);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes a set, passing the DAL the IDs of its entities and links.
        /// </summary>
        public static void ExcluirConjunto(Conjunto conjunto, DBHelper helper, Usuario usuario, Modelo modelo, Ferramenta ferramenta, string ipMaquina)
        {
            try
            {
                ConjuntoDAL conjuntoDAL = new ConjuntoDAL(helper, usuario);

                List<int> idsEntidades = new List<int>();
                List<int> idsLigacoes = new List<int>();

                // Each list is chosen on its own: when the in-memory set holds any entities their
                // IDs are used as they are, even if only part of the set was loaded; otherwise the
                // IDs are read from the database, and links follow the same rule.
                idsEntidades = conjunto.Entidades.Any() ? conjunto.Entidades.Select(x => x.IdBanco).ToList() : GetTodosIDSEntidadesDoConjunto(conjunto, helper, usuario);
                idsLigacoes = conjunto.Ligacoes.Any() ? conjunto.Ligacoes.Select(x => x.IdBanco).ToList() : GetTodosIDsLigacoesDoConjunto(conjunto, helper, usuario);
               
                conjuntoDAL.Excluir(conjunto, idsEntidades, idsLigacoes, ferramenta, ipMaquina, usuario);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the lists of entities and links to hand to ConjuntoDAL.RemoverDados, either from
        /// the user's selection or from the whole set.
        /// </summary>
        public static void RemoverDados(Conjunto conjunto, ObservableCollection<object> dadosSelecionados, ConexaoCaseboard conexao, Usuario usuario,
            Modelo modelo, TipoRemocaoDadosConjunto tipoRemocao)
        {
            try
            {
                ConjuntoDAL conjuntoDAL = new ConjuntoDAL(conexao, usuario);
                List<Entidade> entidades = new List<Entidade>();
                List<Ligacao> ligacoes = new List<Ligacao>();

                // Any value other than Selecionados takes the whole-set branch.
                if (tipoRemocao == TipoRemocaoDadosConjunto.Selecionados)
                {
                    foreach (object dado in dadosSelecionados)
                    {
                        // Selected objects are sorted by runtime type, and objects that are
                        // neither Entidade nor Ligacao are ignored.
                        if (dado is Entidade)
                            entidades.Add(dado as Entidade);
                        else if (dado is Ligacao)
                            ligacoes.Add(dado as Ligacao);
                    }
                }
                else
                {
                    // For the whole set, items already in memory are used when there are any, and
                    // the database is read only when the in-memory list is empty.
                    if (conjunto.Entidades.Any())
                        entidades = conjunto.Entidades;
                    else
                        entidades = GetEntidadesConjunto(modelo, conjunto, usuario, conexao);

                    if (conjunto.Ligacoes.Any())
                        ligacoes = conjunto.Ligacoes;
                    else
                        ligacoes = GetLigacoesConjunto(modelo, conjunto, usuario, conexao);
                }

                conjuntoDAL.RemoverDados(conjunto, entidades, ligacoes);
            }
            catch
            {
                throw;
            }
        }
        

        /// <summary>
        /// Unlike RemoverDados, this passes the chosen items to EntidadeBO.Excluir and
        /// LigacaoBO.Excluir instead of to ConjuntoDAL.
        /// </summary>
        public static void ExcluirDados(Conjunto conjunto, ObservableCollection<object> dadosSelecionados, ConexaoCaseboard conexao, Usuario usuario, 
            Modelo modelo, string ipMaquina, TipoRemocaoDadosConjunto tipoRemocao)
        {
            try
            {
                List<Entidade> entidades = new List<Entidade>();
                List<Ligacao> ligacoes = new List<Ligacao>();

                if (tipoRemocao == TipoRemocaoDadosConjunto.Selecionados)
                {
                    foreach (object dado in dadosSelecionados)
                    {
                        if (dado is Entidade)
                            entidades.Add(dado as Entidade);
                        else if (dado is Ligacao)
                            ligacoes.Add(dado as Ligacao);
                    }
                }
                else
                {
                    // In whole-set mode, items are always reread from the database, even when the
                    // set already holds them in memory.
                    entidades = GetEntidadesConjunto(modelo, conjunto, usuario, conexao);
                    ligacoes = GetLigacoesConjunto(modelo, conjunto, usuario, conexao);
                }

                // Entities are processed before links, each only when its list is not empty, and
                // both calls are recorded under Ferramenta.Relatorio whatever tool the caller
                // uses.
                if (entidades.Count > 0)
                    EntidadeBO.Excluir(entidades, usuario, Ferramenta.Relatorio, ipMaquina, conexao);

                if (ligacoes.Count > 0)
                    LigacaoBO.Excluir(ligacoes, usuario, Ferramenta.Relatorio, ipMaquina, conexao);
            }
            catch
            {
                throw;
            }
        }
        #endregion


        /// <summary>
        /// Returns the IdBanco values of the entities stored in the set; AdicionarItensAoConjunto
        /// and ExcluirConjunto call it.
        /// </summary>
        public static List<int> GetTodosIDSEntidadesDoConjunto(Conjunto conjuntoSelecionado, DBHelper helper, Usuario usuarioLogado)
        {
            try
            {
                return new ConjuntoDAL(helper, usuarioLogado).GetTodosIDSEntidadesDoConjunto(conjuntoSelecionado);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the IdBanco values of the links stored in the set, as used for the filtering and
        /// deletion above.
        /// </summary>
        public static List<int> GetTodosIDsLigacoesDoConjunto(Conjunto conjuntoSelecionado, DBHelper dBHelper, Usuario usuarioLogado)
        {
            try
            {
                return new ConjuntoDAL(dBHelper, usuarioLogado).GetTodosIDsLigacoesDoConjunto(conjuntoSelecionado);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Passes both sets to the DAL on the connection held by the caller's helper, so the copy
        /// runs wherever that helper points.
        /// </summary>
        public static void DuplicarItensConjunto(Conjunto conjuntoOrigem, Conjunto conjuntoDestino, DBHelper helper, Usuario usuario, string ipMaquina)
        {
            try
            {
                new ConjuntoDAL(helper, usuario).DuplicarItensConjunto(conjuntoOrigem, conjuntoDestino, usuario, ipMaquina);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
