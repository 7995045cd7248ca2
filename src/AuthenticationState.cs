/*
 * Shares one OAuth2 authenticator through a static public field.
 */
using Xamarin.Auth;

namespace JalveTo
{
    public class AuthenticationState
    {
        public static OAuth2Authenticator Authenticator;
    }
}
