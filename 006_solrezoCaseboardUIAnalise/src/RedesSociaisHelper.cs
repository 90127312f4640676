using System.Threading.Tasks;
using _solrezo.Caseboard.Entities;
using InstagramApiSharp.API;
using InstagramApiSharp.API.Builder;
using InstagramApiSharp.Classes;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>Sign-in checks of the social-network credentials (Credenciais, CapturarDados).</summary>
    internal static class RedesSociaisHelper
    {
        /// <summary>Facebook's sign-in is an outside web service that is not rebuilt here, so the check refuses.</summary>
        internal static bool ValidarLoginFacebook(CredencialRedeSocial credencial)
        {
            return false;
        }

        /// <summary>
        /// Logs in to Instagram with the credential and returns the client; its IsUserAuthenticated tells whether
        /// the login worked.
        /// </summary>
        internal static async Task<IInstaApi> ValidarLoginInstagram(CredencialRedeSocial credencial)
        {
            var instaApi = InstaApiBuilder.CreateBuilder()
                .SetUser(new UserSessionData { UserName = credencial.Usuario, Password = credencial.Senha })
                .Build();
            await instaApi.SendRequestsBeforeLoginAsync();
            await instaApi.LoginAsync(true);
            return instaApi;
        }
    }
}
