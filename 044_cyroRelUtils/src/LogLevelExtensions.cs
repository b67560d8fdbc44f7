/*
 * Maps each logging level to a fixed pair of console foreground and background colors and back
 * again, using one static dictionary filled when the type loads; both directions fall back to
 * Debug when nothing fits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils {

    public static class LogLevelExtensions {

        /// <summary>
        /// Lets the map entries infer TColor from the arguments instead of spelling out the generic
        /// type.
        /// </summary>
        private static Colors < TColor > create < TColor > (
            TColor foreground,
            TColor background
        ) {
            return new Colors < TColor > ( foreground: foreground, background: background );
        }

        /// <summary>
        /// Every level has a different color pair, which keeps the reverse lookup in ToLogLevel
        /// unambiguous.
        /// </summary>
        private static readonly Dictionary < LogLevel, Colors < ConsoleColor > > _consoleColorMap = new Dictionary < LogLevel, Colors < ConsoleColor > > {
            {
                LogLevel.Trace,
                create ( foreground: ConsoleColor.Black, background: ConsoleColor.DarkGray )
            },
            {
                LogLevel.Debug,
                create ( foreground: ConsoleColor.DarkGray, background: ConsoleColor.Black )
            },
            {
                LogLevel.Information,
                create ( foreground: ConsoleColor.Gray, background: ConsoleColor.Black )
            },
            {
                LogLevel.Warning,
                create ( foreground: ConsoleColor.Yellow, background: ConsoleColor.Black )
            },
            {
                LogLevel.Error,
                create ( foreground: ConsoleColor.Red, background: ConsoleColor.Black )
            },
            {
                LogLevel.Critical,
                create ( foreground: ConsoleColor.Black, background: ConsoleColor.Red )
            },
            {
                LogLevel.None,
                create ( foreground: ConsoleColor.DarkGray, background: ConsoleColor.Red )
            }
        };

        /// <summary>
        /// When the lookup for a level gives null, the Debug pair is returned instead.
        /// </summary>
        public static Colors < ConsoleColor > ToConsoleColor ( this LogLevel self ) => ( _consoleColorMap.GetOrDefault ( key: self ) ) ?? _consoleColorMap[LogLevel.Debug];

        public static LogLevel ToLogLevel (
            this Colors < ConsoleColor > self
        ) {
            if (self == null) {
                return LogLevel.Debug;
            }

            // Colors are compared component by component because Colors does not override Equals,
            // so comparing the instances would only match the very same objects.
            var from = _consoleColorMap
                .Where ( a => a.Value.Foreground == self.Foreground )
                .Where ( a => a.Value.Background == self.Background )
                .ToArray ();

            // A pair not in the map, such as White on Blue, gives Debug; since the pairs are
            // distinct, more than one match cannot occur.
            if (from.Length != 1) {
                return LogLevel.Debug;
            }

            return from[0].Key;
        }

    }

}
