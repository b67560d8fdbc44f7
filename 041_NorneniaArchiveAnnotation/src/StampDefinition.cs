/*
 * Holds one stamp layout and moves it to and from an MfcArchive stream. The stream constructor
 * creates empty lists and then loads, which fills them by appending; Save writes a new file
 * through the same Serialize method. The stream order is header, background bitmap, transparent
 * color, item counts, an item-type table, item bodies, lookup lists and, from Version 3 on, the
 * MultipleInstances flag. After loading, the bitmap is made transparent and copied out as PNG
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using log4net;
using System.Drawing;
using System.Reflection;
using System.Drawing.Imaging;

namespace Nornenia.Archive.Annotation
{
    public class StampDefinition : IMfcArchiveSerialization {
    	public int Version { get; set; }
    	public string StampName { get; set; }
    	public int StampId { get; set; }
    	[XmlIgnore()]
    	public Bitmap BackgroundImage { get; set; }
    	/// <summary>
    	/// Set only by loading, as PNG bytes of the bitmap after transparency; storing never writes
    	/// it.
    	/// </summary>
    	public Byte[] BackgroundImageData { get; set; }
		[XmlIgnore()]
    	public System.Drawing.Color TransparentColor { get; set; }
    	public int TransparentColorARGB {
    		get { return TransparentColor.ToArgb(); }
    		set { TransparentColor = System.Drawing.Color.FromArgb(value); }
    	}

    	public List<StampItem> StampItems { get; set; }

    	public List<StampLookupList> LookupLists { get; set; }

        /// <summary>
        /// In the stream only when Version is 3 or more; on older data it stays false.
        /// </summary>
        public bool MultipleInstances { get; set; }

        #region Public Methods
        #region Construction

        /// <summary>
        /// Loads a stamp definition from a stream
        /// </summary>
        public StampDefinition(Stream stsFile) {
            this.StampItems = new List<StampItem>();
            this.LookupLists = new List<StampLookupList>();
            // Both lists must already exist, since loading only adds to them.
            this.LoadStampDefinitions(stsFile);
        }

        public StampDefinition() {
            this.StampItems = new List<StampItem>();
            this.LookupLists = new List<StampLookupList>();
        }
        #endregion Construction
        #endregion Public Methods

        private void LoadStampDefinitions(Stream stream)
        {
            MfcArchive ar = new MfcArchive(stream, ArchiveOp.load);
            Serialize(ar);
        }
        #region Serialization & Save
    	public void Serialize(MfcArchive ar) {
    		if (ar.IsStoring())
    		{
                ar.Write(this.Version);
                ar.Write(this.StampName);
                ar.Write(this.StampId);

                ar.Write(this.BackgroundImage);
                ar.Write(this.TransparentColor);
                // Item count as Int32; the loader reads and drops it, using the UInt16 copy that
                // follows.
                ar.Write(StampItems.Count);

                
                // Convert.ToUInt16 throws OverflowException above 65535 items, before any item is
                // written.
                ar.Write(Convert.ToUInt16(StampItems.Count));
                for (int i = 0; i < StampItems.Count; i++)
                {
                    // Every item type is written before any item body, and each body then repeats
                    // its own type.
                    ar.Write(Convert.ToUInt32(StampItems[i].ItemType));
                }

                for (int i = 0; i < StampItems.Count; i++)
				{
					StampItems[i].Serialize(ar);
                }
                ar.Write(LookupLists.Count);
                for (int i = 0; i < LookupLists.Count; i++)
                {
                    LookupLists[i].Serialize(ar);
                }
                if (this.Version >= 3) ar.Write(this.MultipleInstances);
    		}
    		else
    		{
    			this.Version = ar.ReadInt32();
    			this.StampName = ar.ReadString();
    			this.StampId = ar.ReadInt32();

    			this.BackgroundImage = ar.ReadBitmap();
    			this.TransparentColor = ar.ReadColor();
    			ar.ReadInt32();

    			ushort nItems = ar.ReadUInt16();
                StampItemType[] itemTypes = new StampItemType[nItems];
                for (int i = 0; i < nItems; i++)
                {
                    uint itemType = ar.ReadUInt32();
                    // The UInt32 is cast to int and then to the enum; reading this table moves the
                    // stream past it before the bodies.
                    itemTypes[i] = (StampItemType)(int)itemType;
                }
                for (int i = 0; i < nItems; i++)
                {
                    StampItem newItem = new StampItem();
                    newItem.Serialize(ar);
                    this.StampItems.Add(newItem);
                }
                int nLookups = ar.ReadInt32();
                for (int i = 0; i < nLookups; i++) {
                    StampLookupList newList = new StampLookupList();
                    newList.Serialize(ar);
                    this.LookupLists.Add(newList);
                }
                if (this.Version >= 3) this.MultipleInstances = ar.ReadBoolean();
                // Any exception from the transparency or PNG step is logged and swallowed; fields
                // read above are kept.
                try
                {
                    // MakeTransparent alters the loaded bitmap itself, so BackgroundImage keeps
                    // the transparent version too.
                    this.BackgroundImage.MakeTransparent(this.TransparentColor);
                    using (var stream = new MemoryStream())
                    {
                        this.BackgroundImage.Save(stream, ImageFormat.Png);
                        stream.Position = 0;
                        this.BackgroundImageData = stream.ToArray();
                    }
                    
                }
                catch (Exception ex)
                {
                    //BackgroundImage not found
                    log.Error(ex);
                }
            }
    	}
    	#endregion Serialization & Save

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        

        public void Save(string fileName)
        {
            // FileMode.CreateNew throws IOException when the file exists, so Save never
            // overwrites.
            using (var fs = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write))
            {
                MfcArchive ar = new MfcArchive(fs, ArchiveOp.store);
                Serialize(ar);
                fs.Flush();
                fs.Close();
            }
        }
	}
}
