// Added for the build: the tests set the current environment through UnifyConfiguration.SetCurrentEnvironmentForTest
// (internal, "only for the UnifyConfiguration test") instead of the Windows registry.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("cyroRel.API.Tests")]
