/*
 * Business-layer facade over OperacaoTelefonicaDAL for phone operations, their folders, statuses,
 * target and involved entities, and their imported entities and links. Most public methods build a
 * fresh DAL from the connection argument on each call and forward to it, while the read methods
 * turn DataTable rows into ID lists or entity objects. GetOperacaoTelefonicas shares one DAL
 * across every lookup for every operation and closes its helper connection after the loop. The
 * imported-entity and imported-link queries first collect IDs and return an empty collection when
 * there are none, so EntidadeBO, LigacaoBO and the DAL count queries are only called with at least
 * one ID.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Holds no state: every member is static and takes its connection, helper or DAL as an
    /// argument, so the caller decides which connection each operation runs on.
    /// </summary>
    public class OperacaoTelefonicaBO
    {
        public static void AlterarNome(PastaOperacoes pasta, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).AlterarNome(pasta);
        }

        public static void AlterarPastaPai(PastaOperacoes pasta, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).AlterarPastaPai(pasta);
        }

        public static void ExcluirPasta(PastaOperacoes pasta, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).ExcluirPasta(pasta);
        }

        /// <summary>
        /// Maps each DAL row to a PastaOperacoes. The pastaid, pastapaiid and usuarioid columns go
        /// through Convert.ToInt32, which throws on DBNull, so every row must carry values in all
        /// three.
        /// </summary>
        public static List<PastaOperacoes> GetPastasTelefonicas(int usuarioid, ConexaoCaseboard conexao)
        {
            var dtPastas = new OperacaoTelefonicaDAL(conexao).GetPastasTelefonicas(usuarioid);

            var pastasTelefonicas = new List<PastaOperacoes>();

            foreach (DataRow drPasta in dtPastas.Rows)
            {
                pastasTelefonicas.Add(new PastaOperacoes
                {
                    ID = Convert.ToInt32(drPasta["pastaid"]),
                    PastaPaiID = Convert.ToInt32(drPasta["pastapaiid"]),
                    Nome = drPasta["nome"].ToString(),
                    UsuarioID = Convert.ToInt32(drPasta["usuarioid"])
                });
            }

            return pastasTelefonicas;
        }

        /// <summary>
        /// Any exception is written to the console and rethrown with a bare throw, which keeps the
        /// original stack trace, so callers still see the failure.
        /// </summary>
        public static void InserirCasoVinculado(int operacaoid, int casoid, TipoEnvolvimento tipo, ConexaoCaseboard conexao)
        {
            try
            {
                new OperacaoTelefonicaDAL(conexao).InserirCasoVinculado(operacaoid, casoid, tipo);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same log-and-rethrow pattern as InserirCasoVinculado, recording an entity's involvement
        /// type in a case.
        /// </summary>
        public static void InserirEnvolvimentoDoCaso(int idCaso, int entidadeId, TipoEnvolvimento tipo, ConexaoCaseboard conexao)
        {
            try
            {
                new OperacaoTelefonicaDAL(conexao).InserirEnvolvimentoDoCaso(idCaso, entidadeId, tipo);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same log-and-rethrow pattern, passing the case, the entity and the related entity to the
        /// DAL in that order.
        /// </summary>
        public static void InserirAlvosEnvolvidosFilho(int idCaso, int entidadeId, int entidadeRelacionada, ConexaoCaseboard conexao)
        {
            try
            {
                new OperacaoTelefonicaDAL(conexao).InserirAlvosEnvolvidosFilho(idCaso, entidadeId, entidadeRelacionada);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns whatever integer the DAL's InserirPasta yields for the new folder.
        /// </summary>
        public static int InserirPasta(PastaOperacoes novaPasta, ConexaoCaseboard conexao)
        {
            return new OperacaoTelefonicaDAL(conexao).InserirPasta(novaPasta);
        }

        public static void InserirStatus(int idBanco, StatusOperacao status, int usuarioID, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).InserirStatus(idBanco, status, usuarioID);
        }

        /// <summary>
        /// Loads every phone operation of the given entity model, with its folder, status, own
        /// entity, targets and involved entities. The default entity needs an attribute whose
        /// interface name is "Operações Telefônicas"; without it a localized exception asks the
        /// user to configure it in the designer.
        /// </summary>
        public static List<OperacaoTelefonica> GetOperacaoTelefonicas(EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao, Modelo modelo, Usuario usuario,
                                                                    ConexaoCaseboard conexao)
        {
            var AtributoPadraoOperacoes = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Operações Telefônicas");

            if (AtributoPadraoOperacoes == null)
            {
                throw new Exception(Lang.Message("Seu_atributo_padrao_p0_nao_esta_configurado_corretamente_configure_no_designer_para_continuar_ML", "Operações Telefônicas"));
            }

            // Resolves that default attribute to this model's attribute through its caseboard
            // name. Its Nome, together with the model's table name, selects the operation rows in
            // the DAL.
            var ID_NOME = ModeloHelper.GetAtributoModelo(entidadeModelo, AtributoPadraoOperacoes.NomeNoCaseboard);

            // One DAL, built with the user, serves the whole load. Every private helper below
            // receives it, and its Conexoes are handed to EntidadeBO, so all lookups reuse it
            // until ConexaoFechar at the end.
            var dal = new OperacaoTelefonicaDAL(conexao, usuario);

            var dtOperacoesTelefonicas = dal.GetOperacaoTelefonicas(entidadeModelo.NomeTabelaBanco, ID_NOME.Nome);

            var operacoesTelefonicas = new List<OperacaoTelefonica>();

            foreach (DataRow drOperacao in dtOperacoesTelefonicas.Rows)
            {
                // The id column keys every follow-up lookup for this row.
                var operacaoID = Convert.ToInt32(drOperacao["id"]);

                var operacao = new OperacaoTelefonica();

                // Each row runs its own folder and status queries, one list query for targets and
                // one for involved entities. Each target or involved entity then adds an entity
                // fetch and a relation query. For 10 operations with 2 targets and 1 involved
                // entity each, that is at least 10×(4+3×2)=100 lookups beyond the main query.
                operacao.PastaID = GetPastaIDOperacao(operacaoID, dal);

                operacao.Status = GetStatusOperacao(operacaoID, dal);

                // Builds the operation's own entity from this same row using the model's first
                // icon, so the model must have at least one icon.
                operacao.EntidadeOperacao = EntidadeHelper.CriarEntidade(entidadeModelo, usuario.UsuarioID, drOperacao, entidadeModelo.Icones[0],
                                                                          false, "");

                operacao.Alvos = GetAlvosDaOperacao(operacaoID, modelo, usuario, dal);

                operacao.Envolvidos = GetEnvolvidosDaOperacao(operacaoID, modelo, usuario, dal);

                operacoesTelefonicas.Add(operacao);
            }

            // Closes the shared DAL's connection only after every row has been mapped, because the
            // lookups inside the loop all reuse it.
            dal.Helper.ConexaoFechar();

            return operacoesTelefonicas;
        }

        /// <summary>
        /// Collects the IDs of the entities imported into the operation, then fetches them in one
        /// call. With no IDs it returns an empty list without calling EntidadeBO.
        /// </summary>
        public static List<Entidade> GetEntidadesImportadas(int operacaoID, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            var dal = new OperacaoTelefonicaDAL(conexao, usuario);

            var entidadesID = GetEntidades(operacaoID, dal);

            if (entidadesID.Count == 0)
            {
                return new List<Entidade>();
            }

            return EntidadeBO.RecuperarEntidadesPelosIDs(entidadesID, modelo, usuario, dal.Conexoes);
        }

        /// <summary>
        /// Same flow as GetEntidadesImportadas, but it returns the dictionary built by
        /// EntidadeBO.RecuperarEntidadesPelosIDsDicionario.
        /// </summary>
        public static  Dictionary<int, Entidade> GetEntidadesImportadasDicionario(int operacaoID, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            var dal = new OperacaoTelefonicaDAL(conexao, usuario);

            var entidadesID = GetEntidades(operacaoID, dal);

            if (entidadesID.Count == 0)
            {
                return new Dictionary<int, Entidade>();
            }

            return EntidadeBO.RecuperarEntidadesPelosIDsDicionario(entidadesID, modelo, usuario, dal.Conexoes);
        }

        /// <summary>
        /// The link IDs are joined with commas, so [5, 9, 12] becomes "5,9,12", the string form
        /// LigacaoBO takes. The given entities are passed along with it.
        /// </summary>
        public static List<Ligacao> GetLigacoesImportadas(int operacaoID, Modelo modelo, List<Entidade> entidades,
                                                          Usuario usuario, ConexaoCaseboard conexao)
        {
            var dal = new OperacaoTelefonicaDAL(conexao, usuario);

            var ligacoesID = GetLigacoes(operacaoID, dal);

            if (ligacoesID.Count == 0)
            {
                return new List<Ligacao>();
            }

            return LigacaoBO.RecuperaLigacoesPelosIDs(modelo, String.Join(',', ligacoesID), entidades, usuario, dal.Conexoes);
        }

        /// <summary>
        /// Dictionary variant: the same comma-joined IDs, with the entities supplied as a
        /// dictionary, the shape GetEntidadesImportadasDicionario returns.
        /// </summary>
        public static List<Ligacao> GetLigacoesImportadasDicionario(int operacaoID, Modelo modelo, Dictionary<int,Entidade> entidades,
                                                                          Usuario usuario, ConexaoCaseboard conexao)
        {
            var dal = new OperacaoTelefonicaDAL(conexao, usuario);

            var ligacoesID = GetLigacoes(operacaoID, dal);

            if (ligacoesID.Count == 0)
            {
                return new List<Ligacao>();
            }

            return LigacaoBO.RecuperaLigacoesPelosIDsDicionario(modelo, String.Join(',', ligacoesID), entidades, usuario, dal.Conexoes);
        }

        /// <summary>
        /// Counts the operation's imported links through the DAL under string keys. With no link
        /// IDs it returns an empty dictionary and skips the count query.
        /// </summary>
        public static Dictionary<string,int> GetContagemLigacoesImportadas(int operacaoID, Usuario usuario, ConexaoCaseboard conexao)
        {
            var dal = new OperacaoTelefonicaDAL(conexao, usuario);

            var ligacoesID = GetLigacoes(operacaoID, dal);

            if (ligacoesID.Count == 0)
            {
                return new Dictionary<string, int>();
            }

            return dal.GetContagemLigacoesImportadas(ligacoesID);
        }

        /// <summary>
        /// Same as GetContagemLigacoesImportadas, but over the imported entity IDs.
        /// </summary>
        public static Dictionary<string, int> GetContagemEntidadesImportadas(int operacaoID, Usuario usuario, ConexaoCaseboard conexao)
        {
            var dal = new OperacaoTelefonicaDAL(conexao, usuario);

            var entidadesID = GetEntidades(operacaoID, dal);

            if (entidadesID.Count == 0)
            {
                return new Dictionary<string, int>();
            }

            return dal.GetContagemEntidadesImportadas(entidadesID);
        }

        /// <summary>
        /// Reads the entidadeid column of each DAL row. A null table yields an empty list, which
        /// the public callers rely on for their empty-result shortcut. A failure is logged and
        /// rethrown unchanged.
        /// </summary>
        private static List<int> GetEntidades(int operacaoID, OperacaoTelefonicaDAL dal)
        {
            List<int> entidadesID = new List<int>();

            try
            {
                var dtEntidades = dal.GetEntidades(operacaoID);

                if (dtEntidades != null)
                {
                    foreach (DataRow daLigacao in dtEntidades.Rows)
                    {
                        entidadesID.Add(Convert.ToInt32(daLigacao["entidadeid"]));
                    }
                }

                return entidadesID;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same pattern as GetEntidades, reading the ligacaoid column.
        /// </summary>
        private static List<int> GetLigacoes(int operacaoID, OperacaoTelefonicaDAL dal)
        {
            List<int> ligacoesID = new List<int>();

            try
            {
                var dtLigacoes = dal.GetLigacoes(operacaoID);

                if (dtLigacoes != null)
                {
                    foreach (DataRow daLigacao in dtLigacoes.Rows)
                    {
                        ligacoesID.Add(Convert.ToInt32(daLigacao["ligacaoid"]));
                    }
                }

                return ligacoesID;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The DAL receives itself as a second argument here, as it also does in GetStatusOperacao.
        /// </summary>
        private static int GetPastaIDOperacao(int operacaoID, OperacaoTelefonicaDAL dal)
        {
            return dal.GetPastaIDOperacao(operacaoID, dal);
        }

        /// <summary>
        /// Identical to GetAlvosDaOperacao except that it asks for TipoEnvolvimento.Envolvido rows.
        /// Each entity is fetched on its own and paired with its related entities within the same
        /// operation.
        /// </summary>
        private static List<ItemAlvoEnvolvido> GetEnvolvidosDaOperacao(int operacaoID, Modelo modelo, Usuario usuario, OperacaoTelefonicaDAL dal)
        {
            var entidadesID = GetEnvolvimentoDoCaso(operacaoID, TipoEnvolvimento.Envolvido, dal);

            if (entidadesID.Count == 0)
            {
                return new List<ItemAlvoEnvolvido>();
            }

            var alvosEnvolvidos = new List<ItemAlvoEnvolvido>();

            foreach (int entidadeid in entidadesID)
            {
                var alvoEnvolvido = new ItemAlvoEnvolvido();

                alvoEnvolvido.Entidade = EntidadeBO.RecuperarEntidadePeloID(entidadeid, modelo, usuario, dal.Conexoes);

                alvoEnvolvido.EntidadesRelacionadas = GetRelacoesAlvoEnvolvido(entidadeid, operacaoID, modelo, usuario, dal);

                alvosEnvolvidos.Add(alvoEnvolvido);
            }
            return alvosEnvolvidos;
        }

        /// <summary>
        /// Relations are looked up per entity and operation pair, so one entity can have different
        /// related entities in different operations. With no related IDs it skips the bulk fetch
        /// and returns an empty list.
        /// </summary>
        private static List<Entidade> GetRelacoesAlvoEnvolvido(int entidadeid, int operacaoid, Modelo modelo, Usuario usuario, OperacaoTelefonicaDAL dal)
        {
            var entidadesRelacionadasID = GetEntidadeIdRelacao(entidadeid, operacaoid, dal);

            if (entidadesRelacionadasID.Count == 0)
            {
                return new List<Entidade>();
            }

            return EntidadeBO.RecuperarEntidadesPelosIDs(entidadesRelacionadasID, modelo, usuario, dal.Conexoes);
        }

        /// <summary>
        /// Same null-table and log-and-rethrow pattern, reading entidadeid from the relation rows.
        /// </summary>
        private static List<int> GetEntidadeIdRelacao(int entidadeid, int operacaoid, OperacaoTelefonicaDAL dal)
        {
            var entidadesRelacionadasID = new List<int>();

            try
            {
                var dtEntidadesRelacionadas = dal.GetEntidadeIdRelacao(entidadeid, operacaoid);

                if (dtEntidadesRelacionadas is not null)
                {
                    foreach (DataRow daEntidade in dtEntidadesRelacionadas.Rows)
                    {
                        entidadesRelacionadasID.Add(Convert.ToInt32(daEntidade["entidadeid"]));
                    }
                }

                return entidadesRelacionadasID;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Fetches the IDs of the TipoEnvolvimento.Alvo entities, then builds one ItemAlvoEnvolvido
        /// per ID that holds the entity and its relations.
        /// </summary>
        private static List<ItemAlvoEnvolvido> GetAlvosDaOperacao(int operacaoID, Modelo modelo, Usuario usuario, OperacaoTelefonicaDAL dal)
        {
            var entidadeAlvosID = GetEnvolvimentoDoCaso(operacaoID, TipoEnvolvimento.Alvo, dal);

            if (entidadeAlvosID.Count == 0)
            {
                return new List<ItemAlvoEnvolvido>();
            }

            var alvos = new List<ItemAlvoEnvolvido>();

            foreach (int entidadeid in entidadeAlvosID)
            {
                var alvo = new ItemAlvoEnvolvido();

                alvo.Entidade = EntidadeBO.RecuperarEntidadePeloID(entidadeid, modelo, usuario, dal.Conexoes);

                alvo.EntidadesRelacionadas = GetRelacoesAlvoEnvolvido(entidadeid, operacaoID, modelo, usuario, dal);

                alvos.Add(alvo);
            }
            return alvos;
        }

        /// <summary>
        /// Shared by the target and involved loaders; the tipo argument is the only thing that
        /// separates the two lists.
        /// </summary>
        private static List<int> GetEnvolvimentoDoCaso(int operacaoID, TipoEnvolvimento tipo, OperacaoTelefonicaDAL dal)
        {
            var entidadesAlvosID = new List<int>();

            try
            {
                var dtEntidadesAlvos = dal.GetEnvolvimentoDoCaso(operacaoID, tipo);

                if (dtEntidadesAlvos != null)
                {
                    foreach (DataRow daEntidade in dtEntidadesAlvos.Rows)
                    {
                        entidadesAlvosID.Add(Convert.ToInt32(daEntidade["entidadeid"]));
                    }
                }

                return entidadesAlvosID;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        private static StatusOperacao GetStatusOperacao(int operacaoID, OperacaoTelefonicaDAL dal)
        {
            return dal.GetStatusOperacao(operacaoID, dal);
        }

        public static void InserirRelacaoPastaOperacao(int operacaoID, int pastaID, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).InserirRelacaoPastaOperacao(operacaoID, pastaID);
        }

        public static void ExcluirAlvos(int idAlvo, int operacaoID, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).ExcluirAlvos(idAlvo, operacaoID);
        }

        /// <summary>
        /// The two overloads differ in how the DAL is built and in the flag they pass. This
        /// ConexaoCaseboard overload passes true, while the DBHelper overload below passes false
        /// and lets a caller that already holds a DBHelper run the insert on it.
        /// </summary>
        public static void InserirEntidadesImportadas(int ID, int entidadeid, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).InserirEntidadesImportadas(ID, entidadeid, true);
        }

        public static void InserirEntidadesImportadas(int ID, int entidadeid, DBHelper helper)
        {
            new OperacaoTelefonicaDAL(helper).InserirEntidadesImportadas(ID, entidadeid, false);
        }

        /// <summary>
        /// Same overload split as InserirEntidadesImportadas: true for a ConexaoCaseboard, false
        /// for a DBHelper.
        /// </summary>
        public static void InserirLigacoesImportadas(int ID, int ligacaoid, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).InserirLigacoesImportadas(ID, ligacaoid, true);
        }

        public static void InserirLigacoesImportadas(int ID, int ligacaoid, DBHelper helper)
        {
            new OperacaoTelefonicaDAL(helper).InserirLigacoesImportadas(ID, ligacaoid, false);
        }

        public static void ExcluirEntidadeRelacionada(int idAlvo, int operacaoID, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).ExcluirEntidadeRelacionada(idAlvo, operacaoID);
        }

        /// <summary>
        /// The DAL call takes the entity ID before the operation ID, the reverse of this method's
        /// parameter order.
        /// </summary>
        public static void AlterarEnvolvimentoEntidade(int operacaoID, int entidadeid, TipoEnvolvimento tipo, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).AlterarEnvolvimentoEntidade(entidadeid, operacaoID, tipo);
        }

        public static void AlterarPastaDaOperacao(int operacaoID, int pastaID, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).AlterarPastaDaOperacao(operacaoID, pastaID);
        }

        public static void ExcluirTodosOsAlvosEnvolvidosDaOperacao(int iD, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).ExcluirTodosOsAlvosEnvolvidosDaOperacao(iD);
        }

        /// <summary>
        /// Calls the one-argument ExcluirEntidadeRelacionada overload, unlike
        /// ExcluirEntidadeRelacionada above, which also passes idAlvo.
        /// </summary>
        public static void ExcluirTodaEntidadeRelacionada(int iD, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).ExcluirEntidadeRelacionada(iD);
        }

        public static void ExcluirCasoRelacionado(int iD, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).ExcluirCasoRelacionado(iD);
        }

        public static void ExcluirEntidadesImportadas(int iD, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).ExcluirEntidadesImportadas(iD);
        }

        public static void ExcluirLigacaoDaOperacao(int ligacaoId, int operacaoId, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).ExcluirLigacaoDaOperacao(ligacaoId, operacaoId);
        }

        public static void ExcluirEntidadeDaOperacao(int entidadeId, int operacaoId, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).ExcluirEntidadeDaOperacao(entidadeId, operacaoId);
        }

        /// <summary>
        /// Passes the operation, the entity and its parent entity to the DAL in that order.
        /// </summary>
        public static void AlterarAlvosEnvolvidosFilho(int operacaoID, int entidadeID, int entidadePaiID, ConexaoCaseboard conexao)
        {
            new OperacaoTelefonicaDAL(conexao).AlterarAlvosEnvolvidosFilho(operacaoID, entidadeID, entidadePaiID);
        }
    }
}
