/*
 * Code-behind for the task dashboard user control. It builds its XAML-defined content and lets the
 * owning code pass a task list to the embedded ucPesquisarTarefas search control.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Tools.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCDashboardTarefas.xaml
    /// </summary>
    public partial class UCDashboardTarefas : UserControl
    {
        public UCDashboardTarefas()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call this only after construction, because ucPesquisarTarefas exists once
        /// InitializeComponent has run. The list is forwarded unchanged.
        /// </summary>
        internal void InicializarControleDePesquisas(List<TarefaCaso> listaTarefas)
        {
            ucPesquisarTarefas.InicializarControle(listaTarefas);
        }
    }
}
