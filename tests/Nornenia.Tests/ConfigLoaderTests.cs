/*
 * Tests NorneniaConfigLoader against small configuration files written into a temp directory. Each
 * file registers TestSection under the name its attribute gives, and a section can point to
 * another file through ExternalFile. One test follows a single link and checks both the loaded
 * value and the loader's FilePath. The other test links two files to each other and expects the
 * load to throw.
 */
using System.Configuration;
using Nornenia.Config;

namespace Nornenia.Tests;

[NorneniaConfigSectionName("testSection")]
public class TestSection : NorneniaConfigSectionBase
{
    [ConfigurationProperty("server")]
    public string Server => (string)this["server"];

    public override void Clean() { }
}

public class ConfigLoaderTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("nornenia-cfg").FullName;

    private string Write(string name, string sectionBody)
    {
        string path = Path.Combine(dir, name);
        // The section type is registered by its assembly-qualified name so the configuration
        // system can locate the test class.
        File.WriteAllText(path, $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <configSections>
                <section name="testSection" type="{typeof(TestSection).AssemblyQualifiedName}" />
              </configSections>
              {sectionBody}
            </configuration>
            """);
        return path;
    }

    [Fact]
    public void Loads_the_section_named_by_the_attribute_following_ExternalFile()
    {
        Write("b.config", """<testSection server="127.0.0.1" />""");
        // ExternalFile holds a bare file name; the FilePath assertion shows that it resolves
        // beside the referring file.
        string a = Write("a.config", """<testSection ExternalFile="b.config" />""");

        var loader = new NorneniaConfigLoader<TestSection>();
        TestSection section = loader.Load(a);

        Assert.Equal("127.0.0.1", section.Server);
        Assert.Equal(Path.Combine(dir, "b.config"), loader.FilePath);
    }

    [Fact]
    public void Cyclic_ExternalFile_links_are_refused()
    {
        Write("b.config", """<testSection ExternalFile="a.config" />""");
        string a = Write("a.config", """<testSection ExternalFile="b.config" />""");

        Assert.Throws<ConfigurationErrorsException>(() => new NorneniaConfigLoader<TestSection>().Load(a));
    }

    public void Dispose() => Directory.Delete(dir, true);
}
