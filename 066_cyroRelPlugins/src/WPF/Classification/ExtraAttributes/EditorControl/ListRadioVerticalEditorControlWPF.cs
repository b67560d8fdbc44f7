/*
 * Supplies the WPF form editor for a list attribute shown as a vertical column of radio buttons.
 * GetFactoryControl reads the config once and returns a CreateControl callback. The form calls
 * that callback later with the bound object, a fallback header and the property name, and the
 * callback yields a ListBoxColumnFactory.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using Nornenia.Unify.Common;
using ColumnFactory = Curion.WPF.Controls.Form.CStringColumnFactory;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Pairs this editor with ListRadioVerticalEditorControl; NonShared gives each MEF import its
    /// own instance.
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioVerticalEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ListRadioVerticalEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Casts the inherited Base so that GetConfig yields the vertical list config.
        /// </summary>
        private ListRadioVerticalEditorControl Base => (ListRadioVerticalEditorControl)base.Base;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Read once per call and captured by the callback, so every control built from this
            // callback shares the same option list.
            ListRadioVerticalEditorControl.ListRadioVerticalEditorControlConfig config = Base.GetConfig(attributeDefinition) as ListRadioVerticalEditorControl.ListRadioVerticalEditorControlConfig;
            return new CreateControl((obj, header, propName) =>
            {
                var elementHeader = string.IsNullOrEmpty(attributeDefinition.Header)
                                        ? mSupport.CamelToName(header)
                                        : attributeDefinition.Header ?? string.Empty;
                // Unlike the horizontal variant, no Height or Width is set here, so the factory's
                // own sizing applies; the Key of the picked pair is stored and its Value is shown.
                return new ListBoxColumnFactory
                           {
                               Path = mSupport.GetPath(obj, propName),
                               SuppressHeading = string.IsNullOrEmpty(elementHeader.Trim()),
                               Header = elementHeader,
                               ItemsSource = config.Values.GetKeyValuePairs(),
                               Orientation = Orientation.Vertical,
                               StyleName = "RadioButtonList",
                               DisplayPath = "Value",
                               ValuePath = "Key",
                               IsRequired = IsRequired(attributeDefinition),
                               IsReadonly = IsReadonly(attributeDefinition)
                           };
            });
        }
    }
}
