/*
 * Applies a password policy, read from the license helper, to password creation and login.
 * ValidarCriacaoDeSenha checks a new password against the enabled complexity rules and, when the
 * password is being changed, against the stored history. ValidarParametros runs the login checks
 * in order: expiry, lockout, then first-login change, stopping at the first failure. The policy
 * and the ParametrosSenha (history, expiry dates, locked users, first-login flags) come from
 * App.LicencaHelper. Changes to ParametrosSenha are saved with AlterarAcaoNoBanco followed by
 * EfetivarAlteracoes.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using System;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Languages;
using System.Globalization;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
	internal static class SenhaHelper
	{
		/// <summary>
		/// Expression-bodied, so each access reads App.LicencaHelper again; replacing the helper
		/// (as the expiry flow does) takes effect at once.
		/// </summary>
		private static RegistroServidorLicencaHelper _licencaHelper => App.LicencaHelper;
		/// <summary>
		/// Each access calls GetPoliticaDeSenha again; nothing is cached.
		/// </summary>
		private static PoliticaDeSenha _politicaDeSenha => _licencaHelper.GetPoliticaDeSenha();
		internal static bool ValidarCriacaoDeSenha(string password, string usuario, bool mostrarMensagem = true, bool alterandoSenha = false)
		{
			// Both properties read App.LicencaHelper, so the helper must exist before the policy
			// is read on the next line.
			if(_licencaHelper == null)
				App.LicencaHelper = new RegistroServidorLicencaHelper();

			if(_politicaDeSenha == null)
				return true;

			if(!_politicaDeSenha.Aplicar)
				return true;

			if(!_politicaDeSenha.ValidarRegras(password, usuario, mostrarMensagem)) //Validar se a senha atende os requisitos de complexidade
				return false;

			// The history check runs only after the complexity rules pass. It also records the new
			// password, so it should run only once per accepted change.
			if(alterandoSenha && !ValidarHistoricoDeSenhas(password, usuario))
				return false;

			return true;
		}

		private static bool ValidarHistoricoDeSenhas(string password, string usuario)
		{
			if(!_politicaDeSenha.GravarHistorico)
				return true;

			// The user must exist: if GetUsuario returns null, .Value throws
			// InvalidOperationException.
			int usuarioID = (_licencaHelper.GetUsuario(usuario)?.UsuarioID).Value;
			var parametros = _licencaHelper.GetParametrosDeSenhas();
			if(!parametros.HistoricoSenhas.ContainsKey(usuarioID))
				return true;

			// Passwords are compared as exact, case-sensitive strings.
			var achado = parametros.HistoricoSenhas[usuarioID].Any(x => x == password);
			if(!achado)
			{
				// History is kept newest first. When it is full, the last (oldest) entry is
				// dropped before the new one goes in front. Example: QuantidadeHistorico 3,
				// history [c, b, a], new password d gives [d, c, b].
				var tmp = parametros.HistoricoSenhas[usuarioID].ToList();
				if(tmp.Count == _politicaDeSenha.QuantidadeHistorico)
					tmp.RemoveAt(tmp.Count - 1);
				tmp.Insert(0, password);
				parametros.HistoricoSenhas[usuarioID] = tmp.ToArray();
				// Removing the stored expiry date makes the next ValidarExpiracaoDeSenha compute
				// and save a fresh date from the policy.
				if(_politicaDeSenha.AplicarValidade && parametros.ValidadeSenhas.ContainsKey(usuarioID))
					parametros.ValidadeSenhas.Remove(usuarioID);
				_licencaHelper.AlterarAcaoNoBanco(parametros, AcaoNoBanco.Atualizar);
				_licencaHelper.EfetivarAlteracoes();
				return true;
			}
			else
			{
				CbMessageBox.Show(Lang.Message("A_senha_nao_pode_ser_igual_as_ultimas_p0_senhas", _politicaDeSenha.QuantidadeHistorico), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return false;
			}
		}

		/// <summary>
		/// Gathers every unmet enabled rule before showing a single message, so the user sees all
		/// failures at once. The message text mirrors GetRegrasConfiguradas, and each rule uses the
		/// same localisation key in both.
		/// </summary>
		private static bool ValidarRegras(this PoliticaDeSenha politica, string password, string usuario,bool mostrarMensagem)
		{
			var mensagensDeErro = new List<string>();
			if(politica.IncluirNumeros && !ValidarInclusaoDeNumeros(password))
				mensagensDeErro.Add(Lang.Message("Pelo_menos_um_numero"));

			if(politica.TamanhoMinimo && !ValidarTamanhoMinimo(password, politica.Tamanho))
				mensagensDeErro.Add(Lang.Message("Ter_o_tamanho_minimo_de_p0_caracteres", politica.Tamanho));

			if(politica.CaractereEspecial && !ValidarCaractereEspecial(password))
				mensagensDeErro.Add(Lang.Message("Pelo_menos_um_caractere_especial"));

			if(politica.CaractereMaiusculo && !ValidarCaractereMaiusculo(password))
				mensagensDeErro.Add(Lang.Message("Pelo_menos_um_caractere_maiusculo"));

			if(politica.ExigirForcaDeSenha && !ValidarForca(password))
				mensagensDeErro.Add(Lang.Message("Ser_uma_senha_media_ou_forte"));

			if(politica.NaoConterNomeDeUsuario && !ValidarNomeDeUsuarioNaSenha(password, usuario))
				mensagensDeErro.Add(Lang.Message("Nao_conter_partes_do_nome_de_usuario_2_caracteres_continuos"));

			if(mensagensDeErro.Any())
			{
				if(mostrarMensagem)
					CbMessageBox.Show(Lang.Message("A_senha_deve_atender_os_seguintes_requisitos_p0", string.Join(";\n", mensagensDeErro)), Lang.Label("Gerenciar_Senhas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return false;
			}
			return true;
		}

		/// <summary>
		/// tentativas is the caller's count of failed attempts. Reaching the policy limit adds a
		/// lock entry that holds a time five minutes ahead. An existing entry is left as is, so
		/// repeated failures do not push the time back.
		/// </summary>
		internal static bool VerificarSeUsuarioEstaBloqueado(int tentativas, int usuarioID)
		{
			if(_politicaDeSenha != null && _politicaDeSenha.BloquearUsuario && tentativas >= _politicaDeSenha.Tentativas)
			{
				var parametros = _licencaHelper.GetParametrosDeSenhas();
				if(!parametros.UsuariosBloqueados.ContainsKey(usuarioID))
					parametros.UsuariosBloqueados.Add(usuarioID, SetCincoMinutosDeBloqueio());
				return true;
			}
			return false;
		}

		private static List<string> GetRegrasConfiguradas(PoliticaDeSenha politica)
		{
			var list = new List<string>();
			if(politica.IncluirNumeros)
				list.Add(Lang.Message("Pelo_menos_um_numero"));
			if(politica.TamanhoMinimo)
				list.Add(Lang.Message("Ter_o_tamanho_minimo_de_p0_caracteres", politica.Tamanho));
			if(politica.CaractereEspecial)
				list.Add(Lang.Message("Pelo_menos_um_caractere_especial"));
			if(politica.CaractereMaiusculo)
				list.Add(Lang.Message("Pelo_menos_um_caractere_maiusculo"));
			if(politica.ExigirForcaDeSenha)
				list.Add(Lang.Message("Ser_uma_senha_media_ou_forte"));
			if(politica.NaoConterNomeDeUsuario)
				list.Add(Lang.Message("Nao_conter_partes_do_nome_de_usuario_2_caracteres_continuos"));
			return list;
		}

		/// <summary>
		/// Uses invariant-culture text, the same format the expiry dates use, so they can be parsed
		/// back with CultureInfo.InvariantCulture.
		/// </summary>
		private static String SetCincoMinutosDeBloqueio()
		{
			var tempo = DateTime.Now.AddMinutes(5);
			var texto = tempo.ToString(CultureInfo.InvariantCulture);
			return texto;
		}

		/// <summary>
		/// A missing ParametrosSenha means there is nothing to enforce, so login is allowed.
		/// </summary>
		internal static bool ValidarParametrosDeSenhaDoUsuario(Usuario usuario)
		{
			var parametros = App.LicencaHelper.GetParametrosDeSenhas();
			if(parametros == null)
				return true;
			if(!parametros.ValidarParametros(usuario))
				return false;
			return true;
		}

		internal static bool VerificaSePoliticaDeRegrasEstaAtiva()
		{
			if(_politicaDeSenha == null)
				return false;

			if(!_politicaDeSenha.Aplicar)
				return false;

			return true;
		}

		internal static string GetTextoPoliticaDeSenhaConfigurada()
		{
			if(!VerificaSePoliticaDeRegrasEstaAtiva())
				return Lang.Message("Nao_existem_regras_configuradas_no_sevidor");

			var listaDeRegras = SenhaHelper.GetRegrasConfiguradas(_politicaDeSenha);
			return Lang.Message("A_senha_deve_atender_os_seguintes_requisitos_p0", string.Join(";\n", listaDeRegras));
		}
		#region Validações
		/// <summary>
		/// Char.IsNumber also accepts non-ASCII numeric characters, not only 0–9.
		/// </summary>
		private static bool ValidarInclusaoDeNumeros(string password)
		{
			for(int i = 0; i < password.Length; i++)
			{
				if(Char.IsNumber(password[i]))
					return true;
			}
			return false;
		}

		private static bool ValidarTamanhoMinimo(string password, int tamanho)
		{
			if(password.Length < tamanho)
				return false;
			return true;
		}

		/// <summary>
		/// Any character that is not a letter or digit counts, including spaces and punctuation.
		/// </summary>
		private static bool ValidarCaractereEspecial(string password)
		{
			for(int i = 0; i < password.Length; i++)
			{
				if(!Char.IsLetterOrDigit(password[i]))
					return true;
			}
			return false;
		}

		private static bool ValidarCaractereMaiusculo(string password)
		{
			if(password.Any(Char.IsUpper))
				return true;
			return false;
		}

		/// <summary>
		/// Passes for "Medium" or "Strong", that is, at least 3 of the 5 strength points.
		/// </summary>
		private static bool ValidarForca(string password)
		{
			if(password.PasswordStrength().Value != "Weak")
				return true;
			return false;
		}

		/// <summary>
		/// The password's strength from how many of length (8+), digit, upper case, lower case and other character
		/// it has: up to 2 "Weak", 3 or 4 "Medium", all 5 "Strong" (the key is that count).
		/// </summary>
		private static KeyValuePair<int, string> PasswordStrength(this string password)
		{
			// Example: "Abc12345" has length 8, a digit, an upper-case and a lower-case letter,
			// but no other character, so it scores 4, which is "Medium".
			int pontos = (password.Length >= 8 ? 1 : 0) + (password.Any(Char.IsDigit) ? 1 : 0) + (password.Any(Char.IsUpper) ? 1 : 0)
				+ (password.Any(Char.IsLower) ? 1 : 0) + (password.Any(c => !Char.IsLetterOrDigit(c)) ? 1 : 0);
			return new KeyValuePair<int, string>(pontos, pontos <= 2 ? "Weak" : pontos < 5 ? "Medium" : "Strong");
		}

		/// <summary>
		/// PasswordStrength returns only the three values handled here, so the empty default is not
		/// reached with the current scoring.
		/// </summary>
		internal static string GetForcaDaSenha(string password)
		{
			switch(password.PasswordStrength().Value)
			{
				case "Weak":
					return Lang.Label("Fraca");
				case "Medium":
					return Lang.Label("Media");
				case "Strong":
					return Lang.Label("Forte");
				default:
					return "";
			}
		}

		private static bool ValidarNomeDeUsuarioNaSenha(string password, string usuario)
		{
			// Builds every two-character run of the user name; a name shorter than two characters
			// gives none, and the check passes. Example: "ana" gives "an" and "na", so "banana" is
			// rejected because it contains "an". The match is case-sensitive.
			var duplas = new String[Math.Max(usuario.Length - 1, 0)];
			for (int i = 0; i < duplas.Length; i++)
				duplas[i] = usuario.Substring(i, (i + 2) - i);

			for (int i = 0; i < duplas.Count(); i++)
			{
				if (password.Contains(duplas[i]))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Rejects an enabled option whose numeric setting is zero. Only the first problem found is
		/// shown.
		/// </summary>
		internal static bool ValidarControles(this PoliticaDeSenha politicaDeSenha)
		{
			if (politicaDeSenha.TamanhoMinimo && politicaDeSenha.Tamanho == 0)
			{
				CbMessageBox.Show(Lang.Message("O_tamanho_minimo_de_senha_nao_pode_ser_zero"), Lang.Label("Gerenciar_Senhas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return false;
			}
			if (politicaDeSenha.AplicarValidade && politicaDeSenha.Prazo == 0)
			{
				CbMessageBox.Show(Lang.Message("O_prazo_de_validade_nao_pode_ser_definido_como_zero"), Lang.Label("Gerenciar_Senhas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return false;
			}
			if (politicaDeSenha.GravarHistorico && politicaDeSenha.QuantidadeHistorico == 0)
			{
				CbMessageBox.Show(Lang.Message("A_quantidade_de_senhas_armazenadas_em_historico_nao_pode_ser_zero"), Lang.Label("Gerenciar_Senhas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return false;
			}
			if (politicaDeSenha.BloquearUsuario && politicaDeSenha.Tentativas == 0)
			{
				CbMessageBox.Show(Lang.Message("O_limite_de_tentativas_nao_pode_ser_zero"), Lang.Label("Gerenciar_Senhas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return false;
			}
			return true;
		}
		#endregion

		#region VerificarSeUsuarioDeveMudarASenha
		/// <summary>
		/// The order matters: an expired password is handled (possibly with a change dialog) before
		/// the lockout is checked, and the first-login prompt comes last.
		/// </summary>
		internal static bool ValidarParametros(this ParametrosSenha parametros,Usuario usuario)
		{
			if(!ValidarExpiracaoDeSenha(parametros, usuario))
				return false;
			if(!ValidarSeUsuarioEstaComAcessoBloqueado(parametros, usuario))
				return false;
			if(!ValidarSeEhPrimeiroLoginDeUsuario(parametros, usuario))
				return false;
			return true;
		}

		private static bool ValidarSeEhPrimeiroLoginDeUsuario(ParametrosSenha parametros, Usuario usuario)
		{
			if(!_politicaDeSenha.MudarSenhaNoPrimeiroLogin)
				return true;

			// A user with no flag yet is treated as on a first login. The added flag is saved only
			// after a successful change.
			if(!parametros.PrimeiroLogin.ContainsKey(usuario.UsuarioID))
				parametros.PrimeiroLogin.Add(usuario.UsuarioID, true);

			if(!parametros.PrimeiroLogin[usuario.UsuarioID])
				return true;

			var opcao = CbMessageBox.Show(Lang.Message("A_politica_de_senha_configurada_no_servidor_de_licencas_exige_que_o_usuario_mude_a_senha_no_primeiro_login_Deseja_fazer_a_alteracao_agora"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
			if(opcao == MessageBoxResult.Yes)
			{
				// App.UsuarioLogado is set while the editor is open and cleared on every path that
				// refuses the login.
				App.UsuarioLogado = usuario;
				var editor = new UsuariosEditor(usuario, _licencaHelper, null,false);
				var result = editor.ShowDialog();
				if(result == true)
				{
					parametros.PrimeiroLogin[usuario.UsuarioID] = false;
					_licencaHelper.AlterarAcaoNoBanco(parametros, AcaoNoBanco.Atualizar);
					_licencaHelper.EfetivarAlteracoes();
					return true;
				}
			}
			App.UsuarioLogado = null;
			return false;
		}

		private static bool ValidarExpiracaoDeSenha(ParametrosSenha parametros, Usuario usuario)
		{
			if(!_politicaDeSenha.AplicarValidade)
				return true;

			var dataValidadeStr = string.Empty;

			// The first check for a user starts the expiry clock at the current time and saves the
			// date, and the login is allowed.
			if(!parametros.ValidadeSenhas.ContainsKey(usuario.UsuarioID))
			{
				dataValidadeStr = GetDataValidade(_politicaDeSenha.Prazo, _politicaDeSenha.Periodo);
				parametros.ValidadeSenhas.Add(usuario.UsuarioID, dataValidadeStr);
				_licencaHelper.AlterarAcaoNoBanco(parametros, AcaoNoBanco.Atualizar);
				_licencaHelper.EfetivarAlteracoes();
				return true;
			}

			dataValidadeStr = parametros.ValidadeSenhas[usuario.UsuarioID];
			DateTime dataValidade = DateTime.Parse(dataValidadeStr, CultureInfo.InvariantCulture);
			if(DateTime.Now > dataValidade)
			{
				var opcao = CbMessageBox.Show(Lang.Message("Sua_senha_expirou_Deseja_criar_uma_nova_senha"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
				// Only an explicit No refuses the login; any other answer opens the change dialog.
				if(MessageBoxResult.No == opcao)
					return false;

				App.UsuarioLogado = usuario;
				var editor = new UsuariosEditor(usuario, _licencaHelper, null, true);
				var result = editor.ShowDialog();
				if(result != true)
				{
					App.UsuarioLogado = null;
					return false;
				}
				else
				{
					// After a successful change the helper is recreated and the parameters
					// reloaded, and the check runs again. If the saved change removed the old
					// date, the recursion stores a new one.
					App.LicencaHelper = new RegistroServidorLicencaHelper();
					parametros = App.LicencaHelper.GetParametrosDeSenhas();
					return ValidarExpiracaoDeSenha(parametros, usuario);
				}
			}

			else
			{
				// Warns when less than three days remain. Example: 1 day 5 h left shows "1" days;
				// 0 days 0 h 40 min left shows "40" minutes.
				var DiferencaDatas = dataValidade - DateTime.Now;
				if(DiferencaDatas.Days < 3 && DiferencaDatas.Days >= 1)
					CbMessageBox.Show(Lang.Message("Sua_senha_expira_em_p0_dias", DiferencaDatas.Days));
				if(DiferencaDatas.Days < 1)
				{
					if(DiferencaDatas.Hours > 0)
						CbMessageBox.Show(Lang.Message("Sua_senha_expira_em_p0_horas", DiferencaDatas.Hours));
					else
						CbMessageBox.Show(Lang.Message("Sua_senha_expira_em_p0_minutos", DiferencaDatas.Minutes));
				}
			}

			return true;
		}

		/// <summary>
		/// periodo selects the unit of prazo: 0 days, 1 weeks, 2 months, 3 years. Example: prazo 2
		/// with periodo 1 gives 14 days from now. Any other periodo keeps the default DateTime
		/// value (year 1).
		/// </summary>
		private static String GetDataValidade(int prazo,int periodo)
		{
			var dataAtual = DateTime.Now;
			var dataValidade = new DateTime();
			switch(periodo)
			{
				case 0:
					dataValidade = dataAtual.AddDays(prazo);
					break;
				case 1:
					dataValidade = dataAtual.AddDays(prazo * 7);
					break;
				case 2:
					dataValidade = dataAtual.AddMonths(prazo);
					break;
				case 3:
					dataValidade = dataAtual.AddYears(prazo);
					break;
				default:
					break;
			}
			var texto = dataValidade.ToString(CultureInfo.InvariantCulture);
			return texto;
		}

		#endregion

		internal static bool VerificaSeRegraDeForcaEhAplicada()
		{
			if(_politicaDeSenha == null)
				return false;
			return _politicaDeSenha.ExigirForcaDeSenha;
		}

		/// <summary>
		/// Only whether the user has an entry is checked; the time stored with the entry is not
		/// read here.
		/// </summary>
		private static bool ValidarSeUsuarioEstaComAcessoBloqueado(ParametrosSenha parametros, Usuario usuario)
		{
			if(!_politicaDeSenha.BloquearUsuario)
				return true;

			if(!parametros.UsuariosBloqueados.ContainsKey(usuario.UsuarioID))
				return true;

			CbMessageBox.Show(Lang.Message("Usuario_bloqueado_temporariamente_Limite_de_tentativas_de_login_excedidas"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
			return false;
		}

		internal static PoliticaDeSenha GetParametroSenha() =>_politicaDeSenha;
	}
}
