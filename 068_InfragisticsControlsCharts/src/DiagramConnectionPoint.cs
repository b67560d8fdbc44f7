using System.Linq;
using System.Windows;
using System.ComponentModel;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// Represents a defined connection point on a node.
    /// </summary>
    public class DiagramConnectionPoint : INotifyPropertyChanged
    {
        private string name;
        private Point position;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramConnectionPoint"/> class.
        /// </summary>
        public DiagramConnectionPoint()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramConnectionPoint"/> class.
        /// </summary>
        /// <param name="name">The name of the new instance.</param>
        /// <param name="position">the position of the new instance.</param>
        public DiagramConnectionPoint(string name, Point position)
        {
            // Fields are set directly, so constructing an instance raises no PropertyChanged.
            this.name = name;
            this.position = position;
        }

        /// <summary>
        /// Gets or sets location of the connection point.
        /// </summary>
        public Point Position
        {
            get
            {
                return this.position;
            }

            set
            {
                // Notifies only on a real change. Point equality is exact, so any coordinate
                // difference counts.
                if (this.position != value)
                {
                    this.position = value;
                    this.OnPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Gets or sets name of the connection point.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Ordinal string comparison: assigning an equal name raises nothing.
                if (this.name != value)
                {
                    this.name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets a reference to the <see cref="ConnectionPointDefinition"/> instance that this connection point instance was created from.
        /// </summary>
        public ConnectionPointDefinition ConnectionPointDefinition
        {
            get;
            internal set;
        }



        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when the value of a property was changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, no event args are allocated.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
