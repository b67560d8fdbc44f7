/*
 * Implements a WPF dialog for composing expression text. initBuilder builds a tree of
 * BuilderVisual nodes in five categories (folder fields, document fields, extra attributes, system
 * values and operators) and binds it to lstElements. Double-clicking or dropping a node calls
 * addExpressionValue, which splices the node's Value into ExpressionText at the caret. Each change
 * raises PropertyChanged so the bound text box refreshes. The LostFocus handler pushes typed edits
 * back into ExpressionText, and ButtonOK closes the window with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.DragDrop;
using cyroRel.Common.WPF;
using cyroRel.Plugins.WPF;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    #region BuilderVisual

    /// <summary>
    /// A tree node in the builder list: Caption is the label, Items the children, and Value the
    /// text inserted into the expression. Value stays empty for category and field nodes that only
    /// group their children.
    /// </summary>
    public class BuilderVisual
    {
        private string _Caption = string.Empty;

        public string Caption
        {
            get => _Caption;
            set => _Caption = value;
        }

        private List<BuilderVisual> _Items = new List<BuilderVisual>();

        public List<BuilderVisual> Items
        {
            get => _Items;
            set => _Items = value;
        }

        private string _Value = string.Empty;

        public string Value
        {
            get => _Value;
            set => _Value = value;
        }

        public BuilderVisual SelectedItem { get; private set; }    

        public BuilderVisual(string caption, List<BuilderVisual> items = null)
        {
            Caption = caption;
            // A null items argument becomes an empty list, so callers can always Add to Items
            // without a null check.
            Items = items ?? new List<BuilderVisual>();
        }

        /// <summary>
        /// Returning Caption lets a list without an item template still show the label.
        /// </summary>
        public override string ToString()
        {
            return Caption;
        }
    }

    #endregion

    public partial class ExpressionBuilderDialog : Window, INotifyPropertyChanged
    {
        private string _expressionText;
        public string ExpressionText
        {
            get => _expressionText;
            // The setter raises PropertyChanged on every assignment, even when the value is
            // unchanged.
            set
            {
                _expressionText = value;
                OnPropertyChanged("ExpressionText");
            }
        }

        /// <summary>
        /// Each read of this property builds a new command. Setting DialogResult to true records a
        /// positive result for the caller before Close runs.
        /// </summary>
        public DelegateCommand ButtonOK
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DialogResult = true;
                    Close();
                });
            }
        }

        /// <summary>
        /// Builds the whole picker tree and then moves the caret to the end of the text, so
        /// ExpressionText must be non-null. attributes must also be non-null because it is
        /// enumerated directly.
        /// </summary>
        private void initBuilder(ElementFormat elementFormat, IList<ExtraAttributeDefinition> attributes)
        {
            // The parser's Parse result for each date and time placeholder below becomes the
            // caption of that entry, while the inserted Value is a separate literal.
            var parser = new Tokenizer('{', '}', true, false);

            #region Faktorblad

            var folder = new BuilderVisual(Localization.ExpressionBuilder_Folder);

            // A null format falls back to the complete default format, so the two field loops
            // always have settings to enumerate.
            if (elementFormat == null)
                elementFormat = ElementFormat.GetCompleteDefaultElementFormat();

            // The "Folder-1" prefix is offered under the ValueFolderUp caption, next to the plain
            // "Folder" value.
            folder.Items.Add(new BuilderVisual("ItemUri", new List<BuilderVisual>
            {
                new BuilderVisual(Localization.ExpressionBuilder_Value)
                {
                    Value = wrap("Folder.ItemUri")
                },
                new BuilderVisual(Localization.ExpressionBuilder_ValueFolderUp)
                {
                    Value = wrap("Folder-1.ItemUri")
                }
            }));


            // Folder fields are sorted by caption. Each field gets a plain value, a folder-up
            // value and one format-dependent extra entry.
            foreach (var fv in elementFormat.ElementFieldViewSettings.OrderBy(fv => fv.Caption))
            {
                var children = new List<BuilderVisual>();

                // isNumericalField is true when the format name does NOT start with "Number_".
                // Those fields get the ".5" entry and the rest get ".2.++". For example, a
                // non-Number_ field "Title" yields {Folder.Title}, {Folder-1.Title} and
                // {Folder.Title.5}, while a Number_ field "Count" yields {Folder.Count.2.++} as
                // its third entry.
                var isNumericalField = !fv.Format.ToString().StartsWith("Number_");

                children.Add(new BuilderVisual(Localization.ExpressionBuilder_Value)
                {
                    Value = wrap("Folder." + fv.CommonName)
                });

                children.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueFolderUp)
                {
                    Value = wrap("Folder-1." + fv.CommonName)
                });

                if (isNumericalField)
                {
                    //Lets user export a max length of 5 per default
                    children.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueMax5)
                    {
                        Value = wrap("Folder." + fv.CommonName + ".5")
                    });
                }
                else
                {                    
                    // The ".2.++" suffix is offered under the AutoId caption, only for fields
                    // whose format starts with "Number_".
                    children.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueAutoId)
                    {
                        Value = wrap("Folder." + fv.CommonName + ".2.++")
                    });
                }

                folder.Items.Add(new BuilderVisual(fv.Caption, children));
            }
            #endregion

            #region Dokument

            // Document entries mirror the folder ones with a "Doc." prefix. There are no folder-up
            // variants, and fields whose format starts with "Number_" get only the plain value.
            var document = new BuilderVisual(Localization.ExpressionBuilder_Document);

            document.Items.Add(new BuilderVisual("ItemUri", new List<BuilderVisual>
            {
                new BuilderVisual(Localization.ExpressionBuilder_Value)
                    {
                        Value = wrap("Doc.ItemUri")
                    }
            }));

            foreach (var fv in elementFormat.DocumentFieldViewSettings.OrderBy(fv => fv.Caption))
            {
                var children = new List<BuilderVisual>();

                var isNumericalField = !fv.Format.ToString().StartsWith("Number_");

                children.Add(new BuilderVisual(Localization.ExpressionBuilder_Value)
                {
                    Value = wrap("Doc." + fv.CommonName)
                });

                if (isNumericalField)
                {
                    //Lets user export a max length of 5 per default
                    children.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueMax5)
                    {
                        Value = wrap("Doc." + fv.CommonName + ".5")
                    });
                }

                document.Items.Add(new BuilderVisual(fv.Caption, children));
            }
            #endregion

            #region Extra Attributes

            var attrs = new BuilderVisual(Localization.ExpressionBuilder_Attributes);

            // Only attributes passing CanBeUsedInExpression are listed. They are sorted by the
            // same caption that is displayed, so the order matches the labels.
            foreach (var attr in attributes
                .Where(a => a.CanBeUsedInExpression())
                .OrderBy(a => attrCaption(a)))
            {                
                var children = new List<BuilderVisual>();

                // Attribute values use the bare attribute name without a prefix. A string
                // attribute "Color" yields {Color} and {Color.5}, while other types get only
                // {Color}.
                var isText = attr.IsStringValue();

                children.Add(new BuilderVisual(Localization.ExpressionBuilder_Value)
                {
                    Value = wrap(attr.Name)
                });

                if (isText)
                {
                    //Lets user export a max length of 5 per default
                    children.Add(new BuilderVisual(Localization.ExpressionBuilder_ValueMax5)
                    {
                        Value = wrap(attr.Name + ".5")
                    });
                }

                attrs.Items.Add(new BuilderVisual(attrCaption(attr), children));
            }

            #endregion

            #region System

            // System entries insert fixed placeholders such as {Date:d}, {Time:T}, {GUID} and
            // {User.Name}. Their captions come from the localization or from parser output.
            var system = new BuilderVisual(Localization.ExpressionBuilder_System);
            system.Items.Add(new BuilderVisual("ItemUri", new List<BuilderVisual>
            {
                new BuilderVisual(Localization.ExpressionBuilder_Value)
                {
                    Value = wrap("ItemUri")
                }
            }));
            system.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_Date, new List<BuilderVisual>
            {
                new BuilderVisual(parser.Parse("{date:d}"))
                {
                    Value = wrap("Date:d")
                },
                new BuilderVisual(parser.Parse("{date:G}"))
                {
                    Value = wrap("Date:G")
                },
                new BuilderVisual(parser.Parse("{date:s}"))
                {
                    Value = wrap("Date:s")
                }
            }));
            system.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_Time, new List<BuilderVisual>
            {
                new BuilderVisual(parser.Parse("{time:t}"))
                {
                    Value = wrap("Time:t")
                },
                new BuilderVisual(parser.Parse("{time:T}"))
                {
                    Value = wrap("Time:T")
                }
            }));
            system.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_DateTime, new List<BuilderVisual>
            {
                new BuilderVisual(parser.Parse("{dateTime:d}"))
                {
                    Value = wrap("DateTime:d")
                },
                new BuilderVisual(parser.Parse("{dateTime:g}"))
                {
                    Value = wrap("DateTime:g")
                },
                new BuilderVisual(parser.Parse("{dateTime:G}"))
                {
                    Value = wrap("DateTime:G")
                },
                new BuilderVisual(parser.Parse("{dateTime:t}"))
                {
                    Value = wrap("DateTime:t")
                },
                new BuilderVisual(parser.Parse("{dateTime:T}"))
                {
                    Value = wrap("DateTime:T")
                },
                new BuilderVisual(parser.Parse("{dateTime:R}"))
                {
                    Value = wrap("DateTime:R")
                }
            }));
            system.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_GUID, new List<BuilderVisual>
            {
                new BuilderVisual(Localization.ExpressionBuilder_Value)
                {
                    Value = wrap("GUID")                
                }
            }));
            system.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_System_User, new List<BuilderVisual>
            {
                new BuilderVisual(Localization.ExpressionBuilder_System_User_ID)
                {
                    Value = wrap("User.ID")
                },
                new BuilderVisual(Localization.ExpressionBuilder_System_User_Name)
                {
                    Value = wrap("User.Name")
                }
            }));
            #endregion

            #region Operatoren

            // Operator values are inserted verbatim without braces. Function entries insert a
            // template whose argument names the user must overwrite, e.g. "SUBSTRING(expression,
            // start, length)".
            var operators = new BuilderVisual(Localization.ExpressionBuilder_Operators);

            operators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic, new List<BuilderVisual>
            {
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Add)
                {
                    Value = "+"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Sub)
                {
                    Value = "-"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Mul)
                {
                    Value = "*"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Div)
                {
                    Value = "/"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Arithmetic_Mod)
                {
                    Value = "%"
                }
            }));
            operators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision, new List<BuilderVisual>
            {
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_Equals)
                {
                    Value = "="
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_NotEquals)
                {
                    Value = "<>"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_Lower)
                {
                    Value = "<"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_LowerEquals)
                {
                    Value = "<="
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_Greater)
                {
                    Value = ">"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_GreaterEquals)
                {
                    Value = ">="
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_IN)
                {
                    Value = "IN"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Comparision_LIKE)
                {
                    Value = "LIKE"
                }
            }));
            operators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical, new List<BuilderVisual>
            {
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical_And)
                {
                    Value = "AND"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical_Or)
                {
                    Value = "OR"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_Logical_Not)
                {
                    Value = "NOT"
                }
            }));
            operators.Items.Add(new BuilderVisual(Localization.ExpressionBuilder_Operators_String, new List<BuilderVisual>
            {
                new BuilderVisual(Localization.ExpressionBuilder_Operators_String_Len)
                {
                    Value = "LEN(expression)"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_String_IsNull)
                {
                    Value = "ISNULL(expr, replacement)"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_String_IIF)
                {
                    Value = "IIF(expr, truepart, falsepart)"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_String_Trim)
                {
                    Value = "TRIM(expression)"
                },
                new BuilderVisual(Localization.ExpressionBuilder_Operators_String_Substring)
                {
                    Value = "SUBSTRING(expression, start, length)"
                }
            }));

            #endregion

            // The five root categories appear in this fixed order, regardless of sorting within
            // each category.
            lstElements.ItemsSource = new BuilderVisual[]
            {
                folder, document, attrs, system, operators
            };

            txtExpression.CaretIndex = ExpressionText.Length;
            txtExpression.Focus();
        }

        #region Event-Handler

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name. Nothing is raised when no handler is
        /// attached.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Only drags whose original source is a TextBlock with a BuilderVisual as its DataContext
        /// insert anything. Any other drag source is ignored.
        /// </summary>
        private void ElementValue_Drop(object sender, DropEventArgs e)
        {
            var item = (e.OriginalDragSource as System.Windows.Controls.TextBlock)?.DataContext as BuilderVisual;
            if (item != null)
                addExpressionValue(item);
        }

        /// <summary>
        /// Uses the DataContext of the clicked element, so clicks on areas not bound to a
        /// BuilderVisual are ignored.
        /// </summary>
        private void lstValues_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var item = (e.OriginalSource as FrameworkElement)?.DataContext as BuilderVisual;
            if (item != null)
                addExpressionValue(item);
        }

        /// <summary>
        /// Only the Default and LostFocus triggers are pushed here, since other triggers update the
        /// source on their own schedule. The sender must carry a binding on Text, because b is
        /// dereferenced without a null check.
        /// </summary>
        private void txtExpression_LostFocus(object sender, RoutedEventArgs e)
        {
            //the edited value will not be set without the next 4 lines. There is no nicer way found so far!
            //something may overwrite the edited value from outside
            e.Handled = true;
            var b = BindingOperations.GetBinding(sender as DependencyObject, TextBox.TextProperty);
            if (b.UpdateSourceTrigger == UpdateSourceTrigger.Default ||
                b.UpdateSourceTrigger == UpdateSourceTrigger.LostFocus)
                BindingOperations.GetBindingExpression(sender as DependencyObject, TextBox.TextProperty)
                    .UpdateSource();
        }        
        #endregion

        #region Create Text

        /// <summary>
        /// Surrounds a token with braces, e.g. "Doc.Title" becomes "{Doc.Title}".
        /// </summary>
        private string wrap(string input)
        {
            return "{" + input + "}";
        }

        /// <summary>
        /// Falls back to Name when the display name is null, empty or whitespace. A non-blank
        /// display name is returned untrimmed.
        /// </summary>
        private string attrCaption(ExtraAttributeDefinition attr)
        {
            var displayName = attr.GetDisplayName();
            if (String.IsNullOrEmpty(displayName?.Trim()))
                displayName = attr.Name;

            return displayName;
        }

        /// <summary>
        /// Removes any selected text, then inserts a space plus the Value at the caret index
        /// captured before the removal. Math.Min clamps that index to the new length so Insert
        /// cannot go out of range. Example: with text "A+B", caret 2, no selection and Value "{X}",
        /// the result is "A+ {X}B" and the caret moves to 2+3+1=6, just after "}". A node with an
        /// empty Value inserts only the space.
        /// </summary>
        private void addExpressionValue(BuilderVisual item)
        {
            int oldIndex = txtExpression.CaretIndex;
            if (txtExpression.SelectionLength > 0)
                ExpressionText = ExpressionText.Remove(txtExpression.SelectionStart, txtExpression.SelectionLength);

            ExpressionText = ExpressionText.Insert(Math.Min(ExpressionText.Length, oldIndex), " " + item.Value);
            // The +1 accounts for the leading space that is inserted before the value.
            txtExpression.CaretIndex = oldIndex + item.Value.Length + 1;
            txtExpression.Focus();
        }
        #endregion
    }
}
