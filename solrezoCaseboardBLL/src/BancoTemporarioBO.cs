/*
 * Business-layer entry points for a temporary bank, which is a SQLite database at the bank's path.
 * Most methods build a BancoTemporarioDAL for the bank and return its result. GetSumario lists the
 * model's entities, links and generic link, each with a zero count, then fills in the counts the
 * DAL reports per table. The two Expandir overloads grow caller-owned lists of entities and links.
 * They collect the bank-local ids of entities already listed, ask the DAL for links touching them,
 * load each unseen end and its link through one shared DBHelper, and append what is new. ContemId
 * decides which link ends count as already seen.
 */
using Newtonsoft.Json;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    public static partial class BancoTemporarioBO
    {
        public static void AplicarTabelas(BancoTemporario bancoTemporario, Modelo modelo)
        {
            var bt = new BancoTemporarioDAL(bancoTemporario);
            bt.AplicarTabelas(modelo);
        }

        /// <summary>
        /// Each call builds a fresh DAL for the bank. No DAL instance is kept between calls of this
        /// class.
        /// </summary>
        public static string GetGuidBancoOrigem(BancoTemporario banco)
        {
            return new BancoTemporarioDAL(banco).GetGuidBancoOrigem();
        }

        public static string GetGuidBanco(BancoTemporario banco)
        {
            return new BancoTemporarioDAL(banco).GetGuidBanco();
        }


        public static string GetVersaoModelo(BancoTemporario banco)
        {
            return new BancoTemporarioDAL(banco).GetVersaoModelo();
        }


        /// <summary>
        /// The result always lists one entry per model entity, then one per link, then the generic
        /// link, in that order, whatever the bank holds.
        /// </summary>
        public static List<Sumario> GetSumario(Modelo modelo, BancoTemporario banco)
        {
            var bt = new BancoTemporarioDAL(banco);
            List<Sumario> retorno = new List<Sumario>();
            foreach (EntidadeModelo item in modelo.Entidades)
            {
                retorno.Add(new Sumario()
                {
                    ObjetoModelo = item,
                    Tabela = item.NomeTabelaBanco,
                    NomeExibicao = item.NomeExibicao,
                    Quantidade = 0,
                });
            }

            foreach (LigacaoModelo item in modelo.Ligacoes)
            {
                retorno.Add(new Sumario()
                {
                    ObjetoModelo = item,
                    Tabela = item.NomeTabelaBanco,
                    NomeExibicao = item.NomeExibicao,
                    Quantidade = 0,
                });
            }
            retorno.Add(new Sumario()
            {
                ObjetoModelo = modelo.LigacaoGenerica,
                Tabela = modelo.LigacaoGenerica.NomeTabelaBanco,
                NomeExibicao = modelo.LigacaoGenerica.NomeExibicao,
                Quantidade = 0,
            });

            // GetQuantidades returns a set of tables whose rows carry nometabela and cnt. Every
            // table in the set is scanned.
            var dt = bt.GetQuantidades();
            foreach (DataTable item in dt.Tables)
            {
                foreach (DataRow row in item.Rows)
                {
                    var tabela = row["nometabela"].ToString();
                    // Only the first summary with a matching table name gets the count, and a
                    // later row for the same name overwrites an earlier one. Names no summary uses
                    // are ignored, so unmatched entries keep 0. Example: a row with nometabela X
                    // and cnt 5 sets the first X entry's Quantidade to 5.
                    var found = retorno.FirstOrDefault(x => x.Tabela == tabela);

                    if (found != null)
                    {
                        found.Quantidade = Convert.ToInt32(row["cnt"]);
                    }
                }
            }

            return retorno;
        }

        public static DataTable Pesquisa(string scriptSQL, Usuario usuario, BancoTemporario banco)
        {
            // using var disposes the DAL as the method returns, after Pesquisar has produced the
            // DataTable.
            using var bt = new BancoTemporarioDAL(usuario, banco);
            return bt.Pesquisar(scriptSQL);
        }

        /// <summary>
        /// Changes both lists in place. In the loop, entidadeB always holds the end newly loaded
        /// from the bank, and entidadeA holds the matching end already in listaEntidades.
        /// </summary>
        public static void Expandir(List<Entidade> listaEntidades, List<Ligacao> listaLigacoes, Modelo modelo, Usuario usuario, BancoTemporario banco)
        {
            List<string> entidadesIdsBanco = new List<string>();

            // Contains is only a substring pre-filter. The split below keeps only pairs whose bank
            // part equals GuidBanco exactly. Example: "g1:3|g2:5" for bank g1 yields "3". A piece
            // without exactly one colon is skipped.
            foreach (Entidade item in listaEntidades.Where(ent => ent.IdsBancosTemporarios.Contains(banco.GuidBanco)))
            {
                string[] idsBancos = item.IdsBancosTemporarios.Split("|");
                foreach (string itemId in idsBancos)
                {
                    string[] bancoid = itemId.Split(":");
                    if (bancoid.Length == 2 && bancoid[0] == banco.GuidBanco)
                    {
                        entidadesIdsBanco.Add(bancoid[1]);
                    }
                }
            }

            // The ids go to the DAL as one comma-separated list, for example "3,7".
            string param = string.Join(",", entidadesIdsBanco);

            // One connection to the bank file is opened here. The same DBHelper goes to the DAL
            // and to every GetEntidadePeloID and GetLigacaoPeloID call in the loop.
            DBHelper dbHelperObs = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(banco.Path));

            var bt = new BancoTemporarioDAL(dbHelperObs);
            DataTable dadosLigacoes = bt.BuscarEntidadesLigadas(param);

            foreach (DataRow row in dadosLigacoes.Rows)
            {
                Entidade? entidadeA = null;
                Entidade? entidadeB = null;
                Ligacao? ligacao = null;

                // When side A is unseen, it is loaded as the new entity and its partner is found
                // among the known entities by entidadebid. The new entity is passed first to
                // GetLigacaoPeloID so the link keeps its A-to-B direction. A null or DBNull id
                // reads as empty, and ContemId treats it as seen, so Convert.ToInt32 never runs on
                // it here.
                if (!ContemId(entidadesIdsBanco, row["entidadeaid"]))
                {
                    EntidadeModelo? entidadeMA = modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == row["tabelaentidadea"].ToString());
                    entidadeB = GetEntidadePeloID(Convert.ToInt32(row["entidadeaid"]), entidadeMA, usuario, banco, dbHelperObs);
                    // Lookup compares whole "bank:id" pairs, so "g1:1" does not match "g1:12".
                    // The first match wins.
                    entidadeA = listaEntidades.FirstOrDefault(x => GetIdsBancoTemporario(x, banco.GuidBanco).Contains(row["entidadebid"]?.ToString()));
                    LigacaoModelo? ligacaoM = modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == row["nometabela"].ToString());
                    ligacao = GetLigacaoPeloID(Convert.ToInt32(row["id"]), ligacaoM, entidadeB, entidadeA, usuario, banco, dbHelperObs);
                }

                // Mirrors the block above for side B, but here the known entity is passed first
                // because it is the A end. If both ends are unseen, this block runs as well and
                // its results replace those of the first block.
                if (!ContemId(entidadesIdsBanco, row["entidadebid"]))
                {
                    EntidadeModelo? entidadeMB = modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == row["tabelaentidadeb"].ToString());
                    entidadeB = GetEntidadePeloID(Convert.ToInt32(row["entidadebid"]), entidadeMB, usuario, banco, dbHelperObs);
                    entidadeA = listaEntidades.FirstOrDefault(x => GetIdsBancoTemporario(x, banco.GuidBanco).Contains(row["entidadeaid"]?.ToString()));
                    LigacaoModelo? ligacaoM = modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == row["nometabela"].ToString());
                    ligacao = GetLigacaoPeloID(Convert.ToInt32(row["id"]), ligacaoM, entidadeA, entidadeB, usuario, banco, dbHelperObs);
                }

                // Appends only non-null results that the list's equality check does not already
                // find, so repeats that compare equal are not added twice.
                if (!listaEntidades.Contains(entidadeB) && entidadeB != null)
                {
                    listaEntidades.Add(entidadeB);
                }
                if (!listaLigacoes.Contains(ligacao) && ligacao != null)
                {
                    listaLigacoes.Add(ligacao);
                }
            }
        }

        /// <summary>
        /// Does the same expansion as the overload above, with two differences. The DAL query is
        /// narrowed to the filtered entity and link tables. The rows can also be filtered by
        /// visual-search conditions before any entity is loaded.
        /// </summary>
        public static void Expandir(List<Entidade> listaEntidades, List<Ligacao> listaLigacoes, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes, List<PesquisaVisualCondicao> condicoes, Modelo modelo, Usuario usuario, BancoTemporario banco)
        {
            List<long> entidadesIdsBanco = new List<long>();
            
            foreach (Entidade item in listaEntidades.Where(ent => ent.IdsBancosTemporarios.Contains(banco.GuidBanco)))
            {
                string[] idsBancos = item.IdsBancosTemporarios.Split("|");
                foreach (string itemId in idsBancos)
                {
                    string[] bancoid = itemId.Split(":");
                    if (bancoid.Length == 2 && bancoid[0] == banco.GuidBanco)
                    {
                        // Each id is parsed with Convert.ToInt32 and stored as long. A non-numeric
                        // id throws FormatException, and one beyond int range throws
                        // OverflowException.
                        entidadesIdsBanco.Add(Convert.ToInt32(bancoid[1]));
                    }
                }
            }

            string param = string.Join(",", entidadesIdsBanco);
            DBHelper dbHelperObs = new DBHelper(BancoDeDadosHelper.CriarConexaoSQLite(banco.Path));

            var bt = new BancoTemporarioDAL(dbHelperObs);
            DataTable dadosLigacoes = bt.BuscarEntidadesLigadas(param, tabelasFiltradasEntidades, tabelasFiltradasLigacoes);

            // AplicarCondicoes is skipped when there are no conditions or no rows. Otherwise its
            // result replaces the row set the loop walks.
            if (condicoes.Count() > 0 && dadosLigacoes.Rows.Count > 0)
            {
                dadosLigacoes = AplicarCondicoes(dadosLigacoes, entidadesIdsBanco, condicoes, usuario, banco);
            }

            foreach (DataRow row in dadosLigacoes.Rows)
            {
                Entidade? entidadeA = null;
                Entidade? entidadeB = null;
                Ligacao? ligacao = null;

                // The long ids are turned back into strings so ContemId can compare them with the
                // row's text value.
                if (!ContemId(entidadesIdsBanco.Select(x => x.ToString()), row["entidadeaid"]))
                {
                    EntidadeModelo? entidadeM = modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == row["tabelaentidadea"].ToString());
                    entidadeB = GetEntidadePeloID(Convert.ToInt32(row["entidadeaid"]), entidadeM, usuario, banco, dbHelperObs);
                    entidadeA = listaEntidades.FirstOrDefault(x => GetIdsBancoTemporario(x, banco.GuidBanco).Contains(row["entidadebid"]?.ToString()));

                    LigacaoModelo? ligacaoM = modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == row["nometabela"].ToString());
                    ligacao = GetLigacaoPeloID(Convert.ToInt32(row["id"]), ligacaoM, entidadeB, entidadeA, usuario, banco, dbHelperObs);
                }

                if (!ContemId(entidadesIdsBanco.Select(x => x.ToString()), row["entidadebid"]))
                {
                    EntidadeModelo? entidadeM = modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == row["tabelaentidadeb"].ToString());
                    entidadeB = GetEntidadePeloID(Convert.ToInt32(row["entidadebid"]), entidadeM, usuario, banco, dbHelperObs);
                    entidadeA = listaEntidades.FirstOrDefault(x => GetIdsBancoTemporario(x, banco.GuidBanco).Contains(row["entidadeaid"]?.ToString()));

                    LigacaoModelo? ligacaoM = modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == row["nometabela"].ToString());
                    ligacao = GetLigacaoPeloID(Convert.ToInt32(row["id"]), ligacaoM, entidadeA, entidadeB, usuario, banco, dbHelperObs);
                }

                if (!listaEntidades.Contains(entidadeB) && entidadeB != null)
                {
                    listaEntidades.Add(entidadeB);
                }
                if (!listaLigacoes.Contains(ligacao) && ligacao != null)
                {
                    listaLigacoes.Add(ligacao);
                }
            }
        }

        /// <summary>
        /// Returns true when the value is null or its text is empty, so such ends are treated as
        /// already present and never loaded. Example: with ids {"3","7"}, 7 gives true, 12 gives
        /// false, and DBNull gives true.
        /// </summary>
        private static bool ContemId(IEnumerable<string> ids, object valor)
        {
            string? texto = valor?.ToString();
            return string.IsNullOrEmpty(texto) || ids.Contains(texto);
        }
    }
}
