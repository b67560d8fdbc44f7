// The config object of editors without settings (Boolean, Email); the config window hides the Config property for it.
namespace Nornenia.Unify.Common
{
    [Serializable]
    public class ExtraAttributeNOCONFIG : ExtraAttributeConfigBase
    {
    }
}
