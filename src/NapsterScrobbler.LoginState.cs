/*
 * Bundles a login's web request into one object to pass along.
 */
using System.Net;

namespace NapsterScrobbler
{
    internal class LoginState
    {
        public WebRequest Request;

        public LoginState(WebRequest request)
        {
            Request = request;
        }
    }
}
