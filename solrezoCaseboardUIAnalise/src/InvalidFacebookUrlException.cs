/*
 * Thrown by AbstractFacebookCapture.Get for URLs that are not absolute HTTPS.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    public class InvalidFacebookUrlException : Exception
    {
        public InvalidFacebookUrlException()
        {
        }
    }
}
