using System.Text;

namespace cyroRel.Shell.Tests;

// Explorer loads the .NET shell extension through the comhost the build puts beside cyroRel.Shell.dll: regsvr32 registers the
// classes of the comhost's class map (InProcServer32 = the comhost), so the namespace root's class id must be in it.
public class ComHostTests
{
    [Fact]
    public void The_comhost_beside_the_shell_assembly_serves_the_namespace_root()
    {
        var folder = Path.GetDirectoryName(typeof(Root).Assembly.Location)!;
        var comHost = File.ReadAllBytes(Path.Combine(folder, "cyroRel.Shell.comhost.dll"));

        var clsid = Encoding.ASCII.GetBytes("{" + typeof(Root).GUID.ToString("D") + "}");

        Assert.True(comHost.AsSpan().IndexOf(clsid) >= 0);
    }
}
