/*
 * Business operations for face photos, each delegating to a FotoFaceDAL built over a
 * caller-supplied DBHelper or connection. The attribute-based Inserir overloads scan an entity's
 * or link's model for FotoIdentificacao attributes. They parse each stored JSON value into a
 * FotoFace, insert the ones with ID 0 and write the serialized face back into the attribute JSON.
 * The read methods turn DAL tables into dictionaries keyed by face id, including a 128-value
 * feature vector per face. The comparison method re-fetches each matched face and its owning
 * entity or link. Most methods rethrow failures as a plain Exception carrying only the original
 * message.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    public static class FotoFaceBO
    {
        /// <summary>
        /// Uses the caller's DBHelper and passes false as the last argument of the DAL insert, like
        /// the other inserts here.
        /// </summary>
        public static void Inserir(_solrezo.Caseboard.Entities.FotoFace fotoFace, _solrezo.Caseboard.Entities.Usuario usuario,
            _solrezo.Caseboard.DAL.DBHelper dbHelper)
        {
            try
            {
                FotoFaceDAL dal = new(dbHelper);
                dal.Inserir(fotoFace, usuario, false);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Modifies jAtributos in place and returns the same object. Only faces whose parsed ID is
        /// 0 are inserted and written back.
        /// </summary>
        public static JObject Inserir(_solrezo.Caseboard.Entities.Entidade entidade, JObject jAtributos, _solrezo.Caseboard.Entities.Usuario usuario,
            _solrezo.Caseboard.DAL.DBHelper dbHelper)
        {
            FotoFaceDAL dal = new(dbHelper);

            int inseriuFoto = 0;

            foreach (AtributoModelo am in entidade.EntidadeModelo.Atributos.Where(X => X.Tipo == TipoDeDado.FotoIdentificacao))
            {
                if (am != null)
                {
                    AtributoHelperGetParametros parameters = new AtributoHelperGetParametros();
                    parameters.RetornarComoString = true;
                    parameters.AtributoModelo = am;

                    // A missing attribute value gives null through ?., so that attribute is
                    // skipped.
                    string jString = AtributoHelper.GetValorAtributo(jAtributos, parameters)?.ToString();

                    if (!string.IsNullOrEmpty(jString))
                    {
                        FotoFace ff = new FotoFace();

                        // JObject.Parse throws on malformed JSON. The exception is not caught in
                        // this overload, so it reaches the caller unchanged.
                        ff.FromJObject(JObject.Parse(jString));

                        ff.ObjetoID = entidade.IdBanco;
                        ff.TipoObjeto = TipoObjeto.Entidade;
                        ff.NomeAtributo = am.Nome;

                        // ID 0 marks a face not yet stored. Faces that already have an ID are
                        // bound to the entity in memory but are neither inserted nor rewritten.
                        if (ff.ID == 0)
                        {
                            inseriuFoto++;
                            dal.Inserir(ff, usuario, false);

                            // The saved face replaces the attribute value as JSON from
                            // ToJObject(true), with hashing turned off for this write.
                            AtributoHelperSetParametros setParameters = new AtributoHelperSetParametros { AtributoModelo = am, ValorAtributo = ff.ToJObject(true).ToString(), GerarHash = false };
                            _ = AtributoHelper.SetValorAtributo(jAtributos, setParameters);
                        }
                    }
                }
            }

            return jAtributos;
        }

        /// <summary>
        /// Follows the same steps as the entity overload, but reads the attributes from the link.
        /// The write-back leaves GerarHash at its default.
        /// </summary>
        public static void Inserir(Ligacao ligacao, _solrezo.Caseboard.Entities.Usuario usuario, _solrezo.Caseboard.DAL.DBHelper dbHelper)
        {
            try
            {
                FotoFaceDAL dal = new(dbHelper);

                int inseriuFoto = 0;

                JObject jAtributos = ligacao.GetJAtributos();

                foreach (AtributoModelo am in ligacao.LigacaoModelo.Atributos.Where(X => X.Tipo == TipoDeDado.FotoIdentificacao))
                {
                    if (am != null)
                    {
                        AtributoHelperGetParametros parameters = new AtributoHelperGetParametros();
                        parameters.RetornarComoString = true;
                        parameters.AtributoModelo = am;

                        string jString = AtributoHelper.GetValorAtributo(jAtributos, parameters)?.ToString();

                        if (!string.IsNullOrEmpty(jString))
                        {
                            FotoFace ff = new FotoFace();

                            ff.FromJObject(JObject.Parse(jString));

                            ff.ObjetoID = ligacao.IdBanco;
                            ff.TipoObjeto = TipoObjeto.Ligacao;
                            ff.NomeAtributo = am.Nome;

                            if (ff.ID == 0)
                            {
                                inseriuFoto++;
                                dal.Inserir(ff, usuario, false);

                                AtributoHelperSetParametros setParameters = new AtributoHelperSetParametros { AtributoModelo = am, ValorAtributo = ff.ToJObject(true).ToString() };
                                _ = AtributoHelper.SetValorAtributo(jAtributos, setParameters);
                            }
                        }
                    }
                }

                // The link's attributes are stored back only when at least one face was inserted,
                // so untouched links are not rewritten.
                if (inseriuFoto > 0)
                {
                    ligacao.SetJAtributos(jAtributos, true);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Loads every face from the analysis server into a dictionary keyed by face id. A repeated
        /// id would make Dictionary.Add throw, which surfaces as the wrapped Exception.
        /// </summary>
        public static Dictionary<int, FotoFace> GetFacesDoBanco(_solrezo.Caseboard.Entities.Conexao conexaoServidorAnalise)
        {
            Dictionary<int, FotoFace> dic_retorno_faces = new();

            try
            {
                FotoFaceDAL dal = new(conexaoServidorAnalise);

                DataTable dt_faces = dal.GetFacesDoBanco();

                foreach (DataRow dr in dt_faces.Rows)
                {
                    // TipoObjeto is cast from the integer column. The direct byte[] cast throws
                    // InvalidCastException if foto is DBNull.
                    FotoFace ff = new()
                    {
                        ID = Convert.ToInt32(dr["id"]),
                        ObjetoID = Convert.ToInt32(dr["idobjeto"]),
                        TipoObjeto = (TipoObjeto)Convert.ToInt32(dr["tipoobjeto"]),
                        NomeAtributo = dr["nomeatributo"].ToString(),
                        ImagemFace = (byte[])dr["foto"],
                        Features = GetFeatures(dr)
                    };

                    dic_retorno_faces.Add(ff.ID, ff);
                }

                return dic_retorno_faces;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reads feature columns f001 to f128 in order: i = 0 formats as "f001" and i = 127 as
        /// "f128", padded to three digits by the 000 format.
        /// </summary>
        private static float[] GetFeatures(DataRow dr)
        {
            float[] tempF = new float[128];

            for (int i = 0; i < tempF.Length; i++)
            {
                tempF[i] = Convert.ToSingle(dr[$"f{(i + 1):000}"]);
            }

            return tempF;
        }

        public static _solrezo.Caseboard.Entities.FotoFace Recuperar(int idFotoface, _solrezo.Caseboard.Entities.ConexaoCaseboard conexao)
        {
            try
            {
                FotoFaceDAL fdal = new FotoFaceDAL(conexao);
                return fdal.Recuperar(idFotoface);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Delegates to the DAL, which receives the face, its new object id and the user.
        /// </summary>
        public static void AtualizarIDObjeto(FotoFace fotoFace, int idObjeto, Entities.Usuario usuario,
            Entities.ConexaoCaseboard conexao)
        {
            try
            {
                FotoFaceDAL fdal = new FotoFaceDAL(conexao);
                fdal.AtualizarIDObjeto(fotoFace, idObjeto, usuario);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static void Excluir(_solrezo.Caseboard.Entities.FotoFace fotoface, Entities.Usuario usuario,
            _solrezo.Caseboard.Entities.ConexaoCaseboard conexao)
        {
            try
            {
                FotoFaceDAL fdal = new FotoFaceDAL(conexao);
                fdal.Excluir(fotoface, usuario);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Passes false so the caller's DBHelper connection is left open for further work.
        /// </summary>
        public static void Excluir(int idObjeto, string nomeAtributo, _solrezo.Caseboard.Entities.Usuario usuario,
            _solrezo.Caseboard.DAL.DBHelper dbHelper)
        {
            try
            {
                FotoFaceDAL dal = new(dbHelper);
                bool fecharConexao = false;
                dal.Excluir(idObjeto, nomeAtributo, usuario, fecharConexao);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Creates a new DBHelper on the analysis-server connection and passes true, so that
        /// connection is closed after the delete.
        /// </summary>
        public static void ExcluirPelosIdsDosObjetos(string objetosIDS, _solrezo.Caseboard.Entities.Usuario usuario,
            _solrezo.Caseboard.Entities.ConexaoCaseboard conexao)
        {
            try
            {
                DBHelper helper = new(conexao.ConexaoServidorAnalise);

                ExcluirPelosIdsDosObjetos(objetosIDS, usuario, helper, true);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Despite the plural name, this overload takes one id and calls ExcluirPeloIdDoObjeto,
        /// passing the same helper a second time.
        /// </summary>
        public static void ExcluirPelosIdsDosObjetos(int idEntidade, _solrezo.Caseboard.Entities.Usuario usuario, _solrezo.Caseboard.DAL.DBHelper helper)
        {
            try
            {
                FotoFaceDAL fdal = new(helper);
                fdal.ExcluirPeloIdDoObjeto(idEntidade, usuario, helper);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The id string goes to the DAL as is. The connection is closed afterwards unless the
        /// caller passes false.
        /// </summary>
        public static void ExcluirPelosIdsDosObjetos(string objetosIDS, _solrezo.Caseboard.Entities.Usuario usuario,
            _solrezo.Caseboard.DAL.DBHelper helper, bool fecharConexao = true)
        {
            try
            {
                FotoFaceDAL fdal = new(helper);
                fdal.ExcluirPelosIdsDosObjetos(objetosIDS, usuario, fecharConexao);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static void ExcluirPorAtributoDoObjeto(_solrezo.Caseboard.Entities.Entidade entidade,
            _solrezo.Caseboard.Entities.AtributoModelo atributoModelo, _solrezo.Caseboard.Entities.Usuario usuario,
            _solrezo.Caseboard.Entities.ConexaoCaseboard conexao)
        {
            try
            {
                FotoFaceDAL fdal = new FotoFaceDAL(conexao);
                fdal.ExcluirPorAtributoDoObjeto(entidade, atributoModelo, usuario);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The DAL returns rows with idface and metrica. Each face is then fetched again by id, and
        /// its owner is loaded from TipoObjeto: Entidade goes to EntidadeBO, and every other type
        /// goes to LigacaoBO. Rows whose face is no longer found are skipped, and the result keeps
        /// the DAL's row order.
        /// </summary>
        public static List<FotoFaceSemelhanca> GetComparacaoComBancoDeFotos(_solrezo.Caseboard.Entities.FotoFace foto,
            double tolerancia, double corte, int limite,
            _solrezo.Caseboard.Entities.Modelo modelo,
            _solrezo.Caseboard.Entities.Usuario usuario,
            _solrezo.Caseboard.Entities.Ferramenta ferramenta, string ipMaquina, _solrezo.Caseboard.Entities.ConexaoCaseboard conexao)
        {
            try
            {
                FotoFaceDAL fdal = new FotoFaceDAL(conexao);

                DataTable dtRetorno = fdal.GetComparacaoComBancoDeFotos(foto, tolerancia, corte, limite, usuario, ferramenta, ipMaquina);

                List<FotoFaceSemelhanca> listaComparada = new List<FotoFaceSemelhanca>();

                foreach (DataRow dr in dtRetorno.Rows)
                {
                    (int idFaceBd, double metrica, byte[] fotoface) = (
                        (int)dr["idface"],
                        (double)dr["metrica"],
                        (byte[])dr["fotoface"]
                        );

                    FotoFaceSemelhanca ffs = new FotoFaceSemelhanca();
                    ffs.Semelhanca = (double)dr["metrica"];
                    ffs.Face = Recuperar(idFaceBd, conexao);

                    if (ffs.Face != null)
                    {
                        ffs.ObjetoFotoFace = ffs.Face.TipoObjeto == TipoObjeto.Entidade ? EntidadeBO.RecuperarEntidadePeloID(ffs.Face.ObjetoID, modelo, usuario, conexao) : LigacaoBO.RecuperaLigacaoPeloID(ffs.Face.ObjetoID, modelo, usuario, conexao);
                        listaComparada.Add(ffs);
                    }
                }

                return listaComparada;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns face id to stored image for the rows the DAL marks for reprocessing. This
        /// overload takes a plain Conexao and leaves out the owning object id.
        /// </summary>
        public static Dictionary<int, byte[]> GetImagensParaReprocessar(_solrezo.Caseboard.Entities.Conexao conexao)
        {
            Dictionary<int, byte[]> dic_retorno_faces = new();

            try
            {
                FotoFaceDAL fdal = new FotoFaceDAL(conexao);

                DataTable dt_faces = fdal.GetImagensParaReprocessar();

                foreach (DataRow dr in dt_faces.Rows)
                {
                    dic_retorno_faces.Add(Convert.ToInt32(dr["id"]), (byte[])dr["foto"]);
                }

                return dic_retorno_faces;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same query as the Conexao overload, but each value also carries the idobjeto of the
        /// face's owner.
        /// </summary>
        public static Dictionary<int, (int idobjeto, byte[] fotoface)> GetImagensParaReprocessar(_solrezo.Caseboard.Entities.ConexaoCaseboard conexao)
        {
            Dictionary<int, (int, byte[])> dic_retorno_faces = new();

            try
            {
                FotoFaceDAL fdal = new FotoFaceDAL(conexao);

                DataTable dt_faces = fdal.GetImagensParaReprocessar();

                foreach (DataRow dr in dt_faces.Rows)
                {
                    dic_retorno_faces.Add(Convert.ToInt32(dr["id"]), (Convert.ToInt32(dr["idobjeto"]), (byte[])dr["foto"]));
                }

                return dic_retorno_faces;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends each face to the DAL one at a time. The finally block closes the helper's
        /// connection unless it is already Closed, whether the loop finishes, fails or the
        /// dictionary is empty.
        /// </summary>
        public static void AlterarFaces(Dictionary<int, FotoFace> listaAtualizar, _solrezo.Caseboard.Entities.ConexaoCaseboard conexao)
        {
            FotoFaceDAL fdal = new FotoFaceDAL(conexao);

            try
            {
                foreach (KeyValuePair<int, _solrezo.Caseboard.Entities.FotoFace> item in listaAtualizar)
                {
                    fdal.Alterar(item);
                }
                return;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (fdal.Helper.ConexaoStatus != System.Data.ConnectionState.Closed)
                    fdal.Helper.ConexaoFechar();
            }
        }

        /// <summary>
        /// Returns the face count the DAL reports for the analysis server. Exceptions pass through
        /// unchanged.
        /// </summary>
        public static int GetContagemDeFaces(_solrezo.Caseboard.Entities.Conexao conexaoServidorAnalise)
        {
            try
            {
                FotoFaceDAL fdal = new FotoFaceDAL(conexaoServidorAnalise);

                return fdal.GetContagemDeFaces();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
