/*
 * A disposable validation contract. It has a HasErrors flag and an ErrorsChanged event. Validate
 * takes an optional property name, which is null by default.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;

namespace cyroRel.Utils.WPF
{
	public interface IValidateBase : IDisposable
	{
		bool HasErrors
		{
			get;
		}

		event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

		void Validate(string propertyName = null);
	}
}
