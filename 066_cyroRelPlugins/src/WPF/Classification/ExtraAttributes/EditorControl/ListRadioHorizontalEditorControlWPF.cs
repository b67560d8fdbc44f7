/*
 * Supplies the WPF form editor for a list attribute shown as one horizontal row of radio buttons.
 * GetFactoryControl reads the attribute's config once and returns a deferred CreateControl
 * callback. The form later calls that callback with the bound object, a fallback header and the
 * property name, and gets back a ListBoxColumnFactory that stores the chosen key.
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
    /// Pairs this WPF editor with the platform-neutral ListRadioHorizontalEditorControl; NonShared
    /// makes MEF create a fresh instance for each import.
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioHorizontalEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ListRadioHorizontalEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Narrows the inherited Base to its concrete type so GetConfig returns this control's
        /// config class.
        /// </summary>
        private ListRadioHorizontalEditorControl Base => (ListRadioHorizontalEditorControl)base.Base;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            ListRadioHorizontalEditorControl.ListRadioHorizontalEditorControlConfig config = Base.GetConfig(attributeDefinition) as ListRadioHorizontalEditorControl.ListRadioHorizontalEditorControlConfig;
            return new CreateControl((obj, header, propName) =>
            {
                // An empty definition header falls back to the property header converted by
                // CamelToName; a header made only of spaces suppresses the heading.
                var elementHeader = string.IsNullOrEmpty(attributeDefinition.Header)
                                        ? mSupport.CamelToName(header)
                                        : attributeDefinition.Header ?? string.Empty;
                // Each option shows its Value and writes its Key to the bound path; Height and
                // Width are fixed here at 24 and 500.
                return new ListBoxColumnFactory
                           {
                               Path = mSupport.GetPath(obj, propName),
                               SuppressHeading = string.IsNullOrEmpty(elementHeader.Trim()),
                               Header = elementHeader,
                               ItemsSource = config.Values.GetKeyValuePairs(),
                               Orientation = Orientation.Horizontal,
                               Height = 24,
                               Width = 500,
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
