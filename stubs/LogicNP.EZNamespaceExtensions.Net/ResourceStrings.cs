// Stand-in for LogicNP EZNamespaceExtensions.Net: its obfuscated string table. The real table is hidden (encrypted) in the library;
// it is declared here and decodes nothing: every lookup fails, naming the id.
using System;

// Global namespace: the library's Interop and LogicNP.EZNamespaceExtensions code both call it unqualified.
internal static class ResourceStrings
{
    internal static string GetString(int id) => throw new NotSupportedException($"LogicNP hidden string table: string {id} is not available in the stand-in.");
}
