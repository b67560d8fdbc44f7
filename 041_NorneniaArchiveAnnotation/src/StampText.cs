/*
 * Reads or writes a stamp's fixed text block through an MfcArchive: version, color, text, font
 * size, then font, in the same order both ways.
 */
using System.Drawing;
using System.Xml.Serialization;
namespace Nornenia.Archive.Annotation
{

    public class StampText : IMfcArchiveSerialization {
    	public int Version { get; set; }
    	[XmlIgnore()]
    	public System.Drawing.Color ItemColor { get; set; }
    	/// <summary>
    	/// Integer ARGB copy of ItemColor for XML; e.g. opaque black is -16777216 (0xFF000000).
    	/// </summary>
    	public int ItemColorARGB {
    		get { return ItemColor.ToArgb(); }
    		set { ItemColor = System.Drawing.Color.FromArgb(value); }
    	}
    	public string ItemValue { get; set; }
    	public int FontSize { get; set; }
    	public LOGFONT ItemFont { get; set; }

    	#region Serialization
    	public void Serialize(MfcArchive ar) {
    		if (ar.IsStoring())
    		{
    			ar.Write(this.Version);
    			ar.Write(this.ItemColor);
    			ar.Write(this.ItemValue);
    			ar.Write(this.FontSize);
    			ar.Write(this.ItemFont);
    		}
    		else
    		{
    			this.Version = ar.ReadInt32();
    			this.ItemColor = ar.ReadColor();
    			this.ItemValue = ar.ReadString();
    			this.FontSize = ar.ReadInt32();
    			this.ItemFont = ar.ReadLogFont();
    		}
    	}
    	#endregion Serialization
    }
}
