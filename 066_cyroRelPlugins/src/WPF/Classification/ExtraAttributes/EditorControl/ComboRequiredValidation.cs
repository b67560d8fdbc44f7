/*
 * Binding rule that fails only on null, so an empty string passes; the message is the Defaults
 * required-field format filled with Title. ValidatesOnTargetUpdated also runs it when the source
 * updates the target.
 */
using Curion.WPF.Controls;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
  public class ComboRequiredValidation : ValidationRule
  {
    public string Title;

    public ComboRequiredValidation(string title)
    {
      this.Title = title;
      this.ValidatesOnTargetUpdated = true;
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      return value != null ? ValidationResult.ValidResult : new ValidationResult(false, string.Format(mGlobal.Defaults["Form.Validator.Required"] as string, this.Title));
    }
  }
}
