/*
 * Loads, creates, updates and deletes Ligacao records on top of LigacaoDAL, turning DAL rows into
 * Ligacao objects and ordering writes across the related stores. Most reads fetch a row, match its
 * tabelaentidadea and tabelaentidadeb columns to EntidadeModelo entries of the Modelo by
 * NomeTabelaBanco, load both end entities through EntidadeBO unless the caller passes them in, and
 * build the object with LigacaoHelper.CriarLigacao. Inserts go to the main table, then FotoFaceBO,
 * DigitalBO and the specific tables. Updates first rewrite new face photos, then add a history
 * record on the Historico connection, then update the row. AlteraComAcoesParaRegistrosDuplicados
 * merges, updates or replaces a destination's JSON attributes from an origin and then calls
 * Alterar.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Xml.Serialization;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Stateless entry point with no fields; every method works only with its arguments and opens
    /// its own LigacaoDAL. Overloads that take a ConexaoCaseboard either give it straight to
    /// LigacaoDAL or build DBHelper instances from its ConexaoServidorAnalise and
    /// ConexaoServidorHistorico strings.
    /// </summary>
    public static class LigacaoBO
    {
        #region RecuperaPelosDiscriminadores
        /// <summary>
        /// Looks up a stored Ligacao that matches the discriminator values of the one passed in,
        /// and returns null when the DAL returns no table. The result keeps the input's
        /// LigacaoModelo, but both end entities are reloaded from the ids in the row.
        /// </summary>
        public static Ligacao RecuperaPelosDiscriminadores(Ligacao ligacao, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
            {
                System.Data.DataTable dtLigacoes = LigacaoDAL.RecuperaPelosDiscriminadores(ligacao);

                if (dtLigacoes != null)
                {
                    // Only the first row is used, even if several records share the same
                    // discriminators.
                    System.Data.DataRow drLigacoes = dtLigacoes.Rows[0];

                    // Resolves the entity model from the table name stored in the row. With no
                    // match, FirstOrDefault yields null and that null is passed on to EntidadeBO.
                    EntidadeModelo entidadeModeloDeA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadea"].ToString());

                    EntidadeModelo entidadeModeloDeB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadeb"].ToString());

                    // Convert.ToInt32 throws if the id column holds DBNull or a value that does
                    // not parse.
                    Entidade entidadeA = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeA, Convert.ToInt32(drLigacoes["entidadeaid"]), usuario, conexao);
                    Entidade entidadeB = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeB, Convert.ToInt32(drLigacoes["entidadebid"]), usuario, conexao);

                    return LigacaoHelper.CriarLigacao(ligacao.LigacaoModelo, entidadeA, entidadeB, usuario.UsuarioID, drLigacoes);
                }

                return null;
            }
        }

        /// <summary>
        /// Same lookup on a caller-supplied DBHelper, so it runs on the caller's connection. It
        /// also skips the database for an end entity that already has a nonzero IdBanco.
        /// </summary>
        public static Ligacao RecuperaPelosDiscriminadores(Ligacao ligacao, Modelo modelo, Usuario usuario, DBHelper helper)
        {
            LigacaoDAL LigacaoDAL = new LigacaoDAL(helper, usuario);
            System.Data.DataTable dtLigacoes = LigacaoDAL.RecuperaPelosDiscriminadores(ligacao);

            if (dtLigacoes != null)
            {
                System.Data.DataRow drLigacoes = dtLigacoes.Rows[0];

                Entidade entidadeA;
                // IdBanco 0 marks an entity not yet loaded, so it is fetched by the id in the row.
                // Any other value means the caller's entity object is reused as it is and its
                // fields are not refreshed.
                if (ligacao.EntidadeA.IdBanco == 0)
                {
                    EntidadeModelo entidadeModeloDeA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadea"].ToString());
                    entidadeA = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeA, Convert.ToInt32(drLigacoes["entidadeaid"]), usuario, helper);
                }
                else
                    entidadeA = ligacao.EntidadeA;

                Entidade entidadeB;
                if (ligacao.EntidadeB.IdBanco == 0)
                {
                    EntidadeModelo entidadeModeloDeB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadeb"].ToString());
                    entidadeB = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeB, Convert.ToInt32(drLigacoes["entidadebid"]), usuario, helper);
                }
                else
                    entidadeB = ligacao.EntidadeB;

                return LigacaoHelper.CriarLigacao(ligacao.LigacaoModelo, entidadeA, entidadeB, usuario.UsuarioID, drLigacoes);
            }

            return null;
        }
        #endregion
        #region
        /// <summary>
        /// Returns every Ligacao whose attributes match the given one, built from the first table
        /// of the DataSet. When the DAL returns null, the result is an empty list, never null.
        /// </summary>
        public static List<Ligacao> RecuperaPelosAtributos(Ligacao ligacao, Modelo modelo, Usuario usuario, List<Grupo> grupos, ConexaoCaseboard conexao, Ferramenta ferramenta, string ipMaquina)
        {
            using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
            {
                List<Ligacao> ligacoes = new List<Ligacao>() { };
                System.Data.DataSet dtLigacoes = LigacaoDAL.RecuperaPelosAtributos(ligacao, usuario, ferramenta, ipMaquina);

                if (dtLigacoes != null)
                {
                    foreach (System.Data.DataRow drLigacoes in dtLigacoes.Tables[0].Rows)
                    {
                        // Any row whose model lookup, id conversion, entity load or construction
                        // throws is skipped without notice. The list can therefore hold fewer
                        // items than the query returned; for example, three rows with one bad id
                        // give two Ligacao objects.
                        try
                        {
                            EntidadeModelo entidadeModeloDeA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadea"].ToString());

                            EntidadeModelo entidadeModeloDeB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadeb"].ToString());

                            Entidade entidadeA = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeA, Convert.ToInt32(drLigacoes["entidadeaid"]), usuario, conexao);
                            Entidade entidadeB = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeB, Convert.ToInt32(drLigacoes["entidadebid"]), usuario, conexao);

                            ligacoes.Add(LigacaoHelper.CriarLigacao(ligacao.LigacaoModelo, entidadeA, entidadeB, usuario.UsuarioID, drLigacoes));
                        }
                        catch
                        {
                        }
                    }
                }
                return ligacoes;
            }
        }
        #endregion
        #region Inserir

        /// <summary>
        /// Writes a new Ligacao through one DBHelper in a fixed order: the main ligacoes table,
        /// then face photos, then digitals, then the model-specific tables. Later steps run only if
        /// earlier ones succeed.
        /// </summary>
        public static void Inserir(Ligacao ligacao, Usuario usuario, Ferramenta ferramenta, string ipMaquina, DBHelper Helper)
        {
            try
            {
                // This step comes first because the later inserts receive the same Ligacao object
                // and run after it.
                InserirNaCBLigacoes(ligacao, usuario, Helper);

                FotoFaceBO.Inserir(ligacao, usuario, Helper);

                DigitalBO.Inserir(ligacao, usuario, Helper);

                InserirLigacaoNasTabelasEspecificas(ligacao, usuario, ferramenta, ipMaquina, Helper);
            }
            catch (Exception ex)
            {
                // On any failure, IdBanco is set back to 0 before the exception is rethrown, so
                // the caller's object carries no database id from the failed attempt. Rows written
                // by earlier steps are not removed here.
                ligacao.IdBanco = 0;
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// A thin wrapper that creates a LigacaoDAL on the given helper and inserts the main
        /// record.
        /// </summary>
        private static void InserirNaCBLigacoes(Ligacao ligacao, Usuario usuario, DBHelper dbHelper)
        {
            LigacaoDAL LigacaoDAL = new LigacaoDAL(dbHelper, usuario);
            LigacaoDAL.InserirNaCBLigacoes(ligacao, usuario);
        }

        /// <summary>
        /// Inserts into the tables that belong to the Ligacao's own model, passing the tool and
        /// machine IP through to the DAL. The DAL is disposed once the call returns.
        /// </summary>
        private static void InserirLigacaoNasTabelasEspecificas(Ligacao ligacao, Usuario usuario, Ferramenta ferramenta, string ipMaquina, DBHelper dbHelper)
        {
            try
            {
                using (LigacaoDAL LigacaoDAL = new LigacaoDAL(dbHelper, usuario))
                {
                    LigacaoDAL.InserirLigacaoNasTabelasEspecificas(ligacao, ferramenta, ipMaquina, usuario);
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown as a plain Exception that keeps only the message text.
                throw new Exception(ex.Message);
            }
        }

        #endregion
        #region Alterar
        /// <summary>
        /// Builds the two connections Alterar needs, Analise for data and Historico for the history
        /// record, from the ConexaoCaseboard. It then hands off to the dictionary overload with the
        /// same fecharConexao flag.
        /// </summary>
        public static void Alterar(Ligacao ligacao,Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao, bool fecharConexao = false)
        {
            Dictionary<TipoConexao, DBHelper> conexoes = new Dictionary<TipoConexao, DBHelper>()
            {
                {TipoConexao.Analise, new DBHelper(conexao.ConexaoServidorAnalise) },
                {TipoConexao.Historico, new DBHelper(conexao.ConexaoServidorHistorico) }
            };
            Alterar(ligacao, usuario, ferramenta, ipMaquina, conexoes, fecharConexao);
        }
        /// <summary>
        /// Saves changes to an existing Ligacao. The work runs in three ordered steps: store any
        /// newly supplied face photos and write them back into the JSON attributes, insert a
        /// history record, then update the row. The helpers dictionary must hold both the Analise
        /// key and the Historico key, or a KeyNotFoundException is thrown.
        /// </summary>
        public static void Alterar(Ligacao ligacao, Usuario usuario, Ferramenta ferramenta, string ipMaquina, Dictionary<TipoConexao, DBHelper> helpers, bool fecharConexao = false)
        {
            try
            {
                LigacaoDAL LigacaoDAL = new LigacaoDAL(helpers, usuario);
                // Counts faces stored in this call, so the JSON is written back to the Ligacao
                // only when something changed.
                int qtdNovasFotosFaces = 0;
                JObject jSourceAtributos = ligacao.GetJAtributos();
                // Only attributes of type FotoIdentificacao are checked; other attribute types
                // pass straight to the final update.
                List<AtributoModelo> fotosFacesLigacao = ligacao.LigacaoModelo.Atributos.Where(X => X.Tipo == TipoDeDado.FotoIdentificacao).ToList();
                foreach (AtributoModelo atributo in fotosFacesLigacao)
                {
                    if (atributo != null)
                    {
                        AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros() 
                        { 
                            AtributoModelo = atributo,
                        };
                        // The as cast gives null when the stored value is not a FotoFace, and that
                        // attribute is then skipped.
                        FotoFace valorAtributo = AtributoHelper.GetValorAtributo(jSourceAtributos, getParametros) as FotoFace;
                        if (valorAtributo != null)
                        {
                            // Tags the face with its attribute name and owner id before it is
                            // stored, because Excluir and Inserir identify the face by the pair of
                            // ligacao id and attribute name.
                            valorAtributo.NomeAtributo = atributo.Nome;
                            valorAtributo.ObjetoID = ligacao.IdBanco;
                            // An ID of 0 means the face has not been stored yet. Faces that
                            // already have an ID are left alone, so unchanged photos cause no
                            // delete and insert.
                            if (valorAtributo.ID == 0)
                            {
                                qtdNovasFotosFaces++;
                                //excluo a face atual para que seja removida da tabela xml correspondente
                                //1 - Excluo da base a face atual
                                FotoFaceBO.Excluir(ligacao.IdBanco, atributo.Nome, usuario, helpers[TipoConexao.Analise]);
                                //2 - Insiro a nova face na base para que seja inserida na tabela xml correspondente
                                FotoFaceBO.Inserir(valorAtributo, usuario, helpers[TipoConexao.Analise]);
                                //3 - Atribuo a nova face ao atributo de fotoface
                                AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros()
                                {
                                    AtributoModelo = atributo,
                                    ValorAtributo = valorAtributo.ToJObject(true).ToString()
                                };
                                // Writes the face, serialized after the insert, back into the JSON
                                // so that the saved attributes hold the stored face instead of the
                                // pending one.
                                AtributoHelper.SetValorAtributo(jSourceAtributos, setParametros);
                            }
                        }                        
                    }
                }
                // SetJAtributos runs only after the loop, so several new faces are applied
                // together in one write.
                if (qtdNovasFotosFaces > 0)
                    ligacao.SetJAtributos(jSourceAtributos, true);

                // The history record goes through the Historico connection and is inserted before
                // the update. If it throws, the row update is not attempted.
                HistoricoDAL historicoDAL = new HistoricoDAL(helpers[TipoConexao.Historico]);
                historicoDAL.InserirRegistroHistoricoLigacao(ligacao);

                // The final update receives the Ligacao with any rewritten face attributes.
                LigacaoDAL.Alterar(ligacao, usuario, ferramenta, ipMaquina, fecharConexao);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Builds the Analise and Historico DBHelper instances from the ConexaoCaseboard and
        /// forwards to the dictionary overload.
        /// </summary>
        public static bool AlteraComAcoesParaRegistrosDuplicados(OpcoesCheckin opcoesCheckin, Ligacao ligacaoOrigem, Ligacao ligacaoDestino, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao, bool fecharConexao = false)
        {
            Dictionary<TipoConexao, DBHelper> conexoes = new Dictionary<TipoConexao, DBHelper>()
            {
                {TipoConexao.Analise, new DBHelper(conexao.ConexaoServidorAnalise) },
                {TipoConexao.Historico, new DBHelper(conexao.ConexaoServidorHistorico) }
            };
            return AlteraComAcoesParaRegistrosDuplicados(opcoesCheckin, ligacaoOrigem, ligacaoDestino, usuario, ferramenta, ipMaquina, conexoes, fecharConexao);
        }

        /// <summary>
        /// Applies an origin Ligacao to a destination that duplicates it, following the check-in
        /// option, and returns whether a save happened. Mesclar fills only the gaps in the
        /// destination, Atualizar overwrites it with the origin's non-empty values, and any other
        /// option replaces its attributes completely. Each path that saves stamps the user and
        /// time, recomputes the discriminator hash and then calls Alterar.
        /// </summary>
        public static bool AlteraComAcoesParaRegistrosDuplicados(OpcoesCheckin opcoesCheckin, Ligacao ligacaoOrigem, Ligacao ligacaoDestino, Usuario usuario, Ferramenta ferramenta, string ipMaquina, Dictionary<TipoConexao, DBHelper> helpers, bool fecharConexao = false)
        {
            try
            {
                JObject jObjectOrigem = ligacaoOrigem.GetJAtributos();
                JObject jObjectDestino = ligacaoDestino.GetJAtributos();
                // Both JSON objects are split into the AtributosEspecificos section, keyed by
                // model attribute name, and the AtributosPadrao section, which holds the standard
                // attributes shared by all entities.
                JToken jTokenEspecificoOrigem = jObjectOrigem["AtributosEspecificos"];
                JToken jTokenEspecificoDestino = jObjectDestino["AtributosEspecificos"];
                JToken jTokenPadraoDestino = jObjectDestino["AtributosPadrao"];
                JToken jTokenPadraoOrigem = jObjectOrigem["AtributosPadrao"];

                // One parameter object is reused for every write in this method, so no custom mask
                // is applied and no hash is generated on a single write. The hash is computed once
                // afterwards with SetHashDiscriminadores.
                AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros()
                {
                    MascaraCustomizada = "",
                    GerarHash = false
                };
                // Values are read raw: masks are not applied and the value comes back as a string,
                // so it can be written again unchanged.
                AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros()
                {
                    AplicarMascara = false,
                    RetornarComoString = true
                };

                // The option is matched on its text name. Mesclar is tested before Atualizar, so a
                // value whose name contains both takes the merge path.
                if (opcoesCheckin.ToString().Contains("Mesclar"))
                {
                    bool atualizaLigacao = false;
                    //Atributos específicos
                    foreach (JProperty item in jTokenEspecificoOrigem.Children())
                    {
                        if (jTokenEspecificoDestino[item.Name] == null)
                        {
                            jTokenEspecificoDestino[item.Name] = item.Value;
                            atualizaLigacao = true;
                        }
                    }
                    //Atributos Padrões
                    List<AtributoModelo> atributosPadraoEntidades = AtributoHelper.GetAtributosPadraoEntidade(true, true);
                    foreach (AtributoModelo atributoModelo in atributosPadraoEntidades)
                    {
                        // A standard attribute is copied only when the destination lacks it and
                        // the origin has it, so values the destination already holds are never
                        // overwritten on this path.
                        if (jTokenPadraoDestino[atributoModelo.Nome] == null && jTokenPadraoOrigem[atributoModelo.Nome] != null)
                        {
                            jTokenPadraoDestino[atributoModelo.Nome] = jTokenPadraoOrigem[atributoModelo.Nome];
                            atualizaLigacao = true;
                        }
                    }

                    // The origin's custom label is taken only when the destination has none. This
                    // also sets the save flag, even when the origin's label is empty too.
                    if (string.IsNullOrEmpty(ligacaoDestino.EtiquetaPersonalizada))
                    {
                        ligacaoDestino.EtiquetaPersonalizada = ligacaoOrigem.EtiquetaPersonalizada;
                        atualizaLigacao = true;
                    }

                    // When nothing was filled in, no write happens and false is returned, so the
                    // destination keeps its old change user and date.
                    if (atualizaLigacao)
                    {
                        jObjectDestino["AtributosEspecificos"] = jTokenEspecificoDestino;
                        jObjectDestino["AtributosPadrao"] = jTokenPadraoDestino;

                        // First throws InvalidOperationException if the standard attribute list
                        // has no UsuarioIdAlteracao entry. A null user stores a null value.
                        setParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                        setParametros.ValorAtributo = usuario != null ? usuario.UsuarioID.ToString() : null;
                        AtributoHelper.SetValorAtributo(jObjectDestino, setParametros);

                        // The change date is written as DateTime.Now.ToString(), so its format
                        // follows the current culture.
                        setParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                        setParametros.ValorAtributo = DateTime.Now.ToString();
                        AtributoHelper.SetValorAtributo(jObjectDestino, setParametros);

                        // The hash is recomputed after every value is set, because filled-in
                        // discriminator attributes change what it must cover.
                        getParametros.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoDestino);
                        getParametros.NomeObjeto = ligacaoDestino.LigacaoModelo.Nome;
                        AtributoHelper.SetHashDiscriminadores(jObjectDestino, getParametros);

                        // The edited JSON is put back on the destination before Alterar, which
                        // reads the attributes from the Ligacao object.
                        ligacaoDestino.SetJAtributos(jObjectDestino, true);
                        Alterar(ligacaoDestino, usuario, ferramenta, ipMaquina, helpers, fecharConexao);
                        return true;
                    }
                    else
                        return false;
                }
                else if (opcoesCheckin.ToString().Contains("Atualizar"))
                {
                    // Update: each origin value that is not empty when read as a string overwrites
                    // the destination. Origin {Nome:"X", Cor:""} over {Nome:"Z", Cor:"Y"} gives
                    // {Nome:"X", Cor:"Y"}. Any non-empty value sets the flag, even one equal to
                    // the destination's.
                    bool atualizaLigacao = false;
                    //Atributos específicos
                    foreach (JProperty item in jTokenEspecificoOrigem.Children())
                    {
                        if (!string.IsNullOrEmpty(item.Value?.ToString()))
                        {
                            jTokenEspecificoDestino[item.Name] = item.Value;
                            atualizaLigacao = true;
                        }
                    }
                    //Atributos Padrões
                    List<AtributoModelo> atributosPadraoEntidades = AtributoHelper.GetAtributosPadraoEntidade(true, true);
                    foreach (AtributoModelo atributoModelo in atributosPadraoEntidades)
                    {
                        // Each standard attribute the origin holds replaces the destination's
                        // value, including empty values, which the specific-attribute loop above
                        // skips.
                        if (jTokenPadraoOrigem[atributoModelo.Nome] != null)
                        {
                            jTokenPadraoDestino[atributoModelo.Nome] = jTokenPadraoOrigem[atributoModelo.Nome];
                            atualizaLigacao = true;
                        }
                    }
                    // The label is copied whenever it differs, so an empty origin label clears a
                    // non-empty destination label.
                    if (ligacaoDestino.EtiquetaPersonalizada != ligacaoOrigem.EtiquetaPersonalizada)
                    {
                        ligacaoDestino.EtiquetaPersonalizada = ligacaoOrigem.EtiquetaPersonalizada;
                        atualizaLigacao = true;
                    }
                    if (atualizaLigacao)
                    {
                        setParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                        setParametros.ValorAtributo = usuario != null ? usuario.UsuarioID.ToString() : null;
                        AtributoHelper.SetValorAtributo(jObjectDestino, setParametros);
                        setParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                        setParametros.ValorAtributo = DateTime.Now.ToString();
                        AtributoHelper.SetValorAtributo(jObjectDestino, setParametros);

                        // The hash is recomputed here too. Unlike the merge path, NomeObjeto is
                        // not set on the get parameters on this path.
                        getParametros.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoDestino);
                        AtributoHelper.SetHashDiscriminadores(jObjectDestino, getParametros);

                        ligacaoDestino.SetJAtributos(jObjectDestino,true);
                        Alterar(ligacaoDestino, usuario, ferramenta, ipMaquina, helpers, fecharConexao);
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    // Replace: every attribute in the origin model is written to the destination,
                    // and the ones absent from the origin are cleared. With model attributes Nome
                    // and Cor and origin {Nome:"X"}, the destination gets Nome="X" and Cor=null.
                    foreach (AtributoModelo atributoModelo in ligacaoOrigem.LigacaoModelo.Atributos)
                    {
                        setParametros.AtributoModelo = atributoModelo;
                        if (jTokenEspecificoOrigem[atributoModelo.Nome] == null)
                        {
                            setParametros.ValorAtributo = null;
                        }
                        else
                        {
                            getParametros.AtributoModelo = atributoModelo;
                            // ToString is called on the value that is read, so a null return would
                            // throw a NullReferenceException here and reach the outer catch.
                            setParametros.ValorAtributo = AtributoHelper.GetValorAtributo(jObjectOrigem, getParametros).ToString();
                        }
                        AtributoHelper.SetValorAtributo(jObjectDestino, setParametros);
                    }
                    //Atributos padroes
                    List<AtributoModelo> atributosPadraoEntidades = AtributoHelper.GetAtributosPadraoEntidade(true, true);
                    foreach (AtributoModelo atributoModelo in atributosPadraoEntidades)
                    {
                        // Standard attributes follow the same rule: a key the origin lacks is set
                        // to null on the destination.
                        setParametros.AtributoModelo = atributoModelo;
                        if (jTokenPadraoOrigem[atributoModelo.Nome] == null)
                        {
                            setParametros.ValorAtributo = null;
                        }
                        else
                        {
                            getParametros.AtributoModelo = atributoModelo;
                            // This reads from jObjectOrigem, so the standard attribute takes the
                            // origin's value. Only a key missing from the origin clears it.
                            setParametros.ValorAtributo = AtributoHelper.GetValorAtributo(jObjectOrigem, getParametros).ToString();
                        }
                        AtributoHelper.SetValorAtributo(jObjectDestino, setParametros);
                    }

                    //Atualiza a etiqueta personalizada para salvar na origem e ir para o destino posteriormente
                    ligacaoDestino.EtiquetaPersonalizada = ligacaoOrigem.EtiquetaPersonalizada;
                    //Atualiza usuarioID e DataAlteracao
                    setParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                    setParametros.ValorAtributo = usuario != null ? usuario.UsuarioID.ToString() : null;
                    AtributoHelper.SetValorAtributo(jObjectDestino, setParametros);
                    setParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                    setParametros.ValorAtributo = DateTime.Now.ToString();
                    AtributoHelper.SetValorAtributo(jObjectDestino, setParametros);

                    getParametros.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoDestino);
                    AtributoHelper.SetHashDiscriminadores(jObjectDestino, getParametros);

                    // The destination JSON is stored on the origin object, which also takes the
                    // destination's IdBanco. Alterar then updates the destination's row through
                    // the origin's Ligacao and its LigacaoModelo, and the origin object is changed
                    // as a side effect.
                    ligacaoOrigem.SetJAtributos(jObjectDestino, true);
                    ligacaoOrigem.IdBanco = ligacaoDestino.IdBanco;

                    Alterar(ligacaoOrigem, usuario, ferramenta, ipMaquina, helpers, fecharConexao);
                    // This path always saves and returns true, even when the values already
                    // matched.
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The message is printed to the console and the original exception is rethrown
                // unchanged.
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        #region
        /// <summary>
        /// Collects every Ligacao, across the given models, inside the rectangle bounded by topLeft
        /// and bottomRight. It runs one DAL query per model plus two entity loads for each row
        /// returned.
        /// </summary>
        public static List<Ligacao> RecuperarLigacoesPeloNomeDaTabelaELatitudeELongitude(
            List<LigacaoModelo> ligacoesModelo,
            ConexaoCaseboard conexao,
            Usuario usuarioLogado,
            System.Windows.Point topLeft,
            System.Windows.Point bottomRight,
            Modelo modelo)
        {
            try
            {
                // This LigacaoDAL is not wrapped in a using block, so it is not disposed here.
                LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuarioLogado);

                List<Ligacao> listaLigacoesRetorno = new List<Ligacao>();

                foreach (LigacaoModelo ligacaoModelo in ligacoesModelo)
                {
                    foreach (System.Data.DataRow row in LigacaoDAL.RecuperarLigacoesPeloNomeDaTabelaELatitudeELongitude(ligacaoModelo, topLeft, bottomRight).Rows)
                    {
                        EntidadeModelo entidadeModeloA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == row["tabelaentidadea"].ToString());
                        EntidadeModelo entidadeModeloB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == row["tabelaentidadeb"].ToString());

                        Entidade entidadeA = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloA, Convert.ToInt32(row["entidadeaid"]), usuarioLogado, conexao);
                        Entidade entidadeB = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloB, Convert.ToInt32(row["entidadebid"]), usuarioLogado, conexao);

                        // The model comes from the loop and not from the row, so each result is
                        // tied to the LigacaoModelo that produced its query.
                        listaLigacoesRetorno.Add(LigacaoHelper.CriarLigacao(ligacaoModelo, entidadeA, entidadeB, usuarioLogado.UsuarioID, row));
                    }
                }
                return listaLigacoesRetorno;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        #endregion

        #region
        /// <summary>
        /// Wraps the analysis server connection string in a DBHelper and delegates, so this
        /// overload never touches the Historico server.
        /// </summary>
        public static Ligacao RecuperaLigacaoPeloID(int idLigacao, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            DBHelper helper = new DBHelper(conexao.ConexaoServidorAnalise);
            return RecuperaLigacaoPeloID(idLigacao, modelo, usuario, helper);          
        }

        /// <summary>
        /// Loads a Ligacao by id with no model given. The LigacaoModelo is found by matching the
        /// row's nometabela column to NomeTabelaBanco, and both end entities are loaded on the same
        /// helper.
        /// </summary>
        public static Ligacao RecuperaLigacaoPeloID(int idLigacao, Modelo modelo, Usuario usuario, DBHelper helper)
        {
            try
            {
                LigacaoDAL LigacaoDAL = new LigacaoDAL(helper, usuario);
                System.Data.DataRow drLigacoes = LigacaoDAL.RecuperaPeloID(idLigacao, usuario);
                // With no matching model, FirstOrDefault gives null and CriarLigacao receives a
                // null model.
                LigacaoModelo ligacaoModeloRetorno = modelo.Ligacoes.FirstOrDefault(lig =>  lig.NomeTabelaBanco == drLigacoes["nometabela"].ToString());

                EntidadeModelo entidadeModeloDeA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadea"].ToString());
                EntidadeModelo entidadeModeloDeB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadeb"].ToString());

                Entidade entidadeA = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeA, Convert.ToInt32(drLigacoes["entidadeaid"]), usuario, helper);
                Entidade entidadeB = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeB, Convert.ToInt32(drLigacoes["entidadebid"]), usuario, helper);

                return LigacaoHelper.CriarLigacao(ligacaoModeloRetorno, entidadeA, entidadeB, usuario.UsuarioID, drLigacoes);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads one record from a known table and attaches the caller's entities without reloading
        /// them, so only one query runs. The model is looked up by the table name passed in, not by
        /// a column of the row.
        /// </summary>
        public static Ligacao RecuperaLigacaoPeloID(int idLigacao, string nomeTabela, Modelo modelo, Entidade entidadeA, Entidade entidadeB, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
                {

                    System.Data.DataRow drLigacoes = LigacaoDAL.RecuperaPeloID(idLigacao, nomeTabela, usuario, true);

                    return LigacaoHelper.CriarLigacao(modelo.Ligacoes.FirstOrDefault(lig => lig.NomeTabelaBanco == nomeTabela),
                        entidadeA, entidadeB, usuario.UsuarioID, drLigacoes);

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Uses the caller's model but loads both end entities from the ids in the row, so each
        /// call makes three database trips.
        /// </summary>
        public static Ligacao RecuperaLigacaoPeloID(int idLigacao, LigacaoModelo ligacaoModelo, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
                {
                    System.Data.DataRow drLigacoes = LigacaoDAL.RecuperaPeloID(idLigacao, usuario, true);

                    EntidadeModelo entidadeModeloDeA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadea"].ToString());

                    EntidadeModelo entidadeModeloDeB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadeb"].ToString());

                    Entidade entidadeA = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeA, Convert.ToInt32(drLigacoes["entidadeaid"]), usuario, conexao);
                    Entidade entidadeB = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeB, Convert.ToInt32(drLigacoes["entidadebid"]), usuario, conexao);

                    return LigacaoHelper.CriarLigacao(ligacaoModelo, entidadeA, entidadeB, usuario.UsuarioID, drLigacoes);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds the Ligacao from the first row returned for the model and id, with entities the
        /// caller provides. A null user passes a null UsuarioID to CriarLigacao.
        /// </summary>
        public static Ligacao RecuperaLigacaoPeloID(LigacaoModelo ligacaoModelo, int idLigacao, Entidade entidadeA, Entidade entidadeB, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
                {
                    System.Data.DataRow drLigacoes = LigacaoDAL.RecuperaPeloID(ligacaoModelo, idLigacao, usuario, true).Rows[0];

                    if (drLigacoes == null)
                        return null;

                    return LigacaoHelper.CriarLigacao(ligacaoModelo, entidadeA, entidadeB,
                        usuario?.UsuarioID, drLigacoes);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same as the previous overload, but it runs on a caller-owned DBHelper and omits the
        /// trailing true flag on the DAL call.
        /// </summary>
        public static Ligacao RecuperaLigacaoPeloID(LigacaoModelo ligacaoModelo, int idLigacao, Entidade entidadeA, Entidade entidadeB, Usuario usuario, DBHelper helper)
        {
            try
            {
                LigacaoDAL LigacaoDAL = new LigacaoDAL(helper, usuario);
                System.Data.DataRow drLigacoes = LigacaoDAL.RecuperaPeloID(ligacaoModelo, idLigacao, usuario).Rows[0];

                if (drLigacoes == null)
                    return null;

                return LigacaoHelper.CriarLigacao(ligacaoModelo, entidadeA, entidadeB,
                    usuario?.UsuarioID, drLigacoes);
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        #endregion
        #region
        /// <summary>
        /// Builds Ligacao objects for a set of ids within one model, matching their ends against
        /// the supplied entity list instead of loading them. It returns null when the DAL returns
        /// no table.
        /// </summary>
        public static List<Ligacao> RecuperaLigacoesPelosIDs(LigacaoModelo ligacaoModelo, string idsLigacao, List<Entidade> entidades, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
                {
                    System.Data.DataTable dtLigacoes = LigacaoDAL.RecuperaPelosIDs(ligacaoModelo, idsLigacao, usuario, true);

                    if (dtLigacoes == null)
                        return null;
                    return LigacaoHelper.CriarLigacoes(ligacaoModelo, entidades, usuario?.UsuarioID, dtLigacoes, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Lets the DAL build the whole list across all models of the Modelo. The connection is
        /// closed explicitly before the DAL is disposed.
        /// </summary>
        public static List<Ligacao> RecuperaLigacoesPelosIDs(Modelo modelo, string idsLigacao, List<Entidade> entidades, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
                {

                    List<Ligacao> ligacoes = LigacaoDAL.RecuperaPelosIDs(modelo, entidades, idsLigacao, usuario);
                    LigacaoDAL.FecharConexao();
                    return ligacoes; 
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same as the Modelo overload, but the entities are passed as a dictionary keyed by int,
        /// which the DAL uses for lookups.
        /// </summary>
        public static List<Ligacao> RecuperaLigacoesPelosIDsDicionario(Modelo modelo, string idsLigacao, Dictionary<int, Entidade> entidades, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
                {

                    List<Ligacao> ligacoes = LigacaoDAL.RecuperaPelosIDsDicionario(modelo, entidades, idsLigacao, usuario);
                    LigacaoDAL.FecharConexao();
                    return ligacoes; 
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        #endregion
        #region RecuperaLigacaoPeloIDComEntidade

        /// <summary>
        /// Loads one Ligacao of a known model through the DAL's entity-joined query, then loads
        /// both end entities by the ids in that row.
        /// </summary>
        public static Ligacao RecuperaLigacaoPeloIDComEntidade(LigacaoModelo ligacaoModelo, int idLigacao, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
                {
                    System.Data.DataRow drLigacoes = LigacaoDAL.RecuperaPeloIDComEntidade(ligacaoModelo, idLigacao, usuario).Rows[0];

                    if (drLigacoes == null)
                        return null;

                    EntidadeModelo entidadeModeloDeA = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadea"].ToString());

                    EntidadeModelo entidadeModeloDeB = modelo.Entidades.FirstOrDefault(ent => ent.NomeTabelaBanco == drLigacoes["tabelaentidadeb"].ToString());

                    Entidade entidadeA = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeA, Convert.ToInt32(drLigacoes["entidadeaid"]), usuario, conexao);
                    Entidade entidadeB = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloDeB, Convert.ToInt32(drLigacoes["entidadebid"]), usuario, conexao);

                    return LigacaoHelper.CriarLigacao(ligacaoModelo, entidadeA, entidadeB, usuario?.UsuarioID, drLigacoes);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        #endregion
        #region RecuperarPelaEntidade
        /// <summary>
        /// Returns the raw DataTable of records for the given entity without building Ligacao
        /// objects. Callers read its columns directly.
        /// </summary>
        public static System.Data.DataTable RecuperarPelaEntidade(Entidade entidade, Usuario usuario, ConexaoCaseboard conexao)
        {
            using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
            {
                return LigacaoDAL.RecuperaPelaEntidade(entidade, usuario);
            }
        }
        #endregion
        #region RecuperarLigacaoPeloNomeDaTabela
        /// <summary>
        /// Does its work in two steps: the DAL returns the ids for the model's table as a string,
        /// then RecuperaLigacoesPelosIDs loads those records on a new LigacaoDAL built from the
        /// same ConexaoCaseboard.
        /// </summary>
        public static List<Ligacao> RecuperarLigacaoPeloNomeDaTabela(LigacaoModelo ligacaoModelo, List<Entidade> entidades, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                // The first DAL runs on its own DBHelper for the analysis server and is not
                // disposed here.
                LigacaoDAL LigacaoDAL = new LigacaoDAL(new DBHelper(conexao.ConexaoServidorAnalise), usuario);
                string idsLigacoesPelaTabela = LigacaoDAL.RecuperarLigacaoPeloNomeDaTabela(ligacaoModelo, usuario, true);
                return RecuperaLigacoesPelosIDs(ligacaoModelo, idsLigacoesPelaTabela, entidades, usuario, conexao);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Excluir

        /// <summary>
        /// Deletes the given records and their face photos. An empty list does nothing. Ids are
        /// joined with commas, so records with IdBanco 5 and 9 become "5,9".
        /// </summary>
        public static void Excluir(List<Ligacao> ligacoes, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                if (ligacoes.Any())
                {
                    using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
                    {
                        string ligacoesIds = String.Join(",", ligacoes.Select(x => x.IdBanco).ToList());
                        // Faces are removed first, through their owner ids, and the records
                        // themselves afterwards.
                        FotoFaceBO.ExcluirPelosIdsDosObjetos(ligacoesIds, usuario, conexao);
                        LigacaoDAL.Excluir(ligacoesIds, usuario, ferramenta, ipMaquina, true);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes records from a comma-separated id string that is passed in as it is. A null or
        /// empty string does nothing, and fechaConexao goes to both the face delete and the record
        /// delete.
        /// </summary>
        public static void Excluir(string ligacoesIDS, Usuario usuario, Ferramenta ferramenta, string ipMaquina, Dictionary<TipoConexao, DBHelper> helpers, bool fechaConexao = true)
        {
            try
            {
                if (!string.IsNullOrEmpty(ligacoesIDS))
                {
                    // The face delete uses only the Analise helper. The LigacaoDAL receives the
                    // whole dictionary.
                    FotoFaceBO.ExcluirPelosIdsDosObjetos(ligacoesIDS, usuario, helpers[TipoConexao.Analise], fechaConexao);
                    LigacaoDAL LigacaoDAL = new LigacaoDAL(helpers, usuario);
                    LigacaoDAL.Excluir(ligacoesIDS, usuario, ferramenta, ipMaquina, fechaConexao);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Asks the DAL whether the given records may be deleted, passing their ids joined with
        /// commas. An empty list sends an empty string.
        /// </summary>
        public static bool ValidarSegmentacaoExclusao(List<Ligacao> ligacoes, Usuario usuario, ConexaoCaseboard conexao)
        {
            try
            {
                using (LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario))
                {
                    string ids = String.Join(",", ligacoes.Select(x => x.IdBanco).ToList());
                    return LigacaoDAL.ValidarSegmentacaoExclusao(ids, usuario);
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Finds the records that link entidadeA and entidadeB and adds them to the caller's list
        /// instead of returning a result. Each row costs one more query through the table-name
        /// overload of RecuperaLigacaoPeloID, which reuses the two entities passed in.
        /// </summary>
        public static void BuscarLigacoesEmComum(Entidade entidadeA, Entidade entidadeB, List<Ligacao> listaLigacoes, Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            LigacaoDAL LigacaoDAL = new LigacaoDAL(conexao, usuario);
            // Entity ids are passed as strings. Each row returned must carry id and nometabela
            // columns.
            System.Data.DataTable dtLigacoes = LigacaoDAL.BuscarLigacoesEmComum(entidadeA.IdBanco.ToString(), entidadeB.IdBanco.ToString(), usuario);

            foreach (System.Data.DataRow row in dtLigacoes.Rows)
            {
                Ligacao ligacaoEncontrada = RecuperaLigacaoPeloID(Convert.ToInt32(row["id"]), row["nometabela"].ToString(), modelo, entidadeA, entidadeB, usuario, conexao);

                // Duplicates are filtered with List.Contains, which relies on Ligacao's equality,
                // so records already in the list are not added twice.
                if (ligacaoEncontrada != null && !listaLigacoes.Contains(ligacaoEncontrada))
                    listaLigacoes.Add(ligacaoEncontrada);
            }
        }
    }
}
