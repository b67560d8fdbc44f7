namespace Nornenia.Archive
{
    public partial class RetentionDefinition
    {
        /// <summary>Config form to definition (buildNew); a unit without retention (null) stays null.</summary>
        public static RetentionDefinition Create(NorneniaConfigSection.RetentionDefinition configSection)
        {
            return configSection == null ? null : buildNew(configSection);
        }

        /// <summary>Definition to config form (renew; an empty definition becomes null).</summary>
        public static NorneniaConfigSection.RetentionDefinition CreateByThis(RetentionDefinition retentionDef)
        {
            return renew(retentionDef);
        }
    }
}
