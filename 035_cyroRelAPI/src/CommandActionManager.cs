using System;
using System.Collections.Generic;
using cyroRel.API.Plugins;


namespace cyroRel.API
{
    /// <summary>
    /// Manages assigning and retrieving command actions
    /// </summary>
    public static class CommandActionManager
    {
        /// <summary>
        /// Key -> Command Verb
        /// Value -> Command Action
        /// </summary>
        private static Dictionary<string, ICommandAction> _verbToCommandAction;
        /// <summary>
        /// Created lazily on first access. Only creation is locked; reads and writes to the
        /// dictionary itself take no lock, so concurrent registration is not guarded.
        /// </summary>
        internal static Dictionary<string, ICommandAction> VerbToCommandAction
        {
            get
            {
                if (_verbToCommandAction == null)
                {
                    lock (typeof(CommandActionManager))
                    {
                        // Re-checks inside the lock so two threads that both saw null still end up
                        // sharing one dictionary.
                        return _verbToCommandAction ?? (_verbToCommandAction = new Dictionary<string, ICommandAction>());
                    }
                }

                return _verbToCommandAction;
            }
        }

        /// <summary>
        /// Assigns a command action to be associated with the command verb defined
        /// in the command action. 
        /// If you associate more than one command action with the same verb it will
        /// override the command action already assigned to the verb, and the first command action
        /// will no longer work.
        /// </summary>
        /// <param name="commandAction"></param>
        public static void Register(ICommandAction commandAction)
        {
            // Null or empty verbs skip this removal, so Add below still gets them: a null verb
            // throws from Add, both inside and outside the catch.
            if (GetCommandAction(commandAction.CommandVerb) != null)
            {
                VerbToCommandAction.Remove(commandAction.CommandVerb);
            }

            try
            {
                VerbToCommandAction.Add(commandAction.CommandVerb, commandAction);
            }
            catch (Exception)
            {
                // Retried once after removal so a duplicate key added between the lookup and Add
                // is replaced rather than thrown, keeping "last registration wins".
                VerbToCommandAction.Remove(commandAction.CommandVerb);
                VerbToCommandAction.Add(commandAction.CommandVerb, commandAction);
            }

        }

        /// <summary>
        /// Gets the command action assigned to the verb defined in the command
        /// action.
        /// If null returns null
        /// </summary>
        /// <param name="verb"></param>
        /// <returns></returns>
        public static ICommandAction GetCommandAction(string verb)
        {
            // Empty verbs are never looked up, so a command registered under "" can't be
            // retrieved.
            if (verb == null || string.IsNullOrEmpty(verb))
            {
                return null;
            }

            ICommandAction foundCommandAction;
            VerbToCommandAction.TryGetValue(verb, out foundCommandAction);
            return foundCommandAction;
        }


        [Obsolete("Use GetExecuteHandlerWithArgument")]
        public static Action GetExecuteHandler(string verb, object argument = null)
        {
            var handler = GetCommandAction(verb);

            // Check if we need to pass argument to this handler
            if (handler is ICommandActionWithArgument type)
            {
                // The argument is captured when the handler is built, not when it runs; every call
                // passes that same value.
                return () => type.Execute(argument);
            }

            // Unknown verbs give a no-op rather than null, so callers can invoke the result
            // without checking.
            return handler != null ? handler.Execute : () => { };
        }

        public static Action<object> GetExecuteHandlerWithArgument(string verb)
        {
            var handler = GetCommandAction(verb);

            // Check if we need to pass argument to this handler
            if (handler is ICommandActionWithArgument type)
            {
                return type.Execute;
            }

            // Commands without argument support ignore the value passed in.
            return handler != null ? a => handler.Execute() : (a) => { };
        }

        [Obsolete("Use GetCanExecuteHandlerWithArgument")]
        public static Func<bool> GetCanExecuteHandler(string verb, object argument = null)
        {
            var handler = GetCommandAction(verb);

            // Check if we need to pass argument to this handler
            if (handler is ICommandActionWithArgument type)
            {
                return () => type.CanExecute(argument);
            }

            // Unknown verbs report false, which leaves the command disabled.
            return handler != null ? handler.CanExecute : () => false;
        }

        public static Func<object, bool> GetCanExecuteHandlerWithArgument(string verb)
        {
            var handler = GetCommandAction(verb);

            // Check if we need to pass argument to this handler
            if (handler is ICommandActionWithArgument type)
            {
                return type.CanExecute;
            }

            return handler != null ? (a) => handler.CanExecute() : (a) => false;
        }

        /// <summary>
        /// Marked as an error, so any call to it fails to compile.
        /// </summary>
        [Obsolete("Use GetShouldBeVisibleHandlerWithArgument", true)]
        public static Func<bool> GetShouldBeVisibleHandler(string verb, object argument = null)
        {
            var handler = GetCommandAction(verb);

            // Check if we need to pass argument to this handler
            if (handler is ICommandActionWithArgument type)
            {
                return () => type.ShouldBeVisible(argument);
            }

            return handler != null ? handler.ShouldBeVisible : () => false;
        }

        public static Func<object, bool> GetShouldBeVisibleHandlerWithArgument(string verb)
        {
            var handler = GetCommandAction(verb);

            // Check if we need to pass argument to this handler
            if (handler is ICommandActionWithArgument type)
            {
                return type.ShouldBeVisible;
            }

            // Unknown verbs report false, so their commands stay hidden.
            return handler != null ? (a) => handler.ShouldBeVisible() : (a) => false;
        }
    }
}
