namespace Nornenia.Unify.Common
{
    /// <summary>
    /// The config object of editors without settings (Boolean, Email); the config window hides the Config property for
    /// it.
    /// </summary>
    [Serializable]
    public class ExtraAttributeNOCONFIG : ExtraAttributeConfigBase
    {
    }
}
