/*
 * Writes a UTF-16 .reg file into a temp folder and runs RegFileManager.Reload against an in-memory
 * storage that records each value by (path, name). The tests cover strings with escapes, dword,
 * expandable, continued binary and qword values across two keys. They also check that an unchanged
 * file is skipped unless forced, and that a file whose second line is not blank writes nothing.
 */
using System.Text;
using cyroRel.Registry;
using cyroRel.Registry.RegFile;
using Microsoft.Extensions.Logging.Abstractions;

namespace cyroRel.Registry.Tests;

public class RegFileManagerTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("regfile").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>Test host: an in-memory registry storage.</summary>
    private sealed class MemoryStorage : IRegistryUtilSetterAsync
    {
        /// <summary>
        /// Keyed by path and value name, so writing the same value twice keeps only the last write;
        /// the default value sits under the empty name.
        /// </summary>
        public Dictionary<(RegistryPath, string), (RegistryValueKind Kind, object Value)> Values { get; } = new();

        public Task<RegistryPath> GetOrCreateKeyAsync(Serilog.ILogger log, RegistryView registryView, RegistryPath registryPath, bool forWrite)
            => Task.FromResult(registryPath);

        public Task<object> SetValueAsync(Serilog.ILogger log, RegistryView registryView, RegistryPath registryPath, string valueName, RegistryValueKind valueKind, object value)
        {
            // A null name (the default value) is folded to "" so it matches the key the tests read
            // back.
            Values[(registryPath, valueName ?? "")] = (valueKind, value);
            return Task.FromResult(value);
        }

        public Task DeleteValueAsync(Serilog.ILogger log, RegistryView registryView, RegistryPath registryPath, string valueName)
            => Task.FromResult(Values.Remove((registryPath, valueName ?? "")));
    }

    private (RegFileManager, MemoryStorage) Create(string content)
    {
        // Encoding.Unicode writes UTF-16, the encoding that regedit version 5.00 export files use.
        File.WriteAllText(Path.Combine(_dir, "settings.reg"), content, Encoding.Unicode);
        var storage = new MemoryStorage();
        return (new RegFileManager(new RegFileSettings(_dir), NullLogger.Instance, storage), storage);
    }

    [Fact]
    public async Task Reload_writes_every_value_of_a_regedit_file()
    {
        // Covers the default value (@), a string with escaped backslashes and quotes, dword hex
        // (2a gives 42), a hex(2) value read as an expandable string, a hex list continued by a
        // trailing backslash, and a hex(b) qword under a second hive.
        var (manager, storage) = Create(
            "Windows Registry Editor Version 5.00\r\n\r\n" +
            "[HKEY_LOCAL_MACHINE\\Software\\ZenneBex\\Test]\r\n" +
            "@=\"Default text\"\r\n" +
            "\"Path\"=\"C:\\\\Program Files\\\\cyroRel \\\"x\\\"\"\r\n" +
            "\"Count\"=dword:0000002a\r\n" +
            "\"Expand\"=hex(2):25,00,41,00,25,00,00,00\r\n" +
            "\"Bin\"=hex:01,02,\\\r\n  03,04\r\n\r\n" +
            "[HKEY_CURRENT_USER\\Software\\Other]\r\n" +
            "\"Q\"=hex(b):01,00,00,00,00,00,00,00\r\n");

        await manager.Reload();

        var test = new RegistryPath(RegistryHive.LocalMachine, @"Software\ZenneBex\Test");
        Assert.Equal("Default text", storage.Values[(test, "")].Value);
        Assert.Equal("C:\\Program Files\\cyroRel \"x\"", storage.Values[(test, "Path")].Value);
        // Kind and value are compared together; the value is boxed so it equals the stored object.
        Assert.Equal((RegistryValueKind.DWord, (object)42), storage.Values[(test, "Count")]);
        Assert.Equal((RegistryValueKind.ExpandString, (object)"%A%"), storage.Values[(test, "Expand")]);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, storage.Values[(test, "Bin")].Value);
        Assert.Equal(1L, storage.Values[(new RegistryPath(RegistryHive.CurrentUser, @"Software\Other"), "Q")].Value);
        // Six entries: five under the first key and one under the second.
        Assert.Equal(6, storage.Values.Count);

        // The same file is not loaded again unless forced.
        storage.Values.Clear();
        // The second call returns 0 and writes nothing, because this file was already loaded.
        Assert.Equal(0, await manager.Reload());
        Assert.Empty(storage.Values);
        await manager.Reload(force: true);
        Assert.Equal(6, storage.Values.Count);
    }

    [Fact]
    public async Task Reload_stops_when_the_second_line_is_not_blank()
    {
        var (manager, storage) = Create(
            "Windows Registry Editor Version 5.00\r\n" +
            "[HKEY_LOCAL_MACHINE\\Software\\X]\r\n\"A\"=\"b\"\r\n");

        // Without the blank line after the header, Reload returns 2 and stores no value.
        Assert.Equal(2, await manager.Reload());
        Assert.Empty(storage.Values);
    }
}
