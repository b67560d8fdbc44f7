using System.Runtime.CompilerServices;

// tests/cyroRel.Plugins.WPF.Tests checks the internal PurgeRequest lookup rule (Common.GetLookupId).
[assembly: InternalsVisibleTo("cyroRel.Plugins.WPF.Tests")]
