using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.IO;
using System.Runtime.InteropServices;
using Interop;

namespace LogicNP.EZNamespaceExtensions
{
	/// <summary>
	///    Represents a class that encapsulates an IShellView that may be hosted in a
	///    shell browser.
	/// </summary>
	public class NSEShellView : System.Windows.Forms.UserControl
	{
		private const int WM_DRAWITEM = 0x002B;
		private const int WM_MEASUREITEM = 0x002C;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;
		private const int WM_CHAR = 0x0102;
		private const int WM_COMMAND = 0x0111;
		private const int WM_MENUSELECT = 0x011F;
		private const int VK_BACK = 0x08;
		private const int VK_TAB = 0x09;
		private const int VK_RETURN = 0x0D;
		private const int VK_F6 = 0x75;
		private const int MF_POPUP = 0x10;
		private const uint MIIM_ID = 0x2;

		/// <summary>
		/// Set from outside this class. Most members below dereference it without a null check, so
		/// they need the view to be hosted. Only GetNSEFolder and GetIShellView return null or zero
		/// when it is unset.
		/// </summary>
		internal ShellViewSite shellViewHost;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		///    Initializes an instance of the NSEShellView object.
		/// </summary>
		public NSEShellView()
		{
			InitializeComponent();
		}

		/// <summary>
		///    Called when the shell view is refreshed.
		/// </summary>
		public virtual void OnRefresh()
		{
			
		}

		/// <summary>
		///    Called after the shell view is created.
		/// </summary>
		/// <returns>
		///    Returns true if the shell view was successfully created.
		/// </returns>
		public virtual bool OnCreateView()	
		{
			return true;
		}

		/// <summary>
		///    Called immediately before the shell view is destroyed.
		/// </summary>
		public virtual void OnDestroyView()
		{
			
		}

		/// <summary>
		///    Called immediately before the control is destroyed.
		/// </summary>
		/// <param name="disposing">
		///    Specifies whether the instance of this object is being destroyed.
		/// </param>
		/// <remarks>
		///    <para>This method is an override of the Control.Dispose method.</para>
		/// </remarks>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		///    Required method for Designer support - do not modify
		///    the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// NSEShellView
			// 
			this.Name = "NSEShellView";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		///    Called when a dialog is closing, with the CommonDialogType of the command that caused
		///    the dialog to close as the parameter.
		/// </summary>
		/// <param name="sat">
		///    The common dialog type constant that describes the type of executed command.
		/// </param>
		/// <remarks>
		///    <para>This method is deprecated. NSEFolder.OnCommonDialogOKButtonClicked is the new method
		///    for implementing common dialog integration.</para>
		/// </remarks>
		[ObsoleteAttribute("Deprecated. Use NSEFolder.OnCommonDialogOKButtonClicked method instead", true)]
		public virtual void OnExecuteCommonDialogAction(CommonDialogType sat)
		{
			
		}

		/// <summary>
		///    Returns the NSEFolder instance that hosts this NSEShellView instance.
		/// </summary>
		public NSEFolder GetNSEFolder()
		{
			if(shellViewHost == null)
				return null;

			return shellViewHost.nseFolder;
		}

		/// <summary>
		///    Returns the set of child items that the shell view wants to display.
		/// </summary>
		/// <returns>
		///    Returns a list of NSEItem objects that should be included in a view.
		/// </returns>
		public virtual NSEItem[] GetItems(ShellViewItems itemType)
		{
			return null;
		}

		/// <summary>
		///    Lets the framework notify the common dialog client about state changes of the common
		///    dialog.
		/// </summary>
		/// <param name="state">
		///    The state to notify the common dialog client of.
		/// </param>
		public void NotifyStateChanged(CommonDialogNotificationState state)
		{
			// When fcd does not implement IDocumentReader, the notification is skipped. The cast
			// through int keeps the bit pattern of a negative enum value in the uint.
			IDocumentReader custom = shellViewHost.fcd as IDocumentReader;
			if (custom!=null) {
				custom.Fetch(shellViewHost, (uint)(int)state);
			}
		}


		/// <summary>
		///    Determines whether the common dialog client accepts the item for inclusion in the
		///    common dialog.
		/// </summary>
		/// <param name="item">
		///    The item to check for inclusion in the common dialog
		/// </param>
		public bool ShouldIncludeItem(NSEItem item) 
		{
			IDocumentReader custom = shellViewHost.fcd as IDocumentReader;
			if (custom!=null) {
				// A result of 0 accepts the item and any other value excludes it. With no such
				// client, every item is included.
				IntPtr pidl = item._pidlRelative();
				int n = custom.Read(shellViewHost, pidl);
				return (n==0);
			}
			return true;
		}

		/// <summary>
		///    Notifies the common dialog client that the default command is being executed.
		/// </summary>
		/// <returns>
		///    True, if the common dialog client handled the default command.
		/// </returns>
		public bool NotifyExecuteDefaultCommand() 
		{
			IDocumentReader custom = shellViewHost.fcd as IDocumentReader;
			if (custom!=null) {
				// With no such client, the default command counts as not handled.
				int n = custom.Attach(shellViewHost);
				return (n==0);
			}
			return false;
		}

		protected override void WndProc(ref System.Windows.Forms.Message m) 
		{
			if (m.Msg == WM_COMMAND) 
			{
				int LOWORD = NativeMethods.LOWORD(m.WParam);
				// Only identifiers from SHVIEW_COMBO_CMD_FIRST through 32767 are passed to the
				// folder. The offset makes them zero-based, so SHVIEW_COMBO_CMD_FIRST + 3 runs
				// item 3.
				if (LOWORD >= ShellViewSite.SHVIEW_COMBO_CMD_FIRST && LOWORD <= 32767) 
				{
					shellViewHost.nseFolder.ExecuteSpecifiedContextMenuItem(LOWORD - ShellViewSite.SHVIEW_COMBO_CMD_FIRST);
				}
			} 
			else if (m.Msg == WM_MEASUREITEM)
			{
				// A zero wParam means a menu sent the request, not a control. Control requests are
				// left to the base procedure.
				if(m.WParam == IntPtr.Zero)
					shellViewHost.nseFolder.FireOnKeyDown_InitPopupMenu(m.LParam, m.WParam);
			}
			else if (m.Msg == WM_DRAWITEM)
			{
				if(m.WParam == IntPtr.Zero)
					shellViewHost.nseFolder.FireOnKeyDown_MenuSelect(m.LParam, m.WParam);
			}
			else if (m.Msg == WM_MENUSELECT) 
			{
				int LOWORD = NativeMethods.LOWORD(m.WParam);
				int flags = NativeMethods.HIWORD(m.WParam);

				// For a popup menu the low word is the item position, so look up its identifier.
				if ((flags & MF_POPUP) != 0)
				{
					// With no menu handle there is nothing to look up. Returning here also skips
					// base.WndProc for this message.
					if (m.LParam == IntPtr.Zero)
						return;

					NativeProcessInfo info = default(NativeProcessInfo);
					// The first field must hold the structure size and the second asks for the
					// identifier only. The identifier comes back in SessionId. The argument 1
					// makes GetMenuItemInfo treat the low word as a position.
					info.ProcessId = (uint)Marshal.SizeOf(info);
					info.ThreadCount = MIIM_ID;
					NativeMethods.GetMenuItemInfo(m.LParam, (uint)LOWORD, 1, ref info);
					LOWORD = (int)info.SessionId;
				}

				if (LOWORD >= ShellViewSite.SHVIEW_COMBO_CMD_FIRST && LOWORD <= 32767) 
				{
					// 2000 bytes hold the 1000 UTF-16 characters that GetExtendedMenuText is
					// allowed to write.
					IntPtr ptr = Marshal.AllocCoTaskMem(2000);

					shellViewHost.nseFolder.GetExtendedMenuText(LOWORD - ShellViewSite.SHVIEW_COMBO_CMD_FIRST, ptr, 1000);
					string strMenuHelp = Marshal.PtrToStringUni(ptr);
				
					shellViewHost.fcd.SetTitle(strMenuHelp);
					Marshal.FreeCoTaskMem(ptr);
				}
			}

			// Every message except the early return above still reaches the base procedure,
			// including the ones handled here.
			base.WndProc(ref m);
		}

		/// <summary>
		///    Use this method to determine if the current NSEShellView implementation should handle
		///    the processing of keyboard accelerators.
		/// </summary>
		/// <param name="pmsg">
		///    A pointer to the accelerator keystroke info in MSG structure form.
		/// </param>
		/// <returns>
		///    True, if the keystroke was handled.
		/// </returns>
		public virtual bool TranslateAccelerator(IntPtr pmsg)			
		{
			NativeMsg msg = (NativeMsg)Marshal.PtrToStructure(pmsg, typeof(NativeMsg));

			// Only key-down and key-up of tab, F6, enter and backspace are taken. Everything else
			// returns false so the browser handles it.
			if(msg.message == WM_KEYDOWN || msg.message == WM_KEYUP)
			{
				// Handle tab, shift-tab and F6 by moving the focus between child controls
				if (msg.wParam.ToInt32() == VK_TAB || msg.wParam.ToInt32() == VK_F6)
				{
					if (msg.message == WM_KEYDOWN)
					{
						// Only Shift on its own reverses the direction, because ModifierKeys is
						// compared for equality. With wrapping off, this returns false at the end
						// of the tab order, which leaves the key to the browser.
						if (SelectNextControl(ActiveControl, (Control.ModifierKeys != Keys.Shift), true, true, false))
						{
							return true;
						}
						else
						{
							return false;
						}
					}
					else
					{
						// Key-up of tab or F6 is always reported handled, whatever the key-down
						// result was.
						return true;
					}
				}
				
				// Forward enter and backspace to the focused child control
				if (msg.wParam.ToInt32() == VK_RETURN || msg.wParam.ToInt32() == VK_BACK)
				{
					IntPtr hwndFocus = NativeMethods.GetFocus();
					if (hwndFocus != IntPtr.Zero)
					{
						// Keys are forwarded only when focus is inside this control. Otherwise the
						// browser gets them.
						if (NativeMethods.IsChild(this.Handle, hwndFocus) != 0)
						{
							IntPtr lRet = NativeMethods.SendMessage(hwndFocus, msg.message, msg.wParam, msg.lParam);
						
							if (msg.message == WM_KEYDOWN)
							{
								// The key is reported handled, so a WM_CHAR is sent by hand on
								// key-down for controls that act on the character.
								NativeMethods.SendMessage(hwndFocus, WM_CHAR, msg.wParam, msg.lParam);
							}
						
							return true;
						}
					}
				}
			}

			return false;
		}

		internal int TranslateAcceleratorAImpl(IntPtr pmsg)
		{
			// 0 reports the key as handled and 1 as not handled, in COM result style.
			if(TranslateAccelerator(pmsg))
				return 0;

			return 1;
		}

		/// <summary>
		///    Use this method to return the IShellBrowser that is hosting this NSEShellView instance.
		/// </summary>
		/// <returns>
		///    Returns the pointer to the hosting shell browser.
		/// </returns>
		public IntPtr GetShellBrowser()
		{
			return shellViewHost.pUnk_ShellBrowser;
		}

		/// <summary>
		///    Use this method to return a .NET Stream wrapper to the view state stream that is
		///    returned by the shell browser.
		/// </summary>
		/// <param name="mode">
		///    Stream access mode - either read or write.
		/// </param>
		/// <returns>
		///    Returns a stream wrapping the view state stream, or null if none is available.
		/// </returns>
		public Stream GetViewStateStream(StreamAccessMode mode)
		{
			Stream stream = null;

			// The stream is null unless a common dialog client is attached and the browser returns
			// 0 with a non-zero pointer.
			if(shellViewHost.fcd != null)
			{
				IntPtr ppStrm = IntPtr.Zero;
				IDocumentHost inseShellBrowser = Marshal.GetObjectForIUnknown(shellViewHost.pUnk_ShellBrowser) as IDocumentHost;
				if( inseShellBrowser != null )
				{
					if ( inseShellBrowser.GetItemHandle((uint)mode, ref ppStrm) == 0 )
					{
						if ( ppStrm != IntPtr.Zero )
							stream = new ComStream(ppStrm);
					}
					// The runtime wrapper is released whether or not a stream was obtained.
					Marshal.ReleaseComObject(inseShellBrowser);
				}
			}
			return stream;
		}
		
		/// <summary>
		///    This overrideable allows a namespace extension to save the view state of the folder
		///    it is hosting.
		/// </summary>
		/// <param name="stream">
		///    The stream to save the view state to.
		/// </param>
		public virtual void SaveViewState(Stream stream)
		{
			return;
		}

		/// <summary>
		///		Returns an IntPtr pointing to the IShellView interface instance that this
		///		NSEShellView class encapsulates.
		/// </summary>		
		public IntPtr GetIShellView() 
		{
			IntPtr ppvOut = IntPtr.Zero;

			if (shellViewHost != null) 
			{
				// Releasing at once leaves the caller without a reference of its own. A caller
				// that keeps the pointer must add one.
				ppvOut = Marshal.GetComInterfaceForObject(shellViewHost, typeof(INativeSurface));
				Marshal.Release(ppvOut);
			}

			return ppvOut;
		}

		/// <summary>
		///    Notifies the common dialog client that this shell view received the focus.
		/// </summary>
		public void NotifyFocused()
		{
			if(shellViewHost.fcd != null)
			{
				IntPtr pShellView = GetIShellView();
				if(pShellView != IntPtr.Zero)
				{
					// The result is not used.
					int hRes = shellViewHost.fcd.CloseItem(pShellView);
				}
			}
		}
	}
}
