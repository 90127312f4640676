/*
 * Loads and stores links (Ligacao) between two entities in a temporary database and turns rows
 * read through BancoTemporarioDAL into Ligacao objects. Loaders read a row, find the entity model
 * for each end by its table name, load both entities with GetEntidadePeloID, and hand everything
 * to LigacaoHelper.CriarLigacaoBancoTemporario. GetLigacoesPelosAtributos, GetLigacoesTodas and
 * RecuperarLigacoesPeloNomeDaTabela open their own SQLite connection from banco.Path instead of
 * taking a DBHelper. Inserting a link first inserts any end entity that has no id in this bank,
 * then writes the general links record, the face photos and the specific tables, in that order.
 * AlterarLigacao stores face photos that have not been saved yet before it updates the row.
 */
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.BLL
{
    public static partial class BancoTemporarioBO
    {
        /// <summary>
        /// Looks the row up by id alone, so the link model is found afterwards by matching the
        /// returned table's name. Reading Rows[0] throws when no row comes back, and the First
        /// calls throw when a table name in the row has no entity model.
        /// </summary>
        public static Ligacao GetLigacaoPeloID(int idLigacao, Modelo modelo, Usuario usuario, BancoTemporario banco, DBHelper helper)
        {
            using (BancoTemporarioDAL dao = new BancoTemporarioDAL(helper))
            {
                DataTable tabela = dao.GetLigacaoPeloID(idLigacao);

                EntidadeModelo entidadeModeloA = modelo.Entidades
                                .First(ent => ent.NomeTabelaBanco == tabela.Rows[0]["tabelaentidadea"].ToString());

                EntidadeModelo entidadeModeloB = modelo.Entidades
                                .First(ent => ent.NomeTabelaBanco == tabela.Rows[0]["tabelaentidadeb"].ToString());


                Entidade entidadeA = GetEntidadePeloID(Convert.ToInt32(tabela.Rows[0]["entidadeaid"]), entidadeModeloA, usuario, banco, helper);
                Entidade entidadeB = GetEntidadePeloID(Convert.ToInt32(tabela.Rows[0]["entidadebid"]), entidadeModeloB, usuario, banco, helper);

                // FirstOrDefault here means a table name that matches no link model passes null on
                // to CriarLigacaoBancoTemporario.
                return LigacaoHelper.CriarLigacaoBancoTemporario(modelo.Ligacoes.FirstOrDefault(lig => lig.NomeTabelaBanco == tabela.TableName.ToString()),
                    entidadeA,
                    entidadeB, usuario.UsuarioID, banco,
                    tabela.Rows[0]);
            }
        }


        /// <summary>
        /// Used when the caller already knows the link model, which the DAL query also receives.
        /// The entity models are found with FirstOrDefault, so an unknown table name passes a null
        /// model on to GetEntidadePeloID instead of throwing.
        /// </summary>
        public static Ligacao GetLigacaoPeloID(int idLigacao, LigacaoModelo ligacaoModelo, Modelo modelo, Usuario usuario, BancoTemporario banco, DBHelper helper)
        {
            using (BancoTemporarioDAL dao = new BancoTemporarioDAL(helper))
            {
                DataTable tabela = dao.GetLigacaoPeloID(idLigacao, ligacaoModelo);

                EntidadeModelo entidadeModeloA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == tabela.Rows[0]["tabelaentidadea"].ToString());
                EntidadeModelo entidadeModeloB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == tabela.Rows[0]["tabelaentidadeb"].ToString());


                Entidade entidadeA = GetEntidadePeloID(Convert.ToInt32(tabela.Rows[0]["entidadeaid"]), entidadeModeloA, usuario, banco, helper);
                Entidade entidadeB = GetEntidadePeloID(Convert.ToInt32(tabela.Rows[0]["entidadebid"]), entidadeModeloB, usuario, banco, helper);

                return LigacaoHelper.CriarLigacaoBancoTemporario(ligacaoModelo,
                                                                 entidadeA,
                                                                 entidadeB, usuario.UsuarioID, banco,
                                                                 tabela.Rows[0]);
            }
        }

        /// <summary>
        /// Skips loading the end entities because the caller has already resolved them.
        /// GetLigacoesTodas uses this to reuse entities it has cached. It still throws when the id
        /// has no row.
        /// </summary>
        public static Ligacao GetLigacaoPeloID(int idLigacao, LigacaoModelo ligacaoModelo, Entidade entidadeA, Entidade entidadeB, Usuario usuario, BancoTemporario banco, DBHelper helper)
        {
            using (BancoTemporarioDAL dao = new BancoTemporarioDAL(helper))
            {
                return LigacaoHelper.CriarLigacaoBancoTemporario(ligacaoModelo,
                                                            entidadeA,
                                                            entidadeB, usuario.UsuarioID, banco,
                                                            dao.GetLigacaoPeloID(idLigacao, ligacaoModelo).Rows[0]);
            }
        }


        /// <summary>
        /// Returns the stored link whose discriminators match the given link, or null when there is
        /// none. Only the first matching row is used. The model's flag chooses between comparing
        /// discriminator values in the DAL and comparing only the pair of end entities.
        /// </summary>
        public static Ligacao GetLigaoesPelosDiscriminadores(Ligacao ligacao, Usuario usuario, BancoTemporario banco, DBHelper helper)
        {
            Ligacao ligacaoFinal = null;
            using (BancoTemporarioDAL dao = new BancoTemporarioDAL(helper))
            {
                if (!ligacao.LigacaoModelo.ValidaDiscriminadoresSomentePelasEntidades)
                {
                    DataTable tabela = dao.GetLigacoesPelosDiscriminadores(ligacao, banco);

                    // No match ends the search with null before any Ligacao is built.
                    if (tabela.Rows.Count == 0)
                        return null;
                    ligacaoFinal = LigacaoHelper.CriarLigacaoBancoTemporario(ligacao.LigacaoModelo,
                                                                                    ligacao.EntidadeA,
                                                                                    ligacao.EntidadeB, usuario.UsuarioID, banco,
                                                                                    tabela.Rows[0]);
                }
                else
                {
                    // Each end needs an id in this bank before a query by entities makes sense. If
                    // either id is zero or negative, no query runs and ligacaoFinal stays null.
                    int id = ObjetoHelper.GetIdBancoTemporario(ligacao.EntidadeA, banco.GuidBanco);
                    int id2 = ObjetoHelper.GetIdBancoTemporario(ligacao.EntidadeB, banco.GuidBanco);

                    if (id > 0 && id2 > 0)
                    {
                        DataTable tabela = dao.GetLigacoesPelasEntidades(ligacao, ligacao.EntidadeA, ligacao.EntidadeB, banco.GuidBanco);

                        if (tabela.Rows.Count == 0)
                            return null;

                        ligacaoFinal = LigacaoHelper.CriarLigacaoBancoTemporario(ligacao.LigacaoModelo,
                                                                                    ligacao.EntidadeA,
                                                                                    ligacao.EntidadeB, usuario.UsuarioID, banco,
                                                                                    tabela.Rows[0]);
                    }
                }
            }
            return ligacaoFinal;
        }

        /// <summary>
        /// Builds the list of stored links whose attributes match those of the given link. Every
        /// result gets the given link's model, whatever table the row came from. A null table from
        /// the DAL gives an empty list.
        /// </summary>
        public static List<Ligacao> GetLigacoesPelosAtributos(Ligacao ligacao, Modelo modelo, Usuario usuario, BancoTemporario banco)
        {
            string path = banco.Path;
            DBHelper helper = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(path));
            using (BancoTemporarioDAL dao = new BancoTemporarioDAL(helper))
            {
                List<Ligacao> ligacoes = new List<Ligacao>();
                DataTable ligacoesTabela = dao.RecuperaPelosAtributos(ligacao);
                if (ligacoesTabela != null)
                {
                    foreach (DataRow drLigacoes in ligacoesTabela.Rows)
                    {
                        // A row that fails to resolve, for example because of an id that cannot be
                        // converted, is written to the console and skipped. The list can therefore
                        // be shorter than the table.
                        try
                        {
                            EntidadeModelo entidadeModeloA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadea"].ToString());
                            EntidadeModelo entidadeModeloB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadeb"].ToString());

                            Entidade entidadeA = GetEntidadePeloID(Convert.ToInt32(drLigacoes["entidadeaid"]),
                                                                    entidadeModeloA,
                                                                    usuario,
                                                                    banco, helper);

                            Entidade entidadeB = GetEntidadePeloID(Convert.ToInt32(drLigacoes["entidadebid"]),
                                                                    entidadeModeloB,
                                                                    usuario,
                                                                    banco, helper);

                            ligacoes.Add(LigacaoHelper.CriarLigacaoBancoTemporario(ligacao.LigacaoModelo,
                                                                                            entidadeA,
                                                                                            entidadeB, usuario.UsuarioID, banco,
                                                                                            drLigacoes));

                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }
                    }
                }
                return ligacoes;
            }
        }

        /// <summary>
        /// Loads every link of every link table in the model. The caller's entity list works as a
        /// cache and grows: any end entity not found in it is loaded and appended, so later rows
        /// that point to the same entity reuse it.
        /// </summary>
        public static List<Ligacao> GetLigacoesTodas(List<Entidade> entidades, BancoTemporario banco, Modelo modelo, Usuario usuario)
        {
            string path = banco.Path;
            DBHelper helper = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(path));

            List<Ligacao> ligacoes = new List<Ligacao>();
            using (BancoTemporarioDAL dao = new BancoTemporarioDAL(helper))
            {
                DataSet ligacoesTabelas = dao.GetLigacoesTodas(modelo);

                foreach (DataTable tabelaLigacoes in ligacoesTabelas.Tables)
                {
                    foreach (DataRow drLigacoes in tabelaLigacoes.Rows)
                    {
                        // Entities are matched by the bank-qualified key "guid:id". For bank guid
                        // G and entidadeaid 7 the key searched for is "G:7", so the same numeric
                        // id in another bank does not match.
                        Entidade entidadeA = entidades.FirstOrDefault(x => x.IdsBancosTemporarios.Contains(banco.GuidBanco + ":" + drLigacoes["entidadeaid"].ToString()));

                        if (entidadeA == null)
                        {
                            // This overload of GetEntidadePeloID takes the whole model rather than
                            // an EntidadeModelo, because a row here does not carry the entity
                            // table names that the other loaders read.
                            entidadeA = GetEntidadePeloID(Convert.ToInt32(drLigacoes["entidadeaid"]), modelo, usuario, banco, helper);
                            entidades.Add(entidadeA);
                        }
                        Entidade entidadeB = entidades.FirstOrDefault(x => x.IdsBancosTemporarios.Contains(banco.GuidBanco + ":" + drLigacoes["entidadebid"].ToString()));
                        if (entidadeB == null)
                        {
                            entidadeB = GetEntidadePeloID(Convert.ToInt32(drLigacoes["entidadebid"]), modelo, usuario, banco, helper);
                            entidades.Add(entidadeB);
                        }
                        // First throws when a table in the DataSet has no link model with that
                        // name. Each row is then read again by id through the overload that takes
                        // entities already resolved.
                        LigacaoModelo ligacaoModelo = modelo.Ligacoes.First(x => x.NomeTabelaBanco == tabelaLigacoes.TableName);
                        ligacoes.Add(GetLigacaoPeloID(Convert.ToInt32(drLigacoes["id"]), ligacaoModelo, entidadeA, entidadeB, usuario, banco, helper));
                    }
                }
            }
            return ligacoes;
        }
        /// <summary>
        /// Método que insere o ID do Caseboard na tabela BancoIdsCaseboard 
        /// </summary>
        public static void LigacaoInserirIDBancoCaseboard(Ligacao ligacao, BancoTemporario banco)
        {
            // Unlike the other methods, this DAL is built from the bank itself rather than from a
            // DBHelper.
            using (BancoTemporarioDAL dao = new BancoTemporarioDAL(banco))
            {
                dao.LigacaoInserirIDBancoCaseboard(ligacao, banco);
            }
        }
        /// <summary>
        /// Works in two passes: it first gathers the ids from the table of each given link model,
        /// then loads each id on its own. Ids are kept in the order of the models, then the order
        /// of the rows.
        /// </summary>
        public static List<Ligacao> RecuperarLigacoesPeloNomeDaTabela(List<LigacaoModelo> ligacoesModelo, Usuario usuario, BancoTemporario banco, Modelo modelo)
        {
            List<Ligacao> ligacoes = new List<Ligacao>();
            DataTable tabela = new DataTable();

            List<int> idLigacoesPelaTabela = new List<int>();

            string path = banco.Path;
            DBHelper helper = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(path));

            BancoTemporarioDAL dao = new BancoTemporarioDAL(helper);
            foreach (LigacaoModelo ligacaoModelo in ligacoesModelo)
            {
                tabela = dao.GetLigacaoPeloNomeDaTabela(ligacaoModelo);
                idLigacoesPelaTabela.AddRange(
                    tabela.Rows.Cast<DataRow>().Select(row => Convert.ToInt32(row["id"])).ToList()
                );
            }
            foreach (int idLigacao in idLigacoesPelaTabela)
            {
                // The overload that takes only an id is used, so the link model and both end
                // entities are looked up again for every id, with one query per link.
                ligacoes.Add(GetLigacaoPeloID(idLigacao, modelo, usuario, banco, helper));
            }
            return ligacoes;
        }
        /// <summary>
        /// Método que insere ligações
        /// </summary>
        public static void InserirLigacao(Ligacao ligacao, string guidBanco, Usuario usuario, BancoTemporario banco, DBHelper helper)
        {
            // An id of zero marks an end entity that is not yet in this bank. It is inserted first
            // so that the link can refer to it.
            if (ObjetoHelper.GetIdBancoTemporario(ligacao.EntidadeA, guidBanco) == 0)
            {
                InserirEntidade(ligacao.EntidadeA, banco, helper);
            }

            if (ObjetoHelper.GetIdBancoTemporario(ligacao.EntidadeB, guidBanco) == 0)
            {
                InserirEntidade(ligacao.EntidadeB, banco, helper);
            }
            // The general links record is written before the face photos and the specific tables.
            InserirLigacaoNaCBLigacoes(ligacao, helper, banco);
            InserirFotoface(ligacao, helper, banco);
            InserirLigacaoNasTabelasEspecificas(ligacao, helper, banco);
        }
        /// <summary>
        /// Each of these wrappers creates a new DAL on the caller's DBHelper and performs one
        /// insert step.
        /// </summary>
        private static void InserirLigacaoNasTabelasEspecificas(Ligacao ligacao, DBHelper dbHelper, BancoTemporario banco)
        {
            new BancoTemporarioDAL(dbHelper).InserirLigacaoNasTabelasEspecificas(ligacao, banco);
        }
        private static void InserirLigacaoNaCBLigacoes(Ligacao ligacao, DBHelper dbHelper, BancoTemporario banco)
        {
            new BancoTemporarioDAL(dbHelper).InserirLigacaoNaCBLigacoes(ligacao, banco);
        }

        /// <summary>
        /// Saves the link's changes. Each face-photo attribute whose photo has ID 0, meaning it has
        /// not been stored yet, replaces the stored photo for that attribute name, and the
        /// attribute value is rewritten as the photo's JSON. Photos that already have an ID are
        /// left alone.
        /// </summary>
        public static void AlterarLigacao(Ligacao ligacao, Usuario usuario, BancoTemporario banco, DBHelper helper)
        {
            BancoTemporarioDAL dao = new BancoTemporarioDAL(helper);

            // Counts the photos saved, so the attribute JSON is written back only when at least
            // one value changed.
            int quantasVezesSalvou = 0;

            JObject atributosL = ligacao.GetJAtributos();
            foreach (AtributoModelo atributoModelo in ligacao.LigacaoModelo.Atributos.Where(X => X.Tipo == TipoDeDado.FotoIdentificacao))
            {
                if (atributoModelo != null)
                {
                    AtributoHelperGetParametros param = new AtributoHelperGetParametros();
                    param.AtributoModelo = atributoModelo;
                    FotoFace foto = AtributoHelper.GetValorAtributo(atributosL, param) as FotoFace;
                    // An attribute with no value, or with a value that is not a FotoFace, is
                    // skipped.
                    if (foto == null) continue;
                    foto.NomeAtributo = atributoModelo.Nome;
                    // Ties the photo to this link through the link's id in this bank and the type
                    // Ligacao.
                    foto.ObjetoID = ObjetoHelper.GetIdBancoTemporario(ligacao, banco.GuidBanco);
                    foto.TipoObjeto = TipoObjeto.Ligacao;
                    if (foto.ID == 0)
                    {
                        // The old photo for this attribute is deleted before the insert, so each
                        // attribute name keeps one stored photo per link.
                        ExcluirFotofaceLigacao(ligacao, atributoModelo.Nome, helper, banco);
                        InserirFotoface(foto, helper);
                        AtributoHelperSetParametros param2 = new AtributoHelperSetParametros()
                        {
                            AtributoModelo = atributoModelo,
                            ValorAtributo = foto.ToJObject(true).ToString()
                        };
                        AtributoHelper.SetValorAtributo(atributosL, param2);
                        quantasVezesSalvou += 1;
                    }
                }
            }
            if (quantasVezesSalvou > 0)
            {
                ligacao.SetJAtributos(atributosL, true);
            }
            // The row update runs whether or not any photo was saved.
            dao.AlterarLigacao(ligacao, banco.GuidBanco);
        }
    }
}
