/*
 * A WPF user control where the user builds a list of evidence items and hands them to the
 * enclosing AdicionarEvidencias window. On load it fills stkCamposEvidencias with one input per
 * evidence-model attribute plus the default entity attributes. Adding checks the name field, then
 * checks the path field against the listed evidence for duplicates and nesting, then builds an
 * Entidade from the fields, wraps it in an Evidencia and appends it to lbEvidencias. Clicking a
 * listed item rebuilds the fields, loads that item's values and switches to edit mode: stkEdicao
 * is shown and the add button is hidden. Editing replaces the selected item's entity, and
 * confirming passes the whole list to the parent window.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCDadosEvidencia.xaml
    /// </summary>
    public partial class UCDadosEvidencia : UserControl
    {
        /// <summary>
        /// Expression-bodied, so every read calls the helper again instead of keeping one instance
        /// for the life of the control.
        /// </summary>
        private EntidadePadrao _entidadePadraoEvidencia => ExploradorDeArquivosHelper.GetEntidadePadraoEvidencias();
        private EntidadeModelo _entidadeModeloEvidencia => ExploradorDeArquivosHelper.GetEntidadeModeloEvidencias();

        public UCDadosEvidencia()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called from the Loaded handler so the evidence panel and the add button start out
        /// visible.
        /// </summary>
        internal void VisualizarDefinicaoDeEvidencias()
        {
            stkEvidencias.Visibility = Visibility.Visible;
            btnAdicionarEvidencia.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Clearing first lets this run again without duplicating fields. Model attributes come
        /// first and the default attributes follow, all with the same margin. UpdateLayout runs
        /// before Focus so the first field is laid out and can take focus. First throws if no field
        /// was created, and the Loaded handler shows that error in a message box.
        /// </summary>
        private void PreencherTelaComCamposDaEvidencia(EntidadeModelo entidadeModelo, StackPanel stack)
        {
            stack.Children.Clear();

            foreach (var atributoModelo in entidadeModelo.Atributos)
            {
                stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
            }

            foreach (var atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoPadrao, TipoObjeto.Entidade) as UIElement);
            }

            // The cast assumes every control produced by CriarCampoAtributo is a FrameworkElement.
            foreach (var prop in stack.Children)
            {
                (prop as FrameworkElement).Margin = new Thickness(20, 0, 40, 10);
            }

            stack.UpdateLayout();
            stack.Children.OfType<UIElement>().First().Focus();
        }

        /// <summary>
        /// Resets values in the existing controls rather than rebuilding them, and only looks at
        /// direct children of stkCamposEvidencias. A Grid is treated as the path field, whose
        /// TextBox sits at index 0. A Button's content is blanked, and controls of any other type
        /// keep their values.
        /// </summary>
        private void LimparCamposEvidencias()
        {
            foreach (var item in stkCamposEvidencias.Children.OfType<FrameworkElement>())
            {
                if (item is TextBox)
                {
                    (item as TextBox).Text = string.Empty;
                }
                else if (item is Grid)
                {
                    ((item as Grid)
                            .Children[0] as TextBox).Text = string.Empty;
                }
                else if (item is ComboBox)
                {
                    (item as ComboBox).Text = string.Empty;
                }
                else if (item is TextBlock)
                {
                    (item as TextBlock).Text = string.Empty;
                }
                else if (item is Button)
                {
                    (item as Button).Content = string.Empty;
                }
            }
        }

        /// <summary>
        /// Finds the default attribute shown as "Nome", maps it to the model's attribute, then
        /// finds the TextBox whose Tag is an AtributoModelo with the same Nome. If the model lacks
        /// that attribute or no such TextBox exists, it returns false and shows nothing. When the
        /// text is blank it reports the problem: as a warning and alert icon on menuAnterior when
        /// one is given, otherwise in a message box. When the text is filled it calls ValidarItem
        /// on the menu.
        /// </summary>
        public bool ValidarEntidadePeloCampoNome(EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao, StackPanel stackPanel, MenuItemEtapa menuAnterior = null)
        {
            AtributoPadrao atributoNome = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoNome.NomeNoCaseboard);

            if (atributoModelo is null)
            {
                return false;
            }

            TextBox txbCampoNome = stackPanel.Children.OfType<TextBox>().FirstOrDefault(x => ((x.Tag as AtributoModelo).Nome == atributoModelo.Nome));

            if (txbCampoNome is null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(txbCampoNome.Text))
            {
                if (menuAnterior != null)
                {
                    menuAnterior.Aviso = Lang.Message("O_campo_P0_precisa_ser_preenchido_obrigatoriamente_para_iniciar_o_caso", atributoModelo.NomeExibicao);
                    menuAnterior.IconKind = PackIconKind.AlertCircleOutline;
                    return false;
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("O_campo_P0_precisa_ser_preenchido_obrigatoriamente_para_iniciar_o_caso", atributoModelo.NomeExibicao));
                    return false;
                }
            }
            else
            {
                if (menuAnterior != null)
                {
                    menuAnterior.ValidarItem();
                }

                return true;
            }
        }

        /// <summary>
        /// Returns true after showing its own message, so callers only need to stop. Equality is
        /// checked first against the path list, then nesting in both directions against each item.
        /// For example, with C:\Caso\Fotos listed, the candidate C:\Caso\Fotos\A is inside it and
        /// C:\Caso contains it, so both are rejected. C:\Caso\Fotos2 passes because the separator
        /// is appended before comparing. All comparisons are case-sensitive.
        /// </summary>
        private bool ValidarSeEvidenciaEstaDuplicada(List<string> evidencias, string evidenciaAdicionada, List<Evidencia> listaDeEvidencias)
        {
            if (evidencias.Contains(evidenciaAdicionada))
            {
                CbMessageBox.Show(Lang.Message("Ja_existe_uma_evidencia_adicionada_com_o_mesmo_caminho"));
                return true;
            }

            foreach (Evidencia evid in listaDeEvidencias)
            {
                // A candidate that begins with an existing folder followed by a separator lies
                // inside it; exact equality was already caught by the string list above.
                if (evidenciaAdicionada.StartsWith(evid.CaminhoEvidencia.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar))
                {
                    CbMessageBox.Show(Lang.Message("Essa_Caminho_ja_esta_inclusa_dentro_da_P0", evid._NomeEvidencia));
                    return true;
                }

                // Mirror of the check above with the roles swapped: an existing path that lies
                // inside the candidate.
                if (evid.CaminhoEvidencia.StartsWith(evidenciaAdicionada.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar))
                {
                    CbMessageBox.Show(Lang.Message("Essa_Caminho_ja_esta_inclusa_dentro_da_P0", evid._NomeEvidencia));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works like the name check, but for the attribute shown as "Caminho". That field is a
        /// Grid whose first child is the TextBox carrying the AtributoModelo in its Tag. The
        /// current items and their paths are read from lbEvidencias on each call, so a path is
        /// compared only against evidence already added.
        /// </summary>
        public bool ValidarEntidadePeloCaminho(MenuItemEtapa menuAnterior = null)
        {
            AtributoPadrao atributoNome = _entidadePadraoEvidencia.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Caminho");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModeloEvidencia, atributoNome.NomeNoCaseboard);

            if (atributoModelo is null)
            {
                return false;
            }

            Grid grdCampoCaminho = stkCamposEvidencias.Children.OfType<Grid>().FirstOrDefault(x =>
                (((x.Children[0] as TextBox).Tag as AtributoModelo).Nome == atributoModelo.Nome));

            if (grdCampoCaminho is null)
            {
                return false;
            }

            List<Evidencia> listaEvidencias = lbEvidencias.Items.OfType<Evidencia>().ToList();
            List<string> cbEvidenciasAdicionadas = listaEvidencias.Select(x => x.CaminhoEvidencia).ToList();
            TextBox txbCampoCaminho = grdCampoCaminho.Children[0] as TextBox;

            if (string.IsNullOrWhiteSpace(txbCampoCaminho.Text))
            {
                if (menuAnterior != null)
                {
                    // In this branch the warning is set first and ValidarItem is then called, and
                    // the method still returns false.
                    menuAnterior.Aviso = Lang.Message("O_campo_P0_precisa_ser_preenchido_obrigatoriamente_para_iniciar_o_caso", atributoModelo.NomeExibicao);
                    menuAnterior.IconKind = PackIconKind.AlertCircleOutline;

                    if (menuAnterior != null)
                    {
                        menuAnterior.ValidarItem();
                    }

                    return false;
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("O_campo_P0_precisa_ser_preenchido_obrigatoriamente_para_iniciar_o_caso", atributoModelo.NomeExibicao));
                    return false;
                }
            }
            else
            {

                // A non-blank path is accepted only when it neither repeats nor nests with a
                // listed one. ValidarSeEvidenciaEstaDuplicada has already told the user why it was
                // rejected.
                if (ValidarSeEvidenciaEstaDuplicada(cbEvidenciasAdicionadas, txbCampoCaminho.Text, listaEvidencias))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// menuAnterior is dereferenced on both branches, so it must not be null. An empty list
        /// marks the menu with an alert icon and returns false, and a non-empty one calls
        /// ValidarItem.
        /// </summary>
        public bool ValidarSeEvidenciaExiste(MenuItemEtapa menuAnterior)
        {
            if (!lbEvidencias.HasItems)
            {
                menuAnterior.Aviso = Lang.Label("");
                menuAnterior.IconKind = PackIconKind.AlertCircleOutline;
                return false;
            }
            else
            {
                menuAnterior.ValidarItem();
                return true;
            }
        }


        /// <summary>
        /// The steps run in a fixed order and any failing step ends the add with nothing appended.
        /// First the name and path checks, then a new Entidade using the model's first icon and the
        /// logged user's id (null when no user is logged in). Next the field values are copied into
        /// it, and last the name is checked for duplicates.
        /// </summary>
        private void AdicionarEvidencia()
        {
            if (!ValidarEntidadePeloCampoNome(ExploradorDeArquivosHelper.GetEntidadeModeloEvidencias(), ExploradorDeArquivosHelper.GetEntidadePadraoEvidencias(), stkCamposEvidencias))
            {
                return;
            }

            if (!ValidarEntidadePeloCaminho())
            {
                return;
            }

            Entidade entidadeEvidencia = new Entidade(_entidadeModeloEvidencia, App.UsuarioLogado?.UsuarioID, _entidadeModeloEvidencia.Icones[0]);

            if (!AtributoUIHelper.InserirAtributosNoObjeto(entidadeEvidencia, stkCamposEvidencias))
            {
                return;
            }

            var conteudoEvidencia = new Evidencia(entidadeEvidencia);

            // Runs before the duplicate-name check, so the list replaces the splash even when that
            // check then rejects the item.
            ucSplashEvidencia.Visibility = Visibility.Hidden;
            lbEvidencias.Visibility = Visibility.Visible;

            // The name must match exactly to count as a duplicate.
            if (lbEvidencias.Items.Cast<Evidencia>().Any(evid => evid.Nome == conteudoEvidencia.Nome))
            {
                CbMessageBox.Show(Lang.Message("Ja_existe_uma_evidencia_com_este_nome"), Lang.Label("Evidencia"));
                return;
            }

            lbEvidencias.Items.Add(conteudoEvidencia);
            // Fields are cleared only after a successful add, so a rejected entry stays on screen
            // for correction.
            LimparCamposEvidencias();
        }

        /// <summary>
        /// Nothing changes unless the user answers Yes. The sender is the remove button inside a
        /// list item, and its DataContext is the Evidencia to drop. Afterwards the control returns
        /// to add mode with empty fields, and the splash comes back once the list is empty.
        /// </summary>
        private void RemoverEvidencia(object sender)
        {

            var resultado = CbMessageBox.Show(Lang.Message("Gostaria_de_remover_a_Evidencia_da_Colecao"), Lang.Label("Remocao_de_Evidencia"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

            if (resultado == MessageBoxResult.Yes)
            {
                var botao = (sender as Button).DataContext as Evidencia;

                lbEvidencias.Items.Remove(botao);
                lbEvidencias.SelectedItem = null;
                btnAdicionarEvidencia.Visibility = Visibility.Visible;
                stkEdicao.Visibility = Visibility.Hidden;

                LimparCamposEvidencias();

                if (!lbEvidencias.HasItems)
                {
                    ucSplashEvidencia.Visibility = Visibility.Visible;
                }
            }
            else
            {
                return;
            }
        }


        #region === EVENTOS ===


        /// <summary>
        /// Every handler in this region catches any exception and shows its message in an error box
        /// titled with the Explorador_Arquivos label.
        /// </summary>
        private void UserControl_Loaded1(object sender, RoutedEventArgs e)
        {
            try
            {
                VisualizarDefinicaoDeEvidencias();
                PreencherTelaComCamposDaEvidencia(ExploradorDeArquivosHelper.GetEntidadeModeloEvidencias(), stkCamposEvidencias);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Switches to edit mode and rebuilds the fields the same way
        /// PreencherTelaComCamposDaEvidencia does, so each selection starts from fresh controls.
        /// The rebuilt fields are then filled from the selected item's entity.
        /// </summary>
        private void lbEvidencias_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.btnAdicionarEvidencia.Visibility = Visibility.Hidden;
                this.stkEdicao.Visibility = Visibility.Visible;

                var camposEvidencias = ExploradorDeArquivosHelper.GetEntidadeModeloColecoes();

                stkCamposEvidencias.Children.Clear();

                foreach (var atributoModelo in _entidadeModeloEvidencia.Atributos)
                {
                    stkCamposEvidencias.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
                }

                foreach (var atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                {
                    stkCamposEvidencias.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoPadrao, TipoObjeto.Entidade) as UIElement);
                }

                foreach (var prop in stkCamposEvidencias.Children)
                {
                    (prop as FrameworkElement).Margin = new Thickness(20, 0, 40, 10);
                }

                this.stkCamposEvidencias.UpdateLayout();
                stkCamposEvidencias.Children.OfType<UIElement>().First().Focus();

                Evidencia evidenciaSelecionada = (this.lbEvidencias.SelectedItem as Evidencia);

                AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(evidenciaSelecionada.EntidadeEvidencia, stkCamposEvidencias);
                // Copies the values just loaded into the fields back into the same entity.
                AtributoUIHelper.InserirAtributosNoObjeto(evidenciaSelecionada.EntidadeEvidencia, stkCamposEvidencias);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        private void btnAdicionarEvidencia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarEvidencia();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnRemoverEvidencia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RemoverEvidencia(sender);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        private void btnCancelarEvidencia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                stkEdicao.Visibility = Visibility.Hidden;
                btnAdicionarEvidencia.Visibility = Visibility.Visible;
                LimparCamposEvidencias();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Only the name field is checked here, not the path. A new Entidade is built from the
        /// fields and replaces the selected item's entity, instead of changing the old entity in
        /// place. If nothing is selected, the new entity is dropped and the edit panel stays open.
        /// </summary>
        private void btnEditarEvidencia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var evidenciaSelecionada = (this.lbEvidencias.SelectedItem as Evidencia);
                if (!ValidarEntidadePeloCampoNome(ExploradorDeArquivosHelper.GetEntidadeModeloEvidencias(), ExploradorDeArquivosHelper.GetEntidadePadraoEvidencias(), stkCamposEvidencias))
                {
                    return;
                }
                Entidade entidadeEvidencia = new Entidade(_entidadeModeloEvidencia, App.UsuarioLogado?.UsuarioID, _entidadeModeloEvidencia.Icones[0]);

                if (!AtributoUIHelper.InserirAtributosNoObjeto(entidadeEvidencia, stkCamposEvidencias))
                {
                    return;
                }

                if (evidenciaSelecionada != null)
                {
                    evidenciaSelecionada.EntidadeEvidencia = entidadeEvidencia;

                    // Refresh makes the list redraw its items from the replaced entity.
                    this.lbEvidencias.Items.Refresh();
                    this.btnAdicionarEvidencia.Visibility = Visibility.Visible;
                    this.stkEdicao.Visibility = Visibility.Hidden;

                    LimparCamposEvidencias();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Walks up the visual parents to find the AdicionarEvidencias window and does nothing when
        /// the control is hosted elsewhere. An empty list is refused with a message. Otherwise the
        /// button is disabled before the list is handed over, and nothing in this control enables
        /// it again.
        /// </summary>
        public void btnConfirmarEvidencia_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                var janela = ObjetoVisualHelper.LocalizarParent<AdicionarEvidencias>(this);

                if (janela is null)
                    return;

                List<Evidencia> listaEvidencias = lbEvidencias.Items.OfType<Evidencia>().ToList();

                if (listaEvidencias.Count() == 0)
                {
                    CbMessageBox.Show(Lang.Message("Adicione_pelo_menos_uma_evidencia_para_enviar_para_a_colecao"), Lang.Label("Explorador_Arquivos"));
                    return;
                }
                else
                {
                    this.btnConfirmarEvidencia.IsEnabled = false;
                    janela.FinalizarJanela(listaEvidencias);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Closes the enclosing AdicionarEvidencias window without passing it the list, and does
        /// nothing when no such window is found.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var janela = ObjetoVisualHelper.LocalizarParent<AdicionarEvidencias>(this);

                if (janela is null)
                    return;

                janela.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
