/*
 * A dialog that shows the users of a case task as checkboxes. Their initial ticks come from
 * WorkFlowBO and their names from the license registry. Confirm stores the ticked ids in
 * UsuariosTarefa and sets Continuar; cancel only closes. Callers therefore read Continuar after
 * the window closes and before using UsuariosTarefa.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for TrocarUsuario.xaml
    /// </summary>
    public partial class TrocarUsuario : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Stays false after cancel, after closing the window any other way, or if confirming
        /// throws.
        /// </summary>
        public bool Continuar = false;
        public Dictionary<int, bool> UsuariosTarefa { get; set; } = new Dictionary<int, bool>();
        public TrocarUsuario(Entities.TarefaCaso tarefaCaso)
        {
            InitializeComponent();
            CarregarUsuariosDaTarefa(tarefaCaso);
        }

        private void CarregarUsuariosDaTarefa(Entities.TarefaCaso tarefaCaso)
        {
            RegistroServidorLicencaHelper registro = new RegistroServidorLicencaHelper();
            // Each key is a user id, stored in the checkbox Tag for the confirm step, and each
            // value is its initial checked state.
            foreach (KeyValuePair<int, bool> user in BLL.WorkFlowBO.GetUsuariosDaTarefa(tarefaCaso.IdTarefa, tarefaCaso.IdCaso, tarefaCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao))
            {
                string nomeUsuario = registro.GetUsuario(user.Key).NomeCompleto;
                CheckBox check = new CheckBox
                {
                    Content = nomeUsuario,
                    Tag = user.Key,
                    IsChecked = user.Value,
                    Margin = new Thickness(5, 5, 0, 5),
                    Style = grdMaster.FindResource("MDCheckBox") as Style
                };
                stkUsuarios.Children.Add(check);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only ticked boxes are kept, so every value is true and unticked users are absent
                // rather than false. A repeated Tag would make ToDictionary throw.
                IDictionary<int, bool> usuariosIncluir = stkUsuarios.Children.OfType<CheckBox>().Where(x => x.IsChecked == true).ToDictionary(i => (int)i.Tag, b => b.IsChecked.Value);
                // The cast succeeds because ToDictionary returns a Dictionary.
                UsuariosTarefa = (Dictionary<int, bool>)usuariosIncluir;
                Continuar = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
