/*
 * Button layouts and icon choices for a custom message box: three layouts and six images.
 */
using System.Windows;

namespace _solrezo.Caseboard.UI
{
    public enum MessageBoxBotao
    {
        OK,
        Confirmacao,
        ConfirmacaoCancelar,
    }

    public enum MessageBoxImagem
    {
        Aviso,
        Pergunta,
        Informacao,
        Erro,
        Sorry,
        Happy,
    }
}
