/*
 * Runs the entry points of the command-line tools with bad arguments and checks that each prints
 * its help text, naming its own executable.
 */
using System;
using System.IO;
using System.Reflection;

// The tools' Main methods load log4net and the config system of the one Mono AppDomain: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BriveVan.ContentServer.Tests
{
	public class ToolsTests
	{
		private static string RunMain(Assembly tool, params string[] args)
		{
			var main = tool.EntryPoint;
			// Console.Out is put back in the finally block, so a Main that throws does not leave
			// later tests writing into this StringWriter.
			var old = Console.Out;
			var sw = new StringWriter();
			Console.SetOut(sw);
			try
			{
				// The arguments are wrapped in an object array so that the whole string array
				// reaches Main as its one parameter.
				main.Invoke(null, new object[] { args });
			}
			finally
			{
				Console.SetOut(old);
			}
			return sw.ToString();
		}

		[Fact]
		public void IdxUpdate_prints_help_on_wrong_argument_count()
		{
			string output = RunMain(Assembly.Load("BriveVan.IdxUpdate"), "a", "b", "c");
			Assert.Contains("BriveVan.IdxUpdate.exe", output);
		}

		[Fact]
		public void SapWsUpdate_prints_help_without_arguments()
		{
			string output = RunMain(Assembly.Load("BriveVan.SapWsUpdate"));
			Assert.Contains("BriveVan.SapWsUpdate.exe", output);
		}

		[Fact]
		public void Barcode_prints_help_on_wrong_argument_count()
		{
			string output = RunMain(Assembly.Load("BriveVan.Barcode"), "a", "b", "c");
			Assert.Contains("BriveVan.Barcode.exe", output);
		}
	}
}
