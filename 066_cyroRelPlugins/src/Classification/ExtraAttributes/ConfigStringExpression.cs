/*
 * Edits a plain string expression held by a property-grid item. When the DataContext becomes a
 * PropertyGridPropertyItem, its Value is read as a string into Expression. Every later assignment
 * to Expression, from a binding or from the expression builder dialog, writes the string back to
 * that item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using PropertyGridPropertyItem = Infragistics.Controls.Editors.PropertyGridPropertyItem;

namespace cyroRel.Plugins.Classification.ExtraAttributes;

[Obsolete("This class uses ExtraAttributesStatics.Provider")]
public partial class ConfigStringExpression : UserControl, INotifyPropertyChanged
{
    public static readonly DependencyProperty AvailableTokensProperty = DependencyProperty.Register("AvailableTokens", typeof(IList<string>), typeof(ConfigStringExpression),
        new PropertyMetadata(new List<string>()));

    public static readonly DependencyProperty AvailableAttributesProperty = DependencyProperty.Register("AvailableAttributes", typeof(IList<ExtraAttributeDefinition>),
        typeof(ConfigStringExpression),
        new PropertyMetadata(new List<ExtraAttributeDefinition>()));

    /// <summary>
    /// AvailableAttributes and CurrentElementFormat are passed to the builder dialog. Each default
    /// value in the metadata is one instance, shared by all controls of this type.
    /// </summary>
    public static readonly DependencyProperty CurrentElementFormatProperty = DependencyProperty.Register("CurrentElementFormat", typeof(ElementFormat), typeof(ConfigStringExpression),
        new PropertyMetadata(ElementFormat.GetCompleteDefaultElementFormat()));

    /// <summary>
    /// Assigned on a DataContext change. The Expression setter writes to its Value, so it has to be
    /// set before Expression is assigned.
    /// </summary>
    private PropertyGridPropertyItem prop;

    public ConfigStringExpression()
    {
        InitializeComponent();
    }

    [Bindable(true)]
    public IList<string> AvailableTokens
    {
        get => (IList<string>)GetValue(AvailableTokensProperty);
        set => SetValue(AvailableTokensProperty, value);
    }

    [Bindable(true)]
    public IList<ExtraAttributeDefinition> AvailableAttributes
    {
        get => (IList<ExtraAttributeDefinition>)GetValue(AvailableAttributesProperty);
        set => SetValue(AvailableAttributesProperty, value);
    }

    [Bindable(true)]
    public ElementFormat CurrentElementFormat
    {
        get => (ElementFormat)GetValue(CurrentElementFormatProperty);
        set => SetValue(CurrentElementFormatProperty, value);
    }

    public string Expression
    {
        get => _expression;
        set
        {
            // Bindings are notified first, then the value is copied into the item, so the grid and
            // the text stay equal.
            _expression = value;

            OnPropertyChanged("Expression");
            prop.Value = Expression;
        }
    }

    /// <summary>
    /// A new command is made on each read. The trimmed dialog text replaces Expression only when
    /// ShowDialog returns true, so cancelling or closing the dialog leaves it unchanged.
    /// </summary>
    public DelegateCommand ButtonExpressionBuilder => new DelegateCommand(() =>
    {
        ExpressionBuilderDialog window = new ExpressionBuilderDialog(Expression, CurrentElementFormat, AvailableAttributes);
        var result = window.ShowDialog();
        if (result != null && result.Value)
        {
            Expression = window.ExpressionText.Trim();
        }
    });

    /// <summary>
    /// Starts empty, so the getter has a value before any DataContext arrives.
    /// </summary>
    private string _expression = string.Empty;

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property.Name == "DataContext") //DataContextProperty
        {
            PropertyGridPropertyItem propInfo = DataContext as PropertyGridPropertyItem;
            if (propInfo != null)
            {
                prop = propInfo;

                // A Value that is not a string is read as null. Assigning through the setter also
                // writes the value straight back to the same item.
                Expression = prop.Value as string;
            }
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public void OnPropertyChanged(string name)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
