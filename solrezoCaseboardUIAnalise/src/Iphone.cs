using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The iPhone counterpart of Android: counts of an extraction's files by kind (by extension, as
    /// ExploradorCelularesHelper lists them) and the browser cookies, for the phone explorer's tree.
    /// </summary>
    public static class Iphone
    {
        private static int Contar(ObservableCollection<FileInfo> listaArquivos, string[] formatos) =>
            listaArquivos.Count(x => formatos.Contains(x.Extension.ToLower()));

        public static int GetImagensContador(ObservableCollection<FileInfo> listaArquivos) => Contar(listaArquivos, ExploradorCelularesHelper.FormatosImagens);

        public static int GetVideosContador(ObservableCollection<FileInfo> listaArquivos) => Contar(listaArquivos, ExploradorCelularesHelper.FormatosVideos);

        public static int GetAudioContador(ObservableCollection<FileInfo> listaArquivos) => Contar(listaArquivos, ExploradorCelularesHelper.FormatosAudio);

        public static int GetBandosDedadosContador(ObservableCollection<FileInfo> listaArquivos) => Contar(listaArquivos, ExploradorCelularesHelper.FormatosBancodeDados);

        public static int GetDocumentosContador(ObservableCollection<FileInfo> listaArquivos) => Contar(listaArquivos, ExploradorCelularesHelper.FormatosDocumentos);

        public static int GetTextosContador(ObservableCollection<FileInfo> listaArquivos) => Contar(listaArquivos, ExploradorCelularesHelper.FormatosTextos);

        public static int GetConfiguracoesContador(ObservableCollection<FileInfo> listaArquivos) => Contar(listaArquivos, ExploradorCelularesHelper.FormatosConfiguracoes);

        /// <summary>Chrome keeps the same Cookies database on both systems, so AndroidBO reads it.</summary>
        public static int GetCookiesContador(string arquivo) => AndroidBO.GetCookiesContador(new FileInfo(arquivo));

        /// <summary>The cookies of the first extraction file whose path ends in "Cookies".</summary>
        public static List<CookiesGrid> GetCookiesNavegador(ObservableCollection<FileInfo> listaArquivos) =>
            AndroidBO.GetCookies(listaArquivos.FirstOrDefault(arq => arq.FullName.EndsWith("Cookies")));
    }
}
