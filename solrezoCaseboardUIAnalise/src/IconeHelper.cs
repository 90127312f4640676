using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// Entity icons. An icon is named by its file, "Nome_3D.png" (Perspectiva), "Nome_2D.png" (Plano),
    /// "Nome_Mono.png" (Monocromatico) or "Nome_Line.png" (Outline): the first two are PNG files under the
    /// program's Icones folder (App.IconesPadrao maps each file name to its path), the last two application
    /// resources keyed by the name without ".png". A model may also hold an icon as Base64 image bytes.
    /// </summary>
    public static class IconeHelper
    {
        private static readonly string[] Sufixos = { "_3D", "_2D", "_Mono", "_Line" };

        /// <summary>Every PNG under the program's Icones folder: file name → full path.</summary>
        public static Hashtable CarregaListadeIcones()
        {
            var icones = new Hashtable(StringComparer.OrdinalIgnoreCase);
            var pasta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icones");
            if (Directory.Exists(pasta))
                foreach (var arquivo in Directory.GetFiles(pasta, "*.png", SearchOption.AllDirectories))
                    icones[Path.GetFileName(arquivo)] = arquivo;
            return icones;
        }

        /// <summary>The icon's image; a resource (drawing) icon is painted in the given colour when one is given.</summary>
        public static ImageSource GetIcone(string icone, Brush cor = null)
        {
            if (string.IsNullOrEmpty(icone))
                return null;
            if (App.IconesPadrao[icone] is string caminho)
                return new BitmapImage(new Uri(caminho));
            var recurso = GetIconeResource(Path.GetFileNameWithoutExtension(icone)) ?? GetIconeResource(icone);
            if (recurso != null)
                return cor != null && recurso is DrawingImage ? ImagemHelper.AlterarCorDrawingImage(recurso, cor) : recurso;
            var bytes = new byte[icone.Length];
            if (!Convert.TryFromBase64String(icone, bytes, out int tamanho))
                return null;
            var imagem = new BitmapImage();
            imagem.BeginInit();
            imagem.CacheOption = BitmapCacheOption.OnLoad;
            imagem.StreamSource = new MemoryStream(bytes, 0, tamanho);
            imagem.EndInit();
            return imagem;
        }

        public static ImageSource GetIconeResource(string nome)
        {
            return string.IsNullOrEmpty(nome) ? null : Application.Current.TryFindResource(nome) as ImageSource;
        }

        public static EstiloIcone GetEstiloIcone(string icone)
        {
            var nome = Path.GetFileNameWithoutExtension(icone ?? "");
            for (int i = 0; i < Sufixos.Length; i++)
                if (nome.EndsWith(Sufixos[i], StringComparison.Ordinal))
                    return (EstiloIcone)i;
            return EstiloIcone.Perspectiva;
        }

        /// <summary>The same icon in another style: "Igreja_3D.png" in Outline is "Igreja_Line.png".</summary>
        public static string GetIconeDeOutroEstilo(string icone, EstiloIcone estilo)
        {
            if (string.IsNullOrEmpty(icone))
                return icone;
            var nome = Path.GetFileNameWithoutExtension(icone);
            var atual = Sufixos[(int)GetEstiloIcone(icone)];
            if (!nome.EndsWith(atual, StringComparison.Ordinal))
                return icone;
            return nome.Substring(0, nome.Length - atual.Length) + Sufixos[(int)estilo] + ".png";
        }
    }
}
