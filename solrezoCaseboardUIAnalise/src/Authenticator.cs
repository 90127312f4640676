using _solrezo.Caseboard.SEC;
using Google.Authenticator;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class Authenticator
    {
        private static readonly string _aplicacao = "Caseboard 8.1";

        public static byte[] GerarQRCode(string login)
        {
            // The account name and secret passed here must match the ones used in ValidarCodigo,
            // or codes from the scanned QR will not validate.
            var result = new TwoFactorAuthenticator(HashType.SHA1).GenerateSetupCode(login, _aplicacao, Segredo(login), false, 3);

            // Converte a base64 string em array de byte e grava no memory stream
            using (var ms = new MemoryStream(Convert.FromBase64String(result.QrCodeSetupImageUrl.Replace("data:image/png;base64,", ""))))
            {
                return ms.ToArray();
            }
        }

        public static bool ValidarCodigo(string login, string codigo)
        {
            var result = new TwoFactorAuthenticator(HashType.SHA1).ValidateTwoFactorPIN(Segredo(login), codigo, false);
            return result;
        }

        // Each login gets its own secret, derived from this installation's code, so the codes of one
        // user's authenticator do not pass for another account.
        private static string Segredo(string login) =>
            Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(App.GetCodigoAplicacao()), Encoding.UTF8.GetBytes(login)));

    }
}
