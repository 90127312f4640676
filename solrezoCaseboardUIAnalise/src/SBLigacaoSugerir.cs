/*
 * Holds the data used to suggest links between entities: a method name paired with a
 * PredicaoDeLigacao, an entity together with the entities linked to it, and a candidate pair of
 * neighbourhoods with a proposed LigacaoVisual. Each candidate also stores a raw and a normalised
 * value for each of eleven metrics. Only the normalised values are combined into one rounded
 * total.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using System.Windows.Documents;
using DocumentFormat.OpenXml.Office2019.Word.Cid;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public class MetodoPredicaoLigacao
    {
        public PredicaoDeLigacao PredicaoDeLigacao { get; set; }
        public String NomeMetodo { get; set; }
    }

    public class Vizinhanca
    {
        public EntidadeVisual EntidadeVisual { get; set; }
        /// <summary>
        /// Starts as an empty list, so NumeroVizinhos is 0 rather than failing on a freshly created
        /// Vizinhanca.
        /// </summary>
        public List<EntidadeVisual> EntidadesLigadas { get; set; } = new List<EntidadeVisual>();
        public int NumeroVizinhos => EntidadesLigadas.Count;
    }

    public class Predicao
    {
        public Vizinhanca VizinhancaEntidadeA { get; set; }
        public Vizinhanca VizinhancaEntidadeB { get; set; }
        public LigacaoVisual LigacaoVisualPredita { get; set; }

        /// <summary>
        /// Reads through the neighbourhood to the entity, so VizinhancaEntidadeA and its
        /// EntidadeVisual must be set before this label is read; the same holds for B below.
        /// </summary>
        public string EtiquetaEntidadeA => this.VizinhancaEntidadeA.EntidadeVisual.Entidade.GetEtiqueta(true);
        public string EtiquetaEntidadeB => this.VizinhancaEntidadeB.EntidadeVisual.Entidade.GetEtiqueta(true);

        /// <summary>
        /// Each metric comes as a pair: the _Calculado value is stored as computed, and the
        /// _Normalizado value is the one that counts toward SomaDasMetricas.
        /// </summary>
        public double CN_Calculado { get; set; }
        public double CN_Normalizado { get; set; }

        public double JC_Calculado { get; set; }
        public double JC_Normalizado { get; set; }

        public double SI_Calculado { get; set; }
        public double SI_Normalizado { get; set; }

        public double SC_Calculado { get; set; }
        public double SC_Normalizado { get; set; }

        public double HP_Calculado { get; set; }
        public double HP_Normalizado { get; set; }

        public double HD_Calculado { get; set; }
        public double HD_Normalizado { get; set; }

        public double LHN_Calculado { get; set; }
        public double LHN_Normalizado { get; set; }

        public double PD_Calculado { get; set; }
        public double PD_Normalizado { get; set; }

        public double AA_Calculado { get; set; }
        public double AA_Normalizado { get; set; }

        public double PA_Calculado { get; set; }
        public double PA_Normalizado { get; set; }

        public double RA_Calculado { get; set; }
        public double RA_Normalizado { get; set; }

        public double SomaDasMetricas
        {
            get
            {
                // Adds all eleven normalised values and rounds to 3 decimals; for example 0.3333
                // and 0.5 with all others 0 gives 0.833.
                return Math.Round(this.CN_Normalizado + this.JC_Normalizado + this.SI_Normalizado + this.SC_Normalizado + this.HP_Normalizado + this.HD_Normalizado
                + this.LHN_Normalizado + this.PD_Normalizado + this.AA_Normalizado + this.PA_Normalizado + this.RA_Normalizado, 3);
            }
        }
    }
}
