using System.ComponentModel;

namespace cyroRel.Forms.Controls.Display;

/// <summary>
/// A view model of a search-form display control (labels, search boxes, buttons, contextors...).
/// Its callers only hold and type-test it (DisplayVM, DisplayFields, DefaultValueVM) and bind the
/// views to it, so it carries no members beyond change notification.
/// </summary>
public interface IDisplayViewModel : INotifyPropertyChanged
{
}
