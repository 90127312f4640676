using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.UI.Analise.Controls;

namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Helper para aciocar o ribbon do analyst notebook
/// </summary>
public static class BotaoRibbonHelper
{
    /// <summary>
    /// Cria um botão no ribbon do analyst notebook. labelMostrado, when given, is the label shown in
    /// place of codigoNomeBotao; mostrarLabelAoLado puts a large button's label beside its icon
    /// instead of below; a non-zero tamanhoDaFonte sets the label's font size.
    /// </summary>
    public static object CriarBotao(Aba aba, string path, string codigoNomeGrupoBotao, string codigoNomeBotao, ICommand commandoBotao, bool mini = false, double margemTop = 0, object tooltip = null, bool mostrarLabelAoLado = false, string labelMostrado = null, double tamanhoDaFonte = 0)
    {
        codigoNomeBotao = labelMostrado ?? codigoNomeBotao;
        // Large buttons ignore margemTop; only mini buttons get a top margin.
        if (!mini)
        {
            var botao = CriaBotaoGrandeRibbon(path, codigoNomeGrupoBotao, codigoNomeBotao, commandoBotao, tooltip);
            if (mostrarLabelAoLado) ((StackPanel)botao.lbNomeButton.Parent).Orientation = Orientation.Horizontal;
            if (tamanhoDaFonte != 0) botao.lbNomeButton.FontSize = tamanhoDaFonte;

            aba.ItemMenu.Add(botao);
            return botao;
        }

        var botaoMini = CriaBotaoMiniRibbon(path, codigoNomeGrupoBotao, codigoNomeBotao, commandoBotao, tooltip);
        if (tamanhoDaFonte != 0) botaoMini.lbNomeButton.FontSize = tamanhoDaFonte;
        // Zero means no margin is set, leaving the style's default margin in place.
        if (margemTop != 0)
        {
            botaoMini.Margin = new Thickness(0, margemTop, 0, 0);
        }

        // Buttons are added to the tab in call order, so callers control layout by the order of
        // their calls.
        aba.ItemMenu.Add(botaoMini);
        return botaoMini;
    }

    /// <summary>
    /// Adds a separator at the current end of the tab's items, between the buttons added before and
    /// after it.
    /// </summary>
    public static void CriarSeparador(Aba aba)
    {
        aba.ItemMenu.Add(new UCRibbonSeparador());
    }

    public static UCRibbonButton CriaBotaoGrandeRibbon(string path, string codigoNomeGrupoBotao, string codigoNomeBotao, ICommand commandoBotao, object tooltip = null)
    {
        return new UCRibbonButton
        {
            ImageResource = path,
            NomeButton = codigoNomeBotao,
            CommandButton = commandoBotao,
            NomeGrupoButton = codigoNomeGrupoBotao,
            ToolTip = tooltip
        };
    }

    public static UCRibbonButtonMini CriaBotaoMiniRibbon(string path, string codigoNomeGrupoBotao, string codigoNomeBotao, ICommand commandoBotao, object tooltip = null)
    {
        return new UCRibbonButtonMini
        {
            ImageResource = path,
            NomeButton = codigoNomeBotao,
            CommandButton = commandoBotao,
            NomeGrupoButton = codigoNomeGrupoBotao,
            ToolTip = tooltip
        };
    }
}
