using cyroRel.Utils.WPF.Navigation.ViewModels;

namespace cyroRel.Utils.WPF.Loading
{
	public class LoadingViewModel : ViewModelBase, ILoadingHandler
	{
		/// <inheritdoc />
		public LoadingViewModel() {}

		/// <summary>The model containing the loading messages.</summary>
		/// <remarks>Contains a stack of loading messages of the currently processed job.</remarks>
		public LoadingMessagesModel Messages
		{
			get => _messages;
			set
			{
				// Null becomes an empty model. The handler is rebuilt only when the stored model
				// actually changed.
				if (SetProperty(ref _messages, value ?? new LoadingMessagesModel()))
					Handler = new LoadingHandler(() => _messages, a => IsLoading = a);
			}
		}

		///<summary>Is the job in process?</summary>
		public bool IsLoading
		{
			get => _isLoading;
			set => SetProperty(ref _isLoading, value);
		}

		/// <summary>The loading handler for this view model.</summary>
		/// <remarks>Can be used independently to process loading jobs for the associated view.</remarks>
		public ILoadingHandler Handler
		{
			// Created on first access, because the setter is reached only when Messages changes.
			get => getOrCreate();
			// Null falls back to a fresh handler, so Handler is never null.
			private set => SetProperty(ref _handler, value ?? create());
		}

		/// <summary>Creates a scope that tracks the current loading message and shows loading indicator.</summary>
		/// <param name="message">The loading message.</param>
		/// <returns>A scope object that handles tracking.</returns>
		public LoadingHandlerScope Enter(string message)
		{
			return Handler.Enter(message);
		}

		private ILoadingHandler getOrCreate()
		{
			return _handler ?? (_handler = create());
		}

		private ILoadingHandler create()
		{
			// The handler reads _messages when it runs, so it sees later replacements. Its
			// callback goes through IsLoading, so the busy indicator updates.
			return new LoadingHandler(() => _messages, a => IsLoading = a);
		}

		private ILoadingHandler _handler;
		private LoadingMessagesModel _messages = new LoadingMessagesModel();
		private bool _isLoading;
	}
}
