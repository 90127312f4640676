/*
 * Command and context-menu handlers for the chart analysis window. Statistic commands find the
 * first SfChart inside the selected chart and read its settings from the chart's Tag. Each one
 * flips a flag there and then calls the matching calculation. The tab commands check login or
 * licence first, then open a modal tool dialog. After it closes they rebuild the tree view, the
 * data tab and every chart on the canvas under a wait cursor. The "send" items collect the
 * entities and links selected in a chart. They either append them to the window that opened this
 * one and close, or start a new tool window with them.
 */
using _solrezo.UTILS;
using MathNet.Numerics;
using Microsoft.Win32;
using Newtonsoft.Json;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using System.Windows.Forms;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Documents;
using System.IO.Compression;
using System.Text.Json;
using System.Windows.Shapes;
using Rectangle = System.Windows.Shapes.Rectangle;
using Window = System.Windows.Window;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        #region EVENTOS


        /// <summary>
        /// Toggles the mean line for the selected chart. OperacaoMediaAtiva is flipped before
        /// CalculaMedia runs, so CalculaMedia is called both when the operation is switched on and
        /// when it is switched off, and always sees the new value.
        /// </summary>
        private void btnMedia_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                //EXECUTA OPERAÇÃO DE CÁLCULO DA MÉDIA
                if (GraficoSelecionado != null)
                {
                    // First() throws InvalidOperationException when the selected chart holds no
                    // SfChart. The catch below turns that into the same "insufficient data"
                    // message as a null selection.
                    SfChart ChartControl = GraficoSelecionado.FindVisualChildren<SfChart>().First();
                    // The chart's Tag is expected to hold its ConfiguracoesGrafico. Any other
                    // object makes this cast throw, which also lands in the catch.
                    ConfiguracoesGrafico Configuracoes = (ConfiguracoesGrafico)ChartControl.Tag;

                    // The if/else is a plain negation: a flag that is false becomes true on the
                    // first click and false again on the second.
                    if (Configuracoes.OperacaoMediaAtiva)
                    {
                        Configuracoes.OperacaoMediaAtiva = false;
                    }
                    else
                    {
                        Configuracoes.OperacaoMediaAtiva = true;
                    }

                    // Runs on every click, whatever the new state of the flag.
                    CalculaMedia(ChartControl);
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Dados_insuficientes_para_realizar_a_operacao"), Lang.Label("Grafico"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Sorry);
                }
            }
            catch (Exception)
            {
                // Any exception in this handler, including one raised inside CalculaMedia, is
                // reported only as insufficient data, so the real error text is not shown.
                CbMessageBox.Show(Lang.Message("Dados_insuficientes_para_realizar_a_operacao"), Lang.Label("Grafico"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Sorry);
            }
        }


        /// <summary>
        /// Same toggle-then-calculate pattern as the mean handler, using OperacaoMedianaAtiva and
        /// CalculaMediana.
        /// </summary>
        private void btnMediana_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                //EXECUTA OPERAÇÃO DE CÁLCULO DA MEDIANA
                if (GraficoSelecionado != null)
                {
                    SfChart ChartControl = GraficoSelecionado.FindVisualChildren<SfChart>().First();
                    ConfiguracoesGrafico Configuracoes = (ConfiguracoesGrafico)ChartControl.Tag;

                    if (Configuracoes.OperacaoMedianaAtiva)
                    {
                        Configuracoes.OperacaoMedianaAtiva = false;
                    }
                    else
                    {
                        Configuracoes.OperacaoMedianaAtiva = true;
                    }

                    CalculaMediana(ChartControl);
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Dados_insuficientes_para_realizar_a_operacao"), Lang.Label("Grafico"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Sorry);
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Dados_insuficientes_para_realizar_a_operacao"), Lang.Label("Grafico"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Same toggle-then-calculate pattern, using OperacaoModaAtiva and CalculaModa.
        /// </summary>
        private void btnModa_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                //EXECUTA OPERAÇÃO DE CÁLCULO DA MODA
                if (GraficoSelecionado != null)
                {
                    SfChart ChartControl = GraficoSelecionado.FindVisualChildren<SfChart>().First();
                    ConfiguracoesGrafico Configuracoes = (ConfiguracoesGrafico)ChartControl.Tag;

                    if (Configuracoes.OperacaoModaAtiva)
                    {
                        Configuracoes.OperacaoModaAtiva = false;
                    }
                    else
                    {
                        Configuracoes.OperacaoModaAtiva = true;
                    }

                    CalculaModa(ChartControl);
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Dados_insuficientes_para_realizar_a_operacao"), Lang.Label("Grafico"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Sorry);
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Dados_insuficientes_para_realizar_a_operacao"), Lang.Label("Grafico"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Same toggle-then-calculate pattern, using OperacaoDesvioPadraoAtiva and
        /// CalculaDesvioPadrao.
        /// </summary>
        private void btnDesvioPadrao_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                //EXECUTA OPERAÇÃO DE CÁLCULO DA DESVIO PADRÃO
                if (GraficoSelecionado != null)
                {
                    SfChart ChartControl = GraficoSelecionado.FindVisualChildren<SfChart>().First();
                    ConfiguracoesGrafico Configuracoes = (ConfiguracoesGrafico)ChartControl.Tag;

                    if (Configuracoes.OperacaoDesvioPadraoAtiva)
                    {
                        Configuracoes.OperacaoDesvioPadraoAtiva = false;
                    }
                    else
                    {
                        Configuracoes.OperacaoDesvioPadraoAtiva = true;
                    }

                    CalculaDesvioPadrao(ChartControl);
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Dados_insuficientes_para_realizar_a_operacao"), Lang.Label("Grafico"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Sorry);
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Dados_insuficientes_para_realizar_a_operacao"), Lang.Label("Grafico"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Unlike the other statistic handlers, this one neither reads the Tag nor flips a flag; it
        /// hands the chart straight to CalculaRegressao.
        /// </summary>
        private void btnRegrassaoLinear_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                //EXECUTA OPERAÇÃO DE CÁLCULO DA REGRASSÃO
                if (GraficoSelecionado != null)
                {
                    SfChart ChartControl = GraficoSelecionado.FindVisualChildren<SfChart>().First();

                    CalculaRegressao(ChartControl);
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Dados_insuficientes_para_realizar_a_operacao"), Lang.Label("Grafico"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Sorry);
                }
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Message("Dados_insuficientes_para_realizar_a_operacao"), Lang.Label("Grafico"),
                         MessageBoxBotao.OK,
                         MessageBoxImagem.Sorry);
            }
        }

        #region MENUS

        #region Abas

        /// <summary>
        /// Opens the visual search dialog, then refreshes everything that depends on the loaded
        /// data.
        /// </summary>
        private void btnAbrirPesquisaVisual_Executed(object sender, System.Windows.RoutedEventArgs e)
        {

            try
            {
                // Returning here still runs the finally block, so the cursor is set to Arrow even
                // though it was never changed to Wait.
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                PesquisaVisual PesquisaVisual1 = new PesquisaVisual(null, this);
                // ShowDialog blocks until the dialog closes, so the rebuild below sees whatever
                // data the search added.
                PesquisaVisual1.ShowDialog();

                // The wait cursor is set only after the dialog closes, so it does not hang over
                // the dialog while the user works in it.
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // The tree view and data tab are rebuilt before the charts are redrawn.
                MontarTreeViewEntidadeELigacoes();
                MontarAbaDeDados();

                // Only direct children of the canvas that are UCGrafico are visited.
                foreach (UCGrafico u in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    SfChart c = u.grdPrincipal.LocalizaChild<SfChart>();
                    // The as-cast gives null when the Tag is not a ConfiguracoesGrafico. The next
                    // line then throws, which ends the loop for the remaining charts, and the
                    // empty catch discards the exception.
                    ConfiguracoesGrafico conf = c.Tag as ConfiguracoesGrafico;

                    RemontarGrafico(c, conf.TipoGrafico,false);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The finally block restores the arrow cursor on every exit path: early return,
                // normal finish or swallowed exception.
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow as the visual search handler, using the scored visual search dialog.
        /// </summary>
        private void btnAbrirPesquisaVisualPontuada_Executed(object sender, System.Windows.RoutedEventArgs e)
        {

            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                PesquisaVisualPontuada PesquisaVisual1 = new PesquisaVisualPontuada(null, this);
                PesquisaVisual1.ShowDialog();

                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                MontarTreeViewEntidadeELigacoes();
                MontarAbaDeDados();

                foreach (UCGrafico u in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    SfChart c = u.grdPrincipal.LocalizaChild<SfChart>();
                    ConfiguracoesGrafico conf = c.Tag as ConfiguracoesGrafico;

                    RemontarGrafico(c, conf.TipoGrafico, false);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same flow as the visual search handler, using the quick search dialog, whose constructor
        /// takes only this window.
        /// </summary>
        private void btnAbrirPesquisaRapida_Executed(object sender, System.Windows.RoutedEventArgs e)
        {

            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                PesquisaRapida PesquisaRapida1 = new PesquisaRapida(this);
                PesquisaRapida1.ShowDialog();

                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                MontarTreeViewEntidadeELigacoes();
                MontarAbaDeDados();

                foreach (UCGrafico u in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    SfChart c = u.grdPrincipal.LocalizaChild<SfChart>();
                    ConfiguracoesGrafico conf = c.Tag as ConfiguracoesGrafico;

                    RemontarGrafico(c, conf.TipoGrafico, false);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Gated by the Importador licence check instead of login; after the import dialog closes,
        /// the same rebuild runs.
        /// </summary>
        private void btnAbrirImportador_Executed(object sender, System.Windows.RoutedEventArgs e)
        {

            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Importador))
                    return;

                Importador Importador1 = new Importador(this);

                Importador1.ShowDialog();

                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                MontarTreeViewEntidadeELigacoes();
                MontarAbaDeDados();

                foreach (UCGrafico u in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    SfChart c = u.grdPrincipal.LocalizaChild<SfChart>();
                    ConfiguracoesGrafico conf = c.Tag as ConfiguracoesGrafico;

                    RemontarGrafico(c, conf.TipoGrafico, false);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Checks the licence first and login second; either failure returns before the dialog
        /// opens, and the finally still resets the cursor.
        /// </summary>
        private void btnAbrirConjuntos_Executed(object sender, System.Windows.RoutedEventArgs e)
        {

            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos))
                    return;

                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                // The -1 first argument differs from the 0 used when sets are opened from the
                // context menu below.
                Conjuntos Conjuntos1 = new Conjuntos(-1,this);
                Conjuntos1.ShowDialog();

                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                MontarTreeViewEntidadeELigacoes();
                MontarAbaDeDados();

                foreach (UCGrafico u in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    SfChart c = u.grdPrincipal.LocalizaChild<SfChart>();
                    ConfiguracoesGrafico conf = c.Tag as ConfiguracoesGrafico;

                    RemontarGrafico(c, conf.TipoGrafico, false);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }



        #endregion Abas

        /// <summary>
        /// Duplicates a chart by round-tripping its settings through the serializer. The clone is
        /// rebuilt from the serialized form, using the custom palettes from
        /// App.ConfiguracaoCaseboard, rather than being the same instance as the original.
        /// </summary>
        private void cmDuplicar_Click(Object s, System.Windows.RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                UCGrafico chartControl = grafico.LocalizarParent<UCGrafico>();

                var ConfiguracaoClone = Serializador.DesserializarGraficoConfiguracoes(Serializador.SerializarGraficoConfig((ConfiguracoesGrafico)grafico.Tag), false, App.ConfiguracaoCaseboard.PaletasPersonalizadas);

                // Every duplicate is placed at (5, 5), not offset from the source chart, so
                // several duplicates stack on the same spot.
                ConfiguracaoClone.PosicaoX = 5;
                ConfiguracaoClone.PosicaoY = 5;

                // The clone is registered in the window's configuration list before its chart is
                // created on the canvas.
                Configuracoes.ListaConfiguracoes.Add(ConfiguracaoClone);

                CriarGraficoNoCanvas(ConfiguracaoClone, false);
            }
            catch (Exception)
            {
                // Any failure in serializing, deserializing or creating the chart shows only a
                // generic duplication error.
                CbMessageBox.Show(Lang.Message("Erro_ao_duplicar_o_grafico"), Lang.Label("Grafico"),
                        MessageBoxBotao.OK,
                        MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Sends the chart's selected entities and links to a data output window, once the
        /// temporary database licence check passes. There is no empty-selection check here, so the
        /// window can open with empty lists.
        /// </summary>
        private void cmItemEnviarParaBancoTemporario_Click(Object s, System.Windows.RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BancoTemporario))
                    return;

                (List<Entidade> entidades1, List<Ligacao> ligacoes1) = GetListasEntidadeELigacoesSelecionadas(grafico);

                // The output window is modeless and owned by this window, so WPF closes it
                // together with this one.
                Window SaidaDeDados = new SaidaDeDados(entidades1, ligacoes1, Ferramenta.Grafico);
                SaidaDeDados.Owner = this;
                SaidaDeDados.Show();
            }
            catch (Exception Ex)
            {
                // Unlike the statistic handlers, these menu handlers show the exception's own
                // message with an error icon.
                CbMessageBox.Show(Ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the same output window as the previous handler with the same arguments, but
        /// without any licence check.
        /// </summary>
        private void cmItemEnviarParaCheckin_Click(Object s, System.Windows.RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                (List<Entidade> entidades1, List<Ligacao> ligacoes1) = GetListasEntidadeELigacoesSelecionadas(grafico);

                Window SaidaDeDados = new SaidaDeDados(entidades1, ligacoes1, Ferramenta.Grafico);
                SaidaDeDados.Owner = this;
                SaidaDeDados.Show();

            }
            catch (Exception Ex)
            {
                CbMessageBox.Show(Ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends the selection to the sets tool, either by appending it to a calling sets window or
        /// by opening a new one.
        /// </summary>
        private void cmItemEnviarParaConjunto_Click(Object s, System.Windows.RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos))
                    return;

                (List<Entidade> entidades1, List<Ligacao> ligacoes1) = GetListasEntidadeELigacoesSelecionadas(grafico);

                // An empty selection is rejected with a warning only when both entities and links
                // are empty; one non-empty list is enough to continue.
                if (!entidades1.Any() && !ligacoes1.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                // When this window was opened from a sets window, the data is appended to that
                // window's lists. DialogResult is then set to true and this window closes, handing
                // control back to the caller.
                if (JanelaChamadora != null && JanelaChamadora is Conjuntos)
                {
                    var conj = JanelaChamadora as Conjuntos;
                    conj.listaEntidade.AddRange(entidades1);
                    conj.listaLigacao.AddRange(ligacoes1);
                    DialogResult = true;
                    this.Close();
                }
                else
                {
                    // Otherwise a new sets window is created, filled and shown modeless, with no
                    // owner.
                    Conjuntos conjuntos = new Conjuntos(0, null);

                    conjuntos.listaEntidade.AddRange(entidades1);
                    conjuntos.listaLigacao.AddRange(ligacoes1);

                    conjuntos.Show();


                }
            }
            catch (Exception Ex)
            {
                CbMessageBox.Show(Ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }



        }

        /// <summary>
        /// Same hand-back-or-open pattern for the temporal patterns tool, gated by its own licence.
        /// </summary>
        private void cmItemEnviarParaPadroesTemporais_Click(Object s, System.Windows.RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais))
                    return;

                (List<Entidade> entidades1, List<Ligacao> ligacoes1) = GetListasEntidadeELigacoesSelecionadas(grafico);

                if (!entidades1.Any() && !ligacoes1.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                // The caller receives the data through its EntidadesImportadas and
                // LigacoesImportadas lists before this window closes with DialogResult true.
                if (JanelaChamadora != null && JanelaChamadora is PadroesTemporais)
                {
                    var padroes = JanelaChamadora as PadroesTemporais;
                    padroes.EntidadesImportadas.AddRange(entidades1);
                    padroes.LigacoesImportadas.AddRange(ligacoes1);
                    DialogResult = true;
                    this.Close();                   
                }
                else
                {
                    // The new window receives both lists through its constructor instead of having
                    // them appended afterwards.
                    PadroesTemporais padraoTemporal = new PadroesTemporais(entidades1, ligacoes1);
                    padraoTemporal.Show();
                }
            }
            catch (Exception Ex)
            {
                CbMessageBox.Show(Ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same hand-back-or-open pattern for the map tool.
        /// </summary>
        private void cmItemEnviarParaMapa_Click(Object s, System.Windows.RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa))
                    return;

                (List<Entidade> entidades1, List<Ligacao> ligacoes1) = GetListasEntidadeELigacoesSelecionadas(grafico);

                if (!entidades1.Any() && !ligacoes1.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                if (JanelaChamadora != null && JanelaChamadora is MapaMain)
                {
                    // The selection is appended to the caller's _entidadesImportadas and
                    // _ligacoesImportadas lists before this window closes.
                    var board = JanelaChamadora as MapaMain;
                    board._entidadesImportadas.AddRange(entidades1);
                    board._ligacoesImportadas.AddRange(ligacoes1);
                    DialogResult = true;
                    this.Close();
                }
                else
                {
                    // A new map window is opened with null, the two lists and an empty string as
                    // arguments.
                    MapaMain Mapa = new MapaMain(null, entidades1, ligacoes1, "");
                    Mapa.Show();
                }
            }
            catch (Exception Ex)
            {
                CbMessageBox.Show(Ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same hand-back-or-open pattern for link analysis, gated by the AnaliseDeVinculos
        /// licence.
        /// </summary>
        private void CmItemEnviarParaBoard_Click(object sender, System.Windows.RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos))
                    return;

                (List<Entidade> entidades1, List<Ligacao> ligacoes1) = GetListasEntidadeELigacoesSelecionadas(grafico);

                if (!entidades1.Any() && !ligacoes1.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
                    return;
                }

                if (JanelaChamadora != null && JanelaChamadora is AnaliseDeVinculos)
                {
                    var board = JanelaChamadora as AnaliseDeVinculos;
                    // The data is inserted into the caller's board first, and then
                    // ColecaoDeItensAlterada is called on that window, before this window closes.
                    board.Board.InserirDados(entidades1, ligacoes1);
                    board.ColecaoDeItensAlterada();
                    DialogResult = true;
                    this.Close();
                }
                else
                {
                    // A new link analysis window is opened with the selected entities and links.
                    Window ArquivoVisualizacao = new AnaliseDeVinculos(entidades1, ligacoes1);
                    // Owned by the application's main window, not by this one, so closing this
                    // chart window does not close it.
                    ArquivoVisualizacao.Owner = App.Current.MainWindow; ;
                    ArquivoVisualizacao.Show();
                }
            }
            catch (Exception Ex)
            {
                CbMessageBox.Show(Ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens a new chart window built from the current selection. There is no empty-selection
        /// check, so it can open with empty lists.
        /// </summary>
        private void CmItemEnviarParaGrafico_Click(object sender, System.Windows.RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico))
                    return;

                (List<Entidade> entidades1, List<Ligacao> ligacoes1) = GetListasEntidadeELigacoesSelecionadas(grafico);


                GraficoMain graf = new GraficoMain(entidades1, ligacoes1);
                // Owned by this window, so WPF closes it when this window closes.
                graf.Owner = this;
                graf.Show();
            }
            catch (Exception Ex)
            {
                CbMessageBox.Show(Ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion MENUS
        #endregion
    }
}
