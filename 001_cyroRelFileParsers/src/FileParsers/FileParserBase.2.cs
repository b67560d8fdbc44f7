/*
 * Shared base for the file parsers. Derived classes supply a logger and a ParseFile
 * implementation. They reuse addValue to fill the result dictionary and replaceText to substitute
 * placeholders inside an OpenXML part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;

using DocumentFormat.OpenXml.Packaging;
using cyroRel.Common;
using log4net;
using MetadataExtractor.Formats.Jpeg;
using Nornenia.Unify.Common;

namespace cyroRel.FileParsers.FileParsers
{
	public abstract class FileParserBase
	{
		protected abstract ILog _log { get; }

		public abstract void ParseFile(string path, IDictionary<string, object> result,
			IList<Exception> errors);

		/// <summary>
		/// Reads the whole part as one string, applies each placeholder in dictionary order to the
		/// raw XML, then overwrites the part. A key matches only where its characters stand
		/// contiguously in the markup, and a later placeholder also sees text inserted by an
		/// earlier one.
		/// </summary>
		protected void replaceText(OpenXmlPart part, IDictionary<string, string> placeholders)
		{
			String text = null;
			this._log.DebugFunc(() => $"OpenXML SDK > read text from {part.GetType().Name.ToStringEx()}");
			using (var textStream = new StreamReader(part.GetStream()))
			{
				text = textStream.ReadToEnd();
			}

			this._log.Debug("OpenXML SDK > replace text");
			foreach (var ph in placeholders)
			{
				this._log.DebugFunc(() => $"{ph.Key.ToStringEx()} > {ph.Value.ToStringEx()}");

				Regex regexText = new Regex(Regex.Escape(ph.Key));
				// Doubling $ stops Regex from reading it as a substitution, so a value A&B $1 is
				// passed as A&amp;B $$1 and lands in the XML as A&amp;B $1.
				text = regexText.Replace(text, SecurityElement.Escape(ph.Value)?.Replace("$", "$$")); // escaping is required because of special xml-charachters like &<> etc.
			}

			this._log.Debug("OpenXML SDK > write text");
			// FileMode.Create truncates the part before writing, and the reader above is already
			// disposed by then.
			using (StreamWriter xmlWriter = new StreamWriter(part.GetStream(FileMode.Create)))
			{
				xmlWriter.Write(text);
			}
		}

		/// <summary>
		/// Skips arrays of numeric types, JpegComponent values and null. A repeated key keeps its
		/// first value: silently when the new value is equal, and with a logged error otherwise.
		/// </summary>
		protected void addValue(IDictionary<string, object> result, string key, object value)
		{
			if (value is byte[] || value is short[] || value is int[] || value is uint[] ||
				value is long[] || value is ulong[] || value is float[] || value is double[] ||
				value is decimal[] || value is JpegComponent)
			{
				// hülyeségeket nem szedünk
				return;
			}

			if (value != null)
			{
				try
				{
					if (result.ContainsKey(key))
					{
						var oldValue = result[key];
						if (Object.Equals(oldValue, value))
						{
							return;
						}

						_log.Error(
							$"Error adding {{{key}}} = '{value.ToStringEx()}': The same key was already added with '{oldValue.ToStringEx()}'");
						return;
					}

					result.Add(key, value);
				}
				catch (Exception ex)
				{
					_log.Error($"Error adding {{{key}}} = '{value.ToStringEx()}'", ex);
					throw;
				}
			}
		}
	}
}
