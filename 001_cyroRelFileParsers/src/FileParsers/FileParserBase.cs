/*
 * Shared base for the file parsers: each subclass supplies its own logger and a ParseFile that
 * fills a key/value map. addValue is the single gate for writing metadata: it drops null and
 * binary-looking values and never overwrites a key once it is set. replaceText rewrites one
 * OpenXML part by reading its whole XML as text, substituting each placeholder literally and
 * writing the text back.
 */
namespace cyroRel.FileParsers.FileParsers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security;
    using System.Text.RegularExpressions;
    using DocumentFormat.OpenXml.Packaging;
    using MetadataExtractor.Formats.Jpeg;
    using cyroRel.Utils;
    using Nornenia.Unify.Common;
    using Serilog;

    public abstract class FileParserBase
    {
        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <remarks>Implement in derived class</remarks>
        protected abstract ILogger _log { get; }

        public abstract void ParseFile(string path, IDictionary<string, object> result, IList<Exception> errors);

        /// <summary>
        /// A null part is a no-op, so callers can pass optional parts directly. Replacements run in
        /// dictionary order on the already-replaced text, so with "{a}" to "{b}" first and "{b}" to
        /// "x" second, an "{a}" in the part ends up as "x". A key is only found where its
        /// characters appear unbroken in the XML.
        /// </summary>
        protected void replaceText(OpenXmlPart part, IDictionary<string, string> placeholders)
        {
            if (part == null)
            {
                return;
            }

            string text = null;
            _log.Debug("OpenXML SDK > read text from {PartType}", part.GetType().Name);
            // The reader is disposed before the write below, which reopens the part's stream with
            // FileMode.Create and so replaces its whole content.
            using (StreamReader sr = new StreamReader(part.GetStream()))
            {
                text = sr.ReadToEnd();
            }

            _log.Debug("OpenXML SDK > replace text");
            foreach (KeyValuePair<string, string> item in placeholders)
            {
                _log.Debug("{Key} > {Value}", item.Key, item.Value);
                // Regex.Escape makes the key match literally, so characters such as '.' or '{' in
                // a key are not read as pattern syntax.
                Regex regex = new Regex(Regex.Escape(item.Key));
                // The value goes into raw XML, so it is XML-escaped. "$" is doubled so the regex
                // does not read "$1" as a group reference. For example "A&B $5" becomes "A&amp;B
                // $$5", which is written as "A&amp;B $5".
                text = regex.Replace(text, SecurityElement.Escape(item.Value)?.Replace("$", "$$"));
            }

            _log.Debug("OpenXML SDK > write text");
            using (StreamWriter writer = new StreamWriter(part.GetStream(FileMode.Create)))
            {
                writer.Write(text);
            }
        }

        /// <summary>
        /// Only null, the listed numeric arrays and JpegComponent are dropped; other values such as
        /// strings are stored as given. For a key that is already present, an equal value is
        /// ignored and a different one is logged while the first is kept: adding "A", then "A",
        /// then "B" leaves "A". Any exception from the dictionary is logged and rethrown.
        /// </summary>
        protected void addValue(IDictionary<string, object> result, string key, object value)
        {
            if (value is byte[] ||
                value is short[] ||
                value is int[] ||
                value is uint[] ||
                value is long[] ||
                value is ulong[] ||
                value is float[] ||
                value is double[] ||
                value is decimal[] ||
                value is JpegComponent) //it's too binary
            {
                return;
            }

            if (value != null)
            {
                try
                {
                    if (result.ContainsKey(key))
                    {
                        object oldValue = result[key];
                        if (object.Equals(oldValue, value))
                        {
                            return;
                        }

                        _log.Error("Error adding {Key} = {Value}: The same key was already added with {CurrentValue}", key, value, oldValue);
                    }
                    else
                    {
                        result.Add(key, value);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Error adding {Key} = {Value}", key, value);
                    throw;
                }
            }
        }
    }
}
