using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace cyroRel.Forms.Tests;

// The document grids of 003 look their cell styles up by key in code (FindResource throws on a key it cannot find), and
// their XAML names keys as {StaticResource}, which fails the load of the view. Every such key must be in the view's
// own XAML or in 003's common dictionary, and a view whose code looks a style up must merge that dictionary.
public class GridCellStyleKeyTests
{
    private static readonly string Repo = FindRepo();
    private static readonly string Forms = Path.Combine(Repo, "003_cyroRelForms");
    private const string CommonResources = "/cyroRel.Forms;Component/Resources/CommonResources.xaml";

    [Fact]
    public void Every_key_a_view_looks_up_is_in_its_xaml_or_in_the_common_dictionary_it_merges()
    {
        var common = Keys(Path.Combine(Forms, "src", "Resources", "CommonResources.xaml"));
        var missing = new List<string>();

        var lookup = new Regex(@"(?<!Try)FindResource\(|findResource\?\.Invoke\(");
        var styleKey = new Regex(@"""(\w+Style2?)""");
        var lookingUp = Files("*.cs").Where(f => lookup.IsMatch(File.ReadAllText(f))).ToList();
        Assert.Contains(lookingUp, f => f.EndsWith("DocumentGridControl.xaml.cs"));
        foreach (var file in lookingUp)
        {
            var named = styleKey.Matches(File.ReadAllText(file)).Select(m => m.Groups[1].Value).ToList();
            missing.AddRange(named.Where(k => !common.Contains(k)).Select(k => $"{k} ({Path.GetRelativePath(Repo, file)})"));
            if (named.Count > 0 && file.EndsWith(".xaml.cs") && !File.ReadAllText(file[..^3]).Contains(CommonResources))
                missing.Add($"{Path.GetRelativePath(Repo, file[..^3])} does not merge the common dictionary");
        }

        foreach (var file in Files("*.xaml"))
        {
            var text = File.ReadAllText(file);
            var available = Keys(file);
            if (text.Contains(CommonResources))
                available.UnionWith(common);
            foreach (Match m in Regex.Matches(text, @"\{StaticResource\s+(\w+)\}"))
                if (!available.Contains(m.Groups[1].Value))
                    missing.Add($"{m.Groups[1].Value} ({Path.GetRelativePath(Repo, file)})");
        }

        Assert.Empty(missing);
    }

    private static HashSet<string> Keys(string xaml)
    {
        XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
        return XDocument.Load(xaml).Descendants().Select(e => (string?)e.Attribute(x + "Key")).OfType<string>().ToHashSet();
    }

    private static IEnumerable<string> Files(string pattern) =>
        Directory.EnumerateFiles(Forms, pattern, SearchOption.AllDirectories).Where(f => !Regex.IsMatch(f, @"[/\\](bin|obj)[/\\]"));

    private static string FindRepo()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "cyroRel.sln")))
            dir = dir.Parent!;
        return dir.FullName;
    }
}
