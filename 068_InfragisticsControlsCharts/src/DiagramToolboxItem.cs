using System.ComponentModel;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// An item in a <see cref="DiagramToolboxCategory"/>.
	/// </summary>
	public class DiagramToolboxItem : INotifyPropertyChanged
	{
		string _title;
		DiagramItem _item;
		object _content;

		/// <summary>
		/// Marks the built-in toolbox items. The items panel measures these at a fixed default cell
		/// size unless Width or Height is set locally on the item container.
		/// </summary>
		internal bool IsDefaultItem { get; set; }

		/// <summary>
		/// Gets or sets the title of the <see cref="DiagramToolboxItem"/>.
		/// </summary>
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				this.OnPropertyChanged("Title");
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="DiagramItem"/> of the <see cref="DiagramToolboxItem"/>.
		/// </summary>
		public DiagramItem Item
		{
			get { return _item; }
			set
			{
				_item = value;
				this.OnPropertyChanged("Item");

				// Content falls back to Item while no explicit content is set, so listeners bound
				// to Content must also hear of this change.
				if (_content == null)
				{
					OnPropertyChanged("Content");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the toolbox items should be in text edit upon adding it to the diagram.
		/// </summary>
		public bool BeginEditOnDrop { get; set; }

		/// <summary>
		/// Gets or sets the display content of the <see cref="DiagramToolboxItem"/> if different than <see cref="Item"/>.
		/// </summary>
		public object Content
		{
			// An explicit Content wins; otherwise the diagram item itself is shown. Setting
			// Content back to null restores the fallback.
			get { return _content ?? Item; }
			set
			{
				_content = value;
				this.OnPropertyChanged("Content");
			}
		}

		/// <summary>
		/// Gets called when the value of a property is changed.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Occurs when a property on this <see cref="DiagramToolboxItem"/> is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
