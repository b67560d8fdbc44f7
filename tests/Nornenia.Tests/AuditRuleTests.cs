using Nornenia.Audit;
using Nornenia.Audit.Rules;

namespace Nornenia.Tests;

public class AuditRuleTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("nornenia-audit").FullName;

    [Fact]
    public void Worker_routes_matching_entries_to_the_file_log_action()
    {
        string logDir = Path.Combine(dir, "logs");
        string config = Path.Combine(dir, "audit.config");
        File.WriteAllText(config, $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <configSections>
                <section name="nornenia.audit" type="Nornenia.Audit.Config.NorneniaAuditConfiguration, Nornenia.Audit" />
              </configSections>
              <nornenia.audit>
                <rulebook name="book">
                  <rule name="checkins">
                    <filters>
                      <filter name="f" type="Nornenia.Audit.Rules.ExactMatchFilter, Nornenia.Audit">
                        <setting name="action" value="CHECKIN" />
                      </filter>
                    </filters>
                    <actions>
                      <action name="file" type="Nornenia.Audit.Rules.FileLogAction, Nornenia.Audit">
                        <setting name="FilePath" value="{logDir}" />
                        <setting name="FileName" value="audit.log" />
                      </action>
                    </actions>
                  </rule>
                </rulebook>
              </nornenia.audit>
            </configuration>
            """);
        Manager.LoadConfiguration(config);

        bool ok = new Worker().Process(new List<AuditLogEntry>
        {
            new AuditLogEntry { AuditId = 1, Action = "CHECKIN", Description = "doc in" },
            new AuditLogEntry { AuditId = 2, Action = "DELETE", Description = "doc gone" },
        });

        Assert.True(ok);
        // FileLogAction joins FilePath and FileName with a backslash.
        string[] lines = File.ReadAllLines(logDir + "\\" + "audit.log");
        Assert.Single(lines);
        Assert.StartsWith("1\t", lines[0]);
        Assert.EndsWith("CHECKIN\tdoc in", lines[0]);
    }

    [Fact]
    public void Filter_with_default_grouping_needs_every_setting_to_match()
    {
        string logDir = Path.Combine(dir, "logs");
        string config = Path.Combine(dir, "audit.config");
        File.WriteAllText(config, $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <configSections>
                <section name="nornenia.audit" type="Nornenia.Audit.Config.NorneniaAuditConfiguration, Nornenia.Audit" />
              </configSections>
              <nornenia.audit>
                <rulebook name="book">
                  <rule name="checkins">
                    <filters>
                      <filter name="f" type="Nornenia.Audit.Rules.ExactMatchFilter, Nornenia.Audit">
                        <setting name="action" value="CHECKIN" />
                        <setting name="description" value="doc in" />
                      </filter>
                    </filters>
                    <actions>
                      <action name="file" type="Nornenia.Audit.Rules.FileLogAction, Nornenia.Audit">
                        <setting name="FilePath" value="{logDir}" />
                        <setting name="FileName" value="audit.log" />
                      </action>
                    </actions>
                  </rule>
                </rulebook>
              </nornenia.audit>
            </configuration>
            """);
        Manager.LoadConfiguration(config);

        new Worker().Process(new List<AuditLogEntry>
        {
            new AuditLogEntry { AuditId = 1, Action = "CHECKIN", Description = "doc in" },
            new AuditLogEntry { AuditId = 2, Action = "CHECKIN", Description = "other doc" },
        });

        string[] lines = File.ReadAllLines(logDir + "\\" + "audit.log");
        Assert.Single(lines);
        Assert.StartsWith("1\t", lines[0]);
    }

    public void Dispose() => Directory.Delete(dir, true);
}
