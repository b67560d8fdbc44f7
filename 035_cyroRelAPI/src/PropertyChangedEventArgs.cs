using System;
using System.ComponentModel;

namespace cyroRel.API
{
	/// <summary>
	/// Typed version of <see cref="PropertyChangedEventArgs"/>.
	/// Combines the old value and the new value of the changed property.
	/// </summary>
	/// <typeparam name="T">Type of the changed property.</typeparam>
	public class PropertyChangedEventArgs<T> : System.ComponentModel.PropertyChangedEventArgs
	{
		public T OldValue { get; }
		public T NewValue { get; }

		/// <summary>
		/// Both values are captured at construction time and are read-only afterwards, so handlers
		/// see the values as they were when the event was raised.
		/// </summary>
		public PropertyChangedEventArgs(string propertyName, T oldValue, T newValue) : base(propertyName)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}
	}
}
