using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise 
{
    public partial class CompararConjuntos : ChromelessWindow
    {
        public List<Conjunto> conjuntos = new List<Conjunto>();
        public List<Ligacao> ligacoesResultadoBusca = new List<Ligacao>();
        public CompararConjuntos(List<Conjunto> conjuntosSelecionados)
        {
            conjuntos = conjuntosSelecionados;

            InitializeComponent();
        }
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CarregarTreeViewFontesDeDados();
        }


        private void CarregarTreeViewFontesDeDados()
        {
            DataTable dt = new DataTable();

            // The first column holds the type and each later column is named after a set. A set
            // whose Nome is already taken gets a numbered suffix.
            dt.Columns.Add("Tipo");

            foreach (var conjunto in conjuntos)
            {
                var nomeColuna = conjunto.Nome;
                for (int n = 2; nomeColuna != null && dt.Columns.Contains(nomeColuna); n++)
                {
                    nomeColuna = conjunto.Nome + " " + n;
                }
                dt.Columns.Add(nomeColuna);
            }

            dgConjuntos.DataContext = dt.DefaultView;

            // One row per position of the longer of the first two sets. Tipo comes from the first
            // set, or from the second set where the first has no entity at that position.
            int totalLinhas = Math.Max(conjuntos[0].Entidades.Count, conjuntos[1].Entidades.Count);
            for (int i = 0; i < totalLinhas; i++)
            {
                var row = dt.NewRow();
                if (i < conjuntos[0].Entidades.Count)
                {
                    var entidade = conjuntos[0].Entidades[i];
                    row["Tipo"] = entidade.Tipo;
                    row[1] = entidade.Etiqueta;
                }
                else
                {
                    row["Tipo"] = conjuntos[1].Entidades[i]?.Tipo;
                }

                dt.Rows.Add(row);
            }

            // Only the second set is filled in, matched by position. Any sets after index 1 get
            // columns but no values.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i < conjuntos[1].Entidades.Count)
                {
                    dt.Rows[i][2] = conjuntos[1].Entidades[i]?.Etiqueta;
                }
            }
        }
    }
}
