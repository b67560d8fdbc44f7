/*
 * Maps each log level to a pair of foreground and background solid brushes for showing log entries
 * in WPF.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using System.Windows.Media;


namespace cyroRel.Utils.WPF
{
    public static class LogLevelExtensionsWPF
    {
        static private Colors<Brush> create(Color foreground, Color background)
        {
            return new Colors<Brush>(new SolidColorBrush(foreground), new SolidColorBrush(background));
        } 

        /// <summary>
        /// One pair of brushes per level, created once and shared by all callers of ToBrush. Trace,
        /// Critical and None have a filled background; Debug, Information, Warning and Error keep a
        /// transparent one.
        /// </summary>
        private static readonly Dictionary<LogLevel, Colors<Brush>> _mediaColorMap = new Dictionary<LogLevel, Colors<Brush>>()
        {
            { LogLevel.Trace,       create(Colors.Black,                             Colors.LightGray) },
            { LogLevel.Debug,       create(Color.FromRgb(75, 75, 75),                Colors.Transparent) },
            { LogLevel.Information, create(Colors.Gray,                              Colors.Transparent) },
            { LogLevel.Warning,     create(Colors.Orange,                            Colors.Transparent) },
            { LogLevel.Error,       create(Colors.Red,                               Colors.Transparent) },
            { LogLevel.Critical,    create(Colors.Black,                             Colors.Red) },
            { LogLevel.None,        create(Colors.DarkGray,                          Colors.Red) }
        };

        public static Colors<Brush> ToBrush(this LogLevel self)
        {
            // If the lookup for a level yields null, the Debug pair is returned instead.
            return _mediaColorMap.GetOrDefault(self) ?? _mediaColorMap[LogLevel.Debug];
        }
        
    }
}
