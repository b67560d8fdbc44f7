/*
 * A WPF user control that edits a plain string expression stored in a property grid item. When the
 * DataContext becomes a PropertyGridPropertyItem, the item's Value is read as a string into
 * Expression. After that, every assignment to Expression, whether it comes from a binding or from
 * the expression builder dialog, raises a change notification and writes the string back to the
 * item. The dependency properties supply the attributes and element format handed to that dialog.
 */
#region Using Directives

using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// Interaction logic for ConfigStringExpression.xaml
    /// </summary>
    public partial class ConfigStringExpression : UserControl, INotifyPropertyChanged
    {
        string _expression = string.Empty;
        /// <summary>
        /// Stays null until the DataContext is a property item; the Expression setter dereferences
        /// it.
        /// </summary>
        Infragistics.Controls.Editors.PropertyGridPropertyItem prop = null;

        #region Dependency properties

        public static readonly DependencyProperty AvailableTokensProperty =
                DependencyProperty.Register(nameof(AvailableTokens), typeof(IList<string>), typeof(ConfigStringExpression), new PropertyMetadata(new List<string>(), null));

        [Bindable(true)]
        public IList<string> AvailableTokens
        {
            get => (IList<string>)GetValue(AvailableTokensProperty);
            set => SetValue(AvailableTokensProperty, value);
        }

        public static readonly DependencyProperty AvailableAttributesProperty =
                DependencyProperty.Register(nameof(AvailableAttributes), typeof(IList<ExtraAttributeDefinition>), typeof(ConfigStringExpression), new PropertyMetadata(new List<ExtraAttributeDefinition>(), null));

        [Bindable(true)]
        public IList<ExtraAttributeDefinition> AvailableAttributes
        {
            get => (IList<ExtraAttributeDefinition>)GetValue(AvailableAttributesProperty);
            set => SetValue(AvailableAttributesProperty, value);
        }

        public static readonly DependencyProperty CurrentElementFormatProperty =
                DependencyProperty.Register(nameof(CurrentElementFormat), typeof(ElementFormat), typeof(ConfigStringExpression), new PropertyMetadata(ElementFormat.GetCompleteDefaultElementFormat(), null));

        [Bindable(true)]
        public ElementFormat CurrentElementFormat
        {
            get => (ElementFormat)GetValue(CurrentElementFormatProperty);
            set => SetValue(CurrentElementFormatProperty, value);
        }

        #endregion

        public string Expression
        {
            get => _expression;
            set
            {
                _expression = value;
                OnPropertyChanged("Expression");
                // Writing back keeps the property grid item's Value equal to the edited text.
                prop.Value = this.Expression;
            }
        }

        /// <summary>
        /// Each read creates a new command. Only an OK result stores the trimmed dialog text,
        /// through Expression, so it is written back.
        /// </summary>
        public DelegateCommand ButtonExpressionBuilder => new DelegateCommand(() =>
        {
            ExpressionBuilderDialog ExpressionBuilder = new ExpressionBuilderDialog(this.Expression, this.CurrentElementFormat, this.AvailableAttributes);
            if (ExpressionBuilder.ShowDialog() == true)
            {
                Expression = ExpressionBuilder.ExpressionText.Trim();
            }
        });

        public ConfigStringExpression()
        {
            this.InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Only DataContext changes are handled. A DataContext that is not a property item leaves
        /// prop and Expression as they were.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name == "DataContext")
            {
                if (this.DataContext is Infragistics.Controls.Editors.PropertyGridPropertyItem)
                {
                    prop = (Infragistics.Controls.Editors.PropertyGridPropertyItem)this.DataContext;
                    // A Value that is not a string reads as null. Going through the setter
                    // notifies bindings and assigns the result back to prop.Value.
                    Expression = prop.Value as string;
                }

            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // instance.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
