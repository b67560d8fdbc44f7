/*
 * Carries one file retrieval request as a data contract: the target FileID, an action from
 * ConRetrieveActions and an optional text parameter, serialized in the order Param, Action,
 * FileID.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Archive
{
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class RetrieveActionFile
    {
        [DataMember(Order = 1)]
        public string Param;
        [DataMember(Order = 2)]
        public ConRetrieveActions Action;
        [DataMember(Order = 3)]
        public FileID FileID;

        public RetrieveActionFile() 
        { 
        }

        public override string ToString()
        {
            // A null Param is printed as "empty" so the text still shows all three parts.
            if (Param == null)
            {
                return string.Format("FileID: [{0}], Action: {1}, Param: {2}.", this.FileID.ToString(), Action.ToString(), "empty");
            }
            return string.Format("FileID: [{0}], Action: {1}, Param: {2}.", this.FileID.ToString(), Action.ToString(), this.Param);
        }
    }
}
