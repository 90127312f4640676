/*
 * Lets the user choose which attributes of the case entity model make up two ordered lists, the
 * initial fields and the final fields, and writes the choice back into the lists passed to the
 * constructor. On Loaded the model is fetched, the available list is filled with its attributes
 * minus the ignored ones, and the two target lists are rebuilt from the given names. An empty
 * initial list falls back to three default fields. Attributes are added by button or by dragging
 * from the available list, and one attribute may sit in only one of the two target lists.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
	/// Lógica interna para ConfigurarCampos.xaml
	/// </summary>
	public partial class ConfigurarCampos : ChromelessWindow
    {
        #region PROERTIES

        /// <summary>
        /// Set in the Loaded handler; the methods that fill the initial and final lists read it, so
        /// they must run after that assignment.
        /// </summary>
        private EntidadeModelo _entidadeModelo { get; set; }

        /// <summary>
        /// Holds the same list object the caller passed in, as does CamposFinais; Apply clears and
        /// refills them, so the caller sees the result without a return value.
        /// </summary>
        public List<string> CamposIniciais { get; set; } = (new List<string>());

        public List<string> CamposFinais { get; set; } = (new List<string>());

        /// <summary>
        /// Looked up again on every access, by interface name "Caso"; its attributes map model
        /// attributes through NomeNoCaseboard.
        /// </summary>
        private EntidadePadrao _entidadePadrao { get => GestorHelper.ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso"); }

        /// <summary>
        /// Interface names of standard attributes kept out of the available list; they are compared
        /// with NomeNaInterface, not with the model attribute name.
        /// </summary>
        private IEnumerable<string> _camposIgnorados { get; set; } = new List<string> { "Modelo", "Pasta do Caso", "Data Hora Fim Previsto", "Data Hora Fim", "Gestor de Casos", "Operações Telefônicas" };

        /// <summary>
        /// Interface names of the fields that fill the initial list when none were given, and that
        /// are shown locked when they appear in a given list.
        /// </summary>
        private IEnumerable<string> _camposPadrao { get; set; } = new List<string> { "Nome", "Descrição", "Data Hora Início" };

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Keeps references to both lists rather than copies; the list boxes are filled later, in
        /// the Loaded handler.
        /// </summary>
        public ConfigurarCampos(List<string> camposIniciais, List<string> camposFinais)
        {
            InitializeComponent();

            CamposIniciais = camposIniciais;
            CamposFinais = camposFinais;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Alimenta a lista de todos os atributos possíveis para a entidade selecionada.
        /// </summary>
        /// <param name="entidadeModelo"></param>
        private void PreencherListaDeAtributosDisponiveis(EntidadeModelo entidadeModelo)
        {
            // Items are the AtributoModelo objects themselves, not ListBoxItem wrappers, which is
            // why the add handlers cast SelectedItem straight to AtributoModelo.
            foreach (var atributoModelo in entidadeModelo.Atributos)
            {
                var atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNoCaseboard == atributoModelo.Nome);

                // An attribute with no standard counterpart is always offered; one whose
                // counterpart's interface name is, for example, "Pasta do Caso" is skipped.
                bool condicaoDeAdicaoDeAtributoPadrao = atributoPadrao == null || !_camposIgnorados.Contains(atributoPadrao.NomeNaInterface);

                if (condicaoDeAdicaoDeAtributoPadrao)
                    lbAtributos.Items.Add(atributoModelo);
            }
        }

        /// <summary>
        /// Preenche a lista de campos finais com os nomes de exibição dos atibutos.
        /// </summary>
        private void PreencherAtributosFinais()
        {
            // With no saved names the final list starts empty; unlike the initial list it has no
            // default set.
            if (CamposFinais.Count.Equals(0))
                return;

            foreach (string atributo in CamposFinais)
            {
                // Saved entries are names matched against AtributoModelo.Nome, the same value
                // Apply writes back.
                AtributoModelo atributoModelo = _entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributo);

                // Tag carries the model attribute so the duplicate check and Apply can read its
                // Nome back from the item.
                ListBoxItem item = new ListBoxItem
                {
                    Content = atributoModelo.NomeExibicao,
                    Style = Application.Current.Resources["MaterialDesignListBoxItem"] as Style,
                    Tag = atributoModelo
                };

                lbFinalCaso.Items.Add(item);
            }
        }

        /// <summary>
        /// Preenche a lista de campos iniciais com os nomes de exibição dos atibutos.
        /// </summary>
        private void PreencherAtributosIniciais()
        {
            // An empty saved list is replaced by the three default fields instead of staying
            // empty.
            if (CamposIniciais.Count.Equals(0))
            {
                PreencherCamposIniciaisPadrao();
                return;
            }

            foreach (string atributo in CamposIniciais)
            {
                AtributoModelo atributoModelo = _entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributo);
                // The standard counterpart is found so that default fields can be recognised by
                // their interface name.
                var atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNoCaseboard == atributoModelo.Nome);

                // IsEnabled is false only for a default field, such as one whose counterpart is
                // "Nome"; a disabled item cannot be selected, so the remove button cannot take it
                // out.
                ListBoxItem item = new ListBoxItem
                {
                    Content = atributoModelo.NomeExibicao,
                    IsEnabled = atributoPadrao is null || !_camposPadrao.Contains(atributoPadrao.NomeNaInterface),
                    Style = Application.Current.Resources["MaterialDesignListBoxItem"] as Style,
                    Tag = atributoModelo
                };

                lbInicioCaso.Items.Add(item);
            }
        }

        /// <summary>
        /// Preenche a lista de campos iniciais com os nomes de exibição dos atibutos.
        /// </summary>
        private void PreencherCamposIniciaisPadrao()
        {
            // Each default name is resolved in two steps: interface name to standard attribute,
            // then its NomeNoCaseboard to the model attribute through
            // ModeloHelper.GetAtributoModelo; every item added here is disabled.
            foreach (string atributo in _camposPadrao)
            {
                AtributoPadrao atributoPadrao = _entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == atributo);
                AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModelo, atributoPadrao.NomeNoCaseboard);

                ListBoxItem item = new ListBoxItem
                {
                    Content = atributoModelo.NomeExibicao,
                    IsEnabled = false,
                    Style = Application.Current.Resources["MaterialDesignListBoxItem"] as Style,
                    Tag = atributoModelo
                };

                lbInicioCaso.Items.Add(item);
            }
        }

        /// <summary>
        /// Valida se a adição do campo é valida para o controle.
        /// </summary>
        /// <param name="atributoModelo"></param>
        /// <returns></returns>
        private bool ValidarAdicaoDeCampoNoControle(AtributoModelo atributoModelo)
        {
            // Verifica se o atributo já não existe na listBox de campos iniciais.
            bool condicaoItemDuplicadoInicio = lbInicioCaso.Items.OfType<ListBoxItem>().Any
            (
                item => (item.Tag as AtributoModelo).Nome == atributoModelo.Nome
            );

            // Both lists are searched, so an attribute already among the initial fields cannot be
            // added to the final ones, and the reverse.
            if (condicaoItemDuplicadoInicio)
                return false;


            // Verifica se o atributo já não existe na listBox de campos finais.
            bool condicaoItemDuplicadoFinal = lbFinalCaso.Items.OfType<ListBoxItem>().Any
            (
                item => (item.Tag as AtributoModelo).Nome == atributoModelo.Nome
            );

            if (condicaoItemDuplicadoFinal)
                return false;

            // Reached only when the Nome was found in neither list.
            return true;
        }

        /// <summary>
        /// Adiciona um atributo ao controle (ListBox) especificado com suas respectivas informações.
        /// </summary>
        /// <param name="listBox">Controle onde será inserido o item.</param>
        /// <param name="atributoModelo">Sender onde contém as informações dos atributos.</param>
        private void AdicionarAtributoNoControle(ListBox listBox, AtributoModelo atributoModelo)
        {
            // A duplicate is dropped without any message, for button and drag additions alike.
            bool atributoValido = ValidarAdicaoDeCampoNoControle(atributoModelo);

            if (!atributoValido)
                return;

            ListBoxItem item = new ListBoxItem
            {
                Content = atributoModelo.NomeExibicao,
                Style = Application.Current.Resources["MaterialDesignListBoxItem"] as Style,
                Tag = atributoModelo
            };

            // Added at the end, so the list order is the order of addition, which Apply keeps.
            listBox.Items.Add(item);
        }

        #endregion

        #region EVENT ACESSORS

        /// <summary>
        /// Adiciona o atributo que está selecionado na listbox ['Atributos] no fim da lista de atributos iniciais do caso.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdicionarCampoInicio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lbAtributos.SelectedItem is null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_atributo_da_lista_de_atributos_para_adicionar_aos_campos_iniciais"),
                        Lang.Label("Gestor_de_Casos"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Aviso);

                    return;
                }

                // SelectedItem is the model object itself because the available list holds
                // AtributoModelo items directly.
                var atributoModelo = (AtributoModelo)lbAtributos.SelectedItem;

                AdicionarAtributoNoControle(lbInicioCaso, atributoModelo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, 
                                  Lang.Label("Gestor_de_Casos"), 
                                  MessageBoxBotao.OK, 
                                  MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Remove o atributo que está selecionado na lista de atributos iniciais do caso.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemoverCampoInicio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lbInicioCaso.SelectedItem is null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_atributo_da_lista_de_campos_iniciais_para_remover_um_atributo"),
                                      Lang.Label("Gestor_de_Casos"),
                                      MessageBoxBotao.OK,
                                      MessageBoxImagem.Aviso);

                    return;
                }

                // The target lists hold ListBoxItem wrappers, so the selection is the wrapper to
                // remove.
                ListBoxItem itemParaRemover = lbInicioCaso.SelectedItem as ListBoxItem;
                lbInicioCaso.Items.Remove(itemParaRemover);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message,
                                  Lang.Label("Gestor_de_Casos"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Adiciona o atributo que está selecionado na listbox ['Atributos'] no fim da lista de atributos finais do caso.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdicionarCampoFinal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lbAtributos.SelectedItem is null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_atributo_da_lista_de_atributos_para_adicionar_aos_campos_de_conclusao"),
                                      Lang.Label("Gestor_de_Casos"),
                                      MessageBoxBotao.OK,
                                      MessageBoxImagem.Aviso);

                    return;
                }

                var atributoModelo = (AtributoModelo)lbAtributos.SelectedItem;

                // The same duplicate rule applies as for the initial list, checked across both
                // lists.
                AdicionarAtributoNoControle(lbFinalCaso, atributoModelo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message,
                                  Lang.Label("Gestor_de_Casos"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Remove o atributo que está selecionado na lista de atributos finais do caso.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemoverCampoFinal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lbFinalCaso.SelectedItem is null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_atributo_da_lista_de_campos_de_conclusao_para_remover_um_atributo"),
                                      Lang.Label("Gestor_de_Casos"),
                                      MessageBoxBotao.OK,
                                      MessageBoxImagem.Aviso);

                    return;
                }

                ListBoxItem itemParaRemover = lbFinalCaso.SelectedItem as ListBoxItem;
                lbFinalCaso.Items.Remove(itemParaRemover);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message,
                                  Lang.Label("Gestor_de_Casos"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Devolve todos os itens em seus respectivos parâmetros.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var totalInicios = lbInicioCaso.Items.Count;

                // This check comes before the Clear calls, so a refused Apply leaves the caller's
                // lists as they were.
                if (totalInicios.Equals(0))
                {
                    CbMessageBox.Show(Lang.Message("Preencha_a_lista_de_campos_iniciais_para_continuar"),
                                      Lang.Label("Gestor_de_Casos"),
                                      MessageBoxBotao.OK,
                                      MessageBoxImagem.Aviso);

                    return;
                }

                // Both lists are emptied and rebuilt in display order, so items removed in the
                // window also disappear from the caller's lists.
                CamposIniciais.Clear();
                CamposFinais.Clear();

                foreach (var item in lbInicioCaso.Items.OfType<ListBoxItem>().Select(x => x.Tag as AtributoModelo))
                {
                    // The caller's lists are rebuilt from the list boxes, and Contains prevents
                    // repeats.
                    if (!CamposIniciais.Contains(item.Nome))
                        CamposIniciais.Add(item.Nome);
                }

                // The final fields are rebuilt the same way; unlike the initial list, an empty
                // final list is allowed.
                foreach (var item in lbFinalCaso.Items.OfType<ListBoxItem>().Select(x => x.Tag as AtributoModelo))
                {
                    if (!CamposFinais.Contains(item.Nome))
                        CamposFinais.Add(item.Nome);
                }

                // Set only after both lists are filled, so a true result always carries the applied
                // fields; cancelling leaves DialogResult unset.
                DialogResult = true;

                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message,
                                  Lang.Label("Gestor_de_Casos"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes without touching either list, so the caller keeps its original names.
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message,
                                  Lang.Label("Gestor_de_Casos"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The model must be stored before the next three calls. An exception in any step
                // skips the remaining ones and shows its message.
                _entidadeModelo = GestorHelper.GetEntidadeModeloGestorDeCasos();
                PreencherListaDeAtributosDisponiveis(_entidadeModelo);
                PreencherAtributosIniciais();
                PreencherAtributosFinais();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message,
                                  Lang.Label("Gestor_de_Casos"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        }

        private void Atributo_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Only drags carrying an AtributoModelo are accepted, as started by
                // ListBoxItem_MouseMove.
                if (!e.Data.GetDataPresent(typeof(AtributoModelo)))
                    return;

                var atributoModelo = e.Data.GetData(typeof(AtributoModelo)) as AtributoModelo;
                // The sender is the list box that received the drop, so one handler serves each
                // list it is attached to, and the item lands in that list.
                ListBox listBox = sender as ListBox;

                // Drops go through the same duplicate check as the buttons.
                AdicionarAtributoNoControle(listBox, atributoModelo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message,
                                  Lang.Label("Gestor_de_Casos"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        }

        private void ListBoxItem_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag starts on any mouse move with the left button held, and it carries the
                // current selection of the available list, not necessarily the item under the
                // pointer.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (lbAtributos.SelectedItem is null)
                        return;

                    AtributoModelo atributoModelo = lbAtributos.SelectedItem as AtributoModelo;

                    // The Copy effect leaves the attribute in the available list; DoDragDrop
                    // returns once the drop ends.
                    if (atributoModelo is not null)
                        DragDrop.DoDragDrop(lbAtributos, atributoModelo, DragDropEffects.Copy);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message,
                                  Lang.Label("Gestor_de_Casos"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        }

        #endregion
    }
}
