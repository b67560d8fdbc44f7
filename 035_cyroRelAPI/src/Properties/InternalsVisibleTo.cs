using System.Runtime.CompilerServices;

// The tests set the current environment through UnifyConfiguration.SetCurrentEnvironmentForTest (internal, "only for the
// UnifyConfiguration test") instead of the Windows registry.
[assembly: InternalsVisibleTo("cyroRel.API.Tests")]
// 016's diagnostic window (/MessageBoxTest) reads the token serializers' internal members (_fallback, Encode/DecodeBearerToken)
[assembly: InternalsVisibleTo("cyroRel.Standalone")]
// 003's archive rule storage (Controls/Archive/Storage.cs) reads its XML through XmlReaderWithNamespaceMigration
[assembly: InternalsVisibleTo("cyroRel.Forms")]
