/*
 * Saves digital records (image, template and file data) that belong to records and links, and
 * loads all stored digitals back for comparison in memory. The entity and link overloads of
 * Inserir walk the model's Digital-typed attributes and parse each JSON value into a Digital. Each
 * one is stamped with the owner's database ID, owner type and attribute name, and only those with
 * no ID yet are inserted through DigitalDAL. Each inserted digital is serialized back into the
 * attribute JSON. The comparison method turns each table row into a Digital and writes one audit
 * entry for success or one for failure.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    public static class DigitalBO
    {
        #region RealIris

        //Realiza a inserção da digital
        public static void Inserir(Digital digital, Usuario usuario, Conexao conexao)
        {
            #region Server

            // A new DBHelper is built from the connection, so this overload runs on its own helper
            // rather than one shared with the caller.
            DBHelper helper = new DBHelper(conexao);
            DigitalDAL digitalDAL = new DigitalDAL(usuario, helper);
            digitalDAL.Inserir(digital, usuario, false);

            #endregion //Server
        }

        //Realiza a inserção da digital
        public static JObject Inserir(Entidade entidade, JObject jAtributos, Usuario usuario, DBHelper helper)
        {
            DigitalDAL digitalDAL = new DigitalDAL(usuario, helper);

            int digitaisInseridas = 0;

            // Only attributes whose type is Digital are visited, so a model with none leaves
            // jAtributos untouched.
            foreach (AtributoModelo atributoModelo in entidade.EntidadeModelo.Atributos.Where(X => X.Tipo == TipoDeDado.Digital))
            {
                if (atributoModelo != null)
                {
                    AtributoHelperGetParametros gt = new AtributoHelperGetParametros();
                    gt.RetornarComoString = true;
                    gt.AtributoModelo = atributoModelo;
                    // The model's discriminator attributes and the object name go into the lookup,
                    // so the value is read the same way the link overload's lookup cannot, since
                    // that overload passes neither.
                    gt.AtributosDiscriminadores = entidade.EntidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList();
                    gt.NomeObjeto = entidade.EntidadeModelo.Nome;
                    string? valorDigital = AtributoHelper.GetValorAtributo(jAtributos, gt)?.ToString();

                    if (!string.IsNullOrEmpty(valorDigital))
                    {
                        #region Adiciona a digital ao array de digitais inseridas
                        Digital digital = new Digital();
                        // The attribute value must be valid JSON; JObject.Parse throws on anything
                        // else, and the exception leaves this method.
                        digital.FromJObject(JObject.Parse(valorDigital));

                        // The owner fields are always overwritten from the entity and attribute,
                        // whatever the JSON held.
                        digital.ObjetoID = entidade.IdBanco;
                        digital.TipoObjeto = TipoObjeto.Entidade;
                        digital.NomeAtributo = atributoModelo.Nome;

                        // An ID of 0 marks a digital that is not stored yet; any non-zero ID skips
                        // both the insert and the rewrite of the attribute.
                        if (digital.ID == 0)
                        {
                            digitaisInseridas++;

                            digitalDAL.Inserir(digital, usuario, false);

                            AtributoHelperSetParametros st = new AtributoHelperSetParametros();
                            st.AtributoModelo = atributoModelo;
                            st.AtributosDiscriminadores = entidade.EntidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList();
                            st.GerarHash = false;
                            // The digital as it stands after the insert replaces the attribute's
                            // JSON value, with no hash generated.
                            st.ValorAtributo = digital.ToJObject().ToString();
                            AtributoHelper.SetValorAtributo(jAtributos, st);
                        }
                        #endregion //Adiciona a digital ao array de digitais inseridas
                    }
                }
            }

            // This is the same JObject that was passed in, changed in place; nothing is written
            // back to the entity here, so the caller must store it.
            return jAtributos;
        }

        // Realiza a inserção da digital na ligação
        public static void Inserir(Ligacao ligacao, Usuario usuario, DBHelper helper)
        {
            try
            {
                DigitalDAL digitalDAL = new DigitalDAL(usuario, helper);

                int irisInseridas = 0;

                // The link's attributes are read into a JObject, changed in place below, and saved
                // to the link only at the end.
                JObject jAtributos = ligacao.GetJAtributos();

                foreach (AtributoModelo atributoModelo in ligacao.LigacaoModelo.Atributos.Where(X => X.Tipo == TipoDeDado.Digital))
                {
                    if (atributoModelo != null)
                    {
                        AtributoHelperGetParametros gt = new AtributoHelperGetParametros();
                        gt.RetornarComoString = true;
                        gt.AtributoModelo = atributoModelo;
                        
                        // Unlike the entity overload, the lookup gets no discriminator attributes
                        // or object name.
                        string? valorImagem = AtributoHelper.GetValorAtributo(jAtributos, gt)?.ToString();

                        if (!string.IsNullOrEmpty(valorImagem))
                        {
                            #region Adiciona a digital ao array de digitais inseridas
                            Digital digital = new Digital();
                            digital.FromJObject(JObject.Parse(valorImagem));

                            digital.ObjetoID = ligacao.IdBanco;
                            // The type is Ligacao here because the owner is a link, so stored
                            // rows for links are kept apart from those of records.
                            digital.TipoObjeto = TipoObjeto.Ligacao;
                            digital.NomeAtributo = atributoModelo.Nome;

                            if (digital.ID == 0)
                            {
                                irisInseridas++;

                                // Inserts run one by one, so if a later attribute fails to parse
                                // or insert, the earlier rows stay inserted while the link's JSON
                                // is never updated.
                                digitalDAL.Inserir(digital, usuario, false);

                                AtributoHelperSetParametros st = new AtributoHelperSetParametros();
                                st.AtributoModelo = atributoModelo;
                                st.ValorAtributo = digital.ToJObject().ToString();
                                AtributoHelper.SetValorAtributo(jAtributos, st);
                            }
                            #endregion //Adiciona a digital ao array de digitais inseridas
                        }
                    }
                }

                // The link is written back only when at least one digital was inserted; with none
                // inserted the link is left unchanged.
                if (irisInseridas > 0)
                    ligacao.SetJAtributos(jAtributos, true);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Comparação

        //Retorna os digitais para comparação em memória
        public static List<Digital> GetDigitaisComparacao(Usuario usuario, Ferramenta ferramenta, string ipMaquina, Conexao conexao)
        {
            // The log helper is created before the try block so the catch block can still write
            // the error audit entry.
            LogDAL helper = new LogDAL(conexao);

            try
            {
                List<Digital> listaDigitais = new List<Digital>();

                DigitalDAL digitalDAL = new DigitalDAL(usuario, conexao);

                // The table holds every stored digital with no filter, and all of it is loaded
                // into memory.
                DataTable tabelaDigitais = digitalDAL.GetDigitais();

                foreach(DataRow row in tabelaDigitais.Rows)
                {
                    Digital digital = new Digital();
                    // The direct casts require exact types: id must hold a long, tipoobjeto an
                    // int, and imagem and template byte arrays. A DBNull or another numeric type
                    // throws, and the catch block logs that as an error.
                    digital.ID = (long)row["id"];
                    digital.DataCriacao = Convert.ToDateTime(row["datacriacao"]);
                    digital.ObjetoID = Convert.ToInt32(row["idobjeto"]);
                    digital.TipoObjeto = (TipoObjeto)(int)row["tipoobjeto"];
                    digital.NomeAtributo = row["nomeatributo"].ToString();
                    digital.Imagem = (byte[])row["imagem"];
                    digital.NomeArquivo = row["nomearquivo"].ToString();
                    digital.CaminhoCompletoArquivo = row["caminhocompleto"].ToString();
                    digital.Template = (byte[])row["template"];
                    listaDigitais.Add(digital);
                }

                // The success entry is written only after every row has converted, with empty
                // detail text.
                helper.AdicionarLogAuditoria(
                    usuario.UsuarioID,
                    usuario.Login,
                    null,
                    Lang.Label("Digital"),
                    Lang.Label("Pesquisar"),
                    Lang.Message("Pesquisando_Digitais"),
                    Convert.ToInt32(ferramenta),
                    Lang.Label("Sucesso"),
                    ipMaquina,
                    "",
                    conexao);

                return listaDigitais;
            }
            catch (Exception ex)
            {
                // The error entry carries the exception message as its detail, and the rethrow
                // keeps the original stack trace.
                helper.AdicionarLogAuditoria(
                    usuario.UsuarioID,
                    usuario.Login,
                    null,
                    Lang.Label("Digital"),
                    Lang.Label("Pesquisar"),
                    Lang.Message("Pesquisando_Digitais"),
                    Convert.ToInt32(ferramenta),
                    Lang.Label("Erro"),
                    ipMaquina,
                    ex.Message,
                    conexao);

                throw;
            }
        }

        //Retorna o total de digitais do banco
        public static int GetQuantidadeDigitaisNoBanco(Usuario usuario, Conexao conexao)
        {
            DBHelper helper = new DBHelper(conexao);

            try
            {
                DigitalDAL irisDAL = new DigitalDAL(usuario, helper);
                // The count comes straight from the DAL on a helper built for this call alone.
                return irisDAL.GetQuantidadeDigitaisNoBanco();
            }
            catch
            {
                throw;
            }
            finally
            {
                helper = null;
            }
        }

        #endregion //Comparação
    }
}
