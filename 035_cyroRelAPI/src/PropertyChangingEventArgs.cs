/*
 * Typed change arguments holding both the old and the new value, built on
 * PropertyChangedEventArgs.
 */
using System.ComponentModel;

namespace cyroRel.API
{
	public class PropertyChangingEventArgs<T> : System.ComponentModel.PropertyChangedEventArgs
	{
		public T OldValue { get; }
		public T NewValue { get; }

		public PropertyChangingEventArgs(string propertyName, T oldValue, T newValue) : base(propertyName)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}
	}
}
