/*
 * A dialog for choosing which of the available evidence files are linked to one selected file. The
 * constructor copies the selected file's ArquivosLigados into a working list. It wraps every
 * available file except the selected one in a LigacoesArquivoEvidencia row, which starts selected
 * when the file is already linked, and binds the rows to the list box. Checkbox events add files
 * to or remove files from the working list. Only Confirm writes that list back to the selected
 * file, so Cancel leaves its original list as it was.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ArquivosDisponiveisLigacao.xaml
    /// </summary>
    public partial class ArquivosDisponiveisLigacao : ChromelessWindow
    {
        #region Instancias
        ArquivoEvidencia ArquivoSelecionado;
        public List<ArquivoEvidencia> ArquivosLigados = new List<ArquivoEvidencia>();
        private List<LigacoesArquivoEvidencia> LigacoesArquivoEvidencia = new List<LigacoesArquivoEvidencia>();
        #endregion Instancias
        #region Construtor
        public ArquivosDisponiveisLigacao(List<ArquivoEvidencia> arquivosDisponiveisParaLigacao, ArquivoEvidencia arquivoSelecionado)
        {
            InitializeComponent();
            ArquivoSelecionado = arquivoSelecionado;
            // A copy, so changes made before confirming do not touch the file's own list. A null
            // list is treated as empty.
            ArquivosLigados = new List<ArquivoEvidencia>(ArquivoSelecionado.ArquivosLigados ?? new List<ArquivoEvidencia>());

            foreach (var arquivo in arquivosDisponiveisParaLigacao)
            {
                var ligacoesArquivoEvidencia = new LigacoesArquivoEvidencia(arquivo, ArquivosLigados);
                // A row is built for every file, but the one equal (==) to the selected file is
                // discarded, so a file is never offered as a link to itself.
                if(ArquivoSelecionado != arquivo)
                {
                    LigacoesArquivoEvidencia.Add(ligacoesArquivoEvidencia);
                }
            }

            lbArquivosDisponivelParaLigacoes.ItemsSource = LigacoesArquivoEvidencia;
        }
        #endregion Construtor

        /// <summary>
        /// Branching on IsChecked lets this single handler serve both checking and unchecking.
        /// Remove drops only the first matching entry.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var cb = (System.Windows.Controls.CheckBox)sender;
                var ligacoesArquivoEvidencia = (LigacoesArquivoEvidencia)cb.DataContext;
                var arquivoEvidencia = ligacoesArquivoEvidencia.ArquivoEvidencia;

                if (cb.IsChecked == true)
                {
                    ArquivosLigados.Add(arquivoEvidencia);
                }
                else
                {
                    ArquivosLigados.Remove(arquivoEvidencia);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hands over the working list itself rather than a copy.
                ArquivoSelecionado.ArquivosLigados = ArquivosLigados;
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }
    }

    /// <summary>
    /// A list box row that pairs one evidence file with the inherited Selecionado flag.
    /// </summary>
    public class LigacoesArquivoEvidencia : ObjetoSelecao
    {
        public ArquivoEvidencia ArquivoEvidencia { get; set; } = new ArquivoEvidencia();

        public LigacoesArquivoEvidencia(ArquivoEvidencia arquivo, List<ArquivoEvidencia> arquivosLigados)
        {
            ArquivoEvidencia = arquivo;

            // Any == match sets Selecionado to true. Nothing here sets it to false, so an unlinked
            // file keeps the default that ObjetoSelecao gives it.
            foreach (var il in arquivosLigados)
            {
                if(il == ArquivoEvidencia)
                {
                    Selecionado = true;
                }
            }
        }
    }
}
