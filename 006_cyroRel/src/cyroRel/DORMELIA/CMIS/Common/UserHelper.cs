/*
 * Gets the current Windows user's principal name through the secur32 GetUserNameEx function and
 * returns null if the call fails.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace cyroRel.DORMELIA.CMIS.Common
{
    class UserHelper
    {
        enum EXTENDED_NAME_FORMAT
        { //Reference the Windows ENUM
            NameUnknown = 0,
            NameFullyQualifiedDN = 1,
            NameSamCompatible = 2,
            NameDisplay = 3,
            NameUniqueId = 6,
            NameCanonical = 7,
            NameUserPrincipal = 8,
            NameCanonicalEx = 9,
            NameServicePrincipal = 10,
            NameDnsDomain = 12
        }

        /// <summary>
        /// With CharSet.Unicode the wide-character form of the function is bound, and the name is
        /// written into the StringBuilder.
        /// </summary>
        [DllImport("secur32.dll", CharSet = CharSet.Unicode)]
        private static extern byte GetUserNameEx(EXTENDED_NAME_FORMAT nameFormat, StringBuilder userName, ref int userNameSize);

        public static String GetCurrentUPN()
        {
            int userNameSize = 250; //You need to allow at least 250 bytes
            StringBuilder username = new StringBuilder(userNameSize);
            // The native function returns a BOOLEAN, and zero signals failure.
            if (GetUserNameEx(EXTENDED_NAME_FORMAT.NameUserPrincipal, username, ref userNameSize) == 0)
                return null;
            // On success the call overwrites userNameSize with the count it wrote, and setting
            // Length trims the builder to that many characters.
            username.Length = userNameSize;
            return username.ToString();
        }
    }
}
