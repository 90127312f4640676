/*
 * Pairs a captured face with its time label as a selectable item; a non-selectable item gets
 * Habilitado false and starts already selected.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise {
    public class FotoFaceVideo : ObjetoSelecao {
        public FotoFaceVideo(FotoFace fotoFace, string tempo, bool selecionavel = true) {
            FotoFace = fotoFace;
            Tempo = tempo;
            Habilitado = selecionavel;

            if (!selecionavel)
                Selecionado = true;
        }
        public FotoFace FotoFace { get; set; }
        public string Tempo { get; set; }
    }
}
