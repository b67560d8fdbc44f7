/*
 * Holds a fixed array of LR0 items, each a production id and a position, and reads or writes it as
 * a count followed by one record per item. DecodeVersion0Format and Encode use the same layout, so
 * both sides must use the same use8BitProductionPositions value.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Documents.Parsing
{

	internal class LR0ItemList : IEnumerable<LR0Item>
	{
		public LR0ItemList(LR0Item[] items)
		{
			this._items = items;
		}

		public LR0ItemList(int[] itemProductionIds, short[] itemPositions)
		{
			// Parallel arrays of unequal length are cut to the shorter one, and the extra entries
			// are ignored.
			_items = new LR0Item[System.Math.Min(itemProductionIds.Length, itemPositions.Length)];

			for (int i = 0; i < _items.Length; ++i)
				_items[i] = new LR0Item((ushort)itemProductionIds[i], itemPositions[i]);
		}

		IEnumerator<LR0Item> IEnumerable<LR0Item>.GetEnumerator() => ((IEnumerable<LR0Item>)this._items).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

		public static LR0ItemList DecodeVersion0Format(bool use8BitProductionPositions, byte[] data, ref int dataIndex)
		{
			var count = Utilities.DecodeInt32(data, ref dataIndex);
			var items = new LR0Item[count];
			// Each record is a UInt16 production id, then the position: one byte when
			// use8BitProductionPositions is set, otherwise an Int16.
			for (int i = 0; i < count; ++i)
				items[i] = new LR0Item(Utilities.DecodeUInt16(data, ref dataIndex), use8BitProductionPositions ? Utilities.DecodeByte(data, ref dataIndex) : Utilities.DecodeInt16(data, ref dataIndex));

			return new LR0ItemList(items);
		}

		public void Encode(List<byte> data, bool use8BitProductionPositions)
		{
			int count = _items.Length;
			Utilities.Encode(data, count);
			for (int i = 0; i < count; ++i)
			{
				var item = _items[i];
				Utilities.Encode(data, item.ProductionId);
				// In 8-bit mode the position is cast to byte, so only its low eight bits are kept.
				if (use8BitProductionPositions)
					Utilities.Encode(data, (byte)item.Position);
				else
					Utilities.Encode(data, item.Position);
			}
		}

		public int Count => _items.Length;

		public LR0Item this[int index] => _items[index];
		
		#region Member Variables

		private readonly LR0Item[] _items;

		#endregion Member Variables
	}

}
