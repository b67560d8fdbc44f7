/*
 * Models a parser action as a type plus a 16-bit index, and packs ambiguous table cells (several
 * reduces and at most one shift) into bytes held in long arrays. AmbiguousParseAction.Encode
 * writes a version byte, then the shift group, then the reduce group, each as range, single or
 * multi records of sorted indexes. Decode reverses this and rebuilds the two groups.
 * GetTransitionStateId finds a shift target, looking through the owning ParseTable when the action
 * is ambiguous.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;

namespace Infragistics.Documents.Parsing
{

	internal struct ParseAction
	{
		public static readonly ParseAction Empty;

		#region Constructors

		public ParseAction(ActionType actionType, ushort index)
		{
			if (index > IndexMask)
				throw new System.Exception( "Too many states/productions!" );

			this._type		= actionType;
			this._index		= 	index;
		}

		#endregion Constructors

		#region Base Class Overrides

		public override bool Equals(object? obj)		=> obj is ParseAction action ? this == action : false;
		/// <summary>
		/// The index fills the low 16 bits and the type sits above them, so index 7 with a type
		/// value of 1 hashes to 0x10007.
		/// </summary>
		public override int GetHashCode()				=> _index | (int)_type << ActionTypeBitOffset;
		public override string ToString()				=> string.Format( "{0}-{1}", _type, _index );

		#endregion Base Class Overrides

		#region Operators

		public static bool operator ==(ParseAction a, ParseAction b) => a._index == b._index && a._type == b._type;
		public static bool operator !=(ParseAction a, ParseAction b) => a._index != b._index || a._type != b._type;

		#endregion Operators

		/// <summary>
		/// A shift's index is the target state itself. An ambiguous action's index selects an entry
		/// in owner's ambiguous table, and that entry's shift gives the state. Any other type, or
		/// an entry without a shift, gives null.
		/// </summary>
		public ushort? GetTransitionStateId(ParseTable owner)
		{
			switch (this._type)
			{
				case ActionType.Shift:
					return this._index;
				case ActionType.Ambiguous:
					var action = owner.GetAmbiguousAction(this._index);
					if (action.ShiftAction != null)
						return action.ShiftAction.Value.Index;
					break;
			}

			return null;
		}

		#region Properties

		public ushort			Index			=> _index;
		public ActionType		Type			=> _type;

		#endregion Properties

		#region Member Variables

		private			ushort			_index;
		private			ActionType		_type;

		private const	int				ActionTypeBitOffset = 0x10;
		private const	uint			ActionTypeMask		= 0xFFFF0000;
		private const	uint			IndexMask			= 0x0000FFFF;

		#endregion Member Variables
	}


	/// <summary>
	/// One ambiguous table cell; two cells are equal only when their shifts match and their reduce
	/// arrays match element by element in the same order.
	/// </summary>
	internal struct AmbiguousParseAction
	{
		internal AmbiguousParseAction(ParseAction[] reduceActions, ParseAction? shiftAction)
		{
			ReduceActions = reduceActions;
			ShiftAction = shiftAction;
		}

		#region Base Class Overrides

		public override bool Equals(object? obj)
		{
			if (obj is AmbiguousParseAction action == false)
				return false;

			if (ShiftAction != action.ShiftAction)
				return false;

			if (ReduceActions.Length != action.ReduceActions.Length)
				return false;

			for (int i = 0; i < ReduceActions.Length; ++i)
				if (ReduceActions[i] != action.ReduceActions[i])
					return false;

			return true;
		}

		public override int GetHashCode()	=> ShiftAction.GetHashCode() ^ ReduceActions[0].GetHashCode() ^ ReduceActions.Length;

		#endregion Base Class Overrides
		
		#region Static Methods

		/// <summary>
		/// Only format version 0, read from the first byte, is accepted; empty input or any other
		/// version throws ArgumentException.
		/// </summary>
		internal static AmbiguousParseAction Decode(long[] stateDataEncoded)
		{
			byte[] stateData = Utilities.ConvertToByteArray(stateDataEncoded);
			int stateDataIndex = 0;
			if (stateData.Length == 0)
			{
				ThrowInvalidFormat();
				return default;
			}

			try
			{
				var version = stateData[stateDataIndex++];

				if (version == 0)
					return DecodeVersion0Format(stateData, ref stateDataIndex);

				ThrowInvalidFormat();
				return default;
			}
			catch (ArgumentException)
			{
				// Format errors pass through unchanged; any other exception is reported through
				// DebugFail and turned into the same ArgumentException.
				throw;
			}
			catch (Exception e)
			{
				Utilities.DebugFail(e.ToString());
				ThrowInvalidFormat();
				return default;
			}
		}

		private static AmbiguousParseAction DecodeVersion0Format(byte[] data, ref int dataIndex)
		{
			List<ParseAction> action = new List<ParseAction>();
			// Records are read until the bytes run out; a ListEndId byte only leaves the switch,
			// so it is skipped and reading goes on.
			while (dataIndex < data.Length)
			{
				byte actionId = data[dataIndex++];
				switch (actionId)
				{
					case ActionSingleId:
					case ActionReduceSingleId:
						DecodeActionSingle(action, GetActionType(actionId), data, ref dataIndex);
						continue;
					case ActionMultiId:
					case ActionReduceMultiId:
						DecodeActionMulti(action, GetActionType(actionId), data, ref dataIndex);
						continue;
					case ActionRangeId:
					case ActionReduceRangeId:
						DecodeActionRange(action, GetActionType(actionId), data, ref dataIndex);
						continue;
					case ListEndId:
						break;
					default:
						ThrowInvalidFormat();
						return default;
				}
			}

			// Decoded actions are split by type: a second shift makes the data invalid, and
			// reduces keep their decoded order.
			ParseAction? shiftAction = null;
			var reduceAction = new List<ParseAction>(action.Count);
			foreach (var item in action)
			{
				switch (item.Type)
				{
					case ActionType.Shift:
						if (shiftAction != null)
						{
							ThrowInvalidFormat();
							return default;
						}

						shiftAction = item;
						break;
					case ActionType.Reduce:
						reduceAction.Add(item);
						break;
				}
			}

			return new AmbiguousParseAction(reduceAction.ToArray(), shiftAction);
		}
		
		private static void DecodeActionMulti(List<ParseAction> action, ActionType actionType, byte[] data, ref int dataIndex)
		{
			var count = Utilities.DecodeUInt16(data, ref dataIndex);

			for (int i = 0; i < count; ++i)
			{
				var index = Utilities.DecodeUInt16(data, ref dataIndex);
				action.Add(new ParseAction(actionType, index));
			}
		}

		private static void DecodeActionRange(List<ParseAction> action, ActionType actionType, byte[] data, ref int dataIndex)
		{
			var start = Utilities.DecodeUInt16(data, ref dataIndex);
			var end = Utilities.DecodeUInt16(data, ref dataIndex);

			// Both bounds are inclusive, so start 10 and end 13 add 10, 11, 12 and 13.
			for (var i = start; i <= end; ++i)
				action.Add(new ParseAction(actionType, i));
		}

		private static void DecodeActionSingle(List<ParseAction> action, ActionType actionType, byte[] data, ref int dataIndex)
		{
			var index = Utilities.DecodeUInt16(data, ref dataIndex);
			action.Add(new ParseAction(actionType, index));
		}

		#endregion Static Methods

		#region Non-Static Methods

		/// <summary>
		/// Shift and reduce groups use different record ids, which is how the decoder tells their
		/// types apart.
		/// </summary>
		internal long[] Encode()
		{
			var data = new List<byte>();
			data.Add(StatePackFormatVersion0);

			// A lone index can never form a range, so the shift is always written as a single
			// record.
			if (ShiftAction != null)
				EnocdeActionTypeGroup(new ParseAction[] { ShiftAction.Value }, data, ActionSingleId, ActionMultiId, ActionRangeId);

			EnocdeActionTypeGroup(ReduceActions, data, ActionReduceSingleId, ActionReduceMultiId, ActionReduceRangeId);

			return Utilities.ConvertToLongArray(data, ListEndId);
		}

		private static void EnocdeActionTypeGroup(IEnumerable<ParseAction> actionTypeGroup, List<byte> data, byte actionSingleId, byte actionMultiId, byte actionRangeId)
		{
			// Indexes are sorted so that runs can be found. Runs of four or more consecutive
			// values become range records as they are met, and the leftovers follow as one single
			// or one multi record. For 2, 3, 4, 5, 9, 11 this writes range 2..5, then a multi
			// record with count 2 and values 9, 11.
			var actionIndexes = actionTypeGroup.Select(a => a.Index).OrderBy(i => i).ToArray();
			var individuals = new List<ushort>();
			for (int i = 0; i < actionIndexes.Length; ++i)
			{
				if (TryEncodeSymbolRange(data, actionRangeId, actionIndexes, ref i))
					continue;

				individuals.Add(actionIndexes[i]);
			}


			// When every index went into a range, or the group is empty, nothing more is written.
			if (individuals.Count == 0)
				return;

			if (individuals.Count == 1)
				EncodeActionSingle(data, actionSingleId, individuals[0]);
			else
				EncodeActionMulti(data, actionMultiId, individuals);
		}

		private static void EncodeActionMulti(List<byte> data, byte actionMultiId, List<ushort> individuals)
		{
			Utilities.Encode(data, actionMultiId);
			Utilities.Encode(data, (ushort)individuals.Count);
			for (int i = 0; i < individuals.Count; ++i)
				Utilities.Encode(data, individuals[i]);
		}

		private static void EncodeActionRange(List<byte> data, byte actionRangeId, ushort[] actionIndexes, int rangeStart, int rangeEnd)
		{
			Utilities.Encode(data, actionRangeId);
			Utilities.Encode(data, actionIndexes[rangeStart]);
			Utilities.Encode(data, actionIndexes[rangeEnd]);
		}

		private static void EncodeActionSingle(List<byte> data, byte actionSingleId, ushort actionIndex)
		{
			Utilities.Encode(data, actionSingleId);
			Utilities.Encode(data, actionIndex);
		}

		/// <summary>
		/// Ids 3 to 5 mark shift records and 6 to 8 reduce records; any other id gives Error after
		/// a debug failure.
		/// </summary>
		private static ActionType GetActionType(byte actionId)
		{
			switch (actionId)
			{
				case ActionSingleId:
				case ActionMultiId:
				case ActionRangeId:
					return ActionType.Shift;
				case ActionReduceSingleId:
				case ActionReduceMultiId:
				case ActionReduceRangeId:
					return ActionType.Reduce;

				default:
					Utilities.DebugFail("Unknown action ID.");
					return ActionType.Error;
			}
		}

		private static void ThrowInvalidFormat()
		{
			throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidAmbiguousParseActionFormat"));
		}

		/// <summary>
		/// The run grows while each value is exactly one more than the last, so a duplicate ends
		/// it. When a range is written, symbolIdIndex moves to the run's last element, and the
		/// caller's ++ then resumes after the run.
		/// </summary>
		private static bool TryEncodeSymbolRange(List<byte> data, byte actionRangeId, ushort[] symbolIds, ref int symbolIdIndex)
		{
			var origStart = symbolIdIndex;
			var end = symbolIdIndex;
			var lastSymbolId = symbolIds[symbolIdIndex];

			for (int i = origStart + 1; i < symbolIds.Length; i++)
			{
				var symbolId = symbolIds[i];
				if (lastSymbolId + 1 != symbolId)
					break;

				lastSymbolId = symbolId;
				end = i;
			}

			// A difference below 3 means fewer than four values, so a run such as 4, 5, 6 stays
			// with the individual indexes.
			if(end - origStart < 3)
				return false;

			symbolIdIndex = end;
			EncodeActionRange(data, actionRangeId, symbolIds, origStart, end); 
			return true;
		}

		#endregion Non-Static Methods

		#region Member Variables

		public readonly ParseAction[] ReduceActions;
		public readonly ParseAction? ShiftAction;

		private const	byte	StatePackFormatVersion0	= 0;
		private const	byte	ActionSingleId			= 3;
		private const	byte	ActionMultiId			= 4;
		private const	byte	ActionRangeId			= 5;
		private const	byte	ActionReduceSingleId	= 6;
		private const	byte	ActionReduceMultiId		= 7;
		private const	byte	ActionReduceRangeId		= 8;
		private const	byte	ListEndId				= 255;

		#endregion Member Variables
	}

}
