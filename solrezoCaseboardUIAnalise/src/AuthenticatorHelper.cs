using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Valida a autenticação multi-fator do usuario
/// </summary>
public static class AuthenticatorHelper
{
    /// <summary>
    /// Verifica se o usuario está habilitado a utilizar autenticação multi-fator
    /// </summary>
    /// <param name="login"></param>
    /// <returns></returns>
    public static bool VerificarAutenticacaoMultifator(string login)
    {
        // When no password parameters are configured, sign-in is allowed without a second factor.
        var fator = SenhaHelper.GetParametroSenha();
        if (fator == null)
        {
            return true;
        }

        // se multi-fator não estiver habilitado retorna verdadeiro
        if (!fator.HabilitarMultifator)
        {
            return true;
        }

        var autenticadorMultifator = new AutenticadorMultifator(login);
        //Verificação multifator
        var ok = autenticadorMultifator.ShowDialog();
        // ShowDialog returns a nullable bool, so a closed or cancelled dialog (false or null)
        // fails the check.
        return ok == true;
    }
}
