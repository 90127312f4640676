// Stand-in for GoogleAuthenticator (not served): the members the program calls. Codes are RFC 6238 TOTP
// (Otp.NET) over the secret's bytes; the setup code is the otpauth URI and its QR code as a PNG data URL (QRCoder).
using System;
using System.Text;
using OtpNet;
using QRCoder;

namespace Google.Authenticator
{
    public enum HashType { SHA1, SHA256, SHA512 }

    public class SetupCode
    {
        public string Account { get; set; }
        public string ManualEntryKey { get; set; }
        public string QrCodeSetupImageUrl { get; set; }
    }

    public class TwoFactorAuthenticator
    {
        private readonly HashType _hash;

        public TwoFactorAuthenticator(HashType hashType = HashType.SHA1)
        {
            _hash = hashType;
        }

        private static byte[] Chave(string segredo, bool segredoBase32) =>
            segredoBase32 ? Base32Encoding.ToBytes(segredo) : Encoding.UTF8.GetBytes(segredo);

        private OtpHashMode Modo => _hash == HashType.SHA256 ? OtpHashMode.Sha256 : _hash == HashType.SHA512 ? OtpHashMode.Sha512 : OtpHashMode.Sha1;

        public SetupCode GenerateSetupCode(string issuer, string accountTitleNoSpaces, string accountSecretKey, bool secretIsBase32, int qrPixelsPerModule = 3)
        {
            string chave = Base32Encoding.ToString(Chave(accountSecretKey, secretIsBase32)).TrimEnd('=');
            string uri = $"otpauth://totp/{Uri.EscapeDataString(issuer)}:{Uri.EscapeDataString(accountTitleNoSpaces)}?secret={chave}&issuer={Uri.EscapeDataString(issuer)}"
                + (_hash == HashType.SHA1 ? "" : "&algorithm=" + _hash);
            using var gerador = new QRCodeGenerator();
            byte[] png = new PngByteQRCode(gerador.CreateQrCode(uri, QRCodeGenerator.ECCLevel.M)).GetGraphic(qrPixelsPerModule);
            return new SetupCode { Account = accountTitleNoSpaces, ManualEntryKey = chave, QrCodeSetupImageUrl = "data:image/png;base64," + Convert.ToBase64String(png) };
        }

        /// <summary>True when the PIN is the code of the current 30 s step or of the one before or after it.</summary>
        public bool ValidateTwoFactorPIN(string accountSecretKey, string twoFactorCodeFromClient, bool secretIsBase32)
        {
            var totp = new Totp(Chave(accountSecretKey, secretIsBase32), mode: Modo);
            return totp.VerifyTotp(twoFactorCodeFromClient?.Trim() ?? "", out _, new VerificationWindow(1, 1));
        }
    }
}
