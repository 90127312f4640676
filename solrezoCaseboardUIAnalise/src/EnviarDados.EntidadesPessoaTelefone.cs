/*
 * Turns extracted records (notes, files with GPS tags, person and phone items, SMS contacts,
 * WhatsApp groups and Instagram chats) into Caseboard entities and links for the EnviarDados
 * window. Each builder follows the same sequence: find the pattern item by its interface name,
 * resolve the matching model from App.Modelo, create the entity or link, write its attributes into
 * the JObject from GetJAtributos, compute the discriminator hash and store the JObject back with
 * SetJAtributos. The hash is always computed after the attributes are written, so it covers their
 * values. The populating methods pass new objects through AdicionarEntidadeNaListaDeEntidades and
 * AdicionarLigacaoNaListaDeLigacoes and continue with the instance each call returns.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EnviarDados : ChromelessWindow
    {
        /// <summary>
        /// Builds an entity from a note. It returns null when the values returned by the six
        /// CriarAtributoEntidade calls add up to zero or less. The model must have at least one
        /// icon, because First is used here rather than FirstOrDefault.
        /// </summary>
        private Entidade CriarEntidadeNota(IphoneNotas iphoneNota, EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao)
        {
            Entidade entNota = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());

            int i = 0;
            JObject jAtributos = entNota.GetJAtributos();

            i += CriarAtributoEntidade(jAtributos, iphoneNota.Id.ToString(), entidadePadrao, entidadeModelo, "ID");
            i += CriarAtributoEntidade(jAtributos, iphoneNota.Titulo, entidadePadrao, entidadeModelo, "Título");
            i += CriarAtributoEntidade(jAtributos, iphoneNota.Corpo, entidadePadrao, entidadeModelo, "Corpo");
            i += CriarAtributoEntidade(jAtributos, iphoneNota.Sumario, entidadePadrao, entidadeModelo, "Sumário");
            // Both dates use the "G" pattern of the current culture, so the stored text depends on
            // the machine's regional settings, for example day/month order and the time separator.
            i += CriarAtributoEntidade(jAtributos, iphoneNota.DataCriacao.ToString("G", CultureInfo.CurrentCulture), entidadePadrao, entidadeModelo, "Data de Criação");
            i += CriarAtributoEntidade(jAtributos, iphoneNota.DataModificacao.ToString("G", CultureInfo.CurrentCulture), entidadePadrao, entidadeModelo, "Data de Modificação");

            // A positive sum means at least one attribute call reported a contribution; otherwise
            // the partly filled entity is discarded.
            if (i <= 0)
                return null;

            AtributoHelperGetParametros oParametrosGet = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entNota)
            };

            // The hash is written into jAtributos before the JObject is stored back on the entity,
            // so it must come after every value it depends on.
            AtributoHelper.SetHashDiscriminadores(jAtributos, oParametrosGet);
            entNota.SetJAtributos(jAtributos);
            return entNota;
        }

        /// <summary>
        /// Builds a file entity from a dictionary entry whose key is a full path and whose value is
        /// a JObject holding "GPS Latitude" and "GPS Longitude". The key must match the FullName of
        /// a file in listaArquivos, because the lookup result is used without a null check.
        /// </summary>
        private Entidade CriarEntidadeArquivo(DictionaryEntry item, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, ObservableCollection<FileInfo> listaArquivos)
        {
            FileInfo file = listaArquivos.FirstOrDefault(x => x.FullName == item.Key.ToString());

            FileStream fs;
            byte[] data;

            Entidade entFile = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());

            JObject jAtributos = entFile.GetJAtributos();

            // Latitude and longitude go through SetValorAtributo with GerarHash false, using the
            // default entity attribute definitions rather than entidadeModelo. They are written
            // before the null check below, so a rejected file still pays for the conversion.
            AtributoHelperSetParametros oParametrosSet = new AtributoHelperSetParametros
            {
                ValorAtributo = ConverterLatitudeLongitudeParaDecimal(((JObject)item.Value)["GPS Latitude"].ToString()),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == "Latitude")
            };
            
            AtributoHelper.SetValorAtributo(jAtributos, oParametrosSet);

            oParametrosSet = new AtributoHelperSetParametros
            {
                ValorAtributo = ConverterLatitudeLongitudeParaDecimal(((JObject)item.Value)["GPS Longitude"].ToString()),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == "Longitude")
            };
            
            AtributoHelper.SetValorAtributo(jAtributos, oParametrosSet);

            Arquivo arquivo = new Arquivo();

            // The whole file is read into memory and kept in arquivo.Binario. The same Arquivo
            // object is then serialized into the "Arquivo" attribute and also used as the display
            // image.
            using (fs = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
            {
                data = new byte[file.Length];
                fs.Read(data, 0, (int)file.Length);

                arquivo.Binario = data;
                arquivo.NomeArquivoCompleto = file.FullName;
                arquivo.NomeArquivo = file.Name;
                arquivo.Extensao = file.Extension;
            }

            int i = 0;

            i += CriarAtributoEntidade(jAtributos, file.Name, entidadePadrao, entidadeModelo, "Nome");
            i += CriarAtributoEntidade(jAtributos, file.FullName, entidadePadrao, entidadeModelo, "Caminho");
            // ToJObject(true) is turned into a JSON string, so the attribute holds the serialized
            // file object rather than a path.
            i += CriarAtributoEntidade(jAtributos, arquivo.ToJObject(true).ToString(), entidadePadrao, entidadeModelo, "Arquivo");
            
            if (i <= 0)
                return null;
            
            AtributoHelperGetParametros oParametrosGet = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entFile)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, oParametrosGet);
            
            entFile.SetJAtributos(jAtributos);
            entFile.ImagemExibicao = arquivo;
            return entFile;
        }

        /// <summary>
        /// Converts a degrees-minutes-seconds text to decimal degrees, formatted in the current
        /// culture. Example: -23°30'15" gives isNegative true, graus -23, minutos 30 and segundos
        /// 15. The sum 23 + 0.5 + 0.004167 becomes "23.504167", which is then negated to
        /// "-23.504167". An empty string throws at valor[0], and text without ° or ' throws at the
        /// index into the split result.
        /// </summary>
        private string ConverterLatitudeLongitudeParaDecimal(string valor)
        {
            string retorno = string.Empty;

            // The sign is taken from the first character only, because a degree value of -0 would
            // lose it when parsed as a number.
            bool isNegative = valor[0] == '-';

            var graus = Convert.ToDouble(valor.Split('°')[0]);
            var minutos = Convert.ToDouble(valor.Split('°')[1].Split('\'')[0]);
            var segundos = Convert.ToDouble(valor.Split('°')[1].Split('\'')[1].Replace("\"", ""));

            // For negative input the degrees are first made positive so that minutes and seconds
            // add to the magnitude. "N6" rounds to six decimals and may insert group separators;
            // for degree values below 1000 none appear.
            retorno = ((isNegative ? graus * -1 : graus) + (minutos / 60) + (segundos / 3600)).ToString("N6");

            if (isNegative)
            {
                retorno = (Convert.ToDouble(retorno) * -1).ToString();
            }

            return retorno;

        }

        /// <summary>
        /// Creates a phone entity whose "Número" is the given text. Callers pass
        /// dispositivo.NomeInvestigado. No count is checked, so an entity is always returned even
        /// if nothing was written. It reads the pattern from ItemPadrao directly instead of from a
        /// parameter.
        /// </summary>
        private Entidade CriarEntidadeTelefoneInvestigado(string valor)
        {
            EntidadePadrao entidadePadraoTelefone = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
            EntidadeModelo emTelefone = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoTelefone.NomeNoCaseboard);
            Entidade entTelefone = new Entidade(emTelefone, App.UsuarioLogado?.UsuarioID, emTelefone.Icones.FirstOrDefault());

            JObject jAtributosEntidade = entTelefone.GetJAtributos();
            CriarAtributoEntidade(jAtributosEntidade, valor, entidadePadraoTelefone, emTelefone, "Número");
            AtributoHelperGetParametros oParametrosGet = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = emTelefone.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entTelefone)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributosEntidade, oParametrosGet);

            entTelefone.SetJAtributos(jAtributosEntidade);

            return entTelefone;
        }

        /// <summary>
        /// Links a person entity to a phone entity using the "Pessoa x Telefone" pattern. EntidadeA
        /// and EntidadeB are assigned again in the initializer after being passed to the
        /// constructor, so the person is A and the phone is B.
        /// </summary>
        private Ligacao CriarLigacaoTelefonePessoa(Entidade entidadePessoa, Entidade entidadeTelefone)
        {
            LigacaoPadrao ligacaoPadraoPessoaTelefone = ItemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Pessoa x Telefone");
            LigacaoModelo lmPessoaTelefone = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadraoPessoaTelefone.NomeNoCaseboard);
            Ligacao ligPessoaTelefone = new Ligacao(lmPessoaTelefone, entidadePessoa, entidadeTelefone, App.UsuarioLogado?.UsuarioID) { EntidadeA = entidadePessoa, EntidadeB = entidadeTelefone };
            
            return ligPessoaTelefone;
        }

        /// <summary>
        /// Builds a person entity from jItem. Its name comes from the property named by
        /// nomePropriedade, and it returns null when that yields no attribute. A profile photo is
        /// loaded only if "FotoPerfilPath" points to an existing file; File.Exists returns false
        /// for a missing or null path.
        /// </summary>
        private Entidade CriarEntidadePessoa(JObject jItem, ItemPadrao itemPadrao, ObservableCollection<FileInfo> listaArquivos, string nomePropriedade)
        {
            EntidadePadrao entidadePadraoPessoa = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa");
            EntidadeModelo emPessoa = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoPessoa.NomeNoCaseboard);
            Entidade entPessoa = new Entidade(emPessoa, App.UsuarioLogado?.UsuarioID, emPessoa.Icones.FirstOrDefault());

            JObject jAtributosEntidade = entPessoa.GetJAtributos();

            Arquivo file = null;

            if (System.IO.File.Exists(jItem["FotoPerfilPath"]?.ToString()))
            {
                file = ArquivoHelper.GetArquivoPathString(jItem["FotoPerfilPath"]?.ToString(), TipoObjeto.Entidade);
            }

            int i = 0;
            
            i += CriarAtributoEntidade(jAtributosEntidade, jItem, entidadePadraoPessoa, emPessoa, nomePropriedade, "Nome");

            if (i <= 0)
                return null;

            AtributoHelperGetParametros oParametrosGet = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = emPessoa.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entPessoa)
            };
            
            AtributoHelper.SetHashDiscriminadores(jAtributosEntidade, oParametrosGet);
            
            // The photo is attached only after the name check succeeds, so a rejected person never
            // keeps an image.
            if (file != null)
                entPessoa.ImagemExibicao = file;

            entPessoa.SetJAtributos(jAtributosEntidade);
            return entPessoa;

        }

        /// <summary>
        /// Same pattern as CriarEntidadePessoa, but it fills only "Número" from the property named
        /// by nomePropriedade and returns null when nothing was written.
        /// </summary>
        private Entidade CriarEntidadeTelefone(JObject jItem, ItemPadrao itemPadrao, string nomePropriedade)
        {
            EntidadePadrao entidadePadraoTelefone = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
            EntidadeModelo emTelefone = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoTelefone.NomeNoCaseboard);
            Entidade entTelefone = new Entidade(emTelefone, App.UsuarioLogado?.UsuarioID, emTelefone.Icones.FirstOrDefault());

            JObject jAtributosEntidade = entTelefone.GetJAtributos();

            int i = 0;

            i += CriarAtributoEntidade(jAtributosEntidade, jItem, entidadePadraoTelefone, emTelefone, nomePropriedade, "Número");

            if (i <= 0)
                return null;

            AtributoHelperGetParametros oParametrosGet = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = emTelefone.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entTelefone)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributosEntidade, oParametrosGet);

            entTelefone.SetJAtributos(jAtributosEntidade);

            return entTelefone;
        }

        /// <summary>
        /// Builds a phone entity for an SMS contact. Unlike the other builders it never returns
        /// null: the count from "Número" is not checked and the "Nome" result is ignored, so an
        /// entity with empty values can be produced.
        /// </summary>
        private Entidade CriarEntidadeTelefoneMensagemSMS(SMSMensagens smsMensagem, ItemPadrao itemPadrao)
        {
            EntidadePadrao entidadePadraoTelefone = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
            EntidadeModelo emTelefone = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoTelefone.NomeNoCaseboard);
            Entidade entTelefone = new Entidade(emTelefone, App.UsuarioLogado?.UsuarioID, emTelefone.Icones.FirstOrDefault());

            JObject jAtributosEntidade = entTelefone.GetJAtributos();

            int i = 0;

            i += CriarAtributoEntidade(jAtributosEntidade, smsMensagem.TelefoneContato, entidadePadraoTelefone, emTelefone, "Número");
            CriarAtributoEntidade(jAtributosEntidade, smsMensagem.NomeContato, entidadePadraoTelefone, emTelefone, "Nome");

            AtributoHelperGetParametros oParametrosGet = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = emTelefone.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entTelefone)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributosEntidade, oParametrosGet);

            entTelefone.SetJAtributos(jAtributosEntidade);

            return entTelefone;

        }

        /// <summary>
        /// Registers the investigated phone and person, links them, and then creates one group
        /// entity per conversation. Each group is attached to the registered phone instance.
        /// </summary>
        public void PopularListaEntidadesGrupoWhatsApp(List<ConversaWhatsApp> conversasWhatsApp, Dispositivo dispositivo)
        {
            Entidade entidadeTelefoneInvestigado = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            Entidade entidadePessoaInvestigada = CriarEntidadePessoaInvestigada(dispositivo.NomeInvestigado);

            // The returned entity replaces the local one, so the link and the groups below use the
            // instance the list actually holds. For that reason both entities are added before the
            // link is created.
            entidadeTelefoneInvestigado = AdicionarEntidadeNaListaDeEntidades(entidadeTelefoneInvestigado);
            entidadePessoaInvestigada = AdicionarEntidadeNaListaDeEntidades(entidadePessoaInvestigada);

            Ligacao ligacaopPessoaTelefone = CriarLigacaoTelefonePessoa(entidadePessoaInvestigada, entidadeTelefoneInvestigado);
            AdicionarLigacaoNaListaDeLigacoes(ligacaopPessoaTelefone);

            // The group pattern and model are resolved once and shared by every iteration. The
            // pattern must exist, because NomeNoCaseboard is read without a null check.
            EntidadePadrao entidadePadraoGrupo = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Grupo WhatsApp");
            EntidadeModelo emGrupo = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoGrupo.NomeNoCaseboard);

            foreach (ConversaWhatsApp conversaWhatsApp in conversasWhatsApp)
            {
                CriarEntidadeGrupoWhatsApp(entidadeTelefoneInvestigado, conversaWhatsApp, emGrupo, entidadePadraoGrupo, dispositivo);
            }
        }

        /// <summary>
        /// Same flow as the public overload, for a list of Chat objects instead of ConversaWhatsApp
        /// conversations.
        /// </summary>
        private void PopularListaEntidadesGrupoWhatsApp(List<Chat> listaGrupos, Dispositivo dispositivo)
        {
            Entidade entidadeTelefoneInvestigado = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            Entidade entidadePessoaInvestigada = CriarEntidadePessoaInvestigada(dispositivo.NomeInvestigado);

            entidadeTelefoneInvestigado = AdicionarEntidadeNaListaDeEntidades(entidadeTelefoneInvestigado);
            entidadePessoaInvestigada = AdicionarEntidadeNaListaDeEntidades(entidadePessoaInvestigada);

            Ligacao ligacaopPessoaTelefone = CriarLigacaoTelefonePessoa(entidadePessoaInvestigada, entidadeTelefoneInvestigado);

            AdicionarLigacaoNaListaDeLigacoes(ligacaopPessoaTelefone);

            EntidadePadrao entidadePadraoGrupo = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Grupo WhatsApp");
            EntidadeModelo emGrupo = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoGrupo.NomeNoCaseboard);

            foreach (Chat chat in listaGrupos)
            {
                CriarEntidadeGrupoWhatsApp(entidadeTelefoneInvestigado, chat, emGrupo, entidadePadraoGrupo, dispositivo);
            }
        }

        /// <summary>
        /// Registers the investigated phone and, for each chat, picks one counterpart participant,
        /// registers that participant as a profile entity and adds one link per message.
        /// </summary>
        private void DesserializarMensagensInstagram(List<Chat> instagramConversas, Dispositivo dispositivo)
        {
            Entidade entidadeTelefoneInvestigado = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            entidadeTelefoneInvestigado = AdicionarEntidadeNaListaDeEntidades(entidadeTelefoneInvestigado);

            foreach (Chat chatMessage in instagramConversas)
            {
                // The counterpart is the first participant with at least one number that does not
                // contain the source file name minus ".db". Example: with ArquivoOrigem
                // "12345.db", a participant whose only number contains "12345" is skipped. A chat
                // with no such participant is ignored entirely.
                ContatoExplorador contato = chatMessage.ListaParticipantes.FirstOrDefault(x => x.Numeros.Any(z => !z.Numero.Contains(chatMessage.ArquivoOrigem.Replace(".db", ""))));

                if (contato != null)
                {
                    Entidade entidadeContatoInstagram = CriarEntidadeContatoInstagram(contato);

                    if (entidadeContatoInstagram != null)
                    {
                        entidadeContatoInstagram = AdicionarEntidadeNaListaDeEntidades(entidadeContatoInstagram);

                        foreach (ChatMensagens mensagem in chatMessage.ListaMensagens)
                        {
                            Ligacao ligacaoMensagemInstagram = CriarLigacaoMensagemInstagram(entidadeTelefoneInvestigado, entidadeContatoInstagram, mensagem);

                            // A null link means building it failed and an error box was already
                            // shown. The loop moves on, so each failing message produces its own
                            // box.
                            if (ligacaoMensagemInstagram != null)
                            {
                                AdicionarLigacaoNaListaDeLigacoes(ligacaoMensagemInstagram);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a "MensagemX" link from the investigated entity to the Instagram contact. Any
        /// exception, including a message without a date or no logged-in user, is shown in a
        /// message box and turns into a null result.
        /// </summary>
        private Ligacao CriarLigacaoMensagemInstagram(Entidade eInvestigado, Entidade eContatoInstagram, ChatMensagens mensagem)
        {
            try
            {
                LigacaoPadrao lPadrao = ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "MensagemX");
                LigacaoModelo lModelo = ModeloHelper.GetLigacao(App.Modelo, lPadrao.NomeNoCaseboard);
                var l = new Ligacao(lModelo, eInvestigado, eContatoInstagram, App.UsuarioLogado.UsuarioID);

                JObject jAtributos = l.GetJAtributos();

                CriarAtributoLigacao(jAtributos, mensagem.Texto, lPadrao, lModelo, "Texto");
                // This custom format still uses the culture's date and time separators for "/" and
                // ":", because they are not escaped.
                CriarAtributoLigacao(jAtributos, mensagem.Data.Value.ToString("dd/MM/yyyy HH:mm:ss"), lPadrao, lModelo, "Data/Hora");
                // The attribute name "Envida/Recebida" must match the model's attribute exactly
                // for the value to be stored.
                CriarAtributoLigacao(jAtributos, (mensagem.Enviada ? Lang.Label("Enviada") : Lang.Label("Recebida")), lPadrao, lModelo, "Envida/Recebida");

                AtributoHelperGetParametros oParametrosGet = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = lModelo.Nome,
                    AtributosDiscriminadores = lModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                // Origem is set before the hash is computed, so if Origem is a discriminator its
                // value is included in the hash.
                AtributoHelper.SetValorAtributo(jAtributos, RetornaParametroSetEntidades(Lang.Label("Instagram"), "Origem"));
                AtributoHelper.SetHashDiscriminadores(jAtributos, oParametrosGet);

                l.SetJAtributos(jAtributos);

                // The direction marker follows mensagem.Enviada: "->" when the investigated side
                // sent the message and "<-" when it received it. EntidadeA is always the
                // investigated entity.
                if (mensagem.Enviada)
                {
                    l.Direcao = "->";
                }
                else
                {
                    l.Direcao = "<-";
                }

                l.EntidadeA = eInvestigado;
                l.EntidadeB = eContatoInstagram;

                return l;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return null;
            }
        }

        /// <summary>
        /// Builds a "Perfil Rede Social" entity from the contact's name, identifier and login. The
        /// login is the first number whose Tipo equals the localized "Nome_Usuario" label, or null
        /// when there is none. The count in i is not checked, so the result is never null here.
        /// </summary>
        private Entidade CriarEntidadeContatoInstagram(ContatoExplorador contato)
        {
            EntidadePadrao entidadePadraoPessoa = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Perfil Rede Social");
            EntidadeModelo emPessoa = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoPessoa.NomeNoCaseboard);

            int i = 0;
            Entidade entNota = new Entidade(emPessoa, App.UsuarioLogado?.UsuarioID, emPessoa.Icones.FirstOrDefault());
            JObject jAtributos = entNota.GetJAtributos();

            i += CriarAtributoEntidade(jAtributos, contato.Nome, entidadePadraoPessoa, emPessoa, "Nome");
            i += CriarAtributoEntidade(jAtributos, contato.Identificador, entidadePadraoPessoa, emPessoa, "ID");
            CriarAtributoEntidade(jAtributos, contato.Numeros.FirstOrDefault(x => x.Tipo == Lang.Label("Nome_Usuario"))?.Numero, entidadePadraoPessoa, emPessoa, "Login");

            // Origem is written before the hash so the discriminator hash sees the final attribute
            // set.
            SetAtributoPadraoEntidades(jAtributos, contato.Origem, "Origem");
            SetHashDiscriminadoresEntidade(jAtributos, emPessoa);

            entNota.SetJAtributos(jAtributos);

            return entNota;
        }
    }
}
