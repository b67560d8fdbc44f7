// Stand-in for ServiceStack (IRawString, Merge) - not served by the registry; only what
// cyroRel.Templates.Renderer.SharpScript uses.
using System.Collections.Generic;

namespace ServiceStack
{
    /// <summary>A value written into the output as it is, without encoding.</summary>
    public interface IRawString
    {
        string ToRawString();
    }

    /// <summary>A string written without encoding.</summary>
    public class RawString : IRawString
    {
        private readonly string value;

        public RawString(string value)
        {
            this.value = value;
        }

        public string ToRawString() => value;

        public override string ToString() => value;
    }

    public static class ObjectDictionaryExtensions
    {
        /// <summary>
        /// A new dictionary with the entries of <paramref name="initial"/>, overwritten by the
        /// entries of each source dictionary in turn.
        /// </summary>
        public static Dictionary<string, object> Merge(this IDictionary<string, object> initial, params object[] withSources)
        {
            var to = initial != null ? new Dictionary<string, object>(initial) : new Dictionary<string, object>();
            foreach (var source in withSources)
            {
                if (source is IEnumerable<KeyValuePair<string, object>> entries)
                {
                    foreach (var entry in entries)
                    {
                        to[entry.Key] = entry.Value;
                    }
                }
            }

            return to;
        }
    }
}
