/*
 * Reads or writes one dropdown-style stamp field through an MfcArchive, taking the direction from
 * ar.IsStoring(). Scalar settings, color and font come first, then a UInt16 count and that many
 * name/value string pairs. Both directions must keep this order, since the stream has no field
 * tags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace Nornenia.Archive.Annotation
{
    public class StampComboField : IMfcArchiveSerialization
	{
	    public int Version { get; set; }
	    [XmlIgnore()]
		public System.Drawing.Color ItemColor { get; set; }
		/// <summary>
		/// Integer ARGB view of ItemColor for XML, which skips the Color itself; opaque red
		/// round-trips as -65536.
		/// </summary>
		public int ItemColorARGB {
			get { return ItemColor.ToArgb(); }
			set { ItemColor = System.Drawing.Color.FromArgb(value); }
		}
	    public string ItemValue { get; set; }
	    public int FontSize { get; set; }
	    public int FieldLength { get; set; }
	    public LOGFONT ItemFont { get; set; }
	    public int DefaultLookupListId { get; set; }
	    public int ParentComboId { get; set; }

	    public List<LookupMap> LookupMap { get; set; }

	    public StampComboField() {
	        this.LookupMap = new List<LookupMap>();
	    }

	    #region Serialization
	    public void Serialize(MfcArchive ar) {
		    if (ar.IsStoring())
		    {
		        ar.Write(this.Version);
		        ar.Write(this.ItemColor);
                ar.Write(this.ItemValue);
		        ar.Write(this.FontSize);
		        ar.Write(this.FieldLength);
		        ar.Write(this.ItemFont);
		        ar.Write(this.DefaultLookupListId);
		        ar.Write(this.ParentComboId);
                // Convert.ToUInt16 throws OverflowException above 65535 entries, before any pair
                // is written.
                ar.Write(Convert.ToUInt16(this.LookupMap.Count));
                for (int i = 0; i < this.LookupMap.Count; i++)
		        {
		            ar.Write(this.LookupMap[i].Name);
                    // Values go out as text via Convert.ToString, so loading rebuilds each pair
                    // from two strings.
                    ar.Write(Convert.ToString(this.LookupMap[i].Value));
		        }
		    }
		    else
		    {
		        this.Version = ar.ReadInt32();
		        this.ItemColor = ar.ReadColor();
                this.ItemValue = ar.ReadString();
		        this.FontSize = ar.ReadInt32();
		        this.FieldLength = ar.ReadInt32();
		        this.ItemFont = ar.ReadLogFont();
		        this.DefaultLookupListId = ar.ReadInt32();
		        this.ParentComboId = ar.ReadInt32();
                ushort count = ar.ReadUInt16();
                for (int i = 0; i < count; i++)
                {
                    string name = ar.ReadString();
                    string value = ar.ReadString();
                    // Loading appends, so entries already in the list stay ahead of the loaded
                    // ones.
                    this.LookupMap.Add(new LookupMap(name, value));
                }
		    }
	    }
		#endregion Serialization
	}
}
