/*
 * Builds case-board entities and links from data pulled off a seized phone, and feeds them into
 * the window's shared entity and link lists through AdicionarEntidadeNaListaDeEntidades and
 * AdicionarLigacaoNaListaDeLigacoes. Each builder follows the same sequence. It creates an
 * Entidade or Ligacao from a model looked up by its interface name, reads its attribute JSON, and
 * fills attributes from the source record. It then sets the discriminator hash and writes the JSON
 * back with SetJAtributos. Callers keep the instance the add call returns and then link to it, so
 * links always point at what the list holds. Phone-centred methods create one investigated-phone
 * entity per call and tie every contact, call, SMS, file or WhatsApp group back to it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Caseboard.BLL;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para EnviarDados.xaml
    /// </summary>
    public partial class EnviarDados : ChromelessWindow
    {
        /// <summary>
        /// Turns one stored user account into an entity, or returns null when no attribute was
        /// filled. The codigoEvidencia argument is not read in this method.
        /// </summary>
        Entidade CriarEntidadeContaUsuario(ContasUsuario conta, EntidadeModelo entidadeModelo,
                                           EntidadePadrao entidadePadrao, string codigoEvidencia)
        {
            // The model's first icon is taken with First(), so a model with no icons throws here
            // instead of producing an entity without an icon.
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID,
                                            entidadeModelo.Icones.First());
            var atributosEntidadeJson = entidade.GetJAtributos();

            //CRIA ATRIBUTOS
            int criouAtributos = 0;
            // Each CriarAtributoEntidade call adds its return value to this counter. The check
            // below only tests whether the sum is above zero, so one filled attribute out of the
            // six is enough to keep the entity.
            criouAtributos +=
                CriarAtributoEntidade(atributosEntidadeJson, conta.Id.ToString(), entidadePadrao, entidadeModelo, "ID");

            criouAtributos +=
                CriarAtributoEntidade(atributosEntidadeJson, conta.Usuario?.ToString(), entidadePadrao, entidadeModelo, "Usuário");
            criouAtributos +=
                CriarAtributoEntidade(atributosEntidadeJson, conta.Senha?.ToString(), entidadePadrao, entidadeModelo, "Senha");
            criouAtributos +=
                CriarAtributoEntidade(atributosEntidadeJson, conta.Descricao?.ToString(), entidadePadrao, entidadeModelo, "Descrição");
            criouAtributos +=
                CriarAtributoEntidade(atributosEntidadeJson, conta.TipoServico?.ToString(), entidadePadrao, entidadeModelo, "Tipo Serviço");
            criouAtributos +=
                CriarAtributoEntidade(atributosEntidadeJson, conta.Data?.ToString(), entidadePadrao, entidadeModelo, "Data/Hora");

            // When the counter stays at zero, nothing is written back to the entity and the method
            // falls through to return null. The caller then gets no entity for this account.
            if (criouAtributos > 0)
            {
                // Origem is written as a standard attribute only after the data attributes
                // succeed. Here it takes the account's own Origem value unchanged.
                SetAtributoPadraoEntidades(atributosEntidadeJson, conta.Origem, "Origem");

                // The hash is set after all attributes and Origem are in the JSON and before
                // SetJAtributos. This order makes the hash built from the final attribute values
                // that the entity then stores.
                SetHashDiscriminadoresEntidade(atributosEntidadeJson, entidade.EntidadeModelo);
                entidade.SetJAtributos(atributosEntidadeJson, true);
                return entidade;
            }

            return null;
        }

        /// <summary>
        /// Same pattern as the account builder, applied to an activity record. The differences are
        /// the six fields copied and how Origem is composed.
        /// </summary>
        Entidade CriarEntidadeAtividade(Atividade atividade, EntidadeModelo entidadeModelo,
                                        EntidadePadrao entidadePadrao, string codigoEvidencia)
        {
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID,
                                            entidadeModelo.Icones.First());
            var atributosEntidadeJson = entidade.GetJAtributos();

            //CRIA ATRIBUTOS
            int criarAtributo = 0;
            criarAtributo +=
                CriarAtributoEntidade(atributosEntidadeJson, atividade.Id.ToString(), entidadePadrao, entidadeModelo, "ID");

            criarAtributo +=
                CriarAtributoEntidade(atributosEntidadeJson, atividade.Nome, entidadePadrao, entidadeModelo, "Nome");
            criarAtributo +=
                CriarAtributoEntidade(atributosEntidadeJson, atividade._valorFormatado, entidadePadrao, entidadeModelo, "Valor");
            criarAtributo +=
                CriarAtributoEntidade(atributosEntidadeJson, atividade._dataInicio, entidadePadrao, entidadeModelo, "Data de Início");
            criarAtributo +=
                CriarAtributoEntidade(atributosEntidadeJson, atividade._dataFinal, entidadePadrao, entidadeModelo, "Data Final");
            criarAtributo +=
                CriarAtributoEntidade(atributosEntidadeJson, atividade._dataCriacao, entidadePadrao, entidadeModelo, "Data de Criação");

            if (criarAtributo > 0)
            {
                // Origem combines the source device with the evidence code in parentheses. For
                // example, DispositivoOrigem "Celular1" and code "EV-01" give "Celular1 (EV-01)".
                SetAtributoPadraoEntidades(atributosEntidadeJson, atividade.DispositivoOrigem + " (" + codigoEvidencia + ")", "Origem");

                SetHashDiscriminadoresEntidade(atributosEntidadeJson, entidade.EntidadeModelo);
                entidade.SetJAtributos(atributosEntidadeJson, true);
                return entidade;
            }

            return null;
        }

        /// <summary>
        /// Creates a "Pessoa" entity carrying only the investigated name. Unlike the other
        /// builders, it returns the entity whatever CriarAtributoEntidade returned, and it does not
        /// add the entity to the list itself.
        /// </summary>
        Entidade CriarEntidadePessoaInvestigada(string nomeInvestigado)
        {
            // FirstOrDefault yields null when no default item has the interface name "Pessoa". The
            // next line then throws on NomeNoCaseboard, so that entry must exist.
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa");
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID,
                                             entidadeModelo.Icones.FirstOrDefault());
            var atributosEntidadeJson = entidade.GetJAtributos();

            // The return value is ignored here, so an empty or rejected name still yields an
            // entity with no Nome attribute.
            CriarAtributoEntidade(atributosEntidadeJson, nomeInvestigado, entidadePadrao, entidadeModelo, "Nome");

            //SETAR ATRIBUTOS DOS DISCRIMINADORES
            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };

            // The discriminator set comes from EntidadeHelper for this specific entity, and the
            // hash is written into the same JSON before it is stored.
            AtributoHelper.SetHashDiscriminadores(atributosEntidadeJson, parametros);

            entidade.SetJAtributos(atributosEntidadeJson, true);
            return entidade;
        }

        /// <summary>
        /// Método resposável por criar as entidades das listas dos celulares, relacionando o telefone investigado aos contatos das redes sociais
        /// </summary>
        private void PopularListaEntidadesContato(List<ContatoExplorador> listaContatos, Dispositivo dispositivo)
        {
            // One investigated-phone entity is created per call, and every contact in the list is
            // linked to it. If creation returns null, no contact is processed at all.
            var telefoneInvestigado = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);

            if (telefoneInvestigado != null)
            {
                // Keeping the returned instance matters because each contact link below references
                // this variable.
                telefoneInvestigado = AdicionarEntidadeNaListaDeEntidades(telefoneInvestigado);

                foreach (var contatoCelular in listaContatos)
                {
                    CriarContatoExplorador(contatoCelular, dispositivo, telefoneInvestigado);
                }
            }
        }

        /// <summary>
        /// Builds one contact person, stores it, and links it to the investigated phone. A contact
        /// that produces no entity is skipped without a link.
        /// </summary>
        private void CriarContatoExplorador(ContatoExplorador contatoCelular, Dispositivo dispositivo, Entidade telefoneInvestigado)
        {
            Entidade pessoa = CriarEntidadeContatoExplorador(contatoCelular, dispositivo);
            if (pessoa != null)
            {
                // The link is created from the instance the add call returns, not from the freshly
                // built one.
                pessoa = AdicionarEntidadeNaListaDeEntidades(pessoa);

                var telefoneContatoExplorador = CriarLigacaoContatoExplorador(telefoneInvestigado, pessoa);
                if (telefoneContatoExplorador != null)
                {
                    AdicionarLigacaoNaListaDeLigacoes(telefoneContatoExplorador);
                }
            }
        }

        /// <summary>
        /// Creates a "Telefone X Contato Explorador" link with no attributes of its own. The JSON
        /// is read and written back unchanged so the link's attribute state is initialised.
        /// </summary>
        private Ligacao CriarLigacaoContatoExplorador(Entidade telefoneInvestigado, Entidade entidadeContatoExplorador)
        {
            try
            {
                // A missing default link with this interface name makes ligacaoPadrao null, and
                // the next line then throws. The catch below rethrows whatever is raised.
                var ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone X Contato Explorador");

                var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
                // UsuarioLogado is dereferenced without the null-conditional operator here, so
                // this path needs a logged-in user. The entity builders instead pass a null user
                // ID.
                var ligacao = new Ligacao(ligacaoModelo, telefoneInvestigado,
                                          entidadeContatoExplorador, App.UsuarioLogado.UsuarioID);
                JObject atributosLigacaoJson = ligacao.GetJAtributos();

                ligacao.SetJAtributos(atributosLigacaoJson, true);
                ligacao.EntidadeA = telefoneInvestigado;
                ligacao.EntidadeB = entidadeContatoExplorador;
                return ligacao;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Método resposável por criar as entidades das listas dos celulares, relacionando o telefone investigado às chamadas telefônicas
        /// </summary>
        private void PopularListaEntidadesTelefones(List<LigacoesCelular> listaLigacoesCelular,
                                                    Dispositivo dispositivo,
                                                    Ferramenta ferramentaEnviar)
        {
            // Every call record in the list shares this single investigated-phone instance, taken
            // as returned by the add call.
            var telefoneInvestigado = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            telefoneInvestigado = AdicionarEntidadeNaListaDeEntidades(telefoneInvestigado);

            // CriarChamadaTelefonica receives the tool chosen for sending, along with each call
            // record and the shared phone.
            foreach (var ligacaoCelular in listaLigacoesCelular)
            {
                CriarChamadaTelefonica(ligacaoCelular, telefoneInvestigado, ferramentaEnviar);
            }
        }

        /// <summary>
        /// Links one GPS-related file to the investigated phone. The phone entity and the "Arquivo
        /// x Telefone" link are only stored when the file entity is created.
        /// </summary>
        internal List<Entidade> PopularListaEntidadesLocalizacoesGPS(DictionaryEntry item, ItemPadrao itemPadrao,
                                                                   string nomeDispositivo, ObservableCollection<FileInfo> listaArquivos)
        {
            List<Entidade> Entidades = new List<Entidade>();
            // The file entity model comes from the itemPadrao argument, not from the ItemPadrao
            // member used by other builders.
            var entidadePadraoArquivoDispostivo = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Arquivo do Dispositivo");
            var entidadeModeloArquivoDispostivo = ModeloHelper.GetEntidade(App.Modelo,
                                                            entidadePadraoArquivoDispostivo.NomeNoCaseboard);

            // This phone entity is passed through the add call below, so the link references the
            // instance held in the list.
            var entidadeTelefoneInvestigado = CriarEntidadeTelefoneInvestigado(nomeDispositivo);
            // CriarEntidadeArquivo receives the device's file list along with the dictionary
            // entry, and returns null when no file entity results.
            Entidade entiadeArquivo = CriarEntidadeArquivo(item, entidadePadraoArquivoDispostivo, entidadeModeloArquivoDispostivo, listaArquivos);

            if (entiadeArquivo != null)
            {
                // The file is added before the phone, and both variables take the add calls'
                // results. The link built next therefore joins the listed instances.
                entiadeArquivo = AdicionarEntidadeNaListaDeEntidades(entiadeArquivo);
                entidadeTelefoneInvestigado = AdicionarEntidadeNaListaDeEntidades(entidadeTelefoneInvestigado);

                // The link model is resolved from itemPadrao by name, with the phone as the first
                // entity and the file as the second.
                Ligacao ligacao = new Caseboard.Entities.Ligacao(
                                    ModeloHelper.GetLigacaoPeloItemPadrao(App.Modelo, itemPadrao, "Arquivo x Telefone"),
                                    entidadeTelefoneInvestigado, entiadeArquivo, App.UsuarioLogado?.UsuarioID);
                AdicionarLigacaoNaListaDeLigacoes(ligacao);
            }

            return Entidades;
        }

        /// <summary>
        /// Walks the SMS list, creating one contact-phone entity per message and one "MensagemX"
        /// link from the investigated phone to that contact. Results go into the shared lists via
        /// the add calls.
        /// </summary>
        internal (List<Entidade> Entidades, List<Ligacao> Ligacoes) PopularListaEntidadesSMS(List<SMSMensagens> listaMensagens,
                                                                                         ObservableCollection<FileInfo> listaArquivos,
                                                                                         ItemPadrao itemPadrao, Dispositivo dispositivo,
                                                                                         Ferramenta ferramentaEnviar)
        {
            List<Entidade> entidadesMensagens = new List<Entidade>();
            List<Ligacao> ligacoesMensagens = new List<Ligacao>();

            Entidade telefoneInvestigado = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            // The value returned by the add call is kept, so links below point at the instance
            // held in the list even when it already held an equivalent one.
            telefoneInvestigado = AdicionarEntidadeNaListaDeEntidades(telefoneInvestigado);

            // Each message is handled on its own. A message whose contact phone cannot be built is
            // skipped entirely, with no entity and no link.
            foreach (var mensagemSMS in listaMensagens)
            {
                JObject jObject = JObject.Parse(JsonConvert.SerializeObject(mensagemSMS));
                // The contact phone is built from the message itself and the default items passed
                // in.
                Entidade telefoneContato = CriarEntidadeTelefoneMensagemSMS(mensagemSMS, itemPadrao);

                if (telefoneContato != null)
                {
                    // Repeated contacts come back from the add call as the listed instance, so
                    // several messages can link to the same contact entity.
                    telefoneContato = AdicionarEntidadeNaListaDeEntidades(telefoneContato);
                    var ligacao = CriarLigacaoMensagemSMS(mensagemSMS, itemPadrao, telefoneInvestigado, telefoneContato);
                    if (ligacao != null)
                    {
                        AdicionarLigacaoNaListaDeLigacoes(ligacao);
                    }
                }
            }

            return (entidadesMensagens, ligacoesMensagens);
        }

        /// <summary>
        /// Builds the message link and fills its attributes. It returns null when none of the five
        /// message fields produced an attribute, and the caller then adds no link.
        /// </summary>
        private Ligacao CriarLigacaoMensagemSMS(SMSMensagens mensagemSMS, ItemPadrao itemPadrao, Entidade telefoneInvestigado, Entidade telefoneContato)
        {
            try
            {
                // The link type is looked up in the itemPadrao argument by the interface name
                // "MensagemX". A missing entry throws on the next line.
                var ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "MensagemX");

                var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
                var ligacao      = new Ligacao(ligacaoModelo, telefoneInvestigado, telefoneContato, App.UsuarioLogado.UsuarioID);
                JObject atributosLigacaoJson = ligacao.GetJAtributos();

                // The JSON is stored once right after creation and again below, after the
                // attributes and hash are filled.
                ligacao.SetJAtributos(atributosLigacaoJson, true);

                int criarAtributo = 0;
                // Origem goes straight into the AtributosPadrao object of the link JSON, without
                // passing through CriarAtributoLigacao, and it does not count towards the total.
                atributosLigacaoJson["AtributosPadrao"]["Origem"] = mensagemSMS?.Origem;
                // The attribute names, including "Envida/Recebida", are passed as they stand. The
                // returns are summed the same way as in the entity builders.
                criarAtributo += CriarAtributoLigacao(atributosLigacaoJson, mensagemSMS?.DataMensagem.ToString(), ligacaoPadrao, ligacaoModelo, "Data/Hora");
                criarAtributo += CriarAtributoLigacao(atributosLigacaoJson, mensagemSMS?.EnviadaRecebida, ligacaoPadrao, ligacaoModelo, "Envida/Recebida");
                criarAtributo += CriarAtributoLigacao(atributosLigacaoJson, mensagemSMS?.TextoMensagem, ligacaoPadrao, ligacaoModelo, "Texto");
                criarAtributo += CriarAtributoLigacao(atributosLigacaoJson, mensagemSMS?.MensagemLida, ligacaoPadrao, ligacaoModelo, "Mensagem Lida");
                criarAtributo += CriarAtributoLigacao(atributosLigacaoJson, mensagemSMS?.ArquivoOrigem, ligacaoPadrao, ligacaoModelo, "Arquivo");

                if (criarAtributo > 0)
                {
                    //SETAR ATRIBUTOS DOS DISCRIMINADORES
                    AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                    {
                        RetornarComoString = true,
                        NomeObjeto = ligacaoModelo.Nome,
                        AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador == true).ToList()
                    };
                    // For links, the discriminators are the model attributes flagged
                    // Discriminador, rather than the set EntidadeHelper gives for entities.
                    AtributoHelper.SetHashDiscriminadores(atributosLigacaoJson, parametros);

                    ligacao.SetJAtributos(atributosLigacaoJson, true);
                    ligacao.EntidadeA = telefoneInvestigado;
                    ligacao.EntidadeB = telefoneContato;

                    // Direction is chosen by comparing against the localized labels. "Recebida"
                    // gives "<-" and "Enviada" gives "->", while any other value leaves Direcao as
                    // the constructor set it.
                    if (mensagemSMS.EnviadaRecebida == Lang.Label("Recebida"))
                    {
                        ligacao.Direcao = "<-";
                    }
                    else if (mensagemSMS.EnviadaRecebida == Lang.Label("Enviada"))
                    {
                        ligacao.Direcao = "->";
                    }
                    return ligacao;
                }
                return null;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Creates a WhatsApp group entity from a conversation, with an optional picture. It stores
        /// the group, links it to the investigated phone, and then processes each participant.
        /// </summary>
        private void CriarEntidadeGrupoWhatsApp(Entidade entidadeInvestigada, ConversaWhatsApp item, EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao, Dispositivo dispositivo)
        {
            // The conversation is serialised and reparsed so that CriarAtributoEntidade can read
            // its fields by property name, here Nome and Imagem.
            JObject jObject = JObject.Parse(JsonConvert.SerializeObject(item));
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());
            JObject atributosEntidadeJson = entidade.GetJAtributos();

            //CRIA ATRIBUTOS
            int criarAtributo = 0;

            // The last two arguments give the attribute name and the property read from jObject,
            // which happen to match here.
            criarAtributo += CriarAtributoEntidade(atributosEntidadeJson, jObject, entidadePadrao, entidadeModelo, "Nome", "Nome");
            criarAtributo += CriarAtributoEntidade(atributosEntidadeJson, jObject, entidadePadrao, entidadeModelo, "Imagem", "Imagem");

            if (criarAtributo > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };

                AtributoHelper.SetHashDiscriminadores(atributosEntidadeJson, parametros);


                entidade.SetJAtributos(atributosEntidadeJson, true);

               // Picks the first file whose name contains the group's image name; an empty or
               // missing Imagem yields no picture.
               var imagemGrupo = string.IsNullOrEmpty(item.Imagem) ? null : dispositivo.ListaArquivos.FirstOrDefault(x => x.Name.Contains(item.Imagem));
                // The picture is used only when the matched file is classified as an image. A
                // matched file of any other type leaves ImagemExibicao untouched.
                if(imagemGrupo != null && TiposArquivosExploradorCelulares.Imagem == ExploradorCelularesHelper.GetTipoArquivo(imagemGrupo))
                {
                    entidade.ImagemExibicao = ArquivoHelper.GetArquivoPathString(imagemGrupo.FullName, TipoObjeto.Entidade);
                }

                if (entidade != null)
                {
                    // The group's picture and attributes are set before this add call, so the
                    // entity handed to the list is already complete.
                    entidade = AdicionarEntidadeNaListaDeEntidades(entidade);

                    // The same "Telefone x Grupo WhatsApp" model serves both the
                    // group-to-investigated-phone link and each participant-phone link created in
                    // the loop.
                    var ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Telefone x Grupo WhatsApp");
                    var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
                    // Argument order makes the group EntidadeA and the investigated phone
                    // EntidadeB.
                    var ligacaoGrupo = CriarLigacaoTelefoneGrupo(ligacaoModelo, entidade, entidadeInvestigada);
                    AdicionarLigacaoNaListaDeLigacoes(ligacaoGrupo);

                    // Overload resolution picks the participant handler from the element type of
                    // ListaParticipantes.
                    foreach (var participante in item.ListaParticipantes)
                    {
                        CriarRelacionamentoParticipanteDoGrupoWhatsApp(participante, ligacaoPadrao, ligacaoModelo, entidade, dispositivo.ListaArquivos);
                    }

                }
            }
        }

        /// <summary>
        /// Overload for a Chat item, with the same steps as the ConversaWhatsApp version:
        /// attributes, hash, picture, add, group link and then participants.
        /// </summary>
        private void CriarEntidadeGrupoWhatsApp(Entidade entidadeInvestigada, Chat item, EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao, Dispositivo dispositivo)
        {
            JObject jObject = JObject.Parse(JsonConvert.SerializeObject(item));
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());
            JObject atributosEntidadeJson = entidade.GetJAtributos();

            //CRIA ATRIBUTOS
            int criarAtributo = 0;

            criarAtributo += CriarAtributoEntidade(atributosEntidadeJson, jObject, entidadePadrao, entidadeModelo, "Nome", "Nome");
            criarAtributo += CriarAtributoEntidade(atributosEntidadeJson, jObject, entidadePadrao, entidadeModelo, "Imagem", "Imagem");

            if (criarAtributo > 0)
            {
                AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };

                AtributoHelper.SetHashDiscriminadores(atributosEntidadeJson, parametros);

                entidade.SetJAtributos(atributosEntidadeJson, true);

                var imagemGrupo = string.IsNullOrEmpty(item.Imagem) ? null : dispositivo.ListaArquivos.FirstOrDefault(x => x.Name.Contains(item.Imagem));
                if (imagemGrupo != null && TiposArquivosExploradorCelulares.Imagem == ExploradorCelularesHelper.GetTipoArquivo(imagemGrupo))
                {
                    entidade.ImagemExibicao = ArquivoHelper.GetArquivoPathString(imagemGrupo.FullName, TipoObjeto.Entidade);
                }

                if (entidade != null)
                {
                    entidade = AdicionarEntidadeNaListaDeEntidades(entidade);

                    var ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Telefone x Grupo WhatsApp");
                    var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
                    var ligacaoGrupo = CriarLigacaoTelefoneGrupo(ligacaoModelo, entidade, entidadeInvestigada);
                    AdicionarLigacaoNaListaDeLigacoes(ligacaoGrupo);

                    foreach (var participante in item.ListaParticipantes)
                    {
                        CriarRelacionamentoParticipanteDoGrupoWhatsApp(participante, ligacaoPadrao, ligacaoModelo, entidade, dispositivo.ListaArquivos);
                    }

                }
            }
        }

        /// <summary>
        /// Adds a group participant's phone and, for a known contact name, a person. It links the
        /// person to the phone and the group to the phone. Both links are created only when a
        /// person entity results.
        /// </summary>
        private void CriarRelacionamentoParticipanteDoGrupoWhatsApp(WhatsAppParticipantes participante,
                                                                 LigacaoPadrao ligacaoPadrao,
                                                                 LigacaoModelo ligacaoModelo,
                                                                 Entidade entidade, ObservableCollection<FileInfo> listaArquivos)
        {
            participante.WhatsAppID = participante.WhatsAppID.Split('@')[0];

            // Serialisation happens after the trim, so the phone entity reads the shortened
            // WhatsAppID.
            var jObjectParticipante = JObject.Parse(JsonConvert.SerializeObject(participante));
            var telefoneParticipante = CriarEntidadeTelefone(jObjectParticipante, ItemPadrao, "WhatsAppID");
            if (telefoneParticipante != null)
            {
                telefoneParticipante = AdicionarEntidadeNaListaDeEntidades(telefoneParticipante);
            }

            Entidade pessoaParticipante = null;
            // Names containing the localized "Desconhecido" label get no person entity. Such a
            // participant is then left with a stored phone but no links.
            if (!participante.NomeContato.Contains(Lang.Label("Desconhecido")))
            {
                pessoaParticipante = CriarEntidadePessoa(jObjectParticipante, ItemPadrao, listaArquivos, "NomeContato");
            }

            // Both links use the listed person and phone instances obtained from the add calls
            // above.
            if (pessoaParticipante != null)
            {
                pessoaParticipante = AdicionarEntidadeNaListaDeEntidades(pessoaParticipante);
                var telefonePessoa = CriarLigacaoTelefonePessoa(pessoaParticipante, telefoneParticipante);
                AdicionarLigacaoNaListaDeLigacoes(telefonePessoa);
                var telefoneGrupo = CriarLigacaoTelefoneGrupo(ligacaoModelo, entidade, telefoneParticipante);
                AdicionarLigacaoNaListaDeLigacoes(telefoneGrupo);
            }
        }

        /// <summary>
        /// ContatoExplorador variant, using Identificador as the phone and Nome as the person.
        /// Unlike the other overload, the name is not filtered for "Desconhecido".
        /// </summary>
        private void CriarRelacionamentoParticipanteDoGrupoWhatsApp(ContatoExplorador participante, 
                                                                    LigacaoPadrao ligacaoPadrao,
                                                                    LigacaoModelo ligacaoModelo, 
                                                                    Entidade entidade, ObservableCollection<FileInfo> listaArquivos)
        {
            // Same trim as the other overload, applied to Identificador and written back into the
            // contact object.
            participante.Identificador = participante.Identificador.Split('@')[0];

            var jObjectParticipante = JObject.Parse(JsonConvert.SerializeObject(participante));
            var telefoneParticipante = CriarEntidadeTelefone(jObjectParticipante, ItemPadrao, "Identificador");
            if (telefoneParticipante != null)
            {
                telefoneParticipante = AdicionarEntidadeNaListaDeEntidades(telefoneParticipante);
            }
            
            Entidade pessoaParticipante = null;
            // A person entity is always attempted. Whether it comes back null depends only on
            // CriarEntidadePessoa.
            pessoaParticipante = CriarEntidadePessoa(jObjectParticipante, ItemPadrao, listaArquivos, "Nome");
            if (pessoaParticipante != null)
            {
                pessoaParticipante = AdicionarEntidadeNaListaDeEntidades(pessoaParticipante);
                var telefonePessoa = CriarLigacaoTelefonePessoa(pessoaParticipante, telefoneParticipante);
                AdicionarLigacaoNaListaDeLigacoes(telefonePessoa);
                var telefoneGrupo = CriarLigacaoTelefoneGrupo(ligacaoModelo, entidade, telefoneParticipante);
                AdicionarLigacaoNaListaDeLigacoes(telefoneGrupo);
            }
        }


        /// <summary>
        /// Shared link builder, where the first entity passed becomes EntidadeA and the second
        /// becomes EntidadeB, using a null user ID when nobody is logged in.
        /// </summary>
        private Ligacao CriarLigacaoTelefoneGrupo(LigacaoModelo ligacaoModelo, Entidade entidade, Entidade entidadeTelefone)
        {
            Ligacao ligacaoTelefoneGrupo = new Ligacao(ligacaoModelo, entidade, entidadeTelefone, App.UsuarioLogado?.UsuarioID);
            // The ends are assigned again after construction, so the returned link holds exactly
            // the two instances passed in.
            ligacaoTelefoneGrupo.EntidadeA = entidade;
            ligacaoTelefoneGrupo.EntidadeB = entidadeTelefone;
            return ligacaoTelefoneGrupo;
        }
    }
}
