/*
 * Holds one localization outcome together with log contexts that are collected during lookup and
 * written later. Add buffers contexts under a lock; LogAll drains and emits them.
 */
using cyroRel.Utils;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace cyroRel.Common.WPF.Services.ContextMenuManager {
	[DebuggerDisplay("Result: {Result}, Logged: {LoggedMessages}")]
	public class LocalizerResult {
		public string Result { get; set; }
		/// <summary>
		/// Only null counts as "no result", so an empty string is still a result.
		/// </summary>
		public bool HasResult => Result != null;

		public FluentSerilogLoggerExtensions.Context Add(FluentSerilogLoggerExtensions.Context ctx) {
			lock (_log) {
				_log.Add(ctx);
            }
			return ctx;
        }
		private readonly List<FluentSerilogLoggerExtensions.Context> _log = new List<FluentSerilogLoggerExtensions.Context>();
		public IReadOnlyCollection<FluentSerilogLoggerExtensions.Context> Log {
            get {
				return _log.ToReadOnlyCollectionOrDefault();
            }
		}
		/// <summary>
		/// It copies and clears the buffer under the lock, then passes each context to
		/// FluentSerilogLoggerExtensions.Log outside it. Repeated calls therefore emit each context
		/// once.
		/// </summary>
		public List<FluentSerilogLoggerExtensions.Result> LogAll() {
			FluentSerilogLoggerExtensions.Context[] allLogItems;
            lock (_log) {
				allLogItems = _log.ToArray();
				_log.Clear();
            }
            return (from a in allLogItems
					select FluentSerilogLoggerExtensions.Log(a)).ToList();
		}
		public string[] LoggedMessages() {
			return (from a in _log
					select a.MessageFunc?.Invoke()).ToArray();
		}
	}
}
