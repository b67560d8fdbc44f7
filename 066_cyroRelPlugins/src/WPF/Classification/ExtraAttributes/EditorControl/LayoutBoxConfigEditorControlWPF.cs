/*
 * Registers, through a MEF export attribute, a WPF editor control for
 * LayoutBoxConfigEditorControl, with a new instance created for each import. GetFactoryControl
 * reads the attribute's config from the base control and returns a CreateControl delegate. For
 * each object and property, that delegate builds a LayoutBoxConfigFactory with its heading
 * suppressed and height 0, and it delegates boolean token evaluation to the base control.
 */
using System.ComponentModel.Composition;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControlWpf(typeof(LayoutBoxConfigEditorControl))]
[PartCreationPolicy(CreationPolicy.NonShared)]
public class LayoutBoxConfigEditorControlWPF : BaseEditorControlWpf
{
    /// <summary>
    /// Direct cast, so a base control of another type throws InvalidCastException here.
    /// </summary>
    LayoutBoxConfigEditorControl Base => (LayoutBoxConfigEditorControl)base.Base;

    public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
    {
        // A config of another type becomes null through the as cast.
        var config = Base.GetConfig(attributeDefinition) as LayoutBoxConfigEditorControl.LayoutBoxConfigEditorControlConfig;
        return new CreateControl((obj, header, propName) => new LayoutBoxConfigFactory
        {
            Path = mSupport.GetPath(obj, propName),
            SuppressHeading = true,
            Height = 0,
            Config = config,
            BooleanTokenParser = new LayoutBoxConfigEditorControl.BooleanTokenParser(Base.EvalBooleanExpression)
        });
    }
}
