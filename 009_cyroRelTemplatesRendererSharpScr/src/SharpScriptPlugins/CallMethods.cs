using System;
using System.Linq;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Renderer.SharpScript.Models;
using ServiceStack.Script;

namespace cyroRel.Templates.Renderer.SharpScript.SharpScriptPlugins
{
    /// <summary>
    /// Calls registered functions.
    /// </summary>
    public class CallMethods : ScriptMethods
    {
        /// <summary>
        /// Calls function.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns>Result of the function.</returns>
        /// <exception cref="System.ArgumentNullException">methodName</exception>
        public object call(ScriptScopeContext scope, string methodName)
        {
            // Zero arguments, so only functions without parameters match.
            return call(scope, methodName, Array.Empty<object>());
        }

        /// <summary>
        /// Calls function.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="args">The method arguments.</param>
        /// <returns>Result of the function.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// methodName
        /// or
        /// args
        /// </exception>
        /// <exception cref="FunctionNotFoundException"></exception>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentNullException"></exception>
        public object call(ScriptScopeContext scope, string methodName, params object[] args)
        {
            if (methodName == null)
            {
                throw new ArgumentNullException(nameof(methodName));
            }

            if (args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            // Outside a SharpScriptContext there are no registered functions, and the call yields
            // null instead of throwing.
            if (scope.Context is SharpScriptContext context)
            {
                // Matches by name ignoring case and by parameter count only; argument types are
                // not checked, and the first registered match wins.
                var method = context.RegisteredFunctions.FirstOrDefault(x => x.Name.Equals(methodName, StringComparison.InvariantCultureIgnoreCase) && x.Method.GetParameters().Length == args.Length);
                if (method != null)
                {
                    try
                    {
                        // Invoke accepts null for a method without parameters. Type mismatches and
                        // exceptions from the function end up in FunctionInvocationException, the
                        // latter wrapped in TargetInvocationException.
                        return method.Method.Invoke(method.Instance, args.Length != 0 ? args : null);
                    }
                    catch (Exception exception)
                    {
                        throw new FunctionInvocationException(methodName, args.Length, exception);
                    }
                }
                else
                {
                    throw new FunctionNotFoundException(methodName, args.Length);
                }
            }

            return null;
        }

        /// <summary>
        /// Checks whether function exists.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="argsCount">Method number of arguments.</param>
        /// <returns>True if the function is registered.</returns>
        /// <exception cref="System.ArgumentNullException">methodName</exception>
        public bool funcExists(ScriptScopeContext scope, string methodName, int argsCount)
        {
            if (methodName == null)
            {
                throw new ArgumentNullException(nameof(methodName));
            }

            // Same matching rule as call; false outside a SharpScriptContext.
            return scope.Context is SharpScriptContext taggedContext && taggedContext.RegisteredFunctions.FirstOrDefault(x => x.Name.Equals(methodName, StringComparison.InvariantCultureIgnoreCase) && x.Method.GetParameters().Length == argsCount) != null;
        }
    }
}
