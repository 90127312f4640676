/*
 * Converts workflow models, folder trees, Colab keys, users, authentications and requests, and
 * visual search requests between domain objects and Newtonsoft JObject/JArray trees. Each
 * serializer builds fresh JSON nodes field by field, and the matching deserializer reads the same
 * key names back, so a key renamed on one side must be renamed on the other. Deserializers cast
 * tokens directly, so a required key that is absent or of the wrong JSON type makes them throw
 * rather than fall back to a default. The search request path first serializes the board with its
 * visual entities and links, then appends conditions to that same object, looking up semantic
 * types in the global App.Modelo.
 */
using DlibDotNet;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Ink;

namespace _solrezo.Caseboard.UI.Analise
{
    static public partial class Serializador
    {
        /// <summary>Key of the Colab keys, requests and authentications (a placeholder, like the other keys of this class).</summary>
        public const string CHAVE_ENCRIPTACAO = "<CHAVE_ENCRIPTACAO>";

        #region Workflow
        /// <summary>
        /// Writes each folder of PastasWorkFlow, in list order, as an object with the lowercase
        /// keys "id", "pastapaiid" and "nome", and stores the array under "EstruturaDePastas",
        /// replacing any value already there; DesserializarEstruturaDePastasWorkFlow reads exactly
        /// these keys.
        /// </summary>
        static void SerializarEstruturaDePastasDoModelo(ModeloWorkFlow modelo, Newtonsoft.Json.Linq.JObject jModelo)
        {
            Newtonsoft.Json.Linq.JArray jArrayPastas = new Newtonsoft.Json.Linq.JArray();

            foreach (PastaEstrutura pasta in modelo.PastasWorkFlow)
            {
                Newtonsoft.Json.Linq.JObject jPasta = new Newtonsoft.Json.Linq.JObject();
                jPasta["id"] = pasta.ID;
                jPasta["pastapaiid"] = pasta.PastaPaiID;
                jPasta["nome"] = pasta.Nome;
                jArrayPastas.Add(jPasta);
            }

            jModelo["EstruturaDePastas"] = jArrayPastas;
        }

        /// <summary>
        /// Fills an existing model in place. EstruturaDePastas, Descricao and Diagrama are
        /// required; CamposIniciais and CamposFinais fall back to empty lists; Tipo, Padrao,
        /// AplicarPadrao, Sequencial and Nome are written only when present, so an absent key
        /// leaves the model's current value untouched.
        /// </summary>
        static public void DesserializarWorkFlow(ModeloWorkFlow modeloWorkFlow, Newtonsoft.Json.Linq.JObject jWorkFlow)
        {
            DesserializarEstruturaDePastasWorkFlow(modeloWorkFlow, (Newtonsoft.Json.Linq.JArray)jWorkFlow["EstruturaDePastas"]);

            modeloWorkFlow.Descricao = jWorkFlow["Descricao"].ToString();
            // The explicit JToken-to-byte[] conversion accepts a bytes token or a base64 string.
            modeloWorkFlow.Diagrama = (byte[])jWorkFlow["Diagrama"];

            modeloWorkFlow.CamposIniciais = DesserializarCampos(jWorkFlow, "CamposIniciais");
            modeloWorkFlow.CamposFinais = DesserializarCampos(jWorkFlow, "CamposFinais");

            // Tipo is stored as a number and cast to the enum without range checking, so a stored
            // 2 becomes (TipoWorkflow)2 even if no member has that value.
            if (jWorkFlow["Tipo"] != null)
                modeloWorkFlow.Tipo = (TipoWorkflow)Convert.ToInt32(jWorkFlow["Tipo"]);

            if (jWorkFlow["Padrao"] != null)
                modeloWorkFlow.Padrao = jWorkFlow["Padrao"].ToString();
            if (jWorkFlow["AplicarPadrao"] != null)
                modeloWorkFlow.AplicarPadrao = (bool)jWorkFlow["AplicarPadrao"];
            if (jWorkFlow["Sequencial"] != null)
                modeloWorkFlow.Sequencial = Convert.ToInt32(jWorkFlow["Sequencial"]);
            if (jWorkFlow["Nome"] != null)
                modeloWorkFlow.Nome = jWorkFlow["Nome"].ToString();
        }

        /// <summary>
        /// Never returns null: a missing key yields an empty list. Each element is turned into text
        /// with ToString, so a string element comes back without quotes while a nested object or
        /// array comes back as its JSON text.
        /// </summary>
        static List<string> DesserializarCampos(Newtonsoft.Json.Linq.JObject jWorkFlow, string chave)
        {
            var retorno = new List<string>();

            if (jWorkFlow[chave] == null)
                return retorno;

            foreach (var jToken in (Newtonsoft.Json.Linq.JArray) jWorkFlow[chave])
            {
                retorno.Add(jToken.ToString());
            }

            return retorno;
        }

        /// <summary>
        /// Builds a new list and replaces PastasWorkFlow, unlike
        /// DesserializarEstruturaDePastasWorkflow, which appends to a caller's list. Every element
        /// must be a JSON object or the cast throws. A missing "id" or "pastapaiid" becomes 0,
        /// because Convert.ToInt32 of null returns 0, but a missing "nome" throws on ToString.
        /// </summary>
        static void DesserializarEstruturaDePastasWorkFlow(ModeloWorkFlow modeloWorkFlow, Newtonsoft.Json.Linq.JArray jPastas)
        {
            var pastasEstrutura = new List<PastaEstrutura>();

            foreach (Newtonsoft.Json.Linq.JObject jPasta in jPastas)
            {
                var pasta = new PastaEstrutura
                {
                    ID = Convert.ToInt32(jPasta["id"]),
                    PastaPaiID = Convert.ToInt32(jPasta["pastapaiid"]),
                    Nome = jPasta["nome"].ToString()
                };

                pastasEstrutura.Add(pasta);
            }
            modeloWorkFlow.PastasWorkFlow = pastasEstrutura;
        }

        /// <summary>
        /// Same entry format as SerializarEstruturaDePastasDoModelo, but for a standalone list and
        /// a target object supplied by the caller; keep both writers in step with the two folder
        /// readers.
        /// </summary>
        public static void SerializarEstruturaDePasta(List<PastaEstrutura> pastasEstrutura, Newtonsoft.Json.Linq.JObject jsonPastas)
        {
            Newtonsoft.Json.Linq.JArray jPastas = new Newtonsoft.Json.Linq.JArray();

            foreach (PastaEstrutura pasta in pastasEstrutura)
            {
                Newtonsoft.Json.Linq.JObject jPasta = new Newtonsoft.Json.Linq.JObject();
                jPasta["id"] = pasta.ID;
                jPasta["pastapaiid"] = pasta.PastaPaiID;
                jPasta["nome"] = pasta.Nome;
                jPastas.Add(jPasta);
            }
            jsonPastas["EstruturaDePastas"] = jPastas;
        }

        /// <summary>
        /// Appends to the list it is given instead of replacing it, so passing a non-empty list, or
        /// calling this twice with the same list, leaves duplicate folders. The "EstruturaDePastas"
        /// array must exist in jPastas.
        /// </summary>
        public static void DesserializarEstruturaDePastasWorkflow(List<PastaEstrutura> pastasEstrutura, Newtonsoft.Json.Linq.JObject jPastas)
        {
            foreach (Newtonsoft.Json.Linq.JObject jPasta in (Newtonsoft.Json.Linq.JArray)jPastas["EstruturaDePastas"])
            {
                var pasta = new PastaEstrutura
                {
                    ID = Convert.ToInt32(jPasta["id"]),
                    PastaPaiID = Convert.ToInt32(jPasta["pastapaiid"]),
                    Nome = jPasta["nome"].ToString()
                };

                pastasEstrutura.Add(pasta);
            }
        }
        #endregion Workflow

        #region Colab

        /// <summary>
        /// Nests the key's user as a full object under "UsuarioColab", which
        /// DesserializarChaveColab reads back through DesserializarUsuarioColab.
        /// </summary>
        static public Newtonsoft.Json.Linq.JObject SerializarChaveColab(ChaveColab chaveColab)
        {
            return new Newtonsoft.Json.Linq.JObject
            {
                ["Sigla"] = chaveColab.Sigla,
                ["Instituicao"] = chaveColab.Instituicao,
                ["LicencaID"] = chaveColab.LicencaID,
                ["Database"] = chaveColab.Database,
                ["UsuarioColab"] = SerializarUsuarioColab(chaveColab.UsuarioColab),
            };
        }

        /// <summary>
        /// All four string keys and "UsuarioColab" are required. idChave is passed through as the
        /// user's ID because the user reader ignores the serialized "ID"; with the default argument
        /// the user ID comes back as 0.
        /// </summary>
        public static ChaveColab DesserializarChaveColab(Newtonsoft.Json.Linq.JObject jChave, int idChave = 0)
        {
            return new ChaveColab
            {
                Database = jChave["Database"].ToString(),
                Sigla = jChave["Sigla"].ToString(),
                Instituicao = jChave["Instituicao"].ToString(),
                LicencaID = jChave["LicencaID"].ToString(),
                UsuarioColab = DesserializarUsuarioColab(jChave["UsuarioColab"], idChave),
            };
        }

        /// <summary>
        /// Writes every user field, including "ID", though the matching reader takes the ID from
        /// its parameter instead.
        /// </summary>
        static Newtonsoft.Json.Linq.JObject SerializarUsuarioColab(UsuarioColab usuarioColab)
        {
            return new Newtonsoft.Json.Linq.JObject
            {
                ["ID"] = usuarioColab.ID,
                ["LicencaID"] = usuarioColab.LicencaID,
                ["Login"] = usuarioColab.Login,
                ["Nome"] = usuarioColab.Nome,
                ["Administrador"] = usuarioColab.Administrador,
                ["Email"] = usuarioColab.Email,
                ["Telefone"] = usuarioColab.Telefone,
                ["Sigla"] = usuarioColab.Sigla,
                ["Instituicao"] = usuarioColab.Instituicao
            };
        }

        /// <summary>
        /// The ID is taken from idChave, not from the JSON, so a user serialized with ID 7 and read
        /// back with the default argument gets ID 0. Administrador must be a JSON boolean for the
        /// bool cast, and every string key must be present or ToString throws.
        /// </summary>
        static UsuarioColab DesserializarUsuarioColab(Newtonsoft.Json.Linq.JToken jToken, int idChave = 0)
        {
            return new UsuarioColab
            {
                ID = idChave,
                LicencaID = jToken["LicencaID"].ToString(),
                Administrador = (bool)jToken["Administrador"],
                Login = jToken["Login"].ToString(),
                Nome = jToken["Nome"].ToString(),
                Sigla = jToken["Sigla"].ToString(),
                Instituicao = jToken["Instituicao"].ToString(),
                Telefone = jToken["Telefone"].ToString(),
                Email = jToken["Email"].ToString(),
            };
        }

        /// <summary>
        /// Preserves list order; an empty list yields an empty array.
        /// </summary>
        static Newtonsoft.Json.Linq.JArray SerializarUsuariosColab(List<UsuarioColab> usuarios)
        {
            var jArray = new Newtonsoft.Json.Linq.JArray();

            foreach (var usuario in usuarios)
                jArray.Add(SerializarUsuarioColab(usuario));

            return jArray;
        }

        /// <summary>
        /// Each element must be a JSON object. Users are read without an idChave, so every user in
        /// the returned list has ID 0.
        /// </summary>
        static List<UsuarioColab> DesserializarUsuariosColab(Newtonsoft.Json.Linq.JArray jArray)
        {
            List<UsuarioColab> usuarios = new List<UsuarioColab>();

            foreach (Newtonsoft.Json.Linq.JObject jUsuario in jArray)
            {
                usuarios.Add(DesserializarUsuarioColab(jUsuario));
            }

            return usuarios;
        }

        /// <summary>
        /// Writes four entries; the key is nested through SerializarChaveColab, so its user is
        /// serialized in full.
        /// </summary>
        static public Newtonsoft.Json.Linq.JObject SerializarAutenticacaoColab(AutenticacaoColab autenticacaoColab)
        {
            return new Newtonsoft.Json.Linq.JObject
            {
                ["ConexaoColab"] = SerializarConexao(autenticacaoColab.ConexaoColab),
                ["ChaveColab"] = SerializarChaveColab(autenticacaoColab.ChaveColab),
                ["UsuarioSolicitante"] = autenticacaoColab.UsuarioSolicitante,
                ["Administrador"] = autenticacaoColab.Administrador,
            };
        }

        /// <summary>
        /// Reads back only ConexaoColab and ChaveColab. UsuarioSolicitante and Administrador, which
        /// SerializarAutenticacaoColab writes, are not restored and keep whatever values a new
        /// AutenticacaoColab has, and the key's user gets ID 0.
        /// </summary>
        public static AutenticacaoColab DesserializarAutenticacalColab(Newtonsoft.Json.Linq.JObject jAuth)
        {
            return new AutenticacaoColab
            {
                ConexaoColab = DesserializarConexao((Newtonsoft.Json.Linq.JObject)jAuth["ConexaoColab"]),
                ChaveColab = DesserializarChaveColab((Newtonsoft.Json.Linq.JObject)jAuth["ChaveColab"])
            };
        }

        /// <summary>
        /// UsuarioSolicitante is stored as its ToString text, while the key and the user list are
        /// nested objects.
        /// </summary>
        static public Newtonsoft.Json.Linq.JObject SerializarSolicitacaoColab(SolicitacaoColab solicitacaoColab)
        {
            return new Newtonsoft.Json.Linq.JObject
            {
                ["UsuarioSolicitante"] = solicitacaoColab.UsuarioSolicitante.ToString(),
                ["ChaveColab"] = SerializarChaveColab(solicitacaoColab.ChaveColab),
                ["Usuarios"] = SerializarUsuariosColab(solicitacaoColab.Usuarios),
            };
        }

        /// <summary>
        /// Restores only the key and the user list; UsuarioSolicitante is not read back, and all
        /// user IDs come back as 0.
        /// </summary>
        public static SolicitacaoColab DesserializarSolicitacaoColab(Newtonsoft.Json.Linq.JObject jSolicitacao)
        {
            return new SolicitacaoColab
            {
                ChaveColab = DesserializarChaveColab((Newtonsoft.Json.Linq.JObject)jSolicitacao["ChaveColab"]),
                Usuarios = DesserializarUsuariosColab((Newtonsoft.Json.Linq.JArray)jSolicitacao["Usuarios"])
            };
        }
        #endregion Colab

        /// <summary>
        /// The returned object is the board JSON itself with a "Condicoes" array added, so a reader
        /// sees board fields and conditions side by side at the same level.
        /// </summary>
        static public Newtonsoft.Json.Linq.JObject SerializarPesquisaRequisicao(Board board, ObservableCollection<PesquisaVisualCondicao> pesquisaVisualCondicoes)
        {
            Newtonsoft.Json.Linq.JObject jPesquisaVisual = SerializarBoardRequisicao(board);

            SerializarCondicoesPesquisaRequisicao(jPesquisaVisual, pesquisaVisualCondicoes);

            return jPesquisaVisual;
        }

        /// <summary>
        /// Mutates and returns the object it receives. Each condition's Objeto must be an Objeto
        /// for the Guid cast, Tipo is written as its enum name rather than its number, and
        /// conditions keep their collection order.
        /// </summary>
        static Newtonsoft.Json.Linq.JObject SerializarCondicoesPesquisaRequisicao(Newtonsoft.Json.Linq.JObject jPesquisaVisual, ObservableCollection<PesquisaVisualCondicao> pesquisaVisualCondicoes)
        {
            Newtonsoft.Json.Linq.JArray jCondicoes = new Newtonsoft.Json.Linq.JArray();

            foreach (PesquisaVisualCondicao condicao in pesquisaVisualCondicoes)
            {
                Newtonsoft.Json.Linq.JObject jCondicao = new Newtonsoft.Json.Linq.JObject();
                jCondicao["GuidObjeto"] = ((Objeto)condicao.Objeto).Guid;
                jCondicao["IdCondicao"] = condicao.IdCondicao;
                jCondicao["NomeObjeto"] = condicao.NomeObjeto;
                jCondicao["Tipo"] = condicao.Tipo.ToString();
                jCondicao["EOu"] = condicao.EOu;
                jCondicao["AbreParenteses"] = condicao.AbreParenteses;
                jCondicao["NomeAtributo"] = condicao.Atributo.Nome;
                // Looks up the semantic type in App.Modelo: an Entidade condition searches
                // Entidades, anything else searches Ligacoes, each by NomeObjeto and then by
                // attribute name. FirstOrDefault gives null when nothing matches and the following
                // member access then throws, so every condition's object and attribute must exist
                // by name in the current model.
                jCondicao["TipoSemantico"] = condicao.Objeto is Entidade ?
                    App.Modelo.Entidades.FirstOrDefault(ent => ent.Nome == condicao.NomeObjeto).Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome).TipoSemantico :
                    App.Modelo.Ligacoes.FirstOrDefault(lig => lig.Nome == condicao.NomeObjeto).Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome).TipoSemantico;
                jCondicao["Operador"] = condicao.Operador;
                jCondicao["Valor1"] = condicao.Valor1;
                jCondicao["Valor2"] = condicao.Valor2;
                jCondicao["Pontuacao"] = condicao.Pontuacao;
                jCondicao["FechaParenteses"] = condicao.FechaParenteses;

                jCondicoes.Add(jCondicao);
            }

            jPesquisaVisual["Condicoes"] = jCondicoes;

            return jPesquisaVisual;
        }

        /// <summary>
        /// Copies the board's identification and audit fields, then its visible area corners, then
        /// one entry per visual entity and per visual link, each array following the enumeration
        /// order of the board's Values collections.
        /// </summary>
        static Newtonsoft.Json.Linq.JObject SerializarBoardRequisicao(Board board)
        {
            var jBoard = new Newtonsoft.Json.Linq.JObject();
            jBoard["IdModelo"] = board.IdModelo;
            jBoard["VersaoModelo"] = board.VersaoModelo;
            jBoard["Nome"] = board.Nome;
            jBoard["Path"] = board.Path;
            jBoard["PasswordCriptografia"] = board.PasswordCriptografia;

            jBoard["DataHoraCriacao"] = board.DataHoraCriacao;
            jBoard["UsuarioIdCriacao"] = board.UsuarioIdCriacao;
            jBoard["DataHoraAlteracao"] = board.DataHoraAlteracao;
            jBoard["UsuarioIdAlteracao"] = board.UsuarioIdAlteracao;

            // Points are written as "X;Y" text, so a corner at (10.5, 20) becomes "10.5;20".
            // ToString uses the current culture, so under a culture with a decimal comma the same
            // point becomes "10,5;20".
            jBoard["BoardVisual_PontoLeftTop"] = board.BoardVisual.PontoLeftTop.X.ToString() + ";" + board.BoardVisual.PontoLeftTop.Y.ToString();
            jBoard["BoardVisual_PontoRightBottom"] = board.BoardVisual.PontoRightBottom.X.ToString() + ";" + board.BoardVisual.PontoRightBottom.Y.ToString();

            Newtonsoft.Json.Linq.JArray jEntidadesVisuais = new Newtonsoft.Json.Linq.JArray();
            foreach (EntidadeVisual entidadeVisual in board.BoardVisual.BoardVirtual.EntidadesVisuais.Values)
            {
                jEntidadesVisuais.Add(SerializarEntidadeVisualRequisicao(entidadeVisual));
            }
            jBoard["EntidadesVisuais"] = jEntidadesVisuais;

            Newtonsoft.Json.Linq.JArray jLigacoesVisuais = new Newtonsoft.Json.Linq.JArray();
            foreach (LigacaoVisual ligacaoVisual in board.BoardVisual.BoardVirtual.LigacoesVisuais.Values)
            {
                jLigacoesVisuais.Add(SerializarLigacaoVisualRequisicao(ligacaoVisual));
            }
            jBoard["LigacoesVisuais"] = jLigacoesVisuais;

            return jBoard;
        }

        /// <summary>
        /// Flattens one visual entity: enums are written as their integer values, colors as
        /// hexadecimal text through ImagemHelper.GetHexadecimal, rectangles and points as
        /// semicolon-separated text, and the label font only as its family name. The underlying
        /// entity is nested at the end.
        /// </summary>
        static public Newtonsoft.Json.Linq.JObject SerializarEntidadeVisualRequisicao(EntidadeVisual entidadeVisual)
        {
            var jEntidadeVisual = new Newtonsoft.Json.Linq.JObject();
            jEntidadeVisual["TipoDeEntidade"] = (int)entidadeVisual.TipoDeEntidade;
            jEntidadeVisual["ImagemExibicao"] = entidadeVisual.ImagemExibicao.ToString();
            jEntidadeVisual["ProporcaoImagemExibicao"] = entidadeVisual.ProporcaoImagemExibicao;
            // Rectangles use the order X;Y;Width;Height, so a rectangle at (5, 6) sized 100 by 50
            // becomes "5;6;100;50", with the same culture dependence as the board points.
            jEntidadeVisual["RectImagemExibicao"] = entidadeVisual.RectImagemExibicao.X.ToString() + ";" + entidadeVisual.RectImagemExibicao.Y.ToString() + ";" + entidadeVisual.RectImagemExibicao.Width.ToString() + ";" + entidadeVisual.RectImagemExibicao.Height.ToString();
            jEntidadeVisual["EstiloDeIcone"] = (int)entidadeVisual.EstiloDeIcone;
            jEntidadeVisual["CorIcone"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorIcone);
            jEntidadeVisual["Destacado"] = entidadeVisual.Destacado;
            jEntidadeVisual["NomeDestaque"] = entidadeVisual.NomeDestaque;
            jEntidadeVisual["CorDestaque"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorDestaque);
            jEntidadeVisual["RectDestaque"] = entidadeVisual.RectDestaque.X.ToString() + ";" + entidadeVisual.RectDestaque.Y.ToString() + ";" + entidadeVisual.RectDestaque.Width.ToString() + ";" + entidadeVisual.RectDestaque.Height.ToString();
            jEntidadeVisual["EstiloLinhaDeTema"] = (int)entidadeVisual.EstiloLinhaDeTema;
            jEntidadeVisual["CorLinhaDeTema"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorLinhaDeTema);
            jEntidadeVisual["FormaInicioLinhaDeTema"] = (int)entidadeVisual.FormaInicioLinhaDeTema;
            jEntidadeVisual["FormaFimLinhaDeTema"] = (int)entidadeVisual.FormaFimLinhaDeTema;
            jEntidadeVisual["EspessuraLinhaDeTema"] = entidadeVisual.EspessuraLinhaDeTema;
            jEntidadeVisual["AbrangenciaDaLinhaDeTema"] = (int)entidadeVisual.AbrangenciaDaLinhaDeTema;
            jEntidadeVisual["EstiloLinhaCaixaDeEvento"] = (int)entidadeVisual.EstiloLinhaCaixaDeEvento;
            jEntidadeVisual["CorLinhaCaixaDeEvento"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorLinhaCaixaDeEvento);
            jEntidadeVisual["CorBackgroundCaixaDeEvento"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorBackgroundCaixaDeEvento);
            jEntidadeVisual["EspessuraLinhaCaixaDeEvento"] = entidadeVisual.EspessuraLinhaCaixaDeEvento;
            jEntidadeVisual["RectCaixaDeEvento"] = entidadeVisual.RectCaixaDeEvento.X.ToString() + ";" + entidadeVisual.RectCaixaDeEvento.Y.ToString() + ";" + entidadeVisual.RectCaixaDeEvento.Width.ToString() + ";" + entidadeVisual.RectCaixaDeEvento.Height.ToString();
            // The key is "FormaSimplificada" although the value comes from FormaGeometrica, so
            // readers must look for this key name.
            jEntidadeVisual["FormaSimplificada"] = (int)entidadeVisual.FormaGeometrica;
            jEntidadeVisual["CorContornoFormaGeometrica"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorContornoFormaGeometrica);
            jEntidadeVisual["CorCentroFormaGeometrica"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorCentroFormaGeometrica);
            jEntidadeVisual["EspessuraLinhaFormaGeometrica"] = entidadeVisual.EspessuraLinhaFormaGeometrica;
            jEntidadeVisual["ExibirEtiqueta"] = entidadeVisual.ExibirEtiqueta;
            // The three label anchors each use the "X;Y" format, taken from the entity's
            // EtiquetaVisual.
            jEntidadeVisual["PosicaoTopLeftEtiqueta"] = entidadeVisual.EtiquetaVisual.PosicaoTopLeft.X.ToString() + ";" + entidadeVisual.EtiquetaVisual.PosicaoTopLeft.Y.ToString();
            jEntidadeVisual["PosicaoTopLeftSuperiorEtiqueta"] = entidadeVisual.EtiquetaVisual.PosicaoTopLeftSuperior.X.ToString() + ";" + entidadeVisual.EtiquetaVisual.PosicaoTopLeftSuperior.Y.ToString();
            jEntidadeVisual["PosicaoTopLeftInferiorEtiqueta"] = entidadeVisual.EtiquetaVisual.PosicaoTopLeftInferior.X.ToString() + ";" + entidadeVisual.EtiquetaVisual.PosicaoTopLeftInferior.Y.ToString();
            jEntidadeVisual["PosicaoProporcionalEntrePontos"] = entidadeVisual.EtiquetaVisual.PosicaoProporcionalEntrePontos;
            jEntidadeVisual["FonteEtiqueta"] = entidadeVisual.EtiquetaVisual.Fonte.FontFamily.ToString();
            jEntidadeVisual["TamanhoFonteEtiqueta"] = entidadeVisual.EtiquetaVisual.TamanhoFonte;
            jEntidadeVisual["CorEtiqueta"] = ImagemHelper.GetHexadecimal(entidadeVisual.EtiquetaVisual.Cor);
            jEntidadeVisual["Negrito"] = entidadeVisual.EtiquetaVisual.Negrito;
            jEntidadeVisual["Italico"] = entidadeVisual.EtiquetaVisual.Italico;
            jEntidadeVisual["Sublinhado"] = entidadeVisual.EtiquetaVisual.Sublinhado;
            jEntidadeVisual["Tachado"] = entidadeVisual.EtiquetaVisual.Tachado;
            jEntidadeVisual["Alinhamento"] = (int)entidadeVisual.EtiquetaVisual.Alinhamento;
            // Nests the entity data produced by SerializarEntidadeRequisicao under "Entidade".
            jEntidadeVisual["Entidade"] = SerializarEntidadeRequisicao(entidadeVisual.Entidade);

            return jEntidadeVisual;
        }

        /// <summary>
        /// Nome and TipoSemantico come from the entity's model rather than the entity itself. When
        /// ImagemExibicao is null, each image key, the binary one included, is written as JSON null
        /// instead of being left out, so readers always find every key.
        /// </summary>
        static public Newtonsoft.Json.Linq.JObject SerializarEntidadeRequisicao(Entidade entidade)
        {
            var jEntidade = new Newtonsoft.Json.Linq.JObject();
            jEntidade["Nome"] = entidade.EntidadeModelo.Nome;
            jEntidade["Guid"] = entidade.Guid;
            jEntidade["IdBanco"] = entidade.IdBanco;
            jEntidade["IDAux"] = entidade.IDAux;
            jEntidade["EtiquetaPersonalizada"] = entidade.EtiquetaPersonalizada;
            jEntidade["EtiquetaSuperiorPersonalizada"] = entidade.EtiquetaSuperiorPersonalizada;
            jEntidade["EtiquetaInferiorPersonalizada"] = entidade.EtiquetaInferiorPersonalizada;
            jEntidade["HashDiscriminadores"] = entidade.HashDiscriminadores;
            jEntidade["IdsBancosTemporarios"] = entidade.IdsBancosTemporarios;
            jEntidade["Icone"] = entidade.Icone;
            jEntidade["ImagemExibicao_NomeArquivo"] = entidade.ImagemExibicao?.NomeArquivo;
            jEntidade["ImagemExibicao_NomeArquivoCompleto"] = entidade.ImagemExibicao?.NomeArquivoCompleto;
            // Both branches produce a nullable int, so the key holds either JSON null or the
            // numeric TipoObjeto value.
            jEntidade["ImagemExibicao_TipoObjeto"] = entidade.ImagemExibicao?.TipoObjeto == null ? null : (int)entidade.ImagemExibicao?.TipoObjeto;
            jEntidade["ImagemExibicao_Extensao"] = entidade.ImagemExibicao?.Extensao;
            if (entidade.ImagemExibicao != null)
            {
                // The image bytes are embedded as base64 text; the three bytes 1, 2, 3 become
                // "AQID".
                jEntidade["ImagemExibicao_Binario"] = Convert.ToBase64String(entidade.ImagemExibicao.Binario);
            }
            else
            {
                jEntidade["ImagemExibicao_Binario"] = null;
            }

            // Copies the three attribute sections produced by the entity's GetJAtributos into the
            // entity object, so that object must supply all three keys.
            var jAtributos = entidade.GetJAtributos();
            jEntidade["AtributosPadrao"] = jAtributos["AtributosPadrao"];
            jEntidade["AtributosEspecificos"] = jAtributos["AtributosEspecificos"];
            jEntidade["ChavesBasesIntegradas"] = jAtributos["ChavesBasesIntegradas"];
            jEntidade["TipoSemantico"] = entidade.EntidadeModelo.TipoSemantico;

            return jEntidade;
        }
    }
}
