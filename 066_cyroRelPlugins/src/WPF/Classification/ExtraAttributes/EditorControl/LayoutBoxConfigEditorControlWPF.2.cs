/*
 * WPF counterpart of LayoutBoxConfigEditorControl, exported through MEF with a fresh instance per
 * import. For each attribute definition it reads that definition's layout box configuration once
 * and returns a delegate that builds a LayoutBoxConfigFactory for a given object and property.
 */
using Curion.WPF;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using Curion.WPF.Controls.ViewModel;
using Curion.WPF.Dialogs;
using Curion.WPF.ExtraFormAttributes;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Configurations;
using cyroRel.DataObjects.Extensions;
using cyroRel.DataObjects.Interfaces;
using cyroRel.Localization;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.Classification.EditorControl;
using cyroRel.Plugins.WPF.Helpers;
using cyroRel.Templates;
using cyroRel.Templates.Resources;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.Plugins.WPF.WpfHelpers;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    using EditorControl = cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LayoutBoxConfigEditorControl;

    [ExportExtraAttributeEditorControlWpf(typeof(EditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LayoutBoxConfigEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// The base control cast to its concrete type; null if the base is of another type.
        /// </summary>
        private EditorControl Base => base.Base as EditorControl;
        
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Read once per definition and shared by every factory the returned delegate creates;
            // a config of another type yields null.
            var config = Base.GetConfig(attributeDefinition) as EditorControl.LayoutBoxConfigEditorControlConfig;

            // Each call builds a factory for one property: its path comes from mSupport, its
            // heading is suppressed, its height is 0, and boolean expressions are evaluated by the
            // base control.
            return new CreateControl((obj, header, propName) => new LayoutBoxConfigFactory
            {
                Path = mSupport.GetPath(obj, propName),
                SuppressHeading = true,
                Height = 0,
                Config = config,
                BooleanTokenParser = Base.EvalBooleanExpression
            });
        }
    }
}
