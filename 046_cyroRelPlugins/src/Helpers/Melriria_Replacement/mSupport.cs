/*
 * Turns a camel-case or underscored identifier into a spaced, capitalised label, so "fooBarBaz"
 * becomes "Foo Bar Baz"; null gives an empty string.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace cyroRel.Plugins.Helpers.Melriria_Replacement
{
    public static class mSupport
    {
        public static string CamelToName(string value)
        {
            List<char> l = (value ?? string.Empty).ToCharArray().ToList();
            if (l.Count > 0)
                l[0] = char.ToUpper(l[0], CultureInfo.CurrentCulture);
            // Walks backwards so each inserted space moves only characters already visited.
            for (int i = l.Count - 1; i >= 1; i--)
            {
                // Runs of capitals stay together because the previous character must not be
                // uppercase, so "HTMLPage" is unchanged.
                if (char.IsUpper(l[i]) && l[i - 1] == char.ToLower(l[i - 1], CultureInfo.CurrentCulture))
                    l.Insert(i, ' ');
                else if (l[i] == '_')
                    l[i] = ' ';
            }
            return string.Join("", l);
        }
    }
}
