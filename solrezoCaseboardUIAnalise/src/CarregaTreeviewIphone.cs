/*
 * Builds the "analysed data" branch of a WPF tree for one iPhone extraction. It reads the files
 * grouped in dispositivo.ListaArquivosDados and asks IphoneBO, or Iphone for cookies, how many
 * records each source holds. For each category it adds a node labelled with a localized name and
 * that count, usually one child per source and a parent that sums them. Each node's double-click
 * is wired to a handler that receives the request, the device or the exact files, so details are
 * loaded only on demand. As a side effect it records each category found in
 * dispositivo.ItensDisponiveis, adding each flag at most once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise;

public partial class CarregaTreeviewIphone
{
	/// <summary>
	/// Returns a new root node whose children are built in a fixed order: contacts, calls, chats,
	/// SMS, cookies, browser history, searches, locations, Bluetooth, calendar, recordings,
	/// wireless, notes, activities and user accounts. Most inner maps are read with the Dictionary
	/// indexer, which throws KeyNotFoundException for a missing key. So
	/// dispositivo.ListaArquivosDados must hold every category read here, and most must hold the
	/// source keys read inside them. Only "CallLog" and the wireless "Dispositivo" key are checked
	/// with ContainsKey first.
	/// </summary>
	public static TreeViewItem CarregaMenusDadosAnalisados(EventoRequesicao eventoRequest, Dispositivo dispositivo)
	{
		// The root is always returned, even when no category adds a child.
		TreeViewItem tviDadosAnalisados = new TreeViewItem();
		// UCTreeViewItemEXC pairs the localized label text with an icon resource key; every header
		// in this method is built the same way.
		tviDadosAnalisados.Header = new UCTreeViewItemEXC(Lang.Label("Dados_Analisados"), "Ico_DadosAnalisados");
		TreeViewItem tviContatos = new TreeViewItem();
		// Two running totals for the contacts parent header. Native contacts add the sum of their
		// Numeros list sizes, while every other source adds one number per contact. Example: 10
		// native contacts holding 15 numbers plus 4 WhatsApp contacts gives "(14) (19 Numeros)".
		int totalContatos = 0;
		int totalNumeros = 0;
		// Origin is matched against the localized label, so contacts must carry Origem text in the
		// same language Lang.Label returns at the time this runs. Otherwise no source matches and
		// the contacts group is left out.
		if (dispositivo.Contatos.Any((ContatoExplorador x) => x.Origem == Lang.Label("Nativo")))
		{
			int contatosNativo = dispositivo.Contatos.Count((ContatoExplorador x) => x.Origem == Lang.Label("Nativo"));
			// Sums the phone numbers across native contacts only. Example: contacts with 2, 1 and
			// 3 numbers give 6.
			int numerosNativo = dispositivo.Contatos.Where((ContatoExplorador x) => x.Origem == Lang.Label("Nativo")).Sum((ContatoExplorador x) => x.Numeros.Count);
			if (contatosNativo > 0)
			{
				totalContatos += contatosNativo;
				totalNumeros += numerosNativo;
				TreeViewItem tviContatosNativo = new TreeViewItem();
				tviContatosNativo.Header = new UCTreeViewItemEXC($"{Lang.Label("Nativo")} ({contatosNativo}) ({numerosNativo} {Lang.Label("Numeros")})", "Ico_ContatosDispositivo");
				// The anonymous delegate captures eventoRequest and dispositivo. The handler
				// therefore sees this device's state at click time, not a copy taken now.
				tviContatosNativo.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviContatosTelefone_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviContatos.Items.Add(tviContatosNativo);
				// Check-then-add keeps ItensDisponiveis free of duplicates, even if the tree is
				// rebuilt for the same device. The same pattern recurs for every category below.
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.ContatosTelefone))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosTelefone);
				}
			}
		}
		if (dispositivo.Contatos.Any((ContatoExplorador x) => x.Origem == Lang.Label("WhatsApp")))
		{
			// WhatsApp, Snapchat, Instagram and Telegram contacts follow the native pattern. Their
			// headers show only the contact count, and each adds one to totalNumeros per contact.
			int contatosWhatsApp = dispositivo.Contatos.Count((ContatoExplorador x) => x.Origem == Lang.Label("WhatsApp"));
			if (contatosWhatsApp > 0)
			{
				totalContatos += contatosWhatsApp;
				totalNumeros += contatosWhatsApp;
				TreeViewItem tviContatosWhatsApp = new TreeViewItem();
				tviContatosWhatsApp.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp")} ({contatosWhatsApp})", "Ico_ContatosWhatsApp");
				tviContatosWhatsApp.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviContatosWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviContatos.Items.Add(tviContatosWhatsApp);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.ContatosWhatsApp))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosWhatsApp);
				}
			}
		}
		if (dispositivo.Contatos.Any((ContatoExplorador x) => x.Origem == Lang.Label("Snapchat")))
		{
			int contatosSnapchat = dispositivo.Contatos.Count((ContatoExplorador x) => x.Origem == Lang.Label("Snapchat"));
			if (contatosSnapchat > 0)
			{
				totalContatos += contatosSnapchat;
				totalNumeros += contatosSnapchat;
				TreeViewItem tviContatosSnapchat = new TreeViewItem();
				tviContatosSnapchat.Header = new UCTreeViewItemEXC($"{Lang.Label("Snapchat")} ({contatosSnapchat})", "Ico_ContatosWhatsApp");
				tviContatosSnapchat.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviContatosSnapchat_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviContatos.Items.Add(tviContatosSnapchat);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.ContatosSnapchat))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosSnapchat);
				}
			}
		}
		if (dispositivo.Contatos.Any((ContatoExplorador x) => x.Origem == Lang.Label("Instagram")))
		{
			int contatosInstagram = dispositivo.Contatos.Count((ContatoExplorador x) => x.Origem == Lang.Label("Instagram"));
			if (contatosInstagram > 0)
			{
				totalContatos += contatosInstagram;
				totalNumeros += contatosInstagram;
				TreeViewItem tviContatosInstagram = new TreeViewItem();
				tviContatosInstagram.Header = new UCTreeViewItemEXC($"{Lang.Label("Instagram")} ({contatosInstagram})", "Ico_ContatosInstagram");
				tviContatosInstagram.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					tviContatosInstagram_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviContatos.Items.Add(tviContatosInstagram);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.ContatosInstagram))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosInstagram);
				}
			}
		}
		if (dispositivo.Contatos.Any((ContatoExplorador x) => x.Origem == Lang.Label("Telegram")))
		{
			int contatosTelegram = dispositivo.Contatos.Count((ContatoExplorador x) => x.Origem == Lang.Label("Telegram"));
			if (contatosTelegram > 0)
			{
				totalContatos += contatosTelegram;
				totalNumeros += contatosTelegram;
				TreeViewItem tviContatosTelegram = new TreeViewItem();
				tviContatosTelegram.Header = new UCTreeViewItemEXC($"{Lang.Label("Telegram")} ({contatosTelegram})", "Ico_ContatosTelegram");
				tviContatosTelegram.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					tviContatosTelegram_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviContatos.Items.Add(tviContatosTelegram);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.ContatosTelegram))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.ContatosTelegram);
				}
			}
		}
		// tviContatos is attached to the root only when at least one source contributed. Otherwise
		// it, and any header it would have had, is discarded.
		if (totalContatos > 0)
		{
			tviContatos.Header = new UCTreeViewItemEXC($"{Lang.Label("Contatos")} ({totalContatos}) ({totalNumeros} {Lang.Label("Numeros")})", "Ico_Contatos");
			tviDadosAnalisados.Items.Add(tviContatos);
		}
		TreeViewItem tviRegistroLigacoes = new TreeViewItem();
		// Call sources come from the "Ligacoes" map; its "Dispositivo" entry gates the whole
		// call-log group.
		Dictionary<string, List<FileInfo>> arquivosLigacao = dispositivo.ListaArquivosDados["Ligacoes"];
		int ligacoesWhatsAppCallLogContador = 0;
		int ligacoesWhatsAppAudioContador = 0;
		int ligacoesFaceTimeContador = 0;
		int totalLigacoes = 0;
		// When the "Dispositivo" entry is null, the entire call-log group is skipped, including
		// the WhatsApp CallLog files.
		if (arquivosLigacao["Dispositivo"] != null)
		{
			// Only the first device file is used; FirstOrDefault yields null when the list is
			// empty.
			int ligacoesDispositivoContador = IphoneBO.GetLigacoesDispositivoContador(arquivosLigacao["Dispositivo"].FirstOrDefault());
			if (ligacoesDispositivoContador > 0)
			{
				totalLigacoes += ligacoesDispositivoContador;
				TreeViewItem tviLigacoesDispositivo = new TreeViewItem();
				tviLigacoesDispositivo.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviLigacoesTelefone_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviLigacoesDispositivo.Header = new UCTreeViewItemEXC(Lang.Label("Dispositivo") + " (" + ligacoesDispositivoContador + ")", "Ico_RegistroLigacoesDispositivo");
				tviRegistroLigacoes.Items.Add(tviLigacoesDispositivo);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.LigacoesTelefone))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesTelefone);
				}
			}
			// "CallLog" is the one call key probed with ContainsKey, so a map without it still
			// builds the rest of the group.
			if (arquivosLigacao.ContainsKey("CallLog"))
			{
				// Counts are summed over every CallLog file. Example: two files holding 3 and 5
				// calls give a WhatsApp node labelled "(8)".
				foreach (FileInfo arquivoCallLog in arquivosLigacao["CallLog"])
				{
					ligacoesWhatsAppCallLogContador += IphoneBO.GetLigacoesWhatsAppCallLogContador(arquivoCallLog);
				}
				if (ligacoesWhatsAppCallLogContador > 0)
				{
					totalLigacoes += ligacoesWhatsAppCallLogContador;
					TreeViewItem tviLigacoesWhatsAppCallLog = new TreeViewItem();
					tviLigacoesWhatsAppCallLog.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
					{
						// This handler gets the whole CallLog list rather than the device, so the
						// detail view can read every file counted above.
						tviLigacoesWhatsAppCallLog_MouseDoubleClick(s, e, eventoRequest, arquivosLigacao["CallLog"], dispositivo);
					};
					tviLigacoesWhatsAppCallLog.Header = new UCTreeViewItemEXC(Lang.Label("WhatsApp") + " (" + ligacoesWhatsAppCallLogContador + ")", "Ico_RegistroLigacoesWhatsApp");
					tviRegistroLigacoes.Items.Add(tviLigacoesWhatsAppCallLog);
					if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.LigacoesWhatsApp))
					{
						dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesWhatsApp);
					}
				}
			}
			if (arquivosLigacao["Dispositivo"] != null)
			{
				// WhatsApp audio calls are counted from the same first device file used for native
				// calls, not from the CallLog files.
				ligacoesWhatsAppAudioContador = IphoneBO.GetLigacoesWhatsAppContador(arquivosLigacao["Dispositivo"].FirstOrDefault());
				if (ligacoesWhatsAppAudioContador > 0)
				{
					totalLigacoes += ligacoesWhatsAppAudioContador;
					TreeViewItem tviLigacoesWhatsAppAudio = new TreeViewItem();
					tviLigacoesWhatsAppAudio.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
					{
						TviLigacoesWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo);
					};
					tviLigacoesWhatsAppAudio.Header = new UCTreeViewItemEXC(Lang.Label("WhatsApp_Audio") + " (" + ligacoesWhatsAppAudioContador + ")", "Ico_RegistroLigacoesWhatsApp");
					tviRegistroLigacoes.Items.Add(tviLigacoesWhatsAppAudio);
					if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.LigacoesWhatsAppAudio))
					{
						dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesWhatsAppAudio);
					}
				}
			}
			// FaceTime is also counted from the device call store. totalLigacoes sums the device, CallLog,
			// audio and FaceTime counts. Example: 40 + 3 + 2 + 1 gives "(46)".
			ligacoesFaceTimeContador = IphoneBO.GetLigacoesFaceTimeContador(arquivosLigacao["Dispositivo"].FirstOrDefault());
			if (ligacoesFaceTimeContador > 0)
			{
				totalLigacoes += ligacoesFaceTimeContador;
				TreeViewItem tviLigacoesFaceTime = new TreeViewItem();
				tviLigacoesFaceTime.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviLigacoesFaceTime_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviLigacoesFaceTime.Header = new UCTreeViewItemEXC(Lang.Label("FaceTime") + " (" + ligacoesFaceTimeContador + ")", "Ico_Facetime");
				tviRegistroLigacoes.Items.Add(tviLigacoesFaceTime);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.LigacoesFaceTime))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.LigacoesFaceTime);
				}
			}
			// The call-log parent is attached whenever the device entry was non-null, so it can
			// appear as "(0)" with no children.
			tviRegistroLigacoes.Header = new UCTreeViewItemEXC(Lang.Label("Registro_de_Ligacoes") + " (" + totalLigacoes + ")", "Ico_RegistroLigacoes");
			tviDadosAnalisados.Items.Add(tviRegistroLigacoes);
		}
		TreeViewItem tviConversas = new TreeViewItem();
		// Chat sources come from the "Chats" map. The parent counts conversations only, never
		// messages. Example: 5 iMessage plus 12 WhatsApp conversations give "Conversas (17)".
		Dictionary<string, List<FileInfo>> arquivosChats = dispositivo.ListaArquivosDados["Chats"];
		int totalConversas = 0;
		// iMessage counts read only the first file, and the handler is given that file rather than
		// the device.
		if (arquivosChats["iMessage"] != null)
		{
			int chatsIMessageContador = IphoneBO.GetChatsIMessageContador(arquivosChats["iMessage"].FirstOrDefault());
			if (chatsIMessageContador > 0)
			{
				totalConversas += chatsIMessageContador;
				TreeViewItem tviChatsIMessage = new TreeViewItem();
				tviChatsIMessage.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					tviChatsiMessage_MouseDoubleClick(s, e, eventoRequest, arquivosChats["iMessage"].FirstOrDefault());
				};
				// The iMessage node has no ItensDisponiveis flag, so it never shows up among the
				// device's available items.
				tviChatsIMessage.Header = new UCTreeViewItemEXC(Lang.Label("iMessage") + " (" + chatsIMessageContador + ")", "Ico_ChatWhatsApp");
				tviConversas.Items.Add(tviChatsIMessage);
			}
		}
		if (arquivosChats["WhatsApp"] != null)
		{
			// Each WhatsApp file gets its own node, so two databases produce two "WhatsApp"
			// entries. Files with no conversations are skipped before their messages are counted.
			foreach (FileInfo arquivo in arquivosChats["WhatsApp"])
			{
				int conversasWhatsAppContador = IphoneBO.GetConversasWhatsAppContador(arquivo);
				if (conversasWhatsAppContador <= 0)
				{
					continue;
				}
				totalConversas += conversasWhatsAppContador;
				int mensagensWhatsAppContador = IphoneBO.GetMensagensWhatsAppContador(arquivo);
				TreeViewItem tviChatsWhatsApp = new TreeViewItem();
				// The foreach variable is a fresh variable on each pass, so each node's handler
				// keeps the file it was built for.
				tviChatsWhatsApp.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviChatsWhatsApp_MouseDoubleClick(s, e, eventoRequest, dispositivo, arquivo);
				};
				// The header puts conversations first and messages second, with no space between.
				// Example: 12 conversations and 340 messages give "WhatsApp (12)(340)".
				tviChatsWhatsApp.Header = new UCTreeViewItemEXC($"{Lang.Label("WhatsApp")} ({conversasWhatsAppContador})({mensagensWhatsAppContador})", "Ico_ChatWhatsApp");
				tviConversas.Items.Add(tviChatsWhatsApp);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.MensagensWhatsApp))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensWhatsApp);
				}
			}
		}
		if (arquivosChats["Instagram"] != null)
		{
			// Instagram counts take both the request-wide file list and the first Instagram file.
			// Both counts are computed before the zero check.
			int conversasInstagramContador = IphoneBO.GetConversasInstagramContador(eventoRequest.ListaArquivos, arquivosChats["Instagram"].FirstOrDefault());
			int conversasInstagramMensagensContador = IphoneBO.GetConversasInstagramMensagensContador(eventoRequest.ListaArquivos, arquivosChats["Instagram"].FirstOrDefault());
			if (conversasInstagramContador > 0)
			{
				totalConversas += conversasInstagramContador;
				TreeViewItem tviChatsInstagram = new TreeViewItem();
				tviChatsInstagram.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviChatsInstagram_MouseDoubleClick(s, e, eventoRequest, arquivosChats["Instagram"].FirstOrDefault(), dispositivo);
				};
				tviChatsInstagram.Header = new UCTreeViewItemEXC($"{Lang.Label("Instagram")} ({conversasInstagramContador})({conversasInstagramMensagensContador})", "Ico_ChatInstagram");
				tviConversas.Items.Add(tviChatsInstagram);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.MensagensInstagram))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensInstagram);
				}
			}
		}
		// TikTok also needs a first element, so an empty list is skipped without calling IphoneBO.
		// That file is held in arquivoBD so the counters and the handler share it.
		if (arquivosChats["TikTok"] != null && arquivosChats["TikTok"].FirstOrDefault() != null)
		{
			FileInfo arquivoBD = arquivosChats["TikTok"].FirstOrDefault();
			int conversasTikTokContador = IphoneBO.GetConversasTikTokContador(arquivoBD);
			int mensagensTikTokContador = IphoneBO.GetMensagensTikTokContador(arquivoBD);
			if (conversasTikTokContador > 0)
			{
				totalConversas += conversasTikTokContador;
				TreeViewItem tviChatsTikTok = new TreeViewItem();
				tviChatsTikTok.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviChatsTikTok_MouseDoubleClick(s, e, eventoRequest, arquivoBD, dispositivo);
				};
				// TikTok uses the Instagram chat icon key.
				tviChatsTikTok.Header = new UCTreeViewItemEXC($"{Lang.Label("TikTok")} ({conversasTikTokContador})({mensagensTikTokContador})", "Ico_ChatInstagram");
				tviConversas.Items.Add(tviChatsTikTok);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.MensagensTikTok))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.MensagensTikTok);
				}
			}
		}
		// The conversations parent is attached only when some chat source had conversations.
		if (totalConversas > 0)
		{
			tviConversas.Header = new UCTreeViewItemEXC(Lang.Label("Conversas") + " (" + totalConversas + ")", "Ico_Chat");
			tviDadosAnalisados.Items.Add(tviConversas);
		}
		TreeViewItem tviMensagensSMS = new TreeViewItem();
		Dictionary<string, List<FileInfo>> arquivosSMS = dispositivo.ListaArquivosDados["SMS"];
		int mensagensSMSContador = 0;
		if (arquivosSMS["Nativo"] != null)
		{
			// The SMS total adds sent and received messages from the first native file. Example:
			// 30 sent and 45 received give "(75)". The parent and its single child show the same
			// number.
			int mensagensRecebidasContador = IphoneBO.GetMensagensRecebidasContador(arquivosSMS["Nativo"].FirstOrDefault());
			mensagensSMSContador = IphoneBO.GetMensagensEnviadasContador(arquivosSMS["Nativo"].FirstOrDefault()) + mensagensRecebidasContador;
			if (mensagensSMSContador > 0)
			{
				TreeViewItem tviMensagensSMSNativo = new TreeViewItem();
				tviMensagensSMSNativo.Header = new UCTreeViewItemEXC(Lang.Label("Nativo") + " (" + mensagensSMSContador + ")", "Ico_MensagensSMS");
				tviMensagensSMSNativo.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviMensagensTodas_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviMensagensSMS.Items.Add(tviMensagensSMSNativo);
				tviMensagensSMS.Header = new UCTreeViewItemEXC(Lang.Label("Mensagens_SMS") + " (" + mensagensSMSContador + ")", "Ico_MensagensSMS");
				// The SMS parent is attached inside the count check, so it is left out entirely
				// when there are no messages.
				tviDadosAnalisados.Items.Add(tviMensagensSMS);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.SMSNativo))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.SMSNativo);
				}
			}
		}
		// Cookies are found in the request's file list rather than the device map, taking the
		// first file whose full path ends with "Cookies". The ordinal comparison is
		// case-sensitive, and ?. leaves the path null when no file matches.
		string caminhoCookies = eventoRequest.ListaArquivos.FirstOrDefault((FileInfo arq) => arq.FullName.EndsWith("Cookies"))?.FullName;
		if (!string.IsNullOrEmpty(caminhoCookies))
		{
			int cookiesContador = Iphone.GetCookiesContador(caminhoCookies);
			if (cookiesContador > 0)
			{
				TreeViewItem tviCookies = new TreeViewItem();
				TreeViewItem tviCookiesNavegador = new TreeViewItem();
				tviCookiesNavegador.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviCookiesNavegador_MouseDoubleClick(s, e, eventoRequest);
				};
				// These two headers have no space before the parenthesis, unlike the other nodes.
				tviCookiesNavegador.Header = new UCTreeViewItemEXC(Lang.Label("Navegador") + "(" + cookiesContador + ")", "Ico_Cookies");
				tviCookies.Items.Add(tviCookiesNavegador);
				tviCookies.Header = new UCTreeViewItemEXC(Lang.Label("Cookies") + "(" + cookiesContador + ")", "Ico_Cookies");
				tviDadosAnalisados.Items.Add(tviCookies);
			}
		}
		TreeViewItem tviHistoricoNavegacao = new TreeViewItem();
		int totalHistoricoNavegacao = 0;
		Dictionary<string, List<FileInfo>> arquivosHistoricoNavegacao = dispositivo.ListaArquivosDados["HistoricoNavegacao"];
		// The history map is null-checked, unlike most other maps here.
		if (arquivosHistoricoNavegacao != null)
		{
			List<FileInfo> listaArquivosHistorico = new List<FileInfo>();
			// All history groups are flattened into one list, and each browser counter receives
			// the combined list.
			foreach (List<FileInfo> arquivosHistoricoGrupo in arquivosHistoricoNavegacao.Values)
			{
				listaArquivosHistorico.AddRange(arquivosHistoricoGrupo);
			}
			int historicoChromeContador = IphoneBO.GetHistoricoChromeContador(listaArquivosHistorico);
			int historicoOperaMiniContador = IphoneBO.GetHistoricoOperaMiniContador(listaArquivosHistorico);
			int historicoSafariContador = IphoneBO.GetHistoricoSafariContador(listaArquivosHistorico);
			if (historicoChromeContador > 0)
			{
				totalHistoricoNavegacao += historicoChromeContador;
				TreeViewItem tviHistoricoChrome = new TreeViewItem();
				tviHistoricoChrome.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviChrome_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				// Browser names are fixed text, not localized labels.
				tviHistoricoChrome.Header = new UCTreeViewItemEXC("Chrome (" + historicoChromeContador + ")", "Explorador_Chrome");
				tviHistoricoNavegacao.Items.Add(tviHistoricoChrome);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.HistoricoChrome))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoChrome);
				}
			}
			if (historicoOperaMiniContador > 0)
			{
				totalHistoricoNavegacao += historicoOperaMiniContador;
				TreeViewItem tviHistoricoOperaMini = new TreeViewItem();
				tviHistoricoOperaMini.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviOperaMini_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviHistoricoOperaMini.Header = new UCTreeViewItemEXC("Opera Mini (" + historicoOperaMiniContador + ")", "Explorador_OperaMini");
				tviHistoricoNavegacao.Items.Add(tviHistoricoOperaMini);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.HistoricoOperaMini))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoOperaMini);
				}
			}
			if (historicoSafariContador > 0)
			{
				totalHistoricoNavegacao += historicoSafariContador;
				TreeViewItem tviHistoricoSafari = new TreeViewItem();
				tviHistoricoSafari.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviSafari_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviHistoricoSafari.Header = new UCTreeViewItemEXC("Safari (" + historicoSafariContador + ")", "Explorador_Safari");
				tviHistoricoNavegacao.Items.Add(tviHistoricoSafari);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.HistoricoSafari))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.HistoricoSafari);
				}
			}
			// The history parent is attached after this block in every case. When the map is null
			// its header is never set, and when all browsers count zero it reads "(0)".
			tviHistoricoNavegacao.Header = new UCTreeViewItemEXC(Lang.Label("Historico_de_Navegacao") + " (" + totalHistoricoNavegacao + ")", "Ico_HiscoricoWeb");
		}
		tviDadosAnalisados.Items.Add(tviHistoricoNavegacao);
		TreeViewItem tviItensPesquisados = new TreeViewItem();
		int totalItensPesquisados = 0;
		// Native search history needs both a non-null list and a first file before it is counted.
		if (dispositivo.ListaArquivosDados["ItensPesquisados"]["Nativo"] != null && dispositivo.ListaArquivosDados["ItensPesquisados"]["Nativo"].FirstOrDefault() != null)
		{
			int itensPesquisadosNativoContador = IphoneBO.GetItensPesquisadosNativoContador(dispositivo.ListaArquivosDados["ItensPesquisados"]["Nativo"].FirstOrDefault());
			if (itensPesquisadosNativoContador > 0)
			{
				totalItensPesquisados += itensPesquisadosNativoContador;
				TreeViewItem tviItensPesquisadosNativo = new TreeViewItem();
				tviItensPesquisadosNativo.Header = new UCTreeViewItemEXC(Lang.Label("Nativo") + " (" + itensPesquisadosNativoContador + ")", "Ico_ItensPesquisados");
				tviItensPesquisadosNativo.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					tviItensPesquisadosNativo_MouseDoubleClick(s, e, eventoRequest, dispositivo);
				};
				tviItensPesquisados.Items.Add(tviItensPesquisadosNativo);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.ItensPesquisadosNativo))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisadosNativo);
				}
			}
		}
		// Search files are picked from the device's whole file list, matching names that start
		// with "history" without regard to case through ToLower. That one list is shared by the
		// Chrome, Safari and Opera counters and passed to their handlers.
		List<FileInfo> listaArquivosItensPesquisados = dispositivo.ListaArquivos.Where((FileInfo arq) => arq.Name.ToLower().StartsWith("history")).ToList();
		int itensPesquisadosChromeContador = IphoneBO.GetItensPesquisadosChromeContador(listaArquivosItensPesquisados);
		if (itensPesquisadosChromeContador > 0)
		{
			totalItensPesquisados += itensPesquisadosChromeContador;
			TreeViewItem tviItensPesquisadosChrome = new TreeViewItem();
			tviItensPesquisadosChrome.Header = new UCTreeViewItemEXC("Chrome (" + itensPesquisadosChromeContador + ")", "Explorador_Chrome");
			tviItensPesquisadosChrome.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
			{
				tviItensPesquisadosChrome_MouseDoubleClick(s, e, eventoRequest, dispositivo, listaArquivosItensPesquisados);
			};
			tviItensPesquisados.Items.Add(tviItensPesquisadosChrome);
			// The Chrome search node is recorded under the ItensPesquisadosGoogle flag.
			if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.ItensPesquisadosGoogle))
			{
				dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisadosGoogle);
			}
		}
		int itensPesquisadosSafariContador = IphoneBO.GetItensPesquisadosSafariContador(listaArquivosItensPesquisados);
		if (itensPesquisadosSafariContador > 0)
		{
			totalItensPesquisados += itensPesquisadosSafariContador;
			TreeViewItem tviItensPesquisadosSafari = new TreeViewItem();
			tviItensPesquisadosSafari.Header = new UCTreeViewItemEXC("Safari (" + itensPesquisadosSafariContador + ")", "Explorador_Safari");
			tviItensPesquisadosSafari.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
			{
				tviItensPesquisadosSafari_MouseDoubleClick(s, e, eventoRequest, dispositivo, listaArquivosItensPesquisados);
			};
			tviItensPesquisados.Items.Add(tviItensPesquisadosSafari);
			if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.ItensPesquisadosSafari))
			{
				dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisadosSafari);
			}
		}
		int itensPesquisadosOperaMiniContador = IphoneBO.GetItensPesquisadosOperaMiniContador(listaArquivosItensPesquisados);
		if (itensPesquisadosOperaMiniContador > 0)
		{
			totalItensPesquisados += itensPesquisadosOperaMiniContador;
			TreeViewItem tviItensPesquisadosOperaMini = new TreeViewItem();
			// This header reads "Opera", while the history group above reads "Opera Mini".
			tviItensPesquisadosOperaMini.Header = new UCTreeViewItemEXC("Opera (" + itensPesquisadosOperaMiniContador + ")", "Explorador_OperaMini");
			tviItensPesquisadosOperaMini.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
			{
				tviItensPesquisadosOperaMini_MouseDoubleClick(s, e, eventoRequest, dispositivo, listaArquivosItensPesquisados);
			};
			tviItensPesquisados.Items.Add(tviItensPesquisadosOperaMini);
			if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.ItensPesquisadosOperaMini))
			{
				dispositivo.ItensDisponiveis.Add(DadosCelular.ItensPesquisadosOperaMini);
			}
		}
		// The searches parent is attached only when the native and browser counts sum to more than
		// zero.
		if (totalItensPesquisados > 0)
		{
			tviItensPesquisados.Header = new UCTreeViewItemEXC(Lang.Label("Itens_Pesquisados") + " (" + totalItensPesquisados + ")", "Ico_ItensPesquisados");
			tviDadosAnalisados.Items.Add(tviItensPesquisados);
		}
		// The Uber map is read here, but it is used only inside the GPS block, so Uber locations
		// are skipped when the GPS map is empty.
		Dictionary<string, List<FileInfo>> arquivosGPS = dispositivo.ListaArquivosDados["GPS"];
		Dictionary<string, List<FileInfo>> arquivosUber = dispositivo.ListaArquivosDados["Uber"];
		int totalLocalizacoes = 0;
		// Once the GPS map has any entry, the indexers below expect the keys "Nativo", "Nativo2",
		// "Calendario", "AppleMaps", "Waze", "WhatsApp" and "WhatsAppBiz" to exist.
		if (arquivosGPS.Count > 0)
		{
			TreeViewItem tviLocaisGPS = new TreeViewItem();
			if (arquivosGPS["Nativo"] != null)
			{
				int localizacoesNativoContador = 0;
				// The native count sums three stores: points, consolidated points and calendar
				// locations. Example: 100 + 20 + 5 gives "Nativo (125)". Only the "Nativo" entry
				// is null-checked before "Nativo2" and "Calendario" are read.
				localizacoesNativoContador += IphoneBO.GetLocalizacaoGPSContador(arquivosGPS["Nativo"].FirstOrDefault());
				localizacoesNativoContador += IphoneBO.GetLocalizacaoGPSConsildatedContador(arquivosGPS["Nativo2"].FirstOrDefault());
				localizacoesNativoContador += IphoneBO.GetLocalizacaoGPSCalendarioContador(arquivosGPS["Calendario"].FirstOrDefault());
				if (localizacoesNativoContador > 0)
				{
					totalLocalizacoes += localizacoesNativoContador;
					TreeViewItem tviLocaisGPSNativos = new TreeViewItem();
					tviLocaisGPSNativos.Header = new UCTreeViewItemEXC(Lang.Label("Nativo") + " (" + localizacoesNativoContador + ")", "Ico_LocalizacoesGPS");
					tviLocaisGPSNativos.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
					{
						// The native handler gets the whole GPS map, so it can reach all three
						// stores counted above.
						tviLocaisGPSNativos_MouseDoubleClick(s, e, eventoRequest, arquivosGPS);
					};
					tviLocaisGPS.Items.Add(tviLocaisGPSNativos);
					// Every location source records the same LocalizacaoGPS flag, and the check
					// keeps it single.
					if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.LocalizacaoGPS))
					{
						dispositivo.ItensDisponiveis.Add(DadosCelular.LocalizacaoGPS);
					}
				}
			}
			if (arquivosGPS["AppleMaps"] != null)
			{
				int localizacoesAppleMapsContador = 0;
				FileInfo arquivoAppleMaps = arquivosGPS["AppleMaps"].FirstOrDefault();
				localizacoesAppleMapsContador += IphoneBO.GetLocalizacaoAppleMapsContador(arquivoAppleMaps);
				if (localizacoesAppleMapsContador > 0)
				{
					totalLocalizacoes += localizacoesAppleMapsContador;
					TreeViewItem tviLocaisAppleMapsNativos = new TreeViewItem();
					// The Apple Maps node also uses the "Nativo" label, so two sibling nodes can
					// both read "Nativo". Its handler gets only the Apple Maps file.
					tviLocaisAppleMapsNativos.Header = new UCTreeViewItemEXC(Lang.Label("Nativo") + " (" + localizacoesAppleMapsContador + ")", "Ico_LocalizacoesGPS");
					tviLocaisAppleMapsNativos.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
					{
						tviLocaisAppleMapsNativos_MouseDoubleClick(s, e, eventoRequest, arquivoAppleMaps);
					};
					tviLocaisGPS.Items.Add(tviLocaisAppleMapsNativos);
					if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.LocalizacaoGPS))
					{
						dispositivo.ItensDisponiveis.Add(DadosCelular.LocalizacaoGPS);
					}
				}
			}
			// Uber groups are flattened, and the combined list is both counted and passed to the
			// handler.
			if (arquivosUber != null)
			{
				List<FileInfo> listaArquivosUber = new List<FileInfo>();
				foreach (List<FileInfo> arquivosUberGrupo in arquivosUber.Values)
				{
					listaArquivosUber.AddRange(arquivosUberGrupo);
				}
				int localizacoesUberContador = IphoneBO.GetLocalizacaoGPSUberContador(listaArquivosUber);
				if (localizacoesUberContador > 0)
				{
					totalLocalizacoes += localizacoesUberContador;
					TreeViewItem tviLocaisGPSUber = new TreeViewItem();
					tviLocaisGPSUber.Header = new UCTreeViewItemEXC(Lang.Label("Uber") + " (" + localizacoesUberContador + ")", "Ico_LocalizacoesGPS");
					tviLocaisGPSUber.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
					{
						tviLocaisGPSUber_MouseDoubleClick(s, e, eventoRequest, listaArquivosUber);
					};
					tviLocaisGPS.Items.Add(tviLocaisGPSUber);
					if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.LocalizacaoGPS))
					{
						dispositivo.ItensDisponiveis.Add(DadosCelular.LocalizacaoGPS);
					}
				}
			}
			if (arquivosGPS["Waze"] != null)
			{
				int localizacoesWazeContador = IphoneBO.GetLocalizacaoGPSWazeContador(arquivosGPS["Waze"].FirstOrDefault());
				if (localizacoesWazeContador > 0)
				{
					totalLocalizacoes += localizacoesWazeContador;
					TreeViewItem tviLocaisGPSWaze = new TreeViewItem();
					tviLocaisGPSWaze.Header = new UCTreeViewItemEXC(Lang.Label("Waze") + " (" + localizacoesWazeContador + ")", "Ico_LocalizacoesGPS");
					tviLocaisGPSWaze.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
					{
						tviLocaisGPSWaze_MouseDoubleClick(s, e, eventoRequest, arquivosGPS);
					};
					tviLocaisGPS.Items.Add(tviLocaisGPSWaze);
					if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.LocalizacaoGPS))
					{
						dispositivo.ItensDisponiveis.Add(DadosCelular.LocalizacaoGPS);
					}
				}
			}
			if (arquivosGPS["WhatsApp"] != null || arquivosGPS["WhatsAppBiz"] != null)
			{
				int localizacoesWhatsAppContador = 0;
				// The branch opens if either WhatsApp key is non-null. The count only reads the
				// "WhatsAppBiz" file, and only when that file exists on disk. A missing file
				// leaves the count at zero and adds no node.
				if (arquivosGPS["WhatsAppBiz"].FirstOrDefault() != null && arquivosGPS["WhatsAppBiz"].FirstOrDefault().Exists)
				{
					localizacoesWhatsAppContador += IphoneBO.GetLocalizacaoGPSWhatsAppContador(arquivosGPS["WhatsAppBiz"].FirstOrDefault());
				}
				if (localizacoesWhatsAppContador > 0)
				{
					totalLocalizacoes += localizacoesWhatsAppContador;
					TreeViewItem tviLocaisGPSWhatsApp = new TreeViewItem();
					tviLocaisGPSWhatsApp.Header = new UCTreeViewItemEXC(Lang.Label("WhatsApp") + " (" + localizacoesWhatsAppContador + ")", "Ico_LocalizacoesGPS");
					tviLocaisGPSWhatsApp.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
					{
						tviLocaisGPSWhatsApp_MouseDoubleClick(s, e, eventoRequest, arquivosGPS);
					};
					tviLocaisGPS.Items.Add(tviLocaisGPSWhatsApp);
					if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.LocalizacaoGPS))
					{
						dispositivo.ItensDisponiveis.Add(DadosCelular.LocalizacaoGPS);
					}
				}
			}
			// The GPS parent is attached only when the sources sum to more than zero. It gets its
			// own double-click handler with the whole GPS map.
			if (totalLocalizacoes > 0)
			{
				tviLocaisGPS.Header = new UCTreeViewItemEXC(Lang.Label("Localizacoes_GPS") + " (" + totalLocalizacoes + ")", "Ico_LocalizacoesGPS");
				tviLocaisGPS.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviLocaisGPS_MouseDoubleClick(s, e, eventoRequest, arquivosGPS);
				};
				tviDadosAnalisados.Items.Add(tviLocaisGPS);
			}
		}
		TreeViewItem tviDispositivosBluetooth = new TreeViewItem();
		Dictionary<string, List<FileInfo>> arquivosBluetooth = dispositivo.ListaArquivosDados["Bluetooth"];
		// The branch opens if any of the three Bluetooth lists is non-null. Each list is then read
		// with FirstOrDefault, so all three keys must exist and hold non-null lists.
		if (arquivosBluetooth["Outros"] != null || arquivosBluetooth["Pareados"] != null || arquivosBluetooth["PList"] != null)
		{
			int dispositivosBluetoothQuantidade = 0;
			if (arquivosBluetooth["Outros"].FirstOrDefault() != null)
			{
				// The device total adds others, paired and plist counts. Example: 4 + 3 + 1 gives
				// "(8)".
				dispositivosBluetoothQuantidade += IphoneBO.GetDispositivosBluetoothQuantidadeOutros(arquivosBluetooth["Outros"].FirstOrDefault());
			}
			if (arquivosBluetooth["Pareados"].FirstOrDefault() != null)
			{
				dispositivosBluetoothQuantidade += IphoneBO.GetDispositivosBluetoothQuantidadePareados(arquivosBluetooth["Pareados"].FirstOrDefault());
			}
			if (arquivosBluetooth["PList"].FirstOrDefault() != null)
			{
				dispositivosBluetoothQuantidade += IphoneBO.GetDispositivosBluetoothPlistQuantidade(arquivosBluetooth["PList"].FirstOrDefault());
			}
			// The Bluetooth node is attached with whatever the total is, including "(0)", and its
			// handler gets the whole Bluetooth map.
			tviDispositivosBluetooth.Header = new UCTreeViewItemEXC(Lang.Label("Dispositivos_Bluetooth") + " (" + dispositivosBluetoothQuantidade + ")", "Ico_DispositivosBluetooth");
			tviDispositivosBluetooth.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
			{
				TviDispositivosBluetooth_MouseDoubleClick(s, e, eventoRequest, arquivosBluetooth);
			};
			tviDadosAnalisados.Items.Add(tviDispositivosBluetooth);
		}
		if (dispositivo.ListaArquivosDados["Calendario"]["Dispositivo"] != null)
		{
			TreeViewItem tviCalendario = new TreeViewItem();
			// The first calendar file is read twice, once for the total and once for the event
			// list. The parent header shows the total, while the children show per-category sizes
			// of the list.
			FileInfo calendarioDB = dispositivo.ListaArquivosDados["Calendario"]["Dispositivo"].FirstOrDefault();
			int calendarioQuantidade = IphoneBO.GetCalendarioQuantidade(calendarioDB);
			List<CalendarGrid> calendario = IphoneBO.GetCalendario(calendarioDB);
			// One child is made for each distinct category, in ascending order. Example: events
			// tagged Work, Home and Work give "Home (1)" and "Work (2)".
			if (calendario.Any())
			{
				using IEnumerator<string> enumerator = (from x in calendario.Select((CalendarGrid x) => x.Categoria).OrderBy((string x) => x)
					select x).Distinct().GetEnumerator();
				while (enumerator.MoveNext())
				{
					string categoria = enumerator.Current;
					// The filtered list is built here and captured by the handler. The handler
					// shows exactly the events counted in the header, with no new query.
					List<CalendarGrid> calendarioCategoria = calendario.Where((CalendarGrid x) => x.Categoria == categoria).ToList();
					TreeViewItem tviCalendarioCategoria = new TreeViewItem();
					tviCalendarioCategoria.Header = new UCTreeViewItemEXC(categoria + " (" + calendarioCategoria.Count + ")", "Ico_Calendario");
					tviCalendarioCategoria.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
					{
						TviCalendarioCategoria_MouseDoubleClick(s, e, eventoRequest, calendarioCategoria);
					};
					tviCalendario.Items.Add(tviCalendarioCategoria);
				}
			}
			// The calendar node and its flag are added whenever the file entry is non-null, even
			// with a zero count and no categories.
			tviCalendario.Header = new UCTreeViewItemEXC(Lang.Label("Calendario") + " (" + calendarioQuantidade + ")", "Ico_Calendario");
			tviDadosAnalisados.Items.Add(tviCalendario);
			if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.Calendario))
			{
				dispositivo.ItensDisponiveis.Add(DadosCelular.Calendario);
			}
		}
		if (dispositivo.ListaArquivosDados["Gravacoes"]["Dispositivo"] != null)
		{
			FileInfo arquivoGravacoes = dispositivo.ListaArquivosDados["Gravacoes"]["Dispositivo"].FirstOrDefault();
			// Recordings get a single node without children, and its handler receives the
			// recordings file.
			int gravacoesQuantidade = IphoneBO.GetGravacoesQuantidade(arquivoGravacoes);
			if (gravacoesQuantidade > 0)
			{
				TreeViewItem tviGravacoes = new TreeViewItem();
				tviGravacoes.Header = new UCTreeViewItemEXC(Lang.Label("Gravacoes") + " (" + gravacoesQuantidade + ")", "Ico_Gravacoes");
				tviGravacoes.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					TviGravacoes_MouseDoubleClick(s, e, eventoRequest, arquivoGravacoes);
				};
				tviDadosAnalisados.Items.Add(tviGravacoes);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.Gravacoes))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.Gravacoes);
				}
			}
		}
		// The wireless map is probed with ContainsKey, so a device without a "Dispositivo" entry
		// skips this block.
		if (dispositivo.ListaArquivosDados["Wireless"].ContainsKey("Dispositivo"))
		{
			List<RedeWireless> redesWireless = new List<RedeWireless>();
			foreach (FileInfo arquivoWireless in dispositivo.ListaArquivosDados["Wireless"]["Dispositivo"])
			{
				// Each pass reads the first file of the list, so redesWireless ends up holding
				// that file's networks. It stays empty when the list has no files.
				redesWireless = IphoneBO.GetRedesWireless(dispositivo.ListaArquivosDados["Wireless"]["Dispositivo"].FirstOrDefault());
			}
			int count = redesWireless.Count;
			if (count > 0)
			{
				TreeViewItem tviRedesWireless = new TreeViewItem();
				tviRedesWireless.Header = new UCTreeViewItemEXC(Lang.Label("Redes_Wireless") + " (" + count + ")", "Ico_RedesWifi");
				tviRedesWireless.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					// The handler is given the parsed network list rather than files, so the
					// details show the same entries counted in the header.
					tviRedesWireless_MouseDoubleClick(s, e, eventoRequest, redesWireless);
				};
				tviDadosAnalisados.Items.Add(tviRedesWireless);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.RedesWireless))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.RedesWireless);
				}
			}
		}
		TreeViewItem tviNotas = new TreeViewItem();
		Dictionary<string, List<FileInfo>> arquivosNotas = dispositivo.ListaArquivosDados["Notas"];
		// The notes branch opens if either entry is non-null, but both are then read with
		// FirstOrDefault. The count adds the device and store notes. Example: 7 + 2 gives "Notas
		// (9)".
		if (arquivosNotas["Dispositivo"] != null || arquivosNotas["Store"] != null)
		{
			int notasQuantidade = 0;
			notasQuantidade += IphoneBO.GetNotasQuantidade(arquivosNotas["Dispositivo"].FirstOrDefault());
			notasQuantidade += IphoneBO.GetNotasStoreQuantidade(arquivosNotas["Store"].FirstOrDefault());
			if (notasQuantidade > 0)
			{
				tviNotas.Header = new UCTreeViewItemEXC(Lang.Label("Notas") + " (" + notasQuantidade + ")", "Ico_CapturaDeTelaNotas");
				tviNotas.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
				{
					tviNotas_MouseDoubleClick(s, e, eventoRequest, arquivosNotas);
				};
				tviDadosAnalisados.Items.Add(tviNotas);
				if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.Notas))
				{
					dispositivo.ItensDisponiveis.Add(DadosCelular.Notas);
				}
			}
		}
		// The catch rethrows with throw, which keeps the original stack trace. Any failure here
		// still propagates out of the method, and the nodes already added are lost with it.
		try
		{
			Dictionary<string, List<FileInfo>> arquivosAtividade = dispositivo.ListaArquivosDados["Atividades"];
			if (arquivosAtividade["Security"] != null)
			{
				int atividadesContador = IphoneBO.GetAtividadesContador(arquivosAtividade["Security"].FirstOrDefault());
				if (atividadesContador > 0)
				{
					TreeViewItem tviAtividades = new TreeViewItem();
					tviAtividades.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
					{
						// FirstOrDefault runs again at click time, so the handler uses whatever
						// the "Security" list holds then.
						tviAtividades_MouseDoubleClick(s, e, eventoRequest, arquivosAtividade["Security"].FirstOrDefault());
					};
					tviAtividades.Header = new UCTreeViewItemEXC(Lang.Label("Atividades") + " (" + atividadesContador + ")", "Ico_Atividades");
					tviDadosAnalisados.Items.Add(tviAtividades);
					if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.Atividades))
					{
						dispositivo.ItensDisponiveis.Add(DadosCelular.Atividades);
					}
				}
			}
		}
		catch (Exception)
		{
			throw;
		}
		TreeViewItem tviContasUsuario = new TreeViewItem();
		Dictionary<string, List<FileInfo>> arquivosContasUsuario = dispositivo.ListaArquivosDados["ContasUsuario"];
		// The user-accounts node is attached whenever the map is non-null, even when the count is
		// zero. Its handler receives the flattened list of all account files.
		if (arquivosContasUsuario != null)
		{
			List<FileInfo> listaArquivosContasUsuario = new List<FileInfo>();
			foreach (List<FileInfo> arquivosContas in arquivosContasUsuario.Values)
			{
				listaArquivosContasUsuario.AddRange(arquivosContas);
			}
			int contasUsuarioContador = IphoneBO.GetContasUsuarioContador(listaArquivosContasUsuario);
			tviContasUsuario.MouseDoubleClick += delegate(object s, MouseButtonEventArgs e)
			{
				tviContasUsuario_MouseDoubleClick(s, e, eventoRequest, listaArquivosContasUsuario);
			};
			tviContasUsuario.Header = new UCTreeViewItemEXC(Lang.Label("Contas_de_Usuario") + " (" + contasUsuarioContador + ")", "Ico_ContasDoUsuario");
			tviDadosAnalisados.Items.Add(tviContasUsuario);
			if (!dispositivo.ItensDisponiveis.Any((DadosCelular d) => d == DadosCelular.ContasUsuario))
			{
				dispositivo.ItensDisponiveis.Add(DadosCelular.ContasUsuario);
			}
		}
		// The caller receives the finished root and is responsible for placing it in a TreeView.
		return tviDadosAnalisados;
	}
}
