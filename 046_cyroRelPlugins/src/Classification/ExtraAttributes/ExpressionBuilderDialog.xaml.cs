/*
 * Builds a dialog for composing expression text from picked snippets. When the window loads,
 * initBuilder fills lstElements with five categories: element-folder fields, document fields,
 * usable extra attributes, system variables and operators. Each category holds named groups whose
 * leaf BuilderVisual items carry the text to insert. A double-click or a drop of a leaf calls
 * addExpressionValue, which writes into ExpressionText at the caret. ExpressionText is the shared
 * state: the window is its own DataContext, so the textbox binds to it and each change raises
 * PropertyChanged. ButtonOK closes the window with DialogResult true.
 */
using Infragistics.DragDrop;
using Nornenia.Unify.Common;
using cyroRel.Common.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// Tree node shown in the builder lists: Caption is the visible label (and what ToString
    /// returns), Items holds child nodes, and Value is the snippet inserted for a leaf.
    /// </summary>
    public class BuilderVisual
    {
        public string Caption { get; set; } = string.Empty;
        public List<BuilderVisual> Items { get; set; } = new List<BuilderVisual>();
        public string Value { get; set; } = string.Empty;
        public BuilderVisual SelectedItem { get; private set; }

        public BuilderVisual(string caption, List<BuilderVisual> items = null)
        {
            Caption = caption;
            // A null items argument becomes an empty list, so Items is never null after
            // construction.
            Items = items ?? new List<BuilderVisual>();
        }

        public override string ToString() => Caption;
    }

	/// <summary>
	/// Interaction logic for ExpressionBuilderDialog.xaml
	/// </summary>
	public partial class ExpressionBuilderDialog : Window, INotifyPropertyChanged
	{
		private string _expressionText = string.Empty;
		public string ExpressionText
		{
			get { return _expressionText; }
			// Raising PropertyChanged on every set lets the bound textbox refresh when
			// addExpressionValue rewrites the text in code.
			set { _expressionText = value;
				OnPropertyChanged("ExpressionText");
			}
		}

        public DelegateCommand ButtonOK => new DelegateCommand(() => { DialogResult = true; Close(); });

        public ExpressionBuilderDialog(string expressionText, ElementFormat elementFormat, IList<ExtraAttributeDefinition> attributes)
		{
			InitializeComponent();
			DataContext = this;
			ExpressionText = expressionText ?? string.Empty;
			// The lists are built in Loaded, after the controls exist; initBuilder also moves the
			// caret and focus to txtExpression.
			Loaded += (s, e) => { initBuilder(elementFormat, attributes); };
		}

		private void initBuilder(ElementFormat elementFormat, IList<ExtraAttributeDefinition> attributes)
		{
			// This tokenizer only supplies captions for the date and time samples below: each
			// caption is whatever Parse returns for a brace token such as "{date:d}".
			Tokenizer tokenizer = new Tokenizer('{', '}', true);

            BuilderVisual vElementFolder = new BuilderVisual(Localization.ExpressionBuilder_Folder);
			// With no format given, the complete default format supplies the field lists.
			if (elementFormat == null)
				elementFormat = ElementFormat.GetCompleteDefaultElementFormat();
            // Every field entry is a group of leaves. "Folder." refers to the current folder and
            // "Folder-1." to the folder one level up, both wrapped in braces by wrap.
            vElementFolder.Items.Add(new BuilderVisual("ItemUri",
                new List<BuilderVisual>() {
                    new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap("Folder.ItemUri") },
                    new BuilderVisual(Localization.ExpressionBuilder_ValueFolderUp) { Value = wrap("Folder-1.ItemUri") }
                }));

            // iteratuj přes všechny sloupce podle captionu
            foreach (var view in elementFormat.ElementFieldViewSettings.OrderBy(fv => fv.Caption))
            {
                List<BuilderVisual> fieldItems = new List<BuilderVisual>();
                // Fields whose Format name starts with "Number_" get the ".2.++" leaf instead of
                // the ".5" suffix. For example, a text field with CommonName "Code" yields
                // {Folder.Code}, {Folder-1.Code} and {Folder.Code.5}.
                bool allowMaxValue = !view.Format.ToString().StartsWith("Number_");
                fieldItems.Add(new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap("Folder." + view.CommonName) });
                fieldItems.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueFolderUp) { Value = wrap("Folder-1." + view.CommonName) });
                if (allowMaxValue)
                    fieldItems.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueMax5) { Value = wrap("Folder." + view.CommonName + ".5") });
                else
                    fieldItems.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueAutoId) { Value = wrap("Folder." + view.CommonName + ".2.++") });
                vElementFolder.Items.Add(new BuilderVisual(view.Caption, fieldItems));
            }

            BuilderVisual vDocument = new BuilderVisual(Localization.ExpressionBuilder_Document);
            vDocument.Items.Add(new BuilderVisual("ItemUri",
                new List<BuilderVisual>() {
                    new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap("Doc.ItemUri") }
                }));
            // iteratuj přes všechny sloupce podle captionu
            foreach (var view in elementFormat.DocumentFieldViewSettings.OrderBy(fv => fv.Caption))
            {
                // Document fields get no folder-up leaf, and numeric ones get no third leaf at
                // all.
                List<BuilderVisual> fieldItems = new List<BuilderVisual>();
                bool allowMaxValue = !view.Format.ToString().StartsWith("Number_");
                fieldItems.Add(new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap("Doc." + view.CommonName) });
                if (allowMaxValue)
                    fieldItems.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueMax5) { Value = wrap("Doc." + view.CommonName + ".5") });
                vDocument.Items.Add(new BuilderVisual(view.Caption, fieldItems));
            }
			// extra attributes
			BuilderVisual vAttributes = new BuilderVisual(Localization.ExpressionBuilder_Attributes);
            // iteratuj přes všechny použitelné atributy podle captionu
            foreach (var attr in attributes.Where(a => a.CanBeUsedInExpression()).OrderBy(a => attrCaption(a)))
            {
                List<BuilderVisual> fieldItems = new List<BuilderVisual>();
                bool allowMaxValue = attr.IsStringValue();
                fieldItems.Add(new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap(attr.Name) });
                if (allowMaxValue)
                    fieldItems.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueMax5) { Value = wrap(attr.Name + ".5") });
                vAttributes.Items.Add(new BuilderVisual(attrCaption(attr), fieldItems));
            }

			// system variables
			BuilderVisual vSystem = new BuilderVisual(Localization.ExpressionBuilder_System);
            vSystem.Items.Add(new BuilderVisual("ItemUri",
                new List<BuilderVisual>() {
                    new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap("ItemUri") }
                }));

            vSystem.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_Date,
                new List<BuilderVisual>() {
                    new BuilderVisual(tokenizer.Parse("{date:d}", null, null)) { Value = wrap("Date:d") },
                    new BuilderVisual(tokenizer.Parse("{date:G}", null, null)) { Value = wrap("Date:G") },
                    new BuilderVisual(tokenizer.Parse("{date:s}", null, null)) { Value = wrap("Date:s") }
                }));
            vSystem.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_Time,
                new List<BuilderVisual>() {
                    new BuilderVisual(tokenizer.Parse("{time:t}", null, null)) { Value = wrap("Time:t") },
                    new BuilderVisual(tokenizer.Parse("{time:T}", null, null)) { Value = wrap("Time:T") }
                }));
            vSystem.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_DateTime,
                new List<BuilderVisual>() {
                    new BuilderVisual(tokenizer.Parse("{dateTime:d}", null, null)) { Value = wrap("DateTime:d") },
                    new BuilderVisual(tokenizer.Parse("{dateTime:g}", null, null)) { Value = wrap("DateTime:g") },
                    new BuilderVisual(tokenizer.Parse("{dateTime:G}", null, null)) { Value = wrap("DateTime:G") },
                    new BuilderVisual(tokenizer.Parse("{dateTime:t}", null, null)) { Value = wrap("DateTime:t") },
                    new BuilderVisual(tokenizer.Parse("{dateTime:T}", null, null)) { Value = wrap("DateTime:T") },
                    new BuilderVisual(tokenizer.Parse("{dateTime:R}", null, null)) { Value = wrap("DateTime:R") }
                }));
			vSystem.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_GUID,
				new List<BuilderVisual>() {
					new BuilderVisual(Localization.ExpressionBuilder_Value) { Value = wrap("GUID") }
				}));
			vSystem.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_User,
				new List<BuilderVisual>() {
					new BuilderVisual(Localization.ExpressionBuilder_System_User_ID) { Value = wrap("User.ID") },
					new BuilderVisual(Localization.ExpressionBuilder_System_User_Name) { Value = wrap("User.Name") }
				}));

			// operators
			BuilderVisual vOperators = new BuilderVisual(Localization.ExpressionBuilder_Operators);
			// Operator leaves insert bare text without braces. Function entries insert a template
			// with placeholder argument names that the user edits afterwards.
			vOperators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic,
				new List<BuilderVisual>() {
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Add) { Value = "+" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Sub) { Value = "-" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Mul) { Value = "*" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Div) { Value = "/" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Mod) { Value = "%" }
				}));
			vOperators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision,
				new List<BuilderVisual>() {
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_Equals) { Value = "=" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_NotEquals) { Value = "<>" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_Lower) { Value = "<" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_LowerEquals) { Value = "<=" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_Greater) { Value = ">" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_GreaterEquals) { Value = ">=" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_IN) { Value = "IN" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_LIKE) { Value = "LIKE" }
				}));
			vOperators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical,
				new List<BuilderVisual>() {
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical_And) { Value = "AND" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical_Or) { Value = "OR" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical_Not) { Value = "NOT" }
				}));
			vOperators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_String,
				new List<BuilderVisual>() {
					new BuilderVisual(Localization.ExpressionBuilder_Operators_String_Len) { Value = "LEN(expression)" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_String_IsNull) { Value = "ISNULL(expr, replacement)" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_String_IIF) { Value = "IIF(expr, truepart, falsepart)" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_String_Trim) { Value = "TRIM(expression)" },
					new BuilderVisual(Localization.ExpressionBuilder_Operators_String_Substring) { Value = "SUBSTRING(expression, start, length)" }
				}));
			
			// Category order in the list follows this array.
			lstElements.ItemsSource = new[] { vElementFolder, vDocument, vAttributes, vSystem, vOperators };
			// Putting the caret at the end means the first insertion appends to any existing
			// expression.
			txtExpression.CaretIndex = ExpressionText.Length;
			txtExpression.Focus();
		}

		private void ElementValue_Drop(object sender, DropEventArgs e)
		{
			// The dragged item is the TextBlock's DataContext. Drops from anything that is not a
			// TextBlock bound to a BuilderVisual are ignored.
			var item = (e.OriginalDragSource as TextBlock)?.DataContext as BuilderVisual;
			if (item != null)
				addExpressionValue(item);
		}

		private void lstValues_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Group nodes are BuilderVisuals too, so a double-click on one inserts its Value,
			// which is empty unless set.
			var item = (e.OriginalSource as FrameworkElement).DataContext as BuilderVisual;
			if (item != null)
				addExpressionValue(item);
		}

		/// <summary>
		/// Pushes the typed text into ExpressionText when focus leaves, but only if the binding
		/// updates on Default or LostFocus. Triggers that already update on PropertyChanged or only
		/// on Explicit are left alone.
		/// </summary>
		private void txtExpression_LostFocus(object sender, RoutedEventArgs e)
		{
			e.Handled = true;
			Binding bind = BindingOperations.GetBinding(sender as DependencyObject, TextBox.TextProperty);
			if (bind.UpdateSourceTrigger == UpdateSourceTrigger.Default || bind.UpdateSourceTrigger == UpdateSourceTrigger.LostFocus)
			{
				BindingExpression bindingExpr = BindingOperations.GetBindingExpression(sender as DependencyObject, TextBox.TextProperty);
				bindingExpr.UpdateSource();
			}
		}

		private string wrap(string input)
		{
			return "{" + input + "}";
		}

		private string attrCaption(ExtraAttributeDefinition attr)
		{
			string caption = attr.GetDisplayName();
			// A display name that is null, empty or whitespace falls back to the attribute's Name.
			if (string.IsNullOrEmpty(caption?.Trim()))
				caption = attr.Name;
			return caption;
		}

		private void addExpressionValue(BuilderVisual item)
		{
			// The caret is read before any selected text is removed. Math.Min then keeps the
			// insert position within the shortened text.
			int caretIndex = txtExpression.CaretIndex;
			if (txtExpression.SelectionLength > 0)
				ExpressionText = ExpressionText.Remove(txtExpression.SelectionStart, txtExpression.SelectionLength);
			// A leading space separates the snippet from the existing text. For example, with
			// "A+B" and the caret at 3, inserting "{Doc.X}" gives "A+B {Doc.X}", and the caret
			// moves to 3 + 7 + 1 = 11, just after the snippet.
			ExpressionText = ExpressionText.Insert(Math.Min(ExpressionText.Length, caretIndex), " " + item.Value);
			txtExpression.CaretIndex = caretIndex + item.Value.Length + 1;
			// Focus returns to the textbox so the user can keep typing after a click or a drop.
			txtExpression.Focus();
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		public void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		#endregion
	}
}
