/*
 * Groups per-object move records for entities, links and corners into one batch. The lists are
 * null until a caller assigns them.
 */
using System.Collections.Generic;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public class DRMovimentarObjetos
    {
        public List<DRMovimentarEntidadeVisual> MovimentarEntidadesVisuais { get; set; }

        public List<DRMovimentarLigacaoVisual> MovimentarLigacoesVisuais { get; set; }

        public List<DRMovimentarCantoVisual> MovimentarCantosVisuais { get; set; }
    }
}
