/*
 * Decides whether one filter rule covers an imported file and, if so, whether that rule allows or
 * denies it. A filter built from a config section holds either a case-insensitive set of
 * extensions or a regular expression, never both. It also holds optional size bounds that ReadSize
 * parses from text such as "10MB". Match checks the name first and then the size range. Only when
 * both pass does it copy the rule's allow flag into the caller's variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Nornenia.Archive.ImportFilter
{
    public class FileTypeFilter
    {
        private bool m_allow;
        private Regex m_regEx;
        private long m_SizeMax;
        private long m_SizeMin;
        private HashSet<string> m_fileTypes;

        public FileTypeFilter()
        {
        }

        internal FileTypeFilter(NorneniaConfigSection.FileFilterCS filterConfig)
        {
            m_allow = filterConfig.Allow;
            // An empty FileTypes setting selects the config's regex; otherwise the extension list
            // wins and the regex is left null.
            if (string.IsNullOrEmpty(filterConfig.FileTypes))
            {
                m_regEx = filterConfig.CreateRegEx();
                m_fileTypes = null;
            }
            else
            {
                m_fileTypes = new HashSet<string>(filterConfig.CreateFileTypes(), StringComparer.InvariantCultureIgnoreCase);
                m_regEx = null;
            }

            // Missing sizes give an open range, 0 and long.MaxValue, which Match and ToString
            // treat as having no bound.
            m_SizeMax = ReadSize(filterConfig.MaxSize, long.MaxValue);
            m_SizeMin = ReadSize(filterConfig.MinSize, 0);
        }

        public override string ToString()
        {
            // Unused size parts become empty strings, so allow, types ".txt" and a minimum of 1024
            // render as "A FT=.txt SMin=1024 " with a trailing space.
            string s = "{0} {1} {2} {3}";
            object[] p = new object[]
            {
                m_allow ? "A" : "D",
                !HasFileTypes ? "RE=" + m_regEx.ToString() : "FT=" + StrFileTypes,
                m_SizeMin > 0 ? "SMin=" + m_SizeMin.ToString() : "",
                m_SizeMax < long.MaxValue ? "SMax=" + m_SizeMax.ToString() : ""
            };
            return string.Format(s, p);
        }

        /// <summary>
        /// Get the RegularExpression for this FileFilter (for tooing)
        /// </summary>
        public string RegularExpressionText
        {
            // When only extensions are held, an equivalent alternation is built from them.
            get { if (m_regEx != null) { return m_regEx.ToString(); } return FileTypesToRegEx(m_fileTypes); }
        }

        /// <summary>
        /// Check, that this filter uses exitensions in m_fileTypes
        /// </summary>
        public bool HasFileTypes { get { return m_fileTypes != null ? m_fileTypes.Count > 0 : false; }  }

        /// <summary>
        /// Get or set the list of file types separated by ';' (semicolon) to use for the filter.
        /// </summary>
        public string StrFileTypes { get {
                if (HasFileTypes)
                {
                    return String.Join(";", m_fileTypes.ToArray());
                }
                return null;
            }
                
                set {

                    if (string.IsNullOrEmpty(value))
                    {
                        m_fileTypes = null;
                        return;
                    }

                    var args = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    // A "*" entry anywhere reduces the set to that one entry, which Match treats
                    // as accepting any extension.
                    if (Array.FindIndex(args, r => r == "*") >= 0)
                    {
                        // all outher entries are superfluous
                        m_fileTypes = new HashSet<string>(new string[] { "*" }, StringComparer.InvariantCultureIgnoreCase);
                        return;
                    }
                    m_fileTypes = new HashSet<string>(args, StringComparer.InvariantCultureIgnoreCase);

                }
        }

        /// <summary>
        /// EndsWith here is case-sensitive, so "10mb" is not recognised as megabytes.
        /// </summary>
        private static bool TrimRight(ref string s, string suffix)
        {
            if (s.EndsWith(suffix))
            {
                s = s.Substring(0, s.Length - suffix.Length);
                return true;
            }
            return false;
        }

        private static long ConvertToLong(string s)
        {
            s = s.Trim();
            return Convert.ToInt64(s);
        }

        public static long ReadSize(string size, long defaultValue)
        {
            if (string.IsNullOrEmpty(size))
            {
                return defaultValue;
            }

            // "B" must be tested after "GB", "MB" and "KB", because those also end in "B"; for
            // example "2MB" gives 2 * 1024 * 1024 = 2097152.
            if (TrimRight(ref size, "GB"))
            {
                return ConvertToLong(size) * 1024 * 1024 * 1024;
            }
            else if (TrimRight(ref size, "G"))
            {
                return ConvertToLong(size) * 1024 * 1024 * 1024;
            }
            else if (TrimRight(ref size, "MB"))
            {
                return ConvertToLong(size) * 1024 * 1024;
            }
            else if (TrimRight(ref size, "M"))
            {
                return ConvertToLong(size) * 1024 * 1024;
            }
            if (TrimRight(ref size, "KB"))
            {
                return ConvertToLong(size) * 1024;
            }
            else if (TrimRight(ref size, "K"))
            {
                return ConvertToLong(size) * 1024;
            }
            else if (TrimRight(ref size, "B"))
            {
                return ConvertToLong(size);
            }
            else
            {
                // With no unit the whole text is a byte count; non-numeric text such as "1.5G"
                // makes Convert.ToInt64 throw FormatException.
                return Convert.ToInt64(size);
            }
        }


        /// <summary>
        /// Each type becomes "[\.]type$", joined by '|', so {"txt","log"} yields
        /// "[\.]txt$|[\.]log$"; the type text is inserted unescaped.
        /// </summary>
        public static string FileTypesToRegEx(IEnumerable<string> fileTypes)
        {
            var sb = new StringBuilder();
            foreach (string ft in fileTypes)
            {
                if (sb.Length > 0)
                { sb.Append('|'); }
                sb.AppendFormat(@"[\.]{0}$", ft);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns whether this rule applies to the file; on false, allowed keeps whatever value
        /// the caller passed in.
        /// </summary>
        public bool Match(ref bool allowed, string file, long fileSize)
        {
            if (m_fileTypes != null)
            {
                if (!m_fileTypes.Contains("*"))
                {
                    // Path.GetExtension includes the leading dot, for example ".TXT" for "a.TXT",
                    // so set entries need the dot to match, though case is ignored.
                    var ext = Path.GetExtension(file);
                    if (!m_fileTypes.Contains(ext))
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (!m_regEx.IsMatch(file))
                {
                    return false;
                }
            }

            // The bounds are inclusive: with a minimum of 1024, a 1024-byte file passes and a
            // 1023-byte file does not.
            if (m_SizeMin > 0 || m_SizeMax < long.MaxValue)
            {
                if (m_SizeMin > fileSize || m_SizeMax < fileSize)
                {
                    return false;
                }
            }

            allowed = m_allow;
            return true;
        }
    }
}
