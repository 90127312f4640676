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
