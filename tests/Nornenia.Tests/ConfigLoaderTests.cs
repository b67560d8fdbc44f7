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

    [Fact]
    public void A_json_file_is_replaced_by_the_config_file_its_appSettings_name()
    {
        Write("b.config", """<testSection server="127.0.0.1" />""");
        string json = Path.Combine(dir, "appsettings.json");
        File.WriteAllText(json, """{ "appSettings": { "NorneniaConfig": "b.config" } }""");

        var loader = new NorneniaConfigLoader<TestSection>("NorneniaConfig");
        TestSection section = loader.Load(json);

        Assert.Equal("127.0.0.1", section.Server);
    }

    public void Dispose() => Directory.Delete(dir, true);
}
