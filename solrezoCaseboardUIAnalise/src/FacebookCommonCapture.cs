/*
 * Classifies a Facebook URL as a group, event, user profile or page, and checks whether the
 * browser session is logged in; both fetch mobile-site pages through the inherited Get and query
 * them with CSS selectors. Detect tries plain path checks first and downloads a page only when
 * neither matches. Extension helpers return HTML-decoded attribute values and inner text, and a
 * serializable type holds an email and password pair.
 */
using _solrezo.Caseboard.Entities;
using Fizzler;
using Fizzler.Systems.HtmlAgilityPack;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace _solrezo.Caseboard.UI.Analise
{
    public class FacebookCommonCapture : AbstractFacebookCapture
    {
        public FacebookCommonCapture(FacebookBrowserSession session) : base(session)
        {

        }
        public FacebookEntityType Detect(string url)
        {
            if (url.Contains("/groups/"))
                return FacebookEntityType.Group;

            if (url.Contains("/events/"))
                return FacebookEntityType.Event;
            
            var document = Get(ConvertToMobileUrl(url));
            var items = document.QuerySelectorAll("div>a").ToList();
            // Only a link whose text is exactly "Perfil" or "Profile" marks a user profile; every
            // other page falls through to FacebookPage.
            var perfil = items.Where(link => link.InnerText == "Perfil" || link.InnerText=="Profile").Count();

            if (perfil > 0)
                return FacebookEntityType.UserProfile;

            return FacebookEntityType.FacebookPage;
        }


        public bool TestConnection()
        {
            var doc = Get("https://m.facebook.com/home.php");

            // If the home page shows the login form, the session is not authenticated.
            var loginForm = doc.QuerySelector("form#login_form");
            if (loginForm != null)
                return false;

            return true;
        }



        public string ConvertToMobileUrl(string url)
        {
            url = url.Replace("https://www.facebook.com/", "https://m.facebook.com/");
            return url;
        }

        public List<HtmlNode> GetNodes(HtmlNode document,string selector)
        {
            return document.QuerySelectorAll(selector).ToList();
        }



    }
    public static class HttpAgilityPackExtensions
    {
        public static string GetDecodedAttributeValue(this HtmlNode node, string name)
        {
            var value = node.GetAttributeValue(name, null);

            // A missing attribute yields null, not an empty string.
            if (value == null)
                return null;

            value = HttpUtility.HtmlDecode(value);

            return value;
        }
        public static string DecodedInnerText(this HtmlNode node)
        {
            return HttpUtility.HtmlDecode(node.InnerText);
        }
    }


    [Serializable]
    public class MobileCredential
    {
        public MobileCredential(string email, string password)
        {
            Email = email;
            Password = password;
        }

        public string Email { get; set; }
        public string Password { get; set; }
    }
}
