using System.Runtime.CompilerServices;

// cyroRel.API (Extensions.EnsureCommonServiceInitialized) constructs the internal
// ProcessService(ILogger, IRegistryUtil, IProcessServiceInternal) of this assembly.
[assembly: InternalsVisibleTo("cyroRel.API")]
// cyroRel.Forms (003) DataObjectEx calls the internal Nornenia.Unify.Common.DDE.NativeMethods (ole32 stream/storage interop).
[assembly: InternalsVisibleTo("cyroRel.Forms")]
// cyroRel.Plugins.WPF (066) WpfHelpers DataObjectEx calls the same NativeMethods (ole32 stream/storage interop).
[assembly: InternalsVisibleTo("cyroRel.Plugins.WPF")]
