/*
 * Turns an exception into readable text, expanding a ReflectionTypeLoadException into its loader
 * exceptions. ParseException tries the type-specific path first and falls back to the plain
 * message. ParseReflectionTypeLoadException checks for null before
 * FormatReflectionTypeLoadException builds the text. The formatter appends the outer message and
 * then each loader message on its own line. It then writes a numbered block per loader exception
 * with its message, an optional stack trace and, for missing files, the fusion log and file name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace cyroRel.Utils
{
    /// <summary>
    /// Formats exception messages from ReflectionTypeLoadException to include
    /// detailed loader exception information that is otherwise not displayed.
    ///
    /// This is intended for plugin loaders, plugin initializers and "static factories".
    /// </summary>
    public static class ReflectionTypeLoadExceptionFormatter
    {
        public static string ParseException(this Exception ex, bool includeStack = false)
        {
            // The as cast yields null for any other exception type, so the ?? falls back to the
            // message; a null ex returns null.
            return ParseReflectionTypeLoadException(ex as ReflectionTypeLoadException, includeStack) ?? ex?.Message;
        }

        public static string ParseReflectionTypeLoadException(this ReflectionTypeLoadException ex, bool includeStack = false)
        {
            // Null input returns null rather than text, which lets ParseException chain its
            // fallback.
            if (ex == null)
            {
                return null;
            }
            return FormatReflectionTypeLoadException(ex, includeStack);
        }

        public static string FormatReflectionTypeLoadException(this ReflectionTypeLoadException ex, bool includeStack = false)
        {
            var sb = new StringBuilder();
            sb.Append(ex.Message);

            // Entries may themselves be null; a?.Message then appends nothing after the line
            // break.
            if (ex.LoaderExceptions != null)
            {
                ex.LoaderExceptions.ForEach(a =>
                {
                    sb.AppendLine();
                    sb.Append(a?.Message);
                });
            }

#pragma warning disable CC0013 // Redundant if statement.
            if (ex?.LoaderExceptions != null)
            {
                // Pairs each loader exception with its index so the >>> and <<< markers carry
                // matching numbers, e.g. the third entry is wrapped as [2].
                foreach (var a in ex.LoaderExceptions.Select((loaderException, i) => new { loaderException, i }))
                {
                    sb.AppendLine();
                    sb.AppendFormat(">>>LoaderException[{0}]", a.i);

#pragma warning disable CC0004 // Block must not contain any statements.
                    if (a.loaderException?.Message != null)
                    {
                        sb.AppendLine();
                        sb.Append(a.loaderException?.Message);
                    }
#pragma warning restore CC0004 // Block must not contain any statements.

                    if (includeStack)
                    {
#pragma warning disable CC0004 // Block must not contain any statements.
                        if (a.loaderException?.StackTrace != null)
                        {
                            sb.AppendLine();
                            sb.Append(a.loaderException?.StackTrace);
                        }
#pragma warning restore CC0004 // Block must not contain any statements.
                    }

                    // Only FileNotFoundException adds extra detail, skipping a null or empty
                    // FusionLog and FileName; other types add nothing here.
                    switch (a.loaderException)
                    {
                        case FileNotFoundException fileNotFoundException:
                            if (!string.IsNullOrEmpty(fileNotFoundException.FusionLog))
                            {
                                sb.AppendLine();
                                sb.AppendFormat(" Fusion Log: {0}", fileNotFoundException.FusionLog);
                            }

                            if (!string.IsNullOrEmpty(fileNotFoundException.FileName))
                            {
                                sb.AppendLine();
                                sb.AppendFormat(" File Name: {0}", fileNotFoundException.FileName);
                            }

                            break;
                    }

                    sb.AppendLine();
                    sb.AppendFormat("<<<LoaderException[{0}]", a.i);
                }
#pragma warning restore CC0013 // Redundant if statement.
            }

            // The result starts with the outer message and has no trailing newline.
            return sb.ToString();
        }
    }
}
