/*
 * Builds caseboard entities and links from data read off a phone: calls, explorer contacts,
 * Instagram chats and GPS locations. Each builder finds a template by its interface name in
 * ItemPadrao and resolves the matching model from App.Modelo. It then creates the object and fills
 * its JSON attributes through CriarAtributoEntidade or CriarAtributoLigacao, which return how many
 * attributes they wrote. Only when that count is above zero does it compute the discriminator hash
 * and write the JSON back. Entities pass through a list-adding helper, and the instance it returns
 * is the one links are built on; links go to the shared link list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para EnviarDados.xaml
    /// </summary>
    public partial class EnviarDados : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Creates a "Telefone" entity for the other party of a call, adds it to the entity list
        /// and links it to telInvestigado. The number comes from ligacaoItem.numero if that is
        /// non-empty. Otherwise, when the contact has no number, it is the part of Participantes
        /// before the first "@" ("123@x" gives "123"). Otherwise it is Contato.Numero. ligacaoItem
        /// must not be null, because numero is read without a null check.
        /// </summary>
        private void CriarChamadaTelefonica(LigacoesCelular ligacaoItem, Entidade telInvestigado, Ferramenta ferramenta)
        {
            try
            {
                // ItemPadrao must hold a template with this interface name; if FirstOrDefault
                // finds none, the next line throws on the null template.
                EntidadePadrao entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
                EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

                Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

                AtributoHelperSetParametros parametrosSetAtributo = new AtributoHelperSetParametros
                {
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade),
                    GerarHash = false,
                    NomeObjeto = entidade.EntidadeModelo.Nome
                };

                // The attribute JSON is taken out of the entity, changed in place, and stored back
                // with SetJAtributos only when something was added.
                Newtonsoft.Json.Linq.JObject jAtributosEntidade = entidade.GetJAtributos();

                // Runs before any value is added, with only the discriminators, the object name
                // and GerarHash set to false.
                AtributoHelper.SetValorAtributo(jAtributosEntidade, parametrosSetAtributo);

                int countAdicionados = 0;

                if (!string.IsNullOrEmpty(ligacaoItem.numero))
                {
                    countAdicionados += CriarAtributoEntidade(jAtributosEntidade, ligacaoItem?.numero, entidadePadrao, entidadeModelo, "Número");
                }
                else if (string.IsNullOrEmpty(ligacaoItem?.Contato?.Numero))
                {
                    // If Participantes has no "@", the whole string is used. If it is null, a null
                    // value is passed on.
                    countAdicionados += CriarAtributoEntidade(jAtributosEntidade, ligacaoItem?.Participantes?.Split("@")[0], entidadePadrao, entidadeModelo, "Número");
                }
                else
                {
                    countAdicionados += CriarAtributoEntidade(jAtributosEntidade, ligacaoItem?.Contato?.Numero, entidadePadrao, entidadeModelo, "Número");
                }

                // If no number was written, the hash step and write-back are skipped and the
                // entity keeps the attributes it was built with.
                if (countAdicionados > 0)
                {
                    AtributoHelperGetParametros parametrosGetAtributo = new AtributoHelperGetParametros
                    {
                        RetornarComoString = true,
                        NomeObjeto = entidadeModelo.Nome,
                        AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                    };

                    AtributoHelper.SetHashDiscriminadores(jAtributosEntidade, parametrosGetAtributo);
                    entidade.SetJAtributos(jAtributosEntidade, true);

                }

                // The instance returned by the list helper replaces the local one, so the link
                // below points at the entity that is actually in the list.
                entidade = AdicionarEntidadeNaListaDeEntidades(entidade);

                Ligacao ligacao = CriarLigacaoChamadaTelefonica(telInvestigado, entidade, ligacaoItem);

                // CriarLigacaoChamadaTelefonica returns null when none of the date, duration or
                // type attributes could be written, and then no link is added.
                if (ligacao != null)
                {
                    AdicionarLigacaoNaListaDeLigacoes(ligacao);
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace, so callers see the failure unchanged.
                throw;
            }
        }

        /// <summary>
        /// Builds a "Contato Explorador" entity from fourteen contact fields and, for WhatsApp
        /// contacts, picks a display photo from the device files. Any exception inside is swallowed
        /// and null is returned, so callers must accept a null entity.
        /// </summary>
        private Entidade CriarEntidadeContatoExplorador(ContatoExplorador contatoItem, Dispositivo dispositivo)
        {
            try
            {
                EntidadePadrao entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Contato Explorador");
                EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

                Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

                Newtonsoft.Json.Linq.JObject jAtributos = entidade.GetJAtributos();

                int countAdicionados = 0;
                // Each call adds 0 or 1 to the total, depending on whether it wrote its attribute.
                // ArquivoOrigem fills the model attribute named "Origem".
                countAdicionados += CriarAtributoEntidade(jAtributos, contatoItem?.Id.ToString(), entidadePadrao, entidadeModelo, "Id") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Nome, entidadePadrao, entidadeModelo, "Nome") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Tipo, entidadePadrao, entidadeModelo, "Tipo") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Organizacao, entidadePadrao, entidadeModelo, "Organização") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Emails, entidadePadrao, entidadeModelo, "E-Mails") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Notas, entidadePadrao, entidadeModelo, "Notas") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Endereco, entidadePadrao, entidadeModelo, "Endereço") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Grupo, entidadePadrao, entidadeModelo, "Grupo") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Apelido, entidadePadrao, entidadeModelo, "Apelido") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Numero, entidadePadrao, entidadeModelo, "Número") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.UltimoContato?.ToString(), entidadePadrao, entidadeModelo, "Último Contato") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Foto, entidadePadrao, entidadeModelo, "Foto") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.Identificador, entidadePadrao, entidadeModelo, "Identificador") +
                    CriarAtributoEntidade(jAtributos, contatoItem?.ArquivoOrigem, entidadePadrao, entidadeModelo, "Origem");

                // The default "Origem" attribute gets contatoItem.Origem. This line reads
                // contatoItem without ?., so a null contact throws here and the method returns
                // null.
                SetAtributoPadraoEntidades(jAtributos, contatoItem.Origem, "Origem");

                if (countAdicionados > 0)
                {
                    SetHashDiscriminadoresEntidade(jAtributos, entidadeModelo);

                    entidade.SetJAtributos(jAtributos, true);
                }

                // The photo lookup runs only for WhatsApp contacts that have a number.
                if (contatoItem.Origem == "WhatsApp" && !string.IsNullOrEmpty(contatoItem.Numero))
                {
                    // Matches by substring: the first file in the device list whose name contains
                    // the number is used, so a longer name that merely contains the digits can
                    // also match.
                    FileInfo foto = dispositivo.ListaArquivos.FirstOrDefault(x => x.Name.Contains(contatoItem.Numero));

                    if (foto != null)
                    {
                        entidade.ImagemExibicao = ArquivoHelper.GetArquivoPathString(foto.FullName, TipoObjeto.Entidade);
                    }
                }

                return entidade;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a "Chamada (Telefone x Telefone)" link from entidadeA to entidadeB holding the
        /// call's date/time, duration and type. It returns null when none of those three could be
        /// written.
        /// </summary>
        private Ligacao CriarLigacaoChamadaTelefonica(Entidade entidadeA, Entidade entidadeB, LigacoesCelular ligacaoTele)
        {
            LigacaoPadrao ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "Chamada (Telefone x Telefone)");
            LigacaoModelo ligModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            Newtonsoft.Json.Linq.JObject jAtributos = ligacao.GetJAtributos();

            // Stores the initial attribute object on the link before filling; the filled object is
            // written again after the hash.
            ligacao.SetJAtributos(jAtributos, true);

            int countAdicionados = 0;

            // With a null ligacaoTele the date argument becomes null. The counts from the three
            // calls add up to a value from 0 to 3.
            countAdicionados += CriarAtributoLigacao(jAtributos, ligacaoTele?.Data.ToString(), ligacaoPadrao, ligModelo, "Data/Hora") +
                CriarAtributoLigacao(jAtributos, ligacaoTele?.Duracao, ligacaoPadrao, ligModelo, "Duração") +
                CriarAtributoLigacao(jAtributos, ligacaoTele?.Tipo, ligacaoPadrao, ligModelo, "Tipo");

            if (countAdicionados > 0)
            {
                AtributoHelperGetParametros parametrosGetAtributo = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = ligModelo.Nome,
                    AtributosDiscriminadores = ligModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetAtributo);

                // Origem is written after SetHashDiscriminadores has already run on these
                // attributes.
                SetAtributoPadraoLigacao(jAtributos, ligacaoTele.Origem, "Origem");

                ligacao.SetJAtributos(jAtributos, true);

                ligacao.EntidadeA = entidadeA;
                ligacao.EntidadeB = entidadeB;

                // Compared against the localized labels: "Recebida" sets "<-" and "Efetuada" sets
                // "->". Any other Tipo leaves Direcao as the constructor set it.
                if (ligacaoTele.Tipo == Lang.Label("Recebida"))
                {
                    ligacao.Direcao = "<-";
                }
                else if (ligacaoTele.Tipo == Lang.Label("Efetuada"))
                {
                    ligacao.Direcao = "->";
                }

                return ligacao;
            }

            return null;
        }

        /// <summary>
        /// Creates a "Telefone X Contato Explorador" link with no attributes of its own. It uses
        /// the itemPadrao argument rather than the ItemPadrao property, and returns null if either
        /// endpoint is null.
        /// </summary>
        private Ligacao CriarLigacaoChamadaTelefonicaContatoExplorador(Entidade entidadeA, Entidade entidadeB, LigacoesCelular ligacaoTele, ItemPadrao itemPadrao)
        {
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone X Contato Explorador");
            LigacaoModelo ligModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            Newtonsoft.Json.Linq.JObject jAtributos = ligacao.GetJAtributos();

            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            if (ligacao.EntidadeA != null && ligacao.EntidadeB != null)
            {
                return ligacao;
            }

            return null;
        }

        /// <summary>
        /// Builds the investigated phone entity and a link for each Instagram message, using the
        /// "MensagemX" template. The two lists returned are created here and returned as they are.
        /// The entities and links built in the loop are added through
        /// AdicionarEntidadeNaListaDeEntidades and AdicionarLigacaoNaListaDeLigacoes instead.
        /// </summary>
        public (List<Entidade> entidades, List<Ligacao> ligacoes) PopularListaEntidadesConversasInstagram(List<Chat> instagramConversas, Dispositivo dispositivo, ObservableCollection<FileInfo> listaArquivos, ItemPadrao itemPadrao)
        {
            List<Entidade> entidades = new List<Entidade>();
            List<Ligacao> ligacoes = new List<Ligacao>();

            Entidade entidadeInvestigada = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);

            // Looked up once and shared by every message link; a missing "MensagemX" template
            // throws on the next line.
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "MensagemX");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            foreach (Chat item in instagramConversas)
            {
                CriarLigacoesInstagram(entidadeInvestigada, item, ligacaoModelo, ligacaoPadrao, listaArquivos, instagramConversas);
            }

            return (entidades, ligacoes);
        }

        /// <summary>
        /// For one chat, creates the contact's phone entity, which also brings its person entity
        /// and phone-person link. Each message then becomes a link between the investigated phone
        /// and that contact phone.
        /// </summary>
        private void CriarLigacoesInstagram(Entidade entidadeInvestigada, Chat item, LigacaoModelo ligacaoModelo, LigacaoPadrao ligacaoPadrao, ObservableCollection<FileInfo> listaArquivos, List<Chat> instagramConversas)
        {
            Entidade entidadeTelefone = CriarLigacaoTelefonePessoaInstagram(item, listaArquivos);

            foreach (ChatMensagens ligacaoMensagem in item.ListaMensagens)
            {
                CriarLigacaoMensagemContatoInstagram(entidadeInvestigada, entidadeTelefone, ligacaoMensagem, ligacaoPadrao, ligacaoModelo, listaArquivos, instagramConversas);
            }
        }

        private void CriarLigacaoMensagemContatoInstagram(Entidade entidadeInvestigada, Entidade entidadeTelefone, ChatMensagens ligacaoMensagem, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, ObservableCollection<FileInfo> listaArquivos, List<Chat> instagramConversas)
        {
            // The message is serialized to a JObject so the JObject overload of
            // CriarAtributoLigacao can read its source properties by name ("DataMensagem",
            // "Mensagem").
            Newtonsoft.Json.Linq.JObject item = Newtonsoft.Json.Linq.JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(ligacaoMensagem));

            // A link is built only if some chat in the whole list has a first participant whose
            // Nome equals the message's Participante. Every chat must have at least one
            // participant, or .Nome throws on null.
            if (instagramConversas.FirstOrDefault(x => x.ListaParticipantes.FirstOrDefault().Nome == ligacaoMensagem.Participante) != null)
            {
                Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeInvestigada, entidadeTelefone, App.UsuarioLogado?.UsuarioID);

                Newtonsoft.Json.Linq.JObject jAtributos = ligacao.GetJAtributos();

                int countAdicionados = 0;
                // Maps DataMensagem to "Data/Hora" and Mensagem to "Texto"; a message where
                // neither is written produces no link.
                countAdicionados += CriarAtributoLigacao(jAtributos, item, ligacaoPadrao, ligacaoModelo, "DataMensagem", "Data/Hora") +
                    CriarAtributoLigacao(jAtributos, item, ligacaoPadrao, ligacaoModelo, "Mensagem", "Texto");

                if (countAdicionados > 0)
                {
                    AtributoHelperGetParametros parametrosGetAtributo = new AtributoHelperGetParametros
                    {
                        RetornarComoString = true,
                        NomeObjeto = ligacaoModelo.Nome,
                        AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                    };

                    AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetAtributo);

                    ligacao.SetJAtributos(jAtributos, true);
                    // Enviada true gives "->" (investigated to contact); false gives "<-".
                    ligacao.Direcao = ligacaoMensagem.Enviada ? "->" : "<-";

                    AdicionarLigacaoNaListaDeLigacoes(ligacao);
                }
            }
        }

        /// <summary>
        /// Serializes the chat so its fields can be read by name, then builds the contact's phone
        /// and person entities. Both are added to the entity list and joined by a phone-person
        /// link. Returns the list instance of the phone.
        /// </summary>
        private Entidade CriarLigacaoTelefonePessoaInstagram(Chat item, ObservableCollection<FileInfo> listaArquivos)
        {
            Newtonsoft.Json.Linq.JObject jAtributosSalvos = Newtonsoft.Json.Linq.JObject.Parse(
                Newtonsoft.Json.JsonConvert.SerializeObject(item)
                );

            // The phone attribute key is "FoneContato" when that field is non-empty, otherwise
            // "IdContato".
            Entidade entidadeTelefone = CriarEntidadeTelefone(jAtributosSalvos, ItemPadrao, string.IsNullOrEmpty(jAtributosSalvos["FoneContato"]?.ToString()) ? "IdContato" : "FoneContato");

            entidadeTelefone = AdicionarEntidadeNaListaDeEntidades(entidadeTelefone);

            Entidade entidadePessoa = CriarEntidadePessoa(jAtributosSalvos, ItemPadrao, listaArquivos, "NomeContato");
            entidadePessoa = AdicionarEntidadeNaListaDeEntidades(entidadePessoa);

            Ligacao ligacao = CriarLigacaoTelefonePessoa(entidadePessoa, entidadeTelefone);
            AdicionarLigacaoNaListaDeLigacoes(ligacao);

            return entidadeTelefone;
        }

        /// <summary>
        /// Adds the investigated phone to ListaEntidades under the investigated person's name, then
        /// builds a location entity and link for each GPS record. The files passed on are
        /// dispositivo.ListaArquivos, not the listaArquivos argument.
        /// </summary>
        internal void PopularListaEntidadesGPS(List<GpsLocations> listaLocalizacoes, ObservableCollection<FileInfo> listaArquivos, ItemPadrao itemPadrao, Dispositivo dispositivo)
        {
            Entidade entidade = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            entidade = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, entidade, dispositivo.NomeInvestigado);

            foreach (GpsLocations item in listaLocalizacoes)
            {
                CriarLigacaoGPS(item, entidade, itemPadrao, dispositivo.ListaArquivos, dispositivo.NomeInvestigado);
            }
        }
        /// <summary>
        /// Builds the location entity for one GPS record, adds it to ListaEntidades, and links it
        /// ("Localização x Telefone") to the device phone. Both templates are looked up again for
        /// every record.
        /// </summary>
        private void CriarLigacaoGPS(GpsLocations localizacao, Entidade entidadeDispositivo, ItemPadrao itemPadrao, ObservableCollection<FileInfo> listaArquivos, string nomeInvestigado)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Localização GPS");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Localização x Telefone");
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Entidade entidade = CriarEntidadeLocalizacaoGPS(localizacao, entidadePadrao, entidadeModelo, listaArquivos);
            entidade = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, entidade, nomeInvestigado);

            Ligacao ligacao = new Ligacao(ligacaoModelo, entidade, entidadeDispositivo, App.UsuarioLogado?.UsuarioID);

            Newtonsoft.Json.Linq.JObject jAtributos = ligacao.GetJAtributos();

            ligacao.SetJAtributos(jAtributos, true);

            // The count returned here is not used: the hash, endpoints and list insertion below
            // happen whether or not the date was written.
            CriarAtributoLigacao(jAtributos, localizacao.Data?.ToString(), ligacaoPadrao, ligacaoModelo, "Data/Hora");

            AtributoHelperGetParametros parametrosGetAtributo = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetAtributo);

            ligacao.SetJAtributos(jAtributos, true);
            ligacao.EntidadeA = entidade;
            ligacao.EntidadeB = entidadeDispositivo;

            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacao);
        }

        /// <summary>
        /// Builds a "Localização GPS" entity from ID, description, date and altitude, plus
        /// latitude/longitude when both are present. It attaches the source file as display image
        /// when that file is an image, and returns null when none of the four counted attributes
        /// was written. The model must have at least one icon, since First() throws on an empty
        /// list.
        /// </summary>
        private Entidade CriarEntidadeLocalizacaoGPS(GpsLocations localizacao, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, ObservableCollection<FileInfo> listaArquivos)
        {
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());

            Newtonsoft.Json.Linq.JObject jAtributos = entidade.GetJAtributos();

            int countAdicionados = 0;
            countAdicionados += CriarAtributoEntidade(jAtributos, localizacao.Id.ToString(), entidadePadrao, entidadeModelo, "ID") +
                CriarAtributoEntidade(jAtributos, localizacao.Descricao, entidadePadrao, entidadeModelo, "Descrição") +
                CriarAtributoEntidade(jAtributos, localizacao.Data.ToString(), entidadePadrao, entidadeModelo, "Data") +
                CriarAtributoEntidade(jAtributos, localizacao.Altitude, entidadePadrao, entidadeModelo, "Altitude");

            // Coordinates are not counted in countAdicionados, so a record that has only latitude
            // and longitude still returns null.
            if (!string.IsNullOrWhiteSpace(localizacao.Latitude) && !string.IsNullOrWhiteSpace(localizacao.Longitude))
            {
                AtributoHelperSetParametros parametrosSetAtributo = new AtributoHelperSetParametros()
                {
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade),
                    GerarHash = false,
                    NomeObjeto = entidade.EntidadeModelo.Nome
                };

                // Coordinates containing a double quote or an apostrophe are passed through
                // ConverterLatitudeLongitudeParaDecimal. Only latitude is checked, and longitude
                // is converted together with it.
                if (localizacao.Latitude.Contains('\"') || localizacao.Latitude.Contains('\''))
                {
                    localizacao.Latitude = ConverterLatitudeLongitudeParaDecimal(localizacao.Latitude);
                    localizacao.Longitude = ConverterLatitudeLongitudeParaDecimal(localizacao.Longitude);
                }

                // The coordinates go into the default entity attributes, found by their localized
                // display names, not into attributes looked up through entidadePadrao.
                AtributoModelo atributoLatitude = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.NomeExibicao == Lang.Label("Latitude"));
                AtributoModelo atributoLongitude = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.NomeExibicao == Lang.Label("Longitude"));

                parametrosSetAtributo.AtributoModelo = atributoLatitude;
                // The decimal point is turned into a comma, for example "-23.55" becomes "-23,55".
                // The same parameter object is reused for longitude by changing only the model and
                // the value.
                parametrosSetAtributo.ValorAtributo = localizacao.Latitude.Replace(".", ",");

                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributo);

                parametrosSetAtributo.AtributoModelo = atributoLongitude;
                parametrosSetAtributo.ValorAtributo = localizacao.Longitude.Replace(".", ",");

                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributo);
            }

            if (countAdicionados > 0)
            {
                // ArquivoOrigem is used as a file path. Its type, as classified by
                // ExploradorCelularesHelper, decides whether the whole file is loaded as the
                // image.
                FileInfo file = new FileInfo(localizacao.ArquivoOrigem);

                if (ExploradorCelularesHelper.GetTipoArquivo(file) == TiposArquivosExploradorCelulares.Imagem)
                {
                    Arquivo arquivoBinario = new Arquivo();
                    using (FileStream fs = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
                    {
                        //Declare byte array with the same size as the length of the file
                        byte[] rawData = new byte[file.Length];

                        //Read the bytes of the file into the byte array
                        fs.Read(rawData, 0, (int)file.Length);

                        arquivoBinario.Binario = rawData;
                        arquivoBinario.NomeArquivoCompleto = file.FullName;
                        arquivoBinario.NomeArquivo = file.Name;
                        arquivoBinario.Extensao = file.Extension;
                    }
                    // The image bytes and file names are kept in memory on the entity rather than
                    // as a path.
                    entidade.ImagemExibicao = arquivoBinario;
                }

                AtributoHelperGetParametros parametrosGetAtributo = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetAtributo);
                entidade.SetJAtributos(jAtributos, true);

                return entidade;
            }

            return null;
        }
    }
}
