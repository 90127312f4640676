/*
 * A grid control lists enrichment log rows newest first and shows how many there are; both the
 * rows and the count are bindable dependency properties. SetColecaoNoControle replaces the whole
 * collection in one step. A button in each row opens a window that shows that row's response. Any
 * error raised while opening the window is shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Grid;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCDataGridEnriquecimento.xaml
    /// </summary>
    public partial class UCDataGridEnriquecimento : UserControl
    {
        public UCDataGridEnriquecimento()
        {
            InitializeComponent();
        }

        private static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source",
                                                                                             typeof(ObservableCollection<LogEnriquecimento>),
                                                                                             typeof(UCDataGridEnriquecimento));

        public ObservableCollection<LogEnriquecimento> Source
        {
            get { return (ObservableCollection<LogEnriquecimento>)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        private static readonly DependencyProperty ContagemProperty = DependencyProperty.Register("Contagem",
                                                                                             typeof(int),
                                                                                             typeof(UCDataGridEnriquecimento));

        public int Contagem
        {
            get { return (int)GetValue(ContagemProperty); }
            set { SetValue(ContagemProperty, value); }
        }

        public void SetColecaoNoControle(IEnumerable<LogEnriquecimento> listaSource)
        {
            // Each call builds a new collection, so bindings receive a fresh Source; rows dated on
            // the 3rd, 1st and 2nd appear as 3rd, 2nd, 1st.
            Source = new ObservableCollection<LogEnriquecimento>(listaSource.OrderByDescending(x => x.DataHora));
            this.Contagem = this.Source.Count;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The row's data context is expected to be the log entry; a button whose context
                // is something else returns without opening anything.
                var registro = (sender as Button).DataContext as LogEnriquecimento;
                if (registro == null)
                    return;

                // Show opens the window without blocking, so several response windows can be open
                // at the same time.
                var window = new VisualizarResposta(registro);
                window.Show();
            }   

            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
