/*
 * Non-generic shorthand for building commands whose command type is ICommand and whose parameter
 * is object.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.WPF.Commands
{
    public class DelegateCommandBuilder : DelegateCommandBuilder<ICommand, object>
    {
        public DelegateCommandBuilder(ILogger log = null, LogLevel? logLevel = null) 
            : base(log, logLevel)
        {
        }
    }
}
