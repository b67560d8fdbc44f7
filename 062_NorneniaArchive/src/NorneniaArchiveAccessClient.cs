// Added for the build (issue 14): the string-table decoders of the Nornenia.Archive assembly that
// the first commit calls and that are declared nowhere in the repo (the tables are not in it). They
// are declared with the signature their callers use and decode nothing: every call throws
// NotSupportedException naming the id. No plain text stands in for a hidden string.
// Callers: ProtectedStrings (HybridStore/API/GRPC/HybridStoreReflection.cs, the gRPC descriptor),
// Internal.Strings (Config/UnitConfigurator.cs), A.StringTable (NorneniaArchiveAccessInt.4.cs),
// Translator (NorneniaArchiveAccessInt.6.cs), NorneniaArchiveAccessClient.Translate
// (NorneniaArchiveAccessInt.7.cs). The engine's main table is 032's A.c5fa62ee6cfe6927ab054052ec9b4745c.
using System;

namespace Nornenia.Archive
{
    internal static partial class NorneniaArchiveAccessClient
    {
        public static string Translate(int id)
        {
            throw new NotSupportedException("Hidden string " + id + " (NorneniaArchiveAccessClient.Translate) is not available: the string table is not in the repository.");
        }
    }
}
