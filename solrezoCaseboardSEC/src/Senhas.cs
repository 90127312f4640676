using System;
using System.Security.Cryptography;
using System.Text;

namespace _solrezo.Caseboard.SEC
{
    /// <summary>
    /// Stored form of user passwords. UsuarioDAL writes it on insert and password change, and login
    /// compares it in SQL (SENHA = :pSenha), so the same password always gives the same value.
    /// </summary>
    public static class Senhas
    {
        /// <summary>
        /// SHA-256 of the UTF-8 password, as 64 upper-case hex digits. A null password throws.
        /// </summary>
        public static string Criptografar(string senha)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(senha)));
        }
    }
}
