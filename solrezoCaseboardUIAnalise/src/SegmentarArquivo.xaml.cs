/*
 * Presents a modal dialog for choosing file segmentation. The constructor hands the given
 * segmentations to the ucGruposUsuarios control and, when a file is supplied, shows that file's
 * details. On Loaded, the stored Ferramenta is passed to the same control to fill it. The caller
 * reads the configured list through GetSegmentacaoConfigurada after the dialog closes, and only
 * confirming sets DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class SegmentarArquivo : ChromelessWindow
    {
        #region Propriedades
       
        /// <summary>
        /// Kept from the constructor because it is only used later, in the Loaded handler.
        /// </summary>
        Ferramenta Ferramenta { get; set; }    

        #endregion
        #region Construtor
        public SegmentarArquivo(List<SegmentacaoArquivo> segmentacoesArquivo, Ferramenta ferramenta, ArquivoCaseboard arquivoCaseboard = null)
        {
            InitializeComponent();
            Ferramenta = ferramenta;
            ucGruposUsuarios.CarregarSegmentacao(segmentacoesArquivo);
            // The details panel is made visible only when a file is passed; with null it keeps the
            // visibility the markup gives it.
            if (arquivoCaseboard != null)
            {
                ucDetalhesArquivo.CarregarDetalhesDoArquivo(arquivoCaseboard);
                ucDetalhesArquivo.Visibility = System.Windows.Visibility.Visible;
            }
        }
        #endregion

        #region Métodos públicos
        /// <summary>
        /// Retorna a lista de grupos e usuários que receberão permissão de leitura e escrita 
        /// </summary>
        internal List<SegmentacaoArquivo> GetSegmentacaoConfigurada()
        {
            return ucGruposUsuarios.GetSegmentacao();
        }
        #endregion

        #region Eventos
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Segmentar_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult to true lets a ShowDialog caller tell confirm from cancel.
                // If the window was not opened with ShowDialog, WPF throws here and the catch
                // shows the error.
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Segmentar_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ucGruposUsuarios.PreencherSegmentacoesDoArquivo(Ferramenta, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Segmentar_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
