/*
 * Thrown when the proxied login returns a page still showing the login form.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    public class FacebookLoginException : Exception
    {
        public FacebookLoginException()
        {
        }
    }
}
