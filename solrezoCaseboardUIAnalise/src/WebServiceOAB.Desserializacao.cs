/*
 * Turns a JSON reply from a person search into entities and links. A person entity is built from
 * the reply and registered, and then, for each flag set in ItensSelecionados, an address, phone,
 * e-mail or company entity is built from the same JSON and linked to it. The reply may be a single
 * object or an array, and each section handles both shapes. Known service messages are caught on
 * the raw text before parsing, and errors in any one item are swallowed so the remaining items are
 * still processed.
 */
using System;
using System.Windows;
using Syncfusion.UI.Xaml.Grid;
using System.Linq;
using Newtonsoft.Json;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using System.Windows.Media.Animation;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class WebServiceOAB
    {
        public Entidade DesserializarPesquisaPessoas(string jsonStr)
        {
            // Checked on the raw string before deserializing, so a "no records" or "CPF not found"
            // reply returns null without touching the JSON parser.
            if (jsonStr.Contains("Não foram encontrados registros para esta Inscrição") || jsonStr.Contains("CPF não encontrado"))
                return null;

            // A restricted person raises an exception instead of returning null, so the caller can
            // tell it apart from a person who was simply not found.
            if (jsonStr.Contains("PESSOA RESTRITA"))
                throw new Exception("PESSOA RESTRITA");

            // Untyped deserialization yields a JObject for an object reply and a JArray for an
            // array reply. The dynamic type lets later code read members such as email and
            // sociedades directly.
            dynamic jsonBdy = JsonConvert.DeserializeObject(jsonStr);

            Entidade nova = null;

            try
            {
                // The token type is compared by its full name. Any other token kind matches
                // neither branch, leaves nova null and ends the method at the null check below.
                if (jsonBdy.GetType().ToString() == "Newtonsoft.Json.Linq.JObject")
                {
                    nova = CriarEntidadePessoa(jsonBdy);
                    // Later links use whatever instance this call returns, which is why the result
                    // is assigned back to nova.
                    nova = AdicionarEntidadeNaListaDeEntidades(nova);
                }
                else if (jsonBdy.GetType().ToString() == "Newtonsoft.Json.Linq.JArray")
                {
                    // Every element gets its own person entity, but nova keeps only the last one.
                    // If an element throws, the outer catch ends the whole loop, so nova holds the
                    // last entity created before the failure.
                    for (int i = 0; i < jsonBdy.Count; i++)
                    {
                        nova = CriarEntidadePessoa(jsonBdy[i]);
                        nova = AdicionarEntidadeNaListaDeEntidades(nova);

                    }
                }
            }
            catch { }

            // Nothing is attached when no person entity could be built, so every later section can
            // rely on nova being non-null.
            if (nova == null)
                return null;

            if (ItensSelecionados.Endereco)
            {
                if (jsonBdy.GetType().ToString() == "Newtonsoft.Json.Linq.JObject")
                {
                    try
                    {
                        if (jsonBdy != null)
                        {
                            Entidade c = CriarEntidadeEndereco(jsonBdy);
                            c = AdicionarEntidadeNaListaDeEntidades(c);
                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(nova, c, "Endereço do Advogado"));
                        }
                    }
                    catch { }
                }
                else if (jsonBdy.GetType().ToString() == "Newtonsoft.Json.Linq.JArray")
                {
                    // Each element's address is linked to nova, which for an array is the person
                    // from the last element. For example, an array of three records yields three
                    // address entities, all linked to the third person.
                    for (int i = 0; i < jsonBdy.Count; i++)
                    {
                        try
                        {
                            if (jsonBdy[i] == null)
                                continue;

                            Entidade enderecoCollection = CriarEntidadeEndereco(jsonBdy[i]);
                            if (enderecoCollection != null)
                            {
                                enderecoCollection = AdicionarEntidadeNaListaDeEntidades(enderecoCollection);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(nova, enderecoCollection, "Endereço do Advogado"));
                            }
                        }
                        catch { }
                    }
                }
            }

            // This section has two levels of try. The inner one skips a single bad element, and
            // the outer one drops the whole phone section if the shape check itself throws.
            if (ItensSelecionados.Telefone)
            {
                try
                {
                    if (jsonBdy.GetType().ToString() == "Newtonsoft.Json.Linq.JObject")
                    {
                        // ObjetoENulo filters out empty tokens before CriarEntidadeTelefone is
                        // called.
                        if (!ObjetoENulo(jsonBdy))
                        {
                            Entidade c = CriarEntidadeTelefone(jsonBdy);
                            if (c != null)
                            {
                                c = AdicionarEntidadeNaListaDeEntidades(c);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(nova, c, "Telefone do Advogado"));
                            }
                        }
                    }
                    else if (jsonBdy.GetType().ToString() == "Newtonsoft.Json.Linq.JArray")
                    {
                        for (int i = 0; i < jsonBdy.Count; i++)
                        {
                            try
                            {
                                if (ObjetoENulo(jsonBdy[i]))
                                    continue;

                                Entidade telefoneCollection = CriarEntidadeTelefone(jsonBdy[i]);
                                if (telefoneCollection != null)
                                {
                                    telefoneCollection = AdicionarEntidadeNaListaDeEntidades(telefoneCollection);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(nova, telefoneCollection, "Telefone do Advogado"));
                                }
                            }
                            catch { }
                        }
                    }
                }
                catch { }
            }

            if (ItensSelecionados.Email)
            {
                if (jsonBdy.GetType().ToString() == "Newtonsoft.Json.Linq.JObject")
                {
                    // For a JObject, reading a missing property through dynamic gives null, so a
                    // reply without an email field creates no e-mail entity.
                    if (jsonBdy.email != null)
                    {
                        try
                        {
                            Entidade c = CriarEntidadeEmail(jsonBdy);
                            if (c != null)
                            {
                                c = AdicionarEntidadeNaListaDeEntidades(c);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(nova, c, "E-mail do Advogado"));
                            }
                        }
                        catch { }
                    }
                }
                else if (jsonBdy.GetType().ToString() == "Newtonsoft.Json.Linq.JArray")
                {
                    for (int i = 0; i < jsonBdy.Count; i++)
                    {
                        try
                        {
                            // The || operator short-circuits, so email is only read on elements
                            // that ObjetoENulo has not already rejected.
                            if (ObjetoENulo(jsonBdy[i]) || jsonBdy[i].email == null)
                                continue;

                            Entidade emailCollection = CriarEntidadeEmail(jsonBdy[i]);
                            if (emailCollection != null)
                            {
                                emailCollection = AdicionarEntidadeNaListaDeEntidades(emailCollection);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(nova, emailCollection, "E-mail do Advogado"));
                            }
                        }
                        catch { }
                    }
                }
            }

            if (ItensSelecionados.Empresa)
            {
                if (jsonBdy.GetType().ToString() == "Newtonsoft.Json.Linq.JObject")
                {
                    if (!ObjetoENulo(jsonBdy))
                    {
                        // A company entity is built only when the record has a sociedades member,
                        // and it is linked as the lawyer's office.
                        if (jsonBdy.sociedades != null)
                        {
                            try
                            {
                                Entidade c = CriarEntidadeEmpresa(jsonBdy);
                                if (c != null)
                                {
                                    c = AdicionarEntidadeNaListaDeEntidades(c);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(nova, c, "Escritório do Advogado"));
                                }
                            }
                            catch { }
                        }
                    }
                }
                else if (jsonBdy.GetType().ToString() == "Newtonsoft.Json.Linq.JArray")
                {
                    if (jsonBdy.Count > 0)
                    {
                        for (int i = 0; i < jsonBdy.Count; i++)
                        {
                            try
                            {
                                // As with e-mail, a null or empty element, or one without
                                // sociedades, is skipped before CriarEntidadeEmpresa is reached.
                                if (ObjetoENulo(jsonBdy[i]) || jsonBdy[i].sociedades == null)
                                    continue;

                                Entidade empresaCollection = CriarEntidadeEmpresa(jsonBdy[i]);
                                if (empresaCollection != null)
                                {
                                    empresaCollection = AdicionarEntidadeNaListaDeEntidades(empresaCollection);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(nova, empresaCollection, "Escritório do Advogado"));
                                }
                            }
                            catch { }
                        }
                    }
                }
            }


            // Only the person entity is returned. The related entities and links reach the caller
            // only through the lists filled by the two Adicionar methods.
            return nova;
        }
    }
}
