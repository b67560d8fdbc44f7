// Added for the build (issue 14): the names under which Config/Client/Archive.cs converts retention
// definitions; they point at the readable twins buildNew / renew in src/RetentionDefinition.cs.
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
