using System;
using System.Runtime.InteropServices;

namespace cyroRel.Utils
{
    /// <summary>
    /// Build .NET Framework 4.8
    /// Runtime NETCoreApp,Version=v8.0 Platform .NET 8.0.13, 
    /// os: Linux,5.6.3-arch1-1, X64, 
    /// processor: X64
    /// </summary>
    public static class FrameworkHelper
    {
        public const string cBuild =
#if NET481
            ".NET Framework 4.8.1";
#elif NET48
            ".NET Framework 4.8";
#elif NET472
            ".NET Framework 4.7.2";
#elif NET471
            ".NET Framework 4.7.1";
#elif NET47
            ".NET Framework 4.7";
#elif NET462
            ".NET Framework 4.6.2";
#elif NET461
            ".NET Framework 4.6.1";
#elif NET452
            ".NET Framework 4.5.2";
#elif NET45
            ".NET Framework 4.5";
#elif NET451
            ".NET Framework 4.5.1";
#elif NET40
            ".NET Framework 4.0";
#elif NET35
            ".NET Framework 3.5";
#elif NET8_0
	        ".NET Framework 8.0";
#else
            "Build type not set";
#endif

        /// <summary>Information about .NET, synonyms: Build, Runtime, Platform</summary>
        public static string Info => $"Build: {Build}, Runtime: {Runtime}, Platform: {Platform}";

        /// <summary>Build environment, like ".NET Framework v3.5"</summary>
        public static string Build => cBuild;

        /// <summary>Runtime environment version, like "8.0.13"</summary>
        public static string Runtime => $"{Environment.Version}";

        /// <summary>Platform configuration, like ".NET 8.0.13, os: Linux 5.6.3-arch1-1,X64, processor: X64"</summary>
        public static string Platform => $"{RuntimeInformation.FrameworkDescription}, os: {RuntimeInformation.OSDescription},{RuntimeInformation.OSArchitecture}, processor: {RuntimeInformation.ProcessArchitecture}";
    }
}
