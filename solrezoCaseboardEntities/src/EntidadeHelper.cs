/*
 * Builds, merges, prunes and searches entities whose values live in a JSON object with an
 * AtributosPadrao section and an AtributosEspecificos section. Each method fetches that JSON with
 * GetJAtributos and reads or writes single attributes through AtributoHelper, reusing one
 * parameter object across the loop. After changing values, the builders and merges recompute the
 * discriminator hash with SetHashDiscriminadores and store the JSON back with SetJAtributos(...,
 * true). The order matters because the AdicionarEntidadeNaLista overloads find duplicates by
 * comparing HashDiscriminadores, so a hash taken before every value is set would not match.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;

namespace _solrezo.Caseboard.Entities
{
    public static class EntidadeHelper
    {
        /// <summary>
        /// Works on the JSON returned by GetJAtributos rather than on the entity itself; parametros
        /// picks the attribute and whether masks or string conversion apply.
        /// </summary>
        public static object GetValorAtributo(Entidade entidade, AtributoHelperGetParametros parametros)
        {
            JObject jAtributos = entidade.GetJAtributos();
            return AtributoHelper.GetValorAtributo(jAtributos, parametros);
        }

        public static void SetValorAtributo(Entidade entidade, AtributoHelperSetParametros parametros)
        {
            AtributoHelper.SetValorAtributo(entidade, parametros);
        }

        /// <summary>
        /// Resolves the attribute by name from the model and writes it into
        /// parametros.AtributoModelo, so the caller's parameter object is changed before the value
        /// is set.
        /// </summary>
        public static void SetValorAtributo(Entidade entidade, EntidadeModelo entidadeModelo, AtributoHelperSetParametros parametros, string nomeAtributo)
        {
            parametros.AtributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, nomeAtributo);
            SetValorAtributo(entidade, parametros);
        }

        /// <summary>
        /// Remove do json de atributos da entidade todos os atributos que estão vazios
        /// </summary>
        /// <param name="entidade"></param>
        public static void ExcluirAtributosVazios(Entidade entidade)
        {
            // The prune runs on the JSON copy returned here, and it only reaches the entity
            // through the SetJAtributos call below.
            JObject jAtributos = entidade.GetJAtributos();

            ExcluirAtributosVazios(jAtributos);


            entidade.SetJAtributos(jAtributos, true);

        }
        /// <summary>
        /// Removes every property in both sections whose value is JSON null or whose text is empty.
        /// Whitespace such as " " is kept. Both sections must be present, and each property value
        /// must be a JValue, or the cast throws.
        /// </summary>
        public static void ExcluirAtributosVazios(JObject jAtrubutos)
        {
            // Walks the properties by sibling links instead of a foreach, because the list is
            // changed while it is being walked.
            JToken jTokenAtributoPadrao = jAtrubutos["AtributosPadrao"].First;
            while (jTokenAtributoPadrao != null)
            {
                JToken tokenTemp = null;
                JValue valor = (JValue)((JProperty)jTokenAtributoPadrao).Value;
                // A JSON null has a null Value; an empty string reaches the second test through
                // ToString.
                if (valor.Value == null)
                {
                    tokenTemp = jTokenAtributoPadrao;
                }
                else if (string.IsNullOrEmpty((valor.Value).ToString()))
                {
                    tokenTemp = jTokenAtributoPadrao;
                }

                // The next sibling is read before Remove, because a detached token has no Next,
                // and the loop would stop after the first removal.
                jTokenAtributoPadrao = jTokenAtributoPadrao.Next;
                if (tokenTemp != null)
                {
                    tokenTemp.Remove();
                }
            }


            // Same pass as above, applied to the specific-attribute section.
            JToken jTokenAtributosEspecificos = jAtrubutos["AtributosEspecificos"].First;
            while (jTokenAtributosEspecificos != null)
            {
                JToken tokenTemp = null;
                JValue valor = (JValue)((JProperty)jTokenAtributosEspecificos).Value;
                if (valor.Value == null)
                {
                    tokenTemp = jTokenAtributosEspecificos;
                }
                else if (string.IsNullOrEmpty((valor.Value).ToString()))
                {
                    tokenTemp = jTokenAtributosEspecificos;
                }

                jTokenAtributosEspecificos = jTokenAtributosEspecificos.Next;
                if (tokenTemp != null)
                {
                    tokenTemp.Remove();
                }
            }

        }

        /// <summary>
        /// Returns a new list in model order, so callers can change it without touching the model's
        /// attribute list.
        /// </summary>
        public static List<AtributoModelo> GetAtributosDiscriminadores(Entidade entidade)
        {
            return new List<AtributoModelo>(
                entidade.EntidadeModelo.Atributos.Where(atr => atr.Discriminador)
                );
        }
        public static List<AtributoModelo> GetAtributosDiscriminadores(EntidadeModelo entidadeModelo)
        {
            return new List<AtributoModelo>(
                entidadeModelo.Atributos.Where(atr => atr.Discriminador)
                );
        }

        /// <summary>
        /// Builds an entity from a database row. The row must have a column for every model
        /// attribute and every standard attribute, plus id, icone, etiquetapersonalizada,
        /// idsbancostemporarios and imagemexibicao, or the DataRow indexer throws. Cancellation is
        /// checked before each attribute.
        /// </summary>
        public static Entidade CriarEntidade(EntidadeModelo entidadeModelo, int? usuario, DataRow drEntidade, string icone, bool colab = false, string nomeColab = "", CancellationToken token = default)
        {
            // With no icon given, the model's first icon is used, which throws if the model has
            // none; the icon is replaced later from the row's icone column.
            if (string.IsNullOrEmpty(icone))
            {
                icone = entidadeModelo.Icones.First();
            }
            Entidade entidade = new Entidade(entidadeModelo, usuario, icone);
            JObject jAtributos = entidade.GetJAtributos();
            AtributoHelperSetParametros parametrosDefinicao = new AtributoHelperSetParametros
            {
                MascaraCustomizada = "",
                GerarHash = false
            };

            // parametrosDefinicao is reused, so AtributoModelo and ValorAtributo are both
            // overwritten on every pass. Hashing is off here because the discriminator hash is set
            // once after all values are in.
            foreach (AtributoModelo atributoModelo in entidadeModelo.Atributos)
            {
                token.ThrowIfCancellationRequested();

                parametrosDefinicao.AtributoModelo = atributoModelo;
                // Attributes of these three types are stored as bytes holding UTF-8 text, which is
                // decoded here. A DBNull column becomes "".
                if (atributoModelo.Tipo == TipoDeDado.Arquivo || atributoModelo.Tipo == TipoDeDado.FotoIdentificacao || atributoModelo.Tipo == TipoDeDado.Digital)
                {
                    if (drEntidade[atributoModelo.Nome] != DBNull.Value)
                    {
                        parametrosDefinicao.ValorAtributo = Encoding.UTF8.GetString((byte[])drEntidade[atributoModelo.Nome]);
                    }
                    else
                    {
                        parametrosDefinicao.ValorAtributo = "";
                    }
                    
                }
                else
                {
                    // For other types a DBNull column also ends up as "", because DBNull.ToString
                    // returns an empty string.
                    parametrosDefinicao.ValorAtributo = drEntidade[atributoModelo.Nome].ToString();
                }
                AtributoHelper.SetValorAtributo(jAtributos, parametrosDefinicao);
            }

            // Standard attributes follow the same path, but only the Arquivo type is decoded from
            // bytes here.
            List<AtributoModelo> atributosPadroes = AtributoHelper.GetAtributosPadraoEntidade(false, false);
            foreach (AtributoModelo atributoModelo in atributosPadroes)
            {
                token.ThrowIfCancellationRequested();

                parametrosDefinicao.AtributoModelo = atributoModelo;
                if (atributoModelo.Tipo == TipoDeDado.Arquivo)
                {
                    if (drEntidade[atributoModelo.Nome] != DBNull.Value)
                    {
                        parametrosDefinicao.ValorAtributo = Encoding.UTF8.GetString((byte[])drEntidade[atributoModelo.Nome]);
                    }
                    else
                    {
                        parametrosDefinicao.ValorAtributo = "";
                    }
                }
                else
                {
                    parametrosDefinicao.ValorAtributo = drEntidade[atributoModelo.Nome].ToString();
                }
                AtributoHelper.SetValorAtributo(jAtributos, parametrosDefinicao);
            }

            // The hash needs every discriminator value already written, which is why this step
            // comes after both loops.
            AtributoHelperGetParametros parametrosBuscaHashDiscriminador = new AtributoHelperGetParametros
            {
                AtributoModelo = null,
                AplicarMascara = false,
                RetornarComoString = true,
                NomeObjeto = entidade.EntidadeModelo.Nome,
                AtributosDiscriminadores = GetAtributosDiscriminadores(entidade)
            };

            // This writes the hash into jAtributos, which the deduplication by HashDiscriminadores
            // relies on.
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosBuscaHashDiscriminador);


            // For colab rows the Origem standard attribute is set to nomeColab after the hash is
            // computed, so it does not affect the hash.
            if (colab)
            {
                parametrosDefinicao.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "Origem");
                parametrosDefinicao.ValorAtributo = nomeColab;

                AtributoHelper.SetValorAtributo(jAtributos, parametrosDefinicao);
            }

            entidade.SetJAtributos(jAtributos, true);

            // The row id goes to exactly one field: with colab true, IdBanco is 0 and IdColab
            // holds the id; otherwise the reverse.
            entidade.IdBanco = colab ? 0 : Convert.ToInt32(drEntidade["id"]);
            entidade.IdColab = colab ? Convert.ToInt32(drEntidade["id"]) : 0;

            entidade.Icone = drEntidade["icone"].ToString();
            entidade.EtiquetaPersonalizada = drEntidade["etiquetapersonalizada"].ToString();
            entidade.IdsBancosTemporarios = drEntidade["idsbancostemporarios"].ToString();

            // The display image column holds UTF-8 JSON bytes, which are parsed into an Arquivo.
            // An existing ImagemExibicao is reused; otherwise a new one is created.
            if (drEntidade["imagemexibicao"] != DBNull.Value)
            {
                entidade.ImagemExibicao ??= new Arquivo();
                entidade.ImagemExibicao.FromJObject(JObject.Parse(Encoding.UTF8.GetString((byte[])drEntidade["imagemexibicao"])));

            }

            return entidade;
        }


        /// <summary>
        /// Builds an entity from an ExpandoObject keyed by display names. An attribute with no
        /// matching key or with a null value is left unset instead of being written as empty.
        /// </summary>
        public static Entidade CriarEntidadeDeExpando(System.Dynamic.ExpandoObject expando, EntidadeModelo entidadeModelo, int usuario, string icone)
        {
            Entidade entidade = new Entidade(entidadeModelo, usuario, icone);
            JObject jAtributos = entidade.GetJAtributos();
            AtributoHelperSetParametros parametrosDefinicao = new AtributoHelperSetParametros
            {
                MascaraCustomizada = "",
                GerarHash = false
            };

            foreach (AtributoModelo atributoModelo in entidadeModelo.Atributos)
            {
                parametrosDefinicao.AtributoModelo = atributoModelo;
                // Keys are compared after replacing "|" with "/", so a key "A|B" matches the
                // display name "A/B". The comparison is case-sensitive.
                parametrosDefinicao.ValorAtributo = expando.FirstOrDefault(atr => atr.Key.Replace("|", "/") == atributoModelo.NomeExibicao).Value?.ToString();
                if (parametrosDefinicao.ValorAtributo != null)
                {
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosDefinicao);
                }
            }

            // Unlike the row-based builders, this call passes true as its first argument.
            List<AtributoModelo> atributosPadroes = AtributoHelper.GetAtributosPadraoEntidade(true, false);
            foreach (AtributoModelo atributoModelo in atributosPadroes)
            {
                parametrosDefinicao.AtributoModelo = atributoModelo;
                parametrosDefinicao.ValorAtributo = expando.FirstOrDefault(atr => atr.Key.Replace("|", "/") == atributoModelo.NomeExibicao).Value?.ToString();
                if (parametrosDefinicao.ValorAtributo != null)
                {
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosDefinicao);
                }
            }

            AtributoHelperGetParametros parametrosBuscaHashDiscriminador = new AtributoHelperGetParametros
            {
                AtributoModelo = null,
                AplicarMascara = false,
                RetornarComoString = true,
                NomeObjeto = entidade.EntidadeModelo.Nome,
                AtributosDiscriminadores = GetAtributosDiscriminadores(entidade)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosBuscaHashDiscriminador);

            entidade.SetJAtributos(jAtributos, true);

            entidade.Icone = icone;
            // The expando must contain this exact key with a string or null value, or First or the
            // cast throws.
            entidade.IdsBancosTemporarios = (string)expando.First(x => x.Key == "IDs Bancos Temporários").Value;

            return entidade;
        }

        /// <summary>
        /// Builds an entity from a row of a temporary bank. Values are written with
        /// SetValorAtributoBancoTemporario, and the parameter objects are created from the entity
        /// instead of being filled in field by field.
        /// </summary>
        public static Entidade CriarEntidadeBancoTemporario(EntidadeModelo entidadeModelo, int? usuario, BancoTemporario banco, DataRow drEntidade, string icone)
        {
            if (string.IsNullOrEmpty(icone))
            {
                icone = entidadeModelo.Icones.First();
            }
            Entidade entidade = new Entidade(entidadeModelo, usuario, icone);
            JObject jAtributos = entidade.GetJAtributos();
            // The parameter object is reused for every attribute, and AtributoModelo and
            // ValorAtributo are overwritten on each pass.
            AtributoHelperSetParametros parametrosDefinicao = new AtributoHelperSetParametros(entidade);

            foreach (AtributoModelo atributoModelo in entidadeModelo.Atributos)
            {
                parametrosDefinicao.AtributoModelo = atributoModelo;
                if (atributoModelo.Tipo == TipoDeDado.Arquivo || atributoModelo.Tipo == TipoDeDado.FotoIdentificacao || atributoModelo.Tipo == TipoDeDado.Digital)
                {
                    if (drEntidade[atributoModelo.Nome] != DBNull.Value)
                    {
                        parametrosDefinicao.ValorAtributo = Encoding.UTF8.GetString((byte[])drEntidade[atributoModelo.Nome]);
                    }
                    else
                    {
                        parametrosDefinicao.ValorAtributo = "";
                    }

                }
                else
                {
                    parametrosDefinicao.ValorAtributo = drEntidade[atributoModelo.Nome].ToString();
                }

                AtributoHelper.SetValorAtributoBancoTemporario(jAtributos, parametrosDefinicao);
            }

            // Here standard attributes are all read as text, with no byte decoding for any type.
            List<AtributoModelo> atributosPadroes = AtributoHelper.GetAtributosPadraoEntidade(false, false);
            foreach (AtributoModelo atributoModelo in atributosPadroes)
            {
                parametrosDefinicao.AtributoModelo = atributoModelo;
                parametrosDefinicao.ValorAtributo = drEntidade[atributoModelo.Nome].ToString();

                AtributoHelper.SetValorAtributoBancoTemporario(jAtributos, parametrosDefinicao);
            }

            AtributoHelperGetParametros parametrosBuscaHashDiscriminador = new AtributoHelperGetParametros(entidade);

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosBuscaHashDiscriminador);


            entidade.SetJAtributos(jAtributos, true);

            // The row id is recorded against this bank, while IdBanco is set only from the origin
            // column below.
            ObjetoHelper.SetIdBancoTemporario(entidade, banco, Convert.ToInt32(drEntidade["id"]));

            entidade.Icone = drEntidade["icone"].ToString();
            // An empty or DBNull idbancoorigem leaves IdBanco at whatever the constructor set.
            if (!string.IsNullOrEmpty(drEntidade["idbancoorigem"].ToString()))
            {
                entidade.IdBanco = Convert.ToInt32(drEntidade["idbancoorigem"]);
            }
            entidade.EtiquetaPersonalizada = drEntidade["etiquetapersonalizada"].ToString();

            return entidade;
        }


        /// <summary>
        /// On any failure the partly built collection is cleared and the exception is passed on
        /// to the caller.
        /// </summary>
        public static ObservableCollection<Entidade> CriarEntidades(EntidadeModelo entidadeModelo, int? usuario, DataTable dtEntidades, string icone, bool colab = false, string nomeColab = "", CancellationToken token = default)
        {
            // Builds one entity per row, in row order, checking cancellation before each row.
            ObservableCollection<Entidade> entidades = new ObservableCollection<Entidade>();

            try
            {
                foreach (DataRow drEntidade in dtEntidades.Rows)
                {
                    token.ThrowIfCancellationRequested();
                    // Each entity takes its icon from its own row's icone column.
                    entidades.Add(CriarEntidade(entidadeModelo, usuario, drEntidade, drEntidade["icone"].ToString(), colab, nomeColab));
                }

                // On success the DataTable is cleared and disposed, so callers must not use it
                // afterwards.
                dtEntidades.Clear();
                dtEntidades.Dispose();

                return entidades;
            }
            catch (Exception ex)
            {
                // On any failure, including cancellation, both the partial collection and the
                // table's rows are cleared and a collection is forced; the exception is rethrown
                // with its stack intact.
                entidades.Clear();
                dtEntidades.Clear();

                GC.Collect();

                if (ex is OperationCanceledException)
                {
                    throw;
                }
                
                throw;
            }

        }

        /// <summary>
        /// Unlike CriarEntidades, this leaves the DataTable untouched, gives every entity the same
        /// icone argument and takes no cancellation token.
        /// </summary>
        public static ObservableCollection<Entidade> CriarEntidadesBancoTemporario(EntidadeModelo entidadeModelo, int? usuario, BancoTemporario banco, DataTable dtEntidades, string icone)
        {
            ObservableCollection<Entidade> entidades = new ObservableCollection<Entidade>();

            foreach (DataRow drEntidade in dtEntidades.Rows)
            {
                entidades.Add(CriarEntidadeBancoTemporario(entidadeModelo, usuario, banco, drEntidade, icone));
            }

            return entidades;
        }

        /// <summary>
        /// IdsBancosTemporarios holds "|"-separated "guid:id" pairs. For "a1:5|b2:7" with guidBanco
        /// "b2", the segment "b2:7" is chosen and 7 is returned. It returns 0 when the field is
        /// empty or does not contain the guid.
        /// </summary>
        public static int GetIdBancoTemporario(Entidade entidade, string guidBanco)
        {
            if (string.IsNullOrEmpty(entidade.IdsBancosTemporarios))
            {
                return 0;
            }
            if (!entidade.IdsBancosTemporarios.Contains(guidBanco.ToString()))
            {
                return 0;
            }

            // Each segment is matched with Contains, not equality, and the first segment
            // containing the guid wins.
            return Convert.ToInt32(entidade.IdsBancosTemporarios.Split('|').FirstOrDefault(x => x.Contains(guidBanco))?.Split(':')[1]);
        }


        /// <summary>
        /// Fills entidadeA's empty attributes from entidadeB and copies into A any integrated-base
        /// keys that B has and A lacks. It does nothing when the two model names differ. B is never
        /// changed.
        /// </summary>
        public static void MesclarCamposEntidade(Entidade entidadeA, Entidade entidadeB)
        {
            if (entidadeA.EntidadeModelo.Nome != entidadeB.EntidadeModelo.Nome)
            {
                return;
            }

            JObject jAtributosA = entidadeA.GetJAtributos();
            JObject jAtributosB = entidadeB.GetJAtributos();


            AtributoHelperGetParametros parametrosBuscaAtributoA = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = true,
                NomeObjeto = entidadeA.EntidadeModelo.Nome,
                AtributosDiscriminadores = entidadeA.EntidadeModelo.Atributos.Where(ent => ent.Discriminador).ToList()
            };

            AtributoHelperSetParametros parametros = new AtributoHelperSetParametros()
            {
                NomeObjeto = entidadeA.EntidadeModelo.Nome,
                AtributosDiscriminadores = entidadeA.EntidadeModelo.Atributos.Where(ent => ent.Discriminador).ToList(),
                GerarHash = false
            };


            AtributoHelperGetParametros parametrosBuscaAtributoB = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = true,
                NomeObjeto = entidadeB.EntidadeModelo.Nome
            };


            foreach (AtributoModelo atributoModelo in entidadeA.EntidadeModelo.Atributos)
            {
                parametrosBuscaAtributoA.AtributoModelo = atributoModelo;
                parametrosBuscaAtributoB.AtributoModelo = atributoModelo;

                // Both values are read unmasked as strings, so the empty check compares raw stored
                // text.
                string valorA = AtributoHelper.GetValorAtributo(jAtributosA, parametrosBuscaAtributoA).ToString();
                string valorB = AtributoHelper.GetValorAtributo(jAtributosB, parametrosBuscaAtributoB).ToString();
                // A's value is kept whenever it is non-empty, so B only fills gaps.
                if (!string.IsNullOrEmpty(valorB))
                {
                    if (string.IsNullOrEmpty(valorA))
                    {
                        parametros.AtributoModelo = atributoModelo;
                        parametros.ValorAtributo = valorB;
                        AtributoHelper.SetValorAtributo(jAtributosA, parametros);

                    }

                    // A's key list is re-read on every pass, so a key added on an earlier pass
                    // counts as already present.
                    List<ProxyIdentificador> idbis = BasesIntegradasHelper.JsonParaProxyIdentificador(jAtributosA["ChavesBasesIntegradas"] as JArray);

                    foreach (ProxyIdentificador identificadorB in BasesIntegradasHelper.JsonParaProxyIdentificador(jAtributosB["ChavesBasesIntegradas"] as JArray))
                    {
                        // Two keys are the same when configuration id, bind id and primary key
                        // string all match.
                        if (idbis.Where(id => 
                        id.IdConfiguracaoProxy == identificadorB.IdConfiguracaoProxy
                        && id.IdBindProxy == identificadorB.IdBindProxy 
                        && id.ChavePrimariaProxyString == identificadorB.ChavePrimariaProxyString).FirstOrDefault() == null)
                        {
                            BasesIntegradasHelper.AdicionarIdentificador(jAtributosA, identificadorB);
                        }
                        
                    }
                }


            }

            // The hash is recomputed once, after all copied values are in place.
            AtributoHelper.SetHashDiscriminadores(jAtributosA, parametrosBuscaAtributoA);
            entidadeA.SetJAtributos(jAtributosA, true);
        }

        /// <summary>
        /// Returns (display name, value) pairs for every model attribute and every visible standard
        /// attribute whose masked value contains the search text, without regard to case. An empty
        /// search text matches every attribute.
        /// </summary>
        public static List<(string, string)> PesquisaRapida(Entidade entidade, string valorPesquisa)
        {
            // Both sides are lower-cased, which makes the Contains test case-insensitive.
            valorPesquisa = valorPesquisa.ToLower();

            List<(string, string)> atributos = new();

            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros
            {
                AplicarMascara = true,
                AtributosDiscriminadores = entidade.EntidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList(),
                NomeObjeto = entidade.EntidadeModelo.Nome,
                RetornarComoString = true
            };


            JObject jChavesPrimarias = entidade.GetJAtributos();

            foreach (AtributoModelo atributoModelo in entidade.EntidadeModelo.Atributos)
            {
                parametros.AtributoModelo = atributoModelo;
                var obj = AtributoHelper.GetValorAtributo(jChavesPrimarias, parametros);

                string valor = obj.ToString();

                // Values are read with the mask applied, so the search matches the text as
                // displayed.
                if (valor.ToLower().Contains(valorPesquisa))
                {
                    atributos.Add((atributoModelo.NomeExibicao, valor));
                }
            }

            // Only standard attributes flagged Visivel are searched.
            IEnumerable<AtributoModelo> atributosEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.Visivel);

            foreach (AtributoModelo atributoModelo in atributosEntidade)
            {
                parametros.AtributoModelo = atributoModelo;
                string valor = AtributoHelper.GetValorAtributo(jChavesPrimarias, parametros).ToString();

                if (valor.ToLower().Contains(valorPesquisa))
                {
                    atributos.Add((atributoModelo.NomeExibicao, valor));
                }
            }

            return atributos;
        }

        /// <summary>
        /// Adds entidadeNova when no entity in the list has the same HashDiscriminadores and
        /// returns it. Otherwise it merges into the entity already in the list and returns that
        /// one, and entidadeNova is not added.
        /// </summary>
        public static Entidade AdicionarEntidadeNaLista(this List<Entidade> listaEntidades, Entidade entidadeNova, string origemDados = "")
        {
            // The list is scanned in order, and the first entity with an equal hash is chosen.
            Entidade entidadeNaListaJaMesclada = listaEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);
            if (entidadeNaListaJaMesclada == null)
            {
                listaEntidades.Add(entidadeNova);
                return entidadeNova;
            }

            EntidadeModelo entidadeModelo = entidadeNaListaJaMesclada.EntidadeModelo;

            JObject jChaveDescritoraJaMesclada = entidadeNaListaJaMesclada.GetJAtributos();
            JToken jAtributosEspecificosJaMesclada = jChaveDescritoraJaMesclada["AtributosEspecificos"];

            JToken jAtributosEspecificosEntidadeNova = entidadeNova.GetJAtributos()["AtributosEspecificos"];

            AtributoHelperGetParametros parametrosBuscaAtributo = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = GetAtributosDiscriminadores(entidadeNaListaJaMesclada)
            };


            // Only specific attributes the existing entity lacks are copied. A property that
            // exists with a JSON null value is returned by the indexer as a JValue, not null, so
            // it is kept.
            foreach (JToken jAtributoEspecificoNovo in jAtributosEspecificosEntidadeNova.Children())
            {
                JProperty jPropAtrClRpNovo = (JProperty)jAtributoEspecificoNovo;
                if (jAtributosEspecificosJaMesclada[jPropAtrClRpNovo.Name] == null)
                {
                    jAtributosEspecificosJaMesclada[jPropAtrClRpNovo.Name] = jPropAtrClRpNovo.Value;
                }
            }

            jChaveDescritoraJaMesclada["AtributosEspecificos"] = jAtributosEspecificosJaMesclada;

            // Origem grows only when it is already non-empty: with "A" and origemDados "B" it
            // becomes "A, B". An origin already in the text, or an empty origemDados (Contains("")
            // is true), leaves it as it is.
            if (!string.IsNullOrEmpty(jChaveDescritoraJaMesclada["AtributosPadrao"]["Origem"]?.ToString()))
            {
                string origem = jChaveDescritoraJaMesclada["AtributosPadrao"]["Origem"].ToString();
                if (!origem.Contains(origemDados))
                {

                    jChaveDescritoraJaMesclada["AtributosPadrao"]["Origem"] = origem += ", " + origemDados;
                }
            }

            // The hash is recomputed after the merge, and the merged JSON is then stored back on
            // the existing entity.
            AtributoHelper.SetHashDiscriminadores(jChaveDescritoraJaMesclada, parametrosBuscaAtributo);

            entidadeNaListaJaMesclada.SetJAtributos(jChaveDescritoraJaMesclada, true);

            return entidadeNaListaJaMesclada;
        }

        /// <summary>
        /// Same merge as the List overload, but a new entity is stored under its IdBanco key.
        /// </summary>
        public static Entidade AdicionarEntidadeNaLista(this Dictionary<int, Entidade> listaEntidades, Entidade entidadeNova, string origemDados = "")
        {
            Entidade entidadeNaListaJaMesclada = listaEntidades.Values.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);
            if (entidadeNaListaJaMesclada == null)
            {
                // Dictionary.Add throws if another entity with a different hash already uses the
                // same IdBanco.
                listaEntidades.Add(entidadeNova.IdBanco, entidadeNova);
                return entidadeNova;
            }

            EntidadeModelo entidadeModelo = entidadeNaListaJaMesclada.EntidadeModelo;

            JObject jChaveDescritoraJaMesclada = entidadeNaListaJaMesclada.GetJAtributos();
            JToken jAtributosEspecificosJaMesclada = jChaveDescritoraJaMesclada["AtributosEspecificos"];

            JToken jAtributosEspecificosEntidadeNova = entidadeNova.GetJAtributos()["AtributosEspecificos"];

            AtributoHelperGetParametros parametrosBuscaAtributo = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = GetAtributosDiscriminadores(entidadeNaListaJaMesclada)
            };


            foreach (JToken jAtributoEspecificoNovo in jAtributosEspecificosEntidadeNova.Children())
            {
                JProperty jPropAtrClRpNovo = (JProperty)jAtributoEspecificoNovo;
                if (jAtributosEspecificosJaMesclada[jPropAtrClRpNovo.Name] == null)
                {
                    jAtributosEspecificosJaMesclada[jPropAtrClRpNovo.Name] = jPropAtrClRpNovo.Value;
                }
            }

            jChaveDescritoraJaMesclada["AtributosEspecificos"] = jAtributosEspecificosJaMesclada;

            if (!string.IsNullOrEmpty(jChaveDescritoraJaMesclada["AtributosPadrao"]["Origem"]?.ToString()))
            {
                string origem = jChaveDescritoraJaMesclada["AtributosPadrao"]["Origem"].ToString();
                if (!origem.Contains(origemDados))
                {

                    jChaveDescritoraJaMesclada["AtributosPadrao"]["Origem"] = origem += ", " + origemDados;
                }

            }

            AtributoHelper.SetHashDiscriminadores(jChaveDescritoraJaMesclada, parametrosBuscaAtributo);

            entidadeNaListaJaMesclada.SetJAtributos(jChaveDescritoraJaMesclada, true);

            return entidadeNaListaJaMesclada;
        }

    }
}
