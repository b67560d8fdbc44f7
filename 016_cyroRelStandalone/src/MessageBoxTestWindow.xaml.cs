/*
 * A WPF test window with four areas. It shows Win32 and WPF message boxes from the UI thread and
 * from background tasks, with and without an owner and with different options. It fetches
 * breadcrumbs and cross-checks them. It encodes and decodes bearer tokens and reads or saves the
 * provider's token. It converts between WebDAV names, item URIs and paths. Token state lives in
 * the ti property, whose setter pushes the value into the token text boxes; a DispatcherTimer
 * re-renders the validity line every 11 seconds. Tab switches remember the window size so each
 * tab's layout can be restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Threading;
using cyroRel.API;
using cyroRel.API.Breadcrumb;
using cyroRel.API.Events;
using cyroRel.Common;
using cyroRel.Forms;
using cyroRel.Forms.Controls.Breadcrumb;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using System.Windows.Controls.Primitives;
using cyroRel.Resources;
using System.Runtime.CompilerServices;
using System.IO;

namespace cyroRel.Standalone;

/// <summary>
/// Interaction logic for MessageBoxTestWindow.xaml
/// </summary>
public partial class MessageBoxTestWindow : Window
{
	#region fields
	/// <summary>
	/// Raw flag value cast into MessageBoxOptions, which has no named member for it; the tests pass
	/// it to both the Win32 and the WPF box to compare how each handles it.
	/// </summary>
	private const MessageBoxOptions TOPMOST = (MessageBoxOptions)0x00040000;
	/// <summary>
	/// Current token serializer; its _fallback supplies the legacy serializer, so both are taken
	/// from one factory call in the constructor.
	/// </summary>
	private readonly TokenInfoDataProtectionSerializer _tis;
	private readonly TokenInfoSerializer _legacyTis;
	private DispatcherTimer? _timer;
	/// <summary>
	/// Window sizes recorded on tab switches; null until the first switch, in which case nothing is
	/// restored.
	/// </summary>
	private Size? messageBoxSize;
	private Size? breadcrumbSize;
	private TokenInfo? _ti;
	private const string NOT_AVAILABLE = "not available";
	private static readonly Serilog.ILogger log = Serilog.Log.ForContext<MessageBoxTestWindow>();

	private IntPtr noHWnd => IntPtr.Zero;
	private Window? noOwner => null;
	private IntPtr hWnd => new WindowInteropHelper(this).Handle;
	private Window owner => this;
	#endregion

	#region constructors
	public MessageBoxTestWindow()
	{
		// The direct casts throw InvalidCastException if the factory or its fallback returns
		// another serializer type, so the window cannot be constructed then.
		_tis = (TokenInfoDataProtectionSerializer)TokenInfoSerializerFactory.CreateTokenInfoSerializer(log);
		_legacyTis = (TokenInfoSerializer)_tis._fallback;
		InitializeComponent();
		// Every BreadcrumbDataDeletedValues member becomes a combo item and the first is
		// preselected, so SelectedItem is never null when the breadcrumb fetch casts it.
		Enum.GetValues(typeof(BreadcrumbDataDeletedValues)).OfType<BreadcrumbDataDeletedValues>().ForEach(
			b => CbxHiddenDeleted.Items.Add(b));
		CbxHiddenDeleted.SelectedIndex = 0;
		_timer = new DispatcherTimer();
		// The validity text is only recomputed on this tick or when token details refresh, so an
		// expiry can show up to 11 seconds late.
		_timer.Interval = TimeSpan.FromSeconds(11);
		_timer.Start();
		_timer.Tick += Timer_Tick;
	}

	protected override void OnClosed(EventArgs e)
	{
		_timer.Stop();
		base.OnClosed(e);
	}

	private void Timer_Tick(object? sender, EventArgs e)
	{
		RefreshValidText();
	}

	private void RefreshValidText()
	{
		// Three outcomes: a positive remaining duration shows it with the range; zero or negative
		// shows the expired notice; a null or empty token shows "not available".
		tbValid.Text = ti?.HasValue == true
			? ((ti.Valid > TimeSpan.Zero)
				? $"Token valid {ti.Valid.FormatDuration(false, true, false)} from {ti.ValidFrom} to {ti.ValidTo}"
				: $"TOKEN EXPIRED! Valid from {ti.ValidFrom} to {ti.ValidTo}")
			: NOT_AVAILABLE;
	}

	#endregion
	#region methods
	#region TabControl and overall SizeToContent
	private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		// Entering tab 0 stores the current size in messageBoxSize, lets height follow content
		// with a resize grip, and reapplies breadcrumbSize; any other tab stores breadcrumbSize,
		// sizes to content both ways without resizing, and reapplies messageBoxSize.
		if (sender is TabControl c)
			if (c.SelectedIndex == 0)
			{
				messageBoxSize = new Size(Width, Height);
				SizeToContent = SizeToContent.Height;
				ResizeMode = ResizeMode.CanResizeWithGrip;
				if (breadcrumbSize is {} s)
				{
					Width = s.Width;
					Height = s.Height;
				}
			}
			else
			{
				breadcrumbSize = new Size(Width, Height);
				SizeToContent = SizeToContent.WidthAndHeight;
				ResizeMode = ResizeMode.CanMinimize;
				if (messageBoxSize is { } m)
				{
					Width = m.Width;
					Height = m.Height;
				}
			}
	}
	#endregion
	#region MessageBox
	private void IconAndButtons_Click(object? sender, RoutedEventArgs? e)
	{
		// Runs the async test to completion synchronously, so the UI thread is blocked until all
		// lookups finish.
		AsyncHelpers.RunSync(TestUsersAsync);
	}

	/// <summary>
	/// Each lookup is issued once with gRpcDisabled set and once with it cleared, using the same
	/// arguments, so both settings of the flag are exercised back to back; results are discarded.
	/// Without a current user nothing runs.
	/// </summary>
	private async Task TestUsersAsync()
	{
		var hp = HierarchyProviderService.Instance.HierarchyProvider;

		var current = hp.GetCurrentUserSync();
		if (current is null) return;
		((HierarchyProvider)hp).gRpcDisabled = true;
		_ = await hp.UserGroup_GetUsersAsync(new List<int> { current.ID });
		((HierarchyProvider)hp).gRpcDisabled = false;
		_ = await hp.UserGroup_GetUsersAsync(new List<int> { current.ID });


		((HierarchyProvider)hp).gRpcDisabled = true;
		_ = await hp.UserGroup_GetUsersAsync(new List<int> { 1 });
		((HierarchyProvider)hp).gRpcDisabled = false;
		_ = await hp.UserGroup_GetUsersAsync(new List<int> { 1 });

		_ = await hp.UserGroup_ListAsync(
			new PrincipalSearchOptions
			{
				SearchCriteria = "root@ip",
				IncludeUsers = true,
				IncludeSystemTenant = true
			});
		_ = await hp.UserGroup_ListAsync(
			new PrincipalSearchOptions
			{
				SearchCriteria = "test.user@company.example",
				IncludeUsers = true
			});
		_ = await hp.UserGroup_ListAsync(
			new PrincipalSearchOptions
			{
				SearchCriteria = "rootgroup@ip",
				IncludeGroups = true,
				IncludeSystemTenant = true,
			});
		var l = await hp.UserGroup_ListAsync(
			new PrincipalSearchOptions
			{
				SearchCriteria = "ROOTGROUP",
				IncludeGroups = true,
				IncludeSystemTenant = true,
			});
		// The root group found by the last search supplies the id for the group lookups below.
		var rootGroup = l.Result.Groups.FirstOrDefault();

		((HierarchyProvider)hp).gRpcDisabled = true;
		_ = await hp.UserGroup_GetGroupsAsync(new List<int> { rootGroup.Id });
		((HierarchyProvider)hp).gRpcDisabled = false;
		_ = await hp.UserGroup_GetGroupsAsync(new List<int> { rootGroup.Id });

		((HierarchyProvider)hp).gRpcDisabled = true;
		_ = await hp.UserGroup_GetGroupsAndUsersByGroupIdAsync(rootGroup.Id);
		((HierarchyProvider)hp).gRpcDisabled = false;
		_ = await hp.UserGroup_GetGroupsAndUsersByGroupIdAsync(rootGroup.Id);

	}

	/// <summary>
	/// Each pair shows the same scenario through the Win32 helper and the WPF helper; the message
	/// text states the expected placement and taskbar behaviour, which the tester compares with
	/// what appears.
	/// </summary>
	private void WithoutParent_Click(object sender, RoutedEventArgs e)
	{
		WinBox("Box 1.1", "Floating with grouped task bar icon", noHWnd);
		WpfBox("Box 1.1", "Floating with grouped task bar icon", noOwner);

		WinBox("Box 1.2", "On DefaultDesktop and TopMost with separate task bar icon", noHWnd, options: MessageBoxOptions.DefaultDesktopOnly);
		WpfBox("Box 1.2", "On DefaultDesktop and TopMost with separate task bar icon", noOwner, options: MessageBoxOptions.DefaultDesktopOnly);

		WinBox("Box 1.3", "TopMost for Application with grouped task bar icon", noHWnd, options: TOPMOST);
		WpfBox("Box 2.3", "Expected to fail (no TOPMOST for WPF)!", noOwner, options: TOPMOST);

		WinBox("Box 1.4", "ServiceNotification, DefaultDesktop and TopMost with separate task bar icon", noHWnd, options: MessageBoxOptions.ServiceNotification);
		WpfBox("Box 1.4", "ServiceNotification, DefaultDesktop and TopMost with separate task bar icon", noOwner, options: MessageBoxOptions.ServiceNotification);
	}

	/// <summary>
	/// Same scenarios as above, but bound to this window through its handle or as the WPF owner.
	/// </summary>
	private void WithParent_Click(object sender, RoutedEventArgs e)
	{
		WinBox("Box 2.1", "Bound to the MessageBoxTestWindow with no task bar icon", hWnd);
		WpfBox("Box 2.1", "Bound to the MessageBoxTestWindow with no task bar icon", owner);

		WinBox("Box 2.2", "Not shown at all", hWnd, options: MessageBoxOptions.DefaultDesktopOnly);
		WpfBox("Box 2.2", "Fails (no owner if DefaultDesktop)!", owner, options: MessageBoxOptions.DefaultDesktopOnly);

		WinBox("Box 2.3", "TopMost with no task bar icon ", hWnd, options: TOPMOST);
		WpfBox("Box 2.3", "Fails (no TOPMOST for WPF)!", owner, options: TOPMOST);

		WinBox("Box 2.4", "Not shown at all", hWnd, options: MessageBoxOptions.ServiceNotification);
		WpfBox("Box 2.4", "Fails (no owner if ServiceNotification)!", owner, options: MessageBoxOptions.ServiceNotification);
	}

	private void FromBackgroundLocked_Click(object sender, RoutedEventArgs e)
	{
		// The task is awaited with Wait on the UI thread, so the window stays blocked until both
		// boxes on the background thread are closed.
		var t = new Task(BackBox_alwaysLocks);
		t.Start();
		t.Wait();
	}
	private void BackBox_alwaysLocks()
	{
		WinBox("BackBox 3", "?", noHWnd, icon: MessageBoxImage.Information);
		WpfBox("BackBox 3", "?", noOwner, icon: MessageBoxImage.Information);
	}

	private void FromBackground_Click(object sender, RoutedEventArgs e)
	{
		// The handle is read on the UI thread before the task starts, so the background code only
		// needs the handle value, not the Window.
		var hWnd = this.hWnd;
		var t = new Task(() => AsyncBackBox_doesNotLock(hWnd));
		// Not awaited: the click returns at once and the boxes appear from a thread-pool thread
		// while this window stays responsive.
		t.Start();
	}

	private void AsyncBackBox_doesNotLock(IntPtr hWnd)
	{
		WinBox("AsyncBackBox 4.1", "Floating with grouped task bar icon", noHWnd);
		WpfBox("AsyncBackBox 4.1", "Floating with grouped task bar icon", noOwner);
		WinBox("AsyncBackBox 4.2", "Bound to the MessageBoxTestWindow with no task bar icon", hWnd);
		// Passes this window as owner from a background thread; the expectation text records that
		// this case fails.
		WpfBox("AsyncBackBox 4.2", "Fails (no access to Window from background thread", owner);
	}


	/// <summary>
	/// Button 0 is MessageBoxButton.OK and options 0 is none. The box text lists the expectation
	/// plus every parameter so each box documents its own test case.
	/// </summary>
	private void WinBox(string name, string message, IntPtr hWnd, MessageBoxButton button = 0, MessageBoxImage icon = MessageBoxImage.None, MessageBoxOptions options = 0)
	{
		var d = $"Expectation: {message}\n\n{nameof(hWnd)} = {hWnd}\n{nameof(MessageBoxButton)}.{button}\n{nameof(MessageBoxImage)}.{icon}\n{nameof(MessageBoxOptions)}.{options}";
		var c = $"{name}: Win32 MessageBox";
		try
		{
			MessageBoxHelperService.ShowMessageBox(hWnd, d, c, button, icon, options);
		}
		catch (Exception ew)
		{
			// Any exception from the helper is shown in a plain WPF box without owner or options,
			// with the same caption and the exception text appended.
			MessageBox.Show($"{d}\n\nFAILED: {ew}", c, button, icon);
		}
	}

	private void WpfBox(string name, string message, Window? owner, MessageBoxButton button = 0, MessageBoxImage icon = MessageBoxImage.None, MessageBoxOptions options = 0)
	{
		var d = $"Expectation: {message}\n\n{nameof(owner)} = {owner.FormatValue()}\n{nameof(MessageBoxButton)}.{button}\n{nameof(MessageBoxImage)}.{icon}\n{nameof(MessageBoxOptions)}.{options}";
		var c = $"{name}: WPF MessageBox";
		try
		{
			MessageBoxHelperService.ShowMessageBox(owner, d, c, button, icon, options);
		}
		catch (Exception ew)
		{
			MessageBox.Show($"{d}\n\nFAILED: {ew}", c, button, icon);
		}
	}
	#endregion
	#region BreadCrumb
	private void BtnFetchBreadcrumb_Click(object sender, RoutedEventArgs e)
	{
		var itemUri = this.CbxItemUri.Text;
		// The hidden WebDAV name and deleted value apply only while CbxHidden is checked;
		// otherwise null and UNKNOWN are passed.
		var hiddenWebDavName = this.CbxHidden.IsChecked == true
			? this.TbxHiddenWebDavName.Text
			: null;
		var hiddenDeleted = this.CbxHidden.IsChecked == true
			? (BreadcrumbDataDeletedValues)CbxHiddenDeleted.SelectedItem
			: BreadcrumbDataDeletedValues.UNKNOWN;
		var (bcData, errorString) = GetBreadcrumbData(itemUri, this.CbxDeleted.IsChecked == true, hiddenWebDavName, hiddenDeleted);
		// Assigning a fresh empty value first means the following assignment is always a change,
		// even if bcData equals the previous value.
		CtlBreadcrumb.Breadcrumb = BreadcrumbData.New(); // make sure to get new data
		CtlBreadcrumb.Breadcrumb = bcData;
		// Clears any earlier error text when this fetch has none.
		this.tbMessage.Text = errorString ?? String.Empty;
		// Only a successful fetch adds the URI to the drop-down history; Contains compares
		// exactly, so URIs that differ only in case are kept as separate entries.
		if (bcData is not null)
		{
			var existingItems = this.CbxItemUri.Items;
			if (!existingItems.Contains(itemUri))
			{
				if (existingItems.Count > 0)
				{
					// Finds the first entry that sorts after the new URI ignoring case and inserts
					// before it; e.g. with "a" and "c" listed, "b" is inserted at index 1. If none
					// sorts after it, the URI is appended.
					var nearestByText = existingItems.Cast<string>().Select((uri, idx) => new { uri, idx }).FirstOrDefault(b => String.Compare(b.uri, itemUri, StringComparison.OrdinalIgnoreCase) > 0);
					if (nearestByText is null)
					{
						existingItems.Add(itemUri);
					}
					else
					{
						existingItems.Insert(nearestByText.idx, itemUri);
					}
				}
				else
				{
					existingItems.Add(itemUri);
				}
			}
		}
	}
	/// <summary>
	/// Fetch BreadcrumbData
	/// </summary>
	private (BreadcrumbData? bcData, string? errorString) GetBreadcrumbData(string itemUri, bool includeDeletedDetails, string? hiddenWebDavName, BreadcrumbDataDeletedValues hiddenDeleted)
	{
		// Reports a missing provider with a box and returns (null, null), so the caller shows no
		// error text.
		var hierarchyProvider = HierarchyProviderService.Instance?.HierarchyProvider;
		if (hierarchyProvider == null)
		{
			MessageBox.Show(this, "There is no HierarchyProvider!");
			return (null, null);
		}
		BreadcrumbData? bc = null;
		// With a hidden WebDAV name the extended builder is used alone and its result is returned
		// without the cross-checks below.
		if (hiddenWebDavName != null)
		{
			var b = new BreadcrumbBuilderEx(hierarchyProvider);
			var result = AsyncHelpers.RunSync(() => b.BreadCrumb_GetExAsync(itemUri, hiddenWebDavName, hiddenDeleted));
			bc = result.bcData;
			return (bc, null);
		}
		// The same URI is fetched without and with deleted details; the pair must agree on
		// outcome, text and parts, otherwise an error box is shown and no breadcrumb is returned.
		var resultAsync = AsyncHelpers.RunSync(() => hierarchyProvider.BreadCrumb_GetDataExAsync(itemUri, false));
		var resultAsync2 = AsyncHelpers.RunSync(() => hierarchyProvider.BreadCrumb_GetDataExAsync(itemUri, true));
		if (resultAsync.OperationResult != resultAsync2.OperationResult)// rarely
		{
			ShowError(
				resultAsync.IsFailure ? $"failed {resultAsync.Exception}" : $"returned {resultAsync.Result}"
				, resultAsync2.IsFailure ? $"failed {resultAsync2.Exception}" : $"returned {resultAsync2.Result}"
				);
			// The message comes from whichever call failed, the first one taking precedence.
			return (null, (resultAsync.Exception ?? resultAsync2.Exception).ToString());
		}
		if (resultAsync.Result?.Text != resultAsync2.Result?.Text)// rarely
		{
			ShowError(resultAsync.Result?.Text, resultAsync2.Result?.Text);
			return (null, null);
		}
		// Each part renders as "  name (uri)" on its own line, giving one comparable string per
		// call.
		var s1 = resultAsync.Result?.Parts?.Select(b => $"  {b.WebDavName} ({b.ItemUri})").JoinNotNullOrEmpty(Environment.NewLine);
		var s2 = resultAsync2.Result?.Parts?.Select(b => $"  {b.WebDavName} ({b.ItemUri})").JoinNotNullOrEmpty(Environment.NewLine);
		if (s1 != s2)// very rarely
		{
			ShowError(s1, s2);
			return (null, null);
		}
		// These two checks only report an unexpected presence or absence of deleted details; the
		// fetch still returns a result.
		if (resultAsync.Result?.Deleted != null)
		{
			ShowError("returned deleted: " + resultAsync.Result.Deleted?.Select(b => b.FormatValue()).JoinNotNullOrEmpty(", "));
		}
		if (resultAsync2.Result != null && resultAsync2.Result.Deleted == null)
		{
			ShowError(null, "returned no deleted!");
		}
		// The checkbox picks which of the two agreeing results is displayed.
		return (includeDeletedDetails ? resultAsync2.Result : resultAsync.Result, null);
	}

	/// <summary>
	/// Each non-null argument adds a section labelled with the call that produced it, so callers
	/// pass values only in the slots they want shown.
	/// </summary>
	private void ShowError(string? bcData2 = null, string? bcData3 = null, string? bcData4 = null)
	{
		string s = String.Empty;
		if (bcData2 != null)
		{
			s += $"GetDataExAsync(includeDeletedDetails: false){Environment.NewLine}{bcData2}";
		}
		if (bcData3 != null)
		{
			s += $"GetDataExAsync(includeDeletedDetails: true){Environment.NewLine}{bcData3}";
		}
		if (bcData4 != null)
		{
			s += $"BreadCrumb_GetExAsync(...){Environment.NewLine}{bcData4}";
		}
		MessageBox.Show(this, s, $"Error fetching breadcrumb");
	}


	private void CbxEnabled_Click(object sender, RoutedEventArgs e)
	{
		bool isEnabled = this.CbxEnabled.IsChecked == true;
		CtlBreadcrumb.BreadcrumbEnabled = isEnabled;
	}
	#endregion
	#region TokenInfo
	/// <summary>
	/// Failures come back as the exception text instead of throwing, so the error appears in the
	/// plain-token box.
	/// </summary>
	private string UnprotectToken(string? encToken)
	{
		try
		{
			if (String.IsNullOrEmpty(encToken)) return String.Empty;
			return this._tis.DecodeBearerToken(encToken);
		}
		catch (Exception ex)
		{
			return $"{ex}";
		}
	}

	private string ProtectToken(string? token, bool encodeLegacyFormat = false)
	{
		try
		{
			// Empty input yields an empty string rather than encoding nothing.
			if (String.IsNullOrEmpty(token)) return String.Empty;
			// The legacy format uses per-user DPAPI protection with the fixed entropy "cyroRel".
			// Only the same Windows user with that entropy can unprotect it.
			return encodeLegacyFormat
				? TokenInfoSerializer.Protect(token, "cyroRel", DataProtectionScope.CurrentUser)						// encoded with legacy format
				: _tis.EncodeBearerToken(token);	// encoded with new format
		}
		catch (Exception ex)
		{
			return $"{ex}";
		}
	}

	/// <summary>
	/// Decoding the edited encrypted value fills the plain box, then ti is rebuilt from all fields;
	/// the ti setter then re-encodes it into the encrypted box.
	/// </summary>
	private void tbxEncToken_LostFocus(object sender, RoutedEventArgs e)
	{
		tbxToken.Text = UnprotectToken(tbxEncToken.Text);
		UpdateTokenInfo();
	}

	private void tbxToken_LostFocus(object sender, RoutedEventArgs e)
	{
		// The legacy checkbox decides which format the plain token is encoded with.
		tbxEncToken.Text = ProtectToken(tbxToken.Text, cbxLegacy.IsChecked.GetValueOrDefault());
		UpdateTokenInfo();
	}

	private void tbxRefreshToken_LostFocus(object sender, RoutedEventArgs e)
	{
		UpdateTokenInfo();
	}

	private void tbxIssuer_LostFocus(object sender, RoutedEventArgs e)
	{
		UpdateTokenInfo();
	}

	private void UpdateTokenInfo()
	{
		// Blank or whitespace fields become null; others are trimmed before use.
		string? refreshToken = String.IsNullOrWhiteSpace(this.tbxRefresh.Text) ? null : tbxRefresh.Text.Trim();
		string? issuer = String.IsNullOrWhiteSpace(this.tbxIssuer.Text) ? null : tbxIssuer.Text.Trim();
		if (ti is null)
		{
			// No explicit validity dates are passed here, so ValidFrom and ValidTo come from
			// whatever TokenInfo.Create derives.
			ti = TokenInfo.Create(tbxToken.Text, refreshToken, default(DateTimeOffset?), default(DateTimeOffset?), issuer, default);
		}
		else
		{
			ti = TokenInfo.Create(tbxToken.Text, refreshToken, default(DateTimeOffset?), default(DateTimeOffset?), issuer, default);
		}
	}

	private void BtnGetToken_Click(object sender, RoutedEventArgs e)
	{
		// Token transfer needs the concrete HierarchyProvider; any other provider type is treated
		// as missing.
		var hp = HierarchyProviderService.Instance?.HierarchyProvider as HierarchyProvider;
		if (hp == null)
		{
			MessageBox.Show(this, "There is no HierarchyProvider!");
			return;
		}
		ti = hp.GetSavedBearerToken();
	}

	private void BtnSetToken_Click(object sender, RoutedEventArgs e)
	{
		var hp = HierarchyProviderService.Instance?.HierarchyProvider as HierarchyProvider;
		if (hp == null)
		{
			MessageBox.Show(this, "There is no HierarchyProvider!");
			return;
		}
		// Rebuilds ti from the current text first so the saved token matches what is typed,
		// including edits whose LostFocus has not yet fired.
		UpdateTokenInfo();
		hp.SetSavedBearerToken(ti);

	}

	/// <summary>
	/// Invariant: reset Token => set TokenEnc!!!
	/// </summary>
	private TokenInfo? ti
	{
		get => _ti;
		set
		{
			// Only a token with a value updates the boxes; assigning null or an empty token keeps
			// their current text.
			_ti = value;
			if (ti?.HasValue == true)
			{
				// Comparing first avoids rewriting a box that already holds the same text.
				if (tbxToken.Text != ti.Token) tbxToken.Text = ti.Token;
				{
					// The encoded text is recomputed with the current legacy setting each time,
					// whether or not the plain token changed.
					var newEnc = ProtectToken(ti.Token, cbxLegacy.IsChecked.GetValueOrDefault());
					if (tbxEncToken.Text != newEnc) tbxEncToken.Text = newEnc;
				}
				RefreshTokenDetails();
			}
		}
	}

	private void RefreshTokenDetails()
	{
		// Fills refresh token and issuer from ti, or clears them, then updates the validity line.
		if (ti?.HasValue == true)
		{
			tbxRefresh.Text = ti.RefreshToken;
			tbxIssuer.Text = ti.Issuer;
		}
		else
		{
			tbxRefresh.Text = null;
			tbxIssuer.Text = null;
		}
		RefreshValidText();
	}
	#endregion
	#region WebDav / ItemUri conversion
	/// <summary>
	/// The setters also show the text length in the label next to each box.
	/// </summary>
	private string WebDavName { get => tbWebDavName.Text; set { tbWebDavName.Text = value; lbWebDavName.Text = value.Length.ToString(); } }
	private string ItemUri { get => tbItemUri.Text; set { tbItemUri.Text = value; } }
	private string CyroRelPath { get => tbCyroRelPath.Text; set { tbCyroRelPath.Text = value; lbCyroRelPath.Text = value.Length.ToString(); } }

	private string ShellPath { get => tbShellPath.Text; set { tbShellPath.Text = value; lbShellPath.Text = value.Length.ToString(); } }

	/// <summary>
	/// Computed on every read from the %appdata% template by the current provider.
	/// </summary>
	static private string LocalMirrorRoot => HierarchyProviderService.Instance.HierarchyProvider.CalculateLocalMirrorRoot(@"%appdata%\cyroRelMirror");

	private async void BtnConvertWebDav_Click(object sender, RoutedEventArgs e)
	{
		try
		{
			// The grid stays disabled while the call is pending so the conversions cannot be
			// started again; finally re-enables it on success and failure.
			gdWebDav.IsEnabled = false;
			// ResultOrThrow turns a failed result into an exception, so all errors end in the same
			// message box with the method name in the caption.
			ItemUri = (await HierarchyProviderService.Instance.HierarchyProvider.GetUriFromWebDav(WebDavName))
				.ResultOrThrow(nameof(BtnConvertWebDav_Click));
		}
		catch (Exception ex)
		{
			MessageBoxHelperService.ShowMessageBox(owner, ex.Message, "GetUriFromWebDav(" + WebDavName + ") failed", icon: MessageBoxImage.Error);
		}
		finally
		{
			gdWebDav.IsEnabled = true;
		}
	}
	private async void BtnConvertPath_Click(object sender, RoutedEventArgs e)
	{
		try
		{
			gdWebDav.IsEnabled = false;
			ItemUri = (await HierarchyProviderService.Instance.HierarchyProvider.ShellExtension_GetItemUriFromPathAsync(CyroRelPath))
				.ResultOrThrow(nameof(BtnConvertPath_Click));
		}
		catch (Exception ex)
		{
			MessageBoxHelperService.ShowMessageBox(owner, ex.Message, $"GetItemUriFromPathAsync({CyroRelPath}) failed", icon: MessageBoxImage.Error);
		}
		finally
		{
			gdWebDav.IsEnabled = true;
		}
	}

	/// <summary>
	/// Three independent conversions run in turn, each with its own try, so a failure in one still
	/// lets the later ones run with the same ItemUri.
	/// </summary>
	private async void BtnConvertItemUri_Click(object sender, RoutedEventArgs e)
	{
		try
		{
			gdWebDav.IsEnabled = false;
			WebDavName = (await HierarchyProviderService.Instance.HierarchyProvider.GetWebDavFromUri(ItemUri))
				.ResultOrThrow(nameof(BtnConvertItemUri_Click));
		}
		catch (Exception ex)
		{
			MessageBoxHelperService.ShowMessageBox(owner, ex.Message, "GetWebDavFromUri(" + ItemUri + ") failed", icon: MessageBoxImage.Error);
		}
		finally
		{
			gdWebDav.IsEnabled = true;
		}
		try
		{
			gdWebDav.IsEnabled = false;
			var r = await HierarchyProviderService.Instance.HierarchyProvider.ShellExtension_GetPathFromItemUriAsync(ItemUri);
			CyroRelPath = r.ResultOrThrow(nameof(BtnConvertItemUri_Click));
		}
		catch (Exception ex)
		{
			MessageBoxHelperService.ShowMessageBox(owner, ex.Message, $"ShellExtension_GetPathFromItemUriAsync({ItemUri}) failed", icon: MessageBoxImage.Error);
		}
		finally
		{
			gdWebDav.IsEnabled = true;
		}
		// Declared outside the try so the error caption can show it; it stays null if reading
		// LocalMirrorRoot itself threw.
		string? localMirrorRoot = null;
		try
		{
			gdWebDav.IsEnabled = false;
			localMirrorRoot = LocalMirrorRoot;
			var shellPath = await HierarchyProviderService.Instance.HierarchyProvider.ShellExtension_GetPathOnDiskFromItemUriAsync(localMirrorRoot, ItemUri);
			ShellPath = shellPath.ResultOrThrow(nameof(BtnConvertItemUri_Click));
		}
		catch (Exception ex)
		{
			MessageBoxHelperService.ShowMessageBox(owner, ex.Message, $"ShellExtension_GetPathOnDiskFromItemUriAsync({localMirrorRoot}, {ItemUri}) failed", icon: MessageBoxImage.Error);
		}
		finally
		{
			gdWebDav.IsEnabled = true;
		}
	}

	private void BtnSelectItemUri_Click(object sender, RoutedEventArgs e)
	{
		var uri = new ItemURI(ItemUri);
		// Publishes one open request for the URI text via the event aggregator.
		EventAggregatorService.Instance.EventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOne(uri);
	}

	private void BtnFetchItemUri_Click(object sender, RoutedEventArgs e)
	{
		// Prefers the first selected document; otherwise uses the selected hierarchy element; if
		// neither is set ItemUri is left unchanged.
		if (UIStateService.Instance.SelectedDocumentsItemUris?.Count > 0)
		{
			ItemUri = UIStateService.Instance.SelectedDocumentsItemUris[0];
		}
		else if (UIStateService.Instance.SelectedHierarchyElementItemURI != default)
		{
			ItemUri = (string)UIStateService.Instance.SelectedHierarchyElementItemURI;
		}
	}
	#endregion
	#endregion methods
}
