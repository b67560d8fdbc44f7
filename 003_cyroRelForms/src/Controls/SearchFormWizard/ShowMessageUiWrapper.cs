/*
 * Wraps another message sink. Each message is formatted with the current culture and shown after a
 * fixed prefix, which is formatted once at construction. Depending on which parts are null, the
 * parent gets both parts, one part, or null.
 */
using System.Globalization;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    public class ShowMessageUiWrapper : IShowMessageUI
    {
        public string Prefix { get; }
        public IShowMessageUI Parent { get; }

        /// <summary>
        /// A null format gives null without calling string.Format, whatever the args.
        /// </summary>
        public static string? Format(string? format, params object[]? args)
        {
            return format != null
                ? string.Format(CultureInfo.CurrentCulture, format, args!)
                : null;
        }

        public ShowMessageUiWrapper(IShowMessageUI parent, string? format, params object[]? args)
        {
            Prefix = Format(format, args);
            Parent = parent;
        }

        /// <summary>
        /// Example: with prefix format "Step {0}" and argument 2, ShowMessageUI("Bad {0}", "x")
        /// forwards "{0}: {1}" with "Step 2" and "Bad x".
        /// </summary>
        public void ShowMessageUI(string? format, params object[]? args)
        {
            var msg = Format(format, args);
            if (Prefix != null)
            {
                if (msg != null)
                    Parent.ShowMessageUI("{0}: {1}", Prefix, msg);
                else
                    Parent.ShowMessageUI("{0}", Prefix);
            }
            else if (msg != null)
                Parent.ShowMessageUI("{0}", msg);
            else
                Parent.ShowMessageUI(null);
        }
    }
}
