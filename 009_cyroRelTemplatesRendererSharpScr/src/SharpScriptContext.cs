using System.Collections.Generic;
using cyroRel.Templates.Renderer.SharpScript.Models;
using ServiceStack.Script;

namespace cyroRel.Templates.Renderer.SharpScript
{
    /// <summary>
    /// A <see cref="ScriptContext"/> which contains additional fields which are required when using functions.
    /// </summary>
    /// <seealso cref="ScriptContext" />
    public class SharpScriptContext : ScriptContext
    {
        /// <summary>
        /// Gets the registered functions.
        /// </summary>
        public List<RegisteredFunction> RegisteredFunctions { get; } = new();
    }
}
