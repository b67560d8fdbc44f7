// Stand-in for LogicNP EZNamespaceExtensions.Net: enums, columns, menus, event args and helper types (members 052 and 037 use).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LogicNP.EZNamespaceExtensions
{
    /// <summary>SFGAO flags; int-based, so a raw SFGAO value with the top bit set is cast as unchecked((int)0x...).</summary>
    [Flags]
    public enum NSEItemAttributes
    {
        None = 0,
        CanCopy = 0x1,
        CanMove = 0x2,
        CanLink = 0x4,
        Storage = 0x8,
        CanRename = 0x10,
        CanDelete = 0x20,
        HasPropSheet = 0x40,
        DropTarget = 0x100,
        ReadOnly = 0x40000,
        IsSlow = 0x4000,
        Hidden = 0x80000,
        FileSysAncestor = 0x10000000,
        Folder = 0x20000000,
        FileSystem = 0x40000000,
        HasSubFolder = unchecked((int)0x80000000),
        Browsable = 0x8000000,
    }

    /// <summary>SHGDN flags; the e-prefixed names are the library's older spellings of the same values.</summary>
    [Flags]
    public enum DisplayNameFlags
    {
        Normal = 0,
        InFolder = 1,
        ForEditing = 0x1000,
        ForAddressBar = 0x4000,
        ForParsing = 0x8000,
        eNormal = Normal,
        eInFolder = InFolder,
        eForParsing = ForParsing,
    }

    public enum NSETarget
    {
        eMyComputerFolder,
        eDesktop,
        eControlPanel,
        eNetworkNeighborhood,
        eAnyLocation,
        MyComputerFolder = eMyComputerFolder,
        Desktop = eDesktop,
        AnyLocation = eAnyLocation,
    }

    public enum NSEVisibility { LocalMachine, CurrentUser }
    public enum ControlPanelCategory { None = -1, Other = 0, AppearanceAndThemes, PrintersAndHardware, NetworkAndInternet, SoundsAndAudio, Performance, DateTimeLanguage, Accessibility, AddRemovePrograms }
    public enum ItemSelectionCommand { Deselect = 0, Select = 1, Add = 2, Remove = 3 }
    public enum CommonDialogType { None, FileOpenDialog, FileSaveDialog, FolderBrowserDialog }
    public enum CommonDialogNotificationState { SelectionChanged, FolderChanged, TypeChanged }
    public enum ShellViewItems { All, Selected, Focused }
    public enum StreamAccessMode { Read, Write, ReadWrite }

    /// <summary>SHCONTF flags of an enumeration; the e-prefixed names are the library's older spellings of the same values.</summary>
    [Flags]
    public enum ChildrenType
    {
        Folders = 0x20, NonFolders = 0x40, IncludeHidden = 0x80, All = Folders | NonFolders,
        eFolders = Folders, eNonFolders = NonFolders, eIncludeHidden = IncludeHidden,
    }

    /// <summary>Whether a details-view column can be hidden by the user, or is shown as text only.</summary>
    public enum ColumnStates { Default, Mandatory, StringOnly, Hidden }

    public enum ShellColumnDataType { String, Number, DateTime }
    public enum ShellColumnAlignment { Left, Right, Center }

    [Flags]
    public enum ShellColumnFlags { None = 0, Default = 1, Hidden = 2, SecondaryUI = 4 }

    /// <summary>A column of the details view.</summary>
    public class ShellColumn
    {
        public ShellColumn(string name) { Name = name; }
        public string Name { get; set; }
        public ShellColumnDataType DataType { get; set; } = ShellColumnDataType.String;
        public ShellColumnAlignment Alignment { get; set; }
        public ShellColumnFlags Flags { get; set; }
        /// <summary>Width in characters.</summary>
        public int Width { get; set; } = 20;
        /// <summary>The column's PROPERTYKEY (FMTID + PID), e.g. a shell property Explorer already knows.</summary>
        public Guid FormatIdentifier { get; set; }
        public int PropertyIdentifier { get; set; }
        /// <summary>Shown without the user choosing it in "More...".</summary>
        public bool DefaultVisible { get; set; }
        public ColumnStates State { get; set; }
        /// <summary>Position in the folder's GetColumns array (set when the library collects the columns).</summary>
        public int Index { get; set; }
        public object Tag { get; set; }
        public override string ToString() => Name;
    }

    /// <summary>A context-menu item; Verb and Tag come back in ExecuteMenuitemsEventArgs.MenuItem.</summary>
    public class NSEMenuItem
    {
        internal NSEMenuItem(string text, string verb, string helpText) { Text = text; Verb = verb; HelpText = helpText; }
        public string Text { get; set; }
        public string Verb { get; set; }
        public string HelpText { get; set; }
        public object Tag { get; set; }
        public bool Separator { get; set; }
        public bool Disabled { get; set; }
        public bool Checked { get; set; }
        public bool Default { get; set; }
        public System.Drawing.Bitmap Bitmap { get; private set; }
        public NSEMenuItem SetBitmap(System.Drawing.Bitmap bitmap) { Bitmap = bitmap; return this; }
    }

    public class NSEMenu
    {
        private readonly List<NSEMenuItem> _items = new List<NSEMenuItem>();
        public IReadOnlyList<NSEMenuItem> Items => _items;
        public NSEMenuItem AddItem(string text) => AddItem(text, string.Empty, string.Empty);
        public NSEMenuItem AddItem(string text, string verb, string helpText)
        {
            var item = new NSEMenuItem(text, verb, helpText);
            _items.Add(item);
            return item;
        }
    }

    public class GetMenuitemsEventArgs : EventArgs
    {
        public GetMenuitemsEventArgs(NSEItem[] children, NSEMenu menu) { Children = children ?? new NSEItem[0]; Menu = menu ?? new NSEMenu(); }
        /// <summary>The selected items the menu is for.</summary>
        public NSEItem[] Children { get; }
        public NSEMenu Menu { get; }
    }

    public class ExecuteMenuitemsEventArgs : EventArgs
    {
        public ExecuteMenuitemsEventArgs(NSEItem[] children, NSEMenuItem menuItem, IntPtr hWnd) { Children = children ?? new NSEItem[0]; MenuItem = menuItem; HWnd = hWnd; }
        public NSEItem[] Children { get; }
        public NSEMenuItem MenuItem { get; }
        public IntPtr HWnd { get; }
    }

    public class GetChildrenEventArgs : EventArgs
    {
        public GetChildrenEventArgs(ChildrenType childrenType) { ChildrenType = childrenType; }
        public ChildrenType ChildrenType { get; }
        public IntPtr HWnd { get; set; }
    }

    public class GetChildFromDisplayNameEventArgs : EventArgs
    {
        public GetChildFromDisplayNameEventArgs(string displayName) { DisplayName = displayName; }
        /// <summary>The name to resolve; the folder may rewrite it before the default lookup.</summary>
        public string DisplayName { get; set; }
        /// <summary>Set by the folder when Explorer may create the item without enumerating it.</summary>
        public bool AssumeChildExists { get; set; }
    }

    public class ChangeNameEventArgs : EventArgs
    {
        public ChangeNameEventArgs(string newName, DisplayNameFlags flags) { NewName = newName; Flags = flags; }
        public string NewName { get; }
        public DisplayNameFlags Flags { get; }
        public bool Cancel { get; set; }
    }

    public class CommonDialogOKButtonClickedEventArgs : EventArgs
    {
        public CommonDialogOKButtonClickedEventArgs(CommonDialogType dialogType, string textBoxFileName, NSEItem[] children)
        { DialogType = dialogType; TextBoxFileName = textBoxFileName; Children = children ?? new NSEItem[0]; }
        public CommonDialogType DialogType { get; }
        public string TextBoxFileName { get; set; }
        public NSEItem[] Children { get; }
        /// <summary>Set to keep the dialog open.</summary>
        public bool Cancel { get; set; }
    }

    public class GetIconFileAndIndexEventArgs : EventArgs
    {
        public GetIconFileAndIndexEventArgs(bool openIcon) { OpenIcon = openIcon; }
        public bool OpenIcon { get; }
        public string IconFile { get; set; }
        public int IconIndex { get; set; }
        public IconExtractMode IconExtractMode { get; set; }
    }

    /// <summary>FreeLock: the icon file is read once and not kept open (GIL_DONTCACHE-free extraction).</summary>
    public enum IconExtractMode { Normal, NoCache, Dontcache = NoCache, PerInstance, FreeLock }

    public class GetOverlayIconEventArgs : EventArgs
    {
        public string IconFile { get; set; }
        public int IconIndex { get; set; }
        public OverlayIconType OverlayIconType { get; set; }
    }

    /// <summary>eFIcon: the overlay comes from IconFile/IconIndex (same as Custom, the library's older name).</summary>
    public enum OverlayIconType { None, Custom, Shared, Link, eFIcon = Custom }

    /// <summary>The data of a drag or a paste: clipboard formats plus the shell's drop-effect bookkeeping.</summary>
    public class NSEDataObject
    {
        private readonly DataObject _data;
        public NSEDataObject(DataObject data = null) { _data = data ?? new DataObject(); }
        public bool GetDataPresent(string format) => _data.GetDataPresent(format);
        public object GetData(string format) => _data.GetData(format);
        public void SetData(string format, object data) => _data.SetData(format, data);
        public DragDropEffects PreferredDropEffect { get; set; }
        public DragDropEffects PerformedDropEffect { get; set; }
        /// <summary>CFSTR_PASTESUCCEEDED: the effect the target performed, so the source of a move deletes its originals.</summary>
        public DragDropEffects PasteSucceded { get; set; }
        /// <summary>Whether the object offers file contents (CFSTR_FILEDESCRIPTOR/FILECONTENTS) for the items.</summary>
        public bool HasFileData { get; private set; }
        public void SetHasFileData(bool value = true) => HasFileData = value;
        /// <summary>Set by DidValidDrop: the target reported that it completed the drop.</summary>
        public bool ValidDrop { get; private set; }
        /// <summary>True when the drop was an optimized move (or a paste after cut) whose target reported success, so the source must delete its items.</summary>
        public bool ShouldDeleteSource() => PreferredDropEffect == DragDropEffects.Move && (PerformedDropEffect == DragDropEffects.Move || PasteSucceded == DragDropEffects.Move);
        public void DidValidDrop() => ValidDrop = true;
    }

    public class NSEDragEventArgs : EventArgs
    {
        public NSEDragEventArgs(NSEDataObject data, int keyState, DragDropEffects allowedEffect, NSEItem target)
        { Data = data; KeyState = keyState; AllowedEffect = allowedEffect; Target = target; }
        public NSEDataObject Data { get; }
        public int KeyState { get; }
        public DragDropEffects AllowedEffect { get; }
        public DragDropEffects Effect { get; set; }
        public NSEItem Target { get; }
    }

    public class GetDataObjectEventArgs : EventArgs
    {
        public GetDataObjectEventArgs(NSEItem[] children, NSEDataObject dataObject) { Children = children ?? new NSEItem[0]; DataObject = dataObject; }
        public NSEItem[] Children { get; }
        public NSEDataObject DataObject { get; }
    }

    /// <summary>FILEDESCRIPTOR of a virtual item (drag/copy of items that are not files).</summary>
    public class FileDescriptor
    {
        public string FileName { get; set; }
        public FileAttributes Attributes { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastAccessTime { get; set; }
        public DateTime LastWriteTime { get; set; }
        public long FileSize { get; set; }
    }

    public enum VarType : ushort { VT_EMPTY = 0, VT_I4 = 3, VT_R4 = 4, VT_DATE = 7, VT_BSTR = 8, VT_BOOL = 11, VT_I8 = 20, VT_UI4 = 19, VT_FILETIME = 64 }

    /// <summary>The column value handed back to Explorer: vt tells which member is set.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VARIANT
    {
        public VarType vt;
        public object Value;

        public void SetValue(string value) { vt = VarType.VT_BSTR; Value = value; }
        public void SetValue(int value) { vt = VarType.VT_I4; Value = value; }
        public void SetValue(long value) { vt = VarType.VT_I8; Value = value; }
        public void SetValue(float value) { vt = VarType.VT_R4; Value = value; }
        public void SetValue(bool value) { vt = VarType.VT_BOOL; Value = value; }
        /// <summary>asFileTime: VT_FILETIME (UTC file time) instead of VT_DATE.</summary>
        public void SetValue(DateTime value, bool asFileTime)
        {
            if (asFileTime) { vt = VarType.VT_FILETIME; Value = value.ToFileTimeUtc(); }
            else { vt = VarType.VT_DATE; Value = value; }
        }
    }
}
