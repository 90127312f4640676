/*
 * Lets the user choose which tasks and members are selected, and whether each task is automatic,
 * in a grid bound to ListaTarefas. CarregarListaDeSelecaoDeUsuarios takes the caller's list,
 * presets defaults and binds the grid. Grid clicks toggle flags on the clicked row and then sync
 * the header checkbox, while the header checkbox sets every task's Selecionado at once. The
 * atualizandoCabecalho flag keeps these two paths from triggering each other, and
 * GravarTarefasPorUsuario persists the list through GestorHelper.
 */
using Syncfusion.UI.Xaml.Diagram;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCSelecionarUsuarios : UserControl
    {
        /// <summary>
        /// Once loaded, this holds the caller's list by reference, so flag changes made here and
        /// tasks appended on save are visible to whoever passed it in.
        /// </summary>
        public List<Entities.TarefaUsuarios> ListaTarefas { get; set; } = new List<Entities.TarefaUsuarios>();

        /// <summary>
        /// True only while the grid handler writes the header checkbox, so CheckBox_Checked skips
        /// re-applying that value to every task.
        /// </summary>
        private bool atualizandoCabecalho;

        public UCSelecionarUsuarios()
        {
            InitializeComponent();
        }

        internal void CarregarListaDeSelecaoDeUsuarios(List<Entities.TarefaUsuarios> listaTarefasPorUsuario)
        {
            this.ListaTarefas = listaTarefasPorUsuario;

            this.ListaTarefas.ForEach(x => { x.Automatico = true; });

            //seleciona o primeiro integrante de cada tarefa
            this.ListaTarefas.ForEach(x =>
            {
                // Only the first member of each task is preselected; tasks with no members are
                // left as they are, and the task's own Selecionado is not touched.
                var primeiro = x.Integrantes.FirstOrDefault();
                if (primeiro != null)
                {
                    primeiro.Selecionado = true;
                }
            });
            // Clearing ItemsSource before reassigning makes the grid rebind even when the same
            // list instance is loaded again.
            tgEquipes.ItemsSource = null;
            tgEquipes.ItemsSource = this.ListaTarefas;
        }

        internal void GravarTarefasPorUsuario(int idCaso, Entities.EntidadeModelo entidadeModelo, List<Entities.TarefaUsuarios> _listaTarefasPorUsuario)
        {
            // The given tasks are appended to ListaTarefas and stay there, and the combined list
            // is what gets written for idCaso.
            this.ListaTarefas.AddRange(_listaTarefasPorUsuario);
            GestorHelper.GravarTarefasPorUsuario(this.ListaTarefas, idCaso, entidadeModelo);
        }

        private void ckSelecionar_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void tgEquipes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Acts on the grid's selected row and current column; with either missing, a click
                // does nothing.
                if (tgEquipes.SelectedItem is null || tgEquipes.CurrentColumn is null)
                {
                    return;
                }
                var linha = tgEquipes.SelectedItem as Entities.TarefaUsuarios;

                var nomeColuna = tgEquipes.CurrentColumn.HeaderText;

                // Columns are matched by header text, so only Selecionado and Automatico react and
                // clicks elsewhere fall through.
                if (nomeColuna == "Selecionado")
                {
                    // For example, clicking Selecionado on an unselected row with three members
                    // selects the row and then all three members.
                    linha.Selecionado = !linha.Selecionado;

                    if (linha.Integrantes.Count != 0)
                    {
                        if (!linha.Selecionado)
                        {
                            linha.Integrantes.ForEach(x => { x.Selecionado = false; });
                        }
                        else
                        {
                            linha.Integrantes.ForEach(x => { x.Selecionado = true; });
                        }
                    }
                    else if (linha.Integrantes.Count == 0)
                    {
                        // When the row has no members of its own, its state is recomputed from the
                        // matching task: selected only if none of its members is unselected. If that
                        // task has no members either, the toggled value stands.
                        var tarefa = this.ListaTarefas.Where(x => x.TarefaID == linha.TarefaID).FirstOrDefault();

                        if (tarefa != null && tarefa.Integrantes.Any(x => !x.Selecionado))
                        {
                            tarefa.Selecionado = false;
                        }
                        else if (tarefa != null && tarefa.Integrantes.Count > 0)
                        {
                            tarefa.Selecionado = true;
                        }
                    }

                    // The header checkbox mirrors the whole list: one unselected task out of three
                    // leaves it unchecked, and an empty list checks it.
                    var ckSelecionar = UTILS.ObjetoVisualHelper.FindChild(this, "ckSelecionarTodosUsuarios", typeof(CheckBox)) as CheckBox;
                    // The finally resets the guard even if a write throws, so later header clicks
                    // are not ignored.
                    atualizandoCabecalho = true;
                    try
                    {
                        if (this.ListaTarefas.Any(x => !x.Selecionado))
                        {
                            ckSelecionar.IsChecked = false;
                        }
                        else
                        {
                            ckSelecionar.IsChecked = true;
                        }
                    }
                    finally
                    {
                        atualizandoCabecalho = false;
                    }
                }
                else if (nomeColuna == "Automatico")
                {
                    linha.Automatico = !linha.Automatico;
                }
            }
            catch (Exception erro)
            {
                // Any exception here, including a selected row that is not a TarefaUsuarios, ends
                // as an error box rather than propagating.
                CbMessageBox.Show(erro.Message, Languages.Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }



        private void ckAutomatico_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Handles both Checked and Unchecked of the header checkbox. Setting IsChecked from the
        /// grid handler fires this too, but is then ignored.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (atualizandoCabecalho)
                {
                    return;
                }
                if ((sender as CheckBox).IsChecked == true)
                {
                    // Only the tasks' own Selecionado changes; their members keep their current
                    // selection.
                    this.ListaTarefas.ForEach(x => { x.Selecionado = true; });
                }
                else
                {
                    this.ListaTarefas.ForEach(x => { x.Selecionado = false; });
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Languages.Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
