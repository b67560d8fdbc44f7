/*
 * Exposes the base class's EvalCustomFunctions through a public wrapper. It supplies no factory
 * control, since GetFactoryControl returns null, and it has a fixed display name.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Helpers;

[ExcludeFromCodeCoverage]
public class EditorControlHelper : BaseEditorControl
{
    public override string DisplayName => "LocalEditorControl";

    public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
    {
        return null;
    }

    public string CallEvalCustomFunctions(string inputValue) => EvalCustomFunctions(inputValue);
}
