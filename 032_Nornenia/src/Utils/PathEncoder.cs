using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Nornenia.Utils
{
    /// <summary>
    /// Encoder for file names.
    /// </summary>
    public static class PathEncoder
    {
        static PathEncoder()
        {
            s_invalidChars = new List<char>();
            s_invalidChars.AddRange(Path.GetInvalidFileNameChars());
            // '%', 'u' and 'U' are escaped as well so that a literal "%u" in the input cannot be
            // read back as an escape; the list must stay sorted for BinarySearch.
            s_invalidChars.AddRange("%u");
            s_invalidChars.AddRange("%U");
            s_invalidChars.Sort();
        }

        /// <summary>
        /// Encode the given text so that it can be used as a valid file name (or part thereof).
        /// </summary>
        /// <param name="text">The text to encode.</param>
        /// <returns>
        /// The encoded text, which contains only characters that are allowed in
        /// a file name on the current platform.
        /// </returns>
        public static string Encode(string text)
        {
            // Throws NullReferenceException for a null text.
            StringBuilder sb = new StringBuilder(text.Length);

            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];

                if (s_invalidChars.BinarySearch(c) >= 0)
                {
                    sb.AppendFormat("%u{0:x4}", (int)c);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Decode a text that has previously been encoded with the <see cref="Encode"/> method.
        /// </summary>
        /// <param name="text">The text to decode.</param>
        /// <returns>The decoded text.</returns>
        public static string Decode(string text)
        {
            StringBuilder sb = new StringBuilder(text.Length);

            for (int i = 0; i < text.Length; ++i)
            {
                if (text[i] == '%')
                {
                    // A '%' in the last position is rejected.
                    if (text.Length - i < 2) throw new FormatException(text);

                    // After "%u" or "%U" four hex digits follow; a bare '%' takes two hex digits.
                    bool isUnicode = text[i + 1] == 'u' || text[i + 1] == 'U';
                    int charValue = 0;
                    if (isUnicode)
                    {
                        ++i;
                        // Five characters are needed from the 'u': the marker and four digits.
                        if (text.Length - i < 5) throw new FormatException(text);

                        // HexToInt returns -1 for a non-hex digit, and that is not checked, so
                        // malformed digits produce a wrong character instead of an exception.
                        charValue =
                            HexToInt(text[++i]) * (16 * 16 * 16)
                                + HexToInt(text[++i]) * (16 * 16)
                                + HexToInt(text[++i]) * 16
                                + HexToInt(text[++i]);
                    }
                    else
                    {
                        if (text.Length - i < 3) throw new FormatException(text);

                        charValue =
                            HexToInt(text[++i]) * 16
                                + HexToInt(text[++i]);
                    }
                    sb.Append((char)charValue);
                }
                else
                {
                    sb.Append(text[i]);
                }
            }
            return sb.ToString();
        }

        private static int HexToInt(char h)
        {
            return (h >= '0' && h <= '9') ? h - '0' :
           (h >= 'a' && h <= 'f') ? h - 'a' + 10 :
           (h >= 'A' && h <= 'F') ? h - 'A' + 10 :
           -1;
        }

        private static List<char> s_invalidChars;
    }
}
