/*
 * Supplies the form column for an ActivityList extra attribute. GetFactoryControl returns a
 * CreateControl delegate, and the form calls it per property to get a TextBoxColumnFactory. That
 * column is always read-only and never required, whatever the definition says.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Plugin which renders the extra attribute with type ActivityList
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(
        typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ActivityListEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ActivityListEditorControlWPF : BaseEditorControlWpf
    {

        /// <summary>
        /// Casts the inherited base plugin to the ActivityList type, so it throws if a different
        /// base type was attached.
        /// </summary>
        private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ActivityListEditorControl Base
        {
            get { return (cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ActivityListEditorControl)base.Base; }
        }

        /// <summary>
        /// Header is resolved inside the delegate, not here, because the fallback depends on the
        /// header the form passes in at call time.
        /// </summary>
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // create ItemForm CreateControl delegate with captured TextBoxColumnFactory 
            return new CreateControl((obj, header, propName) =>
            {
                // A configured header wins. For example, "" or null with header "startDate" uses
                // the camel-case conversion of "startDate". The Trim below then suppresses the
                // heading only when the resolved text is blank, such as a header of "  ".
                var localHeader = string.IsNullOrEmpty(attributeDefinition.Header) ? header.CamelToName() : attributeDefinition.Header;

                // return configured TextBoxColumnFactory
                return new TextBoxColumnFactory
                {
                    Path = obj.GetPath(propName),
                    SuppressHeading = string.IsNullOrEmpty(localHeader.Trim()),
                    IsRequired = false,
                    IsReadonly = true,
                    Stretch = true,
                    MaxWidth = double.NaN,
                    Header = localHeader,
                    Height = 0d,
                };
            });
        }

    }
}
