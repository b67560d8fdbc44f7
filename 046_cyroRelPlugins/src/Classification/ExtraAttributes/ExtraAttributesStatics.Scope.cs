namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public static partial class ExtraAttributesStatics
    {
        /// <summary>The scope given to InitializeScope, or null before that.</summary>
        internal static IExtraAttributesScope CurrentScope => _scope;
    }
}
