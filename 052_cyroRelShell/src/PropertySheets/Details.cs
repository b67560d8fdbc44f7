/*
 * Shows a property-sheet tab that lists application and configuration values in a two-column list.
 * It also has buttons to reload settings and to launch disk cleanup. The constructor makes sure
 * the shared worker exists before the controls are built, because the load handler reads offline
 * state, paths and settings from it. The load handler fills the list through AddProperty, and the
 * reset button reuses it after clearing the list. Register and UnRegister hook the class into COM
 * registration for the key named in TargetExtension.
 */
namespace cyroRel.Shell.PropertySheets;

using System;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Resources;
using cyroRel.Shell;
using LogicNP.EZNamespaceExtensions;
using LogicNP.EZShellExtensions;
using Nornenia.Unify.Common;
using Serilog;

[TargetExtension(Microsoft.Win32.RegistryHive.ClassesRoot, "CLSID\\{B4486A35-F86F-4199-B431-2FA5AFFC095A}")]
[Guid("7785FC51-FDBE-41FA-B8AB-32AACDE53773")]
[ComVisible(true)]
public class Details : PropertySheetExtension
{
    internal static readonly ILogger log = Serilog.Log.ForContext<Details>();
    private TableLayoutPanel mainPanel;
    private Button btnCleanup;
    private ListView propertyGrid;
    private ColumnHeader propColumn;
    private ColumnHeader valueColumn;
    private Button btnReset;

    private Common.Worker CommonWorker => Common.Worker.Instance;

    private bool IsOffline => Common.Worker.Instance.IsOffline;

    private IHierarchyProvider HierarchyProvider => CommonWorker.HierarchyProvider;

    public NSEItem[] Items;

    public Details()
    {
        // This runs before InitializeComponent so that CommonWorker and HierarchyProvider can be
        // read when Load fires.
        Worker.EnsureInstance();
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        mainPanel = new(); btnCleanup = new(); propertyGrid = new(); propColumn = new(); valueColumn = new(); btnReset = new();
        mainPanel.SuspendLayout();
        SuspendLayout();
        // 
        // mainPanel
        // 
        mainPanel.ColumnCount = 2;
        mainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        mainPanel.ColumnStyles.Add(new ColumnStyle());
        mainPanel.Controls.Add(btnCleanup, 0, 1);
        mainPanel.Controls.Add(propertyGrid, 0, 0);
        mainPanel.Controls.Add(btnReset, 1, 1);
        mainPanel.Location = new System.Drawing.Point(3, 3);
        mainPanel.Name = "mainPanel";
        mainPanel.RowCount = 2;
        mainPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        mainPanel.RowStyles.Add(new RowStyle());
        mainPanel.Size = new System.Drawing.Size(347, 447);
        mainPanel.TabIndex = 3;
        // 
        // propertyGrid
        // 
        propertyGrid.Columns.AddRange(new ColumnHeader[] { propColumn, valueColumn });
        mainPanel.SetColumnSpan(propertyGrid, 2);
        propertyGrid.Dock = DockStyle.Fill;
        propertyGrid.Location = new System.Drawing.Point(3, 3);
        propertyGrid.Name = "propertyGrid";
        propertyGrid.Size = new System.Drawing.Size(341, 405);
        propertyGrid.TabIndex = 1;
        propertyGrid.UseCompatibleStateImageBehavior = false;
        propertyGrid.View = View.Details;
        // 
        // propColumn
        // 
        propColumn.Text = Localization.Shell_GlobalPropertiesName;
        propColumn.Width = 145;
        // 
        // valueColumn
        // 
        valueColumn.Text = Localization.Shell_GlobalPropertiesValue;
        valueColumn.Width = 185;
        // 
        // btnCleanup
        // 
        btnCleanup.AutoSize = true;
        btnCleanup.Dock = DockStyle.Right;
        btnCleanup.Location = new System.Drawing.Point(150, 414);
        btnCleanup.Name = "btnCleanup";
        btnCleanup.Size = new System.Drawing.Size(75, 30);
        btnCleanup.TabIndex = 3;
        btnCleanup.Text = Localization.Shell_GlobalPropertiesCleanupButton;
        btnCleanup.UseVisualStyleBackColor = true;
        btnCleanup.Click += btnCleanup_Click;
        // 
        // btnReset
        // 
        btnReset.AutoSize = true;
        btnReset.Dock = DockStyle.Fill;
        btnReset.Location = new System.Drawing.Point(231, 414);
        btnReset.Name = "btnReset";
        btnReset.Size = new System.Drawing.Size(113, 30);
        btnReset.TabIndex = 4;
        btnReset.Text = Localization.Shell_GlobalPropertiesResetButton;
        btnReset.UseVisualStyleBackColor = true;
        btnReset.Click += btnReset_Click;
        // 
        // Details
        // 
        Controls.Add(mainPanel);
        Icon = System.Drawing.Icon.FromHandle(Properties.Resources.cyroRel_512.GetHicon());
        Name = "Details";
        Text = Localization.Shell_GlobalPropertiesTab;
        Load += PropertySheetExtension_Load;
        mainPanel.ResumeLayout(false);
        mainPanel.PerformLayout();
        ResumeLayout(false);
    }

    private void PropertySheetExtension_Load(object sender, EventArgs e)
    {
        try
        {
            // Rows are added only when Items is null or does not hold exactly one item, so with a
            // single selected item the tab stays empty.
            if (Items == null || Items.Length != 1)
            {
                var title = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(),
                    typeof(AssemblyTitleAttribute), inherit: false)).Title;

                AddProperty(Localization.Shell_GlobalPropertiesApp, title);

                AddProperty(Localization.Shell_GlobalPropertiesVersion,
                    AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version.ToString());

                AddProperty(Localization.Shell_GlobalPropertiesFileVersion,
                    FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString());

                var company = ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(),
                    typeof(AssemblyCompanyAttribute), inherit: false)).Company;

                AddProperty(Localization.Shell_GlobalPropertiesCompany, company);

                var copyright = ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(),
                    typeof(AssemblyCopyrightAttribute), inherit: false)).Copyright;

                AddProperty(Localization.Shell_GlobalPropertiesCopyright, copyright);

                // Online state is shown as a bool. The server, plugins path and cache folder rows
                // below are read from HierarchyProvider only when online.
                AddProperty(Localization.Sync_OnlineMessage, !IsOffline);

                if (!IsOffline)
                {
                    AddProperty(Localization.Shell_GlobalPropertiesServer, HierarchyProvider.Configuration.CurrentEnvironment.WebUrl);
                }

                AddProperty(Localization.Admin_MirrorPath, CommonWorker.LocalMirrorRoot);

                if (!IsOffline)
                {
                    // Environment variables in the stored plugins path are expanded for display.
                    AddProperty(Localization.Admin_PluginsPath,
                        Environment.ExpandEnvironmentVariables(HierarchyProvider.HierarchySettingsProvider[SettingsName.LocalPluginsPath]));
                }

                AddProperty(Localization.Admin_WatchPath, CommonWorker.LocalWatchRoot);

                AddProperty(Localization.Admin_ShellSyncInterval, CommonWorker.ShellSyncInterval.ToString());

                if (!IsOffline)
                {
                    AddProperty(Localization.Shell_GlobalPropertiesCacheFolder, HierarchyProvider.Configuration.CacheFolder);
                }

                // Shows the per-user local config file path, or the path named by a
                // ConfigurationException if opening the config fails.
                AddProperty(Localization.Shell_GlobalPropertiesLocalSettings, GetDefaultExeConfigPath(ConfigurationUserLevel.PerUserRoamingAndLocal));

                AddProperty(Localization.Settings_Offline_DiskCleanupFrequency, CommonWorker.Offline_DiskCleanupFrequency.ToString());

                AddProperty(Localization.Settings_Offline_DiskUsageLimit, CommonWorker.Offline_DiskUsageLimit.ToString());
            }
        }
        catch (Exception ex)
        {
            // A failure stops the list at the row that threw, and rows added before it stay
            // visible.
            log.Error(ex, "Details failed");
        }

        foreach (ColumnHeader column in propertyGrid.Columns)
        {
            // In a details-view ListView, a width of -2 sizes each column to fit its header and
            // content. This runs even after a failure above.
            column.Width = -2;
        }
    }

    /// <summary>
    /// Returns the file path of the exe configuration for the given user level. If opening it
    /// raises a ConfigurationException, it returns the file name that exception reports.
    /// </summary>
    public static string GetDefaultExeConfigPath(ConfigurationUserLevel userLevel)
    {
        try
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(userLevel);
            return config.FilePath;
        }
        catch (ConfigurationException e)
        {
            return e.Filename;
        }
    }

    private void btnReset_Click(object sender, EventArgs e)
    {
        // Settings are reloaded first so that rerunning the load handler shows fresh values.
        // Clearing the list keeps rows from being appended a second time.
        CommonWorker.ReloadSettings();
        propertyGrid.Items.Clear();
        PropertySheetExtension_Load(this, null);
    }

    private void AddProperty(string propName, object propValue)
    {
        // The value goes into the second column as a sub-item. A null value throws here, and the
        // load handler's catch logs it.
        propertyGrid.Items.Add(propName).SubItems.Add(propValue.ToString());
    }

    private void lvProp_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    [ComRegisterFunction]
    public static void Register(Type t)
    {
        // Registers this type as a property-sheet extension; the t argument is not used.
        RegisterExtension(typeof(Details));
    }

    [ComUnregisterFunction]
    public static void UnRegister(Type t)
    {
        UnRegisterExtension(typeof(Details));
    }

    private void btnCleanup_Click(object sender, EventArgs e)
    {
        try
        {
            // Starts the Windows Disk Cleanup tool for drive C through the shell. Failures are
            // logged and not shown to the user.
            _ = ProcessHelper.Start(new ProcessStartInfo()
            {
                FileName = "cleanmgr.exe",
                Arguments = "/D C",
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            log.Error(ex, "Cleanup failed");
        }
    }
}
