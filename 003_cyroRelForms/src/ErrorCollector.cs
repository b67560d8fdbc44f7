using System.Threading;

namespace cyroRel.Forms
{
    /// <summary>
    /// One validating control's errors, reported to the window's shared ErrorCollectorTracker under keys unique to this
    /// control (owner type + instance), so several controls with equal column names do not clear each other's errors.
    /// </summary>
    public class ErrorCollector
    {
        private static int _instanceCounter;
        private readonly ErrorCollectorTracker _tracker;
        private readonly string _keyPrefix;
        private readonly HashSet<string> _erroneousColumnNames = new HashSet<string>();

        public ErrorCollector(Type ownerType, ErrorCollectorTracker tracker)
        {
            _tracker = tracker;
            _keyPrefix = (ownerType?.FullName ?? "?") + "#" + Interlocked.Increment(ref _instanceCounter) + ".";
        }

        /// <summary>The columns that currently have an error.</summary>
        public IReadOnlyCollection<string> ErroroneousColumnNames => _erroneousColumnNames;

        /// <summary>Records the validation result of a column: an empty (or null) error clears it.</summary>
        public void Update(string columnName, string error)
        {
            if (string.IsNullOrEmpty(error)) _erroneousColumnNames.Remove(columnName);
            else _erroneousColumnNames.Add(columnName);
            _tracker?.Update(_keyPrefix + columnName, error ?? string.Empty);
        }

        /// <summary>Forgets the error of a column.</summary>
        public void Clear(string columnName) => Update(columnName, string.Empty);
    }
}
