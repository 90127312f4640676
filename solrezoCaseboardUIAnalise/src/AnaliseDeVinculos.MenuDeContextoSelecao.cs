/*
 * Context-menu handlers for the link-analysis board: each reads the current selection from Board,
 * or option checkboxes nested in the clicked menu, and passes it on. Results go to board
 * operations (cut, copy, paste, delete, select, deselect, invert), edit dialogs, other tool
 * windows, or the Checkin dialog. Every handler wraps its work in try/catch and shows any
 * exception message in a CbMessageBox error box, so a failure never escapes the click event. The
 * Get* option readers work on the parent MenuItem of the clicked entry, so the option checkboxes
 * must be siblings of the action item in the same submenu.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    ///     Lógica interna para AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow
    {
        #region Recortar/copiar/colar

        /// <summary>
        /// Cut, copy and paste only delegate to the selection routines of this class. Any exception
        /// they raise is turned into an error message box instead of reaching the WPF dispatcher.
        /// </summary>
        private void MiRecortar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RecortarSelecionados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiCopiar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CopiarSelecionados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        private void MiColar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ColarSelecionados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Editar selecionados

        /// <summary>
        /// Opens the single-entity editor for the entity that was stored in the menu item's Tag
        /// when the context menu was built.
        /// </summary>
        private void MiEditarEntidade_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Both null-forgiving operators assume the sender is a MenuItem whose Tag holds an
                // EntidadeVisual. Any other sender throws here, and the catch block reports it.
                var entidadeVisual = ((sender as MenuItem)!.Tag as EntidadeVisual)!;
                // Owner = this keeps the modal editor centered over, and tied to, this analysis
                // window.
                Window entidadeEditar = new EntidadeEditar(entidadeVisual) { Owner = this };
                entidadeEditar.ShowDialog();
                // DialogResult is a nullable bool, so a dialog closed without confirming (false or
                // null) leaves the visual untouched.
                if (entidadeEditar.DialogResult == true)
                {
                    // The label is rebuilt first, then the visual is reinitialised, then it is
                    // redrawn. The redraw depends on the label and visual state prepared by the
                    // two calls before it.
                    entidadeVisual.InserirEtiqueta();
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar(-1, -1); // Passando -1 apenas para atualizar, foi trabalhoso mudar todo o código para separar coordenadas e atualização das entidadesvisuais.
                    // Connected link visuals are redrawn after the entity because their drawing
                    // depends on the entity visual that was just refreshed.
                    foreach (var ligacaoVisual in entidadeVisual.LigacoesVisuais)
                    {
                        ligacaoVisual.Desenhar(false);
                    }

                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiEditarSelecionados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Batch editing receives both the selected entities and the selected links, each
                // as a list taken at the moment of the click.
                List<EntidadeVisual> entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                List<LigacaoVisual> ligacoesVisuais = Board.GetLigacoesVisuaisSelecionadas(true);


                // ShowDialog blocks until the batch editor closes. Nothing is done here with its
                // result.
                Window analiseEditarLote = new EditarEmLote(entidadesVisuais, ligacoesVisuais) { Owner = this };
                analiseEditarLote.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Remover e mudar da seleção

        private void MiRemover_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // WaitCursor is disposed by the using block, so the busy cursor is restored even
                // if deletion throws.
                using (new WaitCursor())
                {
                    Board.ExcluirSelecionados();
                    // After the selected items are deleted, ColecaoDeItensAlterada is called to
                    // react to the changed item collection. It runs only if ExcluirSelecionados
                    // did not throw.
                    ColecaoDeItensAlterada();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Pega as opções no menu de contexto para selecionar
        /// </summary>
        /// <param name="miSelecionar"></param>
        /// <returns></returns>
        private (bool semDirecao, bool entrada, bool saida, bool bidirecionais) GetOpcoesSelecionar(MenuItem miSelecionar)
        {
            var semDirecao = false;
            var entrada = false;
            var saida = false;
            var bi = false;
            // Only submenu items whose Header is a CheckBox are examined. Plain action items, such
            // as the one that was clicked, are skipped.
            foreach (var checkbox in miSelecionar.Items
                .OfType<MenuItem>()
                .Where(mi => mi.Header is CheckBox)
                .Select(mi => mi.Header))
            {
                // Options are matched by the checkbox's x:Name. An unrecognised name is ignored,
                // and a missing checkbox leaves its flag false.
                switch (((Control)checkbox).Name)
                {
                    case "cbSelecionarSemDirecao":
                        // IsChecked is bool?, so comparing with true treats both unchecked and
                        // indeterminate as false. For example, if only cbSelecionarEntradas and
                        // cbSelecionarBidirecionais are ticked, the result is (false, true, false,
                        // true).
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            semDirecao = true;
                        break;
                    case "cbSelecionarEntradas":
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            entrada = true;
                        break;
                    case "cbSelecionarSaidas":
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            saida = true;
                        break;
                    case "cbSelecionarBidirecionais":
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            bi = true;
                        break;
                }
            }

            return (semDirecao, entrada, saida, bi);
        }

        /// <summary>
        /// Pega as opções no menu de contexto para explodir o banco de dados
        /// </summary>
        /// <param name="miExplodir"></param>
        /// <returns></returns>
        private (bool BaseDeInteligencia, bool BasesIntegradas, bool BancoTemporario, bool EnriquecimentoDeDados) GetOpcoesSelecionarBancosExplodir(MenuItem miExplodir)
        {
            var bdInteligencia = false;
            var bdIntegradas = false;
            var bdTemporario = false;
            var enriquecer = false;
            // Reads the same kind of checkbox submenu as GetOpcoesSelecionar, but maps four
            // database-source names to flags. Each flag is set only when its checkbox exists and
            // IsChecked is exactly true.
            foreach (var checkbox in miExplodir.Items
                .OfType<MenuItem>()
                .Where(mi => mi.Header is CheckBox)
                .Select(mi => mi.Header))
            {
                switch (((Control)checkbox).Name)
                {
                    case "BaseInteligencia":
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            bdInteligencia = true;
                        break;
                    case "BasesIntegradas":
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            bdIntegradas = true;
                        break;
                    case "BancoTemporario":
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            bdTemporario = true;
                        break;
                    case "EnriquecimentoDeDados":
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            enriquecer = true;
                        break;
                }
            }

            return (bdInteligencia, bdIntegradas, bdTemporario, enriquecer);
        }


        /// <summary>
        /// Pega as opções no menu de contexto para ligações em comum
        /// </summary>
        /// <param name="miLigacoesEmComum"></param>
        /// <returns></returns>
        private (bool BaseDeInteligencia, bool BasesIntegradas, bool BancoTemporario) GetOpcoesSelecionarLigacoesOuVizinhosEmComum(MenuItem miLigacoesEmComum)
        {
            var bdInteligencia = false;
            var bdIntegradas = false;
            var bdTemporario = false;
            // Same pattern with three database-source checkboxes. An "EnriquecimentoDeDados"
            // checkbox in this submenu would be ignored, because no case matches it.
            foreach (var checkbox in miLigacoesEmComum.Items
                .OfType<MenuItem>()
                .Where(mi => mi.Header is CheckBox)
                .Select(mi => mi.Header))
            {
                switch (((Control)checkbox).Name)
                {
                    case "BaseInteligencia":
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            bdInteligencia = true;
                        break;
                    case "BasesIntegradas":
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            bdIntegradas = true;
                        break;
                    case "BancoTemporario":
                        if ((((CheckBox)checkbox).IsChecked) == true)
                            bdTemporario = true;
                        break;
                }
            }

            return (bdInteligencia, bdIntegradas, bdTemporario);
        }

        /// <summary>
        /// Seleciona ligações das entidades selecionadas
        /// </summary>
        private void MiSelecionarLigacoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The direction option checkboxes live in the same submenu as the clicked item, so
                // that submenu is the clicked item's Parent. If the parent is not a MenuItem, the
                // click does nothing.
                if (((sender as MenuItem)!.Parent as MenuItem) is not { } miSelecionar) return;
                // The four flags choose which link directions the selection applies to. With all
                // four false, no direction is requested.
                var (semDirecao, entrada, saida, bidirecionais) = GetOpcoesSelecionar(miSelecionar);
                SelecionarLigacoesDasEntidades(semDirecao, entrada, saida, bidirecionais);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Seleciona ligações e terminações das entidades selecionadas
        /// </summary>
        private void MiSelecionarLigacoesETerminacoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Like the plain link selection, but the call below also selects the entities at
                // the other end of the matching links.
                if (((sender as MenuItem)!.Parent as MenuItem) is not { } miSelecionar) return;
                var (semDirecao, entrada, saida, bidirecionais) = GetOpcoesSelecionar(miSelecionar);
                // The four extra arguments are always passed as true from this menu entry. Only
                // the direction flags come from the checkboxes.
                SelecionarLigacoesETerminacoesDasEntidades(semDirecao, entrada, saida, bidirecionais, true, true, true, true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Seleciona ligações entre as entidades selecionadas
        /// </summary>
        private void MiSelecionarLigacoesEntreSelecionados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the same submenu options, but limits the operation to links whose two ends
                // are both already selected entities.
                if (((sender as MenuItem)!.Parent as MenuItem) is not { } miSelecionar) return;
                var (semDirecao, entrada, saida, bidirecionais) = GetOpcoesSelecionar(miSelecionar);
                SelecionarLigacoesEntreSelecionados(semDirecao, entrada, saida, bidirecionais);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        #region Remover seleção

        /// <summary>
        /// Desseleciona as ligações conforme as opções selecionadas no menu de contexto
        /// </summary>
        private void MiRemoverSelecaoDasLigacoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The removal options come from checkboxes in the submenu that contains the
                // clicked item, read the same way as for selection.
                if (((sender as MenuItem)!.Parent as MenuItem) is not { } miDesSelecionar) return;
                var (semDirecao, entrada, saida, bidirecionais) = GetOpcoesSelecionar(miDesSelecionar);

                // Only links attached to currently selected entities are considered. A selected
                // link between two unselected entities keeps its selection.
                foreach (var entSel in Board.GetEntidadesVisuaisSelecionadas())
                {
                    // The selected links are copied with ToList before the loop, so
                    // RemoverDaSelecao can change selection state without disturbing this
                    // enumeration.
                    foreach (var ligSel in entSel.LigacoesVisuais.Where(lig => lig.Selecionado == true).ToList())
                    {
                        // Undirected links ("-") are removed whenever the "no direction" option is
                        // on, whichever end entSel is.
                        if ((ligSel.Ligacao.Direcao == "-") && semDirecao)
                        {
                            Board.RemoverDaSelecao(ligSel);
                        }
                        else if ((ligSel.EntidadeVisualA == entSel) && (ligSel.Ligacao.Direcao == "<-") && entrada)
                        {
                            // Incoming means the arrow points at entSel. With "<-" that is the
                            // case when entSel is end A.
                            Board.RemoverDaSelecao(ligSel);
                        }
                        else if ((ligSel.EntidadeVisualB == entSel) && (ligSel.Ligacao.Direcao == "->") && entrada)
                        {
                            // With "->" the arrow points at end B, so the link is incoming for
                            // entSel when entSel is B.
                            Board.RemoverDaSelecao(ligSel);
                        }
                        else if ((ligSel.EntidadeVisualA == entSel) && (ligSel.Ligacao.Direcao == "->") && saida)
                        {
                            // Outgoing is the mirror case: "->" leaving end A.
                            Board.RemoverDaSelecao(ligSel);
                        }
                        else if ((ligSel.EntidadeVisualB == entSel) && (ligSel.Ligacao.Direcao == "<-") && saida)
                        {
                            // "<-" leaving end B also counts as outgoing for entSel. For example,
                            // if entSel is B and the direction is "<-", only the saida option
                            // removes the link.
                            Board.RemoverDaSelecao(ligSel);
                        }
                        else if ((ligSel.Ligacao.Direcao == "<->") && bidirecionais)
                        {
                            // Bidirectional links ("<->") are matched by the bidirectional option
                            // alone. The else-if chain stops at the first branch that matches, so
                            // each link is removed at most once per entity.
                            Board.RemoverDaSelecao(ligSel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Desseleciona todas as entidades, uma por uma, para excluir também as ligações entre elas.
        /// </summary>
        private void MiRemoverSelecaoDasEntidades_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selection is copied with ToList, so removing entities one by one does not
                // alter the collection being looped over. Removing each entity separately also
                // lets the board drop the links between them, as the summary describes.
                foreach (var ent in Board.GetEntidadesVisuaisSelecionadas().ToList())
                {
                    Board.RemoverDaSelecao(ent);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #endregion

        #region Inverter seleção

        /// <summary>
        /// Inverte a seleção dos itens do board.
        /// </summary>
        private void MiInverterSelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Delegates to InverterSelecao. Only the error reporting is added here.
                InverterSelecao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion


        #region Enviar Selecionados para...

        #region Board

        /// <summary>
        /// Envia as entidades e ligações selecionadas para um novo diagrama (AnaliseDeVinculos);
        /// </summary>
        private void MiEnviarSelecionadosParaNovoDiagrama_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This list is extended below with link endpoints, so it must be a mutable list
                // and not a read-only view.
                var entidadesVisuaisSelecionadas = Board.GetEntidadesVisuaisSelecionadas();
                var ligacoesVisuaisSelecionadas = Board.GetLigacoesVisuaisSelecionadas(false);

                
                //Certificando que as entidades das ligações também serão enviadas
                foreach (var ligVis in ligacoesVisuaisSelecionadas)
                {
                    // A link can only be rebuilt if both of its ends are present. Missing ends are
                    // added even if they were not selected, and Contains prevents duplicates when
                    // several links share an entity.
                    if (!entidadesVisuaisSelecionadas.Contains(ligVis.EntidadeVisualA))
                        entidadesVisuaisSelecionadas.Add(ligVis.EntidadeVisualA);
                    if (!entidadesVisuaisSelecionadas.Contains(ligVis.EntidadeVisualB))
                        entidadesVisuaisSelecionadas.Add(ligVis.EntidadeVisualB);
                }


                //Serializando e deserializando as entidades e ligações selecionadas
                var entidadesVisuaisSelecionadasSerializadas =
                    Serializador.SerializarEntidadesVisuais(entidadesVisuaisSelecionadas);
                var ligacoesVisuaisSelecionadasSerializadas =
                    Serializador.SerializarLigacoesVisuais(ligacoesVisuaisSelecionadas);

                // Entities are deserialized first because link deserialization receives the
                // resulting entity list and resolves its endpoints against those new objects, not
                // against the ones on this board.
                var listaEntidadesVisuaisSelecionadas =
                    Serializador.DesserializarEntidadesVisuais(entidadesVisuaisSelecionadasSerializadas);
                var ligacoesVisuaisSelecionadasDeserializadas =
                    Serializador.DesserializarLigacoesVisuais(ligacoesVisuaisSelecionadasSerializadas,
                        listaEntidadesVisuaisSelecionadas);


                //Abrindo nova janela com as entidades e ligações deserializados
                Window analiseDeVinculos = new AnaliseDeVinculos(listaEntidadesVisuaisSelecionadas,
                    ligacoesVisuaisSelecionadasDeserializadas) { Owner = Application.Current.MainWindow };
                // The new diagram is owned by the application's main window rather than this one,
                // and Show makes it modeless, so both boards stay usable at once.
                analiseDeVinculos.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Envia os itens selecionados para o Gráfico.
        /// </summary>
        private void MiEnviarSelecionadosParaGrafico_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each tool checks the license first and returns quietly if it is not allowed. The
                // true argument is passed on to the license check.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico, true)) return;

                // The chart receives the underlying Entidade and Ligacao models rather than the
                // visuals. Only links with Multiplicidade.Multipla are sent, so links of any other
                // multiplicity in the selection are left out.
                new GraficoMain(Board.GetEntidadesVisuaisSelecionadas().Select(ent => ent.Entidade).ToList(),
                    Board.GetLigacoesVisuaisSelecionadas(true).Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Select(lig => lig.Ligacao).ToList()).Show();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Envia os itens selecionados para o Mapa.
        /// </summary>
        private void MiEnviarSelecionadosParaMapa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa, true)) return;

                // The map gets the same entity list and Multipla-only link list as the chart, plus
                // a null first argument and an empty string last argument.
                new MapaMain(null,
                    Board.GetEntidadesVisuaisSelecionadas().Select(ent => ent.Entidade).ToList(),
                    Board.GetLigacoesVisuaisSelecionadas(true).Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Select(lig => lig.Ligacao).ToList(), "").Show();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Envia os itens selecionados para o Padrões Temporais.
        /// </summary>
        private void MiEnviarSelecionadosParaPadroesTemporais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais, true)) return;

                // The temporal-patterns window also receives this window as an argument, and is
                // opened modeless like the chart and map.
                new PadroesTemporais(Board.GetEntidadesVisuaisSelecionadas().Select(ent => ent.Entidade).ToList(),
                    Board.GetLigacoesVisuaisSelecionadas(true).Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Select(lig => lig.Ligacao).ToList(), this).Show();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Envia os rostos das entidades selecionadas para o Reconhecimento Facial.
        /// </summary>
        private void MiEnviarSelecionadosParaReconhecimentoFacial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ReconhecimentoFacial, true)) return;
                // Face recognition receives the selected visuals themselves, and the helper
                // decides which faces to take from them.
                EnviarParaReconhecimentoFacial(Board.GetEntidadesVisuaisSelecionadas(), Board.GetLigacoesVisuaisSelecionadas(true));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Envia as digitais selecionadas para o Reconhecimento de Digitais.
        /// </summary>
        private void MiEnviarSelecionadosParaReconhecimentoDigital_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ReconhecimentoDigitais, true)) return;
                // Fingerprint recognition gets the same visual lists. The helper chooses which
                // fingerprints from them are sent.
                EnviarParaReconhecimentoDeDigitais(Board.GetEntidadesVisuaisSelecionadas(), Board.GetLigacoesVisuaisSelecionadas(true));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Envia as selecionadas para Conjuntos.
        /// </summary>
        private void MiEnviarSelecionadosParaConjunto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos, true)) return;
                // Unlike the other tools, Conjuntos reads the selection inside
                // EnviarDadosParaConjuntos. The true argument is passed on unchanged.
                EnviarDadosParaConjuntos(true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Envia as entidades e ligações selecionadas para o Checkin.
        /// </summary>
        private void MiEnviarSelecionadosParaCheckin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The normal check-in needs a logged-in user. The temporary-database variant below
                // does not make this check.
                if (!App.VerificaSeUsuarioEstaLogado()) return;

                // The link list is kept in a local variable because the same Ligacao objects are
                // updated with database ids after the dialog closes.
                List<Ligacao> listaLigacoes =
                    Board.GetLigacoesVisuaisSelecionadas(true).Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Select(lig => lig.Ligacao).ToList();
                Checkin checkin = new Checkin(Board.GetEntidadesVisuaisSelecionadas().Select(ent => ent.Entidade), listaLigacoes, Ferramenta.AnaliseDeVinculos) { Owner = this };
                // ShowDialog blocks until the check-in finishes, so _ligacaoCheckin holds its
                // final results when the loop below runs.
                checkin.ShowDialog();


                //após as ligações serem criadas no banco, recombina-se as ligações criadas com as ligações informadas caso haja erro
                //caso todas as ligações sejam salvas, essa etapa redundante não causa problemas
                foreach (Ligacao ligacao in listaLigacoes)
                {
                    // Links are matched to check-in results by HashDiscriminadores, not by
                    // reference. The null-forgiving operator assumes every sent link has a result
                    // with the same hash; otherwise the exception goes to the catch block and is
                    // shown.
                    ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)!.Ligacao.IdBanco;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Envia as entidades e ligações selecionadas para o Checkin, direciona os dados a serem enviados para o banco temporário.
        /// </summary>
        private void MiEnviarSelecionadosParaCheckinBancoTemporario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<Ligacao> listaLigacoes =
                    Board.GetLigacoesVisuaisSelecionadas(true).Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Select(lig => lig.Ligacao).ToList();
                // The extra null and true arguments are what distinguish this call from the normal
                // check-in, which the summary says targets the temporary database.
                Checkin checkin = new Checkin(Board.GetEntidadesVisuaisSelecionadas().Select(ent => ent.Entidade), listaLigacoes, Ferramenta.AnaliseDeVinculos, null, true) { Owner = this };
                checkin.ShowDialog();


                //após as ligações serem criadas no banco, recombina-se as ligações criadas com as ligações informadas caso haja erro
                //caso todas as ligações sejam salvas, essa etapa redundante não causa problemas
                foreach (Ligacao ligacao in listaLigacoes)
                {
                    // Same id write-back as the normal check-in: each sent link takes IdBanco from
                    // the result with the same discriminator hash.
                    ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)!.Ligacao.IdBanco;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #endregion

        #region Base de dados integrada
        /// <summary>
        /// Toggles a parent "integrated databases" checkbox. Unticking it clears and remembers the
        /// ticked child databases, and ticking it again restores them.
        /// </summary>
        private void CbBaseIntegrada_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checkbox is the Header of a MenuItem, so its logical Parent is that
                // MenuItem, and the child database options are in mi.Items.
                if (sender is not CheckBox cbIntegrada) return;
                if (cbIntegrada.Parent is not MenuItem mi) return;
                // The handler runs for both states. IsChecked == false means the parent checkbox
                // was just unticked.
                if (cbIntegrada.IsChecked == false)
                {
                    // This list records which child databases were ticked, so they can be
                    // re-ticked later.
                    List<int> opcoesConectadas = new List<int>();

                    foreach (var menuItemOpcaoIntegrada in mi.Items.OfType<MenuItem>())
                    {
                        if (menuItemOpcaoIntegrada.Header is not CheckBox) continue;
                        CheckBox? cb = (CheckBox)menuItemOpcaoIntegrada.Header;
                        if (cb.IsChecked == true)
                        {
                            // Each child checkbox's Tag must hold a boxed int database id. Any
                            // other Tag makes this cast throw.
                            opcoesConectadas.Add((int)cb.Tag);
                        }

                        // Every child checkbox is cleared, whether or not it was ticked, so no
                        // integrated database stays active while the parent is off.
                        cb.IsChecked = false;
                    }

                    // The remembered ids are stored in the parent checkbox's own Tag. For example,
                    // if children tagged 3 and 7 were ticked, Tag becomes [3, 7].
                    cbIntegrada.Tag = opcoesConectadas;
                }
                else // Se o checkbox estiver marcado
                {
                    // With nothing remembered yet (the Tag is not a List<int>), ticking the parent
                    // restores nothing and leaves the children as they are.
                    if (cbIntegrada.Tag is not List<int> opcoesConectadas) return;
                    // Each remembered id is looked up among the submenu items by its Tag and that
                    // checkbox is ticked again. The lookup assumes every item's Header is a
                    // CheckBox with an int Tag.
                    foreach (var idBaseConectada in opcoesConectadas)
                    {
                        ((CheckBox)mi.Items.OfType<MenuItem>()
                            .FirstOrDefault(mi => (int)((CheckBox)mi.Header).Tag == idBaseConectada)!.Header).IsChecked =
                            true;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion
    }
}
