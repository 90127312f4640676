/*
 * Finds the phone-operation templates by their interface names in the standard item whose provider
 * is "Operações Telefônicas", and maps each one through its NomeNoCaseboard to the matching
 * entity, link or attribute in App.Modelo. On top of that lookup it reads entity and link
 * attribute values as unmasked strings, loads the phone-operation records and fills in each one's
 * name, icon and editable flag, and creates and saves a link whose model is chosen from the two
 * entities' model names. Nothing is cached: every property access runs the lookups again against
 * App.Modelo.
 */
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;

namespace _solrezo.Caseboard.UI.Analise
{
    static class OperacoesTelefonicasHelper
    {
        /// <summary>
        /// Returns the first standard item whose Provedor matches, or null when none does; it is
        /// searched again on every access.
        /// </summary>
        internal static Entities.ItemPadrao ItemPadrao
        {
            get
            {
                return App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Operações Telefônicas");
            }
        }
        /// <summary>
        /// Each Modelo* property resolves an interface name in two steps: GetEntidadePadrao or
        /// GetLigacaoPadrao finds the standard entry, then its NomeNoCaseboard is looked up in
        /// App.Modelo through ModeloHelper.
        /// </summary>
        internal static EntidadeModelo ModeloPessoaFisica
        {
            get
            {
                return GetEntidadeModelo("Pessoa Física");
            }
        }
        internal static EntidadeModelo ModeloPessoaJuridica
        {
            get
            {
                return GetEntidadeModelo("Pessoa Jurídica");
            }
        }
        internal static EntidadeModelo ModeloERB
        {
            get
            {
                return GetEntidadeModelo("ERB");
            }
        }
        internal static EntidadeModelo ModeloIMEI
        {
            get
            {
                return GetEntidadeModelo("IMEI");
            }
        }
        internal static EntidadeModelo ModeloTelefone
        {
            get
            {
                return GetEntidadeModelo("Telefone");
            }
        }
        internal static LigacaoModelo ModeloChamadaTelefonica
        {
            get
            {
                return GetLigacaoModelo("Chamada Telefônica");
            }
        }
        internal static LigacaoModelo ModeloUsoIMEI
        {
            get
            {
                return GetLigacaoModelo("Telefone x IMEI");
            }
        }
        internal static LigacaoModelo ModeloSMS
        {
            get
            {
                return GetLigacaoModelo("SMS");
            }
        }
        internal static LigacaoModelo ModeloUsoERB
        {
            get
            {
                return GetLigacaoModelo("Uso ERB");
            }
        }
        internal static LigacaoModelo ModeloProprietario
        {
            get
            {
                return GetLigacaoModelo("Proprietário");
            }
        }
        /// <summary>
        /// A new list is built on each access, so a caller may change it without affecting later
        /// calls; reading it runs five full model lookups.
        /// </summary>
        internal static List<string> NomesEntidadesModelo
        {
            get
            {
                return new List<string> {
                    ModeloPessoaFisica.Nome,
                ModeloPessoaJuridica.Nome,
                ModeloERB.Nome,
                ModeloIMEI.Nome,
                ModeloTelefone.Nome};
            }
        }
        internal static List<string> NomesLigacoesModelo
        {
            get
            {
                return new List<string> {
                    ModeloChamadaTelefonica.Nome,
                    ModeloSMS.Nome,
                    ModeloUsoERB.Nome,
                    ModeloUsoIMEI.Nome,
                    ModeloProprietario.Nome};
            }
        }

        /// <summary>
        /// The parameterless overload resolves "Caso Telefônico", the same name that
        /// GetEntidadePadrao uses by default, so it gives the entity model that phone operations
        /// are stored as.
        /// </summary>
        internal static EntidadeModelo GetEntidadeModelo()
        {
            var entPadrao = GetEntidadePadrao("Caso Telefônico");
            return ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
        }
        internal static EntidadeModelo GetEntidadeModelo(string nomeInterface)
        {
            var entPadrao = GetEntidadePadrao(nomeInterface);
            return ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
        }
        internal static LigacaoModelo GetLigacaoModelo(string nomeInterface)
        {
            var entPadrao = GetLigacaoPadrao(nomeInterface);
            return ModeloHelper.GetLigacao(App.Modelo, entPadrao.NomeNoCaseboard);
        }
        /// <summary>
        /// With no argument it finds the standard entity for phone cases; otherwise it returns the
        /// first entry whose NomeNaInterface equals the argument exactly, or null when none does.
        /// </summary>
        internal static EntidadePadrao GetEntidadePadrao(string nomeInterface = "Caso Telefônico")
        {
            return ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == nomeInterface);
        }
        internal static LigacaoPadrao GetLigacaoPadrao(string nomeInterface)
        {
            return ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nomeInterface);
        }
        /// <summary>
        /// Maps a standard attribute name to the model attribute on the operation entity's own
        /// model, then reads that attribute's value from the entity's JSON attributes. For example,
        /// "Nome" is looked up among the "Caso Telefônico" standard attributes, its NomeNoCaseboard
        /// picks the model attribute, and that value comes back as text.
        /// </summary>
        internal static string GetAtributoDaOperacao(Entidade entidadeOperacao, string nomeAtributoPadrao)
        {
            var json = entidadeOperacao.GetJAtributos();
            // Returning the value as a string with no mask keeps the raw stored text, which
            // callers then compare literally, for example against "True".
            AtributoHelperGetParametros parAtrGet = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                AplicarMascara = false
            };
            // The same provider and "Caso Telefônico" search as ItemPadrao and GetEntidadePadrao,
            // written out inline.
            var atrPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Operações Telefônicas").Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso Telefônico").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeAtributoPadrao);
            var atrModelo = ModeloHelper.GetAtributoModelo(entidadeOperacao.EntidadeModelo, atrPadrao.NomeNoCaseboard);
            parAtrGet.AtributoModelo = atrModelo;
            return AtributoHelper.GetValorAtributo(json, parAtrGet).ToString();
        }
        /// <summary>
        /// Works like GetAtributoDaOperacao, except that the standard entity whose attributes are
        /// searched is chosen by nomeEntidadePadrao, such as "Telefone" or "IMEI".
        /// </summary>
        internal static string GetAtributoDaEntidade(Entidade entidadeOperacao, string nomeAtributoPadrao, string nomeEntidadePadrao)
        {
            var json = entidadeOperacao.GetJAtributos();
            AtributoHelperGetParametros parAtrGet = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                AplicarMascara = false
            };
            var atrPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Operações Telefônicas").Entidades.FirstOrDefault(x => x.NomeNaInterface == nomeEntidadePadrao).Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeAtributoPadrao);
            var atrModelo = ModeloHelper.GetAtributoModelo(entidadeOperacao.EntidadeModelo, atrPadrao.NomeNoCaseboard);
            parAtrGet.AtributoModelo = atrModelo;
            return AtributoHelper.GetValorAtributo(json, parAtrGet).ToString();
        }
        /// <summary>
        /// The link version: nomeEntidadePadrao names a standard link from Ligacoes, such as "SMS",
        /// and the model attribute is resolved on the link's LigacaoModelo.
        /// </summary>
        internal static string GetAtributoDaLigacao(Ligacao ligacao, string nomeAtributoPadrao, string nomeEntidadePadrao)
        {
            var json = ligacao.GetJAtributos();
            AtributoHelperGetParametros parAtrGet = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                AplicarMascara = false
            };
            var atrPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Operações Telefônicas").Ligacoes.FirstOrDefault(x => x.NomeNaInterface == nomeEntidadePadrao).Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeAtributoPadrao);
            var atrModelo = ModeloHelper.GetAtributoModelo(ligacao.LigacaoModelo, atrPadrao.NomeNoCaseboard);
            parAtrGet.AtributoModelo = atrModelo;
            return AtributoHelper.GetValorAtributo(json, parAtrGet).ToString();
        }
        /// <summary>
        /// Fetches the operations through the business layer using the phone-case entity model, its
        /// standard definition, the current user and the configured connection, then fills each
        /// operation in place and returns that same list.
        /// </summary>
        internal static List<OperacaoTelefonica> GetOperacoesTelefonicas()
        {
            var entidadeModelo = GetEntidadeModelo();
            var entidadePadrao = GetEntidadePadrao();
            var operacoes = OperacaoTelefonicaBO.GetOperacaoTelefonicas(entidadeModelo, entidadePadrao, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

            foreach (var operacao in operacoes)
            {
                PreencherObjetoOperacaoTelefonica(operacao);
            }

            return operacoes;
        }
        /// <summary>
        /// Expects EntidadeOperacao to be set already, because the name, the icon and the editable
        /// flag are all read from it.
        /// </summary>
        internal static void PreencherObjetoOperacaoTelefonica(OperacaoTelefonica operacao)
        {
            operacao.Nome = GetAtributoDaOperacao(operacao.EntidadeOperacao, "Nome");
            operacao.Icone = IconeHelper.GetIcone(operacao.EntidadeOperacao.Icone);
            // The operation is editable unless the "Gestor de Casos" attribute reads exactly
            // "True". The comparison is ordinal, so "False", an empty value and even "true" all
            // give Editavel = true.
            operacao.Editavel = (GetAtributoDaOperacao(operacao.EntidadeOperacao, "Gestor de Casos") != "True") ? true : false;
        }
        /// <summary>
        /// Picks the link model from the model names of entidadeA and entidadeB, in that order, so
        /// direction matters. Telefone→Pessoa Física gives Proprietário, but Telefone→Pessoa
        /// Jurídica falls through to the generic lookup. The new link carries the logged-in user's
        /// ID, or null when no user is logged in, and is saved before it is returned.
        /// </summary>
        internal static Ligacao CriarLigacao(Entidade entidadeA, Entidade entidadeB)
        {
            Ligacao retorno = null;
            string nomeModeloA = entidadeA.EntidadeModelo.Nome;
            string nomeModeloB = entidadeB.EntidadeModelo.Nome;

            // Either kind of person paired with a phone is an ownership link, with the person as
            // the first end.
            if (nomeModeloA == ModeloPessoaFisica.Nome || nomeModeloA == ModeloPessoaJuridica.Nome)
            {
                if (nomeModeloB == ModeloTelefone.Nome)
                {
                    retorno = new Ligacao(ModeloProprietario, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
                }
                else
                {
                    // For any other second entity, the first possible link model between the pair
                    // is used; App.Modelo.LigacaoGenerica is used only when there is none. The
                    // same fallback repeats in each branch below.
                    var ligacaoModelo = LigacaoHelper.GetLigacoesPossiveisEntreDuasEntidades(App.Modelo.Ligacoes, entidadeA, entidadeB).FirstOrDefault();
                    if (ligacaoModelo == null)
                    {
                        ligacaoModelo = App.Modelo.LigacaoGenerica;
                    }
                    retorno = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
                }
            }
            else if (nomeModeloA == ModeloTelefone.Nome)
            {
                if (nomeModeloB == ModeloPessoaFisica.Nome)
                {
                    retorno = new Ligacao(ModeloProprietario, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
                }
                else if (nomeModeloB == ModeloTelefone.Nome)
                {
                    // Phone to phone becomes a call; SMS is never chosen by this method, even
                    // though ModeloSMS is defined above.
                    retorno = new Ligacao(ModeloChamadaTelefonica, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
                }
                else if (nomeModeloB == ModeloERB.Nome)
                {
                    // Phone to ERB records the phone's use of that ERB; ERB→Telefone goes to the
                    // final else branch instead.
                    retorno = new Ligacao(ModeloUsoERB, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
                }
                else
                {
                    var ligacaoModelo = LigacaoHelper.GetLigacoesPossiveisEntreDuasEntidades(App.Modelo.Ligacoes, entidadeA, entidadeB).FirstOrDefault();
                    if (ligacaoModelo == null)
                    {
                        ligacaoModelo = App.Modelo.LigacaoGenerica;
                    }
                    retorno = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
                }
            }
            else if (nomeModeloA == ModeloIMEI.Nome)
            {
                if (nomeModeloB == ModeloTelefone.Nome)
                {
                    // IMEI to phone is an IMEI-usage link, with the IMEI as the first end;
                    // Telefone→IMEI instead takes the generic lookup in the phone branch.
                    retorno = new Ligacao(ModeloUsoIMEI, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
                }
                else
                {
                    var ligacaoModelo = LigacaoHelper.GetLigacoesPossiveisEntreDuasEntidades(App.Modelo.Ligacoes, entidadeA, entidadeB).FirstOrDefault();
                    if (ligacaoModelo == null)
                    {
                        ligacaoModelo = App.Modelo.LigacaoGenerica;
                    }
                    retorno = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
                }
            }
            else
            {
                // Any other first entity, such as an ERB, uses the first possible link, or the
                // generic one when there is none.
                var ligacaoModelo = LigacaoHelper.GetLigacoesPossiveisEntreDuasEntidades(App.Modelo.Ligacoes, entidadeA, entidadeB).FirstOrDefault();
                if (ligacaoModelo == null)
                {
                    ligacaoModelo = App.Modelo.LigacaoGenerica;
                }
                retorno = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
            }
            // The link is written to the database here, inside the method, so callers get back a
            // link that has already been saved.
            CheckinHelper.GravarLigacaoNoBanco(retorno, null, true);
            return retorno;
        }
    }
}
