/*
 * Builds links for the application's custom URI scheme that carry an item URI as the "uri" query
 * parameter, either as Uri objects or as HTML anchor text. AddQuery parses any existing query,
 * appends the new pair and rebuilds the URI through buildUri. buildQueryString URL-encodes every
 * key and value itself, writing one key=value pair per value.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace Nornenia.Unify.Common
{
    public sealed class UriLinkBuilder
    {
        public static string BrowseItemUri(string itemUri, string name)
        {
            return $"<A HREF=\"{BrowseItemUriUri(itemUri).OriginalString}\">{name}</A>";
        }

        public static string PreviewItemUri(string itemUri, string name)
        {
            return $"<A HREF=\"{PreviewItemUriUri(itemUri).OriginalString}\">{name}</A>";
        }

        public static Uri BrowseItemUriUri(string itemUri)
        {
            // The scheme name is case-insensitive, so Uri stores "cyroRel:" normalised to lower
            // case.
            return AddQuery(new Uri("cyroRel:browse"), "uri", itemUri);
        }

        public static Uri PreviewItemUriUri(string itemUri)
        {
            return AddQuery(new Uri("cyroRel:preview"), "uri", itemUri);
        }

        public static Uri AddQuery(Uri uri, string name, string value)
        {
            // NameValueCollection.Add appends to an existing key instead of replacing it, so
            // adding a name that is already present gives several values for that key.
            var queryParameters = HttpUtility.ParseQueryString(uri.Query);
            queryParameters.Add(name, value);
            return buildUri(uri, queryParameters);
        }

        internal static Uri buildUri(Uri uriWithoutQuery, NameValueCollection queryParameters)
        {
            var builder = new UriBuilder(uriWithoutQuery);
            builder.Query = buildQueryString(queryParameters);
            return builder.Uri;
        }

        internal static string buildQueryString(NameValueCollection queryParameters)
        {
            if (queryParameters is null || queryParameters.Count <= 0)
            {
                return string.Empty;
            }

            StringBuilder queryStringBuilder = new StringBuilder();
            // Keys are written in collection order with '&' between them. Example: key "uri"
            // holding "a b" gives "uri=a+b", since UrlEncode turns spaces into '+'.
            for (int i = 0; i < queryParameters.Count; ++i)
            {
                var key = queryParameters.GetKey(i);
                key = HttpUtility.UrlEncode(key);

                // A null key writes no "name=" part, so its values are emitted bare.
                var keyValueSeparator = (key is null) ? string.Empty : (key + "=");

                var values = queryParameters.GetValues(i);

                if (queryStringBuilder.Length > 0)
                {
                    queryStringBuilder.Append('&');
                }

                // encode null values properly without appending an equal sign
                if (values is null || values.Length <= 0)
                {
                    queryStringBuilder.Append(keyValueSeparator);
                }
                else if (values.Length == 1)
                {
                    queryStringBuilder.Append(keyValueSeparator);
                    queryStringBuilder.Append(HttpUtility.UrlEncode(values[0]));
                }
                else
                {
                    // Several values repeat the key: "k" with "1" and "2" gives "k=1&k=2".
                    for (var j = 0; j < values.Length; ++j)
                    {
                        if (j > 0)
                        {
                            queryStringBuilder.Append('&');
                        }
                        queryStringBuilder.Append(keyValueSeparator);
                        queryStringBuilder.Append(HttpUtility.UrlEncode(values[j]));
                    }
                }
            }
            return queryStringBuilder.ToString();
        }
    }
}
