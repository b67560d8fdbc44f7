using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;

namespace cyroRel.Forms
{
	public static class KeyEventUtility
	{
		[DllImport("user32.dll")]
		public static extern int ToUnicode(
			uint wVirtKey,
			uint wScanCode,
			byte[] lpKeyState,
			[Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszBuff,
			int cchBuff,
			uint wFlags);

		[DllImport("user32.dll")]
		public static extern bool GetKeyboardState(byte[] lpKeyState);

		[DllImport("user32.dll")]
		public static extern uint MapVirtualKey(uint uCode, MapType uMapType);


		/// <summary>
		/// Tries to get the character that corresponds to a key.
		/// Returns ' ' if the key doesn't produce a character.
		/// </summary>
		public static char GetCharFromKey(Key key)
		{
			// A space is returned both for dead keys and keys without a character, so callers
			// cannot tell those from the space bar.
			char ch = ' ';
			int virtualKey = KeyInterop.VirtualKeyFromKey(key);
			// ToUnicode needs the whole 256-byte key state so Shift, AltGr and Caps Lock shape the
			// character on the current layout.
			byte[] keyboardState = new byte[256];
			GetKeyboardState(keyboardState);

			uint scanCode = MapVirtualKey((uint) virtualKey, MapType.MAPVK_VK_TO_VSC);
			// Capacity 2 is passed as the buffer size, so at most two UTF-16 units come back; a
			// surrogate pair or dead-key combination fits.
			StringBuilder stringBuilder = new StringBuilder(2);
			int testReturn = ToUnicode(
				(uint) virtualKey,
				scanCode,
				keyboardState,
				stringBuilder,
				stringBuilder.Capacity,
				0);

			switch (testReturn)
			{
				//The key was a dead key. Trigger a keypress without using the character.
				case -1:
					break;

				//There was no translation for the spcecified virtual-key code.
				case 0:
					break;

				//This key happen to trigger a character that si just one char long.
				case 1:
					ch = stringBuilder[0];
					break;

				//testReturn is most likely higher than 1.
				//This means the keystroke happen to trigger several characters.
				//This happens when you hit a key while having a deadkey armed.
				//In this case we just want to return the first character which was triggered.
				default:
					ch = stringBuilder[0];
					break;
			}

			return ch;
		}


		public enum MapType : uint
		{
			MAPVK_VK_TO_VSC	= 0x00,
			MAPVK_VSC_TO_VK = 0x01,
			MAPVK_VK_TO_CHAR = 0x02,
			MAPVK_VSC_TO_VK_EX = 0x03,
		}
	}
}
