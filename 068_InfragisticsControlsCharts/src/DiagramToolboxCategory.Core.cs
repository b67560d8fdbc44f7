using Infragistics.Controls.Charts;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;

namespace Infragistics.Controls.Charts
{
	/// <summary>
	/// A ToolboxCategory.
	/// </summary>
	[ContentProperty(nameof(Items))]
	public class DiagramToolboxCategory : DependencyObject
	{
		/// <summary>
		/// The Name DependencyProperty.
		/// </summary>
		public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(DiagramToolboxCategory));

		/// <summary>
		/// The IsExpanded DependencyProperty.
		/// </summary>
		public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(DiagramToolboxCategory), new PropertyMetadata(true));

		/// <summary>
		/// The Items DependencyProperty.
		/// </summary>
		public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(ObservableCollection<DiagramToolboxItem>), typeof(DiagramToolboxCategory));

		/// <summary>
		/// Initializes a new instance of <see cref="DiagramToolboxCategory"/> class.
		/// </summary>
		public DiagramToolboxCategory()
		{
			// Each category gets its own collection. A default value in the property metadata
			// would be one instance shared by every category.
			Items = new ObservableCollection<DiagramToolboxItem>();
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets the name of the category.
		/// </summary>
		/// <remarks>This property is a dependency property.</remarks>
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the category is expanded.
		/// </summary>
		/// <remarks>This property is a dependency property.</remarks>
		public bool IsExpanded
		{
			get { return (bool)GetValue(IsExpandedProperty); }
			set { SetValue(IsExpandedProperty, value); }
		}

		/// <summary>
		/// Gets or sets the items in the category.
		/// </summary>
		/// <remarks>This property is a dependency property.</remarks>
		public ObservableCollection<DiagramToolboxItem> Items
		{
			get { return (ObservableCollection<DiagramToolboxItem>)GetValue(ItemsProperty); }
			set { SetValue(ItemsProperty, value); }
		}

		/// <summary>
		/// Set only on the built-in categories this toolbox creates. A category added with neither
		/// this nor IsCustom set counts as replacing the built-ins.
		/// </summary>
		protected internal bool IsPredefined { get; set; }

		/// <summary>
		/// Set when the category comes in through CustomCategories, so adding it to Categories does
		/// not stop the built-in categories from loading.
		/// </summary>
		protected internal bool IsCustom { get; set; }
		#endregion Public Properties
	}
}
