using Nornenia.Archive;
using Nornenia.DB;
using ClientUnit = Nornenia.Archive.Config.Client.Archive.Unit;

namespace Nornenia.Archive.Tests;

/// <summary>The archive engine's configuration: section loading, import filters and retention rules.</summary>
public class ArchiveConfigTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("nornenia-archive-cfg").FullName;

    private NorneniaConfigSection Load(string unitBody, string archiveAttributes = "", string connectionString = "Server=127.0.0.1;Database=arch")
    {
        string path = Path.Combine(dir, "archive.config");
        File.WriteAllText(path, $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <configSections>
                <section name="NorneniaArchiveConfig" type="{typeof(NorneniaConfigSection).AssemblyQualifiedName}" />
              </configSections>
              <NorneniaArchiveConfig RootDirectory="{dir}">
                <Archives>
                  <add Name="Main" Id="1" DbType="SQLSERVER" DbScheme="dbo" DbConnectionString="{connectionString}" {archiveAttributes}>
                    <fileImportFilter allowIfNotFound="true">
                      <fileFilters>
                        <add allow="false" fileTypes=".exe;.bat" />
                      </fileFilters>
                    </fileImportFilter>
                    <Units>
                      <add Name="Invoices" Id="3" status="disabled" HsmSchemeForCont="7" HsmSchemeForExt="8">
                        {unitBody}
                      </add>
                    </Units>
                  </add>
                </Archives>
              </NorneniaArchiveConfig>
            </configuration>
            """);
        return NorneniaConfigSection.OpenFile(path);
    }

    [Fact]
    public void Section_loads_archive_and_unit_and_drops_an_incomplete_HybridStore_setting_on_Clean()
    {
        var section = Load("", "HybridStoreUrl=\"https://127.0.0.1:5001\"");

        NorneniaConfigSection.Archive archive = section.archives[0];
        NorneniaConfigSection.Archive.Unit unit = archive.units[0];
        Assert.Equal(DatabaseType.SQLSERVER, archive.dbType);
        Assert.Equal(ComponentStatus.Disabled, unit.Status);
        Assert.Equal(7, unit.hsmSchemeForCont);
        Assert.False(archive.HybridStoreEnabled); // URL without tenant

        section.Clean();
        Assert.Null(archive.HybridStoreUrl);
    }

    [Fact]
    public void Unit_filter_is_checked_before_the_archive_filter()
    {
        var section = Load("""
            <fileImportFilter allowIfNotFound="false">
              <fileFilters>
                <add allow="true" fileTypes=".pdf" maxSize="1K" />
              </fileFilters>
            </fileImportFilter>
            """);
        NorneniaConfigSection.Archive archive = section.archives[0];

        var filters = NorneniaConfigSection.FileFiltersCS.CreateFilter(archive.FileImportFilter, archive.units[0].FileImportFilter);

        Assert.True(filters.IsAllowed("a.PDF", 1024));
        Assert.False(filters.IsAllowed("a.pdf", 1025)); // too big for the unit rule, no other rule matches: unit default "deny"
        Assert.False(filters.IsAllowed("setup.exe", 10));
        Assert.False(filters.IsAllowed("a.txt", 10));
    }

    [Fact]
    public void Retention_rule_from_the_config_binds_its_markers_as_named_parameters()
    {
        var section = Load("""<RetentionTimes Column="KEEP_UNTIL" Command="/* rule */ select MONTHS from RET where TYPE = ? and YEAR = ?" Default="6" Parameters="DOCTYPE;YEAR" MustBeFound="false" />""");

        RetentionDefinition rule = ClientUnit.Create(section.archives[0].units[0]).RetentionTimes;
        rule.PrepareForExecute(DatabaseType.SQLSERVER);

        Assert.Equal(new[] { "DOCTYPE", "YEAR" }, rule.Parameters);
        Assert.Equal("/* rule */ select MONTHS from RET where TYPE = @DOCTYPE and YEAR = @YEAR", rule.Command);
        Assert.True(rule.IsAdvancedVersion());
    }

    [Fact]
    public void Setting_an_archive_back_to_ReadWrite_lifts_the_restricted_mode_of_its_connection_string()
    {
        var section = Load("", connectionString: "Server=127.0.0.1;Database=arch;DatabaseMode=DbNoDdl");
        NorneniaConfigSection.Archive archive = section.archives[0];
        Assert.Equal(DbMode.DbNoDdl, archive.DatabaseMode);

        archive.DatabaseMode = DbMode.ReadWrite;

        Assert.NotEqual(DbMode.DbNoDdl, archive.DatabaseMode);
        Assert.DoesNotContain("DatabaseMode", archive.dbConnectionString, StringComparison.OrdinalIgnoreCase);
        Assert.Contains("Database=arch", archive.dbConnectionString, StringComparison.OrdinalIgnoreCase);
    }

    public void Dispose() => Directory.Delete(dir, true);
}
