using System;
using System.Collections.Generic;
using cyroRel.Templates.Abstractions.Models;
using ServiceStack.Script;

namespace cyroRel.Templates.Renderer.SharpScript.SharpScriptPlugins
{
    /// <summary>
    /// {{ setVal('key', value) }}: stores a value in the template context's Values (read by the
    /// caller after the render) and in the render's arguments (read by the template after it).
    /// Writes nothing into the output.
    /// </summary>
    public class SetValMethod : ScriptMethods
    {
        public object setVal(ScriptScopeContext scope, string key, object value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (scope.GetArgument(SharpScriptPlugin.ContextKey) is ITemplateRenderContext context && context.TemplateContext?.Values != null)
            {
                context.TemplateContext.Values[key] = value;
            }

            if (scope.GetArgument(SharpScriptPlugin.ScriptArgumentsKey) is Dictionary<string, object> args)
            {
                args[key] = value;
            }

            return null;
        }
    }
}
