// Stand-in for Prism (Prism library, not served by any registry here). The callers only import the
// namespaces Prism.Services.Dialogs and Prism.Interactivity.InteractionRequest; one small real
// Prism type in each keeps those namespaces present.
namespace Prism.Services.Dialogs
{
  public enum ButtonResult
  {
    Abort = 3,
    Cancel = 2,
    Ignore = 5,
    No = 7,
    None = 0,
    OK = 1,
    Retry = 4,
    Yes = 6
  }
}

namespace Prism.Interactivity.InteractionRequest
{
  public interface INotification
  {
    string Title { get; set; }
    object Content { get; set; }
  }
}
