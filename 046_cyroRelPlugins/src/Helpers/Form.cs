using System;
using cyroRel;
using Newtonsoft.Json.Linq;


namespace cyroRel.Plugins.Helpers
{
    public static class Form
    {
        /// <summary>
        /// Some layouts may use 'tabitem' which we do not support in WPF. Replace those with 'box' before parsing.
        /// </summary>
        public static string PrepareLayout(string layout)
        {
            // Order matters: CRLF is folded before lone CR so "\r\n" yields one newline, and
            // "<tabitem" is replaced before "<tab", which would otherwise leave "<boxitem".
            // Example: "<TabItem Header=\"A\">" becomes "<box title=\"A\">". A null layout throws.
            return layout.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", Environment.NewLine).Replace("\t", String.Empty)
                .Replace("<tabitem", "<box", StringComparison.OrdinalIgnoreCase)
                .Replace("</tabitem>", "</box>", StringComparison.OrdinalIgnoreCase)
                .Replace("<tab", "<box", StringComparison.OrdinalIgnoreCase)
                .Replace("</tab>", "</box>", StringComparison.OrdinalIgnoreCase)
                .Replace(" header=", " title=", StringComparison.OrdinalIgnoreCase);
        }
    }
}
