using System;

namespace cyroRel.Utils
{
	/// <summary>
	///     Utility class to abstract the static DispatcherHelper.
	/// </summary>
	public static class DispatcherHelper
	{
		#region Fields

		/// <summary>
		/// Shared by the whole process, with no synchronization around reads or writes.
		/// </summary>
		private static IDispatcher _uiDispatcher;

		#endregion

		#region Methods

		/// <summary>
		///     Thrown if there is no UI or it was not correctly initialized.
		/// </summary>
		public static IDispatcher UIDispatcher
		{
			get
			{
				// Throws instead of returning null, so callers never have to null-check. Use
				// HasDispatcher to test first.
				if (_uiDispatcher == null)
					throw new InvalidOperationException("There is no UI Dispatcher set: Maybe there is no UI or it was not correctly initialized.");

				return _uiDispatcher;
			}
		}

		/// <summary>
		///     Gets if a dispatcher is already set.
		/// </summary>
		public static bool HasDispatcher => _uiDispatcher != null;

		/// <summary>
		///     Sets the given UIDispatcher and throws if there is already one.
		/// </summary>
		/// <exception cref="InvalidOperationException">If there is already an UIDispatcher defined</exception>
		public static void InitializeUIDispatcher(IDispatcher newUIDispatcher)
		{
			// A null argument skips this check and reaches the ArgumentNullException below,
			// instead of being reported as an existing dispatcher.
			if (newUIDispatcher != null && _uiDispatcher != null)
				throw new InvalidOperationException("There is already an UI Dispatcher set!");

			_uiDispatcher = newUIDispatcher ?? throw new ArgumentNullException(nameof(newUIDispatcher));
		}

		/// <summary>
		///     Updates the UIDispatcher and returns the value of the overwritten dispatcher.
		/// </summary>
		/// <exception cref="ArgumentNullException">If the new dispatcher is null</exception>
		public static IDispatcher UpdateUIDispatcher(IDispatcher newUIDispatcher)
		{
			var currentValue = _uiDispatcher;
			// Unlike InitializeUIDispatcher, this overwrites an existing dispatcher. The returned
			// previous value is null if none was set.
			_uiDispatcher = newUIDispatcher ?? throw new ArgumentNullException(nameof(newUIDispatcher));
			return currentValue;
		}

		/// <summary>
		///     Replaces the current instance with a test dispatcher instance and returns the previous one.
		/// </summary>
		public static IDispatcher SetUIDispatcherForTest(IDispatcher newUIDispatcher)
		{
			var currentValue = _uiDispatcher;
			// Accepts null. Null clears the dispatcher, so UIDispatcher throws again and
			// HasDispatcher returns false.
			_uiDispatcher = newUIDispatcher;
			return currentValue;
		}

		/// <summary>
		///     Invokes the action on the current UIDispatcher, but only if the current Thread does not have access to the
		///     UIDispatcher.
		/// </summary>
		/// <param name="callback"></param>
		public static void InvokeUi(Action callback)
		{
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));

			// If the current thread has access, the callback runs inline. Otherwise it is passed
			// to the dispatcher's Invoke. The UIDispatcher getter throws first if no dispatcher is
			// set.
			if (UIDispatcher.CheckAccess())
				callback();
			else
				UIDispatcher.Invoke(callback);
		}

        /// <summary>
        /// Invokes a function on the current UIDispatcher, but only if the current thread does not have access to it.
        /// </summary>
        public static TResult InvokeUi<TResult>(Func<TResult> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            // Same routing as the Action overload, with the callback's result passed back to the
            // caller.
            if (UIDispatcher.CheckAccess())
                return callback();
            else
                return UIDispatcher.Invoke(callback);
        }

        #endregion
    }
}
