using System.ComponentModel;

namespace Infragistics.Documents.RichText.Serialization
{
    /// <summary>
    /// Represents a base class for options when saving to a serialization format.
    /// </summary>
    public abstract class SaveOptionsBase : INotifyPropertyChanged
    {
        #region Public methods and event handlers

        #region PropertyChanged

        /// <summary>
        /// Occurs when property has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised synchronously to subscribers, such as an adapter that reacts to changed save
        /// options.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #endregion
    }
}
