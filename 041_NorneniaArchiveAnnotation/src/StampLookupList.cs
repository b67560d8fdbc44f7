/*
 * Reads or writes a named, numbered list of strings through an MfcArchive: name, id, an Int32
 * count, then each string in order.
 */
using System;
using System.Collections.Generic;

namespace Nornenia.Archive.Annotation
{

    public class StampLookupList : IMfcArchiveSerialization {
	    public string ListName { get; set; }
	    public int LookupListId { get; set; }
	    public List<string> ListItems { get; set; }

	    public StampLookupList() {
	        this.ListItems = new List<String>();
	    }

	    #region Serialization
	    public void Serialize(MfcArchive ar) {
		    if (ar.IsStoring())
		    {
		        ar.Write(this.ListName);
		        ar.Write(this.LookupListId);
		        ar.Write(this.ListItems.Count);
                for(int i = 0; i < this.ListItems.Count; i++)
		        {
                    ar.Write(this.ListItems[i]);
		        }
		    }
		    else
		    {
		        this.ListName = ar.ReadString();
		        this.LookupListId = ar.ReadInt32();
		        int count = ar.ReadInt32();
                // A count of zero or less reads no items; items are appended to ListItems, so
                // existing entries stay.
                for (int i = 0; i < count; i++)
                {
                    String item = ar.ReadString();
                    this.ListItems.Add(item);
                }
		    }
	    }
		#endregion Serialization
	}
}
