using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.Entities;
using System.Text.RegularExpressions;
using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities
{
    public static class ObjetoHelper
    {

        #region Helper Functions
        /// <summary>
        /// Retorna a etiqueta de um objeto, onde o parâmetro etiqueta padrão é o texto original sem personalização, 
        /// que pode ser no entanto personalizada pelo usuário até substituindo todo o texto padrão.
        /// </summary>
        /// <param name="jAtributos"></param>
        /// <param name="etiquetaPadrao"></param>
        /// <param name="etiquetaPersonalizada"></param>
        /// <param name="atributosModelo"></param>
        /// <returns></returns>
        public static string GetEtiqueta(JObject jAtributos, string etiquetaPadrao, string etiquetaPersonalizada, List<AtributoModelo> atributosModelo, bool retirarQuebraLinha = false)
        {
            // A non-empty custom label fully replaces the default. An empty custom label falls
            // back to the default.
            string output = (!String.IsNullOrEmpty(etiquetaPersonalizada) ? etiquetaPersonalizada : etiquetaPadrao);

            // Returns a single space instead of an empty string when both labels are empty.
            if (string.IsNullOrEmpty(output)) return " ";

            if (retirarQuebraLinha) // este parâmetro é utilizado quando a etiqueta precisa ser em 1 linha
            {
                // Handles CRLF, lone CR and lone LF, so every kind of line break becomes one
                // space.
                output = System.Text.RegularExpressions.Regex.Replace(output, @"\r\n?|\n", " ");
            }

            AtributoHelperGetParametros getParameters = new AtributoHelperGetParametros()
            {
                AplicarMascara = true,
                RetornarComoString = true
            };

            // The placeholders are collected before any replacement, so inserted values containing
            // braces are never expanded again.
            foreach (string campoEtiqueta in ListarCamposEtiqueta(output))
            {
                // Placeholders are matched against the attribute's display name. Unknown
                // placeholders stay in the text as "{Name}".
                AtributoModelo atributoModelo = atributosModelo.FirstOrDefault(atr => atr.NomeExibicao == campoEtiqueta);

                if (atributoModelo != null)
                {
                    getParameters.AtributoModelo = atributoModelo;
                    string valorEncontrado = AtributoHelper.GetValorAtributo(jAtributos, getParameters)?.ToString();
                    // A missing value replaces the placeholder with an empty string, so the braces
                    // never show up for known attributes.
                    if (valorEncontrado == null)
                        valorEncontrado = "";
                    if (valorEncontrado != null)
                        output = output.Replace("{" + campoEtiqueta + "}", valorEncontrado);
                }
            }

            // Collapses runs of blank lines left behind by empty placeholders. The loop repeats
            // until no doubled CRLF remains, e.g. three in a row become one.
            while (output.Contains("\r\n\r\n")) // faz uma dupla checagem na string pois acima o Regex nao identificou, e então pode existir enter duplo na string
            {
                output = output.Replace("\r\n\r\n", "\r\n");
            }
            return output.Trim();
        }

        /// <summary>
        /// a partir do texto da etiqueta retorna a lista de campos que se deseja exibir no rodapé do objeto. Exemplo: se o texto da etiqueta for {Nome} {Email} Brasil, a função retorna em lista as entradas Nome e Email
        /// </summary>
        /// <param name="textoEtiqueta"></param>
        public static List<string> ListarCamposEtiqueta(string textoEtiqueta)
        {
            // Example: "{Nome} {Email} Brasil" yields ["Nome", "Email"].
            List<string> campos = new List<string>();

            if (string.IsNullOrEmpty(textoEtiqueta)) return campos;

            int indexAbre = -1;
            int indexFecha = -1;

            for (int i = 0; i < textoEtiqueta.Length; i++)
            {
                if (textoEtiqueta[i].ToString() == "{")
                {
                    // A new "{" restarts the field, so "{a{b}" yields only "b". A "}" with no open
                    // brace before it is ignored.
                    indexAbre = i;
                    indexFecha = -1;
                }

                if (textoEtiqueta[i].ToString() == "}")
                {
                    indexFecha = i;
                    // After a "}" the opening index is not reset, so in "{a}b}" the second "}"
                    // yields "a}b" as well.
                    if (indexAbre > -1 && indexAbre < indexFecha)
                    {
                        string palavra = (textoEtiqueta.Substring(indexAbre + 1, indexFecha - indexAbre - 1));
                        campos.Add(palavra);
                    }
                }
            }

            return campos;
        }

        /// <summary>
        /// Retorna o ID do banco temporário no qual o objeto foi inserido. Somente objetos de entidades podem ser inseridos em bancos temporários.
        /// </summary>
        /// <param name="objeto">Entidade a qual se refere</param>
        /// <param name="guidBanco">Guid do banco temporário. Se for 0 o objeto nao está em nenhum banco temporario</param>
        public static int GetIdBancoTemporario(Caseboard.Entities.Objeto objeto, string guidBanco)
        {
            // The stored format is "guid:id" entries joined by "|". Zero means the object is in no
            // temporary database.
            if (string.IsNullOrEmpty(objeto.IdsBancosTemporarios)) return 0;
            // This is a substring test, so a guid that is contained in another entry also counts
            // as a match.
            if (!objeto.IdsBancosTemporarios.Contains(guidBanco.ToString())) return 0;

            return Convert.ToInt32(
                objeto.IdsBancosTemporarios.Split('|') // separa em um item do array cada banco, ficando por exemplo "00d0df99-f562-4d0b-addc-fcf302232cdb:15"
                .FirstOrDefault(x => x.Contains(guidBanco)) // seleciona o item do array que contém o guid em destaque, que por exemplo é '00d0df99-f562-4d0b-addc-fcf302232cdb'
                ?.Split(':')[1] // no item selecionado acima, separa o ID do banco com ':', fica por exemplo "00d0df99-f562-4d0b-addc-fcf302232cdb:15", no caso seleciona o item 2 do array resultante, e converte
            );
        }

        /// <summary>
        /// Define o ID do banco temporário no qual inseriu o objeto.
        /// </summary>
        /// <param name="banco">Banco temporário</param>
        /// <param name="id">ID do objeto no banco temporário</param>
        public static void SetIdBancoTemporario(Caseboard.Entities.Objeto objeto, BancoTemporario banco, int id)
        {
            // An existing entry for the bank is never overwritten, and a bank is added only once.
            // If the stored id is 0 for that guid, however, it gets appended a second time.
            if (GetIdBancoTemporario(objeto, banco.GuidBanco) == 0)
            {
                if (string.IsNullOrEmpty(objeto.IdsBancosTemporarios))
                {
                    // The first entry has no leading separator. Later ones are prefixed with "|",
                    // giving e.g. "g1:15|g2:7".
                    objeto.IdsBancosTemporarios = banco.GuidBanco + ":" + id;
                }
                else
                {
                    objeto.IdsBancosTemporarios += "|" + banco.GuidBanco + ":" + id;
                }
            }
        }

        /// <summary>
        /// Cria um atributo de acordo com os dados de um Objeto, Atributo modelo e JSON da perspectiva.
        /// ESSE ATRIBUTO SÓ É CRIADO SE O VALOR QUE FOI PASSADO NO PARAMETRO ForEach esta preenchido.
        /// </summary>
        /// <param name="jAtributos"></param>
        /// <param name="valorAtributo"></param>
        /// <param name="entidadePadrao"></param>
        /// <param name="entidadeModelo"></param>
        /// <param name="nomeInterface"></param>
        /// <returns></returns>
        public static int CriarAtributoEntidade(JObject jAtributos, string valorAtributo, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            // Throws if the interface name has no standard attribute, because atributoPadrao is
            // then null.
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (atributoModelo == null) return 0;

            // An existing value is never overwritten, and empty input creates nothing. The return
            // value is 1 when set and 0 otherwise, so callers can count the attributes created.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !string.IsNullOrEmpty(valorAtributo))
            {
                AtributoHelperSetParametros setParameters = new AtributoHelperSetParametros()
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = valorAtributo,
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                // The value is stored without a hash and with an empty custom mask, so the
                // attribute model's own mask applies.
                AtributoHelper.SetValorAtributo(jAtributos, setParameters);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Cria um atributo de uma Ligação de acordo com os dados de um Objeto, Atributo modelo e JSON da perspectiva.
        /// ESSE ATRIBUTO SÓ É CRIADO SE O VALOR QUE FOI PASSADO NO PARAMETRO ForEach esta preenchido.
        /// </summary>
        /// <param name="jAtributo"></param>
        /// <param name="valorAtributo"></param>
        /// <param name="ligacaoPadrao"></param>
        /// <param name="ligacaoModelo"></param>
        /// <param name="nomeInterface"></param>
        public static bool CriarAtributoLigacao(JObject jAtributo, string valorAtributo, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            // Throws if the interface name has no standard attribute, because atributoPadrao is
            // then null.
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (atributoModelo == null) return false;

            // Same rule as for entities: set only when the attribute is absent and the value is
            // non-empty.
            if (jAtributo["AtributosEspecificos"][atributoModelo.Nome] == null && !string.IsNullOrEmpty(valorAtributo))
            {
                AtributoHelperSetParametros setParameters = new AtributoHelperSetParametros()
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = valorAtributo,
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributo, setParameters);
                return true;

            }
            return false;

        }



        /// <summary>
        /// Retorna o JSON que está na pasta Json que descreve a itensPadrao proprietaria do CNote
        /// </summary>
        /// <param name="Provedor"></param>
        public static ModeloItensPadrao GetModeloItensPadraoJson(string Provedor)
        {
            // Reads Json\ItensPadrao\<Provedor>.json under the application folder with the system
            // default encoding. A missing file throws.
            string texto = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"Json\ItensPadrao\" + Provedor + ".json", Encoding.Default);
            return JsonConvert.DeserializeObject(texto, new ModeloItensPadrao().GetType()) as ModeloItensPadrao;

        }

        #endregion
    }
}
