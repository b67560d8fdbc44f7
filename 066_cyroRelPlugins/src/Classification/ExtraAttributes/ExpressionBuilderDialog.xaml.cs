/*
 * Dialog where the user composes expression text by picking placeholders and operators from a
 * tree. initBuilder builds five root BuilderVisual groups from an ElementFormat and a list of
 * attribute definitions, then binds them to lstElements. ExpressionText must be non-null before
 * initBuilder runs, because it reads its Length. Dropping or double-clicking an entry goes through
 * addExpressionValue, which splices the entry's Value into ExpressionText at the caret. The OK
 * command closes the dialog with DialogResult true.
 */
using Infragistics.DragDrop;
using cyroRel.Plugins.WPF;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    using Localization = cyroRel.Plugins.WPF.Localization;
	/// <summary>
	/// Interaction logic for ExpressionBuilderDialog.xaml
	/// </summary>
	public partial class ExpressionBuilderDialog : Window, INotifyPropertyChanged
	{
		#region INotifyPropertyChanged Member
		public event PropertyChangedEventHandler PropertyChanged;
		public void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
		#endregion
		#region private members
		private string _expressionText;
		#endregion
		#region public members
		public string ExpressionText
		{
			get { return _expressionText; }
			// The setter raises PropertyChanged on every assignment, even when the value is
			// unchanged, so bindings on ExpressionText see each edit made by addExpressionValue.
			set { _expressionText = value; OnPropertyChanged("ExpressionText"); }
		}
		public Common.WPF.DelegateCommand ButtonOK
		{
			get
			{
				// Each get returns a new command instance. Setting DialogResult only works on a
				// window opened with ShowDialog; otherwise WPF throws InvalidOperationException.
				return new Common.WPF.DelegateCommand(() => { DialogResult = true; Close(); });
			}
		}
		#endregion
		#region logic
		private void initBuilder(ElementFormat elementFormat, IList<ExtraAttributeDefinition> attributes)
		{
			// This tokenizer is only used further down, to produce the captions of the date and
			// time entries.
			Tokenizer tokenizer = new Tokenizer('{', '}', true, false);
			BuilderVisual folder = new BuilderVisual(Localization.ExpressionBuilder_Folder);

			// With a null format, the complete default format is used, so the folder and document
			// groups are still filled.
			if (elementFormat == null) { 
				elementFormat = ElementFormat.GetCompleteDefaultElementFormat();
			}
			// The folder group opens with its ItemUri entry, followed by one child per field
			// sorted by caption.
			folder.Items.Add(new BuilderVisual(
				"ItemUri", 
				new List<BuilderVisual>() {
					new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap("Folder.ItemUri") },
					new BuilderVisual(Localization.ExpressionBuilder_ValueFolderUp) { Value = wrap("Folder-1.ItemUri") }
				}
				));
			foreach (ElementFieldViewSettings fieldViewSettings in elementFormat.ElementFieldViewSettings.OrderBy(fv => fv.Caption))
			{
				List<BuilderVisual> items = new List<BuilderVisual>();
				// A field counts as a string unless the name of its Format value starts with
				// "Number_". For example, CommonName "Title" as a string yields {Folder.Title},
				// {Folder-1.Title} and {Folder.Title.5}. As a number, the last entry would instead
				// be {Folder.Title.2.++}.
				bool isString = !fieldViewSettings.Format.ToString().StartsWith("Number_");
				
				items.Add(new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap("Folder." + fieldViewSettings.CommonName) });
				items.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueFolderUp) { Value = wrap("Folder-1." + fieldViewSettings.CommonName) });
				if (isString)
				{
					items.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueMax5) { Value = wrap("Folder." + fieldViewSettings.CommonName  + ".5") });
				}
				else
				{
					items.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueAutoId) { Value = wrap($"Folder.{fieldViewSettings.CommonName}" + ".2.++") });
				}
				folder.Items.Add(new BuilderVisual(fieldViewSettings.Caption, items));
			}

			BuilderVisual document = new BuilderVisual(Localization.ExpressionBuilder_Document);
			// This value is written as a literal and equals wrap("Doc.ItemUri"). Document fields
			// get no folder-up or numeric variant, only the plain value and, for strings, the ".5"
			// one.
			document.Items.Add(new BuilderVisual("ItemUri", new List<BuilderVisual>() {
				new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = "{Doc.ItemUri}" }
			}));
			foreach (DocumentFieldViewSettings fieldViewSettings in elementFormat.DocumentFieldViewSettings.OrderBy(fv => fv.Caption))
			{				
				List<BuilderVisual> items = new List<BuilderVisual>();
				bool isString = !fieldViewSettings.Format.ToString().StartsWith("Number_");
				items.Add(new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap("Doc." + fieldViewSettings.CommonName) });
				if (isString)
				{
					items.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueMax5) { Value = wrap("Doc." + fieldViewSettings.CommonName + ".5") });
				}
				document.Items.Add(new BuilderVisual(fieldViewSettings.Caption, items));
			}

			BuilderVisual attributesRoot = new BuilderVisual(Localization.ExpressionBuilder_Attributes);
			// Only attributes that pass CanBeUsedInExpression are listed, ordered by display
			// caption. The inserted Value uses attr.Name, not the caption.
			foreach (ExtraAttributeDefinition attr in attributes.Where(a => a.CanBeUsedInExpression()).OrderBy(a => attrCaption(a)))
			{
				List<BuilderVisual> items = new List<BuilderVisual>();
				bool isString = attr.IsStringValue();

				items.Add(new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap(attr.Name) });
				if (isString)
				{
					items.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueMax5) { Value = wrap(attr.Name + ".5") });
				}

				attributesRoot.Items.Add(new BuilderVisual(attrCaption(attr), items));
			}

			BuilderVisual system = new BuilderVisual(Localization.ExpressionBuilder_System);

			system.Items.Add(new BuilderVisual("ItemUri", new List<BuilderVisual>() {
				new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap("ItemUri") }
			}));
			// Each caption is the result of tokenizer.Parse on the lowercase token with null
			// arguments. The inserted Value keeps the capitalized token, e.g. caption from
			// {date:d}, value {Date:d}.
			system.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_Date,
				new List<BuilderVisual>() {
					new BuilderVisual(tokenizer.Parse(wrap("date:d"), null, null))    { Value = wrap("Date:d")  },
					new BuilderVisual(tokenizer.Parse(wrap("date:G"), null, null))    { Value = wrap("Date:G")  },
					new BuilderVisual(tokenizer.Parse(wrap("date:s"), null, null))    { Value = wrap("Date:s")  }
				}
			));
			system.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_Time,
				new List<BuilderVisual>() {
					new BuilderVisual(tokenizer.Parse(wrap("time:t"), null, null))    { Value = wrap("Time:t")  },
					new BuilderVisual(tokenizer.Parse(wrap("time:T"), null, null))    { Value = wrap("Time:T")  }
				}
			));
			system.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_DateTime,
				new List<BuilderVisual>() {
					new BuilderVisual(tokenizer.Parse(wrap("dateTime:d"), null, null))    { Value = wrap("DateTime:d")  },
					new BuilderVisual(tokenizer.Parse(wrap("dateTime:g"), null, null))    { Value = wrap("DateTime:g")  },
					new BuilderVisual(tokenizer.Parse(wrap("dateTime:G"), null, null))    { Value = wrap("DateTime:G")  },
					new BuilderVisual(tokenizer.Parse(wrap("dateTime:t"), null, null))    { Value = wrap("DateTime:t")  },
					new BuilderVisual(tokenizer.Parse(wrap("dateTime:T"), null, null))    { Value = wrap("DateTime:T")  },
					new BuilderVisual(tokenizer.Parse(wrap("dateTime:R"), null, null))    { Value = wrap("DateTime:R")  }
				}
			));
			// The GUID and user entries are literal strings already in braces rather than built
			// with wrap.
			system.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_GUID,
				new List<BuilderVisual>() {
					new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = "{GUID}"}
				}
			));
			system.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_User, 
				new List<BuilderVisual>() {
					new BuilderVisual(Localization.ExpressionBuilder_System_User_ID) { Value = "{User.ID}" },
					new BuilderVisual(Localization.ExpressionBuilder_System_User_Name) { Value = "{User.Name}" }
				}
				));

			// Operator entries insert raw text without braces. The function entries insert a
			// template whose parameter names the user must overwrite by hand.
			BuilderVisual operators = new BuilderVisual(Localization.ExpressionBuilder_Operators);
			operators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic, new List<BuilderVisual>() {
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Add) { Value = "+" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Sub) { Value = "-" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Mul) { Value = "*" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Div) { Value = "/" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Mod) { Value = "%" },
			}));
			operators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision, new List<BuilderVisual>() {
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_Equals) { Value = "=" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_NotEquals) { Value = "<>" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_Lower) { Value = "<" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_LowerEquals) { Value = "<=" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_Greater) { Value = ">" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_GreaterEquals) { Value = ">=" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_IN) { Value = "IN" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_LIKE) { Value = "LIKE" },
			}));
			operators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical, new List<BuilderVisual>() {
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical_And) { Value = "AND" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical_Or) { Value = "OR" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical_Not) { Value = "NOT" }
			}));
			operators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_String, new List<BuilderVisual>() {
				new BuilderVisual(Localization.ExpressionBuilder_Operators_String_Len) { Value = "LEN(expression)" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_String_IsNull) { Value = "ISNULL(expr, replacement)" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_String_IIF) { Value = "IIF(expr, truepart, falsepart)" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_String_Trim) { Value = "TRIM(expression)" },
				new BuilderVisual(Localization.ExpressionBuilder_Operators_String_Substring) { Value = "SUBSTRING(expression, start, length)" }
			}));

		
			// The array order sets the order of the root groups in the list: folder, document,
			// attributes, system, operators.
			this.lstElements.ItemsSource = new BuilderVisual[] {
				folder,
				document,
				attributesRoot,
				system,
				operators
			};
			
			// The caret is placed at the end, so the first insertion without any clicking appends
			// to the existing text.
			this.txtExpression.CaretIndex = ExpressionText.Length;
			this.txtExpression.Focus();
		}

		/// <summary>
		/// For example, wrap("Doc.Name") returns {Doc.Name}.
		/// </summary>
		private string wrap(string input)
		{
			return "{" + input + "}";
		}

		/// <summary>
		/// Falls back to attr.Name when the display name is null, empty or whitespace only, so no
		/// entry gets a blank caption.
		/// </summary>
		private string attrCaption(ExtraAttributeDefinition attr)
		{
			string attrCaption = attr.GetDisplayName();
			if (string.IsNullOrEmpty(attrCaption?.Trim()))
			{
				attrCaption = attr.Name;
			}
			return attrCaption;
		}

		#endregion
		#region event handler
		/// <summary>
		/// Acts only when the drag source is a TextBlock whose DataContext is a BuilderVisual; any
		/// other drop is ignored.
		/// </summary>
		private void ElementValue_Drop(object sender, DropEventArgs e)
		{
			var text = e.OriginalDragSource as TextBlock;

			if (text?.DataContext is BuilderVisual item)
			{
				addExpressionValue(item);				
			}
		}

		/// <summary>
		/// The caret position is read before any selected text is removed, and that stored position
		/// is reused both to insert and to place the new caret. Group nodes have an empty Value, so
		/// inserting one adds just a space.
		/// </summary>
		private void addExpressionValue(BuilderVisual item)
		{
			var selectionStart = txtExpression.CaretIndex;
			if (txtExpression.SelectionLength > 0)
			{
				this.ExpressionText = ExpressionText.Remove(txtExpression.SelectionStart, txtExpression.SelectionLength);
			}
			// Math.Min keeps the index inside the text, which may have become shorter when a
			// selection was removed. For example, text "A+B" with the caret at 3 and Value {X}
			// becomes "A+B {X}".
			this.ExpressionText = this.ExpressionText.Insert(Math.Min(ExpressionText.Length, selectionStart), " " + item.Value);
			// The +1 covers the leading space. In the example above, the caret moves to 3 + 3 + 1
			// = 7, right after the inserted value.
			this.txtExpression.CaretIndex = selectionStart + item.Value.Length + 1;
			this.txtExpression.Focus();
		}

		private void lstValues_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// The item is taken from the DataContext of the clicked element. A context that is not
			// a BuilderVisual gives null and nothing is inserted.
			var item = (e.OriginalSource as FrameworkElement).DataContext as BuilderVisual;
			if (item != null)
			{
				addExpressionValue(item);
			}
		}

		private void txtExpression_LostFocus(object sender, RoutedEventArgs e)
		{
			// Marking the event handled stops it from routing further up the tree.
			e.Handled = true;
			System.Windows.Data.Binding b = System.Windows.Data.BindingOperations.GetBinding(sender as DependencyObject, TextBox.TextProperty);
			// The binding source is updated here only when the trigger is Default or LostFocus.
			// Bindings with other triggers are left to update on their own schedule.
			if (b.UpdateSourceTrigger == System.Windows.Data.UpdateSourceTrigger.Default || b.UpdateSourceTrigger == System.Windows.Data.UpdateSourceTrigger.LostFocus)
				System.Windows.Data.BindingOperations.GetBindingExpression(sender as DependencyObject, TextBox.TextProperty).UpdateSource();
		}

		#endregion
	}

	/// <summary>
	/// Node of the builder tree. Group nodes carry child Items and an empty Value; leaf nodes carry
	/// the Value to insert. ToString returns Caption.
	/// </summary>
	public class BuilderVisual
	{
		public string Caption { get; set; } = string.Empty;

		public List<BuilderVisual> Items { get; set; } = new List<BuilderVisual>();

		public string Value { get; set; } = string.Empty;

		public BuilderVisual SelectedItem { get; private set; }

		public BuilderVisual(string caption, List<BuilderVisual> items = null)
		{
			this.Caption = caption;
			// A null items argument becomes an empty list, so a newly built node never has null
			// Items.
			Items = items ?? new List<BuilderVisual>();
		}

		public override string ToString()
		{
			return Caption;
		}
	}
}
