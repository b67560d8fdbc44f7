/*
 * Reads or writes one stamp item through an archive, with ar.IsStoring() choosing the direction. A
 * fixed header of version, type, id, name and rectangle comes first, then the item type picks
 * which single body follows: text, field or combo field, each old variant sharing its newer one's
 * case. Reading must take values in exactly the order writing puts them.
 */
using System;

namespace Nornenia.Archive.Annotation {
	using System.Drawing;

	public class StampItem : IMfcArchiveSerialization {
		public int Version { get; set; }
		public StampItemType ItemType { get; set; }
		public int  ItemId { get; set; }
		public string ItemName { get; set; }
		public Rectangle ItemRect { get; set; }

		public StampText StampText { get; set; }
		public StampField StampField { get; set; }
		public StampComboField StampComboField { get; set; }

		#region Serialization
		public void Serialize(MfcArchive ar) {
			if (ar.IsStoring())
			{
				ar.Write(this.Version);
				// The enum goes out as its int value and is cast back when read.
				ar.Write((int)this.ItemType);
				ar.Write(this.ItemId);
				ar.Write(this.ItemName);
				ar.Write(this.ItemRect);

				// A type matching no case writes no body, and reading then reads none.
				switch (this.ItemType)
				{
					case StampItemType.STAMPTEXT:
					case StampItemType.STAMPTEXT_OLD:
						// A null body is written as a default body, so a reader expecting
						// that body always finds one.
						(this.StampText ?? new StampText()).Serialize(ar);
						break;

					case StampItemType.STAMPFIELD:
					case StampItemType.STAMPFIELD_OLD:
						(this.StampField ?? new StampField()).Serialize(ar);
						break;

					case StampItemType.STAMPCOMBOFIELD:
					case StampItemType.STAMPCOMBOFIELD_OLD:
						(this.StampComboField ?? new StampComboField()).Serialize(ar);
						break;
				}
			}
			else
			{
				this.Version = ar.ReadInt32();
				this.ItemType = (StampItemType)ar.ReadInt32();
				this.ItemId = ar.ReadInt32();
				this.ItemName = ar.ReadString();
				this.ItemRect = ar.ReadRect();

				switch (this.ItemType)
				{
					case StampItemType.STAMPTEXT:
					case StampItemType.STAMPTEXT_OLD:
						// A new instance replaces any earlier body of this kind, but the other two
						// body properties keep their values.
						this.StampText = new StampText();
						this.StampText.Serialize(ar);
						break;

					case StampItemType.STAMPFIELD:
					case StampItemType.STAMPFIELD_OLD:
						this.StampField = new StampField();
						this.StampField.Serialize(ar);
						break;

					case StampItemType.STAMPCOMBOFIELD:
					case StampItemType.STAMPCOMBOFIELD_OLD:
						this.StampComboField = new StampComboField();
						this.StampComboField.Serialize(ar);
						break;
				}
			}
		}
		#endregion Serialization
	}
}
