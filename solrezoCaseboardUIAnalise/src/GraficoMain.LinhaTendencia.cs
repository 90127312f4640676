/*
 * Supports the chart analysis window: it removes a chart from the canvas, fills the rich text
 * viewer from the grid selection, gathers rows from nested grid groups, shows which statistical
 * operations are on for the selected chart, and handles the trend line dropdown. Most trend line
 * handlers follow one path: find the first SfChart inside GraficoSelecionado, cast its Tag to
 * ConfiguracoesGrafico, change one setting there and call CalculaRegressao or RemoverRegressao to
 * redraw. That settings object on the chart's Tag is the shared state, so GraficoSelecionado must
 * be set before these handlers have any effect. Exceptions in the event handlers are shown to the
 * user in a message box.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {
        #region Metodos
        /// <summary>
        /// Removes the configuration whose Guid matches the control's GuidConfiguracao, then the
        /// chart control itself, then clears the selection. Any exception is caught and ignored, so
        /// steps that already ran stay done.
        /// </summary>
        private void ExcluirGraficoSelecionado(UCGrafico ucGrafico)
        {
            try
            {
                //Excluir essa configuração
                Configuracoes.ListaConfiguracoes.Remove(Configuracoes.ListaConfiguracoes.FirstOrDefault(x => x.Guid == ucGrafico.GuidConfiguracao));
                //Excluir o grafico visual
                cnvAreaGraficos.Children.Remove(ucGrafico);
                //Habilitar novamente o mouse apos o click
                ClipCursor(IntPtr.Zero);

                // With no chart selected, the trend line handlers and BotoesOperacaoAtivosInativos
                // do nothing until another chart is picked.
                GraficoSelecionado = null;
            }
            catch (Exception)
            {
                //Ignorar esse erro
            }
        }
        /// <summary>
        /// Picks the viewer content by how many grid rows are selected. One Entidade or Ligacao
        /// shows that item's attributes. Several rows show counts grouped by model. None clears the
        /// viewer. A single selected row of any other type leaves the viewer as it was.
        /// inserirDadosVazios only matters in the single item case.
        /// </summary>
        private void VisualizarDadoSelecionado(bool? inserirDadosVazios)
        {
            if (dtDados.SelectedItems.Count == 1)
            {
                if (dtDados.SelectedItems[0] is Entidade)
                {
                    VisualizarDadosDoItem(dtDados.SelectedItems[0] as Entidade, inserirDadosVazios);
                }
                else if (dtDados.SelectedItems[0] is Ligacao)
                {
                    VisualizarDadosDoItem(dtDados.SelectedItems[0] as Ligacao, inserirDadosVazios);
                }
            }
            else if (dtDados.SelectedItems.Count > 1)
            {
                VisualizarDadosAgrupados(); 
            }
            else
            {
                // Selecting everything and replacing it with empty text clears the whole
                // RichTextBox document.
                rtbVisualizadorDados.SelectAll();
                rtbVisualizadorDados.Selection.Text = "";
            }
        }

        /// <summary>
        /// Builds two attribute lists, first the ones of the item's own model, then the default
        /// ones for its kind (entity or link). It then writes one paragraph per visible attribute:
        /// the display name in bold followed by the value. For any other object type it returns
        /// before clearing, so the viewer keeps its old content.
        /// </summary>
        private void VisualizarDadosDoItem(object itemSelecionado, bool? inserirDadosVazios = false)
        {
            List<AtributoModelo> listaTodasColunasVerdadeiras = new List<AtributoModelo>();
            List<AtributoModelo> listaTodasColunasPadroes = new List<AtributoModelo>();

            if (itemSelecionado is Entidade)
            {
                listaTodasColunasVerdadeiras = EntidadeModeloHelper.GetAtributos(App.Modelo, ((Entidade)itemSelecionado).EntidadeModelo.Nome);
                listaTodasColunasPadroes = AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.Visivel).ToList();
            }
            else if (itemSelecionado is Ligacao)
            {
                listaTodasColunasVerdadeiras = LigacaoModeloHelper.GetAtributos(App.Modelo, ((Ligacao)itemSelecionado).LigacaoModelo.Nome);
                listaTodasColunasPadroes = AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.Visivel).ToList();
            }
            else
            {
                return;
            }
            // The viewer is cleared only after the type check, so earlier text is not lost for an
            // unsupported item.
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";

            // One parameter object is reused for every attribute in both loops. Only
            // AtributoModelo changes per attribute, so every value is fetched masked and as a
            // string.
            AtributoHelperGetParametros atributoHelperGetParametros = new AtributoHelperGetParametros() { AplicarMascara = true, RetornarComoString = true };

            foreach (var atr in listaTodasColunasVerdadeiras.Where(atr => atr.Visivel))
            {
                // A null result from GetValorAtributo becomes null through ?.ToString(). The
                // IsNullOrEmpty check below then treats it the same as an empty value.
                string? valor = string.Empty;
                atributoHelperGetParametros.AtributoModelo = atr;
                if (itemSelecionado is Entidade)
                {
                    valor = EntidadeHelper.GetValorAtributo((Entidade)itemSelecionado, atributoHelperGetParametros)?.ToString();
                }
                if (itemSelecionado is Ligacao)
                {
                    valor = LigacaoHelper.GetValorAtributo((Ligacao)itemSelecionado, atributoHelperGetParametros)?.ToString();
                }

                Paragraph objetoVirtualConnection = new Paragraph();
                objetoVirtualConnection.LineHeight = 7;
                objetoVirtualConnection.Inlines.Add(new Bold(new Run(atr.NomeExibicao + ": ")));
                // Example: an attribute shown as "Valor" with value "10" gives a paragraph "Valor:
                // 10". If the value is empty, a gray "Valor: " line is added only when
                // inserirDadosVazios is true. When it is false or null, the attribute is skipped.
                if (!string.IsNullOrEmpty(valor))
                {
                    objetoVirtualConnection.Inlines.Add(new Run(valor));
                    rtbVisualizadorDados.Document.Blocks.Add(objetoVirtualConnection);
                }
                else if (inserirDadosVazios == true)
                {
                    objetoVirtualConnection.Foreground = Brushes.DarkGray;
                    rtbVisualizadorDados.Document.Blocks.Add(objetoVirtualConnection);
                }
            }

            // The second pass appends the default attributes after the model's own ones, so they
            // always appear below them in the viewer.
            foreach (var atr in listaTodasColunasPadroes.Where(atr => atr.Visivel))
            {
                string? valor = string.Empty;
                atributoHelperGetParametros.AtributoModelo = atr;

                if (itemSelecionado is Entidade)
                {
                    valor = EntidadeHelper.GetValorAtributo((Entidade)itemSelecionado, atributoHelperGetParametros)?.ToString();
                }
                if (itemSelecionado is Ligacao)
                {
                    valor = LigacaoHelper.GetValorAtributo((Ligacao)itemSelecionado, atributoHelperGetParametros)?.ToString();
                }

                Paragraph objetoVirtualConnection = new Paragraph();
                objetoVirtualConnection.LineHeight = 7;
                objetoVirtualConnection.Inlines.Add(new Bold(new Run(atr.NomeExibicao + ": ")));
                if (!string.IsNullOrEmpty(valor))
                {
                    objetoVirtualConnection.Inlines.Add(new Run(valor));
                    rtbVisualizadorDados.Document.Blocks.Add(objetoVirtualConnection);
                }
                else if (inserirDadosVazios == true)
                {
                    objetoVirtualConnection.Foreground = Brushes.DarkGray;
                    rtbVisualizadorDados.Document.Blocks.Add(objetoVirtualConnection);
                }
            }
        }
        /// <summary>
        /// Clears the viewer and writes two sections. The first counts selected entities per model
        /// display name, the second counts selected links the same way. Each section gets a bold
        /// header before its first group only. A section with no rows of that kind therefore writes
        /// nothing, not even its header. Example: three selected entities of model A and one of
        /// model B give the header, then "A: 3" and "B: 1".
        /// </summary>
        private void VisualizarDadosAgrupados()
        {
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";

            bool primeiraExecucao = true;

            foreach (var item in dtDados.SelectedItems.OfType<Entidade>().GroupBy(ent => ent.EntidadeModelo.NomeExibicao).Select(gru => new ValueTuple<string, int>(gru.Key, gru.Count())))
            {
                if (primeiraExecucao)
                {
                    var paragh = new Paragraph();
                    paragh.LineHeight = 7;
                    paragh.Inlines.Add(new Bold(new Run(Lang.Label("Entidades_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(paragh);
                }
                var objetoVirtualConnection = new Paragraph();
                objetoVirtualConnection.LineHeight = 7;
                objetoVirtualConnection.Inlines.Add(new Run(item.Item1 + ": " + item.Item2));
                rtbVisualizadorDados.Document.Blocks.Add(objetoVirtualConnection);
                primeiraExecucao = false;
            }
            // Resetting the flag gives the link section its own header.
            primeiraExecucao = true;
            foreach (var item in dtDados.SelectedItems.OfType<Ligacao>().GroupBy(lig => lig.LigacaoModelo.NomeExibicao).Select(gru => new ValueTuple<string, int>(gru.Key, gru.Count())))
            {
                if (primeiraExecucao)
                {
                    var paragh = new Paragraph();
                    paragh.LineHeight = 7;
                    paragh.Inlines.Add(new Bold(new Run(Lang.Label("Ligacoes_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(paragh);
                }
                var objetoVirtualConnection = new Paragraph();
                objetoVirtualConnection.LineHeight = 7;
                objetoVirtualConnection.Inlines.Add(new Run(item.Item1 + ": " + item.Item2));
                rtbVisualizadorDados.Document.Blocks.Add(objetoVirtualConnection);
                primeiraExecucao = false;
            }
        }

        /// <summary>
        /// Walks the grid's groups recursively and collects their rows into itens. Subgroups are
        /// visited before the group's own Source, so a group that has both adds its subgroup rows
        /// first. Each group whose Source holds a list also has its key added to
        /// parametros.GruposSelecionados. Source must be null or a List&lt;object&gt;, because any
        /// other type makes the cast throw.
        /// </summary>
        private void GetLinhasDoGrupo(List<Group> grupos, List<object> itens, SelectionParameters parametros)
        {
            foreach (var gru in grupos)
            {
                if (gru.Groups != null)
                {
                    GetLinhasDoGrupo(gru.Groups, itens, parametros);
                }
                if ((List<object>)gru.Source != null)
                {
                    itens.AddRange((List<object>)gru.Source);
                    parametros.GruposSelecionados.Add(gru.Key.ToString());
                }
            }
        }

        /// <summary>
        /// Paints each of the four statistic buttons (mean, median, mode, standard deviation) dark
        /// gray when the matching flag in the chart settings is on, and transparent otherwise. It
        /// does nothing when no chart is selected or when the chart's Tag is null. First() throws
        /// if the selected control holds no SfChart.
        /// </summary>
        private void BotoesOperacaoAtivosInativos()
        {
            if (GraficoSelecionado != null)
            {
                var configuracoesDoGrafico = (ConfiguracoesGrafico)ObjetoVisualHelper.FindVisualChildren<SfChart>(GraficoSelecionado).First().Tag;
                if (configuracoesDoGrafico != null)
                {
                    botaoMedia.btnRibbon.Background = configuracoesDoGrafico.OperacaoMediaAtiva ? Brushes.DarkGray : Brushes.Transparent;
                    botaoMediana.btnRibbon.Background = configuracoesDoGrafico.OperacaoMedianaAtiva ? Brushes.DarkGray : Brushes.Transparent;
                    botaoModa.btnRibbon.Background = configuracoesDoGrafico.OperacaoModaAtiva ? Brushes.DarkGray : Brushes.Transparent;
                    botaoDesvioPadrao.btnRibbon.Background = configuracoesDoGrafico.OperacaoDesvioPadraoAtiva ? Brushes.DarkGray : Brushes.Transparent;
                }
            }
        }

        /// <summary>
        /// Guard for actions that need a selected chart. It warns the user and returns false when
        /// none is selected.
        /// </summary>
        private bool ValidarSelecaoDeGrafico()
        {
            if (GraficoSelecionado == null)
            {
                CbMessageBox.Show(Lang.Message("Selecione_um_grafico_na_tela_para_mudar_o_tipo_de_grafico"), Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }
            return true;
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Removes the trend line from the selected chart through RemoverRegressao and leaves its
        /// extension settings unchanged.
        /// </summary>
        private void BtnRemoverRegressao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.btnRemoverRegressao != null && GraficoSelecionado != null)
                {
                    SfChart primeiroChart = ObjetoVisualHelper.FindVisualChildren<SfChart>(GraficoSelecionado).First();
                    ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)primeiroChart.Tag;

                    RemoverRegressao(primeiroChart);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Extends the trend line one step further to the right and mirrors the new count in the
        /// text box. Setting that text raises TextChanged in WPF. That handler parses the same
        /// value, stores it and calls CalculaRegressao again.
        /// </summary>
        private void BtnExtenderDireitaMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.btnExtenderDireitaMais != null && GraficoSelecionado != null)
                {
                    SfChart primeiroChart = ObjetoVisualHelper.FindVisualChildren<SfChart>(GraficoSelecionado).First();
                    ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)primeiroChart.Tag;

                    configuracoesGrafico.LinhaTendenciaExtenderDireita += 1;
                    btnRegressaoDropDown.tbExtenderDireita.Text = configuracoesGrafico.LinhaTendenciaExtenderDireita.ToString();
                    CalculaRegressao(primeiroChart);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void BtnExtenderDireitaMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.btnExtenderDireitaMenos != null && GraficoSelecionado != null)
                {
                    SfChart primeiroChart = ObjetoVisualHelper.FindVisualChildren<SfChart>(GraficoSelecionado).First();
                    ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)primeiroChart.Tag;

                    // The check keeps the right extension from going below zero. At zero the click
                    // does nothing.
                    if ((configuracoesGrafico.LinhaTendenciaExtenderDireita - 1) >= 0)
                    {
                        configuracoesGrafico.LinhaTendenciaExtenderDireita -= 1;
                        btnRegressaoDropDown.tbExtenderDireita.Text = configuracoesGrafico.LinhaTendenciaExtenderDireita.ToString();
                        CalculaRegressao(primeiroChart);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs on every edit of the right extension box, including edits made by the plus and
        /// minus buttons. An empty or non-numeric text makes Convert.ToInt32 throw FormatException,
        /// which is shown in the message box. A negative number is ignored and the stored setting
        /// is kept.
        /// </summary>
        private void TbExtenderDireita_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.tbExtenderDireita != null && GraficoSelecionado != null)
                {
                    int valorDigitado = Convert.ToInt32(btnRegressaoDropDown.tbExtenderDireita.Text);

                    if (valorDigitado >= 0)
                    {
                        SfChart primeiroChart = ObjetoVisualHelper.FindVisualChildren<SfChart>(GraficoSelecionado).First();
                        ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)primeiroChart.Tag;

                        configuracoesGrafico.LinhaTendenciaExtenderDireita = valorDigitado;

                        CalculaRegressao(primeiroChart);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Cancels any typed text that IsTextAllowed rejects, so it never reaches the box.
        /// </summary>
        private void TbExtenderDireita_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.tbExtenderDireita != null)
                {
                    e.Handled = !IsTextAllowed(e.Text);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same flow as the right side: adds one to the left extension, updates its text box and
        /// recalculates. The text update again triggers TbExtenderEsquerda_TextChanged.
        /// </summary>
        private void BtnExtenderEsquerdaMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.btnExtenderEsquerdaMenos != null && GraficoSelecionado != null)
                {
                    SfChart primeiroChart = ObjetoVisualHelper.FindVisualChildren<SfChart>(GraficoSelecionado).First();
                    ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)primeiroChart.Tag;

                    configuracoesGrafico.LinhaTendenciaExtenderEsquerda += 1;
                    btnRegressaoDropDown.tbExtenderEsquerda.Text = configuracoesGrafico.LinhaTendenciaExtenderEsquerda.ToString();
                    CalculaRegressao(primeiroChart);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void BtnExtenderEsquerdaMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.btnExtenderEsquerdaMenos != null && GraficoSelecionado != null)
                {
                    SfChart primeiroChart = ObjetoVisualHelper.FindVisualChildren<SfChart>(GraficoSelecionado).First();
                    ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)primeiroChart.Tag;

                    // Zero is the lower bound for the left extension. A click at zero leaves the
                    // setting and the chart unchanged.
                    if ((configuracoesGrafico.LinhaTendenciaExtenderEsquerda - 1) >= 0)
                    {
                        configuracoesGrafico.LinhaTendenciaExtenderEsquerda -= 1;
                        btnRegressaoDropDown.tbExtenderEsquerda.Text = configuracoesGrafico.LinhaTendenciaExtenderEsquerda.ToString();
                        CalculaRegressao(primeiroChart);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Copies a typed non-negative left extension into the settings and recalculates. Parse
        /// errors, such as a cleared box, surface in the message box.
        /// </summary>
        private void TbExtenderEsquerda_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.tbExtenderEsquerda != null && GraficoSelecionado != null)
                {
                    int valorDigitado = Convert.ToInt32(btnRegressaoDropDown.tbExtenderEsquerda.Text);

                    if (valorDigitado >= 0)
                    {
                        SfChart primeiroChart = ObjetoVisualHelper.FindVisualChildren<SfChart>(GraficoSelecionado).First();
                        ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)primeiroChart.Tag;

                        configuracoesGrafico.LinhaTendenciaExtenderEsquerda = valorDigitado;

                        CalculaRegressao(primeiroChart);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Filters typed characters through IsTextAllowed in the same way as the right extension
        /// box.
        /// </summary>
        private void TbExtenderEsquerda_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.tbExtenderEsquerda != null)
                {
                    e.Handled = !IsTextAllowed(e.Text);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Stores the Content text of the chosen ComboBoxItem as the trend line dash style, then
        /// redraws through CalculaRegressao. The combo box items must be ComboBoxItem instances,
        /// and something must be selected, because both the cast and the Content access depend on
        /// it.
        /// </summary>
        private void CbRiscaTraco_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (btnRegressaoDropDown.cbRiscaTraco != null && GraficoSelecionado != null)
                {
                    ComboBox cbRiscaTraco = (ComboBox)sender;
                    SfChart primeiroChart = ObjetoVisualHelper.FindVisualChildren<SfChart>(GraficoSelecionado).First();
                    ConfiguracoesGrafico configuracoesGrafico = (ConfiguracoesGrafico)primeiroChart.Tag;

                    configuracoesGrafico.LinhaTendenciaTracado = ((ComboBoxItem)cbRiscaTraco.SelectedItem).Content.ToString();

                    CalculaRegressao(primeiroChart);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
