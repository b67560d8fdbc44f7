/*
 * Reads or writes a text field of a stamp through an MfcArchive, with the direction set by
 * ar.IsStoring(). Load and store walk the same order, and ItemFormat appears only when Version is
 * 2 or more, between ItemValue and FieldType.
 */
using System.Drawing;
using System.Xml.Serialization;
namespace Nornenia.Archive.Annotation
{
    public class StampField : IMfcArchiveSerialization {
    	public int Version { get; set; }
    	[XmlIgnore()]
    	public System.Drawing.Color ItemColor { get; set; }
    	public int ItemColorARGB {
    		get { return ItemColor.ToArgb(); }
    		set { ItemColor = System.Drawing.Color.FromArgb(value); }
    	}
    	public string ItemValue { get; set; }
    	public StampFieldType FieldType { get; set; }
    	public int FieldLength { get; set; }
    	public int FontSize { get; set; }
    	public LOGFONT ItemFont { get; set; }
    	public string ItemFormat { get; set; }

    	#region Serialization
    	/// <summary>
    	/// Version comes first so that the ItemFormat check on load uses the stored version, not
    	/// the current one.
    	/// </summary>
    	public void Serialize(MfcArchive ar) {
    		if (ar.IsStoring())
    		{
    			ar.Write(this.Version);
    			ar.Write(this.ItemColor);
    			ar.Write(this.ItemValue);
    			if (this.Version >= 2) ar.Write(this.ItemFormat);
    			// FieldType travels as an Int32; the load cast keeps values outside 1, 2 and 4 as
    			// they are, without a check.
    			ar.Write((int)this.FieldType);
    			ar.Write(this.FieldLength);
    			ar.Write(this.FontSize);
    			ar.Write(this.ItemFont);
    		}
    		else
    		{
    			this.Version = ar.ReadInt32();
    			this.ItemColor = ar.ReadColor();
    			this.ItemValue = ar.ReadString();
    			if (this.Version >= 2) this.ItemFormat = ar.ReadString();
    			this.FieldType = (StampFieldType)ar.ReadInt32();
    			this.FieldLength = ar.ReadInt32();
    			this.FontSize = ar.ReadInt32();
    			this.ItemFont = ar.ReadLogFont();
    		}
    	}
    	#endregion Serialization
    }
}
