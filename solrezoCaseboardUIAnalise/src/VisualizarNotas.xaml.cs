/*
 * Lists the annotations of files in the explorer's environment and lets the user act on them. The
 * constructor takes the files whose Anotacoes is not null and binds their annotations, in the same
 * order, to the list box once. Double-clicking a card stores the annotation's file in
 * ArquivoSelecionado and closes with DialogResult true. Right-clicking stores that file and asks
 * the explorer to build its context menu for it.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for VisualizarNotas.xaml
    /// </summary>
    public partial class VisualizarNotas : ChromelessWindow
    {
        public ArquivoEvidencia ArquivoSelecionado { get; set; }
        private ExploradorDeArquivos ExploradorDeArquivos { get; set; }
        private List<ArquivoEvidencia> Arquivos { get; set; }
        private List<Anotacoes> Anotacoes { get; set; }
        
        public VisualizarNotas(ExploradorDeArquivos exploradorDeArquivos)
        {
            InitializeComponent();

            ExploradorDeArquivos = exploradorDeArquivos;
            // The list is a snapshot taken here; annotations added afterwards do not appear until
            // a new window is opened.
            Arquivos = ExploradorDeArquivos.ArquivosDoAmbiente.Where(x => x.Anotacoes != null).ToList();
            Anotacoes = Arquivos.Select(x => x.Anotacoes).ToList();
            lbAnotacoes.ItemsSource = Anotacoes;
        }

        public void VisualizarAnotaco()
        {
            // Reads the list box selection; with nothing selected the cast yields null, the next
            // line throws, and the double-click handler reports it.
            Anotacoes anotacoes = (Anotacoes) lbAnotacoes.SelectedItem;
            ArquivoSelecionado = anotacoes.ArquivoDaAnotacao;
            DialogResult = true;
            Close();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void Card_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Anotacoes anotacoes = (Anotacoes) lbAnotacoes.SelectedItem;
                ArquivoSelecionado = anotacoes.ArquivoDaAnotacao;
                ExploradorDeArquivos.MontarMenuDeContexto(ArquivoSelecionado, this);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void Card_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {

                VisualizarAnotaco();

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
