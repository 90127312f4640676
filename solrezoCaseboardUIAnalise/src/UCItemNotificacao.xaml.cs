/*
 * Shows one notification or request as a row with text, date and icon, tinted light blue while
 * unread and transparent once read. The read button flips the read flag, updates the tint, clears
 * the selection of the containing tree item and saves the new flag through WorkFlowBO. Any other
 * object is shown through ToString with the read button hidden, so the click handler only ever
 * sees one of the two workflow types set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
	public partial class UCItemNotificacao : UserControl
	{
		public NotificacaoWorkFlow NotificacaoWorkFlow { get; set; }

		public SolicitacaoWorkFlow SolicitacaoWorkFlow { get; set; }

		/// <summary>
		/// icone is a key into the application resources; a missing key or a non-image resource
		/// leaves the icon null. The date uses the "G" format (short date plus long time) of the
		/// current culture, so the default shows DateTime.MinValue.
		/// </summary>
		public UCItemNotificacao(object notificacao, int quantidade, string icone, DateTime data = default)
		{
			InitializeComponent();

			if (notificacao is NotificacaoWorkFlow)
			{
				NotificacaoWorkFlow = notificacao as NotificacaoWorkFlow;

				if (NotificacaoWorkFlow.Leitura == true)
				{
					grdControl.Background = Brushes.Transparent;
				}
				else
				{
					grdControl.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#e9f3f5");
				}

				tbTexto.Text = NotificacaoWorkFlow.Notificacao;
				tbData.Text = data.ToString("G");
				imgIcone.Source = Application.Current.Resources[icone] as ImageSource;
			}
			else if (notificacao is SolicitacaoWorkFlow)
			{
				SolicitacaoWorkFlow = notificacao as SolicitacaoWorkFlow;

				if (SolicitacaoWorkFlow.Leitura == true)
				{
					grdControl.Background = Brushes.Transparent;
				}
				else
				{
					grdControl.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#e9f3f5");
				}

				tbTexto.Text = SolicitacaoWorkFlow.Solicitacao;
				tbData.Text = data.ToString("G");
				imgIcone.Source = Application.Current.Resources[icone] as ImageSource;
			}
			else
			{
				tbTexto.Text = notificacao.ToString();
				tbData.Text = data.ToString("G");
				imgIcone.Source = Application.Current.Resources[icone] as ImageSource;
				btnLeitura.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// A notification takes precedence; otherwise the request is used.
		/// </summary>
		private void btnLeitura_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (NotificacaoWorkFlow != null)
				{
					NotificacaoWorkFlow.Leitura = !NotificacaoWorkFlow.Leitura;

					if (NotificacaoWorkFlow.Leitura == true)
					{
						grdControl.Background = Brushes.Transparent;
					}
					else
					{
						grdControl.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#e9f3f5");
					}
				}
				else
				{
					SolicitacaoWorkFlow.Leitura = !SolicitacaoWorkFlow.Leitura;

					if (SolicitacaoWorkFlow.Leitura == true)
					{
						grdControl.Background = Brushes.Transparent;
					}
					else
					{
						grdControl.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#e9f3f5");
					}
				}

				((((sender as Button).Parent as Grid).Parent as UCItemNotificacao).Parent as TreeViewItem).IsSelected = false;

				// The flipped value is saved; if the save throws, the local flag and the tint stay
				// flipped and only the error is shown.
				if (NotificacaoWorkFlow != null)
				{
					WorkFlowBO.AlterarLeituraNotificacao(NotificacaoWorkFlow.IdBanco, NotificacaoWorkFlow.Leitura, App.ConfiguracaoCaseboard.Conexao);
				}
				else
				{
					WorkFlowBO.AlterarLeituraSolicitacao(SolicitacaoWorkFlow.IdBanco, SolicitacaoWorkFlow.Leitura, App.ConfiguracaoCaseboard.Conexao);
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Languages.Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}
	}
}
