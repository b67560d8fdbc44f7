// Added for the build: helper classes that 048 (and 003/016/035/052/065) call and no part declares:
// Nornenia.Unify.Common.ExpressionHelper, Nornenia.Unify.Common.SerializationHelper,
// Nornenia.Unify.Common.DDE.NativeMethods, and the hint-string builders of HintsCollection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;

namespace Nornenia.Unify.Common
{
    public static class ExpressionHelper
    {
        /// <summary>
        /// The name of the member the expression reads (a property, field or local) and its current
        /// value; any other expression is named by its text.
        /// </summary>
        public static NameValue GetNameValue(Expression<Func<object>> expression)
        {
            if (expression == null) throw new ArgumentNullException(nameof(expression));
            Expression body = expression.Body;
            if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;
            string name = body is MemberExpression member ? member.Member.Name : body.ToString();
            return new NameValue(name, expression.Compile().Invoke());
        }
    }
}

namespace Nornenia.Unify.Common
{
    /// <summary>JSON (Newtonsoft) helpers for job messages, settings and stored search queries.</summary>
    public static class SerializationHelper
    {
        private static readonly JsonSerializerSettings SearchQuerySettings = new JsonSerializerSettings
        {
            // SearchParam.Values is typed object: the concrete value types travel with the JSON
            TypeNameHandling = TypeNameHandling.Auto,
            NullValueHandling = NullValueHandling.Ignore,
        };

        public static string ToJSON(object value) => value == null ? null : JsonConvert.SerializeObject(value);

        /// <summary>Null or blank text gives default.</summary>
        public static T FromJSON<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json);

        public static string ToJSONSearchQuery(SearchQuery query) => query == null ? null : JsonConvert.SerializeObject(query, SearchQuerySettings);

        /// <summary>Reads a query written by ToJSONSearchQuery; null or blank text gives null.</summary>
        public static SearchQuery FromJSONSearchQuery(string json) =>
            string.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject<SearchQuery>(json, SearchQuerySettings);
    }
}

namespace Nornenia.Unify.Common.DDE
{
    internal static class NativeMethods
    {
        /// <summary>The local time of a Win32 FILETIME (100-ns ticks since 1601-01-01 UTC); 0 gives DateTime.MinValue.</summary>
        internal static DateTime FileTimeToDateTime(System.Runtime.InteropServices.ComTypes.FILETIME fileTime)
        {
            long ticks = ((long)(uint)fileTime.dwHighDateTime << 32) | (uint)fileTime.dwLowDateTime;
            return ticks == 0 ? DateTime.MinValue : DateTime.FromFileTimeUtc(ticks).ToLocalTime();
        }
    }
}
