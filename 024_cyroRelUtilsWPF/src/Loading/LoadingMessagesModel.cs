/*
 * Keeps the observable list of loading messages and adds or removes entries by their text. In the
 * designer, the default constructor fills in sample entries; otherwise the list starts empty. The
 * params constructor builds non-cancelable entries from the given strings and skips nulls.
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
			// A null field is filled lazily, and the setter replaces null with an empty
			// collection, so Messages never returns null.
			get => _messages ?? (_messages = new ObservableCollection<LoadingMessage>());
			set => SetProperty(ref _messages, value ?? new ObservableCollection<LoadingMessage>());
		}

		public void Add(string message, bool allowCancel)
		{
			Messages.Add(new LoadingMessage(message, allowCancel));
		}

		public void Remove(string message)
		{
			// Only the first entry with equal text is removed. Duplicates stay, and unknown text
			// is ignored.
			var loadingMessage = Messages.FirstOrDefault(a => a.Message == message);

			if (loadingMessage != null)
			{
				Messages.Remove(loadingMessage);
			}
		}

		public LoadingMessagesModel()
		{
			if (IsInDesignMode())
			{
				_messages = new ObservableCollection<LoadingMessage>()
				{
					new LoadingMessage(),
					new LoadingMessage("message2...", true),
					new LoadingMessage("message3...", false)
				};
			}
			else
			{
				_messages = new ObservableCollection<LoadingMessage>();
			}
		}

		private static bool IsInDesignMode()
		{
			return DesignerProperties.GetIsInDesignMode(new DependencyObject());
		}

		public LoadingMessagesModel(params string[] messages)
		{
			_messages = (messages ?? new string[0])
				.Where(a => a != null)
				.Select(a => new LoadingMessage(a, false))
				.ToObservable();
		}

		public override string ToString() => this.FormatToString(new { Messages.Count });
	}
}
