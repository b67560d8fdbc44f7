using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace cyroRel.Utils
{
    #region Progress Bar Setup

    /// <summary>
    /// Base class to set up progress bar based on "short info" about progress range.
    /// </summary>
    public class ProgressRange : IProgressRange, INotifyPropertyChanged
    {
        private double _current;
        private string _statusPrefix;
        private string _status;

        /// <summary>
        /// Default constructor that creates a default progress range.
        /// </summary>
        public ProgressRange() : this(0, 100, 0) { }

        #region IProgressRange implementation

        /// <summary>
        /// Constructor that initializes each element.
        /// </summary>
        /// <param name="min">Minimum progress range (output represents "progress starts here").</param>
        /// <param name="max">Maximum progress range (output represents "prorgess is finished").</param>
        /// <param name="current">Where you are on the progress bar right now.</param>
        /// <param name="statusFormatter">Provides status text for a given range. By default it shows percent. Implement to customize how progress status is displayed.</param>
        public ProgressRange(double min = 0, double max = 100, double current = 0, StatusFormatterDelegate statusFormatter = null)
        {
            Min = min;
            Max = max;
            _current = current;

            // Falls back to the percent formatter, so a null argument still gives a Status text.
            StatusFormatter = statusFormatter ?? DefaultStatusFormatter;

            // Fills Status at construction so it is valid before the first change. No handler can
            // be attached yet, so no event is seen.
            UpdateStatus();
        }

        public double Min { get; } // Cannot (easily) be changed after initialized

        public double Max { get; }

        public double Range => Max - Min; // Calculated value

        public StatusFormatterDelegate StatusFormatter { get; } // Cannot (easily) be changed after initialized

        #endregion

        /// <summary>
        /// The current progress.
        /// </summary>
        public double Current
        {
            get { return _current; }
            set
            {
                // Status is recomputed only on a real change. Because of the Equals check,
                // assigning NaN again counts as no change.
                if (SetProperty(ref _current, value))
                {
                    UpdateStatus();
                }
            }
        }

        /// <summary>
        /// Set this string to prepend it to the <see cref="Status"/> string whenever it's updated
        /// </summary>
        public string StatusPrefix
        {
            get { return _statusPrefix; }
            set
            {
                if (SetProperty(ref _statusPrefix, value))
                {
                    UpdateStatus();
                }
            }
        }

        /// <summary>
        /// Calls the provided <see cref="StatusFormatter"/> with the current <see cref="ProgressRange"/>.
        /// If a formatter is not provided, the Status will be set to null.
        /// </summary>
        public void UpdateStatus()
        {
            Status = StatusFormatter?.Invoke(this);
        }

        /// <summary>
        /// Where in the progress range are we now? (0-100)
        /// </summary>
        [Obsolete("Use ProgressExtensions.CalculatePercent() directly")]
        public double Percent => this.CalculatePercent();

        /// <summary>
        /// Default status formatter, displays percent.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static string DefaultStatusFormatter(IProgressRange range)
        {
            if (range == null)
            {
                return null;
            }

            var percent = range.CalculatePercent();
            // A NaN percent drops the number from the text. With N1, 37.5 and prefix "Copying"
            // give "Copying 37.5 %", and the decimal separator follows the current culture.
            var percent_s = double.IsNaN(percent) ? null : $"{percent:N1} %";

            // Null or blank parts are skipped, so there are no stray spaces. With neither part
            // present the result is an empty string, not null.
            return string.Join(" ", new[]
                {
                    range.StatusPrefix,
                    percent_s,
                }
                .Where(a => !string.IsNullOrWhiteSpace(a)));
        }

        /// <summary>
        /// String representation of current progress. Suitable for progress bars etc.
        /// To modify how this is created, use the <see cref="StatusFormatter" />.
        /// </summary>
        public string Status
        {
            get { return _status; }
            // CallerMemberName makes the raised event name "Status".
            private set { SetProperty(ref _status, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private bool SetProperty<T>(ref T backingField, T newValue, [CallerMemberName] string propertyName = null)
        {
            // object.Equals compares strings by value and treats NaN as equal to NaN. Equal values
            // raise no event.
            if (Equals(newValue, backingField))
            {
                return false;
            }

            backingField = newValue;
            // The field is assigned before the event, so handlers read the new value.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
    #endregion
}
