using System;
using System.Reflection;

namespace cyroRel.Archive.API.Utils
{
    /// <summary>
    /// Answers the legacy names of this assembly ("nornenia.utils", "pamutils"), as
    /// NorneniaConfigLoader.AssemblyResolve does, so configuration sections typed with those assembly names still load.
    /// </summary>
    public static class LegacyAssemblyResolver
    {
        public static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName asmName = new AssemblyName(args.Name);
            byte[] publicKeyToken = asmName.GetPublicKeyToken();
            bool isNotStrongNamed = publicKeyToken == null || publicKeyToken.Length == 0;
            if (isNotStrongNamed &&
                (string.Equals(asmName.Name, "nornenia.utils", StringComparison.InvariantCultureIgnoreCase) ||
                 string.Equals(asmName.Name, "pamutils", StringComparison.InvariantCultureIgnoreCase)))
                return typeof(LegacyAssemblyResolver).Assembly;
            return null;
        }

        /// <summary>The same legacy names for reflection-only loads (plug-in inspection).</summary>
        public static Assembly AssemblyResolveReflectionOnly(object sender, ResolveEventArgs args)
        {
            Assembly own = AssemblyResolve(sender, args);
#if NETFRAMEWORK
            return own == null ? null : Assembly.ReflectionOnlyLoadFrom(own.Location);
#else
            return own;
#endif
        }
    }
}
