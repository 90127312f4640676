/*
 * Carries the context each tree double-click handler needs: the tab control that receives result
 * tabs, the placeholder grid, the device name and ID, the evidence label, paths and the file list.
 * ValidarExibicaoDeControle shows the placeholder grid when no tabs are open and the tab control
 * otherwise, so it should run after tabs are added or removed.
 */
using _solrezo.Languages;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public class EventoRequesicao
    {
        
        public Grid GridSelecionar { get; set; }
        public TabControlExt TabControl { get; set; }
        public string PathBase { get; set; }
        public string PathRelatorio { get; set; }
        public string Dispositivo { get; set; }
        public string Evidencia { get; set; }
        public ObservableCollection<FileInfo> ListaArquivos { get; set; }

        /// <summary>
        /// Only code in the same assembly can set the device ID.
        /// </summary>
        public string DispositivoID { get; internal set; }

        public bool UsarRelatorio { get; set; }

        public void ValidarExibicaoDeControle()
        {
            try
            {
                if (TabControl.Items.Count.Equals(0))
                {
                    GridSelecionar.Visibility = Visibility.Visible;
                    TabControl.Visibility = Visibility.Hidden;
                }
                else
                {
                    GridSelecionar.Visibility = Visibility.Hidden;
                    TabControl.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {

                // Any exception, for example from an unset GridSelecionar or TabControl, is shown
                // in a message box instead of propagating to the handler.
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
           

        }

        
    }
}
