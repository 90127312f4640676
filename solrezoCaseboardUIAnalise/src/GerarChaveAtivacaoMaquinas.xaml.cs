/*
 * Turns an activation code typed by the user into a machine activation key and shows it in a text
 * box, where it can be copied to the clipboard. The key is derived from the license-database
 * record of type ld on the configured license server. Each successful generation is written to the
 * audit log.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
	public partial class GerarChaveAtivacaoMaquinas
	{
		public GerarChaveAtivacaoMaquinas()
		{
			InitializeComponent();
		}

		private void btnCopiarChave_Click(object sender, RoutedEventArgs e)
		{
			Clipboard.SetText(txtChaveAtivacao.Text);
		}

		private void btnGerar_Click(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrWhiteSpace(txtCodigoAtivacao.Text))
			{
				CbMessageBox.Show(Lang.Message("Informar_a_Chave_de_Ativacao."), MessageBoxImagem.Erro);
				return;
			}

			// First throws if the server has no ld record; this handler has no try/catch around
			// it.
			var registroLicenca = LicencasBO.GetRegistrosBanco(App.ConfiguracaoCaseboard.ConexaoServidorLicencas).Where(c => c.Tipo == TipoRegistroBDLic.ld).First();

			// The as cast gives null if the record's object is not a LicencaBancoDeLicencas, and
			// that null is passed on.
			var licenca = (registroLicenca).Objeto as LicencaBancoDeLicencas;

			txtChaveAtivacao.Text = ChaveAtivacaoBO.GerarChaveAtivacaoMaquinaFromJson(txtCodigoAtivacao.Text, licenca);

			// This runs only after the key is set, so a failed generation leaves no audit entry.
			LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, null, Lang.Label("Chave_de_Ativacao"), Lang.Label("Gerar"), Lang.Message("Gerando_Chave_de_Ativacao_do_Caseboard"), System.Convert.ToInt32(Ferramenta.AdministradorDeLicencas), Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
		}
	}
}
