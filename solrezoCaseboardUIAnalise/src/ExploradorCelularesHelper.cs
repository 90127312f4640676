/*
 * Sorts files from a phone exploration window into categories by lowercase extension, and turns
 * device metadata and file lists into rows for grids, media controls and a GPS list. The extension
 * arrays drive all of the category filters and GetTipoArquivo, so changing one array changes both
 * the filtered lists and the single-file classification. Metadata methods read
 * Dispositivo.HashTableMetadados, which holds one JObject per file path. GetArquivosPorTipo routes
 * through the private GetListaArquivoPorTipo switch to the matching filter before building grid
 * rows.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class ExploradorCelularesHelper
    {
        /// <summary>
        /// Entries are lowercase with a leading dot because they are compared against
        /// FileInfo.Extension.ToLower(). That extension covers only the text after the last dot, so
        /// "photo.JPG" matches ".jpg".
        /// </summary>
        public static readonly string[] FormatosImagens = { ".jpg", ".jpeg", ".jif", ".jfif", ".jfi", ".webp", ".gif", ".png", ".apng", ".bmp", ".dib", ".tiff", ".tif", ".svg", ".svgz", ".thumb", ".cnt", ".j" };
        public static readonly string[] FormatosVideos = { ".mov", ".mp4", ".avi", ".wmv", ".mkv", ".exo", ".ts", ".blob", ".nfa", ".nfv", ".webm", ".scp" };
        public static readonly string[] FormatosAudio = { ".mp3", ".ogg", ".opus", ".wav", ".m4a", ".fxd", ".wav" };
        public static readonly string[] FormatosBancodeDados = { ".db", ".db2", ".db3", ".db.5", ".sql", ".storedata", ".localstorage", ".sqlite", ".sqlitedb", ".realm" };
        public static readonly string[] FormatosDocumentos = { ".pdf", ".xls", ".xlsxs", ".doc", ".docx", ".ppt", ".pptx", ".mpx" };
        public static readonly string[] FormatosTextos = { ".txt", ".log", ".xml", ".csv", ".html" };
        public static readonly string[] FormatosConfiguracoes = { ".conf", ".config", ".icloud", ".plist", ".memorymetadata", ".albummetadata" };
        /// <summary>
        /// ".plist", ".memorymetadata" and ".albummetadata" also appear in FormatosConfiguracoes,
        /// so such a file shows up in both the configuration list and this one.
        /// </summary>
        public static readonly string[] FormatosArquivos = { ".zip", ".cdt", ".tar", ".plist", ".memorymetadata", ".albummetadata" };
        public static readonly string[] FormatosAplicativos = { ".so", ".odex", ".apk", ".jar" };

        /// <summary>
        /// Each filter returns a deferred LINQ query, so the collection is read when the caller
        /// enumerates the result, not when the method is called.
        /// </summary>
        public static IEnumerable<FileInfo> GetListaArquivosImagem(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosImagens.Contains(x.Extension.ToLower()));
        }
        public static IEnumerable<FileInfo> GetListaArquivosVideo(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosVideos.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivosAudio(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosAudio.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivosBancosDeDados(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosBancodeDados.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivosDocumentos(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosDocumentos.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivosTextos(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosTextos.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivoConfiguracoes(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosConfiguracoes.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivoArquivos(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosArquivos.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivoAplicativos(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosAplicativos.Contains(x.Extension.ToLower()));
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins. An extension found only in
        /// FormatosArquivos or FormatosAplicativos, or in no array at all, falls through to Erro.
        /// </summary>
        public static TiposArquivosExploradorCelulares GetTipoArquivo(FileInfo arquivo)
        {
            if (FormatosImagens.Contains(arquivo.Extension.ToLower()))
                return TiposArquivosExploradorCelulares.Imagem;

            if (FormatosVideos.Contains(arquivo.Extension.ToLower()))
                return TiposArquivosExploradorCelulares.Video;

            if (FormatosAudio.Contains(arquivo.Extension.ToLower()))
                return TiposArquivosExploradorCelulares.Audio;

            if (FormatosDocumentos.Contains(arquivo.Extension.ToLower()))
                return TiposArquivosExploradorCelulares.Documento;

            if (FormatosTextos.Contains(arquivo.Extension.ToLower()))
                return TiposArquivosExploradorCelulares.Texto;

            if (FormatosBancodeDados.Contains(arquivo.Extension.ToLower()))
                return TiposArquivosExploradorCelulares.BancosDeDados;

            if (FormatosConfiguracoes.Contains(arquivo.Extension.ToLower()))
                return TiposArquivosExploradorCelulares.Configuracoes;

            return TiposArquivosExploradorCelulares.Erro;
        }

        /// <summary>
        /// Inverts the per-file metadata into a per-key index and merges it into the caller's
        /// dictionary, so calls for several devices accumulate. For example, file "a.jpg" with
        /// {"Make":"X"} yields metadadosDisponiveis["Make"]["a.jpg"] = "X".
        /// </summary>
        public static void AdicionarMetadadosDisponiveis(Dispositivo dispositivo, Dictionary<string, Hashtable> metadadosDisponiveis)
        {
            if (dispositivo.HashTableMetadados.Count == 0)
                return;

            foreach (DictionaryEntry entryMetadado in dispositivo.HashTableMetadados)
            {
                string nomeArquivo = entryMetadado.Key.ToString();

                // Each metadata value is cast to JObject; any other value type throws
                // InvalidCastException.
                foreach (KeyValuePair<string, JToken> entryChaveMetadado in (JObject)entryMetadado.Value)
                {
                    // Reuses the existing Hashtable for this key so earlier files stay indexed;
                    // otherwise a new one is created and stored on the line below.
                    Hashtable valorMetadado = metadadosDisponiveis.ContainsKey(entryChaveMetadado.Key) ? metadadosDisponiveis[entryChaveMetadado.Key] : new Hashtable();

                    valorMetadado[nomeArquivo] = entryChaveMetadado.Value.ToString();

                    metadadosDisponiveis[entryChaveMetadado.Key] = valorMetadado;
                }
            }
        }

        public static List<GpsLocations> GetArquivosLocalizacaoGPS(Dispositivo dispositivo)
        {
            var gpsList = new List<GpsLocations>();
            int id = 1;
            try
            {
                // Only entries whose JObject has a "GPS Latitude" key are taken. An entry whose
                // value is not a JObject gives null from the as cast, so the indexer throws.
                foreach (var item in dispositivo.HashTableMetadados.OfType<DictionaryEntry>().Where(x => (x.Value as JObject)["GPS Latitude"] != null))
                {
                    // Duplicates are detected by file name alone, so the same name in two folders
                    // yields one location, taken from the first entry enumerated.
                    if (gpsList.Any(gps => gps.Descricao == item.Key.ToString().Split('\\').Last()))
                        continue;

                    JObject metadadoJson = item.Value as JObject;

                    var gps = new GpsLocations();
                    // Ids start at 1 and grow only for entries that are added, so skipped
                    // duplicates leave no gaps.
                    gps.Id = id;
                    gps.Descricao = item.Key.ToString().Split('\\').Last();
                    gps.Latitude = metadadoJson["GPS Latitude"].ToString();
                    // Longitude is read without a null check, so a latitude without a longitude
                    // throws NullReferenceException.
                    gps.Longitude = metadadoJson["GPS Longitude"].ToString();
                    gps.Altitude = metadadoJson["GPS Altitude"] != null ? metadadoJson["GPS Altitude"].ToString() : string.Empty;
                    gps.Origem = Lang.Label("Dispositivo");
                    // Takes text shaped like "yyyy:MM:dd HH:mm:ss", replaces the colons only in
                    // the part before the first space with slashes, and parses "yyyy/MM/dd
                    // HH:mm:ss" with the current culture. Text without a space throws
                    // IndexOutOfRangeException, and any failure propagates out of the method.
                    gps.Data = metadadoJson["Date/Time"] == null ? null : DateTime.Parse(metadadoJson["Date/Time"].ToString().Split(" ")[0].Replace(':', '/') + " " + metadadoJson["Date/Time"].ToString().Split(" ")[1]);
                    gps.ArquivoOrigem = item.Key.ToString();

                    id++;

                    gpsList.Add(gps);
                }

                return gpsList;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null both when no ExploradorCelular ancestor is found and when no device has a
        /// matching Guid: First throws in the second case and the catch turns it into null.
        /// </summary>
        public static Dispositivo LocalizarDispositivoNaJanela(DependencyObject objeto, string idDispositivo)
        {
            try
            {
                ExploradorCelular janela = ObjetoVisualHelper.LocalizarParent<ExploradorCelular>(objeto);
                return janela.GetDispositivos().First(d => d.Guid == idDispositivo);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one grid row per existing file of the requested category. Rows are numbered from
        /// 1 in the order they are added.
        /// </summary>
        public static List<GridExplorador> GetArquivosPorTipo(ArquivoExplorador tipo, ObservableCollection<FileInfo> listaArquivos)
        {
            var fileInfoList = new List<GridExplorador>();
            var id = 1;

            foreach (FileInfo arquivo in GetListaArquivoPorTipo(tipo, listaArquivos))
            {
                try
                {
                    // Files in the list may have been removed from disk since it was built; those
                    // are skipped before their size and dates are read.
                    if (!arquivo.Exists)
                        continue;

                    var arquivoGrid = new GridExplorador
                    {
                        Id = id,
                        Nome = arquivo.Name,
                        Path = arquivo.FullName,
                        Tamanho = StringHelper.FormatarTamanhoDoArquivo(arquivo.Length),
                        Extensao = arquivo.Extension,
                        DataCriacao = arquivo.CreationTime,
                        DataAlteracao = arquivo.LastWriteTime,
                        Tipo = EnumsTransform.RetornaStringTipoDeArquivoExploradorDeCelulares(tipo),
                    };

                    // Deduplicates by file name, not full path, so only the first file with a
                    // given name is shown. Id grows only when a row is actually added.
                    if (fileInfoList.Count(p => p.Nome == arquivoGrid.Nome) == 0)
                    {
                        fileInfoList.Add(arquivoGrid);
                        id++;
                    }
                }
                catch (Exception)
                {
                }
            }

            return fileInfoList;
        }

        /// <summary>
        /// Handles six categories. Any other value, such as Imagem or Video, gets an empty
        /// collection, so GetArquivosPorTipo returns no rows for it.
        /// </summary>
        private static IEnumerable<FileInfo> GetListaArquivoPorTipo(ArquivoExplorador tipo, ObservableCollection<FileInfo> listaArquivos)
        {
            switch (tipo)
            {
                case ArquivoExplorador.BancoDeDados:
                    return ExploradorCelularesHelper.GetListaArquivosBancosDeDados(listaArquivos);

                case ArquivoExplorador.Texto:
                    return ExploradorCelularesHelper.GetListaArquivosTextos(listaArquivos);

                case ArquivoExplorador.Documento:
                    return ExploradorCelularesHelper.GetListaArquivosDocumentos(listaArquivos);

                case ArquivoExplorador.Configuracao:
                    return ExploradorCelularesHelper.GetListaArquivoConfiguracoes(listaArquivos);

                case ArquivoExplorador.Aplicativo:
                    return ExploradorCelularesHelper.GetListaArquivoAplicativos(listaArquivos);

                case ArquivoExplorador.Audio:
                    return ExploradorCelularesHelper.GetListaArquivosAudio(listaArquivos);

                default:
                    return new ObservableCollection<FileInfo>();
            }
        }

        /// <summary>
        /// If an ItemMidia constructor throws, the items built before it are returned, so callers
        /// can receive a partial list without an error.
        /// </summary>
        public static List<ItemMidia> CriarListaDeMidiaParaControle(List<FileInfo> listaMidia, string pathBase, MidiaExplorador midia, ObservableCollection<FileInfo> listaArquivos = null)
        {
            var listaItemMidia = new List<ItemMidia>();

            try
            {
                for (int i = 0; i < listaMidia.Count; i++)
                {
                    listaItemMidia.Add(new ItemMidia(listaMidia[i], pathBase, midia, listaArquivos));
                }
                return listaItemMidia;
            }
            catch (Exception)
            {
                return listaItemMidia;
            }
        }

        /// <summary>
        /// Returns the first device whose CaminhoBase is a prefix of the url, so list order decides
        /// the result when one base path is a prefix of another. The check is case-sensitive and
        /// culture-sensitive. Null means no device matched.
        /// </summary>
        public static Dispositivo GetDispositivoPelaURLDoArquivos(List<Dispositivo> dispositivos, string url)
        {
            foreach (Dispositivo item in dispositivos)
            {
                if (url.StartsWith(item.CaminhoBase))
                    return item;
            }

            return null;
        }
    }
}
