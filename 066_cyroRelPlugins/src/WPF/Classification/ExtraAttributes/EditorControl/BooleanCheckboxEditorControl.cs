/*
 * Renders a BooleanCheckbox extra attribute as a checkbox column. A required field gets a red or
 * transparent frame that tracks whether the value is set. The plugin returns a CreateControl
 * delegate that builds a MyBooleanCheckBoxColumnFactory. When the column is required, that factory
 * wraps the base checkbox in a Border and rebinds IsChecked with a CheckboxValueRequired rule,
 * which recolours the border each time it validates.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl {
  /// <summary>
  /// Plugin which renders the extra attribute with type BooleanCheckbox
  /// Is used, when the type is not specified in the pmd config
  /// </summary>
  [ExportExtraAttributeEditorControlWpf(
        typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.BooleanCheckboxEditorControl))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class BooleanCheckboxEditorControlWPF : BaseEditorControlWpf {
    /// <summary>
    /// Casts the inherited base plugin to the BooleanCheckbox type, so it throws if a different
    /// base type was attached.
    /// </summary>
    private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.BooleanCheckboxEditorControl Base {
      get { return (cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.BooleanCheckboxEditorControl)base.Base; }
    }

    public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition) {
      // create ItemForm CreateControl delegate with captured MyBooleanCheckBoxColumnFactory 
      return new CreateControl((obj, header, propName) => {
        // Unlike the other editors, SuppressHeading below tests localHeader without Trim. A
        // whitespace-only header such as " " still shows a heading.
        var localHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? header.CamelToName() : attributeDefinition.Header;

        // return configured MyBooleanCheckBoxColumnFactory
        return new MyBooleanCheckBoxColumnFactory {
          Path = obj.GetPath(propName),
          SuppressHeading = string.IsNullOrEmpty(localHeader),
          Header = localHeader,
          IsRequired = IsRequired(attributeDefinition),
          IsReadonly = IsReadonly(attributeDefinition)
        };
      });
    }
  }

  /// <summary>
  /// Checkbox column factory. It adds a validation frame around the control only when IsRequired is
  /// set.
  /// </summary>
  public class MyBooleanCheckBoxColumnFactory : BooleanCheckBoxColumnFactory {
    public MyBooleanCheckBoxColumnFactory()
        : base() {

    }

    /// <summary>
    /// Returns the bare checkbox when the field is optional, and the wrapping Border when it is
    /// required. Callers must not assume the result is a CheckBox.
    /// </summary>
    public override FrameworkElement CreateControl(ItemForm form) {
      // The base factory must produce a CheckBox, otherwise this cast throws InvalidCastException.
      CheckBox ctl = (CheckBox)base.CreateControl(form);

      if (this.IsRequired) {
        // The border starts with no brush. Its colour is set only by
        // CheckboxValueRequired.Validate. The negative left and bottom margins offset the 1-pixel
        // border on those sides.
        var border = new Border {
          BorderThickness = new Thickness(1),
          Margin = new Thickness(-1, 0, 0, -1),
          Padding = new Thickness(0),
          CornerRadius = new CornerRadius(0),
          Child = ctl,
          SnapsToDevicePixels = true
        };
        // TwoWay with PropertyChanged pushes each click to the source at once, so the rule re-runs
        // and recolours the border immediately.
        Binding binding = new Binding {
          Mode = BindingMode.TwoWay,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        };

        // set optional style for control
        if (!string.IsNullOrEmpty(this.StyleName)) {
          // If the style resource is not found, TryFindResource returns null and the checkbox
          // falls back to its default style.
          ctl.Style = (System.Windows.Style)form.TryFindResource(StyleName);
        }

        // path provided, create binding        
        if (!string.IsNullOrEmpty(this.Path)) {
          // Without a Path the binding has no path and targets the DataContext itself instead of a
          // property.
          binding.Path = new PropertyPath(this.Path);
        }

        if (this.IsRequired) {
          // The rule gets the path as its title, plus the checkbox and the border it recolours.
          binding.ValidationRules.Add(new CheckboxValueRequired(this.Path, ctl, border));
        }

        if (binding.ValidationRules.Count > 0) {
          binding.NotifyOnSourceUpdated = true;
          binding.NotifyOnTargetUpdated = true;
          binding.ValidatesOnDataErrors = true;
          binding.NotifyOnValidationError = true;
        }

        // SetBinding replaces any binding the base factory may already have put on IsChecked, so
        // this binding with the rule is the one in effect.
        ctl.SetBinding(ToggleButton.IsCheckedProperty, binding);
        return border;
      }
      else return ctl;
    }
  }

  /// <summary>
  /// Validation rule used for its side effect: it colours the wrapping border rather than reporting
  /// errors.
  /// </summary>
  public class CheckboxValueRequired : ValidationRule {

    public readonly string Title;
    public readonly CheckBox Ctl;
    public readonly Border Border;

    /// <summary>
    /// Parameterless form with no border, so Validate only returns a result and recolours nothing.
    /// </summary>
    public CheckboxValueRequired()
        : this(string.Empty, null, null) {
    }

    public CheckboxValueRequired(string title, CheckBox ctl, Border border)
        : base() {
      // this property enables/disables the Validate method
      ValidatesOnTargetUpdated = true;

      this.Title = title;
      this.Ctl = ctl;
      this.Border = border;
    }

    /// <summary>
    /// Validate always returns a valid result. The required message is built from the
    /// Form.Validator.Required format with Title, but the red border is what the user sees.
    /// </summary>
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo) {
      // Only null counts as missing. For IsChecked, false (unchecked) is a value and leaves the
      // border transparent, while null (indeterminate) turns it red.
      bool hasValue = (value != null);
      // SUPPLEMENT TO Validate METHOD
      if (Border != null) {
        if (hasValue) {
          Border.BorderBrush = new SolidColorBrush(Colors.Transparent);
        }
        else {
          Border.BorderBrush = new SolidColorBrush(Colors.Red);
        }
      }
      // EXISTING Validate METHOD
      return new ValidationResult(true, string.Format(mGlobal.Defaults["Form.Validator.Required"] as string ?? string.Empty, this.Title));
    }
  }
}
