/*
 * Ties a loading message to a disposable scope. Construction creates a LoadingMessage, adds it on
 * the UI dispatcher to the collection returned by the model delegate, and then passes whether that
 * collection holds any message to the IsLoading callback. Dispose removes the same message in the
 * same way. The callback therefore reports true until every message is gone.
 */
using System;
using System.Linq;

namespace cyroRel.Utils.WPF.Loading
{
	public class LoadingHandlerScope : IDisposable
	{
		#region Public Properties

		public LoadingMessage Message { get; }

		private Func<LoadingMessagesModel> LoadingMessagesModel { get; }
		private Action<bool> IsLoading { get; }

		public bool IsDisposed { get; private set; }

		#endregion

		public LoadingHandlerScope(Func<LoadingMessagesModel> loadingMessagesModel, Action<bool> isLoading, string message, bool allowCancel)
		{
			LoadingMessagesModel = loadingMessagesModel ?? throw new ArgumentNullException(nameof(loadingMessagesModel));
			IsLoading = isLoading ?? throw new ArgumentNullException(nameof(isLoading));

			Message = new LoadingMessage(message, allowCancel);

			DispatcherHelper.InvokeUi(() =>
			{
				// The delegate is called again inside each dispatcher action, so the model current
				// at that moment is used.
				var messages = LoadingMessagesModel().Messages;

				messages.Add(Message);
				IsLoading(messages.Any());
			});
		}

		#region IDisposable Support

		protected virtual void Dispose(bool disposing)
		{
			// Repeated Dispose calls are ignored, so the message is removed and IsLoading is
			// reported at most once.
			if (!IsDisposed)
			{
				if (disposing)
				{
					// Managed resources
					DispatcherHelper.InvokeUi(() =>
						{
							var messages = LoadingMessagesModel().Messages;

							messages.Remove(Message);
							IsLoading(messages.Any());
						});
				}

				IsDisposed = true;
			}
		}

		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) above.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion IDisposable Support
	}
}
