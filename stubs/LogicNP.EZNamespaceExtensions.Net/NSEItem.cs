// Stand-in for LogicNP EZNamespaceExtensions.Net: the item/folder object model a namespace extension derives from (members 052 cyroRel.Shell uses).
// Explorer (through the library's native IShellFolder/IShellView layer) calls these; the stand-in keeps the parent/child relations, the
// selection and the view-refresh requests in managed state, so the callers' logic can run without Explorer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LogicNP.EZNamespaceExtensions
{
    public abstract class NSEItem
    {
        /// <summary>The folder this item was listed in; null for the root.</summary>
        public NSEFolder ParentFolder { get; set; }

        /// <summary>True while the item is part of the view's selection (see Select).</summary>
        public bool IsSelected { get; private set; }

        public virtual string GetDisplayName() => GetType().Name;

        /// <summary>Default: the in-folder name; for parsing, the parent's parsing name plus this name.</summary>
        public virtual string GetDisplayNameEx(DisplayNameFlags flags)
        {
            if ((flags & DisplayNameFlags.ForParsing) != 0 && (flags & DisplayNameFlags.InFolder) == 0 && ParentFolder != null)
                return Path.Combine(ParentFolder.GetDisplayNameEx(flags), GetDisplayName());
            return GetDisplayName();
        }

        public virtual NSEItemAttributes GetAttributes(NSEItemAttributes attributes) => attributes;
        public virtual string GetInfoTip() => string.Empty;
        public virtual void GetIconFileAndIndex(GetIconFileAndIndexEventArgs e) { }
        public virtual void GetOverlayIcon(GetOverlayIconEventArgs e) { }
        public virtual bool GetColumnValueEx(ref VARIANT value, ShellColumn column) => false;
        public virtual int[] GetXPTaskPaneColumnIndices() => new int[0];
        public virtual int[] GetTileViewColumnIndices() => new int[0];
        public virtual int[] GetPreviewDetailsColumnIndices() => new int[0];
        public virtual FileDescriptor GetFileDescriptor() => null;

        /// <summary>Writes what DeserializeChild of the parent needs to recreate this item (Explorer keeps it in the item id).</summary>
        public virtual void Serialize(BinaryWriter writer) { }

        /// <summary>Default order: display names, case-insensitive.</summary>
        public virtual int CompareTo(NSEItem otherItem, ShellColumn column) =>
            string.Compare(GetDisplayName(), otherItem?.GetDisplayName(), StringComparison.CurrentCultureIgnoreCase);

        public virtual void GetMenuItems(GetMenuitemsEventArgs e) { }
        public virtual void OnExecuteMenuItem(ExecuteMenuitemsEventArgs e) { }
        public virtual bool OnOpen(ExecuteMenuitemsEventArgs e) => false;
        public virtual bool OnExplore(ExecuteMenuitemsEventArgs e) => false;
        public virtual bool OnDelete(ExecuteMenuitemsEventArgs e) => false;
        public virtual bool OnProperties(ExecuteMenuitemsEventArgs e) => false;
        public virtual bool OnChangeName(ChangeNameEventArgs e) => false;
        public virtual void OnSelectionChanged() { }
        public virtual void GetDataObject(GetDataObjectEventArgs e) { }

        /// <summary>Adds to, removes from or replaces the view's selection, then tells the item.</summary>
        public void Select(ItemSelectionCommand command)
        {
            var selected = command == ItemSelectionCommand.Add || command == ItemSelectionCommand.Select;
            if (IsSelected == selected) return;
            IsSelected = selected;
            OnSelectionChanged();
        }

        /// <summary>Asks the view that shows this item to redraw it (counted; the native view picks it up).</summary>
        public void NotifyUpdated() => RefreshRequests++;

        /// <summary>Removes the item from the view that shows it (SHChangeNotify delete); the parent's view is refreshed.</summary>
        public void Delete()
        {
            IsDeleted = true;
            ParentFolder?.RefreshView();
        }

        public bool IsDeleted { get; private set; }

        public int RefreshRequests { get; protected set; }

        /// <summary>
        /// The item's relative ITEMIDLIST (CoTaskMem; the caller frees it): one SHITEMID holding what Serialize writes, then the
        /// two-byte terminator. The parent's DeserializeChild reads the same bytes back.
        /// </summary>
        internal IntPtr _pidlRelative()
        {
            byte[] data;
            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms, System.Text.Encoding.UTF8, true)) Serialize(writer);
                data = ms.ToArray();
            }
            var pidl = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(data.Length + 4);
            System.Runtime.InteropServices.Marshal.WriteInt16(pidl, (short)(data.Length + 2));
            System.Runtime.InteropServices.Marshal.Copy(data, 0, pidl + 2, data.Length);
            System.Runtime.InteropServices.Marshal.WriteInt16(pidl + 2 + data.Length, 0);
            return pidl;
        }
    }

    public abstract class NSEFolder : NSEItem
    {
        private static readonly HashSet<Type> _registered = new HashSet<Type>();

        public virtual IEnumerable GetChildren(GetChildrenEventArgs e) => new NSEItem[0];
        public virtual NSEItem DeserializeChild(BinaryReader reader) => null;
        public virtual ShellColumn[] GetColumns() => new ShellColumn[0];
        public virtual NSETargetInfo[] GetNSETargetInfoEx() => new NSETargetInfo[0];

        /// <summary>Default: the first child whose display name matches (case-insensitive).</summary>
        public virtual NSEItem GetChildFromDisplayName(GetChildFromDisplayNameEventArgs e)
        {
            foreach (var child in GetChildren(new GetChildrenEventArgs(ChildrenType.All)))
            {
                if (child is NSEItem item && string.Equals(item.GetDisplayName(), e.DisplayName, StringComparison.CurrentCultureIgnoreCase))
                    return item;
            }
            return null;
        }

        public virtual NSEItem GetChildFromDisplayNameEx(GetChildFromDisplayNameEventArgs e) => GetChildFromDisplayName(e);
        public virtual void OnCommonDialogOKButtonClicked(CommonDialogOKButtonClickedEventArgs e) { }
        public virtual void OnExternalDrop(NSEDragEventArgs e) { }
        public virtual void DragEnter(NSEDragEventArgs e) { e.Effect = DragDropEffects.None; }
        public virtual void DragOver(NSEDragEventArgs e) { }
        public virtual void DragDrop(NSEDragEventArgs e) { }

        /// <summary>Asks the view showing this folder to list its children again.</summary>
        public void RefreshView() => RefreshRequests++;

        /// <summary>The shell parsing path the folder was initialised with (Initialize).</summary>
        public string InitializedPath { get; private set; }

        /// <summary>Binds the folder object to a shell path given as an unmanaged UTF-16 string; the string is copied, the caller frees the buffer.</summary>
        public void Initialize(IntPtr path) => InitializedPath = System.Runtime.InteropServices.Marshal.PtrToStringUni(path);

        /// <summary>The kind of window browsing the folder: a common file dialog or (None) Explorer.</summary>
        public CommonDialogType HostType { get; set; }

        /// <summary>The custom view (037 NSEShellView) currently showing this folder; null when the default shell view is used.</summary>
        public NSEShellView CurrentCustomView { get; set; }

        protected NSEShellView GetCurrentCustomView() => CurrentCustomView;

        /// <summary>Registers the extension class (done by regasm through [ComRegisterFunction]); see Registration.</summary>
        public static void RegisterExtension(Type type)
        {
            Registration.Register(type);
            lock (_registered) _registered.Add(type);
        }

        public static void UnregisterExtension(Type type)
        {
            Registration.Unregister(type);
            lock (_registered) _registered.Remove(type);
        }

        public static bool IsRegistered(Type type) { lock (_registered) return _registered.Contains(type); }

        // hooks NSEShellView (037) calls on its hosting folder
        internal void ExecuteSpecifiedContextMenuItem(int index) => LastMenuCommand = index;
        internal void GetExtendedMenuText(int index, IntPtr buffer, int size) { }
        internal void FireOnKeyDown_InitPopupMenu(IntPtr lParam, IntPtr wParam) { }
        internal void FireOnKeyDown_MenuSelect(IntPtr lParam, IntPtr wParam) { }
        internal int LastMenuCommand { get; private set; } = -1;
    }
}

namespace LogicNP.EZNamespaceExtensions
{
    /// <summary>
    /// A property sheet the extension shows for its items (OnProperties): a window titled Caption, owned by HWndParent, with one
    /// tab per page control. Stand-in: a WinForms form with a TabControl and OK.
    /// </summary>
    public class NSEPropertySheet
    {
        public string Caption { get; set; }
        public IntPtr HWndParent { get; set; }
        public Icon Icon { get; set; }
        public Control[] Pages { get; set; } = new Control[0];

        /// <summary>Shows the sheet modeless; the pages are hosted as they are (each tab is titled with the page's Text).</summary>
        public void Show()
        {
            var form = new Form { Text = Caption ?? string.Empty, Icon = Icon, ShowIcon = Icon != null, StartPosition = FormStartPosition.CenterParent, Width = 420, Height = 520 };
            var tabs = new TabControl { Dock = DockStyle.Fill };
            foreach (var page in Pages ?? new Control[0])
            {
                if (page == null) continue;
                var tab = new TabPage(page.Text);
                page.Dock = DockStyle.Fill;
                tab.Controls.Add(page);
                tabs.TabPages.Add(tab);
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            ok.Click += (s, e) => form.Close();
            form.Controls.Add(tabs);
            form.Controls.Add(ok);
            if (HWndParent != IntPtr.Zero) form.Show(new ParentWindow(HWndParent));
            else form.Show();
        }

        private sealed class ParentWindow : IWin32Window
        {
            public ParentWindow(IntPtr handle) { Handle = handle; }
            public IntPtr Handle { get; }
        }
    }
}
