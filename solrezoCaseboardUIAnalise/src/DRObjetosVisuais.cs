/*
 * Groups lists of visual entities, links and corners with a single Point offset for the whole set.
 * The lists are null until assigned.
 */
using System.Collections.Generic;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public class DRObjetosVisuais
    {
        public List<EntidadeVisual> EntidadesVisuais { get; set; }

        public List<LigacaoVisual> LigacoesVisuais { get; set; }

        public List<CantoVisual> CantosVisuais { get; set; }

        public Point DeltaMovimentacao { get; set; }
    }
}
