namespace Nornenia.Unify.Common
{
    /// <summary>Base of the editor-control configurations of an extra attribute.</summary>
    [Serializable]
    public class ExtraAttributeConfigBase
    {
    }
}
