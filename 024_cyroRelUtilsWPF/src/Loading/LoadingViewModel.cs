/*
 * Exposes a loading flag and messages and hands loading work to an ILoadingHandler. The handler is
 * created lazily; it reads the messages through a closure over the field and sets IsLoading
 * through a callback.
 */
namespace cyroRel.Utils.WPF.Loading {
  public class LoadingViewModel : ViewModelBase, ILoadingHandler {

    private bool _isLoading;
    private ILoadingHandler _handler;
    private LoadingMessagesModel _messages = new LoadingMessagesModel();

    public LoadingMessagesModel Messages {
      get => _messages;
      set {
        // Null is replaced with an empty model, and a new handler is built only when SetProperty
        // reports a change.
        if (SetProperty(ref _messages, value ?? new LoadingMessagesModel())) {
          Handler = new LoadingHandler(() => _messages, (a) => IsLoading = a);
        }
      }
    }

    public bool IsLoading {
      get => _isLoading;
      set => SetProperty(ref _isLoading, value);
    }

    public ILoadingHandler Handler {
      get => GetOrCreate();
      private set => SetProperty(ref _handler, value ?? Create());
    }

    public LoadingHandlerScope Enter(string message, bool allowCancel = false) => Handler.Enter(message, allowCancel);

    private ILoadingHandler GetOrCreate() => _handler ?? (_handler = Create());

    private ILoadingHandler Create() {
      return new LoadingHandler(() => _messages, (a) => IsLoading = a);
    }
  }
}
