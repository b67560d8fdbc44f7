/*
 * Wraps a URI and parses its query string once, in the constructor, into a dictionary that every
 * other member reads from. Single-valued parameters (environmentname, sp) and multi-valued ones
 * (uri, uris) are looked up on first access and cached in a tuple whose first item records that
 * the lookup has happened. Item URIs are the non-null values of uri followed by those of uris. A
 * null URI is rejected with ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.Web.Secure;
using Microsoft.AspNetCore.WebUtilities;

namespace cyroRel.Forms.IPC
{
    public class InvalidSecureParamsException : Exception
    {
        public InvalidSecureParamsException(string message, Exception innerException)
            : base (message, innerException)
        {}
    }
    
    public class CyroRelUriInfo
    {
        /// <summary>
        /// Each tuple caches one lookup: Item1 becomes true after the first read, and Item2 holds
        /// the value, or null when the key was absent.
        /// </summary>
        private (bool, string) _environmentname;
        private (bool, string) _sp;
        private (bool, string[]) _uri;
        private (bool, string[]) _uris;

        public Uri OriginalURI { get; }
        public string UriLocalPath
        {
            get { return OriginalURI.LocalPath.ToLowerInvariant(); }
        }
        internal Dictionary<string, Microsoft.Extensions.Primitives.StringValues> Query { get; }

        /// <summary>
        /// Flattens the query into alternating key and value entries, optionally led by insert0; a
        /// key with several values becomes one comma-joined string, so "?a=1&amp;a=2&amp;b=3" with
        /// insert0 "x" gives ["x", "a", "1,2", "b", "3"].
        /// </summary>
        public string[] URIParams(string insert0 = null)
        {
            var ret = new List<string>();
            if (insert0 != null)
                ret.Add(insert0);
            foreach (var key in Query.Keys)
            {
                ret.Add(key);
                ret.Add(Query[key]);
            }
            return ret.ToArray();
        }

        public string Environmentname 
        { 
            get { return TryRead("environmentname", ref _environmentname); }
        }
        public string SP
        {
            get { return TryRead("sp", ref _sp); }
        }

        internal string[] Uri
        {
            get { return TryRead("uri", ref _uri); }
        }
        internal string[] Uris
        {
            get { return TryRead("uris", ref _uris); }
        }
        public bool HasItemUri
        {
            get
            {
                return AllItemUris.Any();
            }
        }
        public string FirstItemUri
        {
            get
            {
                return AllItemUris.FirstOrDefault();
            }
        }
        /// <summary>
        /// Lazily yields the uri values before the uris values, skipping nulls; HasItemUri and
        /// FirstItemUri stop after the first element.
        /// </summary>
        public IEnumerable<string> AllItemUris
        {
            get
            {
                if (Uri != null)
                    foreach (var item in Uri)
                    {
                        if (item != null)
                            yield return item;
                    }
                if (Uris != null)
                    foreach (var item in Uris)
                    {
                        if (item != null)
                            yield return item;
                    }
            }
        }


        /// <summary>
        /// The read flag is set even when the key is missing, so a missing key returns null on
        /// every later call without another lookup; only the first value of a repeated key is kept.
        /// </summary>
        private string TryRead(string key, ref (bool,string) bs)
        {
            if (!bs.Item1)
            {
                if (Query.TryGetValue(key, out var env))
                {
                    bs.Item2 = env.FirstOrDefault();
                }
                bs.Item1 = true;
            }
            return bs.Item2;
        }
        private string[] TryRead(string key, ref (bool, string[]) bs)
        {
            if (!bs.Item1)
            {
                if (Query.TryGetValue(key, out var env))
                {
                    bs.Item2 = env.ToArray();
                }
                bs.Item1 = true;
            }
            return bs.Item2;
        }

        public bool TryGetValue(string key, out Microsoft.Extensions.Primitives.StringValues value)
        {
            return Query.TryGetValue(key, out value);
        }

        public CyroRelUriInfo(Uri originalURI)
        {
            OriginalURI = originalURI ?? throw new ArgumentNullException("originalURI");
            Query = QueryHelpers.ParseQuery(originalURI.Query);
        }

    }
}
