using _solrezo.Caseboard.Entities;
using InstagramApiSharp.API;
using InstagramApiSharp.Classes;
using InstagramApiSharp.Classes.SessionHandlers;
using InstagramApiSharp.Logger;
using System.Threading.Tasks;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Checks a social-network credential by logging in with it, as the capture windows log in.
    /// </summary>
    public static class RedesSociaisHelper
    {
        /// <summary>
        /// A rejected login returns false; any other failure (network, page) reaches the caller.
        /// </summary>
        public static bool ValidarLoginFacebook(CredencialRedeSocial credencial)
        {
            try
            {
                new FacebookBrowserSession(new MobileCredential(credencial.Usuario, credencial.Senha));
                return true;
            }
            catch (FacebookLoginException)
            {
                return false;
            }
        }

        /// <summary>
        /// The client with the session stored in "state.bin" when it is still authenticated, else
        /// after a new login; the session is saved only after a login that succeeded.
        /// </summary>
        public static async Task<IInstaApi> ValidarLoginInstagram(CredencialRedeSocial credencial)
        {
            IInstaApi instaApi = InstagramApiSharp.API.Builder.InstaApiBuilder.CreateBuilder()
                .SetUser(new UserSessionData { UserName = credencial.Usuario, Password = credencial.Senha })
                .UseLogger(new DebugLogger(LogLevel.All))
                .SetRequestDelay(RequestDelay.FromSeconds(0, 1))
                .SetSessionHandler(new FileSessionHandler { FilePath = "state.bin" })
                .Build();
            instaApi.SessionHandler?.Load(true);

            if (!instaApi.IsUserAuthenticated)
            {
                await instaApi.SendRequestsBeforeLoginAsync();
                var logInResult = await instaApi.LoginAsync(true);
                if (logInResult.Succeeded)
                {
                    await instaApi.SendRequestsAfterLoginAsync();
                    instaApi.SessionHandler?.Save(true);
                }
            }
            return instaApi;
        }
    }
}
