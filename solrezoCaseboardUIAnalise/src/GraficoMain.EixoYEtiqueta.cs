/*
 * Handlers and helpers that apply Y-axis data-label settings to a Syncfusion SfChart while the
 * user edits them. Each handler reads the ConfiguracoesGrafico stored in the chart's Tag, updates
 * the matching property, and then walks the chart's visual tree for TextBlocks with a given Name
 * ("AdormentTxt", "AdornmentSufix", "AdornmentPrefix" or "AdornmentValue") and patches them
 * directly, so the change appears without rebuilding the chart. Every handler returns at once
 * while AbrindoPropriedades is set, which keeps the filling of the property controls from being
 * written back as user edits. Handlers catch exceptions and show only the message in a
 * CbMessageBox. The last method picks the value-processing routine from the Y-axis grouping mode.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para GraficoMain.xam
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {
        #region Eixos
        #region EixoY
        #region Titulo
        /// <summary>
        /// Stores the new label font size and applies it to every "AdormentTxt" TextBlock. The
        /// selected item is cast straight to int, so the combo box must hold boxed ints and not
        /// ComboBoxItems; any other item type throws and the error is shown in the message box.
        /// </summary>
        private void CbEixoYEtiquetaTamanhoFonte_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart? grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                grf.EixoYEtiquetaFonteTamanho = (int)((ComboBox)sender).SelectedItem;

                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdormentTxt")
                    {
                        child.FontSize = grf.EixoYEtiquetaFonteTamanho;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                // Runs even on the early return or an exception. It marks the routed
                // SelectionChanged event as handled so it stops bubbling to parent selectors.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Sets the label font family from the selected ComboBoxItem. The item's Content text is
        /// used as the family name, so the item content must be the plain font name.
        /// </summary>
        private void CbEixoYEtiquetaFonte_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart? grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                ComboBoxItem? item = (ComboBoxItem?)((ComboBox)sender).SelectedItem;


                grf.EixoYEtiquetaFonte = new FontFamily(item.Content.ToString());


                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdormentTxt")
                    {
                        child.FontFamily = grf.EixoYEtiquetaFonte;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region Angulo
        /// <summary>
        /// Raises the label rotation by 5 degrees, capped at 360. For example, 357 + 5 = 362
        /// exceeds 360, so the angle becomes 360. The angle text box is also updated, and that
        /// raises its TextChanged handler as well.
        /// </summary>
        private void BtnEixoYEtiquetaAnguloMais_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes? ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                // The check happens before adding, so the stored angle never goes above 360.
                if (grf.EixoYEtiquetaAngulo + 5 > 360) grf.EixoYEtiquetaAngulo = 360;
                else grf.EixoYEtiquetaAngulo = grf.EixoYEtiquetaAngulo + 5;

                ucConfiguracoes.tbEixoYEtiquetaAngulo.Text = grf.EixoYEtiquetaAngulo.ToString();

                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdormentTxt")
                    {
                        // A centre origin makes each label turn about its own middle instead of
                        // its top-left corner.
                        child.RenderTransformOrigin = new Point(0.5, 0.5);
                        // A new RotateTransform replaces any earlier transform, so the angle is
                        // absolute and does not add up over clicks.
                        child.RenderTransform = new RotateTransform(grf.EixoYEtiquetaAngulo);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Mirror of the increase button. It lowers the angle by 5 with a floor of 0; for example,
        /// 3 - 5 = -2 is below 0, so the angle becomes 0.
        /// </summary>
        private void BtnEixoYEtiquetaAnguloMenos_Click(object sender, RoutedEventArgs e, SfChart grafico, UCGraficoConfiguracoes? ucConfiguracoes)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                if (grf.EixoYEtiquetaAngulo - 5 < 0) grf.EixoYEtiquetaAngulo = 0;
                else grf.EixoYEtiquetaAngulo = grf.EixoYEtiquetaAngulo - 5;

                ucConfiguracoes.tbEixoYEtiquetaAngulo.Text = grf.EixoYEtiquetaAngulo.ToString();

                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdormentTxt")
                    {
                        child.RenderTransformOrigin = new Point(0.5, 0.5);
                        child.RenderTransform = new RotateTransform(grf.EixoYEtiquetaAngulo);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Parses the typed angle, clamps it to 0..360, writes the clamped value back into the box
        /// and rotates the labels.
        /// </summary>
        private void TbEixoYEtiquetaAngulo_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                // An empty box stores 0 and returns before any transform is applied, so the labels
                // keep their current rotation until a number is typed.
                if (string.IsNullOrEmpty(((TextBox)sender).Text))
                {
                    grf.EixoYEtiquetaAngulo = 0;
                    return;
                }


                // Convert.ToInt32 throws on text that is not a number or does not fit in an int.
                // The exception goes to the catch block, and the stored angle stays as it was.
                Int32 valor = Convert.ToInt32(((TextBox)sender).Text);

                // For example, "400" becomes 360 and "-10" becomes 0.
                if (valor >= 0 && valor <= 360)
                    grf.EixoYEtiquetaAngulo = valor;
                else if (valor < 0)
                    grf.EixoYEtiquetaAngulo = 0;
                else
                    grf.EixoYEtiquetaAngulo = 360;

                ((TextBox)sender).Text = grf.EixoYEtiquetaAngulo.ToString();

                // Rewriting Text raises TextChanged again. That second pass reads the already
                // clamped value, so it keeps the same number and the recursion stops. Leading
                // zeros are also normalised, so "045" becomes "45".
                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdormentTxt")
                    {
                        child.RenderTransformOrigin = new Point(0.5, 0.5);
                        child.RenderTransform = new RotateTransform(grf.EixoYEtiquetaAngulo);
                    }
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion
        #region Sufixo e Prefixo
        /// <summary>
        /// Stores the suffix and copies it into every "AdornmentSufix" TextBlock on each keystroke.
        /// The suffix lives in its own TextBlock, apart from the number.
        /// </summary>
        private void TbEixoYEtiquetaSufixo_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                grf.EixoYEtiquetaSufixo = ((TextBox)sender).Text;


                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdornmentSufix")
                    {
                        child.Text = grf.EixoYEtiquetaSufixo;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same as the suffix handler, but for the prefix TextBlocks named "AdornmentPrefix".
        /// </summary>
        private void TbEixoYEtiquetaPrefixo_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                grf.EixoYEtiquetaPrefixo = ((TextBox)sender).Text;


                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdornmentPrefix")
                    {
                        child.Text = grf.EixoYEtiquetaPrefixo;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region Valor
        /// <summary>
        /// Reformats each non-empty "AdornmentValue" label with the stored number of decimal
        /// places. Index 0 of the combo box uses the current culture's separators, and any other
        /// index uses en-US. The number is read from the TextBlock's DataContext and not from its
        /// text, so earlier formatting does not build up.
        /// </summary>
        private void CbEixoYEtiquetaSeparadorDecimal(object s, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                ComboBox? cb = s as ComboBox;

                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdornmentValue")
                    {
                        if (!string.IsNullOrEmpty(child.Text))
                        {
                            if (cb.SelectedIndex == 0)
                            {
                                // The format string is put together at run time. With
                                // EixoYEtiquetaCasasDecimais = 2 it becomes "{0:N2}", which adds
                                // group separators and exactly two decimals.
                                child.Text = string.Format("{0:N" + grf.EixoYEtiquetaCasasDecimais + "}", Convert.ToDouble(child.DataContext));
                            }
                            else
                            {
                                // en-US uses a comma to group digits and a period for decimals.
                                // With 2 places, 1234.5 is shown as "1,234.50".
                                CultureInfo teste = CultureInfo.GetCultureInfo("en-US");
                                child.Text = string.Format(teste, "{0:N" + grf.EixoYEtiquetaCasasDecimais + "}", Convert.ToDouble(child.DataContext));
                            }
                        }
                    }
                }




            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Does not read the typed decimal count. It only reassigns each "AdornmentValue" label's
        /// margin with its own current values, and grf is loaded but not used.
        /// </summary>
        private void TbEixoYEtiquetaCasasDecimais_TextChanged(object sender, TextChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                var grf = (ConfiguracoesGrafico)grafico.Tag;
                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdornmentValue")
                    {
                        child.Margin = new Thickness(child.Margin.Left, child.Margin.Top, child.Margin.Right, child.Margin.Bottom);
                    }
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region Distancia bordas
        /// <summary>
        /// Each click adds 2 to the stored lateral distance and to the left margin of every
        /// "AdormentTxt" label, so the two stay in step. For example, three clicks add 6 to both.
        /// </summary>
        private void BtnEixoYEtiquetaDistanciaBordasLateraisMais_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;


                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                // No range check is made here, so the stored value and the margins move by 2 on
                // every click.
                grf.EixoYEtiquetaDistanciaLateral += 2;

                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdormentTxt")
                    {
                        child.Margin = new Thickness(child.Margin.Left + 2, child.Margin.Top, child.Margin.Right, child.Margin.Bottom);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Reverse of the lateral increase. It takes 2 from the stored distance and from each
        /// label's left margin, with no lower limit, so both can go negative.
        /// </summary>
        private void BtnEixoYEtiquetaDistanciaBordasLateraisMenos_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;


                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                grf.EixoYEtiquetaDistanciaLateral -= 2;

                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdormentTxt")
                    {
                        child.Margin = new Thickness(child.Margin.Left - 2, child.Margin.Top, child.Margin.Right, child.Margin.Bottom);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Moves the labels down by adding 2 to the top margin and to the stored top distance.
        /// </summary>
        private void BtnEixoYEtiquetaDistanciaSuperiorMais_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;


                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                grf.EixoYEtiquetaDistanciaSuperior += 2;

                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdormentTxt")
                    {
                        child.Margin = new Thickness(child.Margin.Left, child.Margin.Top + 2, child.Margin.Right, child.Margin.Bottom);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Takes 2 from the top margin and from the stored top distance, with no lower limit.
        /// </summary>
        private void BtnEixoYEtiquetaDistanciaSuperiorMenos_Click(object sender, RoutedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;


                ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

                // The margin change is relative to the current margin, not set from this stored
                // value, so both change by the same step.
                grf.EixoYEtiquetaDistanciaSuperior -= 2;

                foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (child.Name.ToString() == "AdormentTxt")
                    {
                        child.Margin = new Thickness(child.Margin.Left, child.Margin.Top - 2, child.Margin.Right, child.Margin.Bottom);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Forces the label suffix to "%" in the settings and in every suffix TextBlock. Unlike the
        /// handlers, it has no try/catch, so errors reach the caller. It also does nothing while
        /// AbrindoPropriedades is set.
        /// </summary>
        private void SetSufixoPercentualGrafico(SfChart grafico)
        {
            if (AbrindoPropriedades)
                return;

            ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

            grf.EixoYEtiquetaSufixo = "%";

            foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
            {
                if (child.Name.ToString() == "AdornmentSufix")
                {
                    child.Text = grf.EixoYEtiquetaSufixo;
                }
            }
        }
        /// <summary>
        /// Clears the suffix to an empty string in the settings and in the suffix TextBlocks,
        /// undoing SetSufixoPercentualGrafico. It has the same AbrindoPropriedades guard and no
        /// exception handling.
        /// </summary>
        private void RemoveSufixoGrafico(SfChart grafico)
        {
            if (AbrindoPropriedades)
                return;

            ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

            grf.EixoYEtiquetaSufixo = string.Empty;

            foreach (var child in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
            {
                if (child.Name == "AdornmentSufix")
                {
                    child.Text = grf.EixoYEtiquetaSufixo;
                }
            }
        }
        /// <summary>
        /// Sends the chart to the routine for its Y-axis grouping mode: plain count or sum, count
        /// or sum as a percentage of the category, the group or the total, or mean. Unlike the
        /// other methods here, it is not skipped while AbrindoPropriedades is set.
        /// </summary>
        private void ProcessarValoresCalculadosGrafico(SfChart grafico)
        {
            ConfiguracoesGrafico grf = (ConfiguracoesGrafico)grafico.Tag;

            switch (grf.AgrupamentoEixoY)
            {
                case GraficoAgrupamentoEixos.Contagem:
                    ProcessarValoresContagem(grafico);
                    break;
                case GraficoAgrupamentoEixos.ContagemPerc:
                    ProcessarValoresContagemPercentualCategoria(grafico);
                    break;
                case GraficoAgrupamentoEixos.ContagemPercGrupo:
                    ProcessarValoresContagemPercentualGrupo(grafico);
                    break;
                case GraficoAgrupamentoEixos.ContagemPercGeral:
                    ProcessarValoresContagemPercentualGeral(grafico);
                    break;
                case GraficoAgrupamentoEixos.Soma:
                    ProcessarValoresSoma(grafico);
                    break;
                case GraficoAgrupamentoEixos.SomaPerc:
                    ProcessarValoresSomaPercentualCategoria(grafico);
                    break;
                case GraficoAgrupamentoEixos.SomaPercGrupo:
                    ProcessarValoresSomaPercentualGrupo(grafico);
                    break;
                case GraficoAgrupamentoEixos.SomaPercGeral:
                    ProcessarValoresSomaPercentualGeral(grafico);
                    break;
                case GraficoAgrupamentoEixos.Media:
                    ProcessarValoresMedia(grafico);
                    break;
                // Any grouping value not listed above leaves the chart values unchanged.
                default:
                    break;
            }
        }
        #endregion
        #endregion
        #region EixoX

        #endregion
        #endregion
    }
}
