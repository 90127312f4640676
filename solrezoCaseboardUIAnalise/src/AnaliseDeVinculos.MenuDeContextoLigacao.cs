/*
 * Builds the context menu for a link on the analysis board each time it is requested, and holds
 * the handlers that its items and related check boxes call. The menu's shape depends on the
 * current selection. Direction choices are enabled only for Multipla links. The two "com soma"
 * submenus appear only when numeric attributes exist. Their option boxes are read back from the
 * submenu by GetOpcoesMultiplicidadeSoma at the moment an attribute item is clicked. Copy and cut
 * keep the selection in _itensCopiados for paste. Click handlers wrap their work in try/catch and
 * show any exception's message in CbMessageBox.
 */
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos
    {
        #region Menus

        /// <summary>
        /// Rebuilds the whole menu from scratch on every call, so every enabled state, submenu and
        /// text box value reflects the selection at the moment it opens. The given link goes to the
        /// edit and corner items, whose handlers read it back from the clicked item's Tag.
        /// </summary>
        private void CarregarMenuDecontextoLigacao(LigacaoVisual ligacaoVisualSelecionada)
        {
            var cm = ContextMenuHelper.CriarMenuDeContexto();
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Recortar"), cm, "Recortar", MiRecortar_Click);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Copiar"), cm, "Copiar", MiCopiar_Click);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Colar"), cm, "Arquivo_Colar", MiColar_Click);
            ContextMenuHelper.CriarSeparador(cm);

            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Editar_ligacao"), cm, "Editar_Ligacao",
                MiEditarLigacao_Click, ligacaoVisualSelecionada);

            // && binds tighter than ||, so the item appears when more than one link is selected,
            // or when at least one entity and at least one link are selected. Example: one link
            // plus two entities shows it; a single link alone does not.
            if (Board.GetLigacoesVisuaisSelecionadas(true).Count > 1 ||
                Board.GetEntidadesVisuaisSelecionadas().Any() && Board.GetLigacoesVisuaisSelecionadas(true).Any())
            {
                // Built directly as a MenuItem, with header, icon and style taken from the
                // application resources, and then wired to its click handler.
                var miEditarSelecionados = new MenuItem
                {
                    Header = CriarHeaderMenuDeContexto(_solrezo.Languages.Lang.Label("Editar_selecionados")),
                    Icon = new Image
                    {
                        Source = Application.Current.Resources["Editar_Selecionados"] as ImageSource,
                        Stretch = Stretch.Uniform
                    },
                    Height = 27,
                    Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style
                };
                miEditarSelecionados.Click += MiEditarSelecionados_Click;
                cm.Items.Add(miEditarSelecionados);
            }
            ContextMenuHelper.CriarSeparador(cm);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Remover"), cm, "Remover_SelecaoLigacoes", MiRemover_Click);
            ContextMenuHelper.CriarSeparador(cm);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Incluir_canto"), cm, "Canto_Ligacao", MiLigacaoIncluirCanto_Click, ligacaoVisualSelecionada);

            // Starts enabled and is switched off if any selected link is not Multipla. An empty
            // selection leaves it true, because Any on an empty list is false.
            var habilitarMultiplas = true;
            if (Board.GetLigacoesVisuaisSelecionadas(true).Any(lig => lig.Multiplicidade != Multiplicidade.Multipla))
            {
                habilitarMultiplas = false;
            }

            // Has no click handler of its own; it only parents the four direction choices, which
            // all share the habilitarMultiplas flag.
            var miDirecao = ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Direcao"), cm, "Ligacao_Todas_Circular", null);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Sem_direcao_"), miDirecao, "Ligacao_SemDirecao_Circular", habilitarMultiplas, MiLigacaoSemDirecao_Click);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Origem_para_destino_"), miDirecao, "Ligacao_Saida_Circular", habilitarMultiplas, MiLigacaoOrigemParaDestino_Click);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Destino_para_origem_"), miDirecao, "Ligacao_Entrada_Circular", habilitarMultiplas, MiLigacaoDestinoParaOrigem_Click);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Bidirecional_"), miDirecao, "Ligacao_Bidirecional_Circular", habilitarMultiplas, MiLigacaoBidirecional_Click);

            var miMultiplicidade = ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Multiplicidade"), cm, "Multiplicidade_Ligacao", null);
            // The three plain multiplicity items pass only the enum value; no attribute or sum
            // options are involved.
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Multipla"), miMultiplicidade, "Multiplicidade_LigacaoMultipla", MiMultipla_Click);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Direcionada"), miMultiplicidade, "Multiplicidade_LigacaoDirecionada", MiDirecionada_Click);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Unica"), miMultiplicidade, "Multiplicidade_LigacaoUnica", MiUnica_Click);

            // Computed once and used by both "com soma" submenus, so the two always offer the same
            // attributes.
            var atributosNumericos = GetAtributosNumericosDasLigacoesSelecionadas();

            var miMultiplicidadeDirecionadaComSoma = ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Direcionada_com_soma"),
                miMultiplicidade, "Multiplicidade_LigacaoDirecionadaComSoma", null);

            // The submenu gets, in order, prefix, suffix and decimal-places boxes, a
            // thousands-separator box, a separator, and then one item per numeric attribute.
            // StaysOpenOnClick keeps the menu open while the user types into the boxes.
            if (atributosNumericos.Any())
            {
                var miPrefixo = new MenuItem
                {
                    Height = 45, Padding = new Thickness(0),
                    Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                    StaysOpenOnClick = true
                };
                // The Name "Prefixo" is the key GetOpcoesMultiplicidadeSoma searches for, so
                // renaming it here would silently give an empty prefix.
                var tbPrefixo = new TextBox
                {
                    Name = "Prefixo",
                    Text = PrefixoMultiplicidadeComsoma,
                    Style = Application.Current.Resources["MDContextMenuTextBox"] as Style,
                    Margin = new Thickness(-15, 10, 0, 0),
                };
                MaterialDesignThemes.Wpf.HintAssist.SetHint(tbPrefixo, _solrezo.Languages.Lang.Label("Prefixo"));
                miPrefixo.Header = tbPrefixo;
                miMultiplicidadeDirecionadaComSoma.Items.Add(miPrefixo);
                var miSufixo = new MenuItem
                {
                    Height = 45,
                    Padding = new Thickness(0),
                    Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                    StaysOpenOnClick = true
                };
                var tbSufixo = new TextBox
                {
                    Name = "Sufixo",
                    Text = SufixoMultiplicidadeComsoma,
                    Style = Application.Current.Resources["MDContextMenuTextBox"] as Style,
                    Margin = new Thickness(-15, 10, 0, 0),
                };
                MaterialDesignThemes.Wpf.HintAssist.SetHint(tbSufixo, Lang.Label("Sufixo"));
                miSufixo.Header = tbSufixo;
                miMultiplicidadeDirecionadaComSoma.Items.Add(miSufixo);

                var miCasasDecimais = new MenuItem
                {
                    Height = 45,
                    Padding = new Thickness(0),
                    Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                    StaysOpenOnClick = true
                };
                // A negative stored value is shown as an empty box. GetOpcoesMultiplicidadeSoma
                // turns the empty text back into -1, so -1 survives the round trip unchanged; 2
                // shows as "2" and reads back as 2.
                var tbCasasDecimais = new TextBox
                {
                    Name = "CasasDecimais",
                    Text = CasasDecimaisMultiplicidadeComsoma < 0 ? "" : CasasDecimaisMultiplicidadeComsoma.ToString(),
                    Style = Application.Current.Resources["MDContextMenuTextBox"] as Style,
                    Margin = new Thickness(-15, 10, 0, 0),
                };
                // At most two characters can be typed. The two handlers below block any typed text
                // made only of non-digits, and the space key, so the box normally holds 0 to 99.
                tbCasasDecimais.MaxLength = 2;
                tbCasasDecimais.PreviewKeyDown += tbCasasDecimais_PreviewKeyDown;
                tbCasasDecimais.PreviewTextInput += tbCasasDecimais_PreviewTextInput;
                MaterialDesignThemes.Wpf.HintAssist.SetHint(tbCasasDecimais, _solrezo.Languages.Lang.Label("Casas_decimais_min"));
                miCasasDecimais.Header = tbCasasDecimais;
                miMultiplicidadeDirecionadaComSoma.Items.Add(miCasasDecimais);

                var miMostrarMilhar = new MenuItem
                {
                    Height = 27, Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                    StaysOpenOnClick = true
                };

                // This check box has no handler attached. Its state is read only when an attribute
                // item is clicked, as the first CheckBox header in this submenu.
                var cbMostrarMilhar = new CheckBox
                {
                    Content = Lang.Label("Ponto_de_milhar"),
                    IsChecked = PontoDeMilharMultiplicidadeComsoma,
                    Margin = new Thickness(-25, 0, 0, 0),
                    Style = Application.Current.Resources["MDCheckBox"] as Style
                };

                miMostrarMilhar.Header = cbMostrarMilhar;
                miMultiplicidadeDirecionadaComSoma.Items.Add(miMostrarMilhar);
                ContextMenuHelper.CriarSeparador(miMultiplicidadeDirecionadaComSoma);
                // Each attribute item carries its AtributoModelo, which MiDirecionadaComSoma_Click
                // reads from Tag. Its Parent is this submenu, and that is where the handler finds
                // the option boxes.
                foreach (var atributo in atributosNumericos)
                {
                    ContextMenuHelper.CriarItem(atributo.NomeExibicao, miMultiplicidadeDirecionadaComSoma,
                        "AtributoPadrao_Numerico", MiDirecionadaComSoma_Click, atributo);
                }
            }
            else
            {
                // Without numeric attributes, the submenu holds only one placeholder item. It is
                // passed false where the direction items pass their enabled flag.
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Nenhum_atributo_numerico_para_soma"), miMultiplicidadeDirecionadaComSoma, "",
                    false);
            }

            // Mirrors the Direcionada com soma submenu but calls MiUnicaComSoma_Click. It needs
            // its own new controls, because a WPF element can have only one logical parent and
            // cannot sit in both submenus.
            var miMultiplicidadeUnicaComSoma = ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Unica_com_soma"),
                miMultiplicidade, "Multiplicidade_LigacaoUnicaComSoma", null);
            if (atributosNumericos.Any())
            {
                miMultiplicidadeUnicaComSoma.IsEnabled = atributosNumericos.Any();
                var miPrefixo = new MenuItem
                {
                    Height = 45,
                    Padding = new Thickness(0),
                    Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                    StaysOpenOnClick = true
                };
                var tbPrefixo = new TextBox
                {
                    Name = "Prefixo",
                    Text = PrefixoMultiplicidadeComsoma,
                    Style = Application.Current.Resources["MDContextMenuTextBox"] as Style,
                    Margin = new Thickness(-15, 10, 0, 0)
                };
                MaterialDesignThemes.Wpf.HintAssist.SetHint(tbPrefixo, _solrezo.Languages.Lang.Label("Prefixo"));
                miPrefixo.Header = tbPrefixo;
                miMultiplicidadeUnicaComSoma.Items.Add(miPrefixo);
                var miSufixo = new MenuItem
                {
                    Height = 45,
                    Padding = new Thickness(0),
                    Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                    StaysOpenOnClick = true
                };
                var tbSufixo = new TextBox
                {
                    Name = "Sufixo",
                    Text = SufixoMultiplicidadeComsoma,
                    Style = Application.Current.Resources["MDContextMenuTextBox"] as Style,
                    Margin = new Thickness(-15, 10, 0, 0)
                };
                MaterialDesignThemes.Wpf.HintAssist.SetHint(tbSufixo, _solrezo.Languages.Lang.Label("Sufixo"));
                miSufixo.Header = tbSufixo;
                miMultiplicidadeUnicaComSoma.Items.Add(miSufixo);

                var miCasasDecimais = new MenuItem
                {
                    Height = 45,
                    Padding = new Thickness(0),
                    Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                    StaysOpenOnClick = true
                };
                // Same empty-for-negative display as the other decimal-places box. Each submenu's
                // boxes are read independently, so edits in one do not affect the other.
                var tbCasasDecimais = new TextBox
                {
                    Name = "CasasDecimais",
                    Text = CasasDecimaisMultiplicidadeComsoma < 0 ? "" : CasasDecimaisMultiplicidadeComsoma.ToString(),
                    Style = Application.Current.Resources["MDContextMenuTextBox"] as Style,
                    Margin = new Thickness(-15, 10, 0, 0),
                };
                tbCasasDecimais.MaxLength = 2;
                tbCasasDecimais.PreviewKeyDown += tbCasasDecimais_PreviewKeyDown;
                tbCasasDecimais.PreviewTextInput += tbCasasDecimais_PreviewTextInput;
                MaterialDesignThemes.Wpf.HintAssist.SetHint(tbCasasDecimais, _solrezo.Languages.Lang.Label("Casas_decimais_min"));
                miCasasDecimais.Header = tbCasasDecimais;
                miMultiplicidadeUnicaComSoma.Items.Add(miCasasDecimais);

                var miMostrarMilhar = new MenuItem
                {
                    Height = 27, Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                    StaysOpenOnClick = true
                };

                var cbMostrarMilhar = new CheckBox
                {
                    Content = Lang.Label("Ponto_de_milhar"),
                    IsChecked = PontoDeMilharMultiplicidadeComsoma,
                    Margin = new Thickness(-25, 0, 0, 0),
                    Style = Application.Current.Resources["MDCheckBox"] as Style
                };
                miMostrarMilhar.Header = cbMostrarMilhar;
                miMultiplicidadeUnicaComSoma.Items.Add(miMostrarMilhar);

                ContextMenuHelper.CriarSeparador(miMultiplicidadeUnicaComSoma);
                // The handler will read the prefix, suffix, decimals and separator options from
                // this submenu, which is the attribute item's Parent.
                foreach (var atributo in atributosNumericos)
                {
                    ContextMenuHelper.CriarItem(atributo.NomeExibicao, miMultiplicidadeUnicaComSoma,
                        "AtributoPadrao_Numerico", MiUnicaComSoma_Click, atributo);
                }
            }
            else
            {
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Nenhum_atributo_numerico_para_soma"), miMultiplicidadeUnicaComSoma, "",
                    false);
            }

            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Atualizar_posicoes"), cm, "Atualizar", MiAtualizarPosicoes_Click);
            ContextMenuHelper.CriarSeparador(cm);

            // This item mainly parents the target check boxes and the final item that actually
            // runs the deletion.
            var miExcluirDoBanco = ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Excluir_do_banco"), cm,
                "Banco_Excluir_Dados_Selecionados", MiAtualizarPosicoes_Click);
            // The check box is the Header of the item that is returned, hence the cast. It is
            // checked from App.PesquisarBaseCaseboard after creation, and its handler writes the
            // flag back.
            var cbBaseInteligencia = (CheckBox)ContextMenuHelper.CriarItemCheckBox(_solrezo.Languages.Lang.Label("Base_de_Inteligencia"), "BaseInteligencia", miExcluirDoBanco,
                "Logomarca_Caseboard", null, true, CbExcluirDaBaseDeInteligencia_Checked,
                false, null).Header;
            cbBaseInteligencia.IsChecked = App.PesquisarBaseCaseboard;

            // Temporary bases get their own boxes only when the configuration lists any. Otherwise
            // only the intelligence base box and the execute item remain.
            if (App.ConfiguracaoCaseboard.BancosTemporarios.Any())
            {
                ContextMenuHelper.CriarSeparador(miExcluirDoBanco);
                foreach (var bancoTemporario in App.ConfiguracaoCaseboard.BancosTemporarios)
                {
                    // The base is passed as the last argument. CbExcluirDoBancoTemporario_Checked
                    // expects to find it in the box's Tag and ignores any box without one.
                    var cbBaseTemp = (CheckBox)ContextMenuHelper.CriarItemCheckBox(bancoTemporario.Nome + " (" + Lang.Label("Temporario") + ")", "", miExcluirDoBanco,
                        "BancoTemporario_Cor", null, true, CbExcluirDoBancoTemporario_Checked,
                        bancoTemporario.SelecionadoSessaoCaseboard, bancoTemporario).Header;
                    cbBaseTemp.IsChecked = bancoTemporario.SelecionadoSessaoCaseboard;
                }
            }

            // The execute item sits last, below every base box, so the user picks targets before
            // deleting.
            ContextMenuHelper.CriarSeparador(miExcluirDoBanco);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Excluir_do_banco"), miExcluirDoBanco,
                "Banco_Excluir_Dados_Selecionados", MiExecutarExcluirDoBanco_Click);

            // Opens the menu only after every item has been added.
            cm.IsOpen = true;
        }

        /// <summary>
        /// Collects the links whose attributes can be summed. Selected links that are Multipla
        /// count directly. Each selected link that is not Multipla contributes the Multipla links
        /// between its same entities. Example: select A (Multipla, X–Y) and B (Unica, X–Y), where
        /// X–Y also has a Multipla link C; the result is {A, C}.
        /// </summary>
        private List<AtributoModelo> GetAtributosNumericosDasLigacoesSelecionadas()
        {
            var ligacoesVisuais = Board.GetLigacoesVisuaisSelecionadas(true);

            var ligacoesVisuaisSomar = ligacoesVisuais.Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).ToList();

            foreach (var ligacaoVisual in ligacoesVisuais.Where(lig => lig.Multiplicidade != Multiplicidade.Multipla).ToList())
            {

                var ligacoesEntidadeIgual = LigacaoVisualHelper
                    .GetLigacoesMesmasEntidades(ligacaoVisual)
                    .Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).ToList();
                

                // Union drops entries that are equal under the default comparer, so a link reached
                // both directly and through a sibling is counted once.
                ligacoesVisuaisSomar = ligacoesVisuaisSomar.Union(ligacoesEntidadeIgual).ToList();
            }

            // Numeric attributes are taken from the underlying Ligacao models, not from the visual
            // links.
            return AtributoHelper.GetAtributosNumericos(ligacoesVisuaisSomar.Select(lig => lig.Ligacao).ToList());
        }

        #region Direcao, opcoes da soma, copiar/colar e bases marcadas

        /// <summary>
        /// Gives the links the direction ("-", "->", "<-" or "<->") and redraws them.
        /// </summary>
        private void AlterarDirecao(List<LigacaoVisual> ligacoesVisuais, string direcao)
        {
            // Each link gets the direction string, then its label is rebuilt and the link is
            // redrawn.
            foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
            {
                ligacaoVisual.Ligacao.Direcao = direcao;
                ligacaoVisual.InserirEtiqueta();
                ligacaoVisual.Desenhar();
            }
            // Set once after the loop, so it is set even when the list is empty.
            Board.Editado = true;
        }

        /// <summary>
        /// Reads the "com soma" options typed in a multiplicity submenu: the text boxes named Prefixo,
        /// Sufixo and CasasDecimais (not a number: -1, no rounding) and the thousands-separator box.
        /// </summary>
        private (string prefixo, string sufixo, int casasDecimais, bool pontoDeMilhar) GetOpcoesMultiplicidadeSoma(MenuItem miMultiplicidade)
        {
            // Takes the headers of direct MenuItem children only. Separators fall out, and
            // attribute items give string headers, which the type filters below skip.
            List<object> cabecalhos = miMultiplicidade.Items.OfType<MenuItem>().Select(mi => mi.Header).ToList();
            // Returns "" when no box has that name. A submenu without boxes therefore yields an
            // empty prefix, an empty suffix and -1 decimals.
            string Texto(string nome) => cabecalhos.OfType<TextBox>().FirstOrDefault(tb => tb.Name == nome)?.Text ?? "";
            // TryParse maps "3" to 3 and "" to -1. An unchecked or indeterminate (null) check box
            // gives false.
            return (Texto("Prefixo"), Texto("Sufixo"), int.TryParse(Texto("CasasDecimais"), out int casas) ? casas : -1,
                cabecalhos.OfType<CheckBox>().FirstOrDefault()?.IsChecked == true);
        }

        /// <summary>
        /// The selected entities and links kept by Copiar or Recortar for Colar.
        /// </summary>
        private (List<EntidadeVisual> entidades, List<LigacaoVisual> ligacoes) _itensCopiados = (new List<EntidadeVisual>(), new List<LigacaoVisual>());

        private void CopiarSelecionados()
        {
            // ToList takes a snapshot of the two selection lists. The lists are new, but they hold
            // the same visual objects that are on the board.
            _itensCopiados = (Board.GetEntidadesVisuaisSelecionadas().ToList(), Board.GetLigacoesVisuaisSelecionadas().ToList());
        }

        private void RecortarSelecionados()
        {
            // Copies first, because ExcluirSelecionados removes the selection; after it there
            // would be nothing left to copy.
            CopiarSelecionados();
            Board.ExcluirSelecionados();
            ColecaoDeItensAlterada();
        }

        /// <summary>
        /// Puts the copied items on the board; items already there (same entity or link) stay once.
        /// </summary>
        private void ColarSelecionados()
        {
            // Does nothing when both lists are empty. The lists are not cleared afterwards, so the
            // same items can be pasted again.
            if (!_itensCopiados.entidades.Any() && !_itensCopiados.ligacoes.Any()) return;
            Board.InserirDados(_itensCopiados.entidades, _itensCopiados.ligacoes);
            ColecaoDeItensAlterada();
        }

        /// <summary>
        /// The intelligence-base box of the context menus: whether the session searches (and deletes
        /// from) the intelligence base.
        /// </summary>
        private void CbBaseDeInteligencia_Checked(object sender, RoutedEventArgs e)
        {
            // Both this handler and the delete-menu handler below write the same App flag. An
            // indeterminate state counts as unchecked.
            App.PesquisarBaseCaseboard = ((CheckBox)sender).IsChecked == true;
        }

        private void CbExcluirDaBaseDeInteligencia_Checked(object sender, RoutedEventArgs e)
        {
            App.PesquisarBaseCaseboard = ((CheckBox)sender).IsChecked == true;
        }

        /// <summary>
        /// A temporary base's box (the base is the box's Tag): whether the session uses that base.
        /// </summary>
        private void CbExcluirDoBancoTemporario_Checked(object sender, RoutedEventArgs e)
        {
            // A box whose Tag is not a BancoTemporario is ignored, with no error.
            if (((CheckBox)sender).Tag is BancoTemporario bancoTemporario)
                bancoTemporario.SelecionadoSessaoCaseboard = ((CheckBox)sender).IsChecked == true;
        }

        /// <summary>
        /// The "show label" boxes of the entity and link formats, applied to the selection.
        /// </summary>
        private void CbMostrarEtiquetaEntidade_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Does nothing while _executarAcoes is false or when no entity is selected.
            if (!_executarAcoes) return;
            List<EntidadeVisual> entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
            if (!entidadesVisuais.Any()) return;
            // The undo entry is added before the new value is applied, while the old label setting
            // is still in place. It is skipped while AlterandoSelecaoBoard is set.
            if (!AlterandoSelecaoBoard)
                Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, null, AtributoVisual.MostrarEtiquetaEntidade);
            foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
            {
                entidadeVisual.ExibirEtiqueta = ((CheckBox)sender).IsChecked == true;
                entidadeVisual.Desenhar();
            }
            Board.Editado = true;
        }

        private void CbMostrarEtiquetaLigacao_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Same guards and undo order as the entity version, applied to the selected links.
            if (!_executarAcoes) return;
            List<LigacaoVisual> ligacoesVisuais = Board.GetLigacoesVisuaisSelecionadas();
            if (!ligacoesVisuais.Any()) return;
            if (!AlterandoSelecaoBoard)
                Board.DesfazerRefazer.AddAcaoVisual(null, ligacoesVisuais, AtributoVisual.MostrarEtiquetaLigacao);
            foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
            {
                ligacaoVisual.ExibirEtiqueta = ((CheckBox)sender).IsChecked == true;
                ligacaoVisual.Desenhar();
            }
            Board.Editado = true;
        }

        /// <summary>
        /// Gives each selected link its slot among the links between the same entities again and
        /// redraws it.
        /// </summary>
        private void AtualizarPosicaoDasLigacoesSelecionadas()
        {
            // Each selected link is given its slot again and redrawn, one link at a time.
            foreach (LigacaoVisual ligacaoVisual in Board.GetLigacoesVisuaisSelecionadas())
            {
                ligacaoVisual.AtualizarPosicaoVisualDaLigacao();
                ligacaoVisual.Desenhar();
            }
        }

        #endregion

        private void MiExcluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The using block ends, disposing WaitCursor, before the catch block shows any
                // error message.
                using (new WaitCursor())
                {
                    Board.ExcluirSelecionados();
                    ColecaoDeItensAlterada();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the deletion or the refresh is shown as a message rather than
                // propagated.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #region Multiplicidade

        private void MiMultipla_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarMultiplicidade(Multiplicidade.Multipla);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiDirecionada_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarMultiplicidade(Multiplicidade.Direcionada);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiUnica_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarMultiplicidade(Multiplicidade.Unica);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void tbCasasDecimais_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Matches text made only of non-digits, and such input is marked handled, which blocks
            // it. Example: "x" is blocked and "7" passes.
            Regex regex = new Regex(@"^[^0-9]+$");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void tbCasasDecimais_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked here at key level, alongside the text filter.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void MiDirecionadaComSoma_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Three silent guards: the sender must be a MenuItem, its Tag an AtributoModelo,
                // and its Parent the MenuItem that holds the option boxes.
                if (!(sender is MenuItem menuItem))
                {
                    return;
                }
                if (!(menuItem.Tag is AtributoModelo atributoModelo))
                {
                    return;
                }
                if (!(menuItem.Parent is MenuItem miMultiplicidade))
                {
                    return;
                }


                (var prefixo, var sufixo, var casasDecimaisComsoma, var pontoDeMilhar) = GetOpcoesMultiplicidadeSoma(miMultiplicidade);

                // Passes the chosen attribute and the formatting options; casasDecimaisComsoma is
                // -1 when the box was left empty.
                AlterarMultiplicidade(Multiplicidade.DirecionadaComSoma, atributoModelo, prefixo, sufixo, casasDecimaisComsoma, pontoDeMilhar);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mirrors MiDirecionadaComSoma_Click, reading options from the Unica com soma submenu and
        /// applying UnicaComSoma.
        /// </summary>
        private void MiUnicaComSoma_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is MenuItem menuItem))
                {
                    return;
                }
                if (!(menuItem.Tag is AtributoModelo atributoModelo))
                {
                    return;
                }
                if (!(menuItem.Parent is MenuItem miMultiplicidade))
                {
                    return;
                }

                (var prefixo, var sufixo, var casasDecimaisComsoma, var pontoDeMilhar) = GetOpcoesMultiplicidadeSoma(miMultiplicidade);

                AlterarMultiplicidade(Multiplicidade.UnicaComSoma, atributoModelo, prefixo, sufixo, casasDecimaisComsoma, pontoDeMilhar);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region AtualizarPosicoes

        // AtualizarPosicoes
        private void MiAtualizarPosicoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception while repositioning is shown as a message.
                AtualizarPosicaoDasLigacoesSelecionadas();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region EditarLigacao

        private void MiEditarLigacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Direct casts: a sender or Tag of another type throws InvalidCastException, which
                // the catch below shows as a message.
                MenuItem miSender = (MenuItem)sender;
                LigacaoVisual ligacaoVisual = (LigacaoVisual)miSender.Tag;

                Window window = new LigacaoEditar(ligacaoVisual);
                window.Owner = this;
                window.ShowDialog();
                // The label is rebuilt and the link redrawn only when the dialog returns true; a
                // cancelled dialog leaves the drawing unchanged.
                if (window.DialogResult == true)
                {
                    ligacaoVisual.InserirEtiqueta(null);
                    ligacaoVisual.Desenhar();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion EditarLigacao

        #region LigacaoIncluirCanto

        private void MiLigacaoIncluirCanto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem miSender = (MenuItem)sender;
                LigacaoVisual ligacao = (LigacaoVisual)miSender.Tag;

                // The corner is placed at the link's PontoClicado, the point recorded when the
                // link was clicked.
                CantoVisual novoCanto = new CantoVisual(ligacao, ligacao.PontoClicado);

                // The corner is added to the link first and then inserted into the board's virtual
                // board.
                ligacao.AdicionarCanto(Board, novoCanto);
                Board.BoardVisual.BoardVirtual.InserirCantoVisual(novoCanto);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion LigacaoIncluirCanto

        #region LigacaoSemDirecao

        private void MiLigacaoSemDirecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // "-" is the no-direction value; all currently selected links get it, not only the
                // one that was clicked.
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(true), "-");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #endregion
    }
}
