using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using System.Windows;
using JetBrains.Annotations;

namespace cyroRel.Utils.WPF.Commands
{
    [PublicAPI]
    public static class DelegateCommand
    {
        /// <summary>
        /// Used by commands built without an explicit logger. Changing it affects only commands
        /// constructed afterwards.
        /// </summary>
        public static ILogger DefaultStaticLogger { get; set; }

        /// <summary>
        /// The value for <see cref="DelegateCommand{TCommand,TParameter}"/>'s DefaultLogLevel if it is not set directly or indirectly
        /// </summary>
        public static LogLevel DefaultStaticLogLevel { get; } = LogLevel.Error;

        public static bool IsInDesignMode()
        {
            // A fresh DependencyObject is created on each call, so this must run on a thread that
            // may create dependency objects.
            return DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }

        /// <summary>
        /// Counts non-null arguments; for example (a, null, b, null) gives 2.
        /// </summary>
        internal static int CountSet(params object[] arguments)
        {
            return arguments.Where(a => a != null).Count();
        }
    }
}
