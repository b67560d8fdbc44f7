/*
 * Supplies the WPF control for a grid button bar attribute. GetFactoryControl checks that the
 * attribute's config names a grid, then returns a CreateControl delegate. That delegate builds a
 * ButtonBarFactory from the current view model, hierarchy item and attribute list, handing it the
 * whole config. Without GridCommonName it reports an error and returns null.
 */
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Curion.WPF.Controls.Form;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.Plugins.WPF.WpfHelpers;
using Serilog;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridButtonBarEditorControl;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridButtonBarEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GridButtonBarEditorControlWPF : BaseEditorControlWpf
    {
        private GridButtonBarEditorControl Base => (GridButtonBarEditorControl)base.Base;
        /// <summary>
        /// Casts the scope's view model to the WPF view model that the button bar factory takes.
        /// </summary>
        private ViewModelWPF ViewModelWPF => (ViewModelWPF)Scope.ViewModelWPF;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            GridButtonBarEditorControlConfig config = Base.GetConfig(attributeDefinition) as GridButtonBarEditorControlConfig;
            if (string.IsNullOrEmpty(config.GridCommonName))
            {
                WpfStuff.Error("No Grid configured for GridButtonBar " + attributeDefinition.Name);
                return null;
            };

            return new CreateControl((obj, header, propName) =>
            {
              string title = (string.IsNullOrEmpty(attributeDefinition.Header) ? header.CamelToName() : attributeDefinition.Header);
              // The heading is always suppressed, though the title is still passed as Header.
              // Attributes come from the current config, not from this single definition.
              return new ButtonBarFactory(ViewModelWPF, Scope.CurrentHierarchyItem)
              {
                  Attributes = Scope.CurrentConfig.Attributes,
                  Path = obj.GetPath(propName),
                  SuppressHeading = true,
                  Header = title,
                  Height = 24,
                  Config = config,
                  StyleName = "DefaultButtonStyle",
              };
            });
        }
    }
}
