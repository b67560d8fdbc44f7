// Stand-in for ServiceStack #Script (ServiceStack.Script) - not served by the registry; only the
// members cyroRel.Templates.Renderer.SharpScript uses, doing the real work on simple templates.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceStack.Script
{
    /// <summary>A plugin that registers methods and blocks on a context.</summary>
    public interface IScriptPlugin
    {
        void Register(ScriptContext context);
    }

    /// <summary>Base of the classes whose public methods templates can call.</summary>
    public class ScriptMethods
    {
        public ScriptContext Context { get; set; }
    }

    /// <summary>Base of block handlers: {{#name argument}}body{{/name}}.</summary>
    public abstract class ScriptBlock
    {
        public ScriptContext Context { get; set; }

        public abstract string Name { get; }

        public abstract Task WriteAsync(ScriptScopeContext scope, PageBlockFragment block, CancellationToken token);

        /// <summary>Writes the block's body into the scope's output.</summary>
        protected Task WriteBodyAsync(ScriptScopeContext scope, PageBlockFragment fragment, CancellationToken token)
            => PageResult.WriteFragmentsAsync(scope, fragment.Body, token);
    }

    /// <summary>How values are written into the output.</summary>
    public class PageFormat
    {
        public string Extension { get; set; } = "html";

        public Func<object, string> EncodeValue { get; set; }

        public PageFormat()
        {
            EncodeValue = v => v is IRawString raw ? raw.ToRawString() : Convert.ToString(v, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>HTML output: values are HTML-encoded unless they are raw strings.</summary>
    public class HtmlPageFormat : PageFormat
    {
        public HtmlPageFormat()
        {
            EncodeValue = HtmlEncodeValue;
        }

        public static string HtmlEncodeValue(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (value is IRawString raw)
            {
                return raw.ToRawString();
            }

            return WebUtility.HtmlEncode(Convert.ToString(value, CultureInfo.CurrentCulture));
        }
    }

    /// <summary>Holds the methods, blocks and plugins pages are rendered with.</summary>
    public class ScriptContext
    {
        public List<IScriptPlugin> Plugins { get; } = new List<IScriptPlugin>();

        public List<ScriptMethods> ScriptMethods { get; } = new List<ScriptMethods>();

        public List<ScriptBlock> ScriptBlocks { get; } = new List<ScriptBlock>();

        /// <summary>Global arguments of every page.</summary>
        public Dictionary<string, object> Args { get; } = new Dictionary<string, object>();

        public bool HasInit { get; private set; }

        /// <summary>Registers the plugins (once).</summary>
        public ScriptContext Init()
        {
            if (HasInit)
            {
                return this;
            }

            HasInit = true;
            foreach (var plugin in Plugins)
            {
                plugin.Register(this);
            }

            foreach (var methods in ScriptMethods)
            {
                methods.Context = this;
            }

            foreach (var block in ScriptBlocks)
            {
                block.Context = this;
            }

            return this;
        }

        /// <summary>A page made of <paramref name="contents"/> that is not cached.</summary>
        public SharpPage OneTimePage(string contents, string ext = null)
        {
            return new SharpPage(this, contents ?? string.Empty, new HtmlPageFormat());
        }
    }

    /// <summary>A parsed template.</summary>
    public class SharpPage
    {
        public ScriptContext Context { get; }

        public PageFormat Format { get; set; }

        /// <summary>Arguments of this page.</summary>
        public Dictionary<string, object> Args { get; } = new Dictionary<string, object>();

        public List<PageFragment> PageFragments { get; }

        public SharpPage(ScriptContext context, string contents, PageFormat format)
        {
            Context = context;
            Format = format;
            PageFragments = TemplateParser.Parse(contents);
        }
    }

    /// <summary>A code page (not used by the stand-in beyond its type).</summary>
    public class SharpCodePage
    {
    }
}
