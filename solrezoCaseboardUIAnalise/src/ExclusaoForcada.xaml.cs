/*
 * Lists the offline licenses held by the given license registry and lets the user open a
 * forced-deletion dialog for the selected one. The constructor stores the registry before filling
 * the list, because PreencheGrid reads it. Each deletion request is built from the selected row
 * and one registry lookup. After the modal dialog closes, the list is rebuilt from the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using _solrezo.Languages;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;


namespace _solrezo.Caseboard.UI.Analise
{
	public partial class ExclusaoForcada
	{
		#region Propriedades
		private RegistroServidorLicencaHelper Registro { get; set; }
		private List<ListaLicencaOffline> ListaLicencas { get; set; }

		#endregion

		public ExclusaoForcada(RegistroServidorLicencaHelper registro)
		{
			this.InitializeComponent();
			Registro = registro;
			PreencheGrid();
		}

		void btnExcluir_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The cast result is null when no row is selected, which the check below handles.
				ListaLicencaOffline licenca = (ListaLicencaOffline)listLicencasOffline.SelectedItem;
				if (licenca == null)
				{
					CbMessageBox.Show(Lang.Message("Selecione_uma_licenca_offline_para_continuar"), Lang.Label("Administrador_de_Licencas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
					return;
				}

				// The offline license ID is the first registry license whose activation code
				// contains the selected code. If none matches, FirstOrDefault returns null,
				// reading LicencaID throws, and the catch below shows the message. The request ID
				// is a 5-character string from StringHelper.
				Window modal = new ExcluirLicencaOfflineForcada(new CodigoExclusaoLicencaOffline()
					{
						CodigoExclusaoID = StringHelper.retornaStringAleatoria(5, new Random()), CodigoAtivacao = licenca.CodigoAtivacao, DataHoraRequisicao = DateTime.Now, LicencaMaquinaOfflineID = Registro.GetLicencasOffline().Where(lic => lic.CodigoAtivacao.Contains(licenca.CodigoAtivacao)).FirstOrDefault().LicencaID, Exclusao = "Exclusao", Gerada4Sec = false }, Registro);
					
				modal.Owner = this;
				modal.ShowDialog();
				// ShowDialog blocks until the dialog closes, so this reload sees any deletion it
				// made.
				PreencheGrid();
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Administrador_de_Licencas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		void btnCancelar_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Rebuilds the rows from the registry on every call, so it reflects the registry's current
		/// state.
		/// </summary>
		void PreencheGrid()
		{
			listLicencasOffline.ItemsSource = null;
			ListaLicencas = new List<ListaLicencaOffline>();

			foreach (var licenca in Registro.GetLicencasOffline())
			{
				ListaLicencaOffline item = new ListaLicencaOffline();

				item.CodigoAtivacao = licenca.CodigoAtivacao;
				// Each license triggers one user lookup to get the full name shown in its row.
				item.Usuario = Registro.GetUsuario(licenca.UsuarioID).NomeCompleto;

				ListaLicencas.Add(item);
			}

			listLicencasOffline.ItemsSource = ListaLicencas;
		}

		#region Classes

		class ListaLicencaOffline
		{
			public string CodigoAtivacao { get; set; }

			public string Usuario { get; set; }
		}

		#endregion
	}

}
