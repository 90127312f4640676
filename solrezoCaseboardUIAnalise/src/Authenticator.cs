using _solrezo.Caseboard.SEC;
using Google.Authenticator;
using System;
using System.IO;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class Authenticator
    {
        private static readonly string _aplicacao = "Caseboard 8.1";

        public static byte[] GerarQRCode(string login)
        {
            // The account name and secret passed here must match the ones used in ValidarCodigo,
            // or codes from the scanned QR will not validate.
            var result = new TwoFactorAuthenticator(HashType.SHA1).GenerateSetupCode(login, _aplicacao, App.GetCodigoAplicacao(), false, 3);

            // Converte a base64 string em array de byte e grava no memory stream
            using (var ms = new MemoryStream(Convert.FromBase64String(result.QrCodeSetupImageUrl.Replace("data:image/png;base64,", ""))))
            {
                return ms.ToArray();
            }
        }

        public static bool ValidarCodigo(string codigo)
        {
            var result = new TwoFactorAuthenticator(HashType.SHA1).ValidateTwoFactorPIN(App.GetCodigoAplicacao(), codigo, false);
            return result;
        }

    }
}
