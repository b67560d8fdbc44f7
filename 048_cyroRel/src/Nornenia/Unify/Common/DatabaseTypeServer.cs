using System.Runtime.Serialization;


namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Specifies the implementing database type.
    /// </summary>
    [DataContract]
    public enum DatabaseTypeServer
    {
        /// <summary>
        /// NotSet is zero, so an unconfigured value reads as neither database.
        /// </summary>
        [EnumMember]
        NotSet = 0,

        /// <summary>
        /// Microsoft SQL Server
        /// </summary>
        [EnumMember]
        MSSQL = 1,

        /// <summary>
        /// Oracle ODBMS
        /// </summary>
        [EnumMember]
        ORACLE = 2,
    }
}
