namespace Nornenia.Unify.Common
{
    [Serializable]
    public class ExtraAttributeNOCONFIG : ExtraAttributeConfigBase
    {
    }
}
