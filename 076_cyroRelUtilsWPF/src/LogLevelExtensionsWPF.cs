/*
 * Maps each log level to a shared foreground and background brush pair for showing log entries in
 * WPF.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.WPF
{
    public static class LogLevelExtensionsWPF
    {
        /// <summary>
        /// Brushes are built once when the type loads, and the same instances are handed to every
        /// caller.
        /// </summary>
        private static readonly Dictionary<LogLevel, Colors<Brush>> _mediaColorMap
            = new Dictionary<LogLevel, Colors<Brush>>
            {
                {LogLevel.Trace, create(Colors.Black, Colors.LightGray)},
                {LogLevel.Debug, create(Color.FromRgb(75,75,75), Colors.Transparent)}, // dark gray
                {LogLevel.Information, create(Colors.Gray, Colors.Transparent)},
                {LogLevel.Warning, create(Colors.Orange, Colors.Transparent)},
                {LogLevel.Error, create(Colors.Red, Colors.Transparent)},
                {LogLevel.Critical, create(Colors.Black, Colors.Red)},
                {LogLevel.None, create(Colors.DarkGray, Colors.Red)}
            };

        private static Colors<Brush> create(Color foreground, Color background)
        {
            var fg = new SolidColorBrush(foreground);
            var bg = new SolidColorBrush(background);
            return new Colors<Brush>(fg, bg) ;
        }

        public static Colors<Brush> ToBrush(this LogLevel self)
        {
            // A level with no entry, for which GetOrDefault gives null, falls back to the Debug
            // pair of dark gray on transparent.
            return _mediaColorMap.GetOrDefault(self) ?? _mediaColorMap[LogLevel.Debug];
        }

    }
}
