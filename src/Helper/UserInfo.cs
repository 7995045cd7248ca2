/*
 * Holds one static CookieContainer shared by all code that uses UserInfo.CookieContainer.
 */
using System.Net;

namespace JalveTo.Helper
{
    public class UserInfo
    {
        public UserInfo()
        {

        }
        public static CookieContainer CookieContainer = new CookieContainer();
    }
}
