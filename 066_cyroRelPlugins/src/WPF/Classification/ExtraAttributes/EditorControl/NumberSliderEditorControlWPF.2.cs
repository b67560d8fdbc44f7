/*
 * Supplies the WPF editor for numeric extra attributes shown as a slider. GetFactoryControl reads
 * the config once and returns a delegate that builds an igSliderColumnFactory with the config's
 * Min and Max and whole-step movement. The factory constructor loads the Form.Column.IntegerSlider
 * defaults first, and the initializer then overrides them. CreateControl returns a DockPanel
 * holding a Label and a Slider. Both are bound two-way to the same Path, so the label shows the
 * value the slider writes back to the source.
 */
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.NumberSliderEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NumberSliderEditorControlWPF : BaseEditorControlWpf
    {
        private new cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.NumberSliderEditorControl Base
        {
            get { return base.Base as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.NumberSliderEditorControl; }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // A config of another type yields null, and the delegate throws on config.Min when it
            // runs.
            var config = Base.GetConfig(attributeDefinition) as NumberSliderEditorControl.NumberSliderEditorControlConfig;
            return new CreateControl
            (
                (obj, header, propName) =>
                {
                    string heading = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;

                    // Tick frequency, small change and large change are all 1, and CreateControl
                    // snaps to ticks, so the slider stops only on whole numbers; Min 0 and Max 4
                    // give five positions.
                    return new igSliderColumnFactory()
                    {
                        Path = mSupport.GetPath(obj, propName),
                        SuppressHeading = string.IsNullOrEmpty(heading.Trim()),
                        Header = heading,
                        MinValue = config.Min,
                        MaxValue = config.Max,
                        TickPlacement = TickPlacement.BottomRight,
                        TickFrequency = 1,
                        SmallChange = 1,
                        LargeChange = 1,
                        IsRequired = IsRequired(attributeDefinition),
                        IsReadonly = IsReadonly(attributeDefinition)
                    };
                }
            );
        }
    }

    public class igSliderColumnFactory : BaseColumnFactory
    {
        /// <summary>
        /// Минимальное значение
        /// </summary>
        public int MinValue { get; set; }

        /// <summary>
        /// Максимальное значение
        /// </summary>
        public int MaxValue { get; set; }

        /// <summary>
        /// Изменение ползунка через интервал
        /// </summary>
        public int LargeChange { get; set; }

        /// <summary>
        /// Изменение ползунка через интервал
        /// </summary>
        public int SmallChange { get; set; }

        /// <summary>
        /// Частота линии
        /// </summary>
        public int TickFrequency { get; set; }

        /// <summary>
        /// Расположение линий
        /// </summary>
        public TickPlacement TickPlacement { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public igSliderColumnFactory()
        {
            StyleName = mGlobal.Defaults["Form.Column.IntegerSlider.StyleName"] as string;
            Height = (double)mGlobal.Defaults["Form.Column.IntegerSlider.Height"];
            Width = (int)mGlobal.Defaults["Form.Column.IntegerSlider.Width"];
            SuppressHeading = (bool)mGlobal.Defaults["Form.Column.IntegerSlider.SuppressHeading"];
            Stretch = (bool)mGlobal.Defaults["Form.Column.IntegerSlider.Stretch"];
            IsRequired = (bool)mGlobal.Defaults["Form.Column.IntegerSlider.IsRequired"];
            IsReadonly = (bool)mGlobal.Defaults["Form.Column.IntegerSlider.IsReadonly"];

            // MinValue and MaxValue must exist in the defaults. The four keys checked with
            // Contains are optional; when one is absent, its property stays at 0, or at
            // TickPlacement.None for TickPlacement.
            MinValue = (int)mGlobal.Defaults["Form.Column.IntegerSlider.MinValue"];
            MaxValue = (int)mGlobal.Defaults["Form.Column.IntegerSlider.MaxValue"];
            if(mGlobal.Defaults.Contains("Form.Column.IntegerSlider.LargeChange"))
            {
                LargeChange = (int)mGlobal.Defaults["Form.Column.IntegerSlider.LargeChange"];
            }
            if (mGlobal.Defaults.Contains("Form.Column.IntegerSlider.SmallChange"))
            {
                SmallChange = (int)mGlobal.Defaults["Form.Column.IntegerSlider.SmallChange"];
            }
            if (mGlobal.Defaults.Contains("Form.Column.IntegerSlider.TickFrequency"))
            {
                TickFrequency = (int)mGlobal.Defaults["Form.Column.IntegerSlider.TickFrequency"];
            }
            if (mGlobal.Defaults.Contains("Form.Column.IntegerSlider.TickPlacement"))
            {
                TickPlacement = (TickPlacement)mGlobal.Defaults["Form.Column.IntegerSlider.TickPlacement"];
            }
        }

        /// <summary>
        /// Создает элемент управления
        /// </summary>
        /// <returns>Элемент управления</returns>
        public override FrameworkElement CreateControl(ItemForm form)
        {
            // LastChildFill makes the slider, added last, take the width the label leaves; the
            // label docks on the left, which is DockPanel's default.
            DockPanel panel = new()
            {
                LastChildFill = true
            };

            Label labelLeft = new();
            labelLeft.Padding = new Thickness(0, 5, 5, 5);

            // The label's binding carries no validation rules; it only mirrors the bound value
            // into the label's content.
            Binding binding = new();
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.Path = new PropertyPath(Path);
            labelLeft.SetBinding(ContentControl.ContentProperty, binding);
            panel.Children.Add(labelLeft);

            Slider control = new();
            if (form.ShowTooltips)
            {
                control.ToolTip = Header;
            }

            // A read-only column or a read-only form disables the slider; the label is left as is,
            // since it has no editing of its own.
            if (IsReadonly || form.IsReadOnly)
            {
                control.IsHitTestVisible = false;
                control.IsTabStop = false;
                control.IsEnabled = false;
            }

            // A new Binding is needed because the first one was applied to the label with
            // SetBinding, and WPF does not let an applied Binding be changed or given validation
            // rules.
            binding = new Binding();
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            if (!String.IsNullOrEmpty(StyleName))
            {
                // A missing style key gives null and clears Style; a resource of another type
                // makes the dynamic assignment throw.
                dynamic style = form.TryFindResource(StyleName);
                control.Style = style;
            }

            if (!String.IsNullOrEmpty(Path))
            {
                binding.Path = new PropertyPath(Path);
            }

            if (IsRequired)
            {
                // IntegerRequired is the only rule the slider can get, since this factory has no
                // generic validation rule properties.
                binding.ValidationRules.Add(new IntegerRequired(Path));
            }

            if (binding.ValidationRules.Count > 0)
            {
                binding.ValidatesOnDataErrors = true;
                binding.NotifyOnValidationError = true;
            }

            control.SetBinding(RangeBase.ValueProperty, binding);

            control.HorizontalAlignment = HorizontalAlignment.Left;
            control.Margin = new Thickness(0, 4, 0, 0);

            // Range and step values come from the factory, so the defaults apply to any value the
            // initializer left unset.
            control.Minimum = MinValue;
            control.Maximum = MaxValue;
            control.LargeChange = LargeChange;
            control.SmallChange = SmallChange;

            control.TickPlacement = TickPlacement;
            control.TickFrequency = TickFrequency;

            control.AutoToolTipPlacement = AutoToolTipPlacement.None;
            // Snapping moves the value to the nearest tick, so with TickFrequency 1 a drag to 2.6
            // lands on 3. The automatic value tooltip is off, and the label shows the value
            // instead.
            control.IsSnapToTickEnabled = true;

            //Set control's common properties
            control.Width = Width;
            // Size is fixed from Width and Height; unlike the masked number factory, this one does
            // not consult Stretch or MaxWidth.
            control.Height = Height;
            // Tag holds the slider's binding, not the label's.
            control.Tag = binding;

            panel.Children.Add(control);

            // Callers get the panel rather than the Slider, so code that needs the editor itself
            // must look inside the panel's children.
            return panel;
        }
    }
}
