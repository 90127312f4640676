/*
 * Lets the user pick an entity model from the telephone-operations defaults, then builds input
 * fields for its attributes and creates an Entidade from the values entered. On Loaded the
 * combobox is filled, and a selection builds the fields. The owner passes in the known
 * discriminator hashes before calling CriarEntidade, which rejects duplicates against them.
 * LimparCampos brings back the drop area.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCAlvosFilhos : UserControl
    {
        /// <summary>
        /// Starts empty, so no entity is rejected as a duplicate until SetListaDiscriminadores
        /// supplies a list.
        /// </summary>
        private List<string> ListaDiscriminadores { get; set; } = new List<string>();

        public UCAlvosFilhos()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GetEntidadesPadraoOperacoesTelefonicas();
        }

        private void GetEntidadesPadraoOperacoesTelefonicas()
        {
            // Only the provider named exactly "Operações Telefônicas" is used. Without it the
            // combobox stays empty.
            var provedorAlvos = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Operações Telefônicas");
            if (provedorAlvos == null)
            {
                return;
            }

            // vamos carregar a lista de entidades de operações telefônicas no combobox
            foreach (EntidadePadrao ePadraoOperacoesTelefonicas in provedorAlvos.Entidades)
            {
                // These two interface names are never offered as choices.
                if (ePadraoOperacoesTelefonicas.NomeNaInterface == "Caso Telefônico"
                    || ePadraoOperacoesTelefonicas.NomeNaInterface == "Endereço")
                {
                    continue;
                }
                var entidadeModelo = _solrezo.Caseboard.Entities.ModeloHelper.GetEntidade(App.Modelo, ePadraoOperacoesTelefonicas.NomeNoCaseboard);
                // Skips models that do not resolve and models whose Nome is already listed. Two
                // defaults that map to the same model give a single item.
                if (entidadeModelo == null || cbbEntidadePadrao.Items.OfType<EntidadeModelo>().Any(ent => ent.Nome == entidadeModelo.Nome))
                {
                    continue;
                }
                cbbEntidadePadrao.Items.Add(entidadeModelo);
            }

        }

        private void cbbEntidadePadrao_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                EntidadeModelo entidadeModelo = cbbEntidadePadrao.SelectedItem as EntidadeModelo;
                if (entidadeModelo == null)
                {
                    return;
                }

                imgEntidadeIcone.Visibility = Visibility.Collapsed;
                // Uses the first icon. A model with no icons makes First throw, and the catch
                // below shows that error.
                imgImagemExibicao.Source = IconeHelper.GetIcone(entidadeModelo.Icones.First());
                grdDrop.Visibility = Visibility.Collapsed;
                PreencherTelaEntidadePrincipal(entidadeModelo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the fields from scratch: the model's own attributes first, then the default
        /// entity attributes, each with the same margin.
        /// </summary>
        private void PreencherTelaEntidadePrincipal(EntidadeModelo entidadeModelo)
        {
            imgImagemExibicao.Tag = null;
            stkAtributos.Children.Clear();
            stkAtributos.Visibility = Visibility.Visible;
            foreach (AtributoModelo atributo in entidadeModelo.Atributos)
            {
                stkAtributos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributo, TipoObjeto.Entidade) as UIElement);
            }
            foreach (AtributoModelo atributoDefault in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                stkAtributos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoDefault, TipoObjeto.Entidade) as UIElement);
            }
            foreach (var item in stkAtributos.Children)
            {
                (item as FrameworkElement).Margin = new Thickness(20, 5, 40, 10);
            }
            stkAtributos.UpdateLayout();
            // Focuses the first field. With no fields, First throws, and the selection handler
            // catches it.
            stkAtributos.Children.OfType<UIElement>().First().Focus();
        }

        internal Entidade CriarEntidade(EntidadeModelo entidadeModelo)
        {
            // A null logged-in user gives a null user id.
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones[0]);
            // Returns null when the field values cannot be put into the entity.
            if (!AtributoUIHelper.InserirAtributosNoObjeto(entidade, stkAtributos, true))
            {
                return null;
            }
            // Compares the new entity's discriminator hash with the hashes of entities that were
            // already added.
            if (ListaDiscriminadores.Any(x => x == entidade.HashDiscriminadores))
            {
                CbMessageBox.Show(_solrezo.Languages.Lang.Message("Entidade_ja_foi_adicionada_na_lista_de_alvos_envolvidos"));
                return null;
            }

            return entidade;
        }

        /// <summary>
        /// Keeps the caller's list itself, not a copy, so later changes the caller makes to it also
        /// affect CriarEntidade.
        /// </summary>
        internal void SetListaDiscriminadores(List<string> listaDiscriminadores)
        {
            ListaDiscriminadores = listaDiscriminadores;
        }

        /// <summary>
        /// Clears and hides the fields and shows the drop area again. The combobox selection is not
        /// reset.
        /// </summary>
        internal void LimparCampos()
        {
            stkAtributos.Children.Clear();
            stkAtributos.Visibility = Visibility.Collapsed;
            grdDrop.Visibility = Visibility.Visible;
        }
    }
}
