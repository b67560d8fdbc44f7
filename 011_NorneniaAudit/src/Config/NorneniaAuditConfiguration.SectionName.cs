namespace Nornenia.Audit.Config
{
    public partial class NorneniaAuditConfiguration
    {
        /// <summary>Name of the configuration section Manager.Config reads.</summary>
        public const string NorneniaAuditConfigurationSectionName = "nornenia.audit";
    }
}
