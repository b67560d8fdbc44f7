/*
 * Exposes an AppDomainSetup's PrivateBinPath through an extension method call.
 */
using System;

namespace Database
{
    static class AppDomainSetupExtensions
    {
        public static string GetPrivateBinPath(this AppDomainSetup ads)
        {
            return ads.PrivateBinPath;
        }
    }
}
