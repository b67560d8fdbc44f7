// The WPF DataObjectEx (WPF/WpfHelpers/WpfHelpers.generated.cs) logs through a log4net logger named `log`
// (Extensions.Exception(log, ...), log.Warn(message, ex)); its base, 048's Nornenia.Unify.Common.DDE.DataObjectEx, has a Serilog `log`.
namespace cyroRel.Plugins.WPF.WpfHelpers
{
    public partial class DataObjectEx
    {
        private static new readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DataObjectEx));
    }
}
