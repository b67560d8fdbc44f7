/*
 * Defines the abstract base for the sheets of a workbook, holding the name, owning workbook, sheet
 * id, tab selection, tab color and VBA object name. Name, IsTabSelected and TabColorInfo setters
 * do not assign fields directly; they go through a static array of ChangeInfo entries, indexed by
 * the private ID constants, and each call passes this sheet's SheetChangeInfoContext. Protection
 * queries and Unprotect calls are forwarded to the PasswordInfo of the abstract SheetProtection
 * that derived sheets supply. Members that depend on the workbook fall back to fixed defaults once
 * the sheet is detached, because OnRemovedFromCollection sets the workbook reference to null.
 */
using System;
using System.Security;

using Infragistics.Documents.Excel.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using Infragistics.Documents.Excel.CalcEngine;
using System.Linq;
using System.Text;


namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Object representing a worksheet.
    /// </summary>
    [DebuggerDisplay("Sheet: {name}")]
    public abstract class Sheet : INotifyPropertyChanged, IRaisePropChangeEvent, IWorkbookProvider

    {
        /// <summary>
        /// Consecutive indexes into _ChangeInfos; NextID is one past the last and sizes the array,
        /// so a new property needs a new ID before NextID and a matching PopulateArray call in the
        /// same position.
        /// </summary>
        private const int NameID = 0;
        private const int IsProtectedID = NameID + 1;
        private const int IsTabSelectedID = IsProtectedID + 1;
        private const int TabColorInfoID = IsTabSelectedID + 1;
        private const int NextID = TabColorInfoID + 1;

        /// <summary>
        /// Static, so one set of entries is built once and shared by every sheet; the per-sheet
        /// state travels in _changeInfoContext instead.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();
        private Workbook workbook;
        private string name;
        private bool isTabSelected;
        private bool hasLoadedSheetView;
        private WorkbookColorInfo tabColorInfo;
        /// <summary>
        /// Set only in the constructor and exposed read-only through SheetId.
        /// </summary>
        private readonly ushort _sheetId;
        private string vbaObjectName;

        /// <summary>
        /// Passed to every ChangeInfo call so a shared entry knows which sheet it is acting on.
        /// </summary>
        internal readonly SheetChangeInfoContext _changeInfoContext;

        /// <summary>
        /// Upper bound checked by VerifyNameIsValid; a 32-character name is rejected.
        /// </summary>
        internal const int MaxWorksheetNameLength = 31;

        internal abstract DisplayOptionsBase DisplayOptionsInternal { get; }

        internal abstract PrintOptionsBase PrintOptionsBase { get; }

        internal abstract WorksheetShapeCollection ShapesInternal { get; }

        internal abstract SheetProtection SheetProtection { get; }

        #region Constructor

        /// <summary>
        /// The name is stored without validation here; only later renames through Name are checked.
        /// </summary>
        internal Sheet(string name, Workbook workbook, ushort sheetId)
        {
            this._changeInfoContext = new SheetChangeInfoContext(this);
            this.workbook = workbook;
            this.name = name;
            this._sheetId = sheetId;
        }

        #endregion //Constructor

        #region Type

        /// <summary>
        /// Gets a value indicating the type of this sheet.
        /// </summary>
        public abstract SheetType Type { get; }

        #endregion //Type

        #region CellReferenceMode

        internal CellReferenceMode CellReferenceMode
        {
            // A detached sheet reports A1 rather than throwing.
            get { return this.Workbook == null ? CellReferenceMode.A1 : this.Workbook.CellReferenceMode; }
        }

        #endregion //CellReferenceMode

        #region Culture

        internal CultureInfo Culture
        {
            // Detached sheets use Utilities.CurrentCulture instead of the workbook's resolved
            // culture.
            get { return this.workbook == null ? Utilities.CurrentCulture : this.workbook.CultureResolved; }
        }

        #endregion //Culture

        #region CurrentFormat

        internal WorkbookFormat CurrentFormat
        {
            // Detached sheets report Excel2007 as their format.
            get { return this.workbook == null ? WorkbookFormat.Excel2007 : this.workbook.CurrentFormat; }
        }

        #endregion //CurrentFormat

        #region CreateCustomViewDisplayOptions
        internal abstract DisplayOptionsBase CreateCustomViewDisplayOptions(CustomView owner);
        #endregion CreateCustomViewDisplayOptions

        #region CreateCustomViewPrintOptions
        internal abstract PrintOptionsBase CreateCustomViewPrintOptions();
        #endregion CreateCustomViewPrintOptions


        #region HasLoadedSheetView

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        internal bool HasLoadedSheetView
        {
            get { return this.hasLoadedSheetView; }
            set { this.hasLoadedSheetView = value; }
        }

        #endregion

        #region HasProtectionPassword

        /// <summary>
        /// Gets a value indicating whether the protection has a password associated with it.
        /// </summary>
        public bool HasProtectionPassword
        {
            // Requires the derived class to return a non-null SheetProtection.
            get { return this.SheetProtection.PasswordInfo.HasPassword; }
        }

        #endregion //HasProtectionPassword

        #region Unprotect

        /// <summary>
        /// Un-protects the worksheet.
        /// </summary>
        public void Unprotect(string password)
        {
            // The cast to object makes both public overloads reach the same PasswordInfo.Unprotect
            // overload.
            this.SheetProtection.PasswordInfo.Unprotect((object)password);
        }

        /// <summary>
        /// Un-protects the worksheet.
        /// </summary>
        public void Unprotect(SecureString password)
        {
            this.SheetProtection.PasswordInfo.Unprotect((object)password);
        }

        #endregion //Unprotect

        #region IsProtected

        /// <summary>
        /// Gets a value indicating whether this sheet is protected.
        /// </summary>
        public bool IsProtected
        {
            get { return this.SheetProtection.PasswordInfo.IsProtected; }
        }

        #endregion //IsProtected

        #region Name

        /// <summary>
        /// Gets or sets the sheet name.
        /// </summary>
        /// <value>
        /// A string that is the name of the sheet.
        /// </value>
        /// <remarks>
        /// <p class="body">A sheet cannot have an empty name.</p>
        /// <p class="body">If the new name has any invalid characters, an <see cref="ArgumentException"/> is thrown as 
        /// these characters cannot be used for sheet names.</p>
        /// <p class="body">The new name cannot be the same as the name for any other sheet in the workbook.</p>
        /// </remarks>
        public string Name
        {
            get { return this.name; }
            set
            {
                // The ordinal, case-sensitive comparison skips the change machinery for an
                // identical name, so no validation or notification happens; renaming "Sheet1" to
                // "sheet1" still goes through.
                if (this.name != value)
                    _ChangeInfos[NameID].UpdateProperty(this._changeInfoContext, value);
            }
        }

        /// <summary>
        /// Registered as the apply delegate of the Name entry in CreateChangeInfos. Validation runs
        /// before assignment, so an invalid or duplicate name throws and leaves the old name in
        /// place.
        /// </summary>
        private void SetNameImpl(string value)
        {
            // Throws for null, empty, forbidden characters, a leading or trailing apostrophe, or
            // more than 31 characters.
            Sheet.VerifyNameIsValid(value, "value");

            // The workbook check is skipped for a detached sheet, so duplicates are only caught
            // inside a workbook.
            if (this.workbook != null)
                this.workbook.VerifySheetName(this, value, "value");

            // The previous name is kept so the workbook can be told what the sheet was called.
            string oldValue = this.name;
            this.name = value;

            // If there is no workbook, there is nothing to recalculate.
            if (this.workbook != null)
                this.workbook.CalcEngine.DirtyVolatileFormulasDelayed(true);

            // Runs after the field is updated and volatile formulas are marked dirty, so the
            // workbook sees the new name already in place.
            if (null != this.workbook)
                this.workbook.OnSheetRenamed(this, oldValue);
        }

        #endregion //Name

        #region Selected

        /// <summary>
        /// Gets a value indicating whether this sheet is the selected sheet in the <see cref="Workbook.WindowOptions"/>.
        /// </summary>
        public bool Selected
        {
            get
            {
                if (this.workbook == null)
                    return false;

                // Reference identity, not name equality, decides selection; a detached sheet is
                // never selected.
                return object.ReferenceEquals(this, this.workbook.WindowOptions.SelectedSheet);
            }
        }

        #endregion //Selected

        #region SheetId

        internal ushort SheetId
        {
            get { return this._sheetId; }
        }

        #endregion // SheetId

        #region SheetIndex

        /// <summary>
        /// Gets the relative index of the worksheet in the workbook. The index of the first sheet is 0.
        /// </summary>
        public int SheetIndex
        {
            // Returns -1 when detached; otherwise the position found by searching the workbook's
            // sheet collection.
            get { return this.Workbook == null ? -1 : this.Workbook.Sheets.IndexOf(this); }
        }

        #endregion //SheetIndex

        #region TabColorInfo

        /// <summary>
        /// Gets or sets the color information for the tab of the sheet.
        /// </summary>
        public WorkbookColorInfo TabColorInfo
        {
            get { return this.tabColorInfo; }
            // The field is passed by ref so the change entry can assign it and raise notifications
            // itself.
            set { _ChangeInfos[TabColorInfoID].UpdateField(this._changeInfoContext, ref this.tabColorInfo, value, false); }
        }

        #endregion //TabColorInfo

        #region VBAObjectName

        internal string VBAObjectName
        {
            get { return this.vbaObjectName; }
            set { this.vbaObjectName = value; }
        }

        #endregion //VBAObjectName

        #region Workbook

        /// <summary>
        /// Gets the workbook which contains this sheet.
        /// </summary>
        public Workbook Workbook
        {
            get { return this.workbook; }
        }

        #endregion //Workbook

        #region WorksheetIndex

        /// <summary>
        /// Base value -1 for sheets that are not worksheets; derived classes may override.
        /// </summary>
        internal virtual int WorksheetIndex
        {
            get { return -1; }
        }

        #endregion // WorksheetIndex

        #region CreateChangeInfos

        /// <summary>
        /// Entries must be added in the same order as the ID constants, since each PopulateArray
        /// call uses index++ starting at 0, filling slots 0 to 3.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            int index = 0;
            // Name entry: getter, public setter, and SetNameImpl as the function that actually
            // applies the new value.
            ChangeInfo.PopulateArray(changeInfos, index++,
                    SheetChangeInfoContext.Create(
                    "Name",  // PropertyID_Name,
                    ExcelChangeAction.SheetPropertyChanged,
                    (Sheet d) => { return d.Name; },
                    (Sheet d, string v) => { d.Name = v; },
                    (Sheet d, string v) => { d.SetNameImpl(v); },
                    true,
                    true, WorksheetPermissions.None));

            // Changing this value does not change the protected state of the sheet.
            ChangeInfo.PopulateArray(changeInfos, index++,
                    SheetChangeInfoContext.Create(
                    "IsProtected",  // PropertyID_IsProtected,
                    ExcelChangeAction.SheetPropertyChanged,
                    (Sheet d) => { return d; },
                    (Sheet d, Sheet v) => { return; },
                    null,
                    false,
                    true, WorksheetPermissions.None));

            // IsTabSelected entry, with no separate apply function.
            ChangeInfo.PopulateArray(changeInfos, index++,
                    SheetChangeInfoContext.Create(
                    "IsTabSelected",  // PropertyID_IsTabSelected,
                    ExcelChangeAction.SheetPropertyChanged,
                    (Sheet d) => { return d.IsTabSelected; },
                    (Sheet d, bool v) => { d.IsTabSelected = v; },
                    null,
                    false,
                    false,WorksheetPermissions.None));

            // TabColorInfo entry, also with no separate apply function.
            ChangeInfo.PopulateArray(changeInfos, index++,
                    SheetChangeInfoContext.Create(
                    "TabColorInfo",
                    ExcelChangeAction.SheetPropertyChanged,
                    (Sheet d) => { return d.TabColorInfo; },
                    (Sheet d, WorkbookColorInfo v) => { d.TabColorInfo = v; },
                    null,
                    true,
                    false,WorksheetPermissions.None));

            // Length equals NextID, so every ID constant has a slot.
            return changeInfos;
        }

        #endregion //CreateChangeInfos

        #region IsLoading

        internal bool IsLoading
        {
            // A detached sheet is never considered loading.
            get { return this.workbook == null ? false : this.workbook.IsLoading; }
        }

        #endregion //IsLoading

        #region IsTabSelected

        internal bool IsTabSelected
        {
            get { return this.isTabSelected; }
            set { _ChangeInfos[IsTabSelectedID].UpdateField(this._changeInfoContext, ref this.isTabSelected, value, false); }
        }

        #endregion //IsTabSelected

        #region MoveToSheetIndex

        /// <summary>
        /// Moves the worksheet to a new location in the workbook.
        /// </summary>
        /// <param name="index">The new <see cref="Sheet.SheetIndex"/> for this worksheet. The index of the first 
        /// sheet is 0.</param>
        public void MoveToSheetIndex(int index)
        {
            // Moving needs an owning workbook; a detached sheet throws InvalidOperationException.
            if (this.Workbook == null)
                throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_CannotMoveDisconnectedWorksheet"));
            // Valid targets are 0 to Count - 1; with three sheets, index 3 throws
            // ArgumentOutOfRangeException.
            if (index < 0 || this.Workbook.Sheets.Count <= index)
                throw new ArgumentOutOfRangeException("index");

            // The current position is looked up at call time and handed to the collection as the
            // source index.
            this.Workbook.Sheets.MoveSheet(this.SheetIndex, index);
        }

        #endregion //MoveToSheetIndex

        #region OnCurrentFormatChanged

        /// <summary>
        /// Empty hook; derived sheets override it to react when the workbook format changes.
        /// </summary>
        internal virtual void OnCurrentFormatChanged(WorkbookFormat oldFormat)
        {
        }

        #endregion //OnCurrentFormatChanged

        #region OnIsProtectedChanged

        internal void OnIsProtectedChanged()
        {
            // The IsProtected entry's getter returns the sheet itself, so the sheet is passed as
            // both values; afterwards PropertyChanged is raised with the name "Protected".
            _ChangeInfos[IsProtectedID].OnChangeProcessed(this._changeInfoContext, this, this);
            this.RaisePropertyChanged("Protected");
        }

        #endregion //OnIsProtectedChanged

        #region OnRemovedFromCollection

        internal virtual void OnRemovedFromCollection()
        {
            // Clearing the reference detaches the sheet: CellReferenceMode, Culture,
            // CurrentFormat, Selected, SheetIndex and IsLoading all switch to their detached
            // defaults.
            this.workbook = null;
        }

        #endregion //OnRemovedFromCollection

        #region OnSelectedChanged

        internal void OnSelectedChanged()
        {
            this.RaisePropertyChanged("Selected");
        }

        #endregion //OnSelectedChanged

        #region OnVisibilityChanged

        internal virtual void OnVisibilityChanged(WorksheetVisibility oldValue, WorksheetVisibility newValue)
        {
            // Hiding a sheet clears its tab selection, but not while the workbook is loading, so
            // loaded selection state is kept as read.
            if (newValue != WorksheetVisibility.Visible && this.IsTabSelected && this.IsLoading == false)
                this.IsTabSelected = false;
        }
        #endregion OnVisibilityChanged

        #region RaisePropertyChanged

        internal virtual void RaisePropertyChanged(string propname)
        {
            // Raises nothing when no handler is attached.
            if (null != this.PropertyChanged)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propname));
        }
        #endregion RaisePropertyChanged

        #region Unprotect Overload

        /// <summary>
        /// Unprotects a sheet that has no password.
        /// </summary>
        public void Unprotect()
        {
            // Overload for sheets protected without a password.
            this.SheetProtection.PasswordInfo.Unprotect();
        }
        #endregion Unprotect Overload


        #region VerifyNameIsValid

        internal static void VerifyNameIsValid(string name, string paramName)
        {
            // An empty name is treated like null and throws ArgumentNullException.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(paramName, Utilities.GetString("LE_ArgumentNullException_WorksheetName"));

            // Restrict names from containing : \ / ? * [ ]
            if (name.IndexOfAny(new char[] { ':','\\', '/', '?', '*', '[', ']' }) >= 0)
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidWorksheetName"), paramName);

            // A name such as 'Data or Data' is rejected; apostrophes elsewhere in the name are
            // allowed.
            if (name.StartsWith("'") || name.EndsWith("'"))
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidWorksheetNameStartingQuote"), paramName);

            // Length is counted in UTF-16 characters, so 31 is the largest accepted length.
            if (name.Length > MaxWorksheetNameLength)
                throw new ArgumentException(Utilities.GetString("LE_ArgumentException_WorksheetNameTooLong"), paramName);
        }
        #endregion VerifyNameIsValid

        #region VerifyFormatLimits

        /// <summary>
        /// Empty in the base; derived sheets add their own errors for the format being tested.
        /// </summary>
        internal virtual void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
        {
        }

        #endregion //VerifyFormatLimits

        #region PropertyChanged

        /// <summary>
        /// Event that is raised when a property on this object is changed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion //PropertyChanged

        #region IRaisePropChangeEvent Members

        /// <summary>
        /// Explicit implementation forwarding to the virtual RaisePropertyChanged, so derived
        /// overrides are honored.
        /// </summary>
        void IRaisePropChangeEvent.RaisePropertyChanged(string property)
        {
            this.RaisePropertyChanged(property);
        }

        /// <summary>
        /// Exposes the same possibly-null workbook reference as the public Workbook property.
        /// </summary>
        Workbook IWorkbookProvider.Workbook
        {
            get { return this.Workbook; }
        }

        #endregion
    }
}
