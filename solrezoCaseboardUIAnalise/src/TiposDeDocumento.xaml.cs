/*
 * A window that lists document types, showing each as a UCTipoDeDocumento in the list box with its
 * TipoDeDocumento kept in Tag. It keeps the list instance passed in, so every add, edit and
 * removal here also changes the caller's list. Adding and editing open NovoTipoDocumento modally
 * and apply its result only when Continuar is true. Each change is applied to the list box, the
 * shared list and a WorkFlowBO call on the configured connection. Removal first asks for
 * confirmation, and Confirm only closes the window.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for TiposDeDocumento.xaml
    /// </summary>
    public partial class TiposDeDocumento : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// The same list instance the caller passed; it is not copied.
        /// </summary>
        public List<TipoDeDocumento> ListaDeTiposDeDocumento { get; set; }

        public TiposDeDocumento(List<TipoDeDocumento> listaDeTipos)
        {

            InitializeComponent();

            ListaDeTiposDeDocumento = listaDeTipos;

            // listaDeTipos must not be null, since the loop here would throw from the constructor.
            CarregarListaDeTiposCadastrados();
        }

        #region Métodos internos

        private void CarregarListaDeTiposCadastrados()
        {

            foreach (var documento in ListaDeTiposDeDocumento)
            {
                var ucDocumento = new UCTipoDeDocumento(documento.Tipo, documento.Extensao, documento.Icone);
                // The entity is kept in Tag so the double-click and remove handlers can get it
                // back from the control.
                ucDocumento.Tag = documento;
                ucDocumento.MouseDoubleClick += UcTipo_MouseDoubleClick;
                // The remove button is wired to this window's handler, which walks up from the
                // button to find its control.
                ucDocumento.btnRemover.Click += btnRemover_Click;
                lbListaDeDocumentos.Items.Add(ucDocumento);
            }

        }
        #endregion

        #region "Eventos"

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is saved here; each change was already sent to WorkFlowBO as it was
                // made.
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnAdicionarNovoTipo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var frmTipoDeDocumento = new NovoTipoDocumento() { Owner = this };
                frmTipoDeDocumento.ShowDialog();

                if (frmTipoDeDocumento.Continuar)
                {
                    var tipoInserido = frmTipoDeDocumento.TipoDeDocumento;

                    // Builds the control the same way as the initial load, so new entries can also
                    // be edited and removed.
                    var ucDocumento = new UCTipoDeDocumento(tipoInserido.Tipo, tipoInserido.Extensao, tipoInserido.Icone);
                    ucDocumento.Tag = tipoInserido;
                    ucDocumento.MouseDoubleClick += UcTipo_MouseDoubleClick;
                    ucDocumento.btnRemover.Click += btnRemover_Click;
                    lbListaDeDocumentos.Items.Add(ucDocumento);

                    // Appended to the caller's list as well as shown in the list box.
                    ListaDeTiposDeDocumento.Add(tipoInserido);

                    //Inserir a alteração no Banco
                    OutputDTO<bool> respostaInsercao = WorkFlowBO.InserirTipoDeDocumento(tipoInserido, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void UcTipo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var tipoActual = (sender as UCTipoDeDocumento).Tag as TipoDeDocumento;
                // The dialog only prefills from this entity and returns a separate object with the
                // new values.
                var frmTipoDeDocumento = new NovoTipoDocumento(tipoActual) { Owner = this };
                frmTipoDeDocumento.ShowDialog();

                if (frmTipoDeDocumento.Continuar)
                {
                    var tipoModificado = frmTipoDeDocumento.TipoDeDocumento;
                    (sender as UCTipoDeDocumento).tbTipo.Text = tipoModificado.Tipo;
                    (sender as UCTipoDeDocumento).tbExtensao.Text = tipoModificado.Extensao;
                    (sender as UCTipoDeDocumento).imgDocumento.Source = tipoModificado.Icone;
                    // The new values are copied into the existing object instead of replacing it,
                    // so the instance in Tag and in the shared list stays the same and keeps its
                    // IdBanco. That IdBanco, with the values from tipoModificado, is then passed
                    // to AlterarTipoDeDocumento.
                    tipoActual.Tipo = tipoModificado.Tipo;
                    tipoActual.Extensao = tipoModificado.Extensao;
                    tipoActual.Icone = tipoModificado.Icone;

                    //Gravar no Banco
                    OutputDTO<bool> respostaAlteracao = WorkFlowBO.AlterarTipoDeDocumento(tipoActual.IdBanco, tipoModificado, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }



        private void btnRemover_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var msg = Lang.Message("Deseja_remover_o_tipo_de_documento_da_lista_Essa_acao_sera_executada_no_banco_de_dados");
                // Only a Yes answer removes anything; any other answer leaves the list box, the
                // list and the database unchanged.
                if (MessageBoxResult.Yes == CbMessageBox.Show(msg, Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))

                {
                    // Depends on the control layout: the button's parent must be a Grid that is
                    // itself the direct child of UCTipoDeDocumento. Any other layout leads to a
                    // null reference that the catch below reports.
                    var ucActual = ((sender as Button).Parent as Grid).Parent as UCTipoDeDocumento;
                    ((ucActual.Parent as ListBox)).Items.Remove(ucActual);
                    // Removes the entity held in Tag from the shared list before the database
                    // delete is requested.
                    ListaDeTiposDeDocumento.Remove(ucActual.Tag as TipoDeDocumento);

                    //Excluir do Banco
                    OutputDTO<bool> respostaExcluir =
                        WorkFlowBO.ExcluirTipoDeDocumento(ucActual.Tag as TipoDeDocumento,
                        App.ConfiguracaoCaseboard.Conexao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion
    }
}
