/*
 * Settings dialog that shows or hides its connection-dependent tabs and group boxes from the
 * hierarchy provider's connection state and the offline flag. It follows
 * IsProviderConnectedChanged while the window is open. A DispatcherTimer clears the token info
 * label every nine seconds. OnClosed stops the timer, unhooks the event and disposes the view
 * model.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using cyroRel.Utils;
using cyroRel.Forms.Services;

namespace cyroRel.Forms.View;

public partial class SettingsWindow
{
    public ClientSettings Settings { get; set; }
    private IHierarchyProvider HierarchyProvider { get; }

    private bool OfflineMode { get; }
    private SettingsViewModel ViewModel { get; }
    private DispatcherTimer Timer { get; }

    public SettingsWindow(UnifyUserData settings, IHierarchyProvider hierarchyProvider, bool offlineMode)
    {
        InitializeComponent();
        // A null provider is rejected at once, because the constructor subscribes to it and reads
        // its state below.
        HierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
        OfflineMode = offlineMode;
        ViewModel = new SettingsViewModel(settings, this);
        DataContext = ViewModel;
        if (ViewModel.CloseWindow == null)
        {
            // Closing this way leaves DialogResult unset, so ShowDialog returns false.
            ViewModel.CloseWindow = Close;
        }

        if (ViewModel.CloseWindowOK == null)
        {
            ViewModel.CloseWindowOK = () =>
            {
                DialogResult = true;
                Close();
            };
        }

        HierarchyProvider.IsProviderConnectedChanged += _hierarchyProvider_IsProviderConnectedChanged;
        // The handler is called once by hand with the current IsConnected and IsCompatible values,
        // so the tabs match the provider before any change event arrives.
        _hierarchyProvider_IsProviderConnectedChanged(this, new ProviderConnectionState { IsCompatible = HierarchyProvider.IsCompatible, IsConnected = HierarchyProvider.IsConnected });
        Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(9) };
        Timer.Tick += Timer_Tick;
        Timer.Start();

    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        ViewModel.TokenInfoLabel = null;
    }
    protected override void OnClosed(EventArgs e)
    {
        Timer.Stop();
        Timer.Tick -= Timer_Tick;
        HierarchyProvider.IsProviderConnectedChanged -= _hierarchyProvider_IsProviderConnectedChanged;
        var model = DataContext as SettingsViewModel;
        base.OnClosed(e);
        model?.Dispose();
    }

    private void _hierarchyProvider_IsProviderConnectedChanged(object sender, ProviderConnectionState e)
    {
        // Everything is visible only when the provider is connected and compatible and the window
        // is not offline; otherwise the controls are Hidden, which keeps their layout space.
        var visibility = e.IsConnected && e.IsCompatible && !OfflineMode ? Visibility.Visible : Visibility.Hidden;
        DispatcherHelper.InvokeUi(() =>
        {
            Settings_Tab_Archive.Visibility = visibility;
            Settings_Tab_Offline.Visibility = visibility;
            Settings_Tab_Preferences.Visibility = visibility;
            Settings_Tab_Subscriptions.Visibility = visibility;
            Settings_GroupBox_FileComparer.Visibility = visibility;
            Settings_GroupBox_Layout.Visibility = visibility;
            Settings_GroupBox_Language.Visibility = visibility;
            ViewModel.ResetAboutText();
            ViewModel.ShowIdentityButtons = visibility;
            // Each connection change also clears the displayed user name and user id.
            ViewModel.UserName = string.Empty;
            ViewModel.UserId = 0;
        });
    }

    private void CyroRelWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        Activate();
        //due to the databinding, we need to refresh the selection once the combobox is really rendered
        cmbProvider.SelectedValue = HierarchyProviderService.Instance.HierarchyProvider.Configuration.CurrentEnvironment.Name;
        cmbProvider.ApplyTemplate();
    }
}
