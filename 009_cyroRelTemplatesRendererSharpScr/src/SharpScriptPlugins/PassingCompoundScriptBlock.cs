using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Templates.Renderer.SharpScript.Json;
using ServiceStack.Script;

namespace cyroRel.Templates.Renderer.SharpScript.SharpScriptPlugins
{
    /// <summary>
    /// {{#passing key}}body{{/passing}}: renders the body (a JSON object or array is parsed into
    /// objects) and hands it out of the render under <c>key</c> in the passing objects
    /// (IRenderResult.PassingObjects) instead of writing it. A key used more than once compounds its
    /// values into a list.
    /// </summary>
    public class PassingCompoundScriptBlock : ScriptBlock
    {
        public override string Name => "passing";

        public override async Task WriteAsync(ScriptScopeContext scope, PageBlockFragment block, CancellationToken token)
        {
            var key = block.Argument?.Trim().Trim('\'', '"');
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("The passing block needs a key, e.g. {{#passing attachments}}.");
            }

            object value;
            using (var body = new MemoryStream())
            {
                await WriteBodyAsync(scope.ScopeWith(outputStream: body), block, token);
                value = JsonTools.Parse(Encoding.UTF8.GetString(body.ToArray()).Trim());
            }

            var args = scope.GetArgument(SharpScriptPlugin.ScriptArgumentsKey) as Dictionary<string, object> ?? scope.PageResult.Args;
            if (!(args.TryGetValue(SharpScriptPlugin.PassingObjects, out var existing) && existing is Dictionary<string, object> passingObjects))
            {
                passingObjects = new Dictionary<string, object>();
                args[SharpScriptPlugin.PassingObjects] = passingObjects;
            }

            if (passingObjects.TryGetValue(key, out var earlier))
            {
                var list = earlier as List<object> ?? new List<object> { earlier };
                list.Add(value);
                passingObjects[key] = list;
            }
            else
            {
                passingObjects[key] = value;
            }
        }
    }
}
