/*
 * Caches frozen icon bitmaps per extension, size and link overlay in a shared concurrent
 * dictionary. A lookup normalises the extension and returns the cached bitmap if there is one.
 * Otherwise it builds one from a "pamicon.<extension>" path in the hierarchy provider's cache
 * folder. Any exception is logged and yields null.
 */
using cyroRel.API;
using cyroRel.Common.IconCreator;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Services;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Windows.Media.Imaging;

namespace cyroRel.Forms
{
    public static class IconReader
    {
        private static readonly ILogger _log = Serilog.Log.ForContext(typeof(IconReader));

        /// <summary>
        /// Overlay icons get "?link" appended to the extension in the key, so ("pdf?link", Small)
        /// and ("pdf", Small) are separate entries.
        /// </summary>
        public static ConcurrentDictionary<Tuple<string, IconSize>, BitmapSource> Icons = 
            new ConcurrentDictionary<Tuple<string, IconSize>, BitmapSource>();


        public static BitmapSource GetIconFromFileName(string name, IconSize iconSize = IconSize.Small, bool linkOverlay = false) 
            => GetIconFromExtension(Path.GetExtension(name), iconSize, linkOverlay);

        public static BitmapSource GetIconFromExtension(string extension, IconSize iconSize = IconSize.Small, bool linkOverlay = false) 
        {
            try
            {
                // The leading dot is dropped so ".pdf" and "pdf" share one entry.
                if (extension.StartsWith("."))
                    extension = extension.Substring(1);

                var key = new Tuple<string, IconSize>(extension + (linkOverlay ? "?link" : null), iconSize);

                if (Icons.TryGetValue(key, out BitmapSource value))
                    return value;

                // Two callers that miss at the same time may both build the bitmap; the last write
                // is kept.
                return Icons[key] = GetBitmapSource(extension, iconSize, linkOverlay);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error in GetIconFromExtension()");
                return null;
            }
        }

        private static BitmapSource GetBitmapSource(string extension, IconSize iconSize, bool linkOverlay)
        {
            BitmapSource source = cyroRel.API.IconCreator.GetFileBitmapNetFix(Path.Combine(HierarchyProviderService.Instance.HierarchyProvider.Configuration.CacheFolder, $"pamicon.{extension}"), iconSize, linkOverlay);

            // A frozen bitmap can be read from any thread, which the shared cache relies on.
            if (source.CanFreeze)
                source.Freeze();

            return source;
        }
    }
}
