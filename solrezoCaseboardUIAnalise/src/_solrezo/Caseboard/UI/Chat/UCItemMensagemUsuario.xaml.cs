/*
 * Chat list entry showing either a user, with an unread-count badge, or a case name with the
 * workflow icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI
{
	public partial class UCItemMensagemUsuario : UserControl
	{
		public Usuario Usuario { get; set; }

		public UCItemMensagemUsuario(Usuario usuario, int quantidade = default)
		{
			InitializeComponent();

			this.tbNomeUsuario.Text = usuario.NomeCompleto;
			this.Usuario = usuario;

			// A count of 0, the default, leaves the badge as the XAML sets it.
			if (quantidade != default)
			{
				this.brdFundo.Visibility = Visibility.Visible;
				this.tbQuantidade.Text = quantidade.ToString();
			}
		}

		/// <summary>
		/// Case rows leave Usuario null.
		/// </summary>
		public UCItemMensagemUsuario(string nomeCaso)
		{
			InitializeComponent();

			tbNomeUsuario.Text = nomeCaso;

			imgIcone.Source = Application.Current.Resources["WorkFlow_Hover"] as ImageSource;
		}
	}
}
