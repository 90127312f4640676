/*
 * Shows active cases in the dtCasos grid and keeps the selection to one case: checking a row's box
 * clears Selecionado on every case with a different IdBanco. GetCasosSelecionados then reads the
 * cases still marked back from the collection given to CarregarListaDeCasosAtivos.
 */
using _solrezo.Caseboard.Entities;
using DlibDotNet;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCSelecionarOperacaoTelefonica.xam
    /// </summary>
	
    public partial class UCSelecionarOperacaoTelefonica : UserControl
    {

        public UCSelecionarOperacaoTelefonica()
        {
            InitializeComponent();
        }

        public void CarregarListaDeCasosAtivos(ObservableCollection<CasoGestor> casosGestor)
        {
            dtCasos.ItemsSource = casosGestor;
        }
        internal List<CasoGestor> GetCasosSelecionados()
        {
            // Builds a new list, so later changes to the grid's collection do not alter the
            // result; the cast needs ItemsSource to be the ObservableCollection set by
            // CarregarListaDeCasosAtivos.
            return new List<CasoGestor>((from x in dtCasos.ItemsSource as ObservableCollection<CasoGestor> where x.Selecionado == true select x));
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
           
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var caso = ((sender as CheckBox).DataContext as CasoGestor);

                foreach (var caseGestor in (dtCasos.ItemsSource as ObservableCollection<CasoGestor>))
                {
                    // Compared by IdBanco rather than by reference, so cases sharing the checked
                    // case's IdBanco keep their current state.
                    if (caseGestor.IdBanco != caso.IdBanco)
                    {
                        caseGestor.Selecionado = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
