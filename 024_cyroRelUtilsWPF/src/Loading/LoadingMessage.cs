/*
 * Holds the text for a loading indicator. When cancelation is allowed, it also holds a cancelation
 * source that CancelCommand triggers, and callers watch CancellationToken to see it.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using cyroRel.Utils.WPF.Commands;
using cyroRel.Utils.WPF.Messages;

namespace cyroRel.Utils.WPF.Loading
{
	public class LoadingMessage
	{
		public string Message { get; }

		public bool AllowCancel { get; }

		/// <summary>
		/// Without a source, as with allowCancel false or the parameterless constructor, this is
		/// the default token, which never signals cancelation.
		/// </summary>
		public CancellationToken CancellationToken => CancellationTokenSource?.Token ?? default(CancellationToken);

		private CancellationTokenSource CancellationTokenSource { get; }

		public ICommand CancelCommand { get; }

		public LoadingMessage(string message, bool allowCancel)
		{
			Message = message;
			AllowCancel = allowCancel;

			if (allowCancel)
			{
				CancellationTokenSource = new CancellationTokenSource();

				CancelCommand = new DelegateCommandBuilder()
					.WithExecute(CancelExecute)
					.Build();
			}
		}

		/// <summary>
		/// Returns a completed task because the command builder takes an asynchronous execute
		/// delegate.
		/// </summary>
		private Task CancelExecute()
		{
			CancellationTokenSource?.Cancel();

			return Task.CompletedTask;
		}

		public LoadingMessage()
		{
			Message = WPFLocalizations.LoadingManager_LoadingMessage;
		}

		public override string ToString() => this.FormatToString(new { Message });
	}
}
