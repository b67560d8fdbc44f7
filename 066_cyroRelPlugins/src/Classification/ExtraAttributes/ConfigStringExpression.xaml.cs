/*
 * Edits a string expression held in a property-grid item. When the DataContext becomes a
 * PropertyGridPropertyItem, its value is read as text into Expression. Each later write to
 * Expression, typed or returned by the expression builder dialog, is stored straight back into
 * that item's Value. Tokens, attributes and element format are dependency properties set by the
 * host; the builder dialog receives the attributes and the format.
 */
namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using Nornenia.Unify.Common;
    using cyroRel.Common.WPF;

    using Infragistics.Controls.Editors;

    /// <summary>
    /// Interaction logic for ConfigStringExpression.xaml
    /// </summary>
    public partial class ConfigStringExpression : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Set from the DataContext; the Expression setter writes through it, so it must be set
        /// before Expression is assigned.
        /// </summary>
        private PropertyGridPropertyItem prop;

        public static readonly DependencyProperty AvailableTokensProperty = DependencyProperty.Register("AvailableTokens", typeof(IList<string>), typeof(ConfigStringExpression), new PropertyMetadata(new List<string>(), null));

        public static readonly DependencyProperty AvailableAttributesProperty = DependencyProperty.Register("AvailableAttributes", typeof(IList<ExtraAttributeDefinition>), typeof(ConfigStringExpression), new PropertyMetadata(new List<ExtraAttributeDefinition>(), null));

        public static readonly DependencyProperty CurrentElementFormatProperty = DependencyProperty.Register("CurrentElementFormat", typeof(ElementFormat), typeof(ConfigStringExpression), new PropertyMetadata(ElementFormat.GetCompleteDefaultElementFormat(), null));


        [System.ComponentModel.Bindable(true)]
        public IList<string> AvailableTokens
        {
            get { return (IList<string>)GetValue(AvailableTokensProperty); }
            set { SetValue(AvailableTokensProperty, value); }
        }


        [System.ComponentModel.Bindable(true)]
        public IList<ExtraAttributeDefinition> AvailableAttributes
        {
            get { return (IList<ExtraAttributeDefinition>)GetValue(AvailableAttributesProperty); }
            set { SetValue(AvailableAttributesProperty, value); }
        }

        [System.ComponentModel.Bindable(true)]
        public ElementFormat CurrentElementFormat
        {
            get { return (ElementFormat)GetValue(CurrentElementFormatProperty); }
            set { SetValue(CurrentElementFormatProperty, value); }
        }

        /// <summary>
        /// Empty until a grid item is bound.
        /// </summary>
        private string _expression = String.Empty;
        public string Expression
        {
            get { return _expression; }
            set
            {
                _expression = value;
                
                OnPropertyChanged("Expression");
                // Every write is stored back into the grid item, including the first one made
                // while loading from the DataContext.
                prop.Value = Expression;
                
            }
        }

        public DelegateCommand ButtonExpressionBuilder
        {
            get
            {
                // A new command is built on every read; the dialog opens on the current text, and
                // its trimmed result replaces Expression only when ShowDialog returns true.
                return new DelegateCommand(() =>
                {
                    ExpressionBuilderDialog dialog = new ExpressionBuilderDialog(Expression, CurrentElementFormat, AvailableAttributes);
                    bool? result = dialog.ShowDialog();

                    if (result == true)
                    {
                        Expression = dialog.ExpressionText.Trim();
                    }
                });
            }
        } 

        public ConfigStringExpression()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();


        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name == "DataContext")
            {
                // Other DataContext values are ignored and leave prop and Expression as they were.
                if (DataContext is PropertyGridPropertyItem)
                {
                    prop = (PropertyGridPropertyItem)DataContext;
                    // A value that is not a string yields null here.
                    Expression = prop.Value as string;
                }
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for bindings to Expression; this differs from the override above,
        /// which handles dependency property changes.
        /// </summary>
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
