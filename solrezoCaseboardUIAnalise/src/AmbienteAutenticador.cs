/*
 * View model for a two-factor confirmation step. Carregar keeps the login and loads its QR image
 * through Authenticator, and the view binds Codigo and QRCode. ValidarCodigo then checks the typed
 * code against that same login, so Carregar has to run before ValidarCodigo.
 */
#region Bibliotecas
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using System;
using System.Runtime.CompilerServices;
#endregion

namespace _solrezo.Caseboard.UI.Analise
{
    public class AmbienteAutenticador : AmbienteBase
    {
        private string _codigo;
        private byte[] _qrCode;
        private string _login;

        public string Codigo
        {
            get => _codigo;
            set
            {
                _codigo = value;
                OnPropertyChanged();
            }
        }

        public byte[] QRCode
        {
            get => _qrCode;
            set
            {
                _qrCode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stores the QR image bytes for this login; the OnPropertyChanged call in the setter
        /// updates the bound view. The login is kept for ValidarCodigo.
        /// </summary>
        public void Carregar(string login)
        {
            _login = login;
            QRCode = Authenticator.GerarQRCode(login);
        }

        /// <summary>
        /// Signals failure by throwing an Exception with a localized message instead of returning a
        /// flag, so callers catch it and show the text. A blank or whitespace-only code is rejected
        /// before Authenticator is asked.
        /// </summary>
        public void ValidarCodigo()
        {
            if (string.IsNullOrWhiteSpace(Codigo))
            {
                throw new Exception(Lang.Message("Insira_o_codigo_de_confirmacao_para_continuar"));
            }

            if (!Authenticator.ValidarCodigo(_login, Codigo))
            {
                throw new Exception(Lang.Message("Codigo_invalido"));
            }
        }
    }
}
