/*
 * Lets the user pick an entity from the application model and then one of its attributes, and
 * returns both through public properties. Loading fills the entity combo box sorted by display
 * name. Each entity selection refills the attribute combo box with that entity's attributes.
 * Confirm checks both choices, stores them and closes with DialogResult true, while Cancel closes
 * with false. Every handler shows any exception in a message box instead of letting it escape.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EnviarParaPesquisa : ChromelessWindow
    {
        /// <summary>
        /// Set only by a successful Confirm, like AtributoModelo; callers should read both after
        /// ShowDialog returns true.
        /// </summary>
        public EntidadeModelo EntidadeModelo { get; set; }
        public AtributoModelo AtributoModelo { get; set; }
        public EnviarParaPesquisa()
        {
            InitializeComponent();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                cbSelecionarEntidade.ItemsSource = App.Modelo.Entidades.OrderBy(x => x.NomeExibicao);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult requires the window to have been opened with ShowDialog;
                // otherwise WPF throws, and the catch below reports it.
                DialogResult = false;
                Close();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The entity is checked before the attribute, so the attribute message appears
                // only once an entity is chosen; either failure keeps the dialog open.
                if (cbSelecionarEntidade.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("A_Entidade_nao_pode_estar_vazia"), Lang.Label("Pesquisa_Visual"));
                    return;
                }

                if (cbSelecionarAtributo.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("O_Atributo_nao_pode_estar_vazio"), Lang.Label("Pesquisa_Visual"));
                    return;
                }

                EntidadeModelo = (EntidadeModelo)cbSelecionarEntidade.SelectedItem;
                AtributoModelo = (AtributoModelo)cbSelecionarAtributo.SelectedItem;

                DialogResult = true;
                Close();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void cbSelecionarEntidade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // With no entity selected the attribute list is emptied, so attributes of a
                // previously chosen entity cannot be confirmed.
                if (cbSelecionarEntidade.SelectedItem == null)
                {
                    cbSelecionarAtributo.ItemsSource = null;
                    return;
                }

                EntidadeModelo entidadeModelo = (EntidadeModelo)cbSelecionarEntidade.SelectedItem;
                cbSelecionarAtributo.ItemsSource = entidadeModelo.Atributos.OrderBy(x => x.NomeExibicao);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
