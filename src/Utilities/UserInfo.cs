/*
 * A single static cookie container shared across the process.
 */
using System.Net;

namespace SyviTor.Utilities
{
    public class UserInfo
    {
        public UserInfo()
        {

        }

        public static CookieContainer CookieContainer = new CookieContainer();


    }
}
