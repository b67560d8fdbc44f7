/*
 * Scans the repository's .cs and .xaml files for pack URIs of the form /assembly;component/path,
 * including ones built from enum member names and from an icon root constant. For each named
 * assembly it opens the built dll with PEReader and lists the entries of its .g.resources without
 * loading the assembly. Every URI whose lower-cased entry name is absent is reported together with
 * the file it came from. The repo root is found by walking up to cyroRel.sln, and the build
 * configuration is read from the test's own output path.
 */
using System.Collections;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Resources;
using System.Text.RegularExpressions;
using Nornenia.Unify.Common;

namespace cyroRel.Resources.Tests;

// WPF resolves /<assembly>;component/<path> to the entry <path in lower case> of <assembly>.g.resources (a .xaml to its
// .baml). Every such URI the XAML and code of the repo name must be an entry of the built assembly it names.
public class PackUriResourceTests
{
    /// <summary>
    /// Computed once per test run; the walk stops at the first ancestor folder that holds
    /// cyroRel.sln.
    /// </summary>
    private static readonly string Repo = FindRepo();
    // tests/<project>/bin/<Configuration>/<tfm>/
    private static readonly string Configuration = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory)).Parent!.Name;

    [Fact]
    public void Every_pack_uri_in_xaml_and_code_is_a_resource_of_the_assembly_it_names()
    {
        var uris = NamedPackUris();
        Assert.NotEmpty(uris);

        // Lists each missing URI once with its source file, so a single failure shows all of them.
        var missing = uris
            .Where(u => !ResourceTable(u.Assembly).Contains(EntryName(u.Path)))
            .Select(u => $"/{u.Assembly};component/{u.Path}  ({u.Source})")
            .Distinct()
            .ToList();
        Assert.Empty(missing);
    }

    private static string EntryName(string path)
    {
        // Entries are stored in lower case, so "Icons/Foo.xaml" becomes "icons/foo.baml";
        // name[..^5] drops the five characters of ".xaml".
        var name = path.ToLowerInvariant();
        return name.EndsWith(".xaml") ? name[..^5] + ".baml" : name;
    }

    private static List<(string Assembly, string Path, string Source)> NamedPackUris()
    {
        // The lazy path stops at the first listed extension, and quotes, whitespace, angle
        // brackets and braces end a match, so interpolated parts are not captured.
        var full = new Regex(@"(?i)/([\w.]+);component/([^""'\s<>{}]+?\.(?:png|ico|gif|jpg|jpeg|bmp|pdf|xaml))");
        // $".../Icons/StatusIcon_{Enum.GetName(typeof(SyncStatus), value)}.png": one URI per member of the enum
        var byEnum = new Regex(@"(?i)/([\w.]+);component/([\w/-]*)\{Enum\.GetName\(typeof\((\w+)\)[^}]*\}([\w-]*\.\w+)");
        // IconPathRoot (pack://application:,,,/cyroRel.Resources;Component/Icons/) + "name.png", $"{IconPathRoot}name.png"
        var iconRoot = new Regex(@"IconPathRoot|;Component/Icons/""", RegexOptions.IgnoreCase);
        // Matches a quoted file name, or one that follows {IconPathRoot} in an interpolated
        // string; the group holds only the file name.
        var iconName = new Regex(@"(?:""|\{IconPathRoot\})([\w-]+\.(?:png|ico|gif|jpg|jpeg|bmp|pdf))""");
        var result = new List<(string, string, string)>();
        // Test, stub, build-output and .git folders are skipped, so copies and generated files are
        // not scanned.
        foreach (var file in Directory.EnumerateFiles(Repo, "*.*", SearchOption.AllDirectories)
                     .Where(f => f.EndsWith(".cs") || f.EndsWith(".xaml"))
                     .Where(f => !Regex.IsMatch(f, @"[/\\](tests|stubs|bin|obj|\.git)[/\\]")))
        {
            var text = File.ReadAllText(file);
            var source = Path.GetRelativePath(Repo, file);
            foreach (Match m in full.Matches(text))
                result.Add((m.Groups[1].Value, m.Groups[2].Value, source));
            foreach (Match m in byEnum.Matches(text))
                foreach (var member in Enum.GetNames(typeof(SyncStatus).Assembly.GetTypes().Single(t => t.IsEnum && t.Name == m.Groups[3].Value)))
                    result.Add((m.Groups[1].Value, m.Groups[2].Value + member + m.Groups[4].Value, source));
            // Icon names are collected only from files that mention the icon root, and all of them
            // are checked under Icons/ in cyroRel.Resources.
            if (iconRoot.IsMatch(text))
                foreach (Match m in iconName.Matches(text))
                    result.Add(("cyroRel.Resources", "Icons/" + m.Groups[1].Value, source));
        }
        return result;
    }

    /// <summary>
    /// Caches one entry set per assembly name, ignoring case, so each dll is read once.
    /// </summary>
    private static readonly Dictionary<string, HashSet<string>> Tables = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The entry names of &lt;assembly&gt;.g.resources in the built assembly (read from the file, not loaded).</summary>
    private static HashSet<string> ResourceTable(string assembly)
    {
        if (Tables.TryGetValue(assembly, out var table))
            return table;
        table = new HashSet<string>();
        // The project is the one whose AssemblyName equals the URI's assembly; Single fails the
        // test if no project or several projects declare it.
        var project = Directory.EnumerateFiles(Repo, "*.csproj", SearchOption.AllDirectories)
            .Where(p => !Regex.IsMatch(p, @"[/\\](tests|bin|obj)[/\\]"))
            .Single(p => File.ReadAllText(p).Contains($"<AssemblyName>{assembly}</AssemblyName>"));
        // Takes the first matching dll anywhere under bin/<Configuration>, so any target-framework
        // subfolder will do.
        var dll = Directory.GetFiles(Path.Combine(Path.GetDirectoryName(project)!, "bin", Configuration), assembly + ".dll", SearchOption.AllDirectories).First();
        using var pe = new PEReader(File.OpenRead(dll));
        var md = pe.GetMetadataReader();
        foreach (var handle in md.ManifestResources)
        {
            var resource = md.GetManifestResource(handle);
            if (md.GetString(resource.Name) != assembly + ".g.resources")
                continue;
            // Manifest resource offsets are relative to the CLI header's resources directory, so
            // the block is read from that address and sliced at the offset.
            var block = pe.GetSectionData(pe.PEHeaders.CorHeader!.ResourcesDirectory.RelativeVirtualAddress);
            var reader = block.GetReader((int)resource.Offset, block.Length - (int)resource.Offset);
            // Each embedded resource begins with a 4-byte length, followed by that many bytes of
            // the .resources stream.
            var bytes = reader.ReadBytes(reader.ReadInt32());
            using var entries = new ResourceReader(new MemoryStream(bytes));
            foreach (DictionaryEntry entry in entries)
                table.Add((string)entry.Key);
        }
        // The set is cached even when empty, so an assembly without .g.resources reports every URI
        // as missing without reading the file again.
        return Tables[assembly] = table;
    }

    private static string FindRepo()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "cyroRel.sln")))
            dir = dir.Parent!;
        return dir.FullName;
    }
}
