namespace cyroRel.Plugins.WPF.WpfHelpers
{
    public partial class DataObjectEx
    {
        /// <summary>
        /// The WPF DataObjectEx logs through a log4net logger named log (Extensions.Exception(log, ...),
        /// log.Warn(message, ex)); its base, Nornenia.Unify.Common.DDE.DataObjectEx, has a Serilog log.
        /// </summary>
        private static new readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DataObjectEx));
    }
}
