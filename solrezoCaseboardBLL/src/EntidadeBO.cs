/*
 * Handles the business rules for caseboard entities: creating, updating, deleting and loading
 * them, merging duplicate records at check-in, expanding an entity set to its linked neighbours
 * with search-condition filtering, and finding neighbours shared by several selected entities.
 * Nearly every public method builds an EntidadeDAL, either over a ConexaoCaseboard or over a
 * DBHelper the caller already holds, and hands the database work to it; the catch blocks print the
 * message and rethrow. Insert and update pass the attribute JObject through the photo and
 * fingerprint helpers before the DAL stores it, and updates also write a history record through a
 * second helper. The check-in merge builds a combined attribute JObject and saves it through
 * Alterar. Expandir reads linked rows, prunes them with AplicarCondicoes, which assembles SQL text
 * from the search conditions, and turns the remaining rows into Entidade and Ligacao objects added
 * to the caller's lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using _solrezo.UTILS;
using System.Windows;
using _solrezo.Languages;
using System.Threading;
using System.Threading.Tasks;
using System.Data.Common;
using System.Globalization;


namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Almost every method is static. An instance matters only for RecriaObjeto, which reads
    /// through the EntidadeDAL stored when the instance was built, so that call reuses one
    /// connection and user.
    /// </summary>
    public class EntidadeBO
    {
        #region Variables

        /// <summary>
        /// Set once by the constructor and read only by RecriaObjeto. The field is public, so
        /// anything that replaces it changes where RecriaObjeto reads from.
        /// </summary>
        public EntidadeDAL EntidadeDAL;

        #endregion

        #region Constructors

        public EntidadeBO(ConexaoCaseboard conexao, Usuario usuario)
        {
            EntidadeDAL = new EntidadeDAL(conexao, usuario);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Inserts one entity inside a transaction that this method opens on the analysis server.
        /// The base row from InserirNaCBEntidade goes first, then the photo and fingerprint
        /// attributes, then the tables specific to the entity type. Any failure rolls all of them
        /// back and rethrows, and the connection is closed in every case. Use the DBHelper overload
        /// instead when the insert must join a transaction the caller already controls.
        /// </summary>
        public static void Inserir(Entidade entidade, JObject jAtributos, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            DBHelper helperAnalise = new DBHelper(conexao.ConexaoServidorAnalise);
            // The transaction starts before the try so that every step below runs inside it; the
            // catch and the finally both assume it exists.
            helperAnalise.TransacaoIniciar(System.Data.IsolationLevel.Unspecified);
            try
            {
                InserirNaCBEntidade(entidade, helperAnalise, usuario);

                // Only models that declare an identification-photo attribute take this step.
                // FotoFaceBO.Inserir returns a JObject that replaces jAtributos, so the
                // table-specific insert below stores what the photo step produced rather than the
                // caller's original attributes.
                if (entidade.EntidadeModelo.Atributos.Any(x => x.Tipo == TipoDeDado.FotoIdentificacao))
                    jAtributos = FotoFaceBO.Inserir(entidade, jAtributos, usuario, helperAnalise);

                // Runs after the photo step and receives its result. When a model has both kinds
                // of attribute, the fingerprint step works on the JObject that the photo step
                // already rewrote.
                if (entidade.EntidadeModelo.Atributos.Any(x => x.Tipo == TipoDeDado.Digital))
                    jAtributos = DigitalBO.Inserir(entidade, jAtributos, usuario, helperAnalise);

                // Comes last so that it receives the attributes after both rewrites.
                InserirEntidadeNasTabelasEspecificas(entidade, jAtributos, usuario, ferramenta, ipMaquina, helperAnalise);

                helperAnalise.TransacaoCommit(true);
            }
            catch
            {
                // Clears the id before rolling back, so the caller's object does not keep an
                // IdBanco that points at a row the rollback discards. The bare throw then rethrows
                // the original exception unchanged.
                entidade.IdBanco = 0;
                helperAnalise.TransacaoRollback(true);

                throw;
            }
            finally
            {
                // Runs after a commit, after a rollback and after a rethrow alike; the status
                // check avoids closing a connection that is already closed.
                if (helperAnalise.ConexaoStatus != ConnectionState.Closed)
                    helperAnalise.ConexaoFechar();
            }
        }

        /// <summary>
        /// Runs the same sequence as the overload above, but it starts, commits and rolls back
        /// nothing and does not close the helper, because the caller owns the transaction and the
        /// connection. On failure it only resets IdBanco to 0 and rethrows, leaving any rollback to
        /// the caller.
        /// </summary>
        public static void Inserir(Entidade entidade, JObject jAtributos, Usuario usuario, Ferramenta ferramenta, string ipMaquina, DBHelper helper)
        {
            try
            {
                InserirNaCBEntidade(entidade, helper, usuario);

                if (entidade.EntidadeModelo.Atributos.Any(x => x.Tipo == TipoDeDado.FotoIdentificacao))
                    jAtributos = FotoFaceBO.Inserir(entidade, jAtributos, usuario, helper);

                if (entidade.EntidadeModelo.Atributos.Any(x => x.Tipo == TipoDeDado.Digital))
                    jAtributos = DigitalBO.Inserir(entidade, jAtributos, usuario, helper);

                InserirEntidadeNasTabelasEspecificas(entidade, jAtributos, usuario, ferramenta, ipMaquina, helper);
            }
            catch
            {
                entidade.IdBanco = 0;
                throw;
            }
        }

        private static void InserirNaCBEntidade(Entidade entidade, DBHelper dbHelper, Usuario usuario)
        {
            // Builds a fresh DAL over the caller's helper, so this write shares whatever
            // transaction that helper carries.
            EntidadeDAL EntidadeDAL = new EntidadeDAL(dbHelper, usuario);
            EntidadeDAL.InserirNaCBEntidade(entidade);
        }

        private static void InserirEntidadeNasTabelasEspecificas(Entidade entidade, JObject jAtributos, Usuario usuario, Ferramenta ferramenta, string ipMaquina, DBHelper dbHelper)
        {
            // Also built over the passed helper, which keeps this write in the same transaction as
            // the base insert.
            EntidadeDAL EntidadeDAL = new EntidadeDAL(dbHelper, usuario);
            EntidadeDAL.InserirEntidadeNasTabelasEspecificas(entidade, jAtributos, usuario, ferramenta, ipMaquina);
        }

        public static void Alterar(Entidade entidade, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            // The dictionary keys must be exactly "Analise" and "Historico", the names the
            // overload below reads. A missing key would throw KeyNotFoundException there.
            Dictionary<string, DBHelper> helpers = new Dictionary<string, DBHelper>()
            {
                {"Analise", new DBHelper(conexao.ConexaoServidorAnalise) },
                {"Historico", new DBHelper(conexao.ConexaoServidorHistorico) }
            };
            Alterar(entidade, usuario, ferramenta, ipMaquina, helpers);
        }

        /// <summary>
        /// Updates an existing entity in three steps. It stores any new identification photos and
        /// writes their serialized form back into the attributes, updates the entity through the
        /// analysis helper, and then adds a history record through the history helper. Nothing here
        /// opens a transaction, so how each step persists depends on how the passed helpers are set
        /// up.
        /// </summary>
        public static void Alterar(Entidade entidade, Usuario usuario, Ferramenta ferramenta, string ipMaquina, Dictionary<string, DBHelper> helpers)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                // All entity and photo work goes through the "Analise" helper; only the history
                // insert at the end uses "Historico".
                EntidadeDAL = new EntidadeDAL(helpers["Analise"], usuario);

                int fotoModificadaQtde = 0;
                // The attributes are read once into jAtributos. Photo values are replaced inside
                // this object, and it is pushed back onto the entity only if at least one photo
                // was replaced.
                JObject jAtributos = entidade.GetJAtributos();
                foreach (var itemAtributo in entidade.EntidadeModelo.Atributos.Where(X => X.Tipo == TipoDeDado.FotoIdentificacao))
                {
                    if (itemAtributo != null)
                    {
                        AtributoHelperGetParametros parametrosGet = new AtributoHelperGetParametros
                        {
                            AtributoModelo = itemAtributo
                        };

                        // The value from GetValorAtributo is read through an as-cast. An attribute
                        // with no value, or one whose value is not a FotoFace, gives null and is
                        // skipped.
                        FotoFace fotoFace = AtributoHelper.GetValorAtributo(jAtributos, parametrosGet) as FotoFace;
                        if (fotoFace == null)
                            continue;

                        // The name and owner id are set on the photo before it is stored, tying
                        // the stored photo to this attribute of this entity.
                        fotoFace.NomeAtributo = itemAtributo.Nome;
                        fotoFace.ObjetoID = entidade.IdBanco;
                        // A photo whose ID is 0 has not been stored yet and is treated as changed;
                        // photos with a nonzero ID are left as they are. For a changed photo,
                        // whatever is stored for this entity and attribute is deleted before the
                        // new one is inserted. The photo serialized by ToJObject(true) then
                        // replaces the attribute's value in jAtributos.
                        if (fotoFace.ID == 0)
                        {
                            fotoModificadaQtde++;

                            FotoFaceBO.Excluir(entidade.IdBanco, itemAtributo.Nome, usuario, helpers["Analise"]);
                            FotoFaceBO.Inserir(fotoFace, usuario, helpers["Analise"]);

                            AtributoHelperSetParametros parametrosSetAtributosFoto = new AtributoHelperSetParametros
                            {
                                AtributoModelo = itemAtributo,
                                ValorAtributo = fotoFace.ToJObject(true).ToString()
                            };

                            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosFoto);
                        }
                    }

                    // SetJAtributos is reached only once fotoModificadaQtde is above zero. An
                    // update in which every photo already has an ID therefore leaves the entity's
                    // attribute object untouched.
                    if (fotoModificadaQtde > 0)
                    {
                        entidade.SetJAtributos(jAtributos, true);
                    }
                }

                // The entity is updated only after the photo work, so the attributes written
                // include the re-serialized photos.
                EntidadeDAL.Alterar(entidade, usuario, ferramenta, ipMaquina, true);

                HistoricoDAL HistoricoDAL = new HistoricoDAL(helpers["Historico"]);
                // The history record is written after the update, so it reads the entity in its
                // updated state.
                HistoricoDAL.InserirRegistroHistoricoEntidade(entidade);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the ids that the DAL reports in the "id" column of its table, without repeats
        /// and in order of first appearance; rows 5, 7, 5 give [5, 7]. An empty table gives an
        /// empty list.
        /// </summary>
        public static List<int> GetIDSRestritosParaExclusao(IEnumerable<int> idsEntidades, Usuario usuario, ConexaoCaseboard conexao)
        {
            List<int> idsEntidadesDependentes = new List<int>();
            try
            {
                DataTable idsEntidadesDataTable = new EntidadeDAL(conexao, usuario).GetIDSRestritosParaExclusao(idsEntidades);

                foreach (DataRow idRow in idsEntidadesDataTable.Rows)
                {
                    if (!idsEntidadesDependentes.Contains(Convert.ToInt32(idRow["id"])))
                        idsEntidadesDependentes.Add(Convert.ToInt32(idRow["id"]));
                }

                return idsEntidadesDependentes;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Deletes several entities in one pass by joining their IdBanco values into a
        /// comma-separated list; ids 3 and 8 become "3,8". An empty list returns before any
        /// connection is used. Photos are removed first, then links, then the entity rows, and the
        /// HistoricoDAL is handed to both DAL deletions.
        /// </summary>
        public static void Excluir(List<Entidade> entidades, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                if (!entidades.Any())
                    return;

                EntidadeDAL EntidadeDAL;
                HistoricoDAL HistoricoDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);
                HistoricoDAL = new HistoricoDAL(conexao);

                string idBancos = string.Join(",", entidades.Select(x => x.IdBanco).ToList());

                FotoFaceBO.ExcluirPelosIdsDosObjetos(idBancos, usuario, conexao);
                EntidadeDAL.ExcluirLigacoes(idBancos, usuario, ferramenta, ipMaquina, HistoricoDAL, true);
                EntidadeDAL.Excluir(idBancos, usuario, ferramenta, ipMaquina, HistoricoDAL, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Deletes by an id string that is already comma-separated, returning at once when it is
        /// null or empty. The helpers dictionary must contain TipoConexao.Historico and
        /// TipoConexao.Analise. fecharConexao is passed through to each call, which lets a caller
        /// keep the connections open across several operations.
        /// </summary>
        public static void Excluir(string entidadesIDS, Usuario usuario, Ferramenta ferramenta, string ipMaquina, Dictionary<TipoConexao, DBHelper> helpers, bool fecharConexao = true)
        {
            try
            {
                if (string.IsNullOrEmpty(entidadesIDS))
                    return;

                string[] listaIDS = entidadesIDS.Split(",");

                EntidadeDAL EntidadeDAL;
                HistoricoDAL HistoricoDAL;
                EntidadeDAL = new EntidadeDAL(helpers, usuario);
                HistoricoDAL = new HistoricoDAL(helpers[TipoConexao.Historico]);

                foreach (string item in listaIDS)
                {
                    FotoFaceBO.ExcluirPelosIdsDosObjetos(entidadesIDS, usuario, helpers[TipoConexao.Analise], fecharConexao);
                    EntidadeDAL.ExcluirLigacoes(entidadesIDS, usuario, ferramenta, ipMaquina, HistoricoDAL, fecharConexao);
                    EntidadeDAL.Excluir(entidadesIDS, usuario, ferramenta, ipMaquina, HistoricoDAL, fecharConexao);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Joins the entity ids into one comma-separated string and lets the DAL decide, so an
        /// empty list passes an empty string. The boolean comes straight from the DAL.
        /// </summary>
        public static bool ValidarSegmentacaoExclusao(List<Entidade> entidades, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);
                string idBancos = string.Join(",", entidades.Select(x => x.IdBanco).ToList());
                return EntidadeDAL.ValidarSegmentacaoExclusao(idBancos, usuario);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same shape as ValidarSegmentacaoExclusao, but it asks the DAL about alteration instead
        /// of deletion.
        /// </summary>
        public static bool ValidarSegmentacaoAlteracao(List<Entidade> entidades, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);
                string idBancos = string.Join(",", entidades.Select(x => x.IdBanco).ToList());
                return EntidadeDAL.ValidarSegmentacaoAlteracao(idBancos, usuario);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads all entities that match the discriminator attributes of the given entity. A null
        /// table yields an empty list; otherwise every row becomes an Entidade of the same model.
        /// Icones.First() requires the model to have at least one icon, or it throws
        /// InvalidOperationException.
        /// </summary>
        public static List<Entidade> RecuperaPelosDiscriminadores(Entidade entidade, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);
                List<Entidade> entidades = new List<Entidade>();

                DataTable dtEntidades = EntidadeDAL.RecuperaPelosDiscriminadores(entidade, usuario);
                if (dtEntidades != null)
                {
                    entidades.AddRange(EntidadeHelper.CriarEntidades(entidade.EntidadeModelo, usuario.UsuarioID, dtEntidades, entidade.EntidadeModelo.Icones.First()));
                }
                return entidades;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the first entity that matches the discriminators of the given one, read through
        /// the caller's helper, or null when the DAL finds no row. The new entity takes the model's
        /// first icon, so the model needs at least one.
        /// </summary>
        public static Entidade RecuperaPrimeiraPelosDiscriminadores(Entidade entidade, Usuario usuario, DBHelper dbHelper)
        {

            Entidade novaEntidade = null;
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(dbHelper, usuario);

                DataRow dataRow = EntidadeDAL.RecuperaPrimeiraPelosDiscriminadores(entidade, usuario);
                if (dataRow != null)
                {
                    novaEntidade = EntidadeHelper.CriarEntidade(entidade.EntidadeModelo, usuario.UsuarioID, dataRow, entidade.EntidadeModelo.Icones.First());
                }
                return novaEntidade;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Same as the overload above, but it opens its DAL from a ConexaoCaseboard instead of a
        /// caller's helper.
        /// </summary>
        public static Entidade RecuperaPrimeiraPelosDiscriminadores(Entidade entidade, Usuario usuario, ConexaoCaseboard conexao)
        {

            Entidade novaEntidade = null;
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);

                DataRow dataRow = EntidadeDAL.RecuperaPrimeiraPelosDiscriminadores(entidade, usuario);
                if (dataRow != null)
                {
                    novaEntidade = EntidadeHelper.CriarEntidade(entidade.EntidadeModelo, usuario.UsuarioID, dataRow, entidade.EntidadeModelo.Icones.First());
                }
                return novaEntidade;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Thin wrappers that build a DAL and return its entity for the id. The overloads differ
        /// only in whether the DAL comes from a ConexaoCaseboard or a caller's helper, and whether
        /// an EntidadeModelo or a whole Modelo identifies the type.
        /// </summary>
        public static Entidade RecuperarEntidadePeloID(EntidadeModelo entidadeModelo, int idEntidade, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);

                return EntidadeDAL.RecuperarEntidadePeloID(entidadeModelo, idEntidade, usuario);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public static Entidade RecuperarEntidadePeloID(EntidadeModelo entidadeModelo, int idEntidade, Usuario usuario, DBHelper helper)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(helper, usuario);

                return EntidadeDAL.RecuperarEntidadePeloID(entidadeModelo, idEntidade, usuario);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Creates a helper on the analysis server and forwards to the DBHelper overload, so
        /// lookups by Modelo through this entry read from the analysis database.
        /// </summary>
        public static Entidade RecuperarEntidadePeloID(int idEntidade, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                DBHelper helper = new DBHelper(conexao.ConexaoServidorAnalise);

                return RecuperarEntidadePeloID(idEntidade, modelo, usuario, helper);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public static Entidade RecuperarEntidadePeloID(int idEntidade, Modelo modelo, Usuario usuario, DBHelper helper)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(helper, usuario);

                return EntidadeDAL.RecuperarEntidadePeloID(idEntidade, modelo, usuario);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        #region Check-in
        /// <summary>
        /// 1) GUID igual, discriminador diferente
        /// </summary>
        /// Traz as propriedades do registro destino que não estão preenchidas, com as mesmas preenchidas no registro origem.
        public static bool AlteraComAcoesParaRegistrosDuplicados(OpcoesCheckin OpcaoCheckin, Entidade entidadeOrigem, Entidade entidadeDestino, Usuario usuario, Ferramenta ferramenta, string ipMaquina, Dictionary<string, DBHelper> helpers)
        {
            // Applies a check-in option to two records treated as duplicates, then saves the
            // result. Both Mesclar options only fill gaps, both Atualizar options overwrite with
            // every non-empty origin value, and both Substituir options copy the origin's whole
            // attribute set. The merged attributes are loaded into entidadeOrigem, which is then
            // saved with Alterar; the return value says whether a save happened.
            try
            {
                // Atualiza o registro de origem caso ele não possua todos os atributos.
                // Quando há dois objetos ligados será incluido no destino somente Atributos Específicos, Atributos Padrões e EtiquetaPersonalizada
                // Não será feito nenhum tipo de verificação no GUID.

                JObject jAtributosOrigem = entidadeOrigem.GetJAtributos();
                // jaDestino and jPadraoDestino below are child tokens of this JObject, so writing
                // through them changes jAtributosDestino directly.
                JObject jAtributosDestino = entidadeDestino.GetJAtributos();

                // jAtributosEspecificosOrigem and jaDestino hold the type-specific attributes of
                // origin and destination. jPadraoBetter and jPadraoDestino hold the standard
                // attributes of origin and destination.
                JToken jAtributosEspecificosOrigem = jAtributosOrigem["AtributosEspecificos"];
                JToken jaDestino = jAtributosDestino["AtributosEspecificos"];
                JToken jPadraoBetter = jAtributosOrigem["AtributosPadrao"];
                JToken jPadraoDestino = jAtributosDestino["AtributosPadrao"];

                // Values are written without a custom mask and without hashing, so they are stored
                // exactly as they were read from the origin.
                AtributoHelperSetParametros atributoHelperSetParametros = new AtributoHelperSetParametros
                {
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                // Values are read unmasked and as strings, which is the form SetValorAtributo
                // takes through ValorAtributo.
                AtributoHelperGetParametros atributoHelperGetParametros = new AtributoHelperGetParametros
                {
                    AplicarMascara = false,
                    RetornarComoString = true
                };
                bool alterou = false;
                switch (OpcaoCheckin)
                {
                    // Merge never overwrites a destination value; it only fills missing ones. With
                    // origin {Nome: "A", Cpf: "1"} and destination {Nome: "B"}, the destination
                    // gets Cpf "1" and keeps Nome "B".
                    case OpcoesCheckin.checkinMesclar:
                    case OpcoesCheckin.bancoMesclar:
                        #region segurarApenasCasoAusente e segurarApenasCasoAusenteMudarDataHoraAlteracao
                        foreach (JProperty aprOrigem in jAtributosEspecificosOrigem.Children())
                        {
                            // A null from the indexer means the destination has no property by
                            // that name, and only then is the origin's value copied across.
                            if (jaDestino[aprOrigem.Name] == null)
                            {
                                jaDestino[aprOrigem.Name] = aprOrigem.Value;
                                alterou = true;
                            }
                        }

                        // Standard attributes are filled only where the destination lacks the
                        // value and the origin has one, so a missing value never replaces a value
                        // on either side.
                        foreach (AtributoModelo atr in AtributoHelper.GetAtributosPadraoEntidade())
                        {
                            if (jPadraoDestino[atr.Nome] == null && jPadraoBetter[atr.Nome] != null)
                            {
                                jPadraoDestino[atr.Nome] = jPadraoBetter[atr.Nome];
                                alterou = true;
                            }
                        }

                        // Label and icon travel the other way, from destination to origin, because
                        // entidadeOrigem is the object that gets saved. Any non-empty value sets
                        // alterou, even when both sides already held the same text.
                        if (!string.IsNullOrEmpty(entidadeDestino.EtiquetaPersonalizada))
                        {
                            entidadeOrigem.EtiquetaPersonalizada = entidadeDestino.EtiquetaPersonalizada;
                            alterou = true;
                        }

                        if (!string.IsNullOrEmpty(entidadeDestino.Icone))
                        {
                            entidadeOrigem.Icone = entidadeDestino.Icone;
                            alterou = true;
                        }

                        // IdsBancosTemporarios goes from origin to destination here. It is stamped
                        // into the destination attributes below, so the saved record carries the
                        // origin's value.
                        if (!string.IsNullOrEmpty(entidadeOrigem.IdsBancosTemporarios))
                        {
                            entidadeDestino.IdsBancosTemporarios = entidadeOrigem.IdsBancosTemporarios;
                            alterou = true;
                        }

                        // When something changed, the two attribute groups are put back and the
                        // altering user and time are stamped. The discriminator hash is then
                        // recomputed and IdsBancosTemporarios is stored. Finally the result is
                        // loaded into the origin, which takes the destination's IdBanco so that
                        // the save targets the destination's row.
                        if (alterou)
                        {
                            jAtributosDestino["AtributosEspecificos"] = jaDestino;
                            jAtributosDestino["AtributosPadrao"] = jPadraoDestino;

                            // First throws InvalidOperationException if the standard attribute
                            // list has no "UsuarioIdAlteracao"; the same holds for the other names
                            // looked up this way.
                            atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                            // A null user stores a null altering user instead of failing.
                            atributoHelperSetParametros.ValorAtributo = (usuario == null) ? null : usuario.UsuarioID.ToString();
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                            atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                            // DateTime.Now.ToString() uses the current culture's format, so the
                            // stored text depends on the machine's regional settings.
                            atributoHelperSetParametros.ValorAtributo = DateTime.Now.ToString();
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                            // The hash is rebuilt after the merge because the copied values may
                            // include discriminators. It uses the destination's discriminator
                            // attributes and model name.
                            atributoHelperGetParametros.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeDestino);
                            atributoHelperGetParametros.NomeObjeto = entidadeDestino.EntidadeModelo.Nome;
                            AtributoHelper.SetHashDiscriminadores(jAtributosDestino, atributoHelperGetParametros);

                            atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "IdsBancosTemporarios");
                            atributoHelperSetParametros.ValorAtributo = entidadeDestino.IdsBancosTemporarios;
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                            // The origin's own attributes are discarded in favour of the merged
                            // destination set.
                            entidadeOrigem.SetJAtributos(jAtributosDestino, true);
                            entidadeOrigem.IdBanco = entidadeDestino.IdBanco;

                            // Alterar with the helpers dictionary needs both the "Analise" and
                            // "Historico" entries. It also handles new photos and writes the
                            // history record.
                            Alterar(entidadeOrigem, usuario, ferramenta, ipMaquina, helpers);

                            return true;
                        }
                        else
                        {
                            // Nothing differed, so nothing is saved and the caller gets false.
                            return false;
                        }
                    #endregion

                    // Update overwrites the destination with every origin specific attribute whose
                    // text is non-empty, and every standard attribute the origin has replaces the
                    // destination's. With origin {Nome: "A", Cpf: ""} and destination {Nome: "B",
                    // Cpf: "9"}, the result is Nome "A" and Cpf "9".
                    case OpcoesCheckin.checkinAtualizar:
                    case OpcoesCheckin.bancoAtualizar:
                        #region sobreporApenasCasoInformado
                        foreach (JProperty aprOrigem in jAtributosEspecificosOrigem.Children())
                        {
                            // The null-conditional covers a property whose value is null. An empty
                            // string also counts as not provided, so it leaves the destination
                            // value alone.
                            if (!string.IsNullOrEmpty(aprOrigem.Value?.ToString()))
                            {
                                jaDestino[aprOrigem.Name] = aprOrigem.Value;
                                alterou = true;
                            }
                        }

                        foreach (AtributoModelo atr in AtributoHelper.GetAtributosPadraoEntidade())
                        {
                            if (jPadraoBetter[atr.Nome] != null)
                            {
                                jPadraoDestino[atr.Nome] = jPadraoBetter[atr.Nome];
                                alterou = true;
                            }
                        }

                        // This branch stamps user, time and hash like the merge branch, but it
                        // sets no NomeObjeto and stores no IdsBancosTemporarios. Label and icon
                        // are not carried over.
                        if (alterou)
                        {
                            atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                            atributoHelperSetParametros.ValorAtributo = (usuario == null) ? null : usuario.UsuarioID.ToString();
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                            atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                            atributoHelperSetParametros.ValorAtributo = DateTime.Now.ToString();
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                            atributoHelperGetParametros.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeDestino);
                            AtributoHelper.SetHashDiscriminadores(jAtributosDestino, atributoHelperGetParametros);

                            entidadeOrigem.SetJAtributos(jAtributosDestino, true);

                            // Alterar runs while the origin still has its own IdBanco. The
                            // destination's id is copied onto the origin only after the save, for
                            // the caller to read.
                            Alterar(entidadeOrigem, usuario, ferramenta, ipMaquina, helpers);

                            entidadeOrigem.IdBanco = entidadeDestino.IdBanco;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    #endregion

                    // Replace writes every attribute of the origin's model to the destination,
                    // with null where the origin has no value, so any destination value the origin
                    // lacks is cleared. This branch always saves and returns true, even when both
                    // records were already equal.
                    case OpcoesCheckin.checkinSubstituir:
                    case OpcoesCheckin.bancoSubstituir:
                        #region sobreporSempre
                        foreach (AtributoModelo atr in entidadeOrigem.EntidadeModelo.Atributos)
                        {
                            atributoHelperSetParametros.AtributoModelo = atr;
                            // Presence is checked in the origin's specific group, but the value is
                            // then read from the whole origin JObject through GetValorAtributo
                            // with this attribute model.
                            if (jAtributosEspecificosOrigem[atr.Nome] == null)
                            {
                                atributoHelperSetParametros.ValorAtributo = null;
                            }
                            else
                            {
                                atributoHelperGetParametros.AtributoModelo = atr;
                                atributoHelperSetParametros.ValorAtributo = AtributoHelper.GetValorAtributo(jAtributosOrigem, atributoHelperGetParametros).ToString();
                            }
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);
                        }

                        // Standard attributes follow the same rule, so a missing origin value
                        // writes null over the destination's.
                        foreach (AtributoModelo atr in AtributoHelper.GetAtributosPadraoEntidade())
                        {
                            atributoHelperSetParametros.AtributoModelo = atr;
                            if (jPadraoBetter[atr.Nome] == null)
                            {
                                atributoHelperSetParametros.ValorAtributo = null;
                            }
                            else
                            {
                                atributoHelperGetParametros.AtributoModelo = atr;
                                atributoHelperSetParametros.ValorAtributo = AtributoHelper.GetValorAtributo(jAtributosOrigem, atributoHelperGetParametros)?.ToString();
                            }
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);
                        }

                        // The user and time stamps are written after the copy, so they overwrite
                        // whatever the origin carried in those standard attributes.
                        atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                        atributoHelperSetParametros.ValorAtributo = (usuario == null) ? null : usuario.UsuarioID.ToString();
                        AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                        atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                        atributoHelperSetParametros.ValorAtributo = DateTime.Now.ToString();
                        AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                        atributoHelperGetParametros.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeDestino);
                        AtributoHelper.SetHashDiscriminadores(jAtributosDestino, atributoHelperGetParametros);


                        entidadeOrigem.SetJAtributos(jAtributosDestino, true);

                        Alterar(entidadeOrigem, usuario, ferramenta, ipMaquina, helpers);
                        // As in the update branch, IdBanco is taken from the destination only
                        // after Alterar returns.
                        entidadeOrigem.IdBanco = entidadeDestino.IdBanco;

                        return true;

                    #endregion

                    // Any other option value changes nothing and returns false.
                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Applies the same check-in rules as the overload above. The only difference is that each
        /// save calls Alterar with the ConexaoCaseboard, which opens fresh "Analise" and
        /// "Historico" helpers for that save instead of using ones the caller holds.
        /// </summary>
        public static bool AlteraComAcoesParaRegistrosDuplicados(OpcoesCheckin OpcaoCheckin, Entidade entidadeOrigem, Entidade entidadeDestino, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexoes)
        {
            try
            {
                // Atualiza o registro de origem caso ele não possua todos os atributos.
                // Quando há dois objetos ligados será incluido no destino somente Atributos Específicos, Atributos Padrões e EtiquetaPersonalizada
                // Não será feito nenhum tipo de verificação no GUID.

                JObject jAtributosOrigem = entidadeOrigem.GetJAtributos();
                JObject jAtributosDestino = entidadeDestino.GetJAtributos();

                JToken jAtributosEspecificosOrigem = jAtributosOrigem["AtributosEspecificos"];
                JToken jaDestino = jAtributosDestino["AtributosEspecificos"];
                JToken jPadraoBetter = jAtributosOrigem["AtributosPadrao"];
                JToken jPadraoDestino = jAtributosDestino["AtributosPadrao"];

                AtributoHelperSetParametros atributoHelperSetParametros = new AtributoHelperSetParametros
                {
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                AtributoHelperGetParametros atributoHelperGetParametros = new AtributoHelperGetParametros
                {
                    AplicarMascara = false,
                    RetornarComoString = true
                };
                bool alterou = false;
                switch (OpcaoCheckin)
                {
                    // Merge example for standard attributes: with origin {P: 1, Q: 2} and
                    // destination {P: 9}, the destination ends as {P: 9, Q: 2} and alterou becomes
                    // true because Q was filled.
                    case OpcoesCheckin.checkinMesclar:
                    case OpcoesCheckin.bancoMesclar:
                        #region segurarApenasCasoAusente e segurarApenasCasoAusenteMudarDataHoraAlteracao
                        foreach (JProperty aprOrigem in jAtributosEspecificosOrigem.Children())
                        {
                            if (jaDestino[aprOrigem.Name] == null)
                            {
                                jaDestino[aprOrigem.Name] = aprOrigem.Value;
                                alterou = true;
                            }
                        }

                        foreach (AtributoModelo atr in AtributoHelper.GetAtributosPadraoEntidade())
                        {
                            if (jPadraoDestino[atr.Nome] == null && jPadraoBetter[atr.Nome] != null)
                            {
                                jPadraoDestino[atr.Nome] = jPadraoBetter[atr.Nome];
                                alterou = true;
                            }
                        }

                        // If the destination has an empty label and icon and the origin has no
                        // IdsBancosTemporarios, only the two attribute loops can set alterou.
                        if (!string.IsNullOrEmpty(entidadeDestino.EtiquetaPersonalizada))
                        {
                            entidadeOrigem.EtiquetaPersonalizada = entidadeDestino.EtiquetaPersonalizada;
                            alterou = true;
                        }

                        if (!string.IsNullOrEmpty(entidadeDestino.Icone))
                        {
                            entidadeOrigem.Icone = entidadeDestino.Icone;
                            alterou = true;
                        }

                        // The copy into entidadeDestino is needed because the stamp below reads
                        // IdsBancosTemporarios from the destination object.
                        if (!string.IsNullOrEmpty(entidadeOrigem.IdsBancosTemporarios))
                        {
                            entidadeDestino.IdsBancosTemporarios = entidadeOrigem.IdsBancosTemporarios;
                            alterou = true;
                        }

                        // Stamps are applied only when alterou is true, so a merge that found
                        // nothing to fill does not change the altering user or time.
                        if (alterou)
                        {
                            jAtributosDestino["AtributosEspecificos"] = jaDestino;
                            jAtributosDestino["AtributosPadrao"] = jPadraoDestino;

                            atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                            atributoHelperSetParametros.ValorAtributo = (usuario == null) ? null : usuario.UsuarioID.ToString();
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                            atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                            atributoHelperSetParametros.ValorAtributo = DateTime.Now.ToString();
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                            atributoHelperGetParametros.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeDestino);
                            atributoHelperGetParametros.NomeObjeto = entidadeDestino.EntidadeModelo.Nome;
                            AtributoHelper.SetHashDiscriminadores(jAtributosDestino, atributoHelperGetParametros);

                            atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "IdsBancosTemporarios");
                            atributoHelperSetParametros.ValorAtributo = entidadeDestino.IdsBancosTemporarios;
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                            entidadeOrigem.SetJAtributos(jAtributosDestino, true);
                            // Unlike the update and replace branches, IdBanco is reassigned before
                            // the save here, so this Alterar writes under the destination's id.
                            entidadeOrigem.IdBanco = entidadeDestino.IdBanco;

                            Alterar(entidadeOrigem, usuario, ferramenta, ipMaquina, conexoes);

                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    #endregion

                    case OpcoesCheckin.checkinAtualizar:
                    case OpcoesCheckin.bancoAtualizar:
                        #region sobreporApenasCasoInformado
                        foreach (JProperty aprOrigem in jAtributosEspecificosOrigem.Children())
                        {
                            // An origin value of 0 has the text "0" and does overwrite; only null
                            // and empty text are skipped.
                            if (!string.IsNullOrEmpty(aprOrigem.Value?.ToString()))
                            {
                                jaDestino[aprOrigem.Name] = aprOrigem.Value;
                                alterou = true;
                            }
                        }

                        // Standard attributes are copied whenever the origin has them. An origin
                        // holding the same value as the destination still sets alterou and causes
                        // a save with fresh stamps.
                        foreach (AtributoModelo atr in AtributoHelper.GetAtributosPadraoEntidade())
                        {
                            if (jPadraoBetter[atr.Nome] != null)
                            {
                                jPadraoDestino[atr.Nome] = jPadraoBetter[atr.Nome];
                                alterou = true;
                            }
                        }

                        if (alterou)
                        {
                            atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                            atributoHelperSetParametros.ValorAtributo = (usuario == null) ? null : usuario.UsuarioID.ToString();
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                            atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                            atributoHelperSetParametros.ValorAtributo = DateTime.Now.ToString();
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                            atributoHelperGetParametros.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeDestino);
                            AtributoHelper.SetHashDiscriminadores(jAtributosDestino, atributoHelperGetParametros);

                            entidadeOrigem.SetJAtributos(jAtributosDestino, true);

                            Alterar(entidadeOrigem, usuario, ferramenta, ipMaquina, conexoes);

                            entidadeOrigem.IdBanco = entidadeDestino.IdBanco;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    #endregion

                    // Replace example: with model attributes Nome and Cpf, origin specific {Nome:
                    // "A"} and destination {Nome: "B", Cpf: "9"}, the destination ends with Nome
                    // "A" and Cpf null.
                    case OpcoesCheckin.checkinSubstituir:
                    case OpcoesCheckin.bancoSubstituir:
                        #region sobreporSempre
                        foreach (AtributoModelo atr in entidadeOrigem.EntidadeModelo.Atributos)
                        {
                            atributoHelperSetParametros.AtributoModelo = atr;
                            if (jAtributosEspecificosOrigem[atr.Nome] == null)
                            {
                                atributoHelperSetParametros.ValorAtributo = null;
                            }
                            else
                            {
                                atributoHelperGetParametros.AtributoModelo = atr;
                                atributoHelperSetParametros.ValorAtributo = AtributoHelper.GetValorAtributo(jAtributosOrigem, atributoHelperGetParametros).ToString();
                            }
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);
                        }

                        foreach (AtributoModelo atr in AtributoHelper.GetAtributosPadraoEntidade())
                        {
                            atributoHelperSetParametros.AtributoModelo = atr;
                            if (jPadraoBetter[atr.Nome] == null)
                            {
                                atributoHelperSetParametros.ValorAtributo = null;
                            }
                            else
                            {
                                atributoHelperGetParametros.AtributoModelo = atr;
                                atributoHelperSetParametros.ValorAtributo = AtributoHelper.GetValorAtributo(jAtributosOrigem, atributoHelperGetParametros)?.ToString();
                            }
                            AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);
                        }

                        atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                        atributoHelperSetParametros.ValorAtributo = (usuario == null) ? null : usuario.UsuarioID.ToString();
                        AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                        atributoHelperSetParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                        atributoHelperSetParametros.ValorAtributo = DateTime.Now.ToString();
                        AtributoHelper.SetValorAtributo(jAtributosDestino, atributoHelperSetParametros);

                        atributoHelperGetParametros.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeDestino);
                        AtributoHelper.SetHashDiscriminadores(jAtributosDestino, atributoHelperGetParametros);

                        entidadeOrigem.SetJAtributos(jAtributosDestino, true);

                        Alterar(entidadeOrigem, usuario, ferramenta, ipMaquina, conexoes);
                        entidadeOrigem.IdBanco = entidadeDestino.IdBanco;

                        return true;
                    #endregion

                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }
        #endregion
        /// <summary>
        /// Runs an attribute-based search and turns each returned table into entities of the
        /// matching model type. The DataSet holds one table per entity type, and each TableName
        /// must equal some model entity's NomeTabelaBanco; with no match, FirstOrDefault gives null
        /// and the Icones access throws. A null DataSet gives an empty list.
        /// </summary>
        public static List<Entidade> BuscaEntidadesPelosAtributos(Entidade entidade, Modelo modelo, Usuario usuario, string ipMaquina, Ferramenta ferramenta, ConexaoCaseboard conexao)
        {
            List<Entidade> entidades = new List<Entidade>();
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);
                
                DataSet ds = EntidadeDAL.BuscaEntidadesPelosAtributos(entidade, usuario, ipMaquina, ferramenta);
                
                if (ds != null)
                {
                    foreach (DataTable tbEntidade in ds.Tables)
                    {
                        var EntidadeModelo = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == tbEntidade.TableName);
                        // usuario?.UsuarioID lets the search run without a user, passing a null
                        // user id to the entity builder.
                        entidades.AddRange(EntidadeHelper.CriarEntidades(EntidadeModelo, usuario?.UsuarioID, tbEntidade, EntidadeModelo.Icones.First()));
                    }
                }
                return entidades;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Updates photos one at a time through a single shared DAL; each dictionary value is a
        /// FotoFace handed to the DAL together with the model.
        /// </summary>
        public static void AlterarFotoFaceDasEntidades(Dictionary<int, FotoFace> listaFotoFaces, Modelo modelo, Usuario usuario, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);

                foreach (var item in listaFotoFaces)
                {
                    EntidadeDAL.AlterarFotoFaceDaEntidade(item.Value, modelo);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        #region Atualização dos vínculos

        /// <summary>
        /// Expands listaEntidades by one level: every entity linked to a listed one is loaded and
        /// added, and every connecting link goes into listaLigacoes. Both lists are modified in
        /// place. The connection opens here with the connection's cancellation token and is closed
        /// in finally whether the loop finishes, fails or is cancelled.
        /// </summary>
        public static void Expandir(List<Entidade> listaEntidades, List<Ligacao> listaLigacoes, Modelo modelo, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            DBHelper helperAnalise = new DBHelper(conexao.ConexaoServidorAnalise, conexao.Token);
            helperAnalise.ConexaoAbrir();
            try
            {
                EntidadeDAL EntidadeDAL = new EntidadeDAL(helperAnalise, usuario);
                EntidadeDAL.Conexoes = conexao;
                // The ids are joined with commas and no spaces, for example "10,11", which is the
                // form the DAL search takes.
                string listaEnt = string.Join(",", listaEntidades.Select(x => x.IdBanco));

                // Each returned row describes one link: its own id and table (id, nometabela) and
                // its two ends (entidadeaid with tabelaentidadea, entidadebid with
                // tabelaentidadeb).
                DataTable tabelaresultado = EntidadeDAL.BuscarEntidadesLigadas(listaEnt, usuario, ferramenta, ipMaquina);

                foreach (DataRow row in tabelaresultado.Rows)
                {
                    // Checked once per row. Cancellation throws OperationCanceledException out of
                    // the loop, and the finally still closes the connection.
                    conexao.Token.ThrowIfCancellationRequested();
                    Entidade entidadeA = null;
                    Entidade entidadeB = null;
                    Ligacao ligacao = null;

                    // Whichever end is not yet in the list is loaded as the new entity and always
                    // kept in entidadeB, while the link is built with its ends in the row's own
                    // A/B order. With 10 listed and a row a=42, b=10, entity 42 is loaded and the
                    // link is built as (42, 10).
                    if (!listaEntidades.Any(x => x.IdBanco == Convert.ToInt32(row["entidadeaid"])))
                    {
                        entidadeB = RecuperarEntidadePeloID(modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == row["tabelaentidadea"].ToString()), Convert.ToInt32(row["entidadeaid"]), usuario, helperAnalise);
                        entidadeA = listaEntidades.FirstOrDefault(x => x.IdBanco == Convert.ToInt32(row["entidadebid"]));
                        ligacao = LigacaoBO.RecuperaLigacaoPeloID(modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == row["nometabela"].ToString()), Convert.ToInt32(row["id"]), entidadeB, entidadeA, usuario, helperAnalise);
                    }

                    // With a row a=10, b=42, this branch loads 42 and builds the link as (10, 42).
                    // If both ends are absent, both branches run and this one's results are kept.
                    if (!listaEntidades.Any(x => x.IdBanco == Convert.ToInt32(row["entidadebid"])))
                    {
                        entidadeB = RecuperarEntidadePeloID(modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == row["tabelaentidadeb"].ToString()), Convert.ToInt32(row["entidadebid"]), usuario, helperAnalise);
                        entidadeA = listaEntidades.FirstOrDefault(x => x.IdBanco == Convert.ToInt32(row["entidadeaid"]));
                        ligacao = LigacaoBO.RecuperaLigacaoPeloID(modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == row["nometabela"].ToString()), Convert.ToInt32(row["id"]), entidadeA, entidadeB, usuario, helperAnalise);

                    }

                    {
                        // The list grows during the loop, and the membership tests above read the
                        // live list. An entity added from an earlier row therefore counts as
                        // already listed for later rows, and a row whose two ends are both listed
                        // adds nothing.
                        if (!listaEntidades.Contains(entidadeB) && entidadeB != null) listaEntidades.Add(entidadeB);
                    }

                    if (!listaLigacoes.Contains(ligacao) && ligacao != null) listaLigacoes.Add(ligacao);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (helperAnalise.ConexaoStatus != ConnectionState.Closed)
                    helperAnalise.ConexaoFechar();
            }
        }

        /// <summary>
        /// Expande os vinculos da entidade nos niveis, considerando somente
        /// as tabelas sinalizadas na pesquisa
        /// </summary>
        /// <param name="listaEntidades"></param>
        /// <param name="listaLigacoes"></param>
        /// <param name="tabelasFiltradasEntidades"></param>
        /// <param name="tabelasFiltradasLigacoes">Armazena os nomes de tabelas de ligações<br/>separadas por , Ex.: "contato,somacao"<br/>ou null se a seleção for pela ferramenta.</param>
        /// <param name="modelo"></param>
        /// <param name="usuario"></param>
        /// <param name="conexao"></param>
        public static void Expandir(List<Entidade> listaEntidades, List<Ligacao> listaLigacoes, string tabelasFiltradasEntidades, string tabelasFiltradasLigacoes, List<PesquisaVisualCondicao> condicoes, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            //O banco de dados que estará buscando e exibindo as entidades é o banco de Análise.
            DBHelper helperAnalise = new DBHelper(conexao.ConexaoServidorAnalise);
            // Runs the same expansion as the overload above, but limited to the entity and link
            // tables named in the filters and optionally pruned by search conditions; the
            // connection opened here is closed in finally.
            helperAnalise.ConexaoAbrir();
            try
            {
                // Armazena o ID dos objetos pesquisados.
                string listaEnt = string.Join(",", listaEntidades.Select(x => x.IdBanco));
                EntidadeDAL entidadeDAL = new EntidadeDAL(helperAnalise, usuario)
                {
                    Conexoes = conexao
                };

                // The filter strings are passed straight to the DAL; per the parameter notes, a
                // null link filter means the selection comes from the tool.
                System.Data.DataTable tabelaresultado = entidadeDAL.BuscarEntidadesLigadas(listaEnt, tabelasFiltradasEntidades, tabelasFiltradasLigacoes, usuario);

                // Conditions are applied only when there are conditions and the search returned
                // rows. AplicarCondicoes removes rows from the table it receives and returns that
                // same table.
                if (condicoes.Any() && tabelaresultado.Rows.Count > 0)
                {
                    tabelaresultado = AplicarCondicoes(tabelaresultado, listaEntidades.Select<Entidade, long>(x => x.IdBanco).ToList(), condicoes, usuario, conexao, helperAnalise);
                }

                foreach (DataRow row in tabelaresultado.Rows)
                {
                    Entidade entidadeA = null;
                    Entidade entidadeB = null;
                    Ligacao ligacao = null;

                    // Unlike the other overload, membership is tested against listaEnt, a snapshot
                    // of the ids taken before the loop, so entities added by earlier rows still
                    // count as new. Each id is compared as text against the split snapshot, for
                    // example "42" against ["10", "11"].
                    if (!listaEnt.Split(',').Contains(row["entidadeaid"].ToString()))
                    {
                        entidadeB = RecuperarEntidadePeloID(modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == row["tabelaentidadea"].ToString()), Convert.ToInt32(row["entidadeaid"]), usuario, helperAnalise);
                        entidadeA = listaEntidades.FirstOrDefault(x => x.IdBanco == Convert.ToInt32(row["entidadebid"]));
                        ligacao = LigacaoBO.RecuperaLigacaoPeloID(modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == row["nometabela"].ToString()), Convert.ToInt32(row["id"]), entidadeB, entidadeA, usuario, helperAnalise);
                    }
                    if (!listaEnt.Split(',').Contains(row["entidadebid"].ToString()))
                    {
                        entidadeB = RecuperarEntidadePeloID(modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == row["tabelaentidadeb"].ToString()), Convert.ToInt32(row["entidadebid"]), usuario, helperAnalise);
                        entidadeA = listaEntidades.FirstOrDefault(x => x.IdBanco == Convert.ToInt32(row["entidadeaid"]));
                        ligacao = LigacaoBO.RecuperaLigacaoPeloID(modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == row["nometabela"].ToString()), Convert.ToInt32(row["id"]), entidadeA, entidadeB, usuario, helperAnalise);
                    }
                    // Whatever the branches loaded is added unless it is null or already
                    // contained, so a row whose two ends are both searched ids adds nothing.
                    if (!listaEntidades.Contains(entidadeB) && entidadeB != null) listaEntidades.Add(entidadeB);
                    if (!listaLigacoes.Contains(ligacao) && ligacao != null) listaLigacoes.Add(ligacao);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (helperAnalise.ConexaoStatus != ConnectionState.Closed)
                    helperAnalise.ConexaoFechar();
            }
        }

        /// <summary>
        /// Aplica as condições de objetos, conjuntos, quantidade e soma na tabela de entidades ligadas.
        /// Cria uma lista de tabelas contendo o nome de cada tabela ligada, posteriormente é feita uma consulta realizando as condições
        /// para verificar quais objetos atendem os requisitos dessas condições, a partir dai são removidos da tabela de resultado os objetos
        /// que não atenderam as condições.
        /// </summary>
        /// <param name="dtOriginal"></param>
        /// <param name="idsPesquisados"></param>
        /// <param name="condicoes"></param>
        /// <param name="usuario"></param>
        /// <param name="conexao"></param>
        /// <param name="helper"></param>
        /// <returns></returns>
        private static DataTable AplicarCondicoes(DataTable dtOriginal, List<long> idsPesquisados, List<PesquisaVisualCondicao> condicoes, Usuario usuario, ConexaoCaseboard conexao, DBHelper helper)
        {
            // Collects (table, id) pairs for every object in the result that the expansion found
            // rather than one that was searched for, plus every link. For a row with id=7,
            // nometabela "contato", entidadeaid=10 (searched), tabelaentidadeb "pessoa" and
            // entidadebid=42, it adds ("pessoa", 42) and ("contato", 7). Pairs may repeat across
            // rows.
            List<(string, long)> tabelasDosObjetosLigados = new List<(string, long)>();

            foreach (DataRow row in dtOriginal.Rows)
            {
                if (!idsPesquisados.Contains(Convert.ToInt64(row["entidadeaid"])))
                    tabelasDosObjetosLigados.Add((row["tabelaentidadea"].ToString(), Convert.ToInt64(row["entidadeaid"])));
                if (!idsPesquisados.Contains(Convert.ToInt64(row["entidadebid"])))
                    tabelasDosObjetosLigados.Add((row["tabelaentidadeb"].ToString(), Convert.ToInt64(row["entidadebid"])));
                tabelasDosObjetosLigados.Add((row["nometabela"].ToString(), Convert.ToInt32(row["id"])));
            }

            // Only selected conditions count. They are grouped by NomeObjeto, and each group is
            // evaluated against the object of its first condition, so all conditions in a group
            // are expected to refer to that same object.
            foreach (var grupoCondicoes in condicoes.Where(cond => cond.Selecionado).GroupBy(cond => cond.NomeObjeto))
            {
                string tabela = string.Empty;
                string aliasTabela = string.Empty;

                // The alias is the object's Guid in double quotes, with "lig" appended for links.
                // It has to match the alias written by GerarCondicaoParaObjetos and
                // GerarCondicaoDeConjuntoParaObjetos, whose predicates refer to the table through
                // it.
                if (grupoCondicoes.First().Objeto is Entidade)
                {
                    tabela = ((Entidade)grupoCondicoes.First().Objeto).EntidadeModelo.NomeTabelaBanco;
                    aliasTabela = "\"" + ((Entidade)grupoCondicoes.First().Objeto).Guid + "\"";
                }
                else
                {
                    tabela = ((Ligacao)grupoCondicoes.First().Objeto).LigacaoModelo.NomeTabelaBanco;
                    aliasTabela = "\"" + ((Ligacao)grupoCondicoes.First().Objeto).Guid + "lig\"";
                }

                // Holds the result's ids that belong to this group's table. It is empty when the
                // expansion reached no object of that type, and then the field and set filtering
                // is skipped.
                List<long> idsTabela = tabelasDosObjetosLigados.Where(tab => tab.Item1 == tabela).Select(tab => tab.Item2).ToList();

                // A group can have many field conditions, but only its first set condition is
                // used.
                List<PesquisaVisualCondicao> condicoesObj = grupoCondicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo).ToList();
                PesquisaVisualCondicao condicaoDeConjunto = grupoCondicoes.FirstOrDefault(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoConjunto);

                if (idsTabela.Any())
                {
                    if (condicoesObj.Any() || condicaoDeConjunto != null)
                    {
                        // {0} becomes the table, {1} its quoted alias and {2} the ids from the
                        // result. The placeholders are filled only after all predicates have been
                        // appended.
                        string query = "SELECT id FROM {0} {1} WHERE id IN ({2}) ";
                        bool primeiro = true;

                        foreach (var condicao in grupoCondicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo).ToList())
                        {
                            string EouOu = condicao.EOu == null ? null : condicao.EOu.ToLower();
                            // The first predicate is always joined with AND to the id filter.
                            // Later ones use AND when EOu is empty, "e" or "and", and OR when it
                            // is "ou" or "or", compared in lower case. How mixed AND and OR terms
                            // group depends on the parentheses each condition carries in
                            // AbreParenteses and FechaParenteses.
                            if (primeiro)
                            {
                                query += " AND ";
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(EouOu) && EouOu != "e" && EouOu != "and")
                                {
                                    if (EouOu == "ou" || EouOu == "or")
                                        query += " OR ";
                                }
                                else
                                    query += " AND ";
                            }

                            query += GerarCondicaoParaObjetos(condicao, conexao.ConexaoServidorAnalise.Tipo);
                            primeiro = false;
                        }

                        // The set condition is appended after the field predicates and already
                        // begins with AND.
                        if (condicaoDeConjunto != null)
                        {
                            query += GerarCondicaoDeConjuntoParaObjetos(condicaoDeConjunto, conexao.ConexaoServidorAnalise.GetSchema());
                        }

                        EntidadeDAL entidadeDAL = new EntidadeDAL(helper, usuario)
                        {
                            Conexoes = conexao
                        };

                        // For example, table pessoa, alias abc in double quotes and ids 42 and 43
                        // give SELECT id FROM pessoa "abc" WHERE id IN (42,43), followed by the
                        // predicates.
                        query = string.Format(query, tabela, aliasTabela, string.Join(",", idsTabela));

                        // The returned ids are the objects of this table that satisfy every
                        // predicate.
                        System.Data.DataTable dtQuery = entidadeDAL.Buscar(query);

                        List<long> idUtilizadosDaTabela = tabelasDosObjetosLigados.Where(tab => tab.Item1 == tabela).Select(tab => tab.Item2).ToList();
                        List<long> idUtilizadosDaTabelaQueAtendemAsCondicoes = new List<long>();

                        foreach (DataRow rowQuery in dtQuery.Rows)
                        {
                            idUtilizadosDaTabelaQueAtendemAsCondicoes.Add(Convert.ToInt64(rowQuery["id"]));
                        }

                        // Except yields the distinct ids from the result that the query did not
                        // return. With ids 42 and 43 and only 42 returned, 43 fails.
                        List<long> idsNaoAtendemAsCondicoes = idUtilizadosDaTabela.Except(idUtilizadosDaTabelaQueAtendemAsCondicoes).ToList();

                        // A row is removed when its A end, its B end or the link itself belongs to
                        // this table and is among the failing ids; the ends that were searched for
                        // are never tested. RemoveAt shifts later rows down, and i-- makes the
                        // loop look at the same index again.
                        for (int i = 0; i < dtOriginal.Rows.Count; i++)
                        {
                            if (dtOriginal.Rows[i]["tabelaentidadea"].ToString() == tabela && !idsPesquisados.Contains(Convert.ToInt64(dtOriginal.Rows[i]["entidadeaid"])) && idsNaoAtendemAsCondicoes.Contains(Convert.ToInt64(dtOriginal.Rows[i]["entidadeaid"])))
                            {
                                dtOriginal.Rows.RemoveAt(i);
                                i--;
                            }
                            else if (dtOriginal.Rows[i]["tabelaentidadeb"].ToString() == tabela && !idsPesquisados.Contains(Convert.ToInt64(dtOriginal.Rows[i]["entidadebid"])) && idsNaoAtendemAsCondicoes.Contains(Convert.ToInt64(dtOriginal.Rows[i]["entidadebid"])))
                            {
                                dtOriginal.Rows.RemoveAt(i);
                                i--;
                            }
                            else if (dtOriginal.Rows[i]["nometabela"].ToString() == tabela && idsNaoAtendemAsCondicoes.Contains(Convert.ToInt32(dtOriginal.Rows[i]["id"])))
                            {
                                dtOriginal.Rows.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                }


                //Condição de Somatório: compara a quantidade de objetos ligados com o valor informado.
                PesquisaVisualCondicao condicaoDeSomatorio = grupoCondicoes.FirstOrDefault(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoContagem);

                if (condicaoDeSomatorio != null)
                {
                    if (condicaoDeSomatorio.Objeto is Entidade)
                    {
                        //Array que armazena todas as entidades. Armazena uma vez cada entidade, para realizar a contagem posterior.
                        var listaEntidadesVerificadas = new List<(long idEntidade, string tabela, long idLigacao)>();

                        //Array que armazena apenas as linhas com as entidades correspondentes das que foram armazenadas dentro do array já citado.
                        var listaLinhas = new List<(long idEntidade, System.Data.DataRow linha)>();

                        #region busca para armazenamento das entidades
                        //Faz um loop em todas as linhas da tabela de resultado.
                        foreach (System.Data.DataRow row in dtOriginal.Rows)
                        {
                            // Verifica se o id entidadeaid pertence aos ids que foram inicialmente pesquisados.
                            // Esta condição serve para não fazer alterações em ids que foram procurados, apenas nos que foram encontrados após a expansão.
                            if (idsPesquisados.Contains(Convert.ToInt64(row["entidadeaid"])))
                            {
                                // Verifica se o campo da linha nomeada "tabelaentidadeb" é igual ao nome da tabela da condição do somatorio.
                                // Já que como a linha esta verificando os vizinhos da entidade pesquisada, se a tabela for igual a nome da tabela da condição de somatorio
                                // significa que a condição que esta sendo verificada é um objeto vizinho.
                                if (row["tabelaentidadeb"].ToString() == ((Entidade)condicaoDeSomatorio.Objeto).EntidadeModelo.NomeTabelaBanco)
                                {
                                    //Verifica se o objeto ainda não foi adicionado ao armazenamento de entidades para soma.
                                    //A verificação é realizada em pares de identificadores de segmento, para possibilitar que o mesmo objeto possa estar em mais de uma soma.
                                    if (!listaEntidadesVerificadas.Any(ent => ent.idEntidade == Convert.ToInt64(row["entidadeaid"]) && ent.idLigacao == Convert.ToInt64(row["entidadebid"])))
                                    {
                                        //Aqui é armazenada a entidade apenas uma vez.
                                        listaEntidadesVerificadas.Add((Convert.ToInt64(row["entidadeaid"]), row["tabelaentidadeb"].ToString(), Convert.ToInt64(row["entidadebid"])));
                                        //Aqui será armazenado a linha que é utilizada para remover caso não atinja todos os requisitos.
                                        listaLinhas.Add((Convert.ToInt64(row["entidadeaid"]), row));
                                    }
                                    else
                                    {
                                        //Preenche apenas os dados da linha para o array de linhas.
                                        listaLinhas.Add((Convert.ToInt64(row["entidadeaid"]), row));
                                    }
                                }
                            }

                            // Verifica se o id entidadeb pertence aos ids que foram inicialmente pesquisados.
                            // Esta condição serve para não fazer alterações em ids que foram procurados, apenas nos que foram encontrados após a expansão.
                            if (idsPesquisados.Contains(Convert.ToInt64(row["entidadebid"])))
                            {
                                // Verifica se o campo da linha nomeada "tabelaentidadea" é igual ao nome da tabela da condição de somatório.
                                // Já que como a linha esta verificando os vizinhos da entidade pesquisada, se a tabela for igual a nome da tabela da condição de somatorio
                                // significa que a condição que esta sendo verificada é um objeto vizinho.                                          
                                if (row["tabelaentidadea"].ToString() == ((Entidade)condicaoDeSomatorio.Objeto).EntidadeModelo.NomeTabelaBanco)
                                {
                                    // Verifica se o objeto ainda não foi adicionado ao armazenamento de entidades para soma.
                                    // A verificação é realizada em pares de identificadores de segmento, para possibilitar que o mesmo objeto possa estar em mais de uma soma.
                                    if (!listaEntidadesVerificadas.Any(ent => ent.idEntidade == Convert.ToInt64(row["entidadebid"]) && ent.idLigacao == Convert.ToInt64(row["entidadeaid"])))
                                    {
                                        // Faz o armazenamento da entidade. Ela só vai ser armazenada apenas 1 vez nesse array pois o mesmo já faz a verificação acima.
                                        listaEntidadesVerificadas.Add((Convert.ToInt64(row["entidadebid"]), row["tabelaentidadea"].ToString(), Convert.ToInt64(row["entidadeaid"])));
                                        //Aqui será armazenado a linha que é utilizada para remover caso não atinja todos os requisitos.
                                        listaLinhas.Add((Convert.ToInt64(row["entidadebid"]), row));
                                    }
                                    else
                                    {
                                        //Preenche apenas os dados da linha para o array de linhas.
                                        listaLinhas.Add((Convert.ToInt64(row["entidadebid"]), row));
                                    }
                                }
                            }
                        }
                        #endregion
                        //Percorre as entidades armazenadas agrupadas por ID e compara a quantidade de vizinhos com o valor da condição.
                        foreach (var grupoentidadesLigadasPorTipo in listaEntidadesVerificadas.GroupBy(ent => ent.idEntidade))
                        {
                            // Each group is one searched entity, and its count is the number of
                            // distinct neighbours of that type. Take searched entity 10, linked to
                            // pessoa 42 by two links and to pessoa 43 by one. That gives pairs
                            // (10, 42) and (10, 43) and a count of 2, so ">= 2" keeps its three
                            // rows and "= 3" removes them. A searched entity with no such
                            // neighbour forms no group and keeps its rows.
                            bool remover = true;

                            // Valor1 goes through Convert.ToInt16, so it must be an integer string
                            // within the Int16 range. An operator outside the six listed leaves
                            // remover true, and the group's rows are removed.
                            switch (condicaoDeSomatorio.Operador)
                            {
                                case "=":
                                    if (grupoentidadesLigadasPorTipo.Count() == Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                                case ">":
                                    if (grupoentidadesLigadasPorTipo.Count() > Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                                case ">=":
                                    if (grupoentidadesLigadasPorTipo.Count() >= Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                                case "<":
                                    if (grupoentidadesLigadasPorTipo.Count() < Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                                case "<=":
                                    if (grupoentidadesLigadasPorTipo.Count() <= Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                                case "<>":
                                    if (grupoentidadesLigadasPorTipo.Count() != Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                            }

                            if (remover)
                            {
                                foreach (var linhaRemover in listaLinhas.Where(lin => lin.idEntidade == grupoentidadesLigadasPorTipo.Key))
                                {
                                    // Removes every collected row of the group, including the
                                    // repeated rows kept for duplicate pairs, so all links from
                                    // that searched entity to neighbours of this type disappear
                                    // together.
                                    dtOriginal.Rows.Remove(linhaRemover.linha);
                                }
                            }
                        }
                    }
                    #region Caso Ligação
                    else if (condicaoDeSomatorio.Objeto is Ligacao)
                    {
                        //Array que armazena todas as ligações iguais. Armazena uma vez cada ligação de tal segmento, para realizar a contagem posterior.
                        var listaLigacoesVerificadas = new List<(long idEntidadeA, long idEntidadeB, long idLigacao)>();

                        //Array que armazena apenas as linhas com as entidades correspondentes das que foram armazenadas dentro do array já citado.
                        var listaLinhas = new List<(long idEntidadeA, long idEntidadeB, System.Data.DataRow linha)>();

                        #region busca para armazenamento das Ligações
                        //Faz um loop em todas as linhas da tabela de resultado.
                        foreach (System.Data.DataRow row in dtOriginal.Rows)
                        {
                            // Verifica se o id entidadeaid pertence aos ids que foram inicialmente pesquisados.
                            // Esta condição serve para não fazer alterações em ids que foram procurados, apenas nos que foram encontrados após a expansão.
                            if (idsPesquisados.Contains(Convert.ToInt64(row["entidadeaid"])))
                            {
                                // Verifica se o campo da linha nomeada "nometabela" é igual ao nome da tabela da condição do somatorio.
                                // Já que como a linha esta verificando os vizinhos da entidade pesquisada, se a tabela for igual a nome da tabela da condição de somatorio
                                // significa que a condição que esta sendo verificada é um objeto vizinho.
                                if (row["nometabela"].ToString() == ((Ligacao)condicaoDeSomatorio.Objeto).LigacaoModelo.NomeTabelaBanco)
                                {
                                    //Verifica se o objeto ainda não foi adicionado ao armazenamento de entidades para soma.
                                    //A verificação é realizada em pares de identificadores de segmento, para possibilitar que o mesmo objeto possa estar em mais de uma soma.
                                    if (!listaLigacoesVerificadas.Any(ent => ent.idEntidadeA == Convert.ToInt64(row["entidadeaid"]) && ent.idEntidadeB == Convert.ToInt64(row["entidadebid"]) && ent.idLigacao == Convert.ToInt64(row["id"])))
                                    {
                                        //Aqui é armazenada a entidade apenas uma vez.
                                        listaLigacoesVerificadas.Add((Convert.ToInt64(row["entidadeaid"]), Convert.ToInt64(row["entidadebid"]), Convert.ToInt64(row["id"])));
                                        //Aqui será armazenado a linha que é utilizada para remover caso não atinja todos os requisitos.
                                        //Necessário o armazenamento de ambos os ids, pois uma ligação está no mesmo conjunto de uma ida e volta das mesmas entidades.
                                        listaLinhas.Add((Convert.ToInt64(row["entidadeaid"]), Convert.ToInt64(row["entidadebid"]), row));
                                    }
                                    else
                                    {
                                        //Preenche apenas os dados da linha para o array de linhas.
                                        listaLinhas.Add((Convert.ToInt64(row["entidadeaid"]), Convert.ToInt64(row["entidadebid"]), row));
                                    }
                                }
                            }

                            // Verifica se o id entidadeb pertence aos ids que foram inicialmente pesquisados.
                            // Esta condição serve para não fazer alterações em ids que foram procurados, apenas nos que foram encontrados após a expansão.
                            if (idsPesquisados.Contains(Convert.ToInt64(row["entidadebid"])))
                            {
                                // Verifica se o campo da linha nomeada "nometabela" é igual ao nome da tabela da condição de somatório.
                                // Já que como a linha esta verificando os vizinhos da entidade pesquisada, se a tabela for igual a nome da tabela da condição de somatorio
                                // significa que a condição que esta sendo verificada é um objeto vizinho.                                          
                                if (row["nometabela"].ToString() == ((Ligacao)condicaoDeSomatorio.Objeto).LigacaoModelo.NomeTabelaBanco)
                                {
                                    //Verifica se o objeto ainda não foi adicionado ao armazenamento de entidades para soma.                                              
                                    //A verificação é realizada em pares de identificadores de segmento, para possibilitar que o mesmo objeto possa estar em mais de uma soma.
                                    if (!listaLigacoesVerificadas.Any(ent => ent.idEntidadeA == Convert.ToInt64(row["entidadebid"]) && ent.idEntidadeB == Convert.ToInt64(row["entidadeaid"]) && ent.idLigacao == Convert.ToInt64(row["id"])))
                                    {
                                        //Faz o armazenamento da entidade. Ela só vai ser armazenada apenas 1 vez nesse array pois o mesmo já faz a verificação acima.
                                        listaLigacoesVerificadas.Add((Convert.ToInt64(row["entidadebid"]), Convert.ToInt64(row["entidadeaid"]), Convert.ToInt64(row["id"])));
                                        //Aqui será armazenado a linha que é utilizada para remover caso não atinja todos os requisitos.
                                        //Necessário o armazenamento de ambos os ids, pois uma ligação está no mesmo conjunto de uma ida e volta das mesmas entidades.
                                        listaLinhas.Add((Convert.ToInt64(row["entidadebid"]), Convert.ToInt64(row["entidadeaid"]), row));
                                    }
                                    else
                                    {
                                        //Preenche apenas os dados da linha para o array de linhas.
                                        listaLinhas.Add((Convert.ToInt64(row["entidadebid"]), Convert.ToInt64(row["entidadeaid"]), row));
                                    }
                                }
                            }
                        }
                        #endregion
                        //Percorre as ligações armazenadas agrupadas pelo par de entidades e compara a quantidade com o valor da condição.
                        foreach (var grupoentidadesLigadasPorTipo in listaLigacoesVerificadas.GroupBy(ent => new { ent.idEntidadeA, ent.idEntidadeB }))
                        {
                            // Each group is an ordered pair (searched entity, other end), and its
                            // count is the number of distinct links of the condition's table
                            // between them. Entities 10 and 42 joined by links 7 and 8 form group
                            // (10, 42) with count 2, so "> 1" keeps both rows and "= 1" removes
                            // both. When both ends are searched, a row feeds groups (10, 42) and
                            // (42, 10) separately.
                            bool remover = true;

                            // Operators are handled as in the entity case: Valor1 is converted to
                            // Int16, and an unlisted operator removes the pair's rows.
                            switch (condicaoDeSomatorio.Operador)
                            {
                                case "=":
                                    if (grupoentidadesLigadasPorTipo.Count() == Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                                case ">":
                                    if (grupoentidadesLigadasPorTipo.Count() > Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                                case ">=":
                                    if (grupoentidadesLigadasPorTipo.Count() >= Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                                case "<":
                                    if (grupoentidadesLigadasPorTipo.Count() < Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                                case "<=":
                                    if (grupoentidadesLigadasPorTipo.Count() <= Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                                case "<>":
                                    if (grupoentidadesLigadasPorTipo.Count() != Convert.ToInt16(condicaoDeSomatorio.Valor1))
                                        remover = false;
                                    break;
                            }

                            if (remover)
                            {
                                foreach (var linhaRemover in listaLinhas.Where(lin => lin.idEntidadeA == grupoentidadesLigadasPorTipo.Key.idEntidadeA && lin.idEntidadeB == grupoentidadesLigadasPorTipo.Key.idEntidadeB))
                                {
                                    dtOriginal.Rows.Remove(linhaRemover.linha);
                                }
                            }
                        }
                    }
                    #endregion
                }

                //Condição de Soma dos atributos dos objetos ligados.
                List<PesquisaVisualCondicao> condicoesDeSoma = grupoCondicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoSoma).ToList();

                // Sum conditions compare totals of a numeric attribute over linked objects. For
                // each group, a query asks the database whether the SUM of the chosen column
                // satisfies the HAVING clause.
                if (condicoesDeSoma.Any())
                {
                    var listaEntidadesLigadas = new List<(long idEntidade, string tabela, long idLigada)>();
                    var listaLigacoesLigadas = new List<(long idEntidadeA, long idEntidadeB, string tabela, long idLigacao)>();

                    // Each row is recorded from its searched end. The entity list keeps (searched
                    // id, other end's table, other end's id), and the link list keeps (searched
                    // id, other id, link table, link id). A row with both ends searched is
                    // recorded twice, once from each side.
                    foreach (System.Data.DataRow row in dtOriginal.Rows)
                    {
                        if (idsPesquisados.Contains(Convert.ToInt64(row["entidadeaid"])))
                        {
                            listaEntidadesLigadas.Add((Convert.ToInt64(row["entidadeaid"]), row["tabelaentidadeb"].ToString(), Convert.ToInt64(row["entidadebid"])));
                            listaLigacoesLigadas.Add((Convert.ToInt64(row["entidadeaid"]), Convert.ToInt64(row["entidadebid"]), row["nometabela"].ToString(), Convert.ToInt32(row["id"])));
                        }
                        if (idsPesquisados.Contains(Convert.ToInt64(row["entidadebid"])))
                        {
                            listaEntidadesLigadas.Add((Convert.ToInt64(row["entidadebid"]), row["tabelaentidadea"].ToString(), Convert.ToInt64(row["entidadeaid"])));
                            listaLigacoesLigadas.Add((Convert.ToInt64(row["entidadebid"]), Convert.ToInt64(row["entidadeaid"]), row["nometabela"].ToString(), Convert.ToInt32(row["id"])));
                        }
                    }

                    // Entity sums run one query per searched entity, over the ids of its
                    // neighbours in the target table.
                    if (condicoesDeSoma.First().Objeto is Entidade)
                    {
                        //Percorre as entidades armazenadas agrupadas por ID. Dessa forma é possivel realizar operações como: Todas as entidades da empresa
                        //ou todos os veículos do usuario x, etc.
                        foreach (var grupoentidadesLigadasPorTipo in listaEntidadesLigadas.GroupBy(ent => ent.idEntidade))
                        {
                            List<string> colunaComSoma = new List<string>();
                            string queryEntidades = "SELECT {0} FROM {1} WHERE id IN ({2}) HAVING ";
                            List<long> idUtilizadosDaTabela = new List<long>();
                            bool primeiro = true;

                            foreach (var condicaoDeSoma in condicoesDeSoma)
                            {
                                // The table comes from the group's first condition, while the
                                // attribute list below comes from the first sum condition; both
                                // refer to the same object when the group's conditions do.
                                tabela = string.Empty;

                                if (grupoCondicoes.First().Objeto is Entidade)
                                {
                                    tabela = ((Entidade)grupoCondicoes.First().Objeto).EntidadeModelo.NomeTabelaBanco;
                                }
                                else
                                {
                                    tabela = ((Ligacao)grupoCondicoes.First().Objeto).LigacaoModelo.NomeTabelaBanco;
                                }


                                // Holds the neighbour ids of this searched entity that are in the
                                // target table. The table is the same for every sum condition, so
                                // each pass gives the same list.
                                idUtilizadosDaTabela = grupoentidadesLigadasPorTipo.Where(lig => lig.tabela == tabela).Select(lig => lig.idLigada).ToList();

                                List<AtributoModelo> atributos;
                                if (condicoesDeSoma.First().Objeto is Entidade)
                                    atributos = ((Entidade)condicoesDeSoma.First().Objeto).EntidadeModelo.Atributos;
                                else
                                    atributos = ((Ligacao)condicoesDeSoma.First().Objeto).LigacaoModelo.Atributos;

                                //Pega o atributo para criar o campo de Selecao para a Consulta e evitar erros na hora de criar o Having.
                                string nomeColuna = atributos.FirstOrDefault(atr => atr.Nome == condicaoDeSoma.Atributo.Nome)?.Nome;

                                // Each column is selected once as SUM(col) col even when several
                                // conditions use it, so two conditions on valor still produce a
                                // single SUM(valor) valor.
                                if (!string.IsNullOrEmpty(nomeColuna))
                                {
                                    if (!colunaComSoma.Contains("SUM(" + nomeColuna + ") " + nomeColuna))
                                        colunaComSoma.Add("SUM(" + nomeColuna + ") " + nomeColuna);
                                }

                                // The first HAVING term has no connector. Later terms use AND when
                                // EOu is empty, "e" or "and", and OR for any other value; for the
                                // field conditions above, only "ou" or "or" gives OR.
                                if (primeiro)
                                {
                                    primeiro = false;
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(condicaoDeSoma.EOu))
                                        queryEntidades += " AND ";
                                    else
                                        queryEntidades += (condicaoDeSoma.EOu.ToLower() == "e" || condicaoDeSoma.EOu.ToLower() == "and") ? " AND " : " OR ";
                                }

                                queryEntidades += GetParenteses(condicaoDeSoma.AbreParenteses, '(');

                                // Operators other than the seven listed add no comparison, leaving
                                // only any parentheses the condition carries.
                                switch (EnumsTransform.GetEnumOperadorPesquisa(condicaoDeSoma.Operador))
                                {
                                    case OperadorPesquisa.DiferenteDe:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "<> " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                    case OperadorPesquisa.Entre:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "BETWEEN " + GetValorNumerico(condicaoDeSoma.Valor1) + " AND " + GetValorNumerico(condicaoDeSoma.Valor2);
                                        break;
                                    case OperadorPesquisa.IgualA:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "= " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                    case OperadorPesquisa.MaiorQue:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "> " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                    case OperadorPesquisa.MenorQue:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "< " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                    case OperadorPesquisa.MaiorOuIgualA:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + ">= " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                    case OperadorPesquisa.MenorOuIgualA:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "<= " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                }

                                queryEntidades += GetParenteses(condicaoDeSoma.FechaParenteses, ')');
                            }
                            // A searched entity with no neighbour in the table is skipped without
                            // a query, and its rows stay.
                            if (!idUtilizadosDaTabela.Any())
                                continue;
                            EntidadeDAL entidadeDAL = new EntidadeDAL(helper, usuario)
                            {
                                Conexoes = conexao
                            };

                            // For example, column valor, table conta, neighbours 5 and 6 and a
                            // condition "> 100" give SELECT SUM(valor) valor FROM conta WHERE id
                            // IN (5,6) HAVING SUM(valor) > 100.
                            queryEntidades = String.Format(queryEntidades, string.Join(",", colunaComSoma), tabela, string.Join(",", idUtilizadosDaTabela));

                            // An aggregate query without GROUP BY returns one row when HAVING
                            // holds and none otherwise, so an empty result means the sum failed.
                            // The rows joining this searched entity to those neighbours are then
                            // removed in either direction, as are link rows of this table whose id
                            // is in the list.
                            if (entidadeDAL.Buscar(queryEntidades).Rows.Count == 0)
                            {
                                for (int i = 0; i < dtOriginal.Rows.Count; i++)
                                {
                                    if (Convert.ToInt64(dtOriginal.Rows[i]["entidadebid"]) == grupoentidadesLigadasPorTipo.Key && dtOriginal.Rows[i]["tabelaentidadea"].ToString() == tabela && idUtilizadosDaTabela.Contains(Convert.ToInt64(dtOriginal.Rows[i]["entidadeaid"])))
                                    {
                                        dtOriginal.Rows.RemoveAt(i);
                                        i--;
                                        continue;
                                    }
                                    if (Convert.ToInt64(dtOriginal.Rows[i]["entidadeaid"]) == grupoentidadesLigadasPorTipo.Key && dtOriginal.Rows[i]["tabelaentidadeb"].ToString() == tabela && idUtilizadosDaTabela.Contains(Convert.ToInt64(dtOriginal.Rows[i]["entidadebid"])))
                                    {
                                        dtOriginal.Rows.RemoveAt(i);
                                        i--;
                                        continue;
                                    }
                                    if (dtOriginal.Rows[i]["nometabela"].ToString() == tabela && idUtilizadosDaTabela.Contains(Convert.ToInt32(dtOriginal.Rows[i]["id"])))
                                    {
                                        dtOriginal.Rows.RemoveAt(i);
                                        i--;
                                    }
                                }
                            }
                        }
                    }
                    // Link sums run one query per (searched, other) pair, over the link ids of the
                    // target table that join them; a failing pair loses its rows in both
                    // directions.
                    if (condicoesDeSoma.First().Objeto is Ligacao)
                    {
                        //Percorre as ligações armazenadas agrupadas pelo par de entidades.
                        foreach (var grupoentidadesLigadasPorTipo in listaLigacoesLigadas.GroupBy(ent => new { ent.idEntidadeA, ent.idEntidadeB }))
                        {
                            List<string> colunaComSoma = new List<string>();
                            string queryEntidades = "SELECT {0} FROM {1} WHERE id IN ({2}) HAVING ";
                            List<long> idUtilizadosDaTabela = new List<long>();
                            bool primeiro = true;

                            foreach (var condicaoDeSoma in condicoesDeSoma)
                            {
                                tabela = string.Empty;

                                if (grupoCondicoes.First().Objeto is Entidade)
                                {
                                    tabela = ((Entidade)grupoCondicoes.First().Objeto).EntidadeModelo.NomeTabelaBanco;
                                }
                                else
                                {
                                    tabela = ((Ligacao)grupoCondicoes.First().Objeto).LigacaoModelo.NomeTabelaBanco;
                                }


                                // Only links whose table equals the target table contribute ids,
                                // so a pair joined only by links of other tables skips the query
                                // at the check below.
                                idUtilizadosDaTabela = grupoentidadesLigadasPorTipo.Where(lig => lig.tabela == tabela).Select(lig => lig.idLigacao).ToList();

                                List<AtributoModelo> atributos;
                                if (condicoesDeSoma.First().Objeto is Entidade)
                                    atributos = ((Entidade)condicoesDeSoma.First().Objeto).EntidadeModelo.Atributos;
                                else
                                    atributos = ((Ligacao)condicoesDeSoma.First().Objeto).LigacaoModelo.Atributos;

                                //Pega o atributo para criar o campo de Selecao para a Consulta e evitar erros na hora de criar o Having.
                                string nomeColuna = atributos.FirstOrDefault(atr => atr.Nome == condicaoDeSoma.Atributo.Nome)?.Nome;

                                if (!string.IsNullOrEmpty(nomeColuna))
                                {
                                    if (!colunaComSoma.Contains("SUM(" + nomeColuna + ") " + nomeColuna))
                                        colunaComSoma.Add("SUM(" + nomeColuna + ") " + nomeColuna);
                                }

                                if (primeiro)
                                {
                                    primeiro = false;
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(condicaoDeSoma.EOu))
                                        queryEntidades += " AND ";
                                    else
                                        queryEntidades += (condicaoDeSoma.EOu.ToLower() == "e" || condicaoDeSoma.EOu.ToLower() == "and") ? " AND " : " OR ";
                                }

                                queryEntidades += GetParenteses(condicaoDeSoma.AbreParenteses, '(');

                                switch (EnumsTransform.GetEnumOperadorPesquisa(condicaoDeSoma.Operador))
                                {
                                    case OperadorPesquisa.DiferenteDe:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "<> " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                    case OperadorPesquisa.Entre:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "BETWEEN " + GetValorNumerico(condicaoDeSoma.Valor1) + " AND " + GetValorNumerico(condicaoDeSoma.Valor2);
                                        break;
                                    case OperadorPesquisa.IgualA:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "= " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                    case OperadorPesquisa.MaiorQue:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "> " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                    case OperadorPesquisa.MenorQue:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "< " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                    case OperadorPesquisa.MaiorOuIgualA:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + ">= " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                    case OperadorPesquisa.MenorOuIgualA:
                                        queryEntidades += " SUM(" + nomeColuna + ") " + "<= " + GetValorNumerico(condicaoDeSoma.Valor1);
                                        break;
                                }

                                queryEntidades += GetParenteses(condicaoDeSoma.FechaParenteses, ')');
                            }
                            if (!idUtilizadosDaTabela.Any())
                                continue;
                            EntidadeDAL entidadeDAL = new EntidadeDAL(helper, usuario)
                            {
                                Conexoes = conexao
                            };

                            queryEntidades = String.Format(queryEntidades, string.Join(",", colunaComSoma), tabela, string.Join(",", idUtilizadosDaTabela));

                            if (entidadeDAL.Buscar(queryEntidades).Rows.Count == 0)
                            {
                                for (int i = 0; i < dtOriginal.Rows.Count; i++)
                                {
                                    if (Convert.ToInt64(dtOriginal.Rows[i]["entidadeaid"]) == grupoentidadesLigadasPorTipo.Key.idEntidadeA && Convert.ToInt64(dtOriginal.Rows[i]["entidadebid"]) == grupoentidadesLigadasPorTipo.Key.idEntidadeB && dtOriginal.Rows[i]["nometabela"].ToString() == tabela)
                                    {
                                        dtOriginal.Rows.RemoveAt(i);
                                        i--;
                                        continue;
                                    }
                                    if (Convert.ToInt64(dtOriginal.Rows[i]["entidadebid"]) == grupoentidadesLigadasPorTipo.Key.idEntidadeA && Convert.ToInt64(dtOriginal.Rows[i]["entidadeaid"]) == grupoentidadesLigadasPorTipo.Key.idEntidadeB && dtOriginal.Rows[i]["nometabela"].ToString() == tabela)
                                    {
                                        dtOriginal.Rows.RemoveAt(i);
                                        i--;
                                        continue;
                                    }
                                    if (dtOriginal.Rows[i]["nometabela"].ToString() == tabela && idUtilizadosDaTabela.Contains(Convert.ToInt32(dtOriginal.Rows[i]["id"])))
                                    {
                                        dtOriginal.Rows.RemoveAt(i);
                                        i--;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Returns the same DataTable instance that was passed in, with the failing rows
            // removed.
            return dtOriginal;
        }

        /// <summary>
        /// Builds one SQL predicate of the form "alias".column operator 'value' for a field
        /// condition. The value is first normalised by attribute type, and then every single quote
        /// is doubled. On PostgreSQL the text-pattern operators use ILIKE and so ignore letter
        /// case; other databases use LIKE. For example, Contem on PostgreSQL with value O'Neil on
        /// column nome of alias abc gives "abc".nome ILIKE '%O''Neil%'.
        /// </summary>
        private static string GerarCondicaoParaObjetos(PesquisaVisualCondicao condicao, BancoDeDados tipoBanco)
        {
            string aliasNomeTabela = "";
            string nomeCampoCondicao = GetNomeCampoCondicao(condicao);

            string condicao1 = "";
            string condicao2 = "";

            AtributoModelo atributoModelo = null;
            if (condicao.Objeto is Entidade)
            {
                // For an entity, the alias is its Guid and the attribute is looked up only in the
                // model's own attributes.
                aliasNomeTabela = ((Entidade)condicao.Objeto).Guid;
                atributoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
            }
            else if (condicao.Objeto is Ligacao)
            {
                // For a link, the model's attributes are tried first and then the standard link
                // attributes. The alias is set only when one of them has the attribute; otherwise
                // it stays empty.
                atributoModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (atributoModelo != null)
                    aliasNomeTabela = ((Ligacao)condicao.Objeto).Guid + "lig";
                else
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(true, false).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (atributoModelo != null)
                        aliasNomeTabela = ((Ligacao)condicao.Objeto).Guid + "lig";
                }
            }

            // Without a matching attribute, both values stay empty strings.
            if (atributoModelo != null)
            {
                condicao1 = TransformarValorDeCondicao(atributoModelo, condicao.Valor1);
                condicao2 = TransformarValorDeCondicao(atributoModelo, condicao.Valor2);
            }

            // caminhoLista keeps the value from before quote doubling, because for EstaNaLista
            // Valor1 is the path of a file whose lines form the list.
            string caminhoLista = condicao1;
            condicao1 = condicao1?.Replace("'", "''");
            condicao2 = condicao2?.Replace("'", "''");

            string abreParenteses = GetParenteses(condicao.AbreParenteses, '(');
            string fechaParenteses = GetParenteses(condicao.FechaParenteses, ')');

            switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
            {
                case OperadorPesquisa.ComecaCom:
                    if (tipoBanco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " ILIKE '" + condicao1 + "%'" + fechaParenteses;
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " LIKE '" + condicao1 + "%'" + fechaParenteses;
                case OperadorPesquisa.Contem:
                    if (tipoBanco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " ILIKE '%" + condicao1 + "%'" + fechaParenteses;
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " LIKE '%" + condicao1 + "%'" + fechaParenteses;
                case OperadorPesquisa.DiferenteDe:
                    // On PostgreSQL, "different from" is NOT ILIKE without wildcards, which makes
                    // it a case-insensitive inequality; other databases use a plain <>.
                    if (tipoBanco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " NOT ILIKE '" + condicao1 + "'" + fechaParenteses;
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " <> '" + condicao1 + "'" + fechaParenteses;
                case OperadorPesquisa.Entre:
                    // Both bounds are quoted as text, and BETWEEN includes both ends.
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " BETWEEN '" + condicao1 + "' AND '" + condicao2 + "'" + fechaParenteses;
                case OperadorPesquisa.EstaNaLista:
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " IN (" + GerarCondicaoParaLista(caminhoLista) + ")" + fechaParenteses;
                case OperadorPesquisa.EstaVazio:
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " IS NULL";
                case OperadorPesquisa.IgualA:
                    //Adequa a busca existente dentro do PostgreSQL. Os campos de texto precisam ser considerados como um ILIKE; os de data (timestamp) não aceitam ILIKE.
                    if (tipoBanco == BancoDeDados.Postgre)
                    {
                        //Verifica caso o tipo for texto, utiliza o ILIKE, para ignorar os caracteres maiúsculos e minusculos.
                        if (atributoModelo.Tipo == TipoDeDado.Texto)
                        {
                            // atributoModelo must have been found above, because its Tipo is read
                            // here.
                            return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " ILIKE '" + condicao1 + "'" + fechaParenteses;
                        }
                        return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " = '" + condicao1 + "'" + fechaParenteses;
                    }
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " = '" + condicao1 + "'" + fechaParenteses;
                case OperadorPesquisa.MaiorQue:
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " > '" + condicao1 + "'" + fechaParenteses;
                case OperadorPesquisa.MenorQue:
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " < '" + condicao1 + "'" + fechaParenteses;
                case OperadorPesquisa.MaiorOuIgualA:
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " >= '" + condicao1 + "'" + fechaParenteses;
                case OperadorPesquisa.MenorOuIgualA:
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " <= '" + condicao1 + "'" + fechaParenteses;
                case OperadorPesquisa.NaoComecaCom:
                    if (tipoBanco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " NOT ILIKE '" + condicao1 + "%'" + fechaParenteses;
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " NOT LIKE '" + condicao1 + "%'" + fechaParenteses;
                case OperadorPesquisa.NaoContem:
                    if (tipoBanco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " NOT ILIKE '%" + condicao1 + "%'" + fechaParenteses;
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " NOT LIKE '%" + condicao1 + "%'" + fechaParenteses;
                case OperadorPesquisa.NaoEstaVazio:
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " IS NOT NULL";
                case OperadorPesquisa.NaoTerminaCom:
                    if (tipoBanco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " NOT ILIKE '%" + condicao1 + "'" + fechaParenteses;
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " NOT LIKE '%" + condicao1 + "'" + fechaParenteses;
                case OperadorPesquisa.TerminaCom:
                    if (tipoBanco == BancoDeDados.Postgre)
                        return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " ILIKE '%" + condicao1 + "'" + fechaParenteses;
                    return abreParenteses + "\"" + aliasNomeTabela + "\"" + "." + nomeCampoCondicao + " LIKE '%" + condicao1 + "'" + fechaParenteses;
                // An unknown operator yields an empty predicate; the caller has already appended
                // the connector for it.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Keeps only the occurrences of the requested character, so the field may carry other
        /// text: "((" with '(' gives "((", "a)b)" with ')' gives "))", and null gives an empty
        /// string.
        /// </summary>
        private static string GetParenteses(string valor, char parentese)
        {
            return valor == null ? "" : new string(valor.Where(c => c == parentese).ToArray());
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Float and prints back the same way,
        /// so a sum value always reaches the SQL with a dot as the decimal separator. "1.5" stays
        /// "1.5" and "1e3" becomes "1000". Thousands separators are not allowed, so "1,5" throws
        /// FormatException.
        /// </summary>
        private static string GetValorNumerico(string valor)
        {
            return decimal.Parse(valor, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Busca o Nome do Campo baseado no nome do atributo da condição
        /// (No caso de Atributos.Nome=#COL(campo), Atributo.IdBanco=campo)
        /// </summary>
        /// <param name="condicao"></param>
        /// <returns></returns>
        private static string GetNomeCampoCondicao(PesquisaVisualCondicao condicao)
        {
            // Looks up the condition's attribute by name, first in the object's own attributes and
            // then in the standard attributes for its kind. The match is on Nome and Nome is
            // returned, so the result is the condition's attribute name when found and an empty
            // string otherwise.
            string campo = "";
            AtributoModelo attrModelo = null;
            if (condicao.Objeto is Entidade)
            {
                attrModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (attrModelo != null)
                    campo = attrModelo.Nome;
                else
                {
                    attrModelo = AtributoHelper.GetAtributosPadraoEntidade(true, false).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (attrModelo != null)
                        campo = attrModelo.Nome;
                }
            }
            else if (condicao.Objeto is Ligacao)
            {

                attrModelo = ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                if (attrModelo != null)
                    campo = attrModelo.Nome;
                else
                {
                    attrModelo = AtributoHelper.GetAtributosPadraoLigacao(true, false).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome);
                    if (attrModelo != null)
                        campo = attrModelo.Nome;
                }
            }
            return campo;
        }

        /// <summary>
        /// Number types pass through unchanged. Yes/no values are matched without regard to case
        /// against Portuguese and English words, 1/0 and single letters: "sim" and "t" become
        /// "True", "não" and "0" become "False", and anything else passes through unchanged. Every
        /// other type also passes through unchanged.
        /// </summary>
        private static string TransformarValorDeCondicao(AtributoModelo atributoModelo, string condicaoValor)
        {
            switch (atributoModelo.Tipo)
            {
                case TipoDeDado.NumeroInteiro:
                case TipoDeDado.NumeroDecimal:
                case TipoDeDado.Valor:
                    return condicaoValor;
                case TipoDeDado.SimNao:
                    switch (condicaoValor.ToUpper())
                    {
                        case "SIM":
                        case "YES":
                        case "TRUE":
                        case "VERDADEIRO":
                        case "1":
                        case "T":
                        case "V":
                            return "True";
                        case "NÃO":
                        case "NAO":
                        case "NO":
                        case "FALSE":
                        case "FALSO":
                        case "0":
                        case "F":
                            return "False";
                        default:
                            return condicaoValor;
                    }
                default:
                    return condicaoValor;
            }
        }

        /// <summary>
        /// Reads the file as ISO-8859-1 and turns each line into a quoted SQL literal with single
        /// quotes doubled, separated by ", "; lines a and b'c give 'a', 'b''c'. An empty file gives
        /// an empty string. The using block closes the stream when reading ends.
        /// </summary>
        private static string GerarCondicaoParaLista(string caminhoArquivo)
        {
            string resultado = "";

            using (var reader = new System.IO.StreamReader(new System.IO.FileStream(caminhoArquivo, System.IO.FileMode.Open, System.IO.FileAccess.Read), System.Text.Encoding.GetEncoding("ISO-8859-1")))
            {
                string line;
                int i = 0;
                while ((line = reader.ReadLine()) != null)
                {
                    if (i > 0)
                    {
                        resultado += ", ";
                    }
                    resultado += "'" + line.Replace("'", "''") + "'";
                    i++;
                }
            }
            return resultado;
        }
        #endregion

        /// <summary>
        /// Hands each entry's three tuple parts to the DAL, making one call per entry on a single
        /// shared DAL.
        /// </summary>
        public static void MigrarArquivoParaEntidade(Dictionary<int, (int, string, Arquivo)> listaArquivos, Modelo modelo, Usuario usuarioLogado, ConexaoCaseboard conexao)
        {
            try
            {
                EntidadeDAL entidadeDAL = new EntidadeDAL(conexao, usuarioLogado);

                foreach (var item in listaArquivos)
                {
                    entidadeDAL.AlterarArquivoDaEntidade(item.Value.Item1, item.Value.Item2, item.Value.Item3, modelo);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds an AND clause that limits the aliased object to members of the set whose id is
        /// IdCondicao. It does so through a subquery joining the set table, its entity or link
        /// membership table, and the base entity or link table filtered by NomeTabela. schema is
        /// placed directly before each table name, so it must already include any separator it
        /// needs.
        /// </summary>
        private static string GerarCondicaoDeConjuntoParaObjetos(PesquisaVisualCondicao condicaoDeConjunto, string schema)
        {
            // Starts with AND because it is appended either after the field predicates or directly
            // after the id filter.
            string condicao = "AND ";
            if (condicaoDeConjunto.Objeto is Entidade)
            {
                string aliasTabela = ((Entidade)condicaoDeConjunto.Objeto).Guid;
                condicao += "\"" + aliasTabela + "\"" + ".ID IN (";
                condicao += "SELECT DISTINCT \"objeto\".ID ";
                condicao += "FROM " + schema + "cbConjunto \"conjunto\" ";
                condicao += "INNER JOIN " + schema + "cbconjunto_entidade \"objConjunto\" ON \"conjunto\".ID = \"objConjunto\".ConjuntoID ";
                condicao += "INNER JOIN " + schema + "cbEntidades \"objeto\" ON \"objeto\".ID = \"objConjunto\".EntidadeID ";
                condicao += "WHERE \"objeto\".NomeTabela = '" + ((Entidade)condicaoDeConjunto.Objeto).EntidadeModelo.NomeTabelaBanco + "' ";
                condicao += "AND \"conjunto\".id = " + condicaoDeConjunto.IdCondicao + ") ";
            }
            else if (condicaoDeConjunto.Objeto is Ligacao)
            {
                string aliasTabela = ((Ligacao)condicaoDeConjunto.Objeto).Guid;
                condicao += "\"" + aliasTabela + "lig\"" + ".ID IN (";
                condicao += "SELECT DISTINCT \"objeto\".ID ";
                condicao += "FROM " + schema + "cbConjunto \"conjunto\" ";
                condicao += "INNER JOIN " + schema + "cbconjunto_ligacao \"objConjunto\" ON \"conjunto\".ID = \"objConjunto\".ConjuntoID ";
                condicao += "INNER JOIN " + schema + "cbLigacoes \"objeto\" ON \"objeto\".ID = \"objConjunto\".LigacaoID ";
                condicao += "WHERE \"objeto\".NomeTabela = '" + ((Ligacao)condicaoDeConjunto.Objeto).LigacaoModelo.NomeTabelaBanco + "' ";
                condicao += "AND \"conjunto\".id = " + condicaoDeConjunto.IdCondicao + ") ";
            }
            return condicao;
        }

        /// <summary>
        /// Passes the ids to the DAL as one comma-separated string, so [4, 9] becomes "4,9".
        /// </summary>
        public static List<Entidade> RecuperaEntidadesPelosIDs(EntidadeModelo entidadeModelo, List<long> idObjetos, ConexaoCaseboard conexao, Usuario usuario)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);

                return EntidadeDAL.RecuperarEntidadesPelosIDs(entidadeModelo, string.Join(",", idObjetos), usuario);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw ;
            }
        }

        /// <summary>
        /// Returns the DAL's Task without awaiting it. The try sees only exceptions thrown while
        /// the task is being created; failures inside the task reach whoever awaits it.
        /// </summary>
        public static Task<List<Entidade>> RecuperaEntidadesPelosIDs(Modelo modelo, List<long> idObjetos, ConexaoCaseboard conexao, Usuario usuario)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);

                return EntidadeDAL.RecuperarEntidadesPelosIDs(modelo, string.Join(",", idObjetos), usuario);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public static List<Entidade> RecuperarEntidadesPelosIDs(List<int> idsEntidades, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);

                var entidadesRetorno = EntidadeDAL.RecuperarEntidadesPelosIDs(string.Join(",", idsEntidades), modelo, usuario);
                // Closes the DAL's connection once the entities are read, before they are
                // returned.
                EntidadeDAL.FecharConexao();

                return entidadesRetorno;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Same as RecuperarEntidadesPelosIDs, but returns the DAL's dictionary keyed by int.
        /// </summary>
        public static Dictionary<int,Entidade> RecuperarEntidadesPelosIDsDicionario(List<int> idsEntidades, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                EntidadeDAL EntidadeDAL;
                EntidadeDAL = new EntidadeDAL(conexao, usuario);

                var entidadesRetorno= EntidadeDAL.RecuperarEntidadesPelosIDsDicionario(string.Join(",", idsEntidades), modelo, usuario);
                EntidadeDAL.FecharConexao();

                return entidadesRetorno;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Uses the instance's EntidadeDAL, so the connection and user given to the constructor
        /// apply.
        /// </summary>
        public Entidade RecriaObjeto(long idObjeto, string nomeTabela, Usuario usuario)
        {
            return EntidadeDAL.GetEntidade(idObjeto, nomeTabela, usuario);
        }

        /// <summary>
        /// Concatenates the entities of every model in the list; each model gets its own DAL
        /// through GetPeloNomeDaTabela.
        /// </summary>
        public static List<Entidade> GetEntidadePeloNomeDaTabela(List<EntidadeModelo> entidadesModelo, ConexaoCaseboard conexao, Usuario usuarioLogado)
        {
            List<Entidade> entidadesRetorno = new List<Entidade>();

            foreach (var Entidade in entidadesModelo)
            {
                entidadesRetorno.AddRange(GetPeloNomeDaTabela(Entidade, conexao, usuarioLogado));
            }

            return entidadesRetorno;
        }

        public static List<Entidade> GetPeloNomeDaTabela(EntidadeModelo entidadeModelo, ConexaoCaseboard conexao, Usuario usuarioLogado)
        {
            EntidadeDAL EntidadeDAL = new EntidadeDAL(conexao, usuarioLogado);
            return EntidadeDAL.RecuperarEntidadesPeloNomeDaTabela(entidadeModelo, usuarioLogado);
        }

        /// <summary>
        /// One DAL serves every model. The two points bound the area searched, and results are
        /// appended in model order.
        /// </summary>
        public static List<Entidade> RecuperarEntidadesPeloNomeDaTabelaELatitudeELongitude(List<EntidadeModelo> entidadesModelo, ConexaoCaseboard conexao, Usuario usuarioLogado, Point topLeft, Point bottomRight)
        {
            try
            {
                List<Entidade> entidadesRetorno = new List<Entidade>();

                EntidadeDAL EntidadeDAL = new EntidadeDAL(conexao, usuarioLogado);
                foreach (EntidadeModelo em in entidadesModelo)
                {
                    entidadesRetorno.AddRange(EntidadeDAL.RecuperarEntidadesPeloNomeDaTabelaELatitudeELongitude(em, usuarioLogado, topLeft, bottomRight));
                }

                return entidadesRetorno;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Finds entities linked to at least two of the selected ones, or to all of them when
        /// completo is true, and returns them with the links that touch them. The linked rows are
        /// read once, and repeated neighbours and links are reused from the lists being built
        /// instead of being loaded again.
        /// </summary>
        public static (List<Entidade>, List<Ligacao>) VizinhosEmComum(List<Entidade> entidadesSelecionadas, Modelo modelo, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao, bool completo = false)
        {
            List<Ligacao> ligacoes = new List<Ligacao>();
            List<Entidade> novasEntidades = new List<Entidade>();

            string listaEnt = string.Join(",", entidadesSelecionadas.Select(x => x.IdBanco));

            EntidadeDAL EntidadeDAL;
            EntidadeDAL = new EntidadeDAL(conexao, usuario);

            DataTable tabelaresultado = EntidadeDAL.BuscarEntidadesLigadas(listaEnt, usuario, ferramenta, ipMaquina);

            foreach (DataRow row in tabelaresultado.Rows)
            {
                Entidade entidadeSelecionada = null;
                Entidade entidadeVizinha = null;
                Ligacao ligacao = null;

                // The side that is not among the selected ids is the neighbour. The neighbour and
                // the link are first looked up in what has been collected so far and are loaded
                // from the database only when absent.
                if (!listaEnt.Split(',').Contains(row["entidadeaid"].ToString()))
                {
                    entidadeVizinha = novasEntidades.FirstOrDefault(ent => ent.IdBanco == Convert.ToInt32(row["entidadeaid"]));
                    if (entidadeVizinha == null)
                            entidadeVizinha = RecuperarEntidadePeloID(modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == row["tabelaentidadea"].ToString()), Convert.ToInt32(row["entidadeaid"]), usuario, conexao);

                    entidadeSelecionada = entidadesSelecionadas.FirstOrDefault(x => x.IdBanco == Convert.ToInt32(row["entidadebid"]));
                    ligacao = ligacoes.FirstOrDefault(lig => lig.IdBanco == Convert.ToInt32(row["id"]));
                    if (ligacao == null)
                        ligacao = LigacaoBO.RecuperaLigacaoPeloID(modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == row["nometabela"].ToString()), Convert.ToInt32(row["id"]), entidadeVizinha, entidadeSelecionada, usuario, conexao);
                }
                if (!listaEnt.Split(',').Contains(row["entidadebid"].ToString()))
                {
                    entidadeVizinha = novasEntidades.FirstOrDefault(ent => ent.IdBanco == Convert.ToInt32(row["entidadebid"]));
                    if (entidadeVizinha == null)
                        entidadeVizinha = RecuperarEntidadePeloID(modelo.Entidades.FirstOrDefault(x => x.NomeTabelaBanco == row["tabelaentidadeb"].ToString()), Convert.ToInt32(row["entidadebid"]), usuario, conexao);

                    entidadeSelecionada = entidadesSelecionadas.FirstOrDefault(x => x.IdBanco == Convert.ToInt32(row["entidadeaid"]));
                    ligacao = ligacoes.FirstOrDefault(lig => lig.IdBanco == Convert.ToInt32(row["id"]));
                    if (ligacao == null)
                        ligacao = LigacaoBO.RecuperaLigacaoPeloID(modelo.Ligacoes.FirstOrDefault(x => x.NomeTabelaBanco == row["nometabela"].ToString()), Convert.ToInt32(row["id"]), entidadeSelecionada, entidadeVizinha, usuario, conexao);

                }

                // Both the neighbour and the link must have been obtained for either to be kept,
                // and duplicates are filtered by IdBanco.
                if (entidadeVizinha != null && ligacao != null)
                {
                    if (!novasEntidades.Any(ent => ent.IdBanco == entidadeVizinha.IdBanco))
                        novasEntidades.Add(entidadeVizinha);
                    
                    if (!ligacoes.Any(lig => lig.IdBanco == ligacao.IdBanco))
                        ligacoes.Add(ligacao);
                }
            }

            List<int> idsEntidadesVizinhas = new List<int>();

            // For each neighbour, counts the distinct ids at the other end of its collected links.
            for (int i = 0; i < novasEntidades.Count; i++)
            {
                List<int> vizinhosDaEntidade = new List<int>();

                foreach (var id in ligacoes.Where(lig => lig.EntidadeA.IdBanco == novasEntidades[i].IdBanco)
                    .Select(ent => ent.EntidadeB.IdBanco))
                {
                    if (!vizinhosDaEntidade.Contains(id))
                        vizinhosDaEntidade.Add(id);
                }

                foreach (var id in ligacoes.Where(lig => lig.EntidadeB.IdBanco == novasEntidades[i].IdBanco)
                    .Select(ent => ent.EntidadeA.IdBanco))
                {
                    if (!vizinhosDaEntidade.Contains(id))
                        vizinhosDaEntidade.Add(id);
                }

                if (!completo)
                {
                    // With selected entities 1, 2 and 3, a neighbour 9 linked to 1 and 2 has two
                    // distinct neighbours. It is kept when completo is false and dropped when
                    // completo is true, because that case needs a count equal to the number of
                    // selected entities, here 3.
                    if (vizinhosDaEntidade.Count >= 2&& !idsEntidadesVizinhas.Contains(novasEntidades[i].IdBanco))
                        idsEntidadesVizinhas.Add(novasEntidades[i].IdBanco);
                }
                else if (vizinhosDaEntidade.Count == entidadesSelecionadas.Count && !idsEntidadesVizinhas.Contains(novasEntidades[i].IdBanco))
                    idsEntidadesVizinhas.Add(novasEntidades[i].IdBanco);
            }

            // Links are kept when either end is a kept neighbour; if no neighbour qualifies, both
            // lists are returned empty.
            if (idsEntidadesVizinhas.Any())
            {
                novasEntidades = novasEntidades.Where(ent => idsEntidadesVizinhas.Contains(ent.IdBanco)).ToList();
                ligacoes = ligacoes.Where(lig => idsEntidadesVizinhas.Contains(lig.EntidadeA.IdBanco) || idsEntidadesVizinhas.Contains(lig.EntidadeB.IdBanco)).ToList();
            }
            else
            {
                novasEntidades = new List<Entidade>();
                ligacoes = new List<Ligacao>();
            }
            return (novasEntidades, ligacoes);

        }

        public static bool UsuarioPodeMesclarEntidade(Entidade entidadeA, Entidade entidadeB, ConexaoCaseboard conexao, Usuario usuario)
        {
            EntidadeDAL EntidadeDAL;
            EntidadeDAL = new EntidadeDAL(conexao, usuario);
            // The DAL gives the permission answer for this user and pair of entities.
            return EntidadeDAL.UsuarioPodeMesclarEntidade(entidadeA, entidadeB, usuario);
        }

        public static void MesclarEntidades(Entidade entidadeA, Entidade entidadeB, ConexaoCaseboard conexao, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            // Permission is checked first; without it, a localized message is thrown and nothing
            // is merged.
            if (!UsuarioPodeMesclarEntidade(entidadeA, entidadeB, conexao, usuario))
                throw new Exception(Lang.Message("O_usuario_atual_nao_tem_permissao_para_mesclar_esta_entidade"));

            EntidadeDAL EntidadeDAL;
            EntidadeDAL = new EntidadeDAL(conexao, usuario);
            EntidadeDAL.MesclarEntidades(entidadeA, entidadeB, ferramenta, ipMaquina, usuario);
        }

        public static List<Entidade> GetEntidadesAsync(EntidadeModelo entidadeModelo, CancellationToken token, Dictionary<TipoConexao, DBHelper> dBHelpers, Usuario usuario)
        {
            // Sets the token on the caller's Analise helper and also passes it to the DAL call,
            // then returns the list itself rather than a Task.
            dBHelpers[TipoConexao.Analise].SetCancellationToken(token);
            EntidadeDAL EntidadeDAL;
            EntidadeDAL = new EntidadeDAL(dBHelpers[TipoConexao.Analise], usuario);
            return EntidadeDAL.RecuperarEntidadesPeloNomeDaTabelaAsync(entidadeModelo, usuario, token);
        }
        #endregion
    }
}
