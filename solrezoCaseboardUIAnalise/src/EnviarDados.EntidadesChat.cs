/*
 * Turns data extracted from a phone into graph entities (Entidade) and links (Ligacao): WhatsApp
 * chats, device activities and user accounts. Each item type is found in the defaults by its
 * interface name, and ModeloHelper then resolves its model. The JSON attributes are filled in, the
 * discriminator hash is set, and SetJAtributos writes the attributes back. The chat path feeds the
 * window's shared lists through AdicionarEntidadeNaListaDeEntidades and
 * AdicionarLigacaoNaListaDeLigacoes. The activity and account paths build local lists, skip
 * duplicates by HashDiscriminadores, and return them as a tuple.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MetadataExtractor.Formats.Exif;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Diagnostics;
using System.Windows.Documents;
using System.Windows.Input;
using Path = System.IO.Path;
using System.Collections.Concurrent;
using GMap.NET.WindowsPresentation;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for EnviarDados.xaml
    /// </summary>
    public partial class EnviarDados : Syncfusion.Windows.Shared.ChromelessWindow
    {
        #region CHAT

        /// <summary>
        /// Entry point for one chat source on a device: anchors the investigated person and phone,
        /// then sends group chats and individual chats down separate paths. Both paths hang their
        /// links off the same investigated-person entity.
        /// </summary>
        private void DesserializarMensagensChat(List<Chat> mensagens, Dispositivo dispositivo, string origem)
        {
            var eDispositivo = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            // The returned instance is kept rather than the one passed in, so later links point at
            // whatever object the shared list holds for this entity.
            eDispositivo = AdicionarEntidadeNaListaDeEntidades(eDispositivo);
            var eInvestigado = CriarEntidadePessoaInvestigada(dispositivo.NomeInvestigado);
            eInvestigado = AdicionarEntidadeNaListaDeEntidades(eInvestigado);
            Ligacao lPessoaDispositivo = CriarLigacaoTelefonePessoa(eDispositivo, eInvestigado);
            AdicionarLigacaoNaListaDeLigacoes(lPessoaDispositivo);

            // FirstOrDefault gives null if no default is named "Grupo WhatsApp", and reading
            // ent.NomeNoCaseboard then throws, so that default must exist.
            var ent = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Grupo WhatsApp");
            var mEnt = ModeloHelper.GetEntidade(App.Modelo, ent.NomeNoCaseboard); //pega o modelo da entidade grupowhatsapp

            // Only contacts whose Origem equals the origem argument are searched when matching
            // group senders to known contacts.
            var contatosWhatsApp = dispositivo.Contatos.Where(x => x.Origem == origem).ToList(); // pega todos os contatos do whatsapp
            foreach (var msgGrupo in mensagens.Where(x => x.Grupo)) // pra cada grupo no chat que estiver processando
            {
                CriarEntidadeChatMensagensGrupo(eInvestigado, msgGrupo, contatosWhatsApp, ent, mEnt, dispositivo);
                  
            }
            foreach (var chat in mensagens.Where(x => !x.Grupo)) // nesse caso cria uma entidadeChat(nao grupo) pra cada chat que tiver mensagens individuais
            {
                CriarEntidadeChatMensagensIndividuais(eInvestigado, chat, dispositivo); // nesse caso cria uma ligação entre o investigado e o chat
            }

        }
        /// <summary>
        /// Groups a group chat's messages by sender, creates one contact entity per sender, and
        /// links each message from sender to group. The group entity is added to the shared list
        /// before any message link refers to it.
        /// </summary>
        private void CriarEntidadeChatMensagensGrupo(Entidade eInvestigado, Chat conversa, List<ContatoExplorador> contatosWhatsApp, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, Dispositivo dispositivo)
        {
            var eChat = CriarEntidadeGrupoWhatsAppMensagens(conversa, dispositivo); // aqui eh criado a entidade grupo whatsapp.
            if (eChat != null)
            {
                eChat = AdicionarEntidadeNaListaDeEntidades(eChat);
                Dictionary<ContatoExplorador, List<ChatMensagens>> dctContatosMensagens = new Dictionary<ContatoExplorador, List<ChatMensagens>>();
                foreach (var msg in conversa.ListaMensagens) // nesse caso ele percorre toda a lista de mensagens do grupo
                {
                    ContatoExplorador participant = null;
                    // IsFromMe "0" marks a message from someone else. Any other value, including
                    // "1", falls to the else branch and is attributed to the "EU" participant.
                    if (msg.IsFromMe == "0")
                    {
                        // Incoming messages with no ContatoId cannot be matched to a sender and
                        // are dropped.
                        if (String.IsNullOrEmpty(msg.ContatoId)) continue;
                        // Keeps the part of the id before the first "@", for example "12345@x"
                        // becomes "12345", which is then compared with ContatoExplorador.Numero.
                        // The id must contain "@", because IndexOf returns -1 otherwise and
                        // Substring throws.
                        var contatoLimpo = msg.ContatoId.Substring(0, msg.ContatoId.IndexOf("@"));
                        participant = contatosWhatsApp.FirstOrDefault(x => x.Numero == contatoLimpo); // separa cada numero onde enviou uma mensagem no grupo com base lista de contatos do WhatsApp na propria aba da lista de contatos do whatsapp.

                        if (participant == null)
                        {
                            // A sender missing from the contact list still gets a participant
                            // built from the name and raw id on the message.
                            participant = new ContatoExplorador() { Nome = msg.Participante, Identificador = msg.ContatoId };
                        }
                    }
                    else
                    {
                        participant = new ContatoExplorador() { Nome = "EU" };
                    }

                    // Grouping uses the dictionary's key equality for ContatoExplorador. Contacts
                    // taken from contatosWhatsApp are the same instance on each match and collect
                    // all their messages under one key. The objects created in this loop are new
                    // instances for every message.
                    if (!dctContatosMensagens.ContainsKey(participant))
                        dctContatosMensagens.Add(participant, new List<ChatMensagens>());

                    dctContatosMensagens[participant].Add(msg);
                }

                var ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "MensagemX");
                var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

                foreach (var par in dctContatosMensagens)
                {
                    // CriarEntidadeContatoExplorador may return null; that sender's messages then
                    // produce no links.
                    var eContato = CriarEntidadeContatoExplorador(par.Key, dispositivo);
                    if (eContato != null)
                    {
                        eContato = AdicionarEntidadeNaListaDeEntidades(eContato);

                        foreach (var mensagem in par.Value)
                        {
                            // Rewrites Midia on the message object itself, from a bare file name
                            // to the full path of the device file with exactly that name. It
                            // becomes null when no file matches, so the link gets no "Arquivo"
                            // attribute.
                            if (!String.IsNullOrEmpty(mensagem.Midia))
                            {
                                var fileInfo = dispositivo.ListaArquivos.FirstOrDefault(arq => arq.Name == mensagem.Midia);
                                mensagem.Midia = fileInfo?.FullName;
                            }

                            Ligacao lMensagem = CriarLigacaoMensagemWhatsAppGrupo(eChat, eContato, eInvestigado, mensagem, dispositivo, ligacaoPadrao, ligacaoModelo);

                            AdicionarLigacaoNaListaDeLigacoes(lMensagem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the group entity from the chat's name and identifier and, when possible, gives it
        /// a display image from the device files.
        /// </summary>
        private Entidade CriarEntidadeGrupoWhatsAppMensagens(Chat conversa, Dispositivo dispositivo)
        {
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Grupo WhatsApp");
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            // * cria a entidade GrupoWhatsApp e seus atributos de Nome e Identificador
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());
            var jAtributos = entidade.GetJAtributos();
            CriarAtributoEntidade(jAtributos, conversa.Nome, entidadePadrao, entidadeModelo, "Nome");
            CriarAtributoEntidade(jAtributos, conversa.Identificador, entidadePadrao, entidadeModelo, "Identificador");
            // Runs after Nome and Identificador but before Origem is set, so Origem is not yet
            // among the attributes passed here.
            SetHashDiscriminadoresEntidade(jAtributos, entidadeModelo);//deixa preparado a entidade pra ser inserida na tabela OBJETO
            SetAtributoPadraoEntidades(jAtributos, Lang.Label("WhatsApp"), "Origem");//deixa preparado a entidade pra ser inserida na tabela OBJETO
            entidade.SetJAtributos(jAtributos, true);//deixa preparado a entidade pra ser inserida na tabela OBJETO

            if (!String.IsNullOrEmpty(conversa.Imagem)) //segura a fota de perfil do grupo
            {
                // Unlike the message media lookup, this matches any file whose name contains
                // conversa.Imagem and takes the first such file.
                var fileInfo = dispositivo.ListaArquivos.FirstOrDefault(x => x.Name.Contains(conversa.Imagem));
                if (fileInfo != null)
                    entidade.ImagemExibicao= ArquivoHelper.GetArquivoPathString(fileInfo.FullName, TipoObjeto.Entidade);
            }
            return entidade;
        }

        /// <summary>
        /// Handles a one-to-one chat: the first listed participant becomes a "Contato Explorador"
        /// entity, and every message becomes an investigated-to-participant link.
        /// </summary>
        private void CriarEntidadeChatMensagensIndividuais(Entidade eInvestigado, Chat conversa, Dispositivo dispositivo)
        {
            // An empty participant list gives null here. CriarEntidadeParticipanteWhatsApp then
            // returns null, and the chat's messages are skipped.
            var participant = conversa.ListaParticipantes.FirstOrDefault();
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Contato Explorador"); // vai nas entidades do itemPadrão e busca o nome na interface igual a "contato explorador"
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard); // pega o modelo da entidadePadrao encontrada, ou seja "contato explorador"

            Entidade eParticipante = CriarEntidadeParticipanteWhatsApp(participant, entidadePadrao, entidadeModelo); // cria entidade participante com base na Entidade Padrão e Entidade Modelo instanciadas acima.

            if (eParticipante != null)
            {
                eParticipante = AdicionarEntidadeNaListaDeEntidades(eParticipante); // adiciona entidadeParticipante na lista de entidades. --> é uma lista geral.

                var ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "MensagemX"); // vai nas ligacoes padrões e pega a ligacaoPadrao do tipo MensagemX
                var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard); // pega o modelo da ligacao com base nos parametros acima.

                foreach (var msg in conversa.ListaMensagens) // nesse caso ele percorre toda a lista de mensagens
                {
                    Ligacao lMensagem = CriarLigacaoMensagemWhatsApp(eInvestigado, eParticipante, msg, dispositivo, ligacaoPadrao, ligacaoModelo);
                    if (lMensagem != null)
                        AdicionarLigacaoNaListaDeLigacoes(lMensagem);
                }
            }
        }

        /// <summary>
        /// Builds one individual-chat message link with investigated as EntidadeA and participant
        /// as EntidadeB. Direction comes from Enviada, not from the order of the entities.
        /// </summary>
        private Ligacao CriarLigacaoMensagemWhatsApp(Entidade eInvestigado, Entidade eParticipante, ChatMensagens mensagem, Dispositivo dispositivo, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo)
        {
            var ligacao = new Ligacao(ligacaoModelo, eInvestigado, eParticipante, App.UsuarioLogado?.UsuarioID);
            var jAtributos = ligacao.GetJAtributos();
            var res = 0;
            // Media-only messages often have no text, so the URL is used as the "Texto" attribute
            // instead; both may be empty.
            var texto = !String.IsNullOrEmpty(mensagem.Texto) ? mensagem.Texto : mensagem.Url;
            Arquivo arq = null;
            if (!String.IsNullOrEmpty(mensagem.Midia))
            {
                arq = ArquivoHelper.GetArquivoPathString(mensagem.Midia, TipoObjeto.Ligacao);
            }
            res += CriarAtributoLigacao(jAtributos, texto, ligacaoPadrao, ligacaoModelo, "Texto");
            // A null Data gives a null value. Otherwise the value is day/month/year with 24-hour
            // time, so this attribute sorts as text, not chronologically.
            res += CriarAtributoLigacao(jAtributos, mensagem.Data?.ToString("dd/MM/yyyy HH:mm:ss"), ligacaoPadrao, ligacaoModelo, "Data/Hora");
            // The attribute name "Envida/Recebida" must match the name in the link model as it is
            // spelled there.
            res += CriarAtributoLigacao(jAtributos, mensagem.Enviada ? Lang.Label("Enviada") : Lang.Label("Recebida"), ligacaoPadrao, ligacaoModelo, "Envida/Recebida");
            if (arq != null)
                res += CriarAtributoLigacao(jAtributos, arq.ToJObject(true).ToString(), ligacaoPadrao, ligacaoModelo, "Arquivo");
            SetAtributoPadraoLigacao(jAtributos, Lang.Label("WhatsApp"), "Origem");
            // Hash is computed after every attribute, Origem included, has been written into
            // jAtributos.
            SetHashDiscriminadoresLigacao(jAtributos, ligacaoModelo);
            ligacao.SetJAtributos(jAtributos, true);

            // "->" marks a message sent by the investigated person (A to B), "<-" one received
            // from the participant.
            if (mensagem.Enviada)
            {
                ligacao.Direcao = "->";
            }
            else
            {
                ligacao.Direcao = "<-";
            }

            return ligacao;
        }
        /// <summary>
        /// Group version of the message link: the sender is EntidadeA and the group is EntidadeB.
        /// </summary>
        private Ligacao CriarLigacaoMensagemWhatsAppGrupo(Entidade eGrupo, Entidade eParticipante, Entidade eInvestigado, 
            ChatMensagens mensagem, Dispositivo dispositivo, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo)
        {
            // Messages with IsFromMe "1" are reassigned to the investigated entity, replacing the
            // "EU" contact entity the caller grouped them under. Other non-"0" values keep the
            // "EU" entity.
            if (mensagem.IsFromMe == "1")
            {
                eParticipante = eInvestigado;
            }
            var ligacao = new Ligacao(ligacaoModelo, eParticipante, eGrupo, App.UsuarioLogado?.UsuarioID);
            var jAtributos = ligacao.GetJAtributos();
            var res = 0;
            var texto = !String.IsNullOrEmpty(mensagem.Texto) ? mensagem.Texto : mensagem.Url;
            // The caller rewrites mensagem.Midia to a full path, which is attached here as the
            // "Arquivo" attribute.
            Arquivo arq = null;
            if (!String.IsNullOrEmpty(mensagem.Midia))
            {
                arq = ArquivoHelper.GetArquivoPathString(mensagem.Midia, TipoObjeto.Ligacao);
            }
            res += CriarAtributoLigacao(jAtributos, texto, ligacaoPadrao, ligacaoModelo, "Texto");
            res += CriarAtributoLigacao(jAtributos, mensagem.Data?.ToString("dd/MM/yyyy HH:mm:ss"), ligacaoPadrao, ligacaoModelo, "Data/Hora");
            res += CriarAtributoLigacao(jAtributos, mensagem.Enviada ? Lang.Label("Enviada") : Lang.Label("Recebida"), ligacaoPadrao, ligacaoModelo, "Envida/Recebida");
            if (arq != null)
                res += CriarAtributoLigacao(jAtributos, arq.ToJObject(true).ToString(), ligacaoPadrao, ligacaoModelo, "Arquivo");
            SetAtributoPadraoLigacao(jAtributos, Lang.Label("WhatsApp"), "Origem");
            SetHashDiscriminadoresLigacao(jAtributos, ligacaoModelo);
            ligacao.SetJAtributos(jAtributos, true);

            // Direction again follows Enviada, independent of the IsFromMe swap above.
            if (mensagem.Enviada)
            {
                ligacao.Direcao = "->";
            }
            else
            {
                ligacao.Direcao = "<-";
            }

            return ligacao;
        }




        



        /// <summary>
        /// Resolves a database path to a device file by its last segment. For example,
        /// "a/b/foto.jpg" looks up "foto.jpg", and a string with no "/" is used whole, because
        /// LastIndexOf gives -1 and +1 makes it 0.
        /// </summary>
        private FileInfo GetArquivoDaString(string localNoBD, Dispositivo dispositivo)
        {
            try
            {
                // Empty input, no exact name match, or any exception all give null.
                if(!string.IsNullOrEmpty(localNoBD))
                {
                    var nomeArq = localNoBD.Substring(localNoBD.LastIndexOf("/") +1);
                    var result = dispositivo.ListaArquivos.Where(x => x.Name == nomeArq).FirstOrDefault();

                    return result;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates a contact entity from a participant, or returns null when no attribute was
        /// created, including when the participant is null.
        /// </summary>
        private Entidade CriarEntidadeParticipanteWhatsApp(ContatoExplorador participant, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());
            var jAtributos = entidade.GetJAtributos();

            int res = 0;

            if (participant != null)
            {
                // res adds up the values CriarAtributoEntidade returns; only a total above zero
                // keeps the entity.
                res += CriarAtributoEntidade(jAtributos, participant.Nome, entidadePadrao, entidadeModelo, "Nome");
                res += CriarAtributoEntidade(jAtributos, participant.Identificador, entidadePadrao, entidadeModelo, "Identificador");
                res += CriarAtributoEntidade(jAtributos, participant.Numero, entidadePadrao, entidadeModelo, "Número");
                res += CriarAtributoEntidade(jAtributos, participant.Tipo, entidadePadrao, entidadeModelo, "Tipo");
            }

            if (res > 0)
            {
                // Here Origem is set before the hash, unlike the group entity, so it is among the
                // attributes passed to SetHashDiscriminadoresEntidade.
                SetAtributoPadraoEntidades(jAtributos, Lang.Label("WhatsApp"), "Origem");
                if (!string.IsNullOrEmpty(participant.CaminhoFoto))
                    entidade.ImagemExibicao = ArquivoHelper.GetArquivoPathString(participant.CaminhoFoto, TipoObjeto.Entidade);

                SetHashDiscriminadoresEntidade(jAtributos, entidade.EntidadeModelo);
                entidade.SetJAtributos(jAtributos, true);
            }
            else
                entidade = null;

            return entidade;
        }

        #endregion
        #region ATIVIDADES

        /// <summary>
        /// Builds a device-to-activity star in new local lists and returns them, rather than adding
        /// to the shared lists used by the chat code. The device entity is added without a
        /// duplicate check.
        /// </summary>
        internal (List<Entidade> entidades, List<Ligacao> ligacoes) PopularListaEntidadesAtividades(List<Atividade> atividades, Dispositivo dispositivo, ItemPadrao itemPadrao)
        {
            var entidades = new List<Entidade>();
            var ligacoes = new List<Ligacao>();

            Entidade entidadeDispositivo = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            entidades.Add(entidadeDispositivo);

            // The "AtividadeX" default and its model are resolved once and shared by every
            // activity link.
            var ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "AtividadeX");
            var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
            foreach (var atividade in atividades)
            {
                CriarLigacaoAtividadeDoDispositivo(atividade, entidadeDispositivo, ligacaoModelo, entidades, ligacoes, itemPadrao, dispositivo.CodigoEvidencia);
            }


            return (entidades, ligacoes);
        }

        /// <summary>
        /// Adds one activity entity and its link from the device, skipping duplicates by
        /// discriminator hash.
        /// </summary>
        private void CriarLigacaoAtividadeDoDispositivo(Atividade atividade, Entidade entidadeDispositivo, LigacaoModelo ligacaoModelo, List<Entidade> entidades, List<Ligacao> ligacoes, ItemPadrao itemPadrao, string codigoEvidencia)
        {
            // The "Atividade" default and its model are looked up again on each call, once per
            // activity.
            var entidadePadraoAtividade = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Atividade");
            var entidadeModeloAtividade = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoAtividade.NomeNoCaseboard);

            Entidade entidadeAtividade = CriarEntidadeAtividade(atividade, entidadeModeloAtividade, entidadePadraoAtividade, codigoEvidencia);

            // An activity whose hash is already in the list is not added again. The newly built
            // object, not the listed one, is still used as EntidadeB below.
            if (!entidades.Any(ent => ent.HashDiscriminadores == entidadeAtividade.HashDiscriminadores))
                entidades.Add(entidadeAtividade);

            // Each device/activity pair gets at most one link, judged by the hashes of both ends.
            // For example, two identical activities produce one entity and one link.
            if (!ligacoes.Any(lig => lig.EntidadeA.HashDiscriminadores == entidadeDispositivo.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeAtividade.HashDiscriminadores))
            {

                Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeDispositivo, entidadeAtividade, App.UsuarioLogado?.UsuarioID);
                ligacoes.Add(ligacao);
            }

        }

        #endregion
        #region CONTAS USUARIO

        /// <summary>
        /// Same pattern as activities, for user accounts: the device entity plus deduplicated
        /// account entities and device-to-account links, returned as new lists.
        /// </summary>
        internal (List<Entidade> entidades, List<Ligacao> ligacoes) PopularListaEntidadesContasUsuario(List<ContasUsuario> contas, Dispositivo dispositivo, ItemPadrao itemPadrao)
        {
            var entidades = new List<Entidade>();
            var ligacoes = new List<Ligacao>();

            Entidade entidadeDispositivo = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            entidades.Add(entidadeDispositivo);

            // A missing "ContaUsuarioX" default leaves ligacaoPadrao null, and reading
            // NomeNoCaseboard throws before any account is processed.
            var ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "ContaUsuarioX");
            var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
            foreach (var conta in contas)
            {
                CriarLigacaoContaUsuarioDoDispositivo(conta, entidadeDispositivo, ligacaoModelo, entidades, ligacoes, itemPadrao, dispositivo.CodigoEvidencia);
            }

            return (entidades, ligacoes);
        }       

        /// <summary>
        /// Adds one account entity and its device link. The checks mirror the activity version:
        /// entity by HashDiscriminadores, link by the hashes of both ends.
        /// </summary>
        private void CriarLigacaoContaUsuarioDoDispositivo(ContasUsuario conta, Entidade entidadeDispositivo, LigacaoModelo ligacaoModelo, List<Entidade> entidades, List<Ligacao> ligacoes, ItemPadrao itemPadrao, string codigoEvidencia)
        {
            var entidadePadraoConta = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Conta do Usuário");
            var entidadeModeloConta = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoConta.NomeNoCaseboard);

            // codigoEvidencia is passed to the account entity builder; the link itself carries no
            // attributes here.
            Entidade entidadeConta = CriarEntidadeContaUsuario(conta, entidadeModeloConta, entidadePadraoConta, codigoEvidencia);

            if (!entidades.Any(ent => ent.HashDiscriminadores == entidadeConta.HashDiscriminadores))
                entidades.Add(entidadeConta);

            // Matching uses the new entity's hash, so a repeated account adds neither a second
            // entity nor a second link.
            if (!ligacoes.Any(lig => lig.EntidadeA.HashDiscriminadores == entidadeDispositivo.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeConta.HashDiscriminadores))
            {

                Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeDispositivo, entidadeConta, App.UsuarioLogado?.UsuarioID);
                ligacoes.Add(ligacao);
            }

        }

        #endregion
    }
}
