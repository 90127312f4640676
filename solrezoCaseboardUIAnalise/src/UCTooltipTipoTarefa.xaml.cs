/*
 * Shows a tooltip with a single diagram node drawn for a task type, plus title and content values
 * exposed as bindable dependency properties. When the control loads, it themes the diagram, fits
 * the page to the node and copies TipoBind onto the node.
 */
using Syncfusion.UI.Xaml.Diagram.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCTooltipTipoTarefa : UserControl
    {
        /// <summary>
        /// Each property is registered under its wrapper's name, so XAML bindings resolve through
        /// TituloBind, TipoBind and ConteudoBind rather than through the field names.
        /// </summary>
        public static readonly DependencyProperty Titulo = DependencyProperty.Register("TituloBind", typeof(string), typeof(UCTooltipTipoTarefa));
        public string TituloBind
        {
            get { return (string)GetValue(Titulo); }
            set { SetValue(Titulo, value); }
        }
        public static readonly DependencyProperty TipoTarefa = DependencyProperty.Register("TipoBind", typeof(TaskType), typeof(UCTooltipTipoTarefa));
        public TaskType TipoBind
        {
            get { return (TaskType)GetValue(TipoTarefa); }
            set { SetValue(TipoTarefa, value); }
        }
        public static readonly DependencyProperty Conteudo = DependencyProperty.Register("ConteudoBind", typeof(string), typeof(UCTooltipTipoTarefa));
        public string ConteudoBind
        {
            get { return (string)GetValue(Conteudo); }
            set { SetValue(Conteudo, value); }
        }
        public UCTooltipTipoTarefa()
        {
            InitializeComponent();
        }

        /// <summary>
        /// TipoBind is read only here and no change callback is registered, so a later change to it
        /// does not reach the node.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Syncfusion.SfSkinManager.SfSkinManager.SetTheme(diagram, new Syncfusion.SfSkinManager.Theme("MaterialLight"));
                diagram.PageSettings.PageHeight = nodeTarefa.UnitHeight;
                diagram.PageSettings.PageWidth = nodeTarefa.UnitWidth;
                nodeTarefa.TaskType = TipoBind;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
