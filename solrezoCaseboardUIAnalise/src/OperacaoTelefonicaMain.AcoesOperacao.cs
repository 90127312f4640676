/*
 * Handles the commands and mouse events of the telephone-operations window. Ribbon commands
 * create, analyse and import operations, a drop on tvPastas moves folders, and right-clicks on the
 * targets tree build its context menu. The handlers share window state: the selection in tvPastas
 * and OperacaoSelecionada decide which operation a command acts on, and tviPastaRecortada and
 * tviPastaCopiada decide what ColarPasta pastes. Each event handler catches its exceptions and
 * shows the message in CbMessageBox instead of letting them escape. Editing a target writes the
 * result back into the tree item and into the selected operation's imported entities and calls,
 * then filters them again.
 */
using Microsoft.Win32;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Timers;
using Lang = _solrezo.Languages.Lang;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class OperacaoTelefonicaMain : ChromelessWindow
    {
        private void tvPastas_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // The drag payload is read as a TreeViewItem, so it is null when anything else was
                // dragged; in that case the drop only selects the folder under the cursor.
                TreeViewItem tviOriginal = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;


                TreeViewItem tviDestino = null;
                // The drop can land on the item itself or on its UCTreeviewItemHeader, whose
                // Parent is the owning item. Any other source returns early without marking the
                // event handled.
                if(e.Source is TreeViewItem)
                    tviDestino = e.Source as TreeViewItem;
                else if(e.Source is UCTreeviewItemHeader)
                    tviDestino = (e.Source as UCTreeviewItemHeader).Parent as TreeViewItem;
                if (tviDestino == null)
                    return;

                // The destination is selected even for drops that carry no tree item, so a drop
                // always moves the selection to the target folder.
                tviDestino.IsSelected = true;

                if (tviOriginal != null)
                {
                    // Dropping a folder onto itself is ignored.
                    if (tviOriginal == tviDestino)
                        return;

                    if (tviDestino != null)
                    {
                        // The drop is treated as a cut: clearing the copied folder and setting the
                        // cut one makes ColarPasta act on tviOriginal and paste it under the
                        // selected destination.
                        tviPastaCopiada = null;
                        tviPastaRecortada = tviOriginal;
                        tviDestino.IsSelected = true;
                        ColarPasta();
                    }
                }

                // Reporting no effect back to the drag source, and marking the event handled,
                // stops the drop from being processed again further up the tree.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnNova_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The dialog creates the new operation, and NovaOperacao is read only after it
                // closes with an OK result.
                NovosCasos NovosCasos = new NovosCasos
                {
                    Owner = this
                };

                if (!NovosCasos.ShowDialog().GetValueOrDefault())
                    return;

                object item = tvPastas.SelectedItem;

                // PastaID stays 0 unless the selected item is a folder, meaning a TreeViewItem
                // whose Tag is a PastaOperacoes. Zero is also the ID used below to refill the
                // tvMinhasOperacoes root.
                int PastaID = 0;
                TreeViewItem tviPasta = null;
                if (item != null && item is TreeViewItem)
                {
                    tviPasta = item as TreeViewItem;
                    PastaID = (tviPasta.Tag as PastaOperacoes).ID;
                }

                NovosCasos.NovaOperacao.PastaID = PastaID;

                // The folder link is stored before the operation is added to ListaOperacoes, so an
                // exception here leaves the in-memory list unchanged.
                OperacaoTelefonicaBO.InserirRelacaoPastaOperacao(NovosCasos.NovaOperacao.ID, PastaID, App.ConfiguracaoCaseboard.Conexao);


                ListaOperacoes.Add(NovosCasos.NovaOperacao);

                // Example: with an operation selected, PastaID is 0, the link is stored with
                // folder 0 and tvMinhasOperacoes is refilled. With folder 7 selected, only that
                // folder's item is refilled, with PastaID 7.
                if (item == null || item is OperacaoTelefonica)
                {
                    PreencherPastaComOperacoes(tvMinhasOperacoes, 0);
                    return;
                }
                PreencherPastaComOperacoes(tviPasta, PastaID);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnAnalise_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Folders are TreeViewItems and operations are other objects, so a selected folder
                // counts as no operation selected.
                if (tvPastas.SelectedItem is TreeViewItem)
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_operacao_foi_selecionada"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                if (tvPastas.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_operacao_foi_selecionada"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // At least one of the imported entities or imported calls must be loaded; when
                // both are null, nothing has been imported yet.
                if (OperacaoSelecionada.EntidadesImportadas == null && OperacaoSelecionada.LigacoesImportadas == null)
                {
                    CbMessageBox.Show(Lang.Message("Carregue_os_dados_para_abrir_a_analise_de_operacoes"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // The analysis window is shown modally, so this window waits until it closes.
                new AnaliseOperacoesTelefonicas(OperacaoSelecionada).ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void PreencherAtributosNaEntidade(EntidadeModelo entidadeModelo)
        {
            // The "Nome" attribute of the default "Caso Telefônico" entity is looked up so that
            // the entity attribute with the same Caseboard name can be skipped below.
            AtributoPadrao atributoAtual = OperacoesTelefonicasHelper.GetEntidadePadrao("Caso Telefônico").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");

            // Every change to stkDados goes through the application dispatcher, so the panel is
            // only modified on the UI thread even when this method runs on another thread.
            Application.Current.Dispatcher.Invoke(() => stkDados.Children.Clear());

            foreach (AtributoModelo atributoModelo in entidadeModelo.Atributos)
            {
                // The match compares the model attribute's Nome with the default attribute's
                // NomeNoCaseboard.
                if (atributoModelo.Nome == atributoAtual.NomeNoCaseboard)
                    continue;
                Application.Current.Dispatcher.Invoke(() => stkDados.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement));
            }

            // The common standard attributes are appended after the entity's own fields.
            List<AtributoModelo> ListaAtributosComuns = AtributoHelper.GetAtributosPadraoEntidade(true, true);

            foreach (AtributoModelo atributoModelo in ListaAtributosComuns)
            {
                Application.Current.Dispatcher.Invoke(() => stkDados.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement));
            }

            // Margins are set only after both groups of fields exist, so every field gets the same
            // spacing.
            foreach (FrameworkElement item in stkDados.Children)
            {
                Application.Current.Dispatcher.Invoke(() => item.Margin = new Thickness(20, 0, 40, 10));
            }

            stkDados.UpdateLayout();
            // Every field is disabled, which makes the panel a read-only view of the entity.
            foreach (UIElement item in stkDados.Children)
            {
                Application.Current.Dispatcher.Invoke(() => item.IsEnabled = false);
            }
        }
        private void btnAbrir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Title = Lang.Label("Selecione_o_Arquivo"),
                    Filter = "Text files|*.txt",
                    Multiselect = false
                };

                openFileDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnImportarDados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // If nothing is selected and OperacaoSelecionada is also null, this check passes
                // and the null check below shows the no-operation message instead.
                if (tvPastas.SelectedItem != OperacaoSelecionada)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_operacao_telefonica"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (tvPastas.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_operacao_foi_selecionada"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // The license check must pass before the importer opens.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Entities.Ferramenta.OperacoesTelefonicas, true))
                    return;

                // Show is not modal, so this handler continues while the importer is still open.
                new Importador(this).Show();

                // Forcing a collection, waiting for pending finalizers and collecting again also
                // reclaims objects that became unreachable only after their finalizers ran.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tabs and ribbons are filled first, before abas is handed to the ribbon area
                // control.
                PreencherAbasERibbons();

                UCRibbonAreaAbas ucRibbonAreaAbas = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource
                };
                // The new ribbon area replaces whatever borderTopo held before.
                borderTopo.Child = ucRibbonAreaAbas;

                // The folder tree is loaded with its root once the ribbon is in place.
                CarregarTreeViewPastasComRaiz();
                CarregarTreeviewAvosEnvolvidos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void CarregarTreeviewAvosEnvolvidos()
        {
        }

        private void TviAlvos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem tvi = (TreeViewItem)sender;

                if (tvi == null)
                    return;

                // The clicked item is selected first because the menu handlers, such as
                // btnEditarAlvo_Click, read tvAlvos.SelectedItem rather than the clicked item.
                tvi.IsSelected = true;

                ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();

                // Menu contents depend on Tag. A null Tag gives only Novo, Pesquisar and Importar.
                // An ItemAlvoEnvolvido gives those plus a separator, Editar and Excluir. Any other
                // Tag, such as a bare Entidade, gives only Editar and Excluir.
                if (tvi.Tag is ItemAlvoEnvolvido || tvi.Tag == null)
                {
                    MenuItem miNovo = ContextMenuHelper.CriarItem(Lang.Label("Novo"), contextMenu, "Alvo_OP");
                    // Each entry shows the first icon of its entity model and passes that model to
                    // the shared create handler. The Pesquisar entries below do the same for the
                    // search handler.
                    ContextMenuHelper.CriarItem(Lang.Label("Pessoa_Fisica"), miNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaFisica.Icones[0]), (s, e) => btnNovoAlvo_Click(s, e, OperacoesTelefonicasHelper.ModeloPessoaFisica));
                    ContextMenuHelper.CriarItem(Lang.Label("Pessoa_Juridica"), miNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaJuridica.Icones[0]), (s, e) => btnNovoAlvo_Click(s, e, OperacoesTelefonicasHelper.ModeloPessoaJuridica));
                    ContextMenuHelper.CriarItem(Lang.Label("Telefone"), miNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloTelefone.Icones[0]), (s, e) => btnNovoAlvo_Click(s, e, OperacoesTelefonicasHelper.ModeloTelefone));
                    ContextMenuHelper.CriarItem(Lang.Label("IMEI"), miNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloIMEI.Icones[0]), (s, e) => btnNovoAlvo_Click(s, e, OperacoesTelefonicasHelper.ModeloIMEI));
                    ContextMenuHelper.CriarItem(Lang.Label("ERB"), miNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloERB.Icones[0]), (s, e) => btnNovoAlvo_Click(s, e, OperacoesTelefonicasHelper.ModeloERB));
                    MenuItem miPesquisar = ContextMenuHelper.CriarItem(Lang.Label("Pesquisar"), contextMenu, "Acao_Pesquisar");
                    ContextMenuHelper.CriarItem(Lang.Label("Pessoa_Fisica"), miPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaFisica.Icones[0]), (s, e) => btnPesquisarAlvo_Click(s, e, OperacoesTelefonicasHelper.ModeloPessoaFisica));
                    ContextMenuHelper.CriarItem(Lang.Label("Pessoa_Juridica"), miPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaJuridica.Icones[0]), (s, e) => btnPesquisarAlvo_Click(s, e, OperacoesTelefonicasHelper.ModeloPessoaJuridica));
                    ContextMenuHelper.CriarItem(Lang.Label("Telefone"), miPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloTelefone.Icones[0]), (s, e) => btnPesquisarAlvo_Click(s, e, OperacoesTelefonicasHelper.ModeloTelefone));
                    ContextMenuHelper.CriarItem(Lang.Label("IMEI"), miPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloIMEI.Icones[0]), (s, e) => btnPesquisarAlvo_Click(s, e, OperacoesTelefonicasHelper.ModeloIMEI));
                    ContextMenuHelper.CriarItem(Lang.Label("ERB"), miPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloERB.Icones[0]), (s, e) => btnPesquisarAlvo_Click(s, e, OperacoesTelefonicasHelper.ModeloERB));

                    ContextMenuHelper.CriarItem(Lang.Label("Importar_de_um_caso"), contextMenu, "Importar_Dados", (s, e) => btnImportarAlvo_Click(s, null));
                }

                if (tvi.Tag != null)
                {
                    if (tvi.Tag is ItemAlvoEnvolvido)
                    {
                        ContextMenuHelper.CriarSeparador(contextMenu);
                    }

                    ContextMenuHelper.CriarItem(Lang.Label("Editar"), contextMenu, "Editar", (s, e) => btnEditarAlvo_Click(s, null));
                    ContextMenuHelper.CriarItem(Lang.Label("Excluir"), contextMenu, "Pasta_Excluir", (s, e) => btnRemoverAlvo_Click(s, null));
                }

                // The menu is opened directly through IsOpen. Marking the event handled keeps
                // ancestor tree items from handling the same right-click.
                contextMenu.IsOpen = true;

                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnEditarAlvo_Click(object s, object value)
        {
            try
            {
                TreeViewItem tviEntidade = null;

                tviEntidade = tvAlvos.SelectedItem as TreeViewItem;

                // A target's Tag holds either an ItemAlvoEnvolvido wrapper or a bare Entidade, and
                // both forms are unwrapped to the entity handed to the dialog.
                Entidade entidadeSelecionada = tviEntidade.Tag is ItemAlvoEnvolvido ? (tviEntidade.Tag as ItemAlvoEnvolvido)?.Entidade : tviEntidade.Tag as Entidade;


                // The dialog receives the discriminators of the involved targets together with the
                // entity to edit.
                AdicionarAlvo dialog = new AdicionarAlvo(CarregarListaDeDescriminadoresDosAlvosEnvolvidos(), entidadeSelecionada);

                if (!dialog.ShowDialog().GetValueOrDefault())
                    return;

                Entidade entidade = dialog.Entidade;

                // The result is written back in the same form the Tag already had, so wrapped
                // targets stay wrapped.
                if (tviEntidade.Tag is ItemAlvoEnvolvido)
                    (tviEntidade.Tag as ItemAlvoEnvolvido).Entidade = entidade;
                else
                    tviEntidade.Tag = entidade;
                // The header is rebuilt because it displays the entity it was created with.
                tviEntidade.Header = new UCTreeViewItemEntidadeLigacao(entidade, true);


                // The imported data is updated only when the operation's imported dictionary has a
                // key equal to the entity's IdBanco.
                if (OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == entidadeSelecionada.IdBanco))
                {
                    var propriedade = OperacaoSelecionada.EntidadesImportadas.FirstOrDefault(ent => ent.Key == entidadeSelecionada.IdBanco);
                    var entidadeDeTratamento = propriedade.Value;

                    // The entry is removed by its value's IdBanco, which is the key matched above.
                    // For example, key 42 is removed and the selected entity is then passed to
                    // AdicionarEntidadeNaLista.
                    OperacaoSelecionada.EntidadesImportadas.Remove(entidadeDeTratamento.IdBanco);
                    EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, entidadeSelecionada, "");
                    // Calls whose A or B end has the same IdBanco are repointed to the selected
                    // entity, so no imported call still refers to the replaced object.
                    if (OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeA.IdBanco == entidadeSelecionada.IdBanco))
                    {
                        foreach (Ligacao ligacao in OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeA.IdBanco == entidadeSelecionada.IdBanco))
                            ligacao.EntidadeA = entidadeSelecionada;
                    }
                    if (OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeB.IdBanco == entidadeSelecionada.IdBanco))
                    {
                        foreach (Ligacao ligacao in OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeB.IdBanco == entidadeSelecionada.IdBanco))
                            ligacao.EntidadeB = entidadeSelecionada;
                    }
                }
                // The imported data is filtered again whether or not an entry matched above.
                FiltrarDadosImportadosDicionario(OperacaoSelecionada.EntidadesImportadas, OperacaoSelecionada.LigacoesImportadas);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
