/*
 * Writes a temporary configuration with two repositories, only one of which has an
 * idxUpdateFunction, and checks that SapIdxUpdate refuses to start for the other.
 */
using System;
using System.IO;
using BriveVan.IdxUpdate;

namespace BriveVan.ContentServer.Tests
{
	/// <summary>Which repositories SapIdxUpdate takes: only those with an idxUpdateFunction.</summary>
	public class SapIdxUpdateTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own file, which Dispose
		/// removes.
		/// </summary>
		private readonly string configFile = Path.Combine(Path.GetTempPath(), "bvcs-" + Guid.NewGuid().ToString("N") + ".config");

		public SapIdxUpdateTests()
		{
			File.WriteAllText(configFile, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""BriveVan.ContentServer"" type=""BriveVan.ContentServer.ArchiveLinkSection, BriveVan.ContentServer"" />
  </configSections>
  <BriveVan.ContentServer>
    <repositories>
      <add name=""R1"" archId=""1"" unitId=""1"" idxUpdateFunction=""Z_IDX_UPDATE"" />
      <add name=""R2"" archId=""1"" unitId=""2"" />
    </repositories>
  </BriveVan.ContentServer>
</configuration>");
		}

		public void Dispose() => File.Delete(configFile);

		[Fact]
		public void Named_repository_without_index_function_is_refused()
		{
			// Assert.Throws demands exactly Exception, so a thrown subclass would fail this test.
			var ex = Assert.Throws<Exception>(() => new SapIdxUpdate("R2", configFile));
			Assert.Contains("R2 has no definition for index update", ex.Message);
		}
	}
}
