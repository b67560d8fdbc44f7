/*
 * Supplies the WPF editor for attributes configured as a vertical radio-button list.
 * GetFactoryControl reads the attribute's list config once and returns a CreateControl delegate.
 * For each form field, that delegate builds a ListBoxColumnFactory bound to the property path,
 * which shows each entry's value and stores its key.
 */
using cyroRel.API.Plugins;
using System;
using System.ComponentModel.Composition;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using System.Windows;
using Melriria.WPF.Controls;
using Melriria.WPF.Controls.Form;
using System.Windows.Controls;
using Melriria.WPF.Settings;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(ListRadioVerticalEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ListRadioVerticalEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// Shadows the inherited Base with a typed view; the as-cast yields null if the registered
        /// base control is of another type.
        /// </summary>
        private ListRadioVerticalEditorControl Base => base.Base as ListRadioVerticalEditorControl;
        
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            var config = Base.GetConfig(attributeDefinition) as ListRadioVerticalEditorControl.ListRadioVerticalEditorControlConfig;
            
            return new CreateControl((obj, header, propName) =>
            {              
                // An explicit attribute header wins; otherwise the property name passed in is
                // converted. A blank or whitespace-only result turns the heading off below.
                string headerstring = String.IsNullOrEmpty(attributeDefinition.Header)
                    ? mSupport.CamelToName(header)
                    : attributeDefinition.Header;

                return new ListBoxColumnFactory()
                {
                    Path = mSupport.GetPath(obj, propName),
                    SuppressHeading = String.IsNullOrEmpty(headerstring.Trim()),
                    Header = headerstring,
                    ItemsSource = config.Values.GetKeyValuePairs(),
                    Orientation = Orientation.Vertical,
                    StyleName = "RadioButtonList",
                    DisplayPath = "Value",
                    ValuePath = "Key",
                    IsRequired = this.IsRequired(attributeDefinition),
                    IsReadonly = this.IsReadonly(attributeDefinition),
                };
            });
        }
    }
}
