/*
 * Turns parsed device extracts (recordings, calendar entries, emails, Wi-Fi networks and notes)
 * into Caseboard entities, each linked to an entity for the investigated phone. Every category
 * follows the same path: find its default entity or link by interface name in ItemPadrao, resolve
 * the matching model from App.Modelo through ModeloHelper, fill the entity's JSON attributes with
 * CriarAtributoEntidade, then compute the discriminator hash and write the attributes back.
 * Recordings and calendar entries go into the window's own collections through
 * AdicionarEntidadeNaListaDeEntidades and AdicionarLigacaoNaListaDeLigacoes. Email, Wi-Fi and
 * notes build local entity and link lists and return them as a tuple.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using DlibDotNet;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Shell;
using System.Windows.Threading;
using static System.Net.Mime.MediaTypeNames;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for EnviarDados.xaml
    /// </summary>
    public partial class EnviarDados : ChromelessWindow
    {
        #region Ligacoes
        
        /// <summary>
        /// Links one recording to the device entity. The default entity is read through ItemPadrao
        /// directly rather than from a parameter, and nothing is added when the recording yields no
        /// entity.
        /// </summary>
        private void CriarLigacaoGravacaoDispositivo(Gravacao gravacao, LigacaoModelo ligacaoModelo, Entidade entidadeDispositivo, ObservableCollection<FileInfo> listaArquivos)
        {
            // The defaults must hold an entity named "Gravação"; its NomeNoCaseboard is the key
            // used to find the model.
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Gravação");
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            var entidadeGravacao = CriarEntidadeGravacao(gravacao, entidadePadrao,entidadeModelo, listaArquivos);
            if (entidadeGravacao == null)
                return;
            // The instance returned by the add call, not the one just built, becomes endpoint B,
            // so the link points at whichever entity the collection keeps.
            entidadeGravacao = AdicionarEntidadeNaListaDeEntidades(entidadeGravacao);
            var ligacao = new Ligacao(ligacaoModelo, entidadeDispositivo, entidadeGravacao, App.UsuarioLogado?.UsuarioID);
            AdicionarLigacaoNaListaDeLigacoes(ligacao);
        }

        /// <summary>
        /// Finds the recording's file on disk by the last '/' segment of gravacao.Arquivo:
        /// "audio/rec01.m4a" gives "rec01.m4a", and the first FileInfo whose FullName contains that
        /// text is used. Returns null when no file matches or no attribute counted.
        /// </summary>
        private Entidade? CriarEntidadeGravacao(Gravacao gravacao, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, ObservableCollection<FileInfo> listaArquivos)
        {
            // The model must have at least one icon, since First() throws on an empty sequence.
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());
            var jattributos = entidade.GetJAtributos();
            var arquivoInfo = listaArquivos.FirstOrDefault(x => x.FullName.Contains(gravacao.Arquivo.Split('/').Last()));
            if (arquivoInfo == null) return null;
            var arquivoPath = arquivoInfo.FullName;
            // Each CriarAtributoEntidade call returns an int that is summed here. If the total
            // stays at zero or below, the entity is dropped.
            var count = 0;

            var arquivo = ArquivoHelper.GetArquivoPathString(arquivoPath);
            count += CriarAtributoEntidade(jattributos, gravacao.Titulo, entidadePadrao, entidadeModelo, "Título");
            // The file attribute is stored as the JSON text of the path object built by
            // ArquivoHelper, not as the raw path.
            count += CriarAtributoEntidade(jattributos, arquivo.ToJObject(true).ToString(), entidadePadrao, entidadeModelo, "Arquivo");
            count += CriarAtributoEntidade(jattributos, gravacao.Duracao, entidadePadrao, entidadeModelo, "Duração");
            count += CriarAtributoEntidade(jattributos, gravacao.Data, entidadePadrao, entidadeModelo, "Data");

            // A null return tells CriarLigacaoGravacaoDispositivo to skip the link.
            if (count <= 0) return null;

            // The hash is built only after every attribute is written, from the attributes the
            // entity marks as discriminating, as strings under the model's name. Attributes added
            // after this point would not be part of it.
            var helperParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };
            AtributoHelper.SetHashDiscriminadores(jattributos, helperParametros);
            // GetJAtributos returned a working object, so the attributes are written back onto the
            // entity here.
            entidade.SetJAtributos(jattributos);

            return entidade;
        }

        #endregion

        /// <summary>
        /// Adds the device entity to the window's collection before the loop. Each calendar link
        /// then uses the instance the collection returned as endpoint A.
        /// </summary>
        public void PopularListaEntidadesCalendario(KeyValuePair<string, List<CalendarGrid>> item, Dispositivo dispositivo, ItemPadrao itemPadrao)
        {
            // The defaults must contain a link named "Evento x Telefone"; one model lookup serves
            // every calendar entry.
            var ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Evento x Telefone");
            var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            var calendarios = item.Value;
            var entidadeDispositivo = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            entidadeDispositivo = AdicionarEntidadeNaListaDeEntidades(entidadeDispositivo);
            foreach (var calendario in calendarios)
            {
                CriarLigacaoCalendarioTelefoneInvestigado(calendario, entidadeDispositivo, itemPadrao, ligacaoModelo);
            }
        }

        #region Ligações

        /// <summary>
        /// Builds one calendar entity, stores it and links it from the device. Entries that yield
        /// no entity are skipped.
        /// </summary>
        private void CriarLigacaoCalendarioTelefoneInvestigado(CalendarGrid calendario, Entidade entidadeDispositivo, ItemPadrao itemPadrao, LigacaoModelo ligacaoModelo)
        {
            var entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Calendário");
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            var entidadeCalendario = CriarEntidadeCalendario(entidadePadrao, entidadeModelo, calendario);

            if (entidadeCalendario == null)
                return;

            entidadeCalendario = AdicionarEntidadeNaListaDeEntidades(entidadeCalendario);
            var ligacao = new Ligacao(ligacaoModelo, entidadeDispositivo, entidadeCalendario, App.UsuarioLogado?.UsuarioID);
            AdicionarLigacaoNaListaDeLigacoes(ligacao);
        }

        /// <summary>
        /// Maps seven calendar fields onto attributes. Id is converted with ToString, and the
        /// others are passed as they are.
        /// </summary>
        private Entidade? CriarEntidadeCalendario(EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, CalendarGrid calendario)
        {
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());
            var jattributos = entidade.GetJAtributos();
            var count = 0;

            count += CriarAtributoEntidade(jattributos, calendario.Id.ToString(), entidadePadrao, entidadeModelo, "ID");
            count += CriarAtributoEntidade(jattributos, calendario.Categoria, entidadePadrao, entidadeModelo, "Categoria");
            count += CriarAtributoEntidade(jattributos, calendario.DataIni, entidadePadrao, entidadeModelo, "Data Início");
            count += CriarAtributoEntidade(jattributos, calendario.DataFin, entidadePadrao, entidadeModelo, "Data Fim");
            count += CriarAtributoEntidade(jattributos, calendario.Titulo, entidadePadrao, entidadeModelo, "Título");
            count += CriarAtributoEntidade(jattributos, calendario.Localizacao, entidadePadrao, entidadeModelo, "Localização");
            count += CriarAtributoEntidade(jattributos, calendario.Descricao, entidadePadrao, entidadeModelo, "Descrição");


            // If all seven calls contribute nothing, the method returns null and no entity or link
            // is made.
            if (count <= 0) return null;

            var helperParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };
            AtributoHelper.SetHashDiscriminadores(jattributos, helperParametros);
            entidade.SetJAtributos(jattributos);

            return entidade;
        }

        #endregion

        /// <summary>
        /// Unlike the calendar path, returns new lists and leaves the window's collections
        /// untouched.
        /// </summary>
        private (List<Entidade> entidades, List<Ligacao> ligacoes) PopularListaEntidadesEmail(List<Emails> listaEmails, Dispositivo dispositivo, ItemPadrao itemPadrao)
        {
            var entidades = new List<Entidade>();
            var ligacoes = new List<Ligacao>();

            var ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Email x Telefone");
            var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            var entidadeDispositivo = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            // The device entity is added under the key dispositivo.NomeInvestigado.
            EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadeDispositivo, dispositivo.NomeInvestigado);

            foreach (var email in listaEmails)
            {
                CriarLigacaoEmailsInvestigado(email, entidadeDispositivo, itemPadrao, ligacaoModelo, entidades, ligacoes);
            }

            return (entidades, ligacoes);
        }

        #region Ligações

        /// <summary>
        /// Builds an email entity, adds it to the local list keyed by the email's Origem, and links
        /// it from the device.
        /// </summary>
        private void CriarLigacaoEmailsInvestigado(Emails email, Entidade entidadeDispositivo, ItemPadrao itemPadrao, LigacaoModelo ligacaoModelo, List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            var entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Email");
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            var entidadeEmail = CriarEntidadeEmail(email, entidadePadrao, entidadeModelo);

            if (entidadeEmail == null)
                return;

            // The list helper returns the instance to link, so the link uses whichever entity the
            // list holds.
            entidadeEmail = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadeEmail, email.Origem);

            // The direction depends on the localized label. When Tipo equals
            // Lang.Label("Recebida") the link reads "<-" (into the phone), and any other value,
            // including null, reads "->".
            var ligacao = new Ligacao(ligacaoModelo, entidadeDispositivo, entidadeEmail, App.UsuarioLogado?.UsuarioID)
            {
                Direcao = email.Tipo == Lang.Label("Recebida") ? "<-" : "->"
            };

            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacao);
        }

        /// <summary>
        /// Returns null when no counted attribute is created. Origem alone does not add to the
        /// count.
        /// </summary>
        private Entidade? CriarEntidadeEmail(Emails email, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());
            var jattributos = entidade.GetJAtributos();

            // The send date is preferred, with the receive date as fallback. Either is formatted
            // with "G" (short date plus long time in the current culture). With neither, the value
            // is null.
            var dataEnvioRecebimento = email.DataEnvio != null ?
                                        email.DataEnvio.Value.ToString("G") :
                                        email.DataRecebimento != null ?
                                        email.DataRecebimento.Value.ToString("G") : null;

            var count = 0;

            count += CriarAtributoEntidade(jattributos, email.Id.ToString(), entidadePadrao, entidadeModelo, "ID");
            count += CriarAtributoEntidade(jattributos, email.De, entidadePadrao, entidadeModelo, "De");
            count += CriarAtributoEntidade(jattributos, email.Para, entidadePadrao, entidadeModelo, "Para");
            count += CriarAtributoEntidade(jattributos, email.Tipo, entidadePadrao, entidadeModelo, "Tipo");
            count += CriarAtributoEntidade(jattributos, email.Corpo, entidadePadrao, entidadeModelo, "Corpo");
            count += CriarAtributoEntidade(jattributos, email.Titulo, entidadePadrao, entidadeModelo, "Título");
            // A null or empty date is left out entirely rather than passed as an attribute.
            if (!string.IsNullOrEmpty(dataEnvioRecebimento))
            {
                count += CriarAtributoEntidade(jattributos, dataEnvioRecebimento, entidadePadrao, entidadeModelo, "Data/Hora");
            }
            count += CriarAtributoEntidade(jattributos, email.ArquivoOrigem, entidadePadrao, entidadeModelo, "Arquivo de Origem");
            // Origem is written through SetAtributoPadraoEntidades and adds nothing to count. It
            // is still written before the hash is computed.
            SetAtributoPadraoEntidades(jattributos, email.Origem, "Origem");

            if (count <= 0) return null;

            var helperParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };
            AtributoHelper.SetHashDiscriminadores(jattributos, helperParametros);
            entidade.SetJAtributos(jattributos);

            return entidade;
        }

        #endregion

        /// <summary>
        /// The device entity goes straight into the local list. The returned tuple always starts
        /// with it, even for an empty network list.
        /// </summary>
        public (List<Entidade> entidades, List<Ligacao> ligacoes) PopularListaEntidadesRedeWireless(List<RedeWireless> listaRedesWifi, Dispositivo dispositivo, ItemPadrao itemPadrao)
        {
            var entidades = new List<Entidade>();
            var ligacoes = new List<Ligacao>();
            var entidadeDispositivo = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            entidades.Add(entidadeDispositivo);

            // The defaults must contain "Telefone x Wifi". The default link itself is passed on as
            // well, because the link attributes need it.
            var ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Telefone x Wifi");

            var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            foreach (var rede in listaRedesWifi)
            {
                CriarLigacoesRedeWirelessTelefone(rede, entidades, ligacoes, entidadeDispositivo, itemPadrao, ligacaoPadrao, ligacaoModelo);
            }

            return (entidades, ligacoes);
        }

        #region Ligações

        /// <summary>
        /// Adds a network entity and a device-to-network link, skipping duplicates of either.
        /// </summary>
        private void CriarLigacoesRedeWirelessTelefone(RedeWireless redeWireless, List<Entidade> entidades, List<Ligacao> ligacoes, Entidade entidadeDispositivo, ItemPadrao itemPadrao, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo)
        {
            var entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Rede Wireless");

            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            var entidadeRedeWireless = CriarEntidadeRedeWireless(redeWireless, entidadeModelo, entidadePadrao);

            // Entities are compared by HashDiscriminadores. When an equal hash is already listed,
            // the new instance is not added, but it is still used as the link's endpoint below.
            if (!entidades.Any(ent => ent.HashDiscriminadores == entidadeRedeWireless.HashDiscriminadores))
            {
                entidades.Add(entidadeRedeWireless);
            }

            // A link counts as a duplicate when an existing link runs from this device (A) to a
            // network with the same hash (B). For a network that repeats, only the first
            // occurrence's timestamps end up on a link.
            if (!ligacoes.Any(lig => lig.EntidadeA.HashDiscriminadores == entidadeDispositivo.HashDiscriminadores
                        && lig.EntidadeB.HashDiscriminadores == entidadeRedeWireless.HashDiscriminadores))
            {
                var ligacao = CriarLigacaoRedeWirelessTelefone(redeWireless, ligacaoModelo, ligacaoPadrao, entidadeDispositivo, entidadeRedeWireless, itemPadrao);
                if (ligacao != null)
                {
                    ligacoes.Add(ligacao);
                }
            }
        }

        /// <summary>
        /// Builds the link and writes the last-join, last-auto-join and date values as text
        /// attributes. It then computes the link's own discriminator hash from LigacaoHelper's
        /// discriminating attributes and returns the link.
        /// </summary>
        private Ligacao? CriarLigacaoRedeWirelessTelefone(RedeWireless redeWireless, LigacaoModelo ligacaoModelo, LigacaoPadrao ligacaoPadrao, Entidade entidadeDispositivo, Entidade entidadeRedeWireless, ItemPadrao itemPadrao)
        {
            var ligacao = new Ligacao(ligacaoModelo, entidadeDispositivo, entidadeRedeWireless, App.UsuarioLogado?.UsuarioID);
            var atributos = ligacao.GetJAtributos();
            var count = 0;
            // The values are passed through ToString(), so their format follows RedeWireless's
            // property types and the current culture.
            count += CriarAtributoLigacao(atributos, redeWireless.LastJoined.ToString(), ligacaoPadrao, ligacaoModelo, "Última Conexão");
            count += CriarAtributoLigacao(atributos, redeWireless.LastAutoJoined.ToString(), ligacaoPadrao, ligacaoModelo, "Última Conexão Automática");
            CriarAtributoLigacao(atributos, redeWireless.Data.ToString(), ligacaoPadrao, ligacaoModelo, "Data");

            var helperParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacao)
            };
            // The hash is computed after all three attributes are written, so the timestamps can
            // take part in it if the link model marks them as discriminating.
            AtributoHelper.SetHashDiscriminadores(atributos, helperParametros);
            ligacao.SetJAtributos(atributos);

            return ligacao;
        }

        /// <summary>
        /// Maps Id, SSID (as "Nome") and BSSId onto the network entity. Returns null when none of
        /// them counts.
        /// </summary>
        private Entidade? CriarEntidadeRedeWireless(RedeWireless redeWireless, EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao)
        {
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());
            var jattributos = entidade.GetJAtributos();
            var count = 0;

            count += CriarAtributoEntidade(jattributos, redeWireless.Id.ToString(), entidadePadrao, entidadeModelo, "ID");
            count += CriarAtributoEntidade(jattributos, redeWireless.Ssid, entidadePadrao, entidadeModelo, "Nome");
            count += CriarAtributoEntidade(jattributos, redeWireless.BSSId, entidadePadrao, entidadeModelo, "BSSId");

            if (count <= 0) return null;

            var helperParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };
            AtributoHelper.SetHashDiscriminadores(jattributos, helperParametros);
            entidade.SetJAtributos(jattributos);

            return entidade;
        }

        #endregion

        /// <summary>
        /// Same pattern as the Wi-Fi path. The device is listed first, then one entity and at most
        /// one link per distinct note hash are added.
        /// </summary>
        public (List<Entidade> entidades, List<Ligacao> ligacoes) PopularListaEntidadesNotas(List<IphoneNotas> listaFiltrada, Dispositivo dispositivo, ItemPadrao itemPadrao)
        {
            var entidades = new List<Entidade>();
            var ligacoes = new List<Ligacao>();

            var entidadeDispositivo = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado);
            entidades.Add(entidadeDispositivo);

            // The defaults must contain "Telefone x Notas"; one model lookup serves all notes.
            var ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Telefone x Notas");
            var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            foreach (var notas in listaFiltrada)
            {
                CriarLigacoesNotasDoDispositivo(notas, entidades, ligacoes, ligacaoModelo, itemPadrao, entidadeDispositivo);
            }

            return (entidades, ligacoes);
        }

        #region Entidades

        /// <summary>
        /// Skips notes that produce no entity. It then adds the note entity and the device-to-note
        /// link only when no equal hash or hash pair is already listed.
        /// </summary>
        private void CriarLigacoesNotasDoDispositivo(IphoneNotas iphoneNota, List<Entidade> entidades, List<Ligacao> ligacoes, LigacaoModelo ligacaoModelo, ItemPadrao itemPadrao, Entidade entidadeDispositivo)
        {
            var entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Notas");

            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            var entidadeNota = CriarEntidadeNota(iphoneNota, entidadeModelo, entidadePadrao);

            if (entidadeNota == null)
                return;
            // When a note with the same hash exists, this instance is not added but is still used
            // as endpoint B of any new link.
            if (!entidades.Any(ent => ent.HashDiscriminadores == entidadeNota.HashDiscriminadores))
            {
                entidades.Add(entidadeNota);
            }

            // The duplicate check compares hashes of both endpoints, so two notes with equal
            // hashes share a single link from the device.
            if (!ligacoes.Any(lig => lig.EntidadeA.HashDiscriminadores == entidadeDispositivo.HashDiscriminadores
                        && lig.EntidadeB.HashDiscriminadores == entidadeNota.HashDiscriminadores))
            {
                // Criar ligacao
                var ligacao = new Ligacao(ligacaoModelo, entidadeDispositivo, entidadeNota, App.UsuarioLogado?.UsuarioID);
                ligacoes.Add(ligacao);
            }
        }

        #endregion
    }
}
