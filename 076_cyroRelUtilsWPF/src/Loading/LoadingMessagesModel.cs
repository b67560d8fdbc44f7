/*
 * Holds the loading messages in an observable collection that the UI binds to. Add and Remove work
 * by message text. The collection is never left null, and in the designer the default constructor
 * fills in sample entries.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace cyroRel.Utils.WPF.Loading
{
	public class LoadingMessagesModel : ViewModelBase
	{
		private ObservableCollection<LoadingMessage> _messages;
		public ObservableCollection<LoadingMessage> Messages
		{
			// The collection is created lazily if unset, so readers never get null.
			get { return _messages ?? (_messages = new ObservableCollection<LoadingMessage>()); }
			// A null assignment is replaced with an empty collection.
			set { SetProperty(ref _messages, value ?? new ObservableCollection<LoadingMessage>()); }
		}

		public void Add(string message)
		{
			Messages.Add(new LoadingMessage(message));
		}

		public void Remove(string message)
		{
			// Removes only the first entry whose text equals the given message.
			Messages.Remove(Messages.FirstOrDefault(a => a.Message == message));
		}

		public LoadingMessagesModel()
		{
			// Add design time message
			if (IsInDesignMode())
				Messages = new ObservableCollection<LoadingMessage>
				{
					new LoadingMessage(),
					new LoadingMessage("message2..."),
					new LoadingMessage("message3...")
				};
			else
				Messages = new ObservableCollection<LoadingMessage>();
		}

		private static bool IsInDesignMode() => DesignerProperties.GetIsInDesignMode(new DependencyObject());

		public LoadingMessagesModel(params string[] messages)
		{
			// A null array counts as empty and null strings are dropped. The setter turns a null
			// result into an empty collection.
			Messages = (messages ?? new string[0]).Where(a => a != null).Select(a => new LoadingMessage(a)).ToObservableOrDefault();
		}

		public override string ToString()
		{
			return this.FormatToString(new { Messages.Count });
		}
	}
}
