/*
 * Attaches logging error handlers to commands, reusing one handler object per TCommand and
 * TParameter combination kept in a static list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JetBrains.Annotations;

namespace cyroRel.Utils.WPF.Commands
{
    public static class DelegateCommandExtensions
    {
        /// <summary>
        /// Holds handlers of different closed generic types, which is why it is typed as object and
        /// filtered with OfType.
        /// </summary>
        [NotNull] private static List<object> Handler { get; } = new List<object>();

        /// <summary>
        /// Applies default exception behavior: logging them.
        /// </summary>
        /// <param name="self"></param>
        public static DelegateCommand<TCommand, TParameter> ApplyDefaultErrorHandler<TCommand, TParameter>(this DelegateCommand<TCommand, TParameter> self)
            where TCommand : class, ICommand
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            var handler = Handler.OfType<DelegateCommandDefaultErrorHandler<TCommand, TParameter>>().SingleOrDefault();
            if (handler == null)
            {
                lock (Handler)
                {
                    // The lookup is repeated under the lock so that two threads racing past the
                    // first check add only one handler for this type pair.
                    handler = Handler.OfType<DelegateCommandDefaultErrorHandler<TCommand, TParameter>>().SingleOrDefault();
                    if (handler == null)
                    {
                        Handler.Add(handler = new DelegateCommandDefaultErrorHandler<TCommand, TParameter>());
                    }
                }
            }

            handler.Apply(self);
            return self;
        }
    }
}
