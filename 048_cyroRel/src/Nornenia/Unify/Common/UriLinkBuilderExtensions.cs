/*
 * Applies the conversion only when the value differs from its type's default. Otherwise it returns
 * the result type's default.
 */
using System;

namespace Nornenia.Unify.Common
{
    public static class UriLinkBuilderExtensions
    {
        public static Q defaultOr<T, Q>(this T source, Func<T, Q> convert)
        {
            if (!Object.Equals(default(T), source))
            {
                return convert(source);
            }

            return default;
        }
    }
}
