/*
 * Serves as the WPF editor for grid button bar attributes. GetFactoryControl checks that a grid is
 * configured, then returns a delegate that builds a ButtonBarFactory for the base editor's
 * hierarchy item, passing along the base attributes and the config.
 */
using System.ComponentModel.Composition;

using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;

using cyroRel.Api.Common.Provider;
using cyroRel.Api.Items;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportExtraAttributeEditorControlWpf(typeof(GridButtonBarEditorControl))]
    public class GridButtonBarEditorControlWPF : BaseEditorControlWpf
    {
        #region Private Properties

        private GridButtonBarEditorControl Base
        {
            get
            {
                return base.Base as GridButtonBarEditorControl;
            }
        }
        #endregion
        #region Overrides

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            var config = Base.GetConfig(attributeDefinition) as GridButtonBarEditorControl.GridButtonBarEditorControlConfig;
            // Without GridCommonName the bar has no grid to act on, so an error is shown and null
            // is returned instead of a factory.
            if (string.IsNullOrEmpty(config.GridCommonName))
            {
                WpfStuff.Error("No Grid configured for GridButtonBar " + attributeDefinition.Name);
                return null;
            }

            return new CreateControl((obj, header, propName) =>
            {
                string headerText = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
                // The heading is always suppressed, even though the header text is still worked
                // out and passed on.
                var control = new ButtonBarFactory(Base.BaseHierarchyItem)
                {
                    Attributes = Base.BaseAttributes,
                    Path = mSupport.GetPath(obj, propName),
                    SuppressHeading = true,
                    Header = headerText,
                    Height = 24,
                    Config = config,
                    StyleName = "DefaultButtonStyle"
                };

                return control;
            });
        }
        #endregion
    }
}
