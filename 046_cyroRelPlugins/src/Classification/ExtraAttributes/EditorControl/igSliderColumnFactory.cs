/*
 * Builds a form column whose editor is a WPF Slider for an integer property, with a Label beside
 * it showing the same bound value. The constructor loads sizing, flags and range from the shared
 * Defaults table, and reads the four step and tick settings only when their keys exist, so those
 * otherwise stay zero or TickPlacement.None. CreateControl reads these properties each time a form
 * asks for a control, so values changed after construction still take effect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Curion.WPF.Controls.Form;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public class igSliderColumnFactory : BaseColumnFactory
    {
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public int LargeChange { get; set; }
        public int SmallChange { get; set; }
        public int TickFrequency { get; set; }
        public System.Windows.Controls.Primitives.TickPlacement TickPlacement { get; set; }

        public igSliderColumnFactory()
        {
            // These seven keys and the two range keys below are read without a Contains check,
            // unlike the four optional step and tick settings.
            StyleName = Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.StyleName"] as string;
            Height = (double)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.Height"];
            Width = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.Width"];
            SuppressHeading = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.SuppressHeading"];
            Stretch = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.Stretch"];
            IsRequired = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.IsRequired"];
            IsReadonly = (bool)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.IsReadonly"];

            MinValue = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.MinValue"];
            MaxValue = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.MaxValue"];

            if (Curion.WPF.Controls.mGlobal.Defaults.Contains("Form.Column.IntegerSlider.LargeChange"))
                LargeChange = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.LargeChange"];

            if (Curion.WPF.Controls.mGlobal.Defaults.Contains("Form.Column.IntegerSlider.SmallChange"))
                SmallChange = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.SmallChange"];

            if (Curion.WPF.Controls.mGlobal.Defaults.Contains("Form.Column.IntegerSlider.TickFrequency"))
                TickFrequency = (int)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.TickFrequency"];

            if (Curion.WPF.Controls.mGlobal.Defaults.Contains("Form.Column.IntegerSlider.TickPlacement"))
                TickPlacement = (System.Windows.Controls.Primitives.TickPlacement)Curion.WPF.Controls.mGlobal.Defaults["Form.Column.IntegerSlider.TickPlacement"];
        }

        public override FrameworkElement CreateControl(ItemForm form)
        {
            var dock = new DockPanel() { LastChildFill = true };

            // The label binds to the same Path as the slider, so it shows the current number and
            // follows the slider as it moves, since the slider's binding writes back on
            // PropertyChanged.
            var lb = new Label();
            lb.Padding = new Thickness(0, 5, 5, 5);
            var zBinding = new Binding();
            zBinding.Mode = BindingMode.TwoWay;
            zBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            zBinding.Path = new PropertyPath(Path);
            lb.SetBinding(Label.ContentProperty, zBinding);

            dock.Children.Add(lb);

            var ctl = new Slider();
            if (form.ShowTooltips)
                ctl.ToolTip = Header;

            // Either the column's own flag or a read-only form disables the slider, and hit
            // testing and tab stop are also switched off.
            if (IsReadonly || form.IsReadOnly)
            {
                ctl.IsHitTestVisible = false;
                ctl.IsTabStop = false;
                ctl.IsEnabled = false;
            }

            var binding = new Binding();
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            if (!string.IsNullOrEmpty(StyleName))
                ctl.Style = form.TryFindResource(StyleName) as Style;

            // With an empty Path the binding keeps no path and so targets the DataContext itself.
            if (!string.IsNullOrEmpty(Path))
                binding.Path = new PropertyPath(Path);
            if (IsRequired)
                binding.ValidationRules.Add(new IntegerRequired(Path));
            // Only IsRequired adds a rule here, so the error flags are set only for required
            // columns.
            if (binding.ValidationRules.Count > 0)
            {
                binding.ValidatesOnDataErrors = true;
                binding.NotifyOnValidationError = true;
            }
            ctl.SetBinding(Slider.ValueProperty, binding);

            ctl.HorizontalAlignment = HorizontalAlignment.Left;
            ctl.Margin = new Thickness(0, 4, 0, 0);
            ctl.Minimum = MinValue;
            ctl.Maximum = MaxValue;
            ctl.LargeChange = LargeChange;
            ctl.SmallChange = SmallChange;
            ctl.TickPlacement = TickPlacement;
            ctl.TickFrequency = TickFrequency;
            ctl.AutoToolTipPlacement = System.Windows.Controls.Primitives.AutoToolTipPlacement.None;
            // Snapping is on only for a positive TickFrequency: with 5 over 0..100 the thumb lands
            // on 0, 5, 10 and so on, while 0 leaves it free.
            ctl.IsSnapToTickEnabled = TickFrequency > 0;

            ctl.Width = Width;
            ctl.Height = Height;

            // Tag keeps the slider's value binding, not the label's, so whatever reads Tag gets
            // the one carrying the validation rules.
            ctl.Tag = binding;

            // The slider is added last, so LastChildFill gives it the remaining space, though its
            // set Width and left alignment keep it at its fixed size.
            dock.Children.Add(ctl);

            return dock;
        }
    }
}
