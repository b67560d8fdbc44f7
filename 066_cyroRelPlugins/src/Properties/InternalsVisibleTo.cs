// tests/cyroRel.Plugins.WPF.Tests checks the internal PurgeRequest lookup rule (Common.GetLookupId).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("cyroRel.Plugins.WPF.Tests")]
