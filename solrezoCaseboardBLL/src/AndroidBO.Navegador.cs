using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Chrome's History, Web Data and Cookies databases, the device accounts (accounts.db), the Google
    /// calendar (calendar.db) and the Play Store's installed apps (localappstate.db), as the phone
    /// explorer's tree counts and shows them. A list source that is not such a database adds nothing.
    /// </summary>
    public partial class AndroidBO
    {
        private static DateTime? DataTexto(object valor) => valor == DBNull.Value ? null : Convert.ToDateTime(valor);

        /// <summary>Sums a counter over the files that have its table; the others count zero.</summary>
        private static int Somar(IEnumerable<FileInfo> arquivos, Func<AndroidDAL, int> contar)
        {
            int total = 0;
            foreach (FileInfo arquivo in arquivos ?? Enumerable.Empty<FileInfo>())
            {
                try { total += contar(new AndroidDAL(arquivo)); } catch { }
            }
            return total;
        }

        /// <summary>Rows of every file that has the query's table, in file order.</summary>
        private static IEnumerable<(FileInfo Arquivo, DataRow Linha)> Linhas(IEnumerable<FileInfo> arquivos, Func<AndroidDAL, DataTable> ler)
        {
            var linhas = new List<(FileInfo, DataRow)>();
            foreach (FileInfo arquivo in arquivos ?? Enumerable.Empty<FileInfo>())
            {
                DataTable tabela;
                try { tabela = ler(new AndroidDAL(arquivo)); } catch { continue; }
                linhas.AddRange(tabela.Rows.Cast<DataRow>().Select(dr => (arquivo, dr)));
            }
            return linhas;
        }

        public static int GetHistoricosChromeContador(IEnumerable<FileInfo> arquivos) => Somar(arquivos, dal => dal.GetHistoricosChromeContador());

        public static List<HistoricoWeb> GetHistoricosChrome(IEnumerable<FileInfo> arquivos)
        {
            int id = 1;
            return Linhas(arquivos, dal => dal.GetHistoricosChrome()).Select(l => new HistoricoWeb
            {
                Id = id++, Titulo = l.Linha["title"].ToString(), Url = l.Linha["url"].ToString(), Data = DataTexto(l.Linha["data"]),
                Origem = "Chrome", ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetItensPesquisadosChromeContador(List<FileInfo> arquivos) => Somar(arquivos, dal => dal.GetItensPesquisadosChromeContador());

        public static List<ItensPesquisados> GetItensPesquisadosChrome(List<FileInfo> arquivos)
        {
            int id = 1;
            return Linhas(arquivos, dal => dal.GetItensPesquisadosChrome()).Select(l => new ItensPesquisados
            {
                ID = id++, Valor = l.Linha["term"].ToString(), URL = l.Linha["url"].ToString(), Data = DataTexto(l.Linha["data"]),
                Origem = "Chrome", ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetAutoCompletarContador(List<FileInfo> arquivos) => Somar(arquivos, dal => dal.GetAutoCompletarContador());

        public static List<AutoFill> GetAutoCompletar(List<FileInfo> arquivos)
        {
            int id = 1;
            return Linhas(arquivos, dal => dal.GetAutoCompletar()).Select(l => new AutoFill
            {
                Id = id++, Chave = l.Linha["name"].ToString(), Valor = l.Linha["value"].ToString(), Data = DataTexto(l.Linha["data"]),
                Origem = "Chrome", ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetCookiesContador(FileInfo arquivo) => arquivo == null ? 0 : new AndroidDAL(arquivo).GetCookiesContador();

        public static List<CookiesGrid> GetCookies(FileInfo arquivo)
        {
            int id = 1;
            return Linhas(new[] { arquivo }.Where(a => a != null), dal => dal.GetCookies()).Select(l => new CookiesGrid
            {
                Id = id++, Dominio = l.Linha["host_key"].ToString(), Nome = l.Linha["name"].ToString(), Valor = l.Linha["value"].ToString(),
                DataCriacao = DataTexto(l.Linha["criacao"]), DataExpiracao = DataTexto(l.Linha["expiracao"]), DataUltimoAcesso = DataTexto(l.Linha["acesso"]),
                Aplicacao = "Chrome", Origem = Lang.Label("Dispositivo"), ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetContasDoUsuarioContador(FileInfo arquivo) => new AndroidDAL(arquivo).GetContasDoUsuarioContador();

        /// <summary>The accounts of the device's accounts.db files (the "Dispositivo" list).</summary>
        public static List<ContasUsuario> GetContasDoUsuario(Dictionary<string, List<FileInfo>> arquivos)
        {
            int id = 1;
            return Linhas(arquivos.TryGetValue("Dispositivo", out var dispositivo) ? dispositivo : null, dal => dal.GetContasDoUsuario()).Select(l => new ContasUsuario
            {
                Id = id++, Usuario = l.Linha["name"].ToString(), Senha = l.Linha["password"].ToString(), TipoServico = l.Linha["type"].ToString(),
                Origem = Lang.Label("Dispositivo"), ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetCaledarioGoogleContador(FileInfo arquivo) => new AndroidDAL(arquivo).GetCaledarioGoogleContador();

        public static List<CalendarGrid> GetCaledarioGoogle(FileInfo arquivo)
        {
            int id = 1;
            return Linhas(new[] { arquivo }.Where(a => a != null), dal => dal.GetCaledarioGoogle()).Select(l => new CalendarGrid
            {
                Id = id++, Categoria = l.Linha["categoria"].ToString(), Titulo = l.Linha["title"].ToString(), Descricao = l.Linha["description"].ToString(),
                Localizacao = l.Linha["eventLocation"].ToString(), DataIni = DataTexto(l.Linha["inicio"])?.ToString(), DataFin = DataTexto(l.Linha["fim"])?.ToString(),
                Duracao = l.Linha["duration"].ToString(), DiaTodo = l.Linha["allDay"].ToString(), PossuiAlarme = l.Linha["hasAlarm"].ToString(), Repete = l.Linha["rrule"].ToString()
            }).ToList();
        }

        /// <summary>
        /// The mail of one account's mailstore: a message the account sent is "Enviada", the others
        /// "Recebida", as the report reader marks them.
        /// </summary>
        public static List<Emails> GetEmailsGmail(FileInfo arquivo, string email)
        {
            int id = 1;
            return Linhas(new[] { arquivo }, dal => dal.GetEmailsGmail()).Select(l => new Emails
            {
                Id = id++, De = l.Linha["fromAddress"].ToString(), Para = l.Linha["toAddresses"].ToString(), Titulo = l.Linha["subject"].ToString(),
                Corpo = l.Linha["snippet"].ToString(), DataEnvio = DataTexto(l.Linha["enviado"]), DataRecebimento = DataTexto(l.Linha["recebido"]),
                Tipo = l.Linha["fromAddress"].ToString().Contains(email) ? Lang.Label("Enviada") : Lang.Label("Recebida"),
                Origem = "Gmail", ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        /// <summary>
        /// The messages of a Gmail bigTopDataDB. Sender, recipients and text stay in the message blob, so
        /// whether the account sent or received a message is left open.
        /// </summary>
        public static List<Emails> GetEmailGmailBigTopData(FileInfo arquivo, string email)
        {
            return Linhas(new[] { arquivo }, dal => dal.GetEmailGmailBigTopData()).Select(l => new Emails
            {
                Id = Convert.ToInt32(l.Linha["id"]), Origem = "Gmail", ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetLocalizacoesGoogleContador(FileInfo arquivo) => arquivo == null ? 0 : new AndroidDAL(arquivo).GetLocalizacoesGoogleContador();

        /// <summary>The entries of the device's Google Maps gmm_storage.db files, named by their keys.</summary>
        public static List<GpsLocations> GetLocalizacoesGoogle(Dispositivo dispositivo)
        {
            int id = 1;
            return Linhas(dispositivo.ListaArquivosDados["Localizacao"].TryGetValue("Google", out var arquivos) ? arquivos : null, dal => dal.GetLocalizacoesGoogle()).Select(l => new GpsLocations
            {
                Id = id++, Descricao = $"{l.Linha["_key_pri"]} {l.Linha["_key_sec"]}".Trim(), Origem = Lang.Label("Google_Maps"), ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetItensPesquisadosGoogleMapsContador(FileInfo arquivo) => arquivo == null ? 0 : new AndroidDAL(arquivo).GetItensPesquisadosGoogleMapsContador();

        /// <summary>The places of Google Maps' gmm_myplaces.db, by key, coordinates and time.</summary>
        public static List<ItensPesquisados> GetItensPesquisadosGoogleMaps(FileInfo arquivo)
        {
            int id = 1;
            return Linhas(new[] { arquivo }.Where(a => a != null), dal => dal.GetItensPesquisadosGoogleMaps()).Select(l => new ItensPesquisados
            {
                ID = id++, Valor = l.Linha["key_string"].ToString(), Latitude = l.Linha["latitude"].ToString(), Longitude = l.Linha["longitude"].ToString(),
                Data = DataTexto(l.Linha["data"]), Origem = Lang.Label("Google_Maps"), ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetLocalizacoesWhatsAppContador(FileInfo arquivo) => arquivo == null ? 0 : new AndroidDAL(arquivo).GetLocalizacoesWhatsAppContador();

        /// <summary>The locations sent or received in WhatsApp chats, described by the place name or else the chat.</summary>
        public static List<GpsLocations> GetLocalizacoesWhatsApp(FileInfo arquivo)
        {
            int id = 1;
            return Linhas(new[] { arquivo }.Where(a => a != null), dal => dal.GetLocalizacoesWhatsApp()).Select(l => new GpsLocations
            {
                Id = id++, Descricao = string.IsNullOrEmpty(l.Linha["media_name"].ToString()) ? l.Linha["key_remote_jid"].ToString() : l.Linha["media_name"].ToString(),
                Latitude = l.Linha["latitude"].ToString(), Longitude = l.Linha["longitude"].ToString(), Data = DataTexto(l.Linha["data"]),
                Origem = Lang.Label("WhatsApp"), ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        /// <summary>The places the Uber app cached (place_cache_db), read as the iPhone reader reads the same app's store.</summary>
        public static int GetLocalizacoesUberContador(FileInfo arquivo) => arquivo == null ? 0 : new IphoneDAL(arquivo.FullName).GetLocalizacaoGPSUberContador();

        public static List<GpsLocations> GetLocalizacoesUber(FileInfo arquivo) => IphoneBO.GetLocalizacaoGPSUber(new List<FileInfo> { arquivo });

        private static List<HistoricoWeb> Historicos(IEnumerable<FileInfo> arquivos, Func<AndroidDAL, DataTable> ler, string origem)
        {
            int id = 1;
            return Linhas(arquivos, ler).Select(l => new HistoricoWeb
            {
                Id = id++, Titulo = l.Linha["title"].ToString(), Url = l.Linha["url"].ToString(),
                Data = l.Linha.Table.Columns.Contains("data") ? DataTexto(l.Linha["data"]) : null, Origem = origem, ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetHistoricosChromeSincronizadoContador(IEnumerable<FileInfo> arquivos) => Somar(arquivos, dal => dal.GetHistoricosChromeSincronizadoContador());

        /// <summary>The addresses Chrome synced from the account (SyncData.sqlite3).</summary>
        public static List<HistoricoWeb> GetHistoricosChromeSincronizado(IEnumerable<FileInfo> arquivos) =>
            Historicos(arquivos, dal => dal.GetHistoricosChromeSincronizado(), "Chrome");

        public static int GetHistoricosSamsungContador(FileInfo arquivo) => arquivo == null ? 0 : new AndroidDAL(arquivo).GetHistoricosBrowserContador();

        /// <summary>The history of the stock browser's browser2.db files.</summary>
        public static List<HistoricoWeb> GetHistoricosSamsung(Dispositivo dispositivo) =>
            Historicos(dispositivo.ListaArquivosDados["HistoricoNavegacao"].TryGetValue("Samsung", out var arquivos) ? arquivos : null, dal => dal.GetHistoricosBrowser(), Lang.Label("Samsung"));

        /// <summary>The pages Chrome keeps in its Top Sites and Favicons files; they carry no visit time.</summary>
        public static int GetHistoricosNativoContador(IEnumerable<FileInfo> arquivos) => GetHistoricosNativo(arquivos).Count;

        public static List<HistoricoWeb> GetHistoricosNativo(IEnumerable<FileInfo> arquivos) =>
            Historicos(arquivos, dal => { try { return dal.GetSitesMaisVisitados(); } catch { return dal.GetPaginasComIcone(); } }, Lang.Label("Nativo"));

        public static int GetItensPesquisadosWebBrowserContador(FileInfo arquivo) => arquivo == null ? 0 : new AndroidDAL(arquivo).GetPesquisasBrowserContador();

        public static List<ItensPesquisados> GetItensPesquisadosWebBrowser(FileInfo arquivo)
        {
            int id = 1;
            return Linhas(new[] { arquivo }.Where(a => a != null), dal => dal.GetPesquisasBrowser()).Select(l => new ItensPesquisados
            {
                ID = id++, Valor = l.Linha["search"].ToString(), Data = DataTexto(l.Linha["data"]), Origem = Lang.Label("WebBrowser"), ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetItensPesquisadosPlayStoreContador(List<FileInfo> arquivos) => Somar(arquivos, dal => dal.GetSugestoesContador());

        public static List<ItensPesquisados> GetItensPesquisadosPlayStore(List<FileInfo> arquivos)
        {
            int id = 1;
            return Linhas(arquivos, dal => dal.GetSugestoes()).Select(l => new ItensPesquisados
            {
                ID = id++, Valor = l.Linha["query"].ToString(), Data = DataTexto(l.Linha["data"]), Origem = Lang.Label("Play_Store"), ArquivoOrigem = l.Arquivo.Name
            }).ToList();
        }

        public static int GetRedesWirelessContador(IEnumerable<FileInfo> arquivos) => GetRedesWireless(arquivos).Count;

        /// <summary>
        /// The saved networks of WifiConfigStore.xml (one WifiConfiguration each) and of
        /// wpa_supplicant.conf (one network block each); the other wireless files add nothing.
        /// </summary>
        public static List<RedeWireless> GetRedesWireless(IEnumerable<FileInfo> arquivos)
        {
            var lista = new List<RedeWireless>();
            foreach (FileInfo arquivo in arquivos ?? Enumerable.Empty<FileInfo>())
            {
                if (arquivo.Name == "WifiConfigStore.xml")
                {
                    foreach (var rede in System.Xml.Linq.XDocument.Load(arquivo.FullName).Descendants("WifiConfiguration"))
                    {
                        string Valor(string nome) => rede.Elements().FirstOrDefault(e => (string)e.Attribute("name") == nome)?.Value.Trim('"');
                        // ConfigKey is the quoted SSID followed by the security type, as in "casa"WPA_PSK.
                        lista.Add(new RedeWireless { Id = lista.Count + 1, Ssid = Valor("SSID"), BSSId = Valor("BSSID"), Password = Valor("PreSharedKey"),
                            Security = Valor("ConfigKey")?.Split('"').Last() });
                    }
                }
                else if (arquivo.Name == "wpa_supplicant.conf")
                {
                    foreach (System.Text.RegularExpressions.Match bloco in System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(arquivo.FullName), @"network=\{([^}]*)\}"))
                    {
                        string Valor(string nome) => System.Text.RegularExpressions.Regex.Match(bloco.Groups[1].Value, @"^\s*" + nome + @"=(.*)$", System.Text.RegularExpressions.RegexOptions.Multiline).Groups[1].Value.Trim().Trim('"');
                        lista.Add(new RedeWireless { Id = lista.Count + 1, Ssid = Valor("ssid"), BSSId = Valor("bssid"), Password = Valor("psk"), Security = Valor("key_mgmt") });
                    }
                }
            }
            return lista;
        }

        public static int GetAplicativosInstaladosContador(FileInfo arquivo) => new AndroidDAL(arquivo).GetAplicativosInstaladosContador();

        /// <summary>The apps of the extraction's localappstate.db files.</summary>
        public static List<InstalledApps> GetAplicativosInstalados(ObservableCollection<FileInfo> listaArquivos)
        {
            int id = 1;
            return Linhas(listaArquivos.Where(a => a.Name == "localappstate.db"), dal => dal.GetAplicativosInstalados()).Select(l => new InstalledApps
            {
                Id = id++, Nome = l.Linha["package_name"].ToString(), Identificador = l.Linha["package_name"].ToString(), Instalacao = l.Linha["instalacao"].ToString()
            }).ToList();
        }
    }
}
