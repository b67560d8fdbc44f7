/*
 * Checks that RegistryPath reads short and long hive names, with or without square brackets and in
 * any case, and falls back to LocalMachine when no hive is given. It also checks that a path
 * throws when it has no hive and no default, and that comparison ignores the case of the path.
 */
using cyroRel.Registry;

namespace cyroRel.Registry.Tests;

public class RegistryPathTests
{
    [Theory]
    [InlineData(@"HKLM\Software\ZenneBex", RegistryHive.LocalMachine, @"Software\ZenneBex")]
    [InlineData(@"[HKEY_CURRENT_USER\Software\ZenneBex]", RegistryHive.CurrentUser, @"Software\ZenneBex")]
    [InlineData(@"hkcr\cyroRel\shell", RegistryHive.ClassesRoot, @"cyroRel\shell")]
    [InlineData(@"Software\X", RegistryHive.LocalMachine, @"Software\X")]
    public void Parses_regedit_paths(string text, RegistryHive hive, string path)
    {
        // Example: "hkcr\cyroRel\shell" gives hive ClassesRoot and path "cyroRel\shell"; a bare
        // "Software\X" takes the LocalMachine default.
        var p = new RegistryPath(text);
        Assert.Equal(hive, p.Hive);
        Assert.Equal(path, p.Path);
    }

    [Fact]
    public void Without_hive_and_default_throws()
    {
        // With defaultHiveIfMissing set to null, a path without a hive prefix cannot be resolved,
        // so the constructor throws.
        Assert.Throws<InvalidOperationException>(() => new RegistryPath(@"Software\X", defaultHiveIfMissing: null));
    }

    [Fact]
    public void Equality_ignores_case_of_path_and_matches_hash()
    {
        var a = new RegistryPath(@"HKLM\software\zennebex");
        var b = new RegistryPath(RegistryHive.LocalMachine, @"SOFTWARE\ZenneBex");
        Assert.True(a == b);
        // Equal values must hash alike to work as dictionary keys, as the in-memory registry
        // storage uses them.
        Assert.Equal(a.GetHashCode(), b.GetHashCode());
        // The same path under another hive is a different value.
        Assert.NotEqual(a, new RegistryPath(RegistryHive.CurrentUser, @"SOFTWARE\ZenneBex"));
    }
}
