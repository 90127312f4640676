/*
 * Loads a chart's saved visual settings into its settings dropdown and connects every editing
 * control to a handler that changes that same chart. The chart is found inside the chart user
 * control, and its Tag supplies the ConfiguracoesGrafico whose values fill the title, X axis, Y
 * axis, label, legend, watermark and palette controls. Each control is given its current value
 * first and only then subscribed, so the handler added here does not receive that initial
 * assignment. The lambdas capture the chart, and some also capture the settings control, so the
 * handlers can reach both. AbrindoPropriedades is held true while the controls are filled and is
 * reset in the finally block.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Brushes = System.Windows.Media.Brushes;
using TextBox = System.Windows.Controls.TextBox;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Called with the chart user control and its window. It reads the configuration from the
        /// chart found in grdPrincipal and pushes each value into the matching control of the
        /// UCGraficoConfiguracoes shown in ddwConfiguracoes. Then it subscribes that control's
        /// change event. Every step runs inside one try block, so the first failure stops all the
        /// steps after it.
        /// </summary>
        private void PreencherDropDownConfiguracoesVisuais(object s, RoutedEventArgs e, UCGrafico ucGrafico, GraficoMain janelaGrafico)
        {
            try
            {
                // The flag is raised on the window that was passed in before any control is
                // touched, and it stays raised through every assignment below.
                janelaGrafico.AbrindoPropriedades = true;

                // The chart is looked up as a descendant of grdPrincipal. If the result is null,
                // the Tag access on the next line throws, and the catch block reports it in a
                // message box.
                SfChart? grafico = ucGrafico.grdPrincipal.LocalizaChild<SfChart>();
                // The chart's Tag holds the settings object that every control below reads from.
                // If the Tag holds another type, the cast throws before any control is filled.
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

                // The dropdown's Content has to be the settings user control, because all the
                // controls named below belong to it.
                UCGraficoConfiguracoes ucConfiguracoes = (UCGraficoConfiguracoes)ucGrafico.ddwConfiguracoes.Content;

                // Título do gráfico
                ucConfiguracoes.tbNomeGrafico.Text = ((TextBlock)grafico.Header).Text;
                // The handler gets the chart through the lambda's closure rather than through the
                // event arguments. The same pattern is used for every subscription in this method.
                ucConfiguracoes.tbNomeGrafico.TextChanged += (a, j) => TbNomeGrafico_TextChanged(a, j, grafico);

                // Fonte
                ucConfiguracoes.cbNomeFonte.FontFamily = config.TituloFonte;
                // A font item is chosen by comparing each ComboBoxItem's text with the font
                // family's ToString(). For example, a TituloFonte of "Arial" selects the item
                // whose Content is "Arial". If no item matches, FirstOrDefault returns null and
                // nothing is selected.
                ucConfiguracoes.cbNomeFonte.SelectedItem = ucConfiguracoes.cbNomeFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == config.TituloFonte.ToString());
                // The subscription comes after SelectedItem is set, so the initial selection made
                // above does not reach this handler.
                ucConfiguracoes.cbNomeFonte.SelectionChanged += (k, l) => CbNomeFonte_SelectionChanged(k, l, grafico);

                // Itálico
                ucConfiguracoes.btnItalico.Background = config.TituloItalico ? Brushes.Gray : Brushes.Transparent;
                // The button's background acts as the on/off indicator: gray when the title is
                // italic, transparent when it is not. The click handler gets the chart so that it
                // can change it.
                ucConfiguracoes.btnItalico.Click += (m, n) => BtnItalico_Click(m, n, grafico);

                // Negrito
                ucConfiguracoes.btnNegrito.Background = config.TituloNegrito ? Brushes.Gray : Brushes.Transparent;
                // The bold toggle uses the same gray-or-transparent background convention as the
                // italic button above.
                ucConfiguracoes.btnNegrito.Click += (o, p) => BtnNegrito_Click(o, p, grafico);

                // Tamanho
                ucConfiguracoes.cbTamanhoFonte.SelectedItem = config.TituloTamanho;
                // The size combo is given the stored size value directly, not a ComboBoxItem
                // looked up by its text.
                ucConfiguracoes.cbTamanhoFonte.SelectionChanged += (q, t) => CbTamanhoFonte_SelectionChanged(q, t, grafico);

                // Cor
                ucConfiguracoes.cppCorFonte.SelectedBrush = config.TituloCor;
                // The color picker starts with the stored title brush, and later brush changes are
                // sent to the chart.
                ucConfiguracoes.cppCorFonte.SelectedBrushChanged += (u, v) => CppCorFonte_SelectedBrushChanged(u, v, grafico);

                // Eixo X

                // Visível
                ucConfiguracoes.ckEixoXVisivel.IsChecked = config.EixoXVisivel;
                ucConfiguracoes.ckEixoXVisivel.Checked += (y, z) => CkEixoXVisivel_Checked(y, z, grafico);
                // Checked and Unchecked both go to the same handler, so that one method has to
                // cover both the visible and the hidden state.
                ucConfiguracoes.ckEixoXVisivel.Unchecked += (@as, at) => CkEixoXVisivel_Checked(@as, at, grafico);

                // Título da categoria
                ucConfiguracoes.tbEixoXDescricao.Text = config.EixoXCategoria;
                ucConfiguracoes.tbEixoXDescricao.TextChanged += (by, cb) => TbEixoXDescricao_TextChanged(by, cb, grafico);

                // Fonte do título da categoria
                ucConfiguracoes.cbEixoXFonte.SelectedItem = ucConfiguracoes.cbEixoXFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == config.EixoXCategoriaFonte.ToString());
                // The X axis title font is matched by the same text comparison as the chart title
                // font. With no match, the selection is null.
                ucConfiguracoes.cbEixoXFonte.SelectionChanged += (cd, ch) => CbEixoXFonte_SelectionChanged(cd, ch, grafico);

                // Fonte do título da categoria tamanho
                ucConfiguracoes.cbEixoXTamanhoFonte.SelectedItem = config.EixoXCategoriaTamanho;
                ucConfiguracoes.cbEixoXTamanhoFonte.SelectionChanged += (ck, cp) => CbEixoXTamanhoFonte_SelectionChanged(ck, cp, grafico);

                // Fonte do título da categoria cor
                ucConfiguracoes.cppEixoXCorFonte.SelectedBrush = config.EixoXCategoriaCor;
                ucConfiguracoes.cppEixoXCorFonte.SelectedBrushChanged += (@do, dp) => CppEixoXCorFonte_SelectedBrushChanged(@do, dp, grafico);

                // Fonte do título da categoria negrito
                ucConfiguracoes.btnEixoXNegrito.Background = config.EixoXCategoriaNegrito ? Brushes.Black : Brushes.Transparent;
                // For X axis title toggles, a black background means active, unlike the gray used
                // for the chart title buttons.
                ucConfiguracoes.btnEixoXNegrito.Click += (dr, dt) => BtnEixoXNegrito_Click(dr, dt, grafico);

                // Fonte do título da categoria itálico
                ucConfiguracoes.btnEixoXItalico.Background = config.EixoXCategoriaItalico ? Brushes.Black : Brushes.Transparent;
                ucConfiguracoes.btnEixoXItalico.Click += (eq, ex) => BtnEixoXItalico_Click(eq, ex, grafico);

                // Tamanho do rótulo diminuir
                ucConfiguracoes.btnEixoXRotuloExtensaoMenos.Click += (fk, gr) => BtnEixoXRotuloExtensaoMenos_Click(fk, gr, grafico, ucConfiguracoes);

                // Tamanho do rótulo aumentar
                ucConfiguracoes.btnEixoXRotuloExtensaoMais.Click += (id, @if) => BtnEixoXRotuloExtensaoMais_Click(id, @if, grafico, ucConfiguracoes);

                // Invertido
                ucConfiguracoes.ckEixoXInverter.IsChecked = config.EixoXRotuloInvertido;
                ucConfiguracoes.ckEixoXInverter.Checked += (ip, @is) => CkEixoXInverter_Checked(ip, @is, grafico);
                // The axis reversal state is stored as a boolean. Unchecking sends the change to
                // the same handler that checking does.
                ucConfiguracoes.ckEixoXInverter.Unchecked += (mi, mo) => CkEixoXInverter_Checked(mi, mo, grafico);

                // Barra de rolagem
                ucConfiguracoes.ckEixoXBarradeRolagem.IsChecked = config.EixoXRolagem;
                ucConfiguracoes.ckEixoXBarradeRolagem.Checked += (nd, no) => CkEixoXBarradeRolagem_Checked(nd, no, grafico);
                // Both transitions of the scroll bar checkbox go to one handler, the same way as
                // the visibility and inversion checkboxes.
                ucConfiguracoes.ckEixoXBarradeRolagem.Unchecked += (on, @or) => CkEixoXBarradeRolagem_Checked(on, @or, grafico);

                // Posição do rótulo
                ucConfiguracoes.cbEixoXPosicaoRotulo.SelectedItem = Lang.Label(config.EixoXRotuloPosicao.ToString());
                ucConfiguracoes.cbEixoXPosicaoRotulo.SelectionChanged += (pk, pr) => CbEixoXPosicaoRotulo_SelectionChanged(pk, pr, grafico);

                // Ângulo do rótulo
                ucConfiguracoes.btnEixoXRotuloAnguloMenos.Click += (pt, rb) => BtnEixoXRotuloAnguloMenos_Click(pt, rb, grafico, ucConfiguracoes);
                // The angle buttons get the settings control as well as the chart, because they
                // act on the angle box whose text is set on the next line.
                ucConfiguracoes.btnEixoXRotuloAnguloMais.Click += (rx, sp) => BtnEixoXRotuloAnguloMais_Click(rx, sp, grafico, ucConfiguracoes);
                ucConfiguracoes.tbEixoXRotuloAngulo.Text = config.EixoXRotuloRotacao.ToString();
                // The stored rotation is shown as text. The TextChanged handler is attached only
                // after that text is written.
                ucConfiguracoes.tbEixoXRotuloAngulo.TextChanged += (st, tl) => TbEixoXRotuloAngulo_TextChanged(st, tl, grafico);

                // Exibir linhas
                ucConfiguracoes.ckEixoXLinhasVisiveis.IsChecked = config.EixoXExibirLinhas;
                ucConfiguracoes.ckEixoXLinhasVisiveis.Checked += (ts, uc) => CkEixoXLinhasVisiveis_Checked(ts, uc, grafico, ucConfiguracoes);
                // The grid line handler also receives the settings control. Both check states are
                // sent to it.
                ucConfiguracoes.ckEixoXLinhasVisiveis.Unchecked += (uf, ws) => CkEixoXLinhasVisiveis_Checked(uf, ws, grafico, ucConfiguracoes);

                // Eixo Y

                // Visível
                ucConfiguracoes.ckEixoYVisivel.IsChecked = config.EixoYVisivel;
                ucConfiguracoes.ckEixoYVisivel.Checked += (xa, xb) => CkEixoYVisivel_Checked(xa, xb, grafico);
                // The Y axis visibility follows the same one-handler-for-both-states pattern as
                // the X axis.
                ucConfiguracoes.ckEixoYVisivel.Unchecked += (aba, aca) => CkEixoYVisivel_Checked(aba, aca, grafico);

                // Linhas
                ucConfiguracoes.ckEixoYLinhasVisiveis.IsChecked = config.EixoYExibirLinhas;
                ucConfiguracoes.ckEixoYLinhasVisiveis.Checked += (@add, @and) => CkEixoYLinhasVisiveis_Checked(@add, @and, grafico, ucConfiguracoes);
                // The Y axis grid line checkbox passes the settings control along with the chart,
                // like its X axis counterpart.
                ucConfiguracoes.ckEixoYLinhasVisiveis.Unchecked += (arg, arq) => CkEixoYLinhasVisiveis_Checked(arg, arq, grafico, ucConfiguracoes);

                // Título
                ucConfiguracoes.tbEixoYCategoria.Text = config.EixoYCategoria;
                // The Y axis title text box starts with the stored category text and is subscribed
                // after that text is set.
                ucConfiguracoes.tbEixoYCategoria.TextChanged += (atr, ban) => TbEixoYCategoria_TextChanged(atr, ban, grafico);

                // Fonte do título
                ucConfiguracoes.cbEixoYCategoriaFonte.SelectedItem = ucConfiguracoes.cbEixoYCategoriaFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Content.ToString() == config.EixoYCategoriaFonte.ToString());
                // The Y axis title font item is matched against the stored font's ToString(), and
                // no match leaves nothing selected.
                ucConfiguracoes.cbEixoYCategoriaFonte.SelectionChanged += (bas, bin) => CbEixoYCategoriaFonte_SelectionChanged(bas, bin, grafico);

                // Fonte do título tamanho
                ucConfiguracoes.cbEixoYCategoriaTamanhoFonte.SelectedItem = config.EixoYCategoriaTamanho;
                ucConfiguracoes.cbEixoYCategoriaTamanhoFonte.SelectionChanged += (cam, can) => CbEixoYCategoriaTamanhoFonte_SelectionChanged(cam, can, grafico);

                // Fonte do título negrito
                ucConfiguracoes.btnEixoYCategoriaNegrito.Background = config.EixoYCategoriaNegrito ? Brushes.LightGray : Brushes.Transparent;
                // Y axis toggle buttons mark their active state with LightGray, and their handlers
                // also receive the settings control.
                ucConfiguracoes.btnEixoYCategoriaNegrito.Click += (cbi, cen) => BtnEixoYCategoriaNegrito_Click(cbi, cen, grafico, ucConfiguracoes);

                // Fonte do título itálico
                ucConfiguracoes.btnEixoYCategoriaItalico.Background = config.EixoYCategoriaItalico ? Brushes.LightGray : Brushes.Transparent;
                // The italic toggle uses the same LightGray-or-transparent background and the same
                // handler arguments as the bold button above.
                ucConfiguracoes.btnEixoYCategoriaItalico.Click += (cep, cha) => BtnEixoYCategoriaItalico_Click(cep, cha, grafico, ucConfiguracoes);

                // Fonte do título cor
                ucConfiguracoes.cppEixoYCategoriaCorFonte.SelectedBrush = config.EixoYCategoriaCor;
                // The picker starts with the stored category brush, and later brush changes are
                // sent to the chart.
                ucConfiguracoes.cppEixoYCategoriaCorFonte.SelectedBrushChanged += (chk, cli) => CppEixoYCategoriaCorFonte_SelectedBrushChanged(chk, cli, grafico);

                // Invertido
                ucConfiguracoes.ckEixoYInverter.IsChecked = config.EixoYRotuloInvertido;
                ucConfiguracoes.ckEixoYInverter.Checked += (cnt, cnv) => CkEixoYInverter_Checked(cnt, cnv, grafico);
                // Inversion checking and unchecking share one handler, in the same way as on the X
                // axis.
                ucConfiguracoes.ckEixoYInverter.Unchecked += (col, con) => CkEixoYInverter_Checked(col, con, grafico);

                // Posição do rótulo
                ucConfiguracoes.cbEixoYPosicaoRotulo.SelectedItem = ucConfiguracoes.cbEixoYPosicaoRotulo.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Content.ToString() == config.EixoYRotuloPosicao.ToString());
                // The label position is matched by comparing each ComboBoxItem's text with the
                // stored value's ToString(), not through Lang.Label as on the X axis.
                ucConfiguracoes.cbEixoYPosicaoRotulo.SelectionChanged += (cor, cpf) => CbEixoYPosicaoRotulo_SelectionChanged(cor, cpf, grafico);

                // Barra de rolagem
                ucConfiguracoes.ckEixoYBarradeRolagem.IsChecked = config.EixoYRolagem;
                ucConfiguracoes.ckEixoYBarradeRolagem.Checked += (crd, cre) => CkEixoYBarradeRolagem_Checked(crd, cre, grafico);
                // The Y axis scroll bar checkbox sends both transitions to one handler.
                ucConfiguracoes.ckEixoYBarradeRolagem.Unchecked += (dim, dir) => CkEixoYBarradeRolagem_Checked(dim, dir, grafico);

                // Ângulo do rótulo
                ucConfiguracoes.tbEixoYRotuloAngulo.Text = config.EixoYRotuloRotacao.ToString();
                // This TextChanged handler also gets the settings control, unlike the X axis angle
                // box, which gets only the chart.
                ucConfiguracoes.tbEixoYRotuloAngulo.TextChanged += (dis, dnn) => TbEixoYRotuloAngulo_TextChanged(dis, dnn, grafico, ucConfiguracoes);
                ucConfiguracoes.btnEixoYRotuloAnguloMenos.Click += (doc, end) => BtnEixoYRotuloAnguloMenos_Click(doc, end, grafico, ucConfiguracoes);
                // The minus and plus buttons get the settings control because they work together
                // with the angle text box above.
                ucConfiguracoes.btnEixoYRotuloAnguloMais.Click += (erb, est) => BtnEixoYRotuloAnguloMais_Click(erb, est, grafico, ucConfiguracoes);

                // Extensão do rótulo
                ucConfiguracoes.tbEixoYRotuloExtensao.Text = config.EixoYRotuloExtensao.ToString();
                // The extent box is filled from the stored number before its TextChanged handler
                // is attached. The buttons on the following lines also receive the settings
                // control.
                ucConfiguracoes.tbEixoYRotuloExtensao.TextChanged += (evi, exp) => TbEixoYRotuloExtensao_TextChanged(evi, exp, grafico);
                ucConfiguracoes.btnEixoYRotuloExtensaoMenos.Click += (fil, fon) => BtnEixoYRotuloExtensaoMenos_Click(fil, fon, grafico, ucConfiguracoes);
                ucConfiguracoes.btnEixoYRotuloExtensaoMais.Click += (@for, @get) => BtnEixoYRotuloExtensaoMais_Click(@for, @get, grafico, ucConfiguracoes);

                // Valores - início-fim
                ucConfiguracoes.ckEixoYInicioEscalaAutomatico.IsChecked = config.EixoYInicioEscalaAutomatico;
                ucConfiguracoes.ckEixoYInicioEscalaAutomatico.Checked += (gps, grd) => CkEixoYInicioEscalaAutomatico_Checked(gps, grd, grafico, ucConfiguracoes);
                // The automatic-start checkbox gets the settings control along with the chart, and
                // both check states go to one handler.
                ucConfiguracoes.ckEixoYInicioEscalaAutomatico.Unchecked += (grp, gru) => CkEixoYInicioEscalaAutomatico_Checked(grp, gru, grafico, ucConfiguracoes);
                // When the scale start is automatic, the value box is left empty rather than
                // showing the stored number. For example, with EixoYInicioEscalaAutomatico true,
                // the box shows "" even if a value is stored.
                ucConfiguracoes.tbEixoYInicioEscalaValor.Text = config.EixoYInicioEscalaAutomatico ? string.Empty : config.EixoYInicioEscalaValor.ToString();
                ucConfiguracoes.tbEixoYInicioEscalaValor.TextChanged += (gui, hex) => TbEixoYInicioEscalaValor_TextChanged(gui, hex, grafico);
                ucConfiguracoes.ckEixoYFimEscalaAutomatico.IsChecked = config.EixoYFimEscalaAutomatico;
                ucConfiguracoes.ckEixoYFimEscalaAutomatico.Checked += (hom, ide) => CkEixoYFimEscalaAutomatico_Checked(hom, ide, grafico, ucConfiguracoes);
                // The automatic-end checkbox is wired the same way as the start checkbox: both
                // states go to one handler, which receives the settings control.
                ucConfiguracoes.ckEixoYFimEscalaAutomatico.Unchecked += (ids, img) => CkEixoYFimEscalaAutomatico_Checked(ids, img, grafico, ucConfiguracoes);
                // The end value follows the same rule as the start: it is shown only when the
                // scale end is not automatic.
                ucConfiguracoes.tbEixoYFimEscalaValor.Text = config.EixoYFimEscalaAutomatico ? string.Empty : config.EixoYFimEscalaValor.ToString();
                ucConfiguracoes.tbEixoYFimEscalaValor.TextChanged += (ind, @int) => TbEixoYFimEscalaValor_TextChanged(ind, @int, grafico);

                // Prefixo da etiqueta
                ucConfiguracoes.tbEixoYEtiquetaPrefixo.Text = config.EixoYEtiquetaPrefixo;
                // The prefix box starts with the stored prefix text and is subscribed only after
                // that text is set.
                ucConfiguracoes.tbEixoYEtiquetaPrefixo.TextChanged += (ite, key) => TbEixoYEtiquetaPrefixo_TextChanged(ite, key, grafico);

                // Sufixo da etiqueta
                ucConfiguracoes.tbEixoYEtiquetaSufixo.Text = config.EixoYEtiquetaSufixo;
                // The suffix box works like the prefix box, and its handler gets only the chart.
                ucConfiguracoes.tbEixoYEtiquetaSufixo.TextChanged += (lat, let) => TbEixoYEtiquetaSufixo_TextChanged(lat, let, grafico);

                // Ângulo da etiqueta
                ucConfiguracoes.tbEixoYEtiquetaAngulo.Text = config.EixoYEtiquetaAngulo.ToString();
                // The stored label angle is shown as text before its TextChanged handler is
                // attached.
                ucConfiguracoes.tbEixoYEtiquetaAngulo.TextChanged += (lic, lig) => TbEixoYEtiquetaAngulo_TextChanged(lic, lig, grafico);

                // Casas decimais
                ucConfiguracoes.tbEixoYEtiquetaCasasDecimais.Text = config.EixoYEtiquetaCasasDecimais.ToString();
                ucConfiguracoes.btnEixoYEtiquetaCasasDecimaisMenos.Click += (lim, lis) => BtnEixoYEtiquetaCasasDecimaisMenos_Click(lim, lis, grafico, ucConfiguracoes);
                // These decimal-place buttons change the count in the text box whose initial text
                // is set just above, so their handlers get the settings control.
                ucConfiguracoes.btnEixoYEtiquetaCasasDecimaisMais.Click += (lng, log) => BtnEixoYEtiquetaCasasDecimaisMais_Click(lng, log, grafico, ucConfiguracoes);
                ucConfiguracoes.btnEixoYEtiquetaAnguloMenos.Click += (map, max) => BtnEixoYEtiquetaAnguloMenos_Click(map, max, grafico, ucConfiguracoes);
                // The label angle buttons are wired here next to the decimal buttons. Their text
                // box was filled earlier.
                ucConfiguracoes.btnEixoYEtiquetaAnguloMais.Click += (met, min) => BtnEixoYEtiquetaAnguloMais_Click(met, min, grafico, ucConfiguracoes);

                // Fonte da etiqueta
                ucConfiguracoes.cbEixoYEtiquetaFonte.SelectedItem = ucConfiguracoes.cbEixoYEtiquetaFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Content?.ToString() == config.EixoYEtiquetaFonte.ToString());
                ucConfiguracoes.cbEixoYEtiquetaFonte.SelectionChanged += (msg, mst) => CbEixoYEtiquetaFonte_SelectionChanged(msg, mst, grafico);

                // Fonte da etiqueta tamanho
                ucConfiguracoes.cbEixoYEtiquetaTamanhoFonte.SelectedItem = config.EixoYEtiquetaFonteTamanho;
                // The label font size is assigned directly as the selected item, as with the other
                // size combos.
                ucConfiguracoes.cbEixoYEtiquetaTamanhoFonte.SelectionChanged += (@new, nom) => CbEixoYEtiquetaTamanhoFonte_SelectionChanged(@new, nom, grafico);

                // Fonte da etiqueta cor
                ucConfiguracoes.cppEixoYEtiquetaCorFonte.SelectedBrush = config.EixoYEtiquetaCor;
                // The label color picker starts with the stored brush, and later brush changes are
                // sent to the chart.
                ucConfiguracoes.cppEixoYEtiquetaCorFonte.SelectedBrushChanged += (@not, nuc) => CppEixoYEtiquetaCorFonte_SelectedBrushChanged(@not, nuc, grafico);

                // Fonte da etiqueta negrito
                ucConfiguracoes.btnEixoYEtiquetaNegrito.Background = config.EixoYEtiquetaNegrito ? Brushes.LightGray : Brushes.Transparent;
                // The label bold toggle uses the LightGray active background and also passes the
                // settings control.
                ucConfiguracoes.btnEixoYEtiquetaNegrito.Click += (num, obj) => BtnEixoYEtiquetaNegrito_Click(num, obj, grafico, ucConfiguracoes);

                // Fonte da etiqueta itálico
                ucConfiguracoes.btnEixoYEtiquetaItalico.Background = config.EixoYEtiquetaItalico ? Brushes.LightGray : Brushes.Transparent;
                // The label italic toggle follows the same background and argument pattern as the
                // bold toggle.
                ucConfiguracoes.btnEixoYEtiquetaItalico.Click += (off, @out) => BtnEixoYEtiquetaItalico_Click(off, @out, grafico, ucConfiguracoes);


                // Posição
                ucConfiguracoes.cbLegendaPosicao.SelectedItem = ucConfiguracoes.cbLegendaPosicao.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Content?.ToString() == config.PosicaoLegenda.ToString());
                ucConfiguracoes.cbLegendaPosicao.SelectionChanged += (par, pas) => CbLegendaPosicao_SelectionChanged(par, pas, grafico);

                // Distância da parte superior do gráfico
                ucConfiguracoes.btnEixoYEtiquetaDistanciaSuperiorMenos.Click += (pbs, pdf) => BtnEixoYEtiquetaDistanciaSuperiorMenos_Click(pbs, pdf, grafico);
                // The distance buttons get only the chart. No control shows a starting value for
                // this distance.
                ucConfiguracoes.btnEixoYEtiquetaDistanciaSuperiorMais.Click += (pos, pre) => BtnEixoYEtiquetaDistanciaSuperiorMais_Click(pos, pre, grafico);

                // Distância das laterais do gráfico
                ucConfiguracoes.btnEixoYEtiquetaDistanciaBordasLateraisMenos.Click += (pro, prx) => BtnEixoYEtiquetaDistanciaBordasLateraisMenos_Click(pro, prx, grafico);
                // The side-distance buttons work like the top-distance ones: they have no
                // displayed value and get only the chart.
                ucConfiguracoes.btnEixoYEtiquetaDistanciaBordasLateraisMais.Click += (ram, rec) => BtnEixoYEtiquetaDistanciaBordasLateraisMais_Click(ram, rec, grafico);

                // Separador decimal
                ucConfiguracoes.cbSeparadorDecimal.SelectionChanged += (@ref, reg) => CbEixoYEtiquetaSeparadorDecimal(@ref, reg, grafico);

                // Casas decimais do valor da etiqueta
                ucConfiguracoes.tbEixoYEtiquetaCasasDecimais.Text = config.EixoYEtiquetaCasasDecimais.ToString();
                // The decimal-place box is filled from the stored count right before its
                // TextChanged handler is attached. The buttons wired earlier also act on this box.
                ucConfiguracoes.tbEixoYEtiquetaCasasDecimais.TextChanged += (req, rgt) => TbEixoYEtiquetaCasasDecimais_TextChanged(req, rgt, grafico);

                // Marcadagua      

                // Texto
                ucConfiguracoes.tbMarcaDaguaTexto.Text = config.MarcaDaguaTexto;
                // The watermark text handler gets the settings control as well as the chart.
                ucConfiguracoes.tbMarcaDaguaTexto.TextChanged += (rho, rnd) => TbMarcaDaguaTexto_TextChanged(rho, rnd, grafico, ucConfiguracoes);

                // Tamanho
                ucConfiguracoes.cbMarcaDaguaTamanhoFonte.SelectedItem = config.MarcaDaguaFonteTamanho;
                // The watermark size is given directly as the selected item, and its handler gets
                // the chart.
                ucConfiguracoes.cbMarcaDaguaTamanhoFonte.SelectionChanged += (row, seg) => CbMarcaDaguaTamanhoFonte_SelectionChanged(row, seg, grafico);

                // Negrito
                ucConfiguracoes.btnMarcaDaguaNegrito.Background = config.MarcaDaguaNegrito ? Brushes.LightGray : Brushes.Transparent;
                // Watermark bold and italic use LightGray for the active state, but their handlers
                // get only the chart.
                ucConfiguracoes.btnMarcaDaguaNegrito.Click += (@set, sms) => BtnMarcaDaguaNegrito_Click(@set, sms, grafico);

                // Itálico
                ucConfiguracoes.btnMarcaDaguaItalico.Background = config.MarcaDaguaItalico ? Brushes.LightGray : Brushes.Transparent;
                // The italic toggle has the same background convention and the same chart-only
                // handler as the bold toggle above.
                ucConfiguracoes.btnMarcaDaguaItalico.Click += (stk, sts) => BtnMarcaDaguaItalico_Click(stk, sts, grafico);

                // Fonte
                ucConfiguracoes.cbMarcaDaguaFonte.SelectedItem = ucConfiguracoes.cbMarcaDaguaFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Content.ToString() == config.MarcaDaguaFonte.ToString());
                // The watermark font is matched by item text in the same way as the other font
                // combos. An item with null Content would throw here, because this lambda has no
                // ?. operator.
                ucConfiguracoes.cbMarcaDaguaFonte.SelectionChanged += (tab, tag) => CbMarcaDaguaFonte_SelectionChanged(tab, tag, grafico);

                // Cor
                ucConfiguracoes.cppMarcaDaguaCorFonte.SelectedBrush = config.MarcaDaguaFonteCor;
                // The picker starts with the stored watermark brush, and later brush changes are
                // sent to the chart.
                ucConfiguracoes.cppMarcaDaguaCorFonte.SelectedBrushChanged += (tar, top) => CppMarcaDaguaCorFonte_SelectedBrushChanged(tar, top, grafico);

                // Imagem
                ucConfiguracoes.btnMarcaDaguaImagem.Click += (@try, tvi) => BtnMarcaDaguaImagem_Click(@try, tvi, grafico, ucConfiguracoes);

                // Opacidade
                ucConfiguracoes.tbMarcaDaguaOpacidade.Text = config.MarcaDaguaOpacidade.ToString();
                // This key handler is attached as a method group rather than a lambda, so it
                // receives no chart or settings control.
                ucConfiguracoes.tbMarcaDaguaOpacidade.PreviewKeyUp += TbMarcaDaguaOpacidade_PreviewKeyUp;
                // The opacity text is written before both the key handler and the TextChanged
                // handler are subscribed.
                ucConfiguracoes.tbMarcaDaguaOpacidade.TextChanged += (tvs, uri) => TbMarcaDaguaOpacidade_TextChanged(tvs, uri, grafico);
                ucConfiguracoes.btnMarcaDaguaOpacidadeMenos.Click += (url, usr) => BtnMarcaDaguaOpacidadeMenos_Click(url, usr, grafico, ucConfiguracoes);
                // The opacity buttons get the settings control because they work together with the
                // opacity text box above.
                ucConfiguracoes.btnMarcaDaguaOpacidadeMais.Click += (usu, val) => BtnMarcaDaguaOpacidadeMais_Click(usu, val, grafico, ucConfiguracoes);

                // Posição
                ucConfiguracoes.cbMarcaDaguaPosicaoHorizontal.SelectedItem = ucConfiguracoes.cbMarcaDaguaPosicaoHorizontal.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Content.ToString() == config.MarcaDaguaPosicaoHorizontal.ToString());
                // The horizontal position is matched by item text against the stored value's
                // ToString().
                ucConfiguracoes.cbMarcaDaguaPosicaoHorizontal.SelectionChanged += (@var, aakt) => CbMarcaDaguaPosicaoHorizontal_SelectionChanged(@var, aakt, grafico);
                ucConfiguracoes.cbMarcaDaguaPosicaoVertical.SelectedItem = ucConfiguracoes.cbMarcaDaguaPosicaoVertical.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Content.ToString() == config.MarcaDaguaPosicaoVertical.ToString());
                // The vertical position is matched the same way. In both cases, no match leaves
                // the selection null.
                ucConfiguracoes.cbMarcaDaguaPosicaoVertical.SelectionChanged += (aaku, aakv) => CbMarcaDaguaPosicaoVertical_SelectionChanged(aaku, aakv, grafico);

                // Margem lateral
                ucConfiguracoes.btnMarcaDaguaMargemLateralMenos.Click += (aakw, aakx) => BtnMarcaDaguaMargemLateralMenos_Click(aakw, aakx, grafico);
                // The margin buttons get only the chart and have no control that shows the current
                // margin.
                ucConfiguracoes.btnMarcaDaguaMargemLateralMais.Click += (aaky, aakz) => BtnMarcaDaguaMargemLateralMais_Click(aaky, aakz, grafico);

                // Margem superior
                ucConfiguracoes.btnMarcaDaguaMargemSuperiorMenos.Click += (aala, aalb) => BtnMarcaDaguaMargemSuperiorMenos_Click(aala, aalb, grafico);
                // The top margin buttons are wired like the side margin buttons, with the chart as
                // their only extra argument.
                ucConfiguracoes.btnMarcaDaguaMargemSuperiorMais.Click += (aalc, aald) => BtnMarcaDaguaMargemSuperiorMais_Click(aalc, aald, grafico);

                // Zoom da imagem
                ucConfiguracoes.btnMarcaDaguaImagemZoomMenos.Click += (aale, aalf) => BtnMarcaDaguaImagemZoomMenos_Click(aale, aalf, grafico);
                // The zoom buttons also receive only the chart.
                ucConfiguracoes.btnMarcaDaguaImagemZoomMais.Click += (aalg, aalh) => BtnMarcaDaguaImagemZoomMais_Click(aalg, aalh, grafico);

                // Remover marca d água
                ucConfiguracoes.btnRemoverMarcaDagua.Click += (aali, aalj) => BtnRemoverMarcaDagua_Click(aali, aalj, grafico, ucConfiguracoes);

                // Paleta de cores

                // Combobox
                ucConfiguracoes.cbColorPallete.Items.Clear();
                foreach (GraficoPaletaPersonalizada pallete in App.ConfiguracaoCaseboard.PaletasPersonalizadas)
                {
                    // Each custom palette in the application configuration is wrapped in its own
                    // item control, in the configuration's order.
                    ucConfiguracoes.cbColorPallete.Items.Add(new UCComboBoxItemPaletaCores(pallete));
                }

                // The palette is chosen by comparing each item's Paleta.Nome with the name stored
                // in the chart's configuration. If none match, the selection is null.
                ucConfiguracoes.cbColorPallete.SelectedItem = ucConfiguracoes.cbColorPallete.Items.OfType<UCComboBoxItemPaletaCores>().FirstOrDefault(x => x.Paleta.Nome == config.Paleta);
                // This handler takes the settings control before the chart, the reverse of the
                // argument order used by the handlers above.
                ucConfiguracoes.cbColorPallete.SelectionChanged += (aalk, aall) => CbColorPallete_SelectionChanged(aalk, aall, ucConfiguracoes, grafico);
            }
            catch (Exception ex)
            {
                // Any exception from the steps above only shows its message. The controls after
                // the failing step are left unfilled and unsubscribed.
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                // The flag is cleared whether filling succeeded or failed.
                AbrindoPropriedades = false;
            }
        }
    }
}
