/*
 * Holds one helper that starts a double animation on a given dependency property of an element,
 * running from a start value to an end value over the given duration.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace _solrezo.Caseboard.UI.Analise.MainCaseboard.Helpers
{
    public static class AnimacaoHelper
    {
        public static void HabilitarAnimacaoDouble(FrameworkElement frameworkElement, DependencyProperty property, double valorInicial, double valorFinal, TimeSpan duracao)
        {
            DoubleAnimation animacaoFundoImportacao = new DoubleAnimation(valorInicial, valorFinal, duracao);
            frameworkElement.BeginAnimation(property, animacaoFundoImportacao);
        }
    }
}
