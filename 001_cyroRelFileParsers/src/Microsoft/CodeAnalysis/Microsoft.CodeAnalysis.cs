/*
 * Declares an empty, sealed attribute type named EmbeddedAttribute.
 */
namespace Microsoft.CodeAnalysis
{
    sealed class EmbeddedAttribute : System.Attribute { public EmbeddedAttribute() { } }
}
