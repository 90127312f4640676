/*
 * Turns JSON records from an OAB lookup into caseboard entities (lawyer, e-mail, address, phone,
 * office) and links between them. Each entity builder follows the same path: it looks up the
 * default entity by its interface name in the shared itemPadrao field, resolves the matching model
 * entity, and creates an Entidade for the logged-in user with the model's first icon. It then
 * applies the shared default attributes and copies selected JSON fields through
 * CriarAtributoEntidade. Only if at least one field was copied does it compute the discriminator
 * hash, write the attributes back and return the entity; otherwise it returns null.
 * CriarEntidadeTelefone and CriarEntidadeEmpresa reassign itemPadrao to the Analise provider's
 * item, while the other builders and CriarLigacao read whatever it holds, so call order matters.
 */
#region USINGS






using System.Linq;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using System;
using System.Windows;
using _solrezo.Caseboard.Entities;


#endregion USINGS

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class WebServiceOAB
    {

        /// <summary>
        /// Returns false for every input without inspecting jObjeto.
        /// </summary>
        public bool ObjetoENulo(JObject jObjeto)
        {
            return false;
        }

        public Entidade CriarEntidadePessoa(JObject jDados)
        {
            // itemPadrao must already be set and contain an entity named "Advogado"; otherwise
            // FirstOrDefault yields null and the NomeNoCaseboard access on the next statement
            // throws.
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Advogado");


            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo,
                entidadePadrao.NomeNoCaseboard);

            // First() throws if the model entity has no icons, so every model used here needs at
            // least one.
            var entidade = new Entidade(
                entidadeModelo, App.UsuarioLogado.UsuarioID,
                entidadeModelo.Icones.First());


            JObject jAtributos = entidade.GetJAtributos();

            // Default attributes are applied before the specific ones, so the specific fields
            // below are written on top of an already initialised attribute object.
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);


            // Counts how many JSON fields were actually copied; it decides whether an entity is
            // returned at all.
            var nAtributos = 0;

            // Each call adds 1 only when the JSON field is non-empty and the attribute is not yet
            // set. For example, a record with just "nome" and "cpf" filled gives nAtributos = 2;
            // an empty record gives 0.
            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "nome", "Nome");
            
            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "cpf", "CPF");

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "nomeDoPai", "Nome do Pai");

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "nomeDaMae", "Nome da Mãe");

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "inscricao", "Número OAB");

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "tipoDaInscricao", "Tipo OAB");

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "situacao", "Situação OAB");

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "organizacao", "Organização OAB");

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "numeroDeSeguranca", "Número de Segurança");






            if (nAtributos > 0)
            {
                // Discriminators come from the entity itself through EntidadeHelper, whereas
                // CriarLigacao filters the model's attributes flagged as Discriminador.
                var parametroHash = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };
                // The hash is computed on jAtributos after all fields are set and before
                // SetJAtributos stores them, so the hash reflects the final values.
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametroHash);
                entidade.SetJAtributos(jAtributos, true);
                return entidade;
            }
            // A record with no usable field yields null instead of an empty entity, so callers
            // must check the result.
            return null;

        }

        public Entidade CriarEntidadeEmail(JObject jDados)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "E-mail");


            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo,
                entidadePadrao.NomeNoCaseboard);

            var entidade = new Entidade(
                entidadeModelo, App.UsuarioLogado.UsuarioID,
                entidadeModelo.Icones.First());


            JObject jAtributos = entidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);


            var nAtributos = 0;

            // With a single mapped field, the entity exists only when "email" is present and
            // non-empty.
            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "email", "E-mail");



            if (nAtributos > 0)
            {
                var parametroHash = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametroHash);
                entidade.SetJAtributos(jAtributos, true);
                return entidade;
            }
            return null;

        }

        public Entidade CriarEntidadeEndereco(JObject jDados)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereços");


            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo,
                entidadePadrao.NomeNoCaseboard);

            var entidade = new Entidade(
                entidadeModelo, App.UsuarioLogado.UsuarioID,
                entidadeModelo.Icones.First());


            JObject jAtributos = entidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);


            var nAtributos = 0;

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "logradouro", "Logradouro");

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "bairro", "Bairro");

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "cep", "CEP");

            // The JSON key "cidade" maps to the interface attribute "Município"; the other keys
            // map to attributes of similar names.
            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "cidade", "Município");

            nAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo,
                "uf", "UF");




            if (nAtributos > 0)
            {
                var parametroHash = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametroHash);
                entidade.SetJAtributos(jAtributos, true);
                return entidade;
            }
            return null;

        }

        public Entidade CriarEntidadeTelefone(JObject jDados)
        {

            // Reassigns the shared field to the item whose provider is ServicosED.Analise; later
            // calls to the other builders and to CriarLigacao read this value.
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == ServicosED.Analise.ToString());

            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");


            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo,
                entidadePadrao.NomeNoCaseboard);

            var entidade = new Entidade(
                entidadeModelo, App.UsuarioLogado.UsuarioID,
                entidadeModelo.Icones.First());


            JObject jAtributos = entidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var nAtributos = 0;

            // Both keys are required; a record with only a number or only an area code produces no
            // attribute and so returns null.
            if (jDados.ContainsKey("ddd") && jDados.ContainsKey("telefone"))
            {
                // Area code and number are joined with no separator, e.g. "41" and "33334444" give
                // "4133334444".
                var tele = jDados["ddd"].Value<string>() + jDados["telefone"].Value<string>();

                // Uses the string overload because the value is built here rather than read from a
                // single JSON key.
                nAtributos += CriarAtributoEntidade(jAtributos, tele, entidadePadrao, entidadeModelo,
                        "Número");

            }



            if (nAtributos > 0)
            {
                var parametroHash = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametroHash);
                entidade.SetJAtributos(jAtributos, true);
                return entidade;
            }
            return null;

        }

        public Entidade CriarEntidadeEmpresa(JObject jDados)
        {

            // Same reassignment of the shared itemPadrao as in CriarEntidadeTelefone.
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == ServicosED.Analise.ToString());

            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Escritório");


            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo,
                entidadePadrao.NomeNoCaseboard);

            var entidade = new Entidade(
                entidadeModelo, App.UsuarioLogado.UsuarioID,
                entidadeModelo.Icones.First());


            JObject jAtributos = entidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var nAtributos = 0;

            if (jDados.ContainsKey("sociedades"))
            {

                // Loops over every society, but CriarAtributoEntidade writes only when the CNPJ
                // attribute is still unset. So just the first society with plain-value name and
                // CNPJ is stored: with three valid societies, the calls return 1, 0, 0 and
                // nAtributos ends at 1.
                for (int i = 0; i < jDados["sociedades"].Count(); i++)
                {
                    try
                    {
                        // Checking for JValue skips societies whose name or CNPJ is an object or
                        // array. A missing key makes the indexer return null, so GetType() throws
                        // and control goes to the catch below.
                        if (jDados["sociedades"][i]["nomeSociedade"].GetType().Name == "JValue" &&
                    jDados["sociedades"][i]["cnpj"].GetType().Name == "JValue")
                        {


                            nAtributos += CriarAtributoEntidade(jAtributos, jDados["sociedades"][i]["cnpj"].Value<string>(),
                                    entidadePadrao, entidadeModelo, "CNPJ");

                        }
                    }
                    catch (Exception e)
                    {
                        // The error is shown on the UI thread through the dispatcher and the loop
                        // continues with the next society, so one bad entry does not stop the
                        // others.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CbMessageBox.Show(e.Message, MessageBoxImagem.Erro);
                        });
                    }


                }


            }



            if (nAtributos > 0)
            {
                var parametroHash = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametroHash);
                entidade.SetJAtributos(jAtributos, true);
                return entidade;
            }
            return null;

        }



        public Ligacao CriarLigacao(Entidade entidadeA, Entidade entidadeB, string nome)
        {
            // Reads itemPadrao as left by the last assignment; a link name absent from its
            // Ligacoes makes ligacaoPadrao null and the next statement throws.
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes
                .FirstOrDefault(ent => ent.NomeNaInterface == nome);


            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo,
                ligacaoPadrao.NomeNoCaseboard);

            var ligacao = new Ligacao(
                ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);


            JObject jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);


            // Unlike the entity builders, a link is always returned, even with no specific
            // attributes, and its hash covers only the model attributes marked as discriminators.
            var parametros = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
            ligacao.SetJAtributos(jAtributos, true);
            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;
            return ligacao;


        }


        /// <summary>
        /// Resolves the attribute in two steps: interface name to NomeNoCaseboard via the default
        /// entity, then to the model attribute with that name. Writes only if the attribute is
        /// still absent under "AtributosEspecificos" and the JSON value is non-empty, so the first
        /// value written wins. Returns 1 when written and 0 otherwise, which callers add up.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao,
            EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface)
        {

            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr =>
                atr.NomeNaInterface == nomeInterface);


            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr =>
                atr.Nome == atributoPadrao.NomeNoCaseboard);


            // The ?. operator makes a missing JSON key count as empty instead of throwing.
            // jAtributos must already contain an "AtributosEspecificos" object, and both lookups
            // above must find a match, or this line throws.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null &&
                !string.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
            {


                // GerarHash is false because the discriminator hash is computed once by the caller
                // after all fields are set.
                var parametrosSetAtributos = new AtributoHelperSetParametros()
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = jDados[nomeJson].ToString(),
                    MascaraCustomizada = String.Empty,
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);


                return 1;
            }

            return 0;
        }

        /// <summary>
        /// String overload for values the caller assembles itself, such as the joined phone number
        /// or a CNPJ taken from an array element. It uses the same already-set and non-empty rules
        /// as the JToken version.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, string jDados, EntidadePadrao entidadePadrao,
            EntidadeModelo entidadeModelo, string nomeInterface)
        {

            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => 
                atr.NomeNaInterface == nomeInterface);

            
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => 
                atr.Nome == atributoPadrao.NomeNoCaseboard);


            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null &&
                !string.IsNullOrEmpty(jDados))
            {

                
                var parametrosSetAtributos = new AtributoHelperSetParametros()
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = jDados,
                    MascaraCustomizada = String.Empty,
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);


                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Looks the attribute up in the standard entity attribute list from AtributoHelper rather
        /// than in the entity model. It has no already-set check, so a later call overwrites an
        /// earlier value for the same attribute.
        /// </summary>
        public static int CriarAtributoPadraoEntidade(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao,
            EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface)
        {
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            var atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false)
                .FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (!string.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
            {
                var parametrosSetAtributos = new AtributoHelperSetParametros()
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = jDados[nomeJson].ToString(),
                    MascaraCustomizada = String.Empty,
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);


                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Link counterpart of CriarAtributoEntidade: it resolves the attribute through the default
        /// link and link model and keeps the first-value-wins rule.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, JToken jDados, LigacaoPadrao ligacaoPadrao,
            LigacaoModelo ligacaoModelo, string nomeJson, string nomeInterface)
        {

            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr =>
                atr.NomeNaInterface == nomeInterface);


            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr =>
                atr.Nome == atributoPadrao.NomeNoCaseboard);


            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null &&
                !string.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
            {


                var parametrosSetAtributos = new AtributoHelperSetParametros()
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = jDados[nomeJson].ToString(),
                    MascaraCustomizada = String.Empty,
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);


                return 1;
            }

            return 0;
        }
        

        
        

        /// <summary>
        /// Treats the key as valid when a lookup with an empty first argument and a one-element
        /// array returns a non-empty string. An empty or null result, or any exception thrown by
        /// the lookup, yields false.
        /// </summary>
        internal bool ValidaChave()
        {
            try
            {
                var retorno = GetConsultaOAB("", new[] {"PR"});


                if (string.IsNullOrEmpty(retorno)) return false;


                return true;
            }
            catch (Exception)
            {
                return false;
            }
            
        }
    }
}
