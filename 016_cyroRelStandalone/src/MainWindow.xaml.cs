/*
 * Hosts the standalone application's main window and its process-wide startup. The constructor
 * reads command-line arguments (restart flag, message-box test flag, item URIs), keeps one
 * instance per user through a named semaphore, applies the configured language, builds the view
 * model and answers "WhoIsAlive" IPC pings. A static AssemblyResolve handler loads missing
 * assemblies from the folder given to SetPluginsPath. Once the window is loaded,
 * hierarchy-provider events refresh the title on background threads, one at a time, and reconcile
 * the local language with the server's. Startup URIs are handed to the panel view model exactly
 * once, on its first successful load.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using cyroRel.Common;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Configuration;
using cyroRel.Forms;
using cyroRel.Forms.Services;
using cyroRel.Forms.Services.Settings;
using cyroRel.Resources;
using cyroRel.Utils;
using cyroRel.API;
using cyroRel.API.Events;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.TempFileManagers;
using Ribbon = System.Windows.Controls.Ribbon;
using Serilog;
using XDMessaging;

namespace cyroRel.Standalone
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window, ICustomSettingAccessor
	{
		#region variables
		/// <summary>
		/// Static so that the static assembly resolver can log as well as the instance members.
		/// </summary>
		private static readonly ILogger _log = Log.ForContext<MainWindow>();

		private bool _isLoaded;
		/// <summary>
		/// Placed between the localized base title and the current user's display name.
		/// </summary>
		private const string titleSeparator = "   ▪   ";
		#endregion

		#region Properties

		/// <summary>
		/// Read by the static resolver; while it is empty or points to a missing folder, the
		/// resolver returns null and normal loading fails as usual.
		/// </summary>
		private static string pluginsPath {  get; set; }= string.Empty;

		/// <summary>
		/// False means the next resolve should check once for a "Core" subfolder; SetPluginsPath
		/// resets it to false.
		/// </summary>
		private static bool firstPathCheck {  get; set; }= false;
		/// <summary>
		/// Keeps a second error box from opening while the first is still shown.
		/// </summary>
		private static bool isUnhandledExceptionShown {  get; set; }= false;

		private WindowSettings windowSettings { get; }
		private cyroRel.API.IPC.Helper ipcHelper { get; }
		private MainWindowViewModel mainWindowViewModel { get; }
		private MainViewModel? outlookPanelViewModel { get; set; }
		/// <summary>
		/// Short URLs of the item URIs parsed from the command line, kept until the panel view
		/// model takes them.
		/// </summary>
		private string[] startUpItemUris { get; set; } = [];

		/// <summary>
		/// Holds the handle to the per-user named semaphore; while it is held, other launches see
		/// that the name already exists.
		/// </summary>
		private Semaphore? singleInstanceWatcher { get; set; }
		#endregion

		#region initialization

		/// <summary>Handles the AssemblyResolve event of the CurrentDomain control.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="args">The <see cref="ResolveEventArgs" /> instance containing the event data.</param>
		/// <returns></returns>
		private static Assembly? CurrentDomain_AssemblyResolve_Standalone(object? sender, ResolveEventArgs args)
		{
			// With no usable plugins path, the handler returns null at the end.
			if (!string.IsNullOrEmpty(pluginsPath) && Directory.Exists(pluginsPath))
			{

				_log.Debug("pluginsPath={PluginsPath}", pluginsPath);
				// On the first resolve after SetPluginsPath, pluginsPath itself is replaced by its
				// "Core" subfolder if that exists, so later calls use that folder directly.
				if (!firstPathCheck)
				{
					_log.Debug("_firstPathCheck");

					try
					{
						string? corePath = Path.Combine(pluginsPath, "Core");
						_log.Debug("corePath={CorePath}", corePath);
						if (Directory.Exists(corePath))
						{
							_log.Debug("corePath exits");
							pluginsPath = corePath;
						}
						else
						{
							_log.Debug("Core Path does not exists, so we will leave the _pluginsPath as it is");
						}
					}
					catch (Exception ex)
					{
						_log.Error(ex, "Error checking if use Core Folder or rootFolder in pluginsPath={PluginsPath}'", pluginsPath);
					}

					// Set even when the check threw, so the check is not retried.
					firstPathCheck = true;
				}
				string? culture = null;
				string? assemblyName;
				if (args.Name.Contains("Version"))
				{
					//Load the assembly from the specified path
					var assembly = new AssemblyName(args.Name);
					assemblyName = assembly.Name;
					culture = assembly.CultureName;
				}
				else
				{
					assemblyName = Path.GetFileNameWithoutExtension(args.Name);
				}

				//Load the assembly from the specified path
				string? pluginsPath2 = pluginsPath;

				// A neutral culture gives an empty CultureName, so no subfolder is added; "de"
				// gives pluginsPath\de\Foo.resources.dll, where satellite assemblies are looked
				// for.
				if (!string.IsNullOrEmpty(culture))
				{
					pluginsPath2 = Path.Combine(pluginsPath2, culture);
				}

				string? arg = Path.Combine(pluginsPath2, assemblyName + ".dll");

				_log.Debug("CurrentDomain_AssemblyResolve: pathPlugins={PathPlugins}", arg);
				// If the file is missing, the handler logs the miss and returns null.
				if (File.Exists(arg))
				{
					var result = Assembly.LoadFrom(arg);
					if (result != null)
					{
						_log.Debug("CurrentDomain_AssemblyResolve - requested: {Name} => {FullName} loaded successfully", args.Name, result.FullName);
					}
					else
					{
						_log.Debug("CurrentDomain_AssemblyResolve - {Name} => loading failed", args.Name);
					}

					return result;
				}

				_log.Debug("CurrentDomain_AssemblyResolve - requested: {Name} => {2} not found", args.Name, arg);
			}

			return null;
		}

		public MainWindow()
		{
			_log.Information("MainWindow");
			// Allows one title update at a time; it is created before anything else so that
			// UpdateTitleAsync can always enter it.
			_updateTitleScope = new SemaphoreHandler(_log, "UpdateTitleSemaphore", 1, 30);

			if (Application.Current.Dispatcher == null)
			{
				throw new InvalidOperationException("Application has no dispatcher set.");
			}

			// Both handlers are attached before the rest of the setup, so that exceptions and
			// assembly lookups during construction are already covered.
			Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve_Standalone;

			bool isRestart = false;
			var args = Environment.GetCommandLineArgs() ?? [];
			args = args.Skip(1).ToArray(); // 1st param is also application.exe
			while (args.Any())
			{
				if (args.Any(IsMessageBoxTestArg))
				{
					_log.Debug("starting up MessageBoxTest");
					this.runMessageBoxTest = true;
					args = args.Where(b => !IsMessageBoxTestArg(b)).ToArray();
				}
				else if (args.Any(IsRestartArg))
				{
					_log.Debug("is restart");
					isRestart = true;
					args = args.Where(b => !IsRestartArg(b)).ToArray();
				}
				else
				{
					if (args.Any())
					{
						// Arguments that fail to parse as ItemURI are logged and filtered out
						// here; they stay in args and are dropped as unknown below.
						var itemUrisRaw = args.Where(b => b.StartsWith("nornenia-item://hierarchy=")).Select(b =>
						{
							try
							{
								return (Arg: b, Uri: new ItemURI(b));
							}
							catch (Exception ex)
							{
								_log.Error(ex, "Could not parse command line arguments {Arg} as ItemURI - ignoring", b);
								return (Arg: b, Uri: null);
							}
						}).Where(b => null != b.Uri).ToArray();
						// Only the ShortUrl form is kept for the panel.
						startUpItemUris = itemUrisRaw.Select(b => b.Uri!.ShortUrl).ToArray();
						if (startUpItemUris.Any())
						{
							_log.Debug("_startUpItemUris={StartUpItemUris}", startUpItemUris);

							// remove all urls that could be parsed from the FrameWork
							var processed = (from rawData in itemUrisRaw where rawData.Uri != null select rawData.Arg).ToList();
							args = args.Where(b => !processed.Contains(b)).ToArray();
						}
					}

					if (args.Any())
					{ // we have additional data which we just ignore for now
						_log.Debug("ignoring additional arguments: {Args}", args);
						args = [];
					}
				}
			}

			// Runs before any UI is built, because it may end the process.
			CheckForRunningInstance(isRestart);
			// Applied before InitializeComponent, so the elements created from XAML use the chosen
			// culture.
			UpdateProcessLanguage(ConfigurationService.Instance.Configuration.Language);

			// Failures here are logged and construction carries on to set up the temp file
			// manager.
			try
			{

				FontFamily = new FontFamily("Segoe UI");
				FontSize = 11;

				// The window is passed both as the window to track and as the
				// ICustomSettingAccessor, under the key taken from the settings.
				this.windowSettings = new WindowSettings(this, SettingService.Instance.Settings.MainWindowKey, this);

				InitializeComponent();
				this.mainWindowViewModel = new MainWindowViewModel(this);
				MainViewPanel.SetMainWindow(this);
				DataContext = this.mainWindowViewModel;

				// Listens for "WhoIsAlive" pings so that other clients can find out whether this
				// process is running.
				ipcHelper = new cyroRel.API.IPC.Helper("WhoIsAlive");
				ipcHelper.Listener.MessageReceived += Listener_MessageReceived;
			}
			catch (Exception ex)
			{
				_log.Error(ex, "Exception in MainWindow");
			}

			GlobalTempFileManager.SetInstance(new TempFileManager(HierarchyProviderService.Instance.HierarchyProvider.Configuration.CacheFolder, "GlobalForms", false));
		}

		private bool UpdateProcessLanguage(string language)
		{
			// An empty language falls back to "de".
			var tempLang = string.IsNullOrEmpty(language) ? "de" : language;
			_log.Debug("Setting language to {LangToSet} (DEFAULT={IsDefault}", tempLang, string.IsNullOrEmpty(language));
			try
			{
				// The culture is set on the Localization resources, on the current thread and as
				// the default for new threads, so title updates run through Task.Run also use it.
				var cultureInfo = CultureBuilder.Create(tempLang, true);
				
				Localization.Culture = cultureInfo;
				Thread.CurrentThread.CurrentCulture = cultureInfo;
				Thread.CurrentThread.CurrentUICulture = cultureInfo;
				System.Globalization.CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
				System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;

				var xml = System.Windows.Markup.XmlLanguage.GetLanguage(cultureInfo.IetfLanguageTag);
				Exception? architectureLanguageException = null;
				try
				{
					// WPF formats bound values by the element's Language (xml:lang), not by the
					// thread culture, so the default is overridden for FrameworkElement and,
					// below, for TextElement.
					FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(xml));
				}
				catch (Exception ex)
				{
					architectureLanguageException = ex;
				}

				try
				{
					FrameworkContentElement.LanguageProperty.OverrideMetadata(
						typeof(System.Windows.Documents.TextElement), new FrameworkPropertyMetadata(xml));
				}
				catch (Exception)
				{
					// If both overrides fail, the first exception is rethrown and the outer catch
					// logs it and returns false. The cultures set above stay in effect. If only
					// the first fails, its exception is dropped and true is returned.
					if (architectureLanguageException != null)
						throw architectureLanguageException;

					throw;
				}

				return true;
			}
			catch (Exception ex)
			{
				_log.Error(ex, "Setting Language failed");
				return false;
			}
		}

		/// <summary>
		/// An exact match that ignores case; the same applies to IsRestartArg.
		/// </summary>
		private static bool IsMessageBoxTestArg(string arg)
			=> string.Equals(arg, "/MessageBoxTest", StringComparison.InvariantCultureIgnoreCase);

		private static bool IsRestartArg(string arg)
			=> string.Equals(arg, "/restart", StringComparison.InvariantCultureIgnoreCase);

		private void CheckForRunningInstance(bool isRestart)
		{
			// The user name is part of the semaphore name, so each Windows user may run their own
			// instance.
			var assemblyName = Assembly.GetExecutingAssembly().GetName().Name + "_" + Environment.UserName; // needs to be opened once per user, so we can use _#USERNAME to ensure this
			// The counts do not matter here; isCreated only tells whether another process already
			// holds this name.
			this.singleInstanceWatcher = new Semaphore(0, 1, assemblyName, out bool isCreated);

			if (!isCreated)
			{
				_log.Debug("there is already a instance running with name={SemaphoreName}", assemblyName);
				// On a restart the old instance may still be shutting down. The name is tried
				// again up to 30 times, one second apart, closing this process's own handle each
				// time so it does not keep the name alive. If the name is still taken, the process
				// exits with -2.
				if (isRestart)
				{
					this.singleInstanceWatcher.Close();
					for (int i = 0; i < 30; i++)
					{
						this.singleInstanceWatcher = new Semaphore(0, 1, assemblyName, out isCreated);
						if (isCreated) break;
						this.singleInstanceWatcher.Close();
						Thread.Sleep(1000);
					}

					if (!isCreated)
					{
						Environment.Exit(-2);
					}
				}
				else
				{
					_log.Debug("Exit this process, because there is already another one running with name={SemaphoreName}", assemblyName);
					// The splash window is used as the owner of the message when there is one.
					Window window = (Window)SplashWindow.Instance ?? this;
					CommonService.MessageBoxHelper.ShowInfoUI(window, Localization.Standalone_AlreadyRunning);
					Environment.Exit(-2);
				}
			}
		}
		#endregion

		#region ICustomSettingAccessor Members

		/// <summary>
		/// Both calls forward to the view model. With no view model, apply does nothing and save
		/// yields null.
		/// </summary>
		void ICustomSettingAccessor.OnApplyCustomSetting(string customSetting) => this.mainWindowViewModel?.OnApplyCustomSetting(customSetting);
		string ICustomSettingAccessor.OnSaveCustomSetting() => this.mainWindowViewModel?.OnSaveCustomSetting()!;

		#endregion

		#region Event
		private void Listener_MessageReceived(object sender, XDMessageEventArgs e)
		{
			var payload = (XDMessaging.Messages.TypedDataGram<IPCMessage>)e.DataGram;

			_log.Debug("payload.Channel={Channel} - WhoIsAlive?", payload.Channel);
			// Only messages on channels starting with "WhoIsAlive" that carry a message are looked
			// at.
			if (payload != null && !string.IsNullOrEmpty(payload.Channel) && payload.Message != null && payload.Channel.StartsWith("WhoIsAlive"))
			{
				_log.Debug("channel={Channel} payload.Message.Command={Command}", payload.Channel, payload.Message.Command);
				if (payload.Message.Command == IPCMessageCommands.WhoIsAlive)
				{
					var callbackChannel = cyroRel.API.IPC.ChannelNames.LocalClientAliveCallbackChannel;
					_log.Debug("got command WhoIsAlive from {PayloadChannel}. Sending it back for {Back} to {Channel}...", payload.Channel, "Standalone", callbackChannel);

					// The reply identifies this process as "Standalone" on the local
					// alive-callback channel.
					this.ipcHelper.SendCommandWithoutCheck(IPCMessageCommands.IsAlive, null, callbackChannel, new[] { "Standalone" });
				}
			}
		}
		#endregion

		#region event handling
		private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs? e)
		{
			if (e == null)
			{
				_log.Error("Unhandled Exception occurred but the DispatcherUnhandledExceptionEventArgs is null");
				return;
			}

			// Marks the exception as handled so the application keeps running after it is logged.
			e.Handled = true;
			if (e.Exception == null)
			{
				_log.Error("Unhandled Exception occurred but the DispatcherUnhandledExceptionEventArgs.Exception is null");
				return;
			}

			_log.Error(e.Exception, "Unhandled Exception occurred");
			// The flag is cleared only after the modal box closes, so exceptions raised while it
			// is open are only logged, and later ones show a new box.
			if (!isUnhandledExceptionShown)
			{
				isUnhandledExceptionShown = true;
				MessageBox.Show(Localization.UnhandledExceptionMessage, "cyroRel", MessageBoxButton.OK, MessageBoxImage.Error);
				isUnhandledExceptionShown = false;
			}
		}


		private void Ribbon_Loaded(object? sender, RoutedEventArgs e)
		{
			// Sets the first row of the ribbon's root template grid to zero height.
			if (VisualTreeHelper.GetChild((DependencyObject?)sender, 0) is Grid grid2)
			{
				grid2.RowDefinitions[0].Height = new GridLength(0.0);
			}
		}

		private bool runMessageBoxTest { get; set; }
		private string? lastTitle { get; set; }

		private void StandaloneWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// Hides the splash screen, opens the test window if /MessageBoxTest was passed, and
			// makes this window the application's main window.
			App.HideSplash();
			if (this.runMessageBoxTest)
			{
				var runMessageBoxTestWindow = new MessageBoxTestWindow();
				runMessageBoxTestWindow.Show();
			}

			Application.Current.MainWindow = this;

			// adjust the caption 
			try
			{
				var hp = HierarchyProviderService.Instance?.HierarchyProvider;
				if (hp != null)
				{
					// Title updates start only once the window is loaded and a provider exists;
					// "Init" sets the first title right away.
					hp.IsProviderConnectedChanged += this.Hp_IsProviderConnectedChanged;
					hp.InitializationCompleted += this.Hp_InitializationCompleted;
					UpdateTitle("Init");
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex, "Unable to initialize the windows title update");
			}
		}

		private void Hp_IsProviderConnectedChanged(object? sender, ProviderConnectionState e)
		{
			// take care that we are not running on the UI-Thread otherwise fighting is going on with refreshing the different field values in the LayoutHandlingPanel
			UpdateTitle("Connection", e);
		}

		/// <summary>
		/// After the title update, a differing non-empty server language is reconciled. A valid
		/// server language wins (local "de", server "fr" gives "fr"). If the server language is
		/// invalid, a valid local one is kept and an invalid one becomes "en". The result is saved,
		/// applied and reported to the user.
		/// </summary>
		private void Hp_InitializationCompleted(object? sender, EventArgs e)
		{
			UpdateTitle("InitComplete");
			
			var hp = HierarchyProviderService.Instance?.HierarchyProvider;
			var localConfig = hp!.Configuration;
			var server = hp?.ClientSettings?.ClientSettings;
			if (localConfig != null && !string.IsNullOrEmpty(localConfig.Language)
				&& server != null && !string.IsNullOrEmpty(server.Language)
				&& localConfig.Language != server.Language)
			{
				var (localIsValid, oldLanguageName) = ObtainCultureName(localConfig.Language, "localConfiguration.Language");
				var (serverIsValid, newLanguageName) = ObtainCultureName(server.Language, "serverSideSettings.Language");

				if (serverIsValid)
				{
					localConfig.Language = server.Language;
				}
				else if (!localIsValid)
				{
					localConfig.Language = "en";
					_log.Error("{Client} replaced by: {Language}", oldLanguageName, localConfig.Language);
				}

				// Display name of the language finally in use, for the third placeholder of the
				// message.
				var (_, usingLanguage) = ObtainCultureName(localConfig.Language, "not used");

				localConfig.Save(UnifyConfiguration.ConfigFilePath);
				UpdateProcessLanguage(localConfig.Language);

				var msg = string.Format(Localization.Settings_LanguageChangedFormat, oldLanguageName, newLanguageName, usingLanguage);
				CommonService.MessageBoxHelper.ShowInfoUI(this, msg);
			}
		}

		/// <summary>
		/// Returns the culture's display name, or a localized "invalid" text that contains the raw
		/// value; m1 only labels the log entry.
		/// </summary>
		internal static (bool isValid, string displayName) ObtainCultureName(string language, string m1)
		{
			try
			{
				return (true, CultureBuilder.Create(language, true).DisplayName);
			}
			catch (Exception e)
			{
				_log.Error(e, "{M1} could not read DisplayName -> ignoring!", m1);
				return (false, string.Format(Localization.Settings_LanguageChangedInvalid, language));
			}
		}

		/// <summary>
		/// The update runs on the thread pool and is not awaited; exceptions are caught inside
		/// UpdateTitleAsync.
		/// </summary>
		private void UpdateTitle(string source, ProviderConnectionState? e = null)
		{
			// take care that we are not running on the UI-Thread otherwise fighting is going on with refreshing the different field values in the LayoutHandlingPanel
			_ = Task.Run(async () => 
			{
				await UpdateTitleAsync(source, e).ConfigureAwait(false); 
			});
		}

		private async Task UpdateTitleAsync(string source, ProviderConnectionState? e = null)
		{
			// Concurrent events queue here, so titles are computed and applied in turn.
			using var scope = await _updateTitleScope.EnterAsync();
			try
			{
				var hp = HierarchyProviderService.Instance?.HierarchyProvider;
				var titleBuilder = new System.Text.StringBuilder(Localization.Window_Title);
				// The user's display name is appended only while the provider is connected;
				// otherwise the bare localized title is used.
				if (hp?.IsConnected == true)
				{
					var userDetails = await hp.GetCurrentUserDetails();
					string? currentUser = userDetails?.DisplayName;
					if (!string.IsNullOrEmpty(currentUser))
					{
						titleBuilder.Append(titleSeparator).Append(currentUser);
					}
				}

				var newTitle = titleBuilder.ToString();
				// lastTitle is set inside the UI invoke, so an unchanged title causes no
				// dispatcher call.
				if (!newTitle.Equals(lastTitle))
				{
					DispatcherHelper.InvokeUi(() => Title = lastTitle = newTitle);
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex, "{Source}: Unable to update the window title. e={E}", source, e);
			}
		}

		private SemaphoreHandler _updateTitleScope { get; }

		private void StandaloneWindow_Unloaded(object sender, RoutedEventArgs e)
		{
			// Releases the title semaphore when the window unloads.
			this._updateTitleScope.Dispose();
		}

		private void OutlookPanel_Loaded(object? sender, RoutedEventArgs e)
		{
			// Only the first successful load does this work; _isLoaded is set at the end, so a
			// failed attempt is tried again on the next Loaded event.
			if (this._isLoaded)
			{
				return;
			}
			try
			{
				// If the sender is not a MainView, the next line throws and the catch below logs
				// it.
				this.outlookPanelViewModel = (sender as MainView)?.GetOutlookPanelViewModel()!;
				this.outlookPanelViewModel.SetSharedRibbonAndStartupUris(this.mainWindowViewModel?.StandAloneRibbon, this.startUpItemUris);
				// Cleared after handing them over, so the startup URIs are opened only once.
				this.startUpItemUris = [];
				this.mainWindowViewModel?.SetOutlookPanelViewModel(this.outlookPanelViewModel);
				this.outlookPanelViewModel.Startup();
				this._isLoaded = true;
			}
			catch (Exception ex)
			{
				_log.Error(ex, "Exception in OutlookPanel_Loaded");
			}
		}
		#endregion

		#region methods

		/// <summary>
		/// Resetting firstPathCheck makes the next resolve check the new path for its "Core"
		/// subfolder.
		/// </summary>
		internal void SetPluginsPath(string pluginsPath)
		{
			firstPathCheck = false;
			MainWindow.pluginsPath = pluginsPath;
		}

		/// <summary>
		/// Refreshes the Visibility binding of the named element on the UI thread; unknown names
		/// are ignored.
		/// </summary>
		internal void UpdateVisibile(string id)
		{
			DispatcherHelper.InvokeUi(() =>
			   {
				   if (this.FindName(id) is FrameworkElement element)
				   {
					  var bindingExpression = element.GetBindingExpression(UIElement.VisibilityProperty);
					   bindingExpression?.UpdateTarget();
				   }
			   }
			);
		}

		/// <summary>
		/// Refreshes the Label binding, but only for named RibbonButtons.
		/// </summary>
		internal void UpdateLabel(string id)
		{
			DispatcherHelper.InvokeUi(() =>
				{
					Ribbon.RibbonButton rb;
					if ((rb = (FindName(id) as Ribbon.RibbonButton)!) != null)
					{
						var bindingExpression = rb.GetBindingExpression(Ribbon.RibbonButton.LabelProperty);
						bindingExpression?.UpdateTarget();
					}
				}
			);
		}

		/// <summary>
		/// Refreshes both the small and the large image bindings of a named RibbonButton.
		/// </summary>
		internal void UpdateImage(string id)
		{
			DispatcherHelper.InvokeUi(() =>
			   {
				   if (this.FindName(id) is Ribbon.RibbonButton rb)
				   {
					   var bindingExpression = rb.GetBindingExpression(Ribbon.RibbonButton.SmallImageSourceProperty);
					   bindingExpression?.UpdateTarget();
					   var bindingExpression2 = rb.GetBindingExpression(Ribbon.RibbonButton.LargeImageSourceProperty);
					   bindingExpression2?.UpdateTarget();
				   }
			   }
			);
		}

		/// <summary>
		/// Starts a new instance with /restart, which waits in CheckForRunningInstance for this one
		/// to release the name; the callback shuts this application down through the dispatcher.
		/// </summary>
		internal void Restart()
		{
			_log.Debug("Restart");
			ProcessHelper.StartStandalone("/restart", p => Application.Current.Dispatcher.InvokeAsync(Application.Current.Shutdown));
		}
		#endregion
	}
}
