/*
 * Shows message boxes for the common service layer. The current UI methods go through ShowUI,
 * which falls back to the default window owner and shows an owned box on the UI dispatcher, or a
 * desktop-only box when there is no owner; the obsolete methods go through show and noOwnerShow.
 * The static ShowMessageBox overloads show a box with or without a WPF owner, or call the user32
 * MessageBox directly for a raw window handle, turning WPF enums into Win32 flags.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using Serilog;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace cyroRel.Forms
{
    public class MessageBoxHelperService : IMessageBoxHelper
    {
        private static readonly ILogger log = Serilog.Log.ForContext<MessageBoxHelperService>();

        private static Window s_noOwner = null;
        internal MessageBoxHelperService() { }
        /// <summary>
        /// Lazily creates one hidden placeholder Window shared by all instances, which show treats
        /// like a missing owner.
        /// </summary>
        public Window NoOwner => s_noOwner ?? (s_noOwner = new Window());

        [Obsolete]
        public bool QueryYesNo(string message) => MessageBoxResult.Yes == noOwnerShow(message, null, MessageBoxButton.YesNo, MessageBoxImage.Question);
        [Obsolete]
        public void ShowInfo(string message) => noOwnerShow(message, null, MessageBoxButton.OK, MessageBoxImage.Information);
        [Obsolete]
        public void ShowFailure(string message) => noOwnerShow(message, null, MessageBoxButton.OK, MessageBoxImage.Error);

        [Obsolete]
        public bool QueryYesNo(Window owner, string message, string caption = null) => MessageBoxResult.Yes == show(owner, message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
        [Obsolete("Replaced by QueryYesNoCancelUI", true)]
        public MessageBoxResult QueryYesNoCancel(Window owner, string message, string caption = null) => show(owner, message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        [Obsolete]
        public void ShowInfo(Window owner, string message, string caption = null) => show(owner, message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        [Obsolete]
        public void ShowWarning(Window owner, string message, string caption = null) => show(owner, message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        [Obsolete]
        public void ShowFailure(Window owner, string message, string caption = null) => show(owner, message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        [Obsolete]
        public void ShowNoRight(Window owner, Nornenia.Security.FolderRights folderRight, string caption = null) => ShowWarning(owner, Localizations.FormatNoRightMessage(folderRight), caption);
        [Obsolete]
        public void ShowNoRight(Window owner, Nornenia.Security.DocumentRights documentRight, string caption = null) => ShowWarning(owner, Localizations.FormatNoRightMessage(documentRight), caption);


        /// <summary>
        /// asWarning only swaps the question icon for the warning icon, and the result is true only
        /// for Yes.
        /// </summary>
        public bool QueryYesNoUI(Window owner, string message, string caption = null, bool asWarning = false) => MessageBoxResult.Yes == ShowUI(owner, message, caption, MessageBoxButton.YesNo, asWarning ? MessageBoxImage.Warning : MessageBoxImage.Question);

        /// <summary>
        /// Yes maps to true and No to false; anything else, such as Cancel or closing the box, maps
        /// to null.
        /// </summary>
        public bool? QueryYesNoCancelUI(Window owner, string message, string caption = null)
        {
            switch (ShowUI(owner, message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes: return true;
                case MessageBoxResult.No: return false;
                default: return null;
            }
        }

        public MessageBoxResult QueryYesNoCancelUI_MBR(Window owner, string message, string caption = null) => ShowUI(owner, message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

        public void ShowInfoUI(Window owner, string message, string caption = null) => ShowUI(owner, message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        public void ShowWarningUI(string message, string caption = null, Window owner = null) => ShowUI(owner, message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        public void ShowFailureUI(string message, string caption = null, Window owner = null) => ShowUI(owner, message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        public void ShowNoRightUI(Window owner, Nornenia.Security.FolderRights folderRight, string caption = null) => ShowWarningUI(Localizations.FormatNoRightMessage(folderRight), caption, owner);
        public void ShowNoRightUI(Window owner, Nornenia.Security.DocumentRights documentRight, string caption = null) => ShowWarningUI(Localizations.FormatNoRightMessage(documentRight), caption, owner);

        private static MessageBoxResult ShowUI(Window owner, string message, string caption, MessageBoxButton buttons, MessageBoxImage image)
        {
            // An explicit owner wins; otherwise the default owner is used, and it may itself be
            // null.
            owner = owner ?? CommonService.WindowHelper.GetDefaultWindowOwner();
            if (owner != null)
                return Utils.DispatcherHelper.InvokeUi(() => ShowWithOwner(owner, message, caption, buttons, image));
            else
                return ShowWithoutOwner(message, caption, buttons, image);
        }

        private static MessageBoxResult ShowWithOwner(Window owner, string message, string caption, MessageBoxButton buttons, MessageBoxImage image)
        {
            // A null caption becomes "cyroRel"; an empty caption is kept as it is.
            return MessageBox.Show(owner, message, caption ?? "cyroRel", buttons, image);
        }

        private static MessageBoxResult ShowWithoutOwner(string message, string caption, MessageBoxButton buttons, MessageBoxImage image)
        {
            // DefaultDesktopOnly shows the box on the active desktop without a parent window.
            return MessageBox.Show(message, caption ?? "cyroRel", buttons, image, MessageBoxResult.None, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// Unlike ShowUI, this passes caption and options through unchanged and does not look up a
        /// default owner.
        /// </summary>
        public static MessageBoxResult ShowMessageBox(Window owner, string message, string caption, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None, MessageBoxOptions options = MessageBoxOptions.None)
        {
            if (owner != null)
                return MessageBox.Show(owner, message, caption, buttons, icon, MessageBoxResult.None, options);

            return MessageBox.Show(message, caption, buttons, icon, MessageBoxResult.None, options);
        }

        public static MessageBoxResult ShowMessageBox(IntPtr hWnd, string message, string caption, MessageBoxButton buttons, MessageBoxImage icon, MessageBoxOptions options)
        {
            // The button, icon and option flags are ORed into one user32 type value: YesNo (4)
            // with Question (32) and no options gives 36.
            uint flags = ButtonToMessageBoxType(buttons) | IconToMessageBoxType(icon) | OptionsToMessageBoxType(options);
            // The user32 return code is cast straight to MessageBoxResult, whose OK, Cancel, Yes
            // and No values match the Win32 result IDs.
            return (MessageBoxResult)MessageBoxUser32(hWnd, message, caption, flags);
        }
        /// <summary>
        /// Win32 MessageBox type flags used by the translation methods below.
        /// </summary>
        private const uint MB_OK = 0x0;
        private const uint MB_OKCANCEL = 0x1;
        private const uint MB_YESNOCANCEL = 0x3;
        private const uint MB_YESNO = 0x4;
        private const uint MB_ICONHAND = 0x00000010;
        private const uint MB_ICONSTOP = 0x00000010;
        private const uint MB_ICONERROR = 0x00000010;
        private const uint MB_ICONQUESTION = 0x00000020;
        private const uint MB_ICONEXCLAMATION = 0x00000030;
        private const uint MB_ICONWARNING = 0x00000030;
        private const uint MB_ICONINFORMATION = 0x00000040;
        private const uint MB_ICONASTERISK = 0x00000040;

        private const uint MB_DEFAULT_DESKTOP_ONLY = 0x00020000;
        private const uint MB_TOPMOST = 0x00040000;
        private const uint MB_SERVICE_NOTIFICATION = 0x00200000;

        [Obsolete("don not use anymore", true)]
        private static MessageBoxResult show(Window owner, string message, string caption, MessageBoxButton buttons, MessageBoxImage image)
        {
            if (owner == null)
                owner = CommonService.WindowHelper.GetDefaultWindowOwner();

            try
            {
                // A null owner, or the shared placeholder window, shows an unowned box instead.
                if (owner == null || owner == s_noOwner)
                    return noOwnerShow(message, caption, buttons, image);

                return MessageBox.Show(owner, message, caption ?? "cyroRel", buttons, image);
            }
            catch (Exception ex)
            {
                // If the owned box throws, the error is logged and the message is shown again
                // without an owner.
                log.Error(ex, "Error showing a messageBox: show({Owner}, {Message}, {Caption}, {Buttons}, {Image})", owner, message, caption, buttons, image);
                return noOwnerShow(message, caption, buttons, image);
            }
        }

        [Obsolete("don not use anymore", true)]
        private static MessageBoxResult noOwnerShow(string message, string caption, MessageBoxButton buttons, MessageBoxImage image)
            => MessageBox.Show(message, caption ?? "cyroRel", buttons, image);


		[DllImport("user32.dll", EntryPoint = "MessageBox")]
		private static extern int MessageBoxUser32(nint hWnd, string text, string caption, uint type);

		static bool? _sameButtons = null;
		static bool? _sameOptions = null;

		/// <summary>
		/// Once the flag is true, the WPF value is returned as its number, which equals the
		/// matching MB_ constant; for example, YesNoCancel is 3.
		/// </summary>
		public static uint ButtonToMessageBoxType(MessageBoxButton buttons)
		{
			if (_sameButtons == null)
				_sameButtons = true;

			if (_sameButtons.Value)
				return (uint)buttons;

			switch (buttons)
			{
				case MessageBoxButton.OK:
					return MB_OK;
				case MessageBoxButton.OKCancel:
					return MB_OKCANCEL;
				case MessageBoxButton.YesNoCancel:
					return MB_YESNOCANCEL;
				case MessageBoxButton.YesNo:
					return MB_YESNO;
				default:
					return MB_OK;
			}
		}

		/// <summary>
		/// Icons pass through as their number in the same way; for example, Warning is 48, the same
		/// as MB_ICONWARNING.
		/// </summary>
		public static uint IconToMessageBoxType(MessageBoxImage icon)
		{
			if (_sameOptions == null)
				_sameOptions = true;

			if (_sameOptions.Value)
				return (uint)icon;

			switch (icon)
			{
				case MessageBoxImage.Error:
					return MB_ICONERROR;
				case MessageBoxImage.Question:
					return MB_ICONQUESTION;
				case MessageBoxImage.Warning:
					return MB_ICONWARNING;
				case MessageBoxImage.Information:
					return MB_ICONINFORMATION;
				default:
					return MB_OK;
			}
		}

		/// <summary>
		/// Options pass through as their number when the flag is set; for example,
		/// DefaultDesktopOnly is 0x20000, the same as MB_DEFAULT_DESKTOP_ONLY.
		/// </summary>
		public static uint OptionsToMessageBoxType(MessageBoxOptions options)
		{
			if (_sameOptions == null)
				_sameOptions = true;

			if (_sameOptions.Value)
				return (uint)options;

			uint flags = 0;
			if (options.HasFlag(MessageBoxOptions.DefaultDesktopOnly))
				flags |= MB_TOPMOST;
			if (options.HasFlag(MessageBoxOptions.ServiceNotification))
				flags |= MB_SERVICE_NOTIFICATION;

			return flags;
		}
    }
}
