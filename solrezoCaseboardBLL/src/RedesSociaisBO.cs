/*
 * Business layer over RedesSociaisDAL that stores, reads and removes Facebook, Instagram and
 * Twitter profile records in a BancoTemporario, and turns DataTable rows into entity objects.
 * Inserts, updates and removals each open their own DAL in a using block, write the exception
 * message to the console and rethrow. The GetAlvos readers take each row's arquivo column, pass it
 * through Crypto4sec.Decifrar with KEY_CRIPTO and parse the result as JSON. The public Montar
 * methods instead map columns one by one onto PerfilFacebook, PerfilInstagram and PerfilTwitter.
 * The private Montar helpers fill child lists on an object passed in, and several of them make a
 * further DAL call per row, so they need a live DAL and already instantiated lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Static and holding only a constant, so every method works solely on the arguments and DAL it
    /// is given. The caller's BancoTemporario decides which database each call touches.
    /// </summary>
    public static class RedesSociaisBO
    {
        /// <summary>
        /// Key that every read in this class passes, together with the arquivo value, to
        /// Crypto4sec.Decifrar before the result is parsed as JSON. Changing it changes what every
        /// GetAlvos and GetAlvoById call receives.
        /// </summary>
        private const string KEY_CRIPTO = "CHAVE_CRIPTO_PLACEHOLDER";

        #region access data
        /// <summary>
        /// Asks a new RedesSociaisDAL bound to bancoTemporario to create its tables. The bare catch
        /// rethrows unchanged, so a failure reaches the caller with its original stack trace and,
        /// unlike the other writers, nothing is written to the console.
        /// </summary>
        public static void CriarTabelas(BancoTemporario bancoTemporario)
        {
            try
            {
                RedesSociaisDAL dal = new RedesSociaisDAL(bancoTemporario);

                dal.CriarTabelas();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Hands the whole list and the logged-in user id to the DAL in a single call. The using
        /// block disposes the DAL whether the insert returns or throws.
        /// </summary>
        public static void InserirDadosFacebook(List<PerfilFacebook> perfis, BancoTemporario banco, int idUsuarioLogado)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.InserirPerfilFacebook(perfis, idUsuarioLogado);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A bare throw keeps the original stack trace. The console line before it is the
                // only logging this method does.
                throw;
            }
        }

        /// <summary>
        /// Same per-call DAL, dispose, log and rethrow pattern as InserirDadosFacebook, applied to
        /// Instagram profiles.
        /// </summary>
        public static void InserirDadosInstagram(List<PerfilInstagram> perfis, BancoTemporario banco, int idUsuarioLogado)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.InserirPerfilInstagram(perfis, idUsuarioLogado);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same per-call DAL, dispose, log and rethrow pattern as InserirDadosFacebook, applied to
        /// Twitter profiles.
        /// </summary>
        public static void InserirDadosTwitter(List<PerfilTwitter> perfis, BancoTemporario banco, int idUsuarioLogado)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.InserirPerfilTwitter(perfis, idUsuarioLogado);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Passes the item id, the isPasta flag, the parent folder, the ferramenta string and the
        /// user id through to the DAL unchanged. Nothing here checks them, so empty or null values
        /// reach the DAL exactly as given.
        /// </summary>
        public static void InserirDadosPasta(string id_item, bool isPasta, string pastaPai, string ferramenta, BancoTemporario banco, int idUsuarioLogado)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.InserirDadosPasta(id_item, isPasta, pastaPai, ferramenta, idUsuarioLogado);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Sends one Instagram profile and the user id to the DAL for update. Disposal and error
        /// handling match the inserts.
        /// </summary>
        public static void AtualizarDadosInstagram(PerfilInstagram perfil, BancoTemporario banco, int idUsuarioLogado)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.AtualizarDadosInstagram(perfil, idUsuarioLogado);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Sends one Facebook profile and the user id to the DAL for update, with the same using,
        /// log and rethrow handling as the inserts.
        /// </summary>
        public static void AtualizarDadosFacebook(PerfilFacebook perfil, BancoTemporario banco, int idUsuarioLogado)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.AtualizarDadosFacebook(perfil, idUsuarioLogado);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Sends one Twitter profile and the user id to the DAL for update, with the same using,
        /// log and rethrow handling as the inserts.
        /// </summary>
        public static void AtualizarDadosTwitter(PerfilTwitter perfil, BancoTemporario banco, int idUsuarioLogado)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.AtualizarDadosTwitter(perfil, idUsuarioLogado);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Reads through a DAL supplied by the caller and does not dispose it, so one instance can
        /// serve several reads, as GetAlvosRedesSociais does. Returns null rather than an empty
        /// list when there are no rows, so callers must null-check before iterating.
        /// </summary>
        public static List<PerfilFacebook> GetAlvosFacebook(RedesSociaisDAL dal)
        {
            try
            {
                DataTable dt = dal.GetAlvosFacebook();

                // Zero rows takes the else branch and yields null. A table of 3 rows yields a list
                // of 3 profiles in row order.
                if (dt.Rows.Count > 0)
                {
                    List<PerfilFacebook> alvos = new List<PerfilFacebook>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PerfilFacebook alvo = new PerfilFacebook();
                        // The arquivo column holds a whole profile as one string: Decifrar is
                        // applied with KEY_CRIPTO and the output is parsed as PerfilFacebook JSON.
                        // If either step throws on any row, the partly built list is discarded and
                        // the exception is logged and rethrown.
                        alvo = JsonConvert.DeserializeObject<PerfilFacebook>(Crypto4sec.Decifrar(dt.Rows[i]["arquivo"].ToString(), KEY_CRIPTO));
                        alvos.Add(alvo);
                    }

                    return alvos;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Instagram counterpart of GetAlvosFacebook: it uses the caller's DAL, returns null on
        /// zero rows and makes one Decifrar-plus-JSON step per row.
        /// </summary>
        public static List<PerfilInstagram> GetAlvosInstagram(RedesSociaisDAL dal)
        {
            try
            {
                DataTable dt = dal.GetAlvosInstagram();

                if (dt.Rows.Count > 0)
                {
                    List<PerfilInstagram> alvos = new List<PerfilInstagram>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PerfilInstagram alvo = new PerfilInstagram();
                        // Any row whose arquivo does not come back as valid PerfilInstagram JSON
                        // aborts the whole read.
                        alvo = JsonConvert.DeserializeObject<PerfilInstagram>(Crypto4sec.Decifrar(dt.Rows[i]["arquivo"].ToString(), KEY_CRIPTO));
                        alvos.Add(alvo);
                    }

                    return alvos;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Twitter counterpart of GetAlvosFacebook, with the same null-on-empty result and the same
        /// all-or-nothing behaviour when one row fails.
        /// </summary>
        public static List<PerfilTwitter> GetAlvosTwitter(RedesSociaisDAL dal)
        {
            try
            {
                DataTable dt = dal.GetAlvosTwitter();

                if (dt.Rows.Count > 0)
                {
                    List<PerfilTwitter> alvos = new List<PerfilTwitter>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        PerfilTwitter alvo = new PerfilTwitter();
                        // Each row is decoded independently, so the list order follows the
                        // DataTable's row order.
                        alvo = JsonConvert.DeserializeObject<PerfilTwitter>(Crypto4sec.Decifrar(dt.Rows[i]["arquivo"].ToString(), KEY_CRIPTO));
                        alvos.Add(alvo);
                    }

                    return alvos;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Chooses the table by the ferramenta string and returns the matching profile boxed as
        /// object, so the caller must cast it to the type that matches the ferramenta it passed.
        /// The == test is ordinal and case-sensitive: "facebook" in lower case falls through to the
        /// final else and returns null.
        /// </summary>
        public static object GetAlvoById(BancoTemporario banco, string id, string ferramenta)
        {
            try
            {
                DataTable dt = null;
                RedesSociaisDAL dal = new RedesSociaisDAL(banco);

                if (ferramenta == "Facebook")
                {
                    PerfilFacebook alvo = null;
                    dt = dal.GetAlvoFacebookById(id);

                    // If several rows match, only the first is used. No rows leaves alvo null, so
                    // null means either an unknown id or an unknown ferramenta.
                    if (dt.Rows.Count > 0)
                        alvo = JsonConvert.DeserializeObject<PerfilFacebook>(Crypto4sec.Decifrar(dt.Rows[0]["arquivo"].ToString(), KEY_CRIPTO));

                    return alvo;
                }
                else if (ferramenta == "Instagram")
                {
                    PerfilInstagram alvo = null;
                    dt = dal.GetAlvoInstagramById(id);

                    if (dt.Rows.Count > 0)
                        alvo = JsonConvert.DeserializeObject<PerfilInstagram>(Crypto4sec.Decifrar(dt.Rows[0]["arquivo"].ToString(), KEY_CRIPTO));

                    return alvo;
                }
                else if (ferramenta == "Twitter")
                {
                    PerfilTwitter alvo = null;
                    dt = dal.GetAlvoTwitterById(id);

                    if (dt.Rows.Count > 0)
                        alvo = JsonConvert.DeserializeObject<PerfilTwitter>(Crypto4sec.Decifrar(dt.Rows[0]["arquivo"].ToString(), KEY_CRIPTO));

                    return alvo;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the DAL's DataTable as is, with no mapping, so callers read its columns
        /// directly.
        /// </summary>
        public static DataTable GetPastas(BancoTemporario banco)
        {
            RedesSociaisDAL dal = new RedesSociaisDAL(banco);

            return dal.GetPastas();
        }

        /// <summary>
        /// Raw DataTable pass-through from GetPerfisPasta; no filtering or conversion happens here.
        /// </summary>
        public static DataTable GetPerfisPasta(BancoTemporario banco)
        {
            RedesSociaisDAL dal = new RedesSociaisDAL(banco);

            return dal.GetPerfisPasta();
        }

        /// <summary>
        /// Forwards id untouched to GetPerfisPastaById and returns whatever table the DAL builds.
        /// </summary>
        public static DataTable GetPerfisPastaById(BancoTemporario banco, string id)
        {
            RedesSociaisDAL dal = new RedesSociaisDAL(banco);

            return dal.GetPerfisPastaById(id);
        }

        /// <summary>
        /// Forwards the profile id and folder to the DAL's RemoverDadosPastaPerfil. Unlike the
        /// inserts, it takes no user id.
        /// </summary>
        public static void RemoverDadosPasta(string idPerfil, string pasta, BancoTemporario banco)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.RemoverDadosPastaPerfil(idPerfil, pasta);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Removes by profile id alone. The DAL offers a separate removal method per network, so
        /// callers pick the method that matches where the profile lives.
        /// </summary>
        public static void RemoverPerfilFacebook(string idPerfil, BancoTemporario banco)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.RemoverPerfilFacebook(idPerfil);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Instagram removal, with the same using, log and rethrow handling as the Facebook one.
        /// </summary>
        public static void RemoverPerfilInstagram(string idPerfil, BancoTemporario banco)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.RemoverPerfilInstagram(idPerfil);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Twitter removal, with the same using, log and rethrow handling as the Facebook one.
        /// </summary>
        public static void RemoverPerfilTwitter(string idPerfil, BancoTemporario banco)
        {
            try
            {
                using (RedesSociaisDAL dal = new RedesSociaisDAL(banco))
                    dal.RemoverPerfilTwitter(idPerfil);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        #endregion

        #region access data + montagem objeto
        #region public methods
        /// <summary>
        /// Maps only row 0 onto a new PerfilFacebook; extra rows are ignored and an empty table
        /// returns null. String columns go through ToString, so a DBNull there becomes an empty
        /// string. alvo, foto_capa and foto_perfil are converted or cast directly and throw
        /// InvalidCastException on DBNull; a missing column name throws ArgumentException. Child
        /// lists such as Publicacoes or Amigos are not filled here.
        /// </summary>
        public static PerfilFacebook MontarPerfilFacebook(DataTable dtPerfil)
        {
            try
            {
                if (dtPerfil.Rows.Count > 0)
                {
                    PerfilFacebook novoperfil = new PerfilFacebook
                    {
                        IDFacebook = dtPerfil.Rows[0]["id_facebook"].ToString(),
                        Usuario = dtPerfil.Rows[0]["usuario"].ToString(),
                        Nome = dtPerfil.Rows[0]["nome"].ToString(),
                        Biografia = dtPerfil.Rows[0]["biografia"].ToString(),
                        Alvo = Convert.ToBoolean(dtPerfil.Rows[0]["alvo"]),
                        Email = dtPerfil.Rows[0]["email"].ToString(),
                        Telefone = dtPerfil.Rows[0]["telefone"].ToString(),
                        Genero = dtPerfil.Rows[0]["genero"].ToString(),
                        DataNascimento = dtPerfil.Rows[0]["data_nascimento"].ToString(),
                        Idiomas = dtPerfil.Rows[0]["idioma"].ToString(),
                        Endereco = dtPerfil.Rows[0]["endereco"].ToString(),
                        Bairro = dtPerfil.Rows[0]["bairro"].ToString(),
                        Relacionamento = dtPerfil.Rows[0]["relacionamento"].ToString(),
                        UrlFotoCapa = dtPerfil.Rows[0]["url_fotocapa"].ToString(),
                        UrlFotoPerfil = dtPerfil.Rows[0]["url_fotoperfil"].ToString(),
                        FotoCapa = (byte[])dtPerfil.Rows[0]["foto_capa"],
                        FotoPerfil = (byte[])dtPerfil.Rows[0]["foto_perfil"],
                        Interesses = dtPerfil.Rows[0]["interesses"].ToString(),
                        Religiao = dtPerfil.Rows[0]["religiao"].ToString(),
                        PreferenciaPolitica = dtPerfil.Rows[0]["preferencia_politica"].ToString(),
                        NumeroSeguidores = dtPerfil.Rows[0]["numero_seguidores"].ToString(),
                        Apelidos = dtPerfil.Rows[0]["apelidos"].ToString(),
                        Sites = dtPerfil.Rows[0]["sites"].ToString()
                    };

                    return novoperfil;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// numero_seguidores goes through ToString and then Convert.ToInt32(string), so a DBNull
        /// becomes "" and throws FormatException. numero_seguindo is converted from the object
        /// directly and throws InvalidCastException on DBNull. A stored 250 in either column
        /// becomes the int 250, while NumeroPublicacoes stays a string.
        /// </summary>
        public static PerfilInstagram MontarPerfilInstagram(DataTable dtPerfis)
        {
            try
            {
                if (dtPerfis.Rows.Count > 0)
                {
                    PerfilInstagram novoperfil = new PerfilInstagram
                    {
                        InstagramID = dtPerfis.Rows[0]["instagram_ID"].ToString(),
                        Nome = dtPerfis.Rows[0]["nome"].ToString(),
                        Usuario = dtPerfis.Rows[0]["usuario"].ToString(),
                        Privado = Convert.ToBoolean(dtPerfis.Rows[0]["privado"]),
                        Alvo = Convert.ToBoolean(dtPerfis.Rows[0]["alvo"]),
                        Biografia = dtPerfis.Rows[0]["biografia"].ToString(),
                        Email = dtPerfis.Rows[0]["email"].ToString(),
                        Telefone = dtPerfis.Rows[0]["telefone"].ToString(),
                        LinkExterno = dtPerfis.Rows[0]["link_externo"].ToString(),
                        LinkComTema = dtPerfis.Rows[0]["link_tema"].ToString(),
                        NumeroSeguidores = Convert.ToInt32(dtPerfis.Rows[0]["numero_seguidores"].ToString()),
                        NumeroSeguindo = Convert.ToInt32(dtPerfis.Rows[0]["numero_seguindo"]),
                        UrlFotoPerfil = dtPerfis.Rows[0]["url_fotoperfil"].ToString(),
                        FotoPerfil = (byte[])dtPerfis.Rows[0]["foto_perfil"],
                        Localizacao = dtPerfis.Rows[0]["localizacao"].ToString(),
                        NumeroPublicacoes = dtPerfis.Rows[0]["numero_publicacoes"].ToString(),
                    };

                    return novoperfil;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Both follower counts stay strings here, so they never fail to convert. The boolean alvo
        /// and both byte[] photo columns must still hold values, or the conversion throws and is
        /// logged and rethrown.
        /// </summary>
        public static PerfilTwitter MontarPerfilTwitter(DataTable dtPerfis)
        {
            try
            {
                if (dtPerfis.Rows.Count > 0)
                {
                    PerfilTwitter novoperfil = new PerfilTwitter
                    {
                        IDTwitter = dtPerfis.Rows[0]["id_twitter"].ToString(),
                        Nome = dtPerfis.Rows[0]["nome"].ToString(),
                        Alvo = Convert.ToBoolean(dtPerfis.Rows[0]["alvo"]),
                        Biografia = dtPerfis.Rows[0]["biografia"].ToString(),
                        Site = dtPerfis.Rows[0]["site"].ToString(),
                        Localizacao = dtPerfis.Rows[0]["localizacao"].ToString(),
                        UrlFotoCapa = dtPerfis.Rows[0]["url_fotocapa"].ToString(),
                        UrlFotoPerfil = dtPerfis.Rows[0]["url_fotoperfil"].ToString(),
                        FotoCapa = (byte[])dtPerfis.Rows[0]["foto_capa"],
                        FotoPerfil = (byte[])dtPerfis.Rows[0]["foto_perfil"],
                        NumeroSeguidores = dtPerfis.Rows[0]["numero_seguidores"].ToString(),
                        NumeroSeguindo = dtPerfis.Rows[0]["numero_seguindo"].ToString()
                    };

                    return novoperfil;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Appends one PublicacaoTwitter per row to perfilTwitter.Publicacoes, which must already
        /// be a list because Add on null throws. Unlike the Instagram and Facebook versions it
        /// makes no further DAL calls; media bytes come from the same row.
        /// </summary>
        private static void MontarPublicacaoTwitter(DataTable dtPublicacao, PerfilTwitter perfilTwitter)
        {
            try
            {
                if (dtPublicacao.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPublicacao.Rows.Count; i++)
                    {
                        PublicacaoTwitter novaPublicacao = new PublicacaoTwitter
                        {
                            IDPublicacao = dtPublicacao.Rows[i]["id_publicacao"].ToString(),
                            IDTwitter = dtPublicacao.Rows[i]["id_twitter"].ToString(),
                            Descricao = dtPublicacao.Rows[i]["descricao"].ToString(),
                            UrlMidia = dtPublicacao.Rows[i]["url_midia"].ToString(),
                            Curtidas = dtPublicacao.Rows[i]["curtidas"].ToString(),
                            Retweet = dtPublicacao.Rows[i]["retweet"].ToString(),
                            HashTags = dtPublicacao.Rows[i]["hashtags"].ToString(),
                            Marcados = dtPublicacao.Rows[i]["marcados"].ToString(),
                            NumeroMarcados = Convert.ToInt32(dtPublicacao.Rows[i]?["numero_marcados"]),
                            DataPublicacao = dtPublicacao.Rows[i]["data_publicacao"].ToString()
                        };

                        // A DBNull midia column prints as "", so the cast is skipped and Midia
                        // keeps its default. A byte[] prints as its type name, which is non-empty,
                        // so the cast runs.
                        if (!string.IsNullOrEmpty(dtPublicacao.Rows[i]["midia"].ToString()))
                        {
                            novaPublicacao.Midia = (byte[])dtPublicacao.Rows[i]["midia"];
                        }

                        perfilTwitter.Publicacoes.Add(novaPublicacao);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// For each post row it builds the post, then makes four more DAL calls keyed on its
        /// IDPublicacao to fill comments, media, likes and tagged users; 10 posts cost 40 such
        /// calls. dal must therefore stay usable for the whole loop. DataPublicacao is parsed from
        /// text by Convert.ToDateTime under the current culture, and numero_likes throws on DBNull.
        /// </summary>
        private static void MontarPublicacaoInstagram(DataTable dtPublicacao, PerfilInstagram perfilInstagram, RedesSociaisDAL dal)
        {
            try
            {
                if (dtPublicacao.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPublicacao.Rows.Count; i++)
                    {
                        PublicacaoInstagram novaPublicacao = new PublicacaoInstagram
                        {
                            IDPublicacao = dtPublicacao.Rows[i]["id_publicacao"].ToString(),
                            IDInstagram = dtPublicacao.Rows[i]["id_instagram"].ToString(),
                            Usuario = dtPublicacao.Rows[i]["usuario"].ToString(),
                            Titulo = dtPublicacao.Rows[i]["titulo"].ToString(),
                            Descricao = dtPublicacao.Rows[i]["descricao"].ToString(),
                            Localizacao = dtPublicacao.Rows[i]["localizacao"].ToString(),
                            TipoDePublicacao = dtPublicacao.Rows[i]["tipo_publicacao"].ToString(),
                            TipoDeMidia = dtPublicacao.Rows[i]["tipo_midia"].ToString(),
                            NumeroLikes = Convert.ToInt32(dtPublicacao.Rows[i]?["numero_likes"]),
                            HashTags = dtPublicacao.Rows[i]["hashtags"].ToString(),
                            DataPublicacao = Convert.ToDateTime(dtPublicacao.Rows[i]["data_publicacao"].ToString())
                        };

                        // The post is fully filled before it is added, so a failure in any of the
                        // four lookups leaves it out of Publicacoes and propagates to the caller.
                        MontarComentarioInstagram(dal.GetComentarioInstagram(novaPublicacao.IDPublicacao), novaPublicacao);
                        MontarMidiaInstagram(dal.GetMidiaInstagram(novaPublicacao.IDPublicacao), novaPublicacao);
                        MontarCurtidaInstagram(dal.GetCurtidaInstagram(novaPublicacao.IDPublicacao), novaPublicacao);
                        MontarMarcadoInstagram(dal.GetMarcadoInstagram(novaPublicacao.IDPublicacao), novaPublicacao);

                        perfilInstagram.Publicacoes.Add(novaPublicacao);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies three text columns per row into novaPublicacao.Curtidas. DBNull becomes an empty
        /// string, so no column here can make the mapping throw on a null value.
        /// </summary>
        private static void MontarCurtidaInstagram(DataTable dtCurtida, PublicacaoInstagram novaPublicacao)
        {
            try
            {
                if (dtCurtida.Rows.Count > 0)
                {
                    for (int i = 0; i < dtCurtida.Rows.Count; i++)
                    {
                        CurtidaInstagram novaCurtida = new CurtidaInstagram
                        {
                            IDPublicacao = dtCurtida.Rows[i]["id_publicacao"].ToString(),
                            IDInstagram = dtCurtida.Rows[i]["id_instagram"].ToString(),
                            Usuario = dtCurtida.Rows[i]["usuario"].ToString()
                        };

                        novaPublicacao.Curtidas.Add(novaCurtida);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same three-column text copy as the likes, appended to novaPublicacao.Marcados, so null
        /// columns give empty strings rather than errors.
        /// </summary>
        private static void MontarMarcadoInstagram(DataTable dtMarcado, PublicacaoInstagram novaPublicacao)
        {
            try
            {
                if (dtMarcado.Rows.Count > 0)
                {
                    for (int i = 0; i < dtMarcado.Rows.Count; i++)
                    {
                        MarcadoInstagram novoMarcado = new MarcadoInstagram
                        {
                            IDPublicacao = dtMarcado.Rows[i]["id_publicacao"].ToString(),
                            IDInstagram = dtMarcado.Rows[i]["id_instagram"].ToString(),
                            Usuario = dtMarcado.Rows[i]["usuario"].ToString()
                        };

                        novaPublicacao.Marcados.Add(novoMarcado);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// All seven columns are read as text, so Path and UrlMidia hold strings and no media bytes
        /// are loaded for Instagram media.
        /// </summary>
        private static void MontarMidiaInstagram(DataTable dtMidia, PublicacaoInstagram novaPublicacao)
        {
            try
            {
                if (dtMidia.Rows.Count > 0)
                {
                    for (int i = 0; i < dtMidia.Rows.Count; i++)
                    {
                        MidiaInstagram novaMidia = new MidiaInstagram
                        {
                            IDMidia = dtMidia.Rows[i]["id_midia"].ToString(),
                            IDPublicacao = dtMidia.Rows[i]["id_publicacao"].ToString(),
                            IDInstagram = dtMidia.Rows[i]["id_instagram"].ToString(),
                            Usuario = dtMidia.Rows[i]["usuario"].ToString(),
                            Tipo = dtMidia.Rows[i]["tipo"].ToString(),
                            UrlMidia = dtMidia.Rows[i]["url_midia"].ToString(),
                            Path = dtMidia.Rows[i]["path"].ToString()
                        };

                        novaPublicacao.Midias.Add(novaMidia);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// data is parsed with Convert.ToDateTime from its string form, so a DBNull, which prints
        /// as "", or text unreadable in the current culture throws FormatException and stops the
        /// whole post.
        /// </summary>
        private static void MontarComentarioInstagram(DataTable dtComentario, PublicacaoInstagram novaPublicacao)
        {
            try
            {
                if (dtComentario.Rows.Count > 0)
                {
                    for (int i = 0; i < dtComentario.Rows.Count; i++)
                    {
                        ComentarioInstagram novoComentario = new ComentarioInstagram
                        {
                            IDPublicacao = dtComentario.Rows[i]["id_publicacao"].ToString(),
                            IDComentario = dtComentario.Rows[i]["id_comentario"].ToString(),
                            IDInstagram = dtComentario.Rows[i]["id_instagram"].ToString(),
                            Usuario = dtComentario.Rows[i]["usuario"].ToString(),
                            Descricao = dtComentario.Rows[i]["descricao"].ToString(),
                            Data = Convert.ToDateTime(dtComentario.Rows[i]["data"].ToString())
                        };

                        novaPublicacao.Comentarios.Add(novoComentario);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Each row carries only an id_seguidor; the full profile is fetched with
        /// GetPerfilInstagramById and reduced by MontarSomentePerfilSeguidorInstagram. A lookup
        /// with no rows adds nothing, so PerfilSeguidores can be shorter than dtSeguidor: 5 rows
        /// with one unresolved id give 4 entries. Each row costs one DAL call.
        /// </summary>
        private static void MontarSeguidorInstagram(DataTable dtSeguidor, PerfilInstagram novoperfil, RedesSociaisDAL dal)
        {
            try
            {
                if (dtSeguidor.Rows.Count > 0)
                {
                    for (int i = 0; i < dtSeguidor.Rows.Count; i++)
                    {
                        MontarSomentePerfilSeguidorInstagram(dal.GetPerfilInstagramById(dtSeguidor.Rows[i]["id_seguidor"].ToString()), novoperfil);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Mirror of MontarSeguidorInstagram that reads id_seguindo and fills PerfilSeguindo, again
        /// with one DAL call per row and nothing added for unresolved ids.
        /// </summary>
        private static void MontarSeguindoInstagram(DataTable dtSeguindo, PerfilInstagram novoperfil, RedesSociaisDAL dal)
        {
            try
            {
                if (dtSeguindo.Rows.Count > 0)
                {
                    for (int i = 0; i < dtSeguindo.Rows.Count; i++)
                    {
                        MontarSomentePerfilSeguindoInstagram(dal.GetPerfilInstagramById(dtSeguindo.Rows[i]["id_seguindo"].ToString()), novoperfil);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Keeps only the identity fields, alvo and the photo from row 0; other profile fields stay
        /// at their defaults. privado is set only when its text form is non-empty, so DBNull leaves
        /// Privado at its default. foto_perfil is cast without that check and must hold bytes.
        /// </summary>
        private static void MontarSomentePerfilSeguidorInstagram(DataTable dtSeguidorPerfil, PerfilInstagram novoperfil)
        {
            try
            {
                if (dtSeguidorPerfil.Rows.Count > 0)
                {
                    PerfilInstagram seguidor = new PerfilInstagram
                    {
                        InstagramID = dtSeguidorPerfil.Rows[0]["instagram_ID"].ToString(),
                        Nome = dtSeguidorPerfil.Rows[0]["nome"].ToString(),
                        Usuario = dtSeguidorPerfil.Rows[0]["usuario"].ToString(),
                        Alvo = Convert.ToBoolean(dtSeguidorPerfil.Rows[0]["alvo"]),
                        UrlFotoPerfil = dtSeguidorPerfil.Rows[0]["url_fotoperfil"].ToString(),
                        FotoPerfil = (byte[])dtSeguidorPerfil.Rows[0]?["foto_perfil"]
                    };

                    if (!string.IsNullOrEmpty(dtSeguidorPerfil.Rows[0]["privado"].ToString()))
                        seguidor.Privado = Convert.ToBoolean(dtSeguidorPerfil.Rows[0]["privado"]);

                    novoperfil.PerfilSeguidores.Add(seguidor);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same reduction as the follower version, with the same privado guard and the same
        /// unguarded photo cast, but the entry goes to PerfilSeguindo.
        /// </summary>
        private static void MontarSomentePerfilSeguindoInstagram(DataTable dtSeguindoPerfil, PerfilInstagram novoperfil)
        {
            try
            {
                if (dtSeguindoPerfil.Rows.Count > 0)
                {
                    PerfilInstagram seguindo = new PerfilInstagram
                    {
                        InstagramID = dtSeguindoPerfil.Rows[0]["instagram_ID"].ToString(),
                        Nome = dtSeguindoPerfil.Rows[0]["nome"].ToString(),
                        Usuario = dtSeguindoPerfil.Rows[0]["usuario"].ToString(),
                        Alvo = Convert.ToBoolean(dtSeguindoPerfil.Rows[0]?["alvo"]),
                        UrlFotoPerfil = dtSeguindoPerfil.Rows[0]["url_fotoperfil"].ToString(),
                        FotoPerfil = (byte[])dtSeguindoPerfil.Rows[0]["foto_perfil"]
                    };

                    if (!string.IsNullOrEmpty(dtSeguindoPerfil.Rows[0]["privado"].ToString()))
                        seguindo.Privado = Convert.ToBoolean(dtSeguindoPerfil.Rows[0]?["privado"]);

                    novoperfil.PerfilSeguindo.Add(seguindo);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Like the Instagram version, makes four further DAL calls per post, all on the same dal,
        /// for comments, media, likes and tagged users. NumeroCurtidas and DataPublicacao stay
        /// text, so they never fail to convert.
        /// </summary>
        private static void MontarPublicacaoFacebook(DataTable dtPublicacao, PerfilFacebook perfilFacebook, RedesSociaisDAL dal)
        {
            try
            {
                if (dtPublicacao.Rows.Count > 0)
                {
                    for (int i = 0; i < dtPublicacao.Rows.Count; i++)
                    {
                        PublicacaoFacebook novaPublicacao = new PublicacaoFacebook
                        {
                            IDPublicacao = dtPublicacao.Rows[i]["id_publicacao"].ToString(),
                            IDFacebook = dtPublicacao.Rows[i]["id_facebook"].ToString(),
                            Descricao = dtPublicacao.Rows[i]["descricao"].ToString(),
                            IDRepost = dtPublicacao.Rows[i]["id_repost"].ToString(),
                            NumeroCurtidas = dtPublicacao.Rows[i]?["numero_curtidas"].ToString(),
                            DataPublicacao = dtPublicacao.Rows[i]["data_publicacao"].ToString()
                        };

                        // repost is converted only when its text is non-empty, so a DBNull leaves
                        // Repost at its default instead of throwing.
                        if (!string.IsNullOrEmpty(dtPublicacao.Rows[i]["repost"].ToString()))
                            novaPublicacao.Repost = Convert.ToBoolean(dtPublicacao.Rows[i]["repost"]);

                        MontarComentarioFacebook(dal.GetComentarioFacebook(novaPublicacao.IDPublicacao), novaPublicacao);
                        MontarMidiaFacebook(dal.GetMidiaFacebook(novaPublicacao.IDPublicacao), novaPublicacao);
                        MontarCurtidaFacebook(dal.GetCurtidaFacebook(novaPublicacao.IDPublicacao), novaPublicacao);
                        MontarMarcadoFacebook(dal.GetMarcadoFacebook(novaPublicacao.IDPublicacao), novaPublicacao);

                        perfilFacebook.Publicacoes.Add(novaPublicacao);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only the post id and user name are taken from each row. Unlike the like and comment
        /// rows, no Facebook id column is read.
        /// </summary>
        private static void MontarMarcadoFacebook(DataTable dtMarcado, PublicacaoFacebook novaPublicacao)
        {
            try
            {
                if (dtMarcado.Rows.Count > 0)
                {
                    for (int i = 0; i < dtMarcado.Rows.Count; i++)
                    {
                        MarcadoFacebook novoMarcado = new MarcadoFacebook
                        {
                            IDPublicacao = dtMarcado.Rows[i]["id_publicacao"].ToString(),
                            Usuario = dtMarcado.Rows[i]["usuario"].ToString()
                        };

                        novaPublicacao.Marcados.Add(novoMarcado);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Each row becomes a CurtidaFacebook carrying id, name and picture URL. The picture bytes
        /// are optional.
        /// </summary>
        private static void MontarCurtidaFacebook(DataTable dtCurtida, PublicacaoFacebook novaPublicacao)
        {
            try
            {
                if (dtCurtida.Rows.Count > 0)
                {
                    for (int i = 0; i < dtCurtida.Rows.Count; i++)
                    {
                        CurtidaFacebook novaCurtida = new CurtidaFacebook
                        {
                            IDPublicacao = dtCurtida.Rows[i]["id_publicacao"].ToString(),
                            IDFacebook = dtCurtida.Rows[i]["id_facebook"].ToString(),
                            Nome = dtCurtida.Rows[i]["nome"].ToString(),
                            UrlFoto = dtCurtida.Rows[i]["url_foto"].ToString()
                        };
                        // The IsNullOrEmpty test on the text form skips the cast for DBNull, so a
                        // like without a stored picture keeps Foto at its default while UrlFoto is
                        // still copied.
                        if (!string.IsNullOrEmpty(dtCurtida.Rows[i]["foto"].ToString()))
                            novaCurtida.Foto = (byte[])dtCurtida.Rows[i]["foto"];

                        novaPublicacao.Curtidas.Add(novaCurtida);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DescricaoMidia, UrlMidia and Path are always copied as text. The midia bytes follow the
        /// same empty-text guard as the like pictures.
        /// </summary>
        private static void MontarMidiaFacebook(DataTable dtMidia, PublicacaoFacebook novaPublicacao)
        {
            try
            {
                if (dtMidia.Rows.Count > 0)
                {
                    for (int i = 0; i < dtMidia.Rows.Count; i++)
                    {
                        MidiaFacebook novaMidia = new MidiaFacebook
                        {
                            IDPublicacao = dtMidia.Rows[i]["id_publicacao"].ToString(),
                            DescricaoMidia = dtMidia.Rows[i]["descricao_midia"].ToString(),
                            UrlMidia = dtMidia.Rows[i]["url_midia"].ToString(),
                            Path = dtMidia.Rows[i]["path"].ToString()
                        };
                        if (!string.IsNullOrEmpty(dtMidia.Rows[i]["midia"].ToString()))
                            novaMidia.Midia = (byte[])dtMidia.Rows[i]["midia"];

                        novaPublicacao.Midias.Add(novaMidia);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DataComentario is kept as the column's text and is not parsed, so any date format passes
        /// through.
        /// </summary>
        private static void MontarComentarioFacebook(DataTable dtComentario, PublicacaoFacebook novaPublicacao)
        {
            try
            {
                if (dtComentario.Rows.Count > 0)
                {
                    for (int i = 0; i < dtComentario.Rows.Count; i++)
                    {
                        ComentarioFacebook novoComentario = new ComentarioFacebook
                        {
                            IDPublicacao = dtComentario.Rows[i]["id_publicacao"].ToString(),
                            IDFacebook = dtComentario.Rows[i]["id_facebook"].ToString(),
                            Nome = dtComentario.Rows[i]["nome"].ToString(),
                            Descricao = dtComentario.Rows[i]["descricao"].ToString(),
                            UrlImagem = dtComentario.Rows[i]["url_imagem"].ToString(),
                            UrlVideo = dtComentario.Rows[i]["url_video"].ToString(),
                            DataComentario = dtComentario.Rows[i]["data_comentario"].ToString()
                        };
                        // Image bytes are copied only when present, while url_imagem and url_video
                        // were already copied unconditionally above.
                        if (!string.IsNullOrEmpty(dtComentario.Rows[i]["imagem"].ToString()))
                            novoComentario.Imagem = (byte[])dtComentario.Rows[i]["imagem"];

                        novaPublicacao.Comentarios.Add(novoComentario);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Resolves each id_seguidor through GetPerfilFacebookById and appends a short profile to
        /// Seguidores. Unresolved ids add nothing, and each row costs one DAL call.
        /// </summary>
        private static void MontarSeguidorFacebook(DataTable dtSeguidor, PerfilFacebook novoperfil, RedesSociaisDAL dal)
        {
            try
            {
                if (dtSeguidor.Rows.Count > 0)
                {
                    for (int i = 0; i < dtSeguidor.Rows.Count; i++)
                    {
                        MontarSomentePerfilSeguidorFacebook(dal.GetPerfilFacebookById(dtSeguidor.Rows[i]["id_seguidor"].ToString()), novoperfil);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets only id, name, alvo and photo URL from row 0. alvo is converted with no null check,
        /// while foto_perfil is copied only when its text form is non-empty.
        /// </summary>
        private static void MontarSomentePerfilSeguidorFacebook(DataTable dtSeguidorPerfil, PerfilFacebook novoperfil)
        {
            try
            {
                if (dtSeguidorPerfil.Rows.Count > 0)
                {
                    PerfilFacebook seguidor = new PerfilFacebook
                    {
                        IDFacebook = dtSeguidorPerfil.Rows[0]["id_facebook"].ToString(),
                        Nome = dtSeguidorPerfil.Rows[0]["nome"].ToString(),
                        Alvo = Convert.ToBoolean(dtSeguidorPerfil.Rows[0]["alvo"]),
                        UrlFotoPerfil = dtSeguidorPerfil.Rows[0]["url_fotoperfil"].ToString()
                    };

                    if (!string.IsNullOrEmpty(dtSeguidorPerfil.Rows[0]["foto_perfil"].ToString()))
                        seguidor.FotoPerfil = (byte[])dtSeguidorPerfil.Rows[0]?["foto_perfil"];

                    novoperfil.Seguidores.Add(seguidor);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads id_amigo from each row of dtSeguidor, looks the profile up with
        /// GetPerfilFacebookById and adds a short entry to Amigos. As with followers, there is one
        /// DAL call per row and unresolved ids are skipped.
        /// </summary>
        private static void MontarAmigoFacebook(DataTable dtSeguidor, PerfilFacebook novoperfil, RedesSociaisDAL dal)
        {
            try
            {
                if (dtSeguidor.Rows.Count > 0)
                {
                    for (int i = 0; i < dtSeguidor.Rows.Count; i++)
                    {
                        MontarSomentePerfilAmigoFacebook(dal.GetPerfilFacebookById(dtSeguidor.Rows[i]["id_amigo"].ToString()), novoperfil);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a friend entry from row 0 with id, name, alvo and photo URL only. No photo bytes
        /// are read, so FotoPerfil stays at its default.
        /// </summary>
        private static void MontarSomentePerfilAmigoFacebook(DataTable dtSeguidorPerfil, PerfilFacebook novoperfil)
        {
            try
            {
                if (dtSeguidorPerfil.Rows.Count > 0)
                {
                    PerfilFacebook amigo = new PerfilFacebook
                    {
                        IDFacebook = dtSeguidorPerfil.Rows[0]["id_facebook"].ToString(),
                        Nome = dtSeguidorPerfil.Rows[0]["nome"].ToString(),
                        Alvo = Convert.ToBoolean(dtSeguidorPerfil.Rows[0]["alvo"]),
                        UrlFotoPerfil = dtSeguidorPerfil.Rows[0]["url_fotoperfil"].ToString()
                    };

                    novoperfil.Amigos.Add(amigo);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds one Educacao per row to OndeEstudou; the instituicao column feeds the Intituicao
        /// property. All four values are plain text, so DBNull gives empty strings rather than
        /// errors.
        /// </summary>
        private static void MontarEducacaoFacebook(DataTable dtEducacao, PerfilFacebook novoperfil)
        {
            try
            {
                if (dtEducacao.Rows.Count > 0)
                {
                    for (int i = 0; i < dtEducacao.Rows.Count; i++)
                    {
                        Educacao novaEducacao = new Educacao
                        {
                            IDFacebook = dtEducacao.Rows[i]["id_facebook"].ToString(),
                            Intituicao = dtEducacao.Rows[i]["instituicao"].ToString(),
                            Curso = dtEducacao.Rows[i]["curso"].ToString(),
                            Periodo = dtEducacao.Rows[i]["periodo"].ToString()
                        };
                        novoperfil.OndeEstudou.Add(novaEducacao);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Each row becomes a MembroFamilia in MembrosFamilia. IDMembro is kept as text and no
        /// profile lookup is made for it, so only the stored name and parentesco are available.
        /// </summary>
        private static void MontarMembroFamiliaFacebook(DataTable dtFamilia, PerfilFacebook novoperfil)
        {
            try
            {
                if (dtFamilia.Rows.Count > 0)
                {
                    for (int i = 0; i < dtFamilia.Rows.Count; i++)
                    {
                        MembroFamilia novaFamilia = new MembroFamilia
                        {
                            IDFacebook = dtFamilia.Rows[i]["id_facebook"].ToString(),
                            Parentesco = dtFamilia.Rows[i]["parentesco"].ToString(),
                            Nome = dtFamilia.Rows[i]["nome"].ToString(),
                            IDMembro = dtFamilia.Rows[i]["id_membro"].ToString()
                        };
                        novoperfil.MembrosFamilia.Add(novaFamilia);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies tipo and nome as text per row into LocaisOndeMorou. An empty table leaves the
        /// list as it was.
        /// </summary>
        private static void MontarOndeMorouFacebook(DataTable dtOndeMorou, PerfilFacebook novoperfil)
        {
            try
            {
                if (dtOndeMorou.Rows.Count > 0)
                {
                    for (int i = 0; i < dtOndeMorou.Rows.Count; i++)
                    {
                        LocalOndeMorou newLocal = new LocalOndeMorou
                        {
                            IDFacebook = dtOndeMorou.Rows[i]["id_facebook"].ToString(),
                            Tipo = dtOndeMorou.Rows[i]["tipo"].ToString(),
                            Nome = dtOndeMorou.Rows[i]["nome"].ToString()
                        };
                        novoperfil.LocaisOndeMorou.Add(newLocal);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Each row adds one Trabalho with company, role, period and place, all copied as text, so
        /// none of these columns can make the mapping throw on DBNull.
        /// </summary>
        private static void MontarOndeTrabalhouFacebook(DataTable dtTrabalho, PerfilFacebook novoperfil)
        {
            try
            {
                if (dtTrabalho.Rows.Count > 0)
                {
                    for (int i = 0; i < dtTrabalho.Rows.Count; i++)
                    {
                        Trabalho newTrabalho = new Trabalho
                        {
                            IDFacebook = dtTrabalho.Rows[i]["id_facebook"].ToString(),
                            Empresa = dtTrabalho.Rows[i]["empresa"].ToString(),
                            Cargo = dtTrabalho.Rows[i]["cargo"].ToString(),
                            Periodo = dtTrabalho.Rows[i]["periodo"].ToString(),
                            Local = dtTrabalho.Rows[i]["local"].ToString()
                        };
                        novoperfil.OndeTrabalhou.Add(newTrabalho);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// One DAL serves all three reads, run in the order Facebook, Instagram, Twitter. Each
        /// tuple element is null when its query returns no rows, so a caller with only Instagram
        /// data gets (null, list, null). Any exception, including a decryption or JSON failure,
        /// stops the method before the later reads and is rethrown unchanged.
        /// </summary>
        public static (List<PerfilFacebook> perfisFacebook, List<PerfilInstagram> perfisInstagram, List<PerfilTwitter> perfisTwitter) GetAlvosRedesSociais(BancoTemporario bancoTemporarioRedesSociais)
        {
            try
            {
                RedesSociaisDAL dal = new RedesSociaisDAL(bancoTemporarioRedesSociais);
                List<PerfilFacebook> alvosFacebook = GetAlvosFacebook(dal);
                List<PerfilInstagram> alvosInstagram = GetAlvosInstagram(dal);
                List<PerfilTwitter> alvosTwitter = GetAlvosTwitter(dal);

                return (alvosFacebook, alvosInstagram, alvosTwitter);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #endregion
    }
}
