/*
 * Builds a tree-view notification row with a label, an icon read from application resources using
 * the type as key, and a count badge.
 */
using _solrezo.UTILS;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCTreeViewItemNotificacao.xam
    /// </summary>
    public partial class UCTreeViewItemNotificacao : UserControl
    {
        public UCTreeViewItemNotificacao(string Texto, string tipo, int quantidade)
        {
            InitializeComponent();
            tbTexto.Text = Texto;
            imgImagem.Source = System.Windows.Application.Current.Resources[tipo] as System.Windows.Media.ImageSource;
            tbQuantidade.Text = quantidade.ToString();
            // A zero count hides the badge background while keeping its space in the layout.
            if (quantidade == 0) brdFundo.Visibility = Visibility.Hidden;
        }
    }
}
