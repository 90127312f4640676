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

            // The first column holds the type and each later column is named after a set. Two sets
            // with the same Nome would collide on the column name.
            dt.Columns.Add("Tipo");

            foreach (var conjunto in conjuntos)
            {
                dt.Columns.Add(conjunto.Nome);
            }

            dgConjuntos.DataContext = dt.DefaultView;

            // Rows come only from the first set, and Tipo is taken from it alone. With 3 and 5
            // entities there are 3 rows, and the second set's last 2 never show.
            foreach (var entidade in conjuntos[0].Entidades)
            {
                var row = dt.NewRow();
                row["Tipo"] = entidade.Tipo;
                row[conjuntos[0].Nome] = entidade.Etiqueta;

                dt.Rows.Add(row);
            }

            // Only the second set is filled in, matched by position. Any sets after index 1 get
            // columns but no values.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i < conjuntos[1].Entidades.Count)
                {
                    dt.Rows[i][conjuntos[1].Nome] = conjuntos[1].Entidades[i]?.Etiqueta;
                }
            }
        }
    }
}
