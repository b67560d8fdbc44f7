/*
 * A 64-bit flags enum for button content. The low 32 bits are icon flags (prefix i) and the high
 * 32 bits are text flags (prefix t). Each text flag sits exactly 32 bits above its icon twin, so
 * one value can ask for an icon, a text or both.
 */
using System;

namespace cyroRel.Utils.WPF.ButtonCommands
{
	[Flags]
	public enum ButtonType : ulong
	{
		/// <summary>
		/// The masks split a value into its parts. For example, Save &amp; mIcon gives iSave, and
		/// Save &amp; mText gives tSave.
		/// </summary>
		mIcon = 0x00000000FFFFFFFFUL,
		mText = 0xFFFFFFFF00000000UL,

		iOk = 1UL << 0,
		tOk = 1UL << 32,

		iCancel = 1UL << 1,
		tCancel = 1UL << 33,

		iYes = 1UL << 2,
		tYes = 1UL << 34,

		iNo = 1UL << 3,
		tNo = 1UL << 35,

		iAbort = 1UL << 4,
		tAbort = 1UL << 36,

		iAdd = 1UL << 5,
		tAdd = 1UL << 37,

		iClone = 1UL << 6,
		tClone = 1UL << 38,

		iRemove = 1UL << 7,
		tRemove = 1UL << 39,

		iRemoveAndSave = 1UL << 8,
		tRemoveAndSave = 1UL << 40,

		iUp = 1UL << 9,
		tUp = 1UL << 41,

		iDown = 1UL << 10,
		tDown = 1UL << 42,

		iFirst = 1UL << 11,
		tFirst = 1UL << 43,

		iLeft = 1UL << 12,
		tLeft = 1UL << 44,

		iRight = 1UL << 13,
		tRight = 1UL << 45,

		iLast = 1UL << 14,
		tLast = 1UL << 46,

		iEdit = 1UL << 15,
		tEdit = 1UL << 47,

		iCheck = 1UL << 16,
		tCheck = 1UL << 48,

		iRefresh = 1UL << 17,
		tRefresh = 1UL << 49,

		iRetry = 1UL << 18,
		tRetry = 1UL << 50,

		iSave = 1UL << 19,
		tSave = 1UL << 51,

		iBack = 1UL << 20,
		tBack = 1UL << 52,

		iNext = 1UL << 21,
		tNext = 1UL << 53,

		iSettings = 1UL << 22,
		tSettings = 1UL << 54,

		iActions = 1UL << 23,
		tActions = 1UL << 55,




		/// <summary>
		/// These shorthand names pick a default look. Ok, Cancel, Yes and No are text only. Abort,
		/// Save, Back and Next carry both bits. The rest are icon only.
		/// </summary>
		Ok = tOk,
		Cancel = tCancel,
		Yes = tYes,
		No = tNo,
		Add = iAdd,
		Clone = iClone,
		Remove = iRemove,
		RemoveAndSave = iRemoveAndSave,
		Up = iUp,
		Down = iDown,
		First = iFirst,
		Left = iLeft,
		Right = iRight,
		Last = iLast,
		Edit = iEdit,
		Check = iCheck,
		Refresh = iRefresh,
		Retry = iRetry,
		Abort = iAbort | tAbort,
		Save = iSave | tSave,
		Back = iBack | tBack,
		Next = iNext | tNext,
		Actions = iActions,
		Settings = iSettings,
	}
}
