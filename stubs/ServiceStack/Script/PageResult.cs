// Stand-in for ServiceStack #Script (ServiceStack.Script) - not served by the registry; only the
// members cyroRel.Templates.Renderer.SharpScript uses, doing the real work on simple templates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStack.Script
{
    /// <summary>Renders a page with arguments.</summary>
    public class PageResult
    {
        public SharpPage Page { get; }

        /// <summary>Arguments of this render; looked up before the page's and the context's.</summary>
        public Dictionary<string, object> Args { get; set; } = new Dictionary<string, object>();

        /// <summary>The format values are encoded with (the page's).</summary>
        public PageFormat Format { get; set; }

        public PageResult(SharpPage page)
        {
            Page = page ?? throw new ArgumentNullException(nameof(page));
            Format = page.Format;
        }

        /// <summary>Renders the page to a string; errors are thrown.</summary>
        public async Task<string> RenderScriptAsync(CancellationToken token = default)
        {
            using (var output = new MemoryStream())
            {
                var scope = new ScriptScopeContext(this, Page, output, null);
                await WriteFragmentsAsync(scope, Page.PageFragments, token);
                return Encoding.UTF8.GetString(output.ToArray());
            }
        }

        internal static async Task WriteFragmentsAsync(ScriptScopeContext scope, IEnumerable<PageFragment> fragments, CancellationToken token)
        {
            foreach (var fragment in fragments)
            {
                token.ThrowIfCancellationRequested();
                switch (fragment)
                {
                    case PageStringFragment text:
                        await WriteAsync(scope, text.Value, token);
                        break;
                    case PageVariableFragment variable:
                        var value = ScriptEvaluator.Evaluate(variable.Expression, scope);
                        if (value != null)
                        {
                            var format = scope.PageResult?.Format ?? scope.Page?.Format ?? new HtmlPageFormat();
                            await WriteAsync(scope, format.EncodeValue(value), token);
                        }
                        break;
                    case PageBlockFragment block:
                        await WriteBlockAsync(scope, block, token);
                        break;
                }
            }
        }

        private static async Task WriteBlockAsync(ScriptScopeContext scope, PageBlockFragment block, CancellationToken token)
        {
            // Only the if block is handled here, so every other block name must be registered in
            // the context's ScriptBlocks or it throws; a #Script context comes with its default
            // blocks, such as each and with, already registered.
            if (block.Name == "if")
            {
                if (ScriptEvaluator.IsTruthy(ScriptEvaluator.Evaluate(ScriptParser.ParseExpression(block.Argument), scope)))
                {
                    await WriteFragmentsAsync(scope, block.Body, token);
                    return;
                }

                foreach (var elseBlock in block.ElseBlocks)
                {
                    var argument = elseBlock.Argument?.Trim() ?? string.Empty;
                    if (argument.Length == 0)
                    {
                        await WriteFragmentsAsync(scope, elseBlock.Body, token);
                        return;
                    }

                    if (argument.StartsWith("if ", StringComparison.Ordinal)
                        && ScriptEvaluator.IsTruthy(ScriptEvaluator.Evaluate(ScriptParser.ParseExpression(argument.Substring(3)), scope)))
                    {
                        await WriteFragmentsAsync(scope, elseBlock.Body, token);
                        return;
                    }
                }

                return;
            }

            var handler = scope.Context.ScriptBlocks.FirstOrDefault(b => b.Name == block.Name)
                          ?? throw new NotSupportedException($"Block '#{block.Name}' is not registered.");
            await handler.WriteAsync(scope, block, token);
        }

        private static Task WriteAsync(ScriptScopeContext scope, string text, CancellationToken token)
        {
            if (string.IsNullOrEmpty(text))
            {
                return Task.CompletedTask;
            }

            var bytes = Encoding.UTF8.GetBytes(text);
            return scope.OutputStream.WriteAsync(bytes, 0, bytes.Length, token);
        }
    }

    /// <summary>The scope an expression or block is evaluated in.</summary>
    public class ScriptScopeContext
    {
        public PageResult PageResult { get; }

        /// <summary>The page being written.</summary>
        public SharpPage Page { get; }

        public ScriptContext Context { get; }

        /// <summary>Arguments of this scope; looked up first.</summary>
        public Dictionary<string, object> ScopedParams { get; }

        public Stream OutputStream { get; }

        public ScriptScopeContext(PageResult pageResult, SharpPage page, Stream outputStream, Dictionary<string, object> scopedParams)
        {
            PageResult = pageResult;
            Page = page;
            Context = page?.Context ?? pageResult?.Page.Context;
            OutputStream = outputStream;
            ScopedParams = scopedParams ?? new Dictionary<string, object>();
        }

        internal ScriptScopeContext(ScriptContext context, Dictionary<string, object> scopedParams)
        {
            Context = context;
            ScopedParams = scopedParams ?? new Dictionary<string, object>();
            OutputStream = new MemoryStream();
        }

        /// <summary>A scope with more parameters and/or another output.</summary>
        public ScriptScopeContext ScopeWith(Dictionary<string, object> parameters = null, Stream outputStream = null)
        {
            var merged = new Dictionary<string, object>(ScopedParams);
            if (parameters != null)
            {
                foreach (var entry in parameters)
                {
                    merged[entry.Key] = entry.Value;
                }
            }

            return PageResult != null
                ? new ScriptScopeContext(PageResult, Page, outputStream ?? OutputStream, merged)
                : new ScriptScopeContext(Context, merged);
        }

        /// <summary>Looks an argument up: scope, render, page, then context arguments.</summary>
        public object GetArgument(string name)
        {
            return TryGetArgument(name, out var value) ? value : null;
        }

        internal bool TryGetArgument(string name, out object value)
        {
            if (ScopedParams.TryGetValue(name, out value))
            {
                return true;
            }

            if (PageResult != null && PageResult.Args != null && PageResult.Args.TryGetValue(name, out value))
            {
                return true;
            }

            if (Page != null && Page.Args.TryGetValue(name, out value))
            {
                return true;
            }

            if (PageResult != null && PageResult.Page != Page && PageResult.Page.Args.TryGetValue(name, out value))
            {
                return true;
            }

            if (Context != null && Context.Args.TryGetValue(name, out value))
            {
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>Writes another page into this scope's output, with its own parameters.</summary>
        public Task WritePageAsync(SharpPage page, SharpCodePage codePage, Dictionary<string, object> pageParams, CancellationToken token = default)
        {
            // The codePage argument is never used in this stub, which only writes the fragments of
            // page; #Script writes the code page when one is given.
            var merged = new Dictionary<string, object>(ScopedParams);
            if (pageParams != null)
            {
                foreach (var entry in pageParams)
                {
                    merged[entry.Key] = entry.Value;
                }
            }

            var pageScope = new ScriptScopeContext(PageResult, page, OutputStream, merged);
            return PageResult.WriteFragmentsAsync(pageScope, page.PageFragments, token);
        }
    }

    /// <summary>JavaScript-like helpers of #Script.</summary>
    public static class JS
    {
        /// <summary>A scope holding <paramref name="args"/> (and <paramref name="functions"/>).</summary>
        public static ScriptScopeContext CreateScope(Dictionary<string, object> args = null, ScriptMethods functions = null)
        {
            var context = new ScriptContext();
            if (functions != null)
            {
                context.ScriptMethods.Add(functions);
            }

            context.Init();
            return new ScriptScopeContext(context, args);
        }

        /// <summary>Evaluates an expression in <paramref name="scope"/>.</summary>
        public static object eval(string js, ScriptScopeContext scope)
        {
            return ScriptEvaluator.Evaluate(ScriptParser.ParseExpression(js), scope);
        }
    }
}
