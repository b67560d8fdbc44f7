using System.Xml.Linq;
using cyroRel.Plugins.Classification.JobQueue;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Job;

namespace cyroRel.Plugins.Tests;

// The JobQueue button (066 JobQueueViewModel) queues a relocation job whose payload is the plug-in config's
// relocation values as XML: <RelocationJobSetting> with one element per value, UTF-8 bytes.
public class JobQueueSettingsTests
{
    [Fact]
    public void Relocation_job_payload_is_the_configured_values_as_xml()
    {
        var config = new Config(new Dictionary<string, string> { { "RetentionTimeMonths", "18" }, { "StorageSchemeId", "4" }, { "KeepVersions", "False" } });
        var jobSettings = new RelocationJobSetting { RetentionTimeMonths = config.RetentionTimeMonths, StorageSchemeId = config.StorageSchemeId, KeepVersions = config.KeepVersions };

        var xml = XDocument.Parse(System.Text.Encoding.UTF8.GetString(jobSettings.WriteSettingsXML())).Root!;

        Assert.Equal("RelocationJobSetting", xml.Name.LocalName);
        Assert.Equal(("18", "4", "false"), ((string)xml.Element("RetentionTimeMonths"), (string)xml.Element("StorageSchemeId"), (string)xml.Element("KeepVersions")));
    }
}
