/*
 * Turns a camel-case or underscore-separated identifier into spaced words, capitalising the first
 * letter; for example "fooBar_baz" becomes "Foo Bar baz".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Plugins.Helpers.Curion_Replacement
{
    public static class mSupport
    {
        public static string CamelToName(string value)
        {
            List<char> list = (value ?? "").ToCharArray().ToList();
            if (list.Count > 0)
            {
                list[0] = char.ToUpper(list[0], System.Globalization.CultureInfo.CurrentCulture);
            }
            // Walking backwards means an inserted space only shifts characters already checked, so
            // indices still to visit stay valid.
            for (int i = list.Count - 1; i >= 1; i += -1)
            {
                // Underscores at i-1 are not yet replaced, hence the explicit check; digits equal
                // their own upper and lower case, so "abc1" becomes "Abc 1".
                if (list[i] == char.ToUpper(list[i], System.Globalization.CultureInfo.CurrentCulture) && list[i - 1] == char.ToLower(list[i - 1], System.Globalization.CultureInfo.CurrentCulture)
                    && !char.IsWhiteSpace(list[i]) && list[i] != '_' && !char.IsWhiteSpace(list[i - 1]) && list[i - 1] != '_'
                    && !(char.IsDigit(list[i]) && char.IsDigit(list[i - 1])))
                {
                    list.Insert(i, ' ');
                }
                if (list[i] == '_')
                {
                    list[i] = ' ';
                }
            }

            return string.Join("", list);
        }
    }
}
