/*
 * Keeps a process-wide map from verb strings to an execute action and an optional can-execute
 * check. It hands out delegates that look the verb up each time they run. Because the lookup
 * happens at invocation, re-registering a verb changes what earlier handlers do. A handler for an
 * unregistered verb can be obtained, but it throws when called.
 */
using System;
using System.Collections.Generic;

namespace Nornenia.Unify.Common
{
    public static class UnifyCommandManager
    {
        /// <summary>
        /// Uses the dictionary's default comparer, so verbs match case-sensitively. Lazy creates
        /// the empty dictionary on first use.
        /// </summary>
        static Lazy<Dictionary<string, MapValue>> verbToFunctorMap = new Lazy<Dictionary<string, MapValue>>();

        /// <summary>
        /// Throws a plain Exception for an unknown verb. The wrappers call this outside their try
        /// blocks, so that exception reaches whoever invokes the handler.
        /// </summary>
        private static MapValue GetMethodsExact(string verb)
        {
            MapValue methods;
            verbToFunctorMap.Value.TryGetValue(verb, out methods);
            if (methods == null)
            {
                throw new Exception("No Method for Verb " + verb + " registered.");
            }
            return methods;
        }

        private static Action ExecuteWrapper(string verb)
        {
            // Exceptions from the registered action are swallowed, and a null action does nothing.
            return () =>
            {
                MapValue methods = GetMethodsExact(verb);

                // execute if not null
                try { methods.Execute?.Invoke(); } catch { }
            };
        }

        private static Func<bool> CanExecuteWrapper(string verb)
        {
            return () =>
            {
                // Starts as true, so a missing check and a check that throws both report the verb
                // as executable.
                bool retVal = true;
                MapValue methods = GetMethodsExact(verb);
                // execute if not null, if null it's always true
                try { retVal = methods.CanExecute?.Invoke() ?? true; } catch { }
                return retVal;
            };
        }

        /// <summary>
        /// Registering an existing verb replaces its entry. A null execute action is accepted and
        /// later does nothing.
        /// </summary>
        public static void Register(string verb, Action executeMethod, Func<bool> canExecuteMethod = null)
        {
            MapValue mapValue;
            verbToFunctorMap.Value.TryGetValue(verb, out mapValue);
            if (mapValue != null)
            {
                verbToFunctorMap.Value.Remove(verb);
            }
            verbToFunctorMap.Value.Add(verb, new MapValue(executeMethod, canExecuteMethod));
        }

        public static Action GetExecuteHandler(string verb)
        {
            return ExecuteWrapper(verb);
        }

        public static Func<bool> GetCanExecuteHandler(string verb)
        {
            return CanExecuteWrapper(verb);
        }

        private class MapValue
        {
            public Action Execute { get; }
            public Func<bool> CanExecute { get; }
            public MapValue(Action execute, Func<bool> canEcecute)
            {
                this.Execute = execute;
                this.CanExecute = canEcecute;
            }
        }
    }
}
