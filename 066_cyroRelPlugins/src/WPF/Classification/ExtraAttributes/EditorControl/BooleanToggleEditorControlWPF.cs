/*
 * Renders a BooleanToggle extra attribute as a fixed 20 by 20 toggle column. The plugin returns a
 * CreateControl delegate, and the form invokes it per property to build a
 * BooleanToggleColumnFactory. Required and read-only flags come from the attribute definition.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Plugin which renders the extra attribute with type BooleanToggle
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(
        typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.BooleanToggleEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BooleanToggleEditorControlWPF : BaseEditorControlWpf
    {

        /// <summary>
        /// Casts the inherited base plugin to the BooleanToggle type, so it throws if a different
        /// base type was attached.
        /// </summary>
        private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.BooleanToggleEditorControl Base
        {
            get { return (cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.BooleanToggleEditorControl)base.Base; }
        }

        /// <summary>
        /// Header resolution happens inside the delegate because it needs the header the form
        /// supplies when it calls CreateControl.
        /// </summary>
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // create ItemForm CreateControl delegate with captured BooleanToggleColumnFactory 
            return new CreateControl((obj, header, propName) =>
            {
                // A configured header is used as given. Otherwise the form's camel-case header is
                // converted. The heading is hidden only if the result trims to empty.
                var localHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? header.CamelToName() : attributeDefinition.Header;

                // return configured BooleanToggleColumnFactory
                return new BooleanToggleColumnFactory
                {
                    Path = obj.GetPath(propName),
                    SuppressHeading = string.IsNullOrEmpty(localHeader.Trim()),
                    Height = 20d,
                    Width = 20d,
                    Header = localHeader,
                    IsRequired = IsRequired(attributeDefinition),
                    IsReadonly = IsReadonly(attributeDefinition)
                };
            });
        }
    }
}
