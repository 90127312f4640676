/*
 * Lists the given entities in a deletion notice window that closes when the button is clicked. The
 * sequence is copied once into an ObservableCollection that is bound to lbItens.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;
using System.Collections.ObjectModel;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// Interaction logic for CbAvisoExclusao.xaml
    /// </summary>
    public partial class CbAvisoExclusao : ChromelessWindow
    {
        private ObservableCollection<Entidade> Entidades { get; set; }

        public CbAvisoExclusao(IEnumerable<Entidade> listaEntidades)
        {
            this.InitializeComponent();
            // Copies the sequence, so later changes to the caller's sequence don't reach the list;
            // a null argument throws here.
            Entidades = new ObservableCollection<Entidade>(listaEntidades);            
            this.lbItens.ItemsSource = Entidades;
        }

        private void Button_click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
