/*
 * Shows the caller's entities as radio buttons so the user can pick which one is kept in a merge,
 * with a context menu to drop entities from the candidates. The list is built when the window
 * loads, with the first entity checked. Removing an entity takes it out of both the panel and the
 * shared list. The merge button reads the checked button's Tag into EntidadeVisualSelecionada and
 * closes with a true or false DialogResult.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for MesclarEntidades.xaml
    /// </summary>
    public partial class MesclarEntidades 
    {
        //INICIO - PROPRIEDADES
        public List<EntidadeVisual> EntidadesVisuaisSelecionadas;
        /// <summary>
        /// Set only by the merge button, to the entity of the checked radio button, and left null
        /// when nothing is checked.
        /// </summary>
        public EntidadeVisual EntidadeVisualSelecionada;
        //FIM - PROPRIEDADES
        
        //INICIO - CONSTRUTORES
        public MesclarEntidades(List<EntidadeVisual> entidadesVisuaisSelecionadas)
        {
            InitializeComponent();
            // The caller's list is stored by reference, so removals made from the context menu
            // also change the caller's list.
            this.EntidadesVisuaisSelecionadas = entidadesVisuaisSelecionadas;
        }
        //FIM - CONSTRUTORES


        //INICIO - MÉTODOS        
        TextBlock CriarHeaderMenuDeContexto(string texto) 
        {
            return new TextBlock(){Text = texto, Margin = new Thickness(-15, 0, 0, 0)};
        }

        void MontarListaEntidades()
        {
            // Exactly one button starts checked (index 0), so merging works without user action;
            // an empty list adds no buttons.
            for (int i = 0; i < this.EntidadesVisuaisSelecionadas.Count; i++)
            {
                RadioButton rbEntidade = new RadioButton();
                rbEntidade.Content = new UCEntidadeEtiquetaLateral(this.EntidadesVisuaisSelecionadas[i]);
                rbEntidade.IsChecked = (i == 0);
                // The entity is kept in Tag because removal and merging read it back from the
                // radio button, not from the list index.
                rbEntidade.Tag = this.EntidadesVisuaisSelecionadas[i];
                rbEntidade.ContextMenu = CriarMenuDeContexto(rbEntidade);
                spEntidades.Children.Add(rbEntidade);
            }

        }


        private ContextMenu CriarMenuDeContexto(RadioButton rbEntidade)
        {
            ContextMenu cm = ContextMenuHelper.CriarMenuDeContexto();

            // The radio button is passed along because MiRemover_Click expects the menu item's Tag
            // to be this radio button.
            ContextMenuHelper.CriarItem(Lang.Label("Remover"), cm, "Entidade_Excluir_Selecionados",
                MiRemover_Click, rbEntidade);

            return cm;
        }

        private void MiRemover_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton rb = (sender as MenuItem).Tag as RadioButton;
                if (rb == null)
                    return;

                this.EntidadesVisuaisSelecionadas.Remove(rb.Tag as EntidadeVisual);
                spEntidades.Children.Remove(rb);

                // Removing the checked button would leave none checked, so the first remaining one
                // is checked; if none remain, merging will return false.
                if (rb.IsChecked == true)
                {
                    RadioButton firstRadio = spEntidades.Children.OfType<RadioButton>().FirstOrDefault();
                    if(firstRadio != null)
                        firstRadio.IsChecked = true;
                }




            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }
        //FIM - MÉTODOS

        //INICIO - EVENTOS
        private void btnMesclar_Click(object sender, RoutedEventArgs e)
        {
            // The checked radio button decides the kept entity; none is checked only after every
            // entity has been removed.
            RadioButton rb = spEntidades.Children.OfType<RadioButton>().FirstOrDefault(rb => rb.IsChecked == true);
            
            if (rb != null)
            {
                this.EntidadeVisualSelecionada = rb.Tag as EntidadeVisual;
                DialogResult = true;
            }
            else
                DialogResult = false;

            Close();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The radio buttons are built on Loaded, after the panel exists, not in the
            // constructor.
            MontarListaEntidades();
        }
        //FIM - EVENTOS
    }
}
