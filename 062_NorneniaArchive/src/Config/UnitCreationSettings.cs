using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Nornenia.DB;

namespace Nornenia.Archive.Config
{
    /// <exclude/>
	[Serializable]
    [DataContract]
	public class UnitCreationSettings
	{
        /// <exclude/>
        [DataMember]
        public string TablePrefix { get; set; } = Constants.VALID_SQL_PREFIX;
        /// <exclude/>
        [DataMember]
        public UnitCreationOptions UnitCreationOptions { get; set; }
	}
}
