/*
 * Registers the Assign Mailbox command with the host through MEF export metadata. The host calls
 * Initialize to hand over the provider, UI state and event aggregator, then uses ShouldBeVisible
 * and Execute. Execute opens AssignMailboxView modally for the selected hierarchy item, with
 * CommandParam supplying the user-picker callback. UserIdToImage converts a user ID into a bitmap
 * loaded from a URL under CurrentCoreUrl.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Data;

using cyroRel.API;
using cyroRel.API.Plugins;

using log4net;

using Nornenia.Unify.CommonItemURI;

using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.AssignMailbox
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "AssignMailboxCommandAction")]
    [ExportMetadata("Description", "Assign Mailbox plugin")]
    public class CommandAction : BindableBase, ICommandAction, INotifyPropertyChanged
    {
        #region Verbs

        private static readonly ILog _log = log4net.LogManager.GetLogger("cyroRel.Plugins.CommandAction.AssignMailbox");

        public const string VERB = "AssignMailbox";

        #endregion

        #region Member variables

        private IUIStateService _uiStateInstance;

        private IHierarchyProvider _provider;

        private Prism.Events.IEventAggregator _eventAggregator;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the IHierarchyProvider member for subclasses.
        /// </summary>
        protected IHierarchyProvider _hierarchyProvider => this._provider;

        #endregion

        #region Constructors

        public CommandAction()
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Must run before Execute or ShouldBeVisible, which read the stored services. It also
        /// stores the environment's core URL in the static UserIdToImage.CurrentCoreUrl, which
        /// every converter instance shares.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, Prism.Events.IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
            UserIdToImage.CurrentCoreUrl = provider.Configuration.CurrentEnvironment.CoreUrl;
        }

        #endregion

        #region ICommandAction Members

        /// <summary>
        /// Gets the verb of the command
        /// </summary>
        public string CommandVerb
        {
            get { return VERB; }
        }

        /// <summary>
        /// Gets or sets the option flags of the command
        /// </summary>
        /// <value>The option flags.</value>
        public string CommandOption { get; set; }

        /// <summary>
        /// Gets or sets the parameters of the command.
        /// </summary>
        /// <value>The command parameters object.</value>
        public object CommandParam { get; set; }

        /// <summary>
        /// CommandParam has to be a Func&lt;object&gt; that returns the picked user or group; when
        /// it is null, the problem is logged and no dialog opens. Any exception from the casts, the
        /// dialog or its view model is logged and reported to the user in a message box.
        /// </summary>
        public void Execute()
        {
            try
            {
                if (this.CommandParam != null)
                {
                    // ShowDialog blocks until the dialog closes.
                    new AssignMailboxView((string)_uiStateInstance.SelectedHierarchyElementItemURI, "name of object", this._provider, (Func<object>)this.CommandParam).ShowDialog();
                }
                else
                {
                    _log.Error("AssignMailboxCommandAction not initialized correctly, CommandParam not set!");
                }
            }
            catch (Exception x)
            {
                _log.Error("AssignMailboxCommandAction", x);
                MessageBox.Show("Error during assign mailbox, see log for details", "cyroRel", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Visible only for a tenant admin on an item whose hierarchy parent is the root; the null
        /// checks come first because &amp;&amp; stops at the first false operand.
        /// </summary>
        public bool ShouldBeVisible()
        {
            return
                this._uiStateInstance.SelectedHierarchyElementItemURI != null &&
                this._uiStateInstance.SelectedHierarchyElementItemURI.Hierarchy != null &&
                this._uiStateInstance.SelectedHierarchyElementItemURI.Hierarchy.Parent != null &&
                this._hierarchyProvider.IsTenantAdmin && this._uiStateInstance.SelectedHierarchyElementItemURI.Hierarchy.Parent.IsRoot;
        }

        public System.Collections.Generic.List<CommandActionItem> GetItems()
        {
            return null;
        }

        #endregion
    }


    public class UserIdToImage : IValueConverter
    {
        public static string CurrentCoreUrl = string.Empty;

        #region IValueConverter Members

        /// <summary>
        /// Example: 42 gives CurrentCoreUrl + "/User/42.png", 0 gives "/User/default.png", and -1
        /// gives UnsetValue, so the binding falls back to its default. A null value becomes 0
        /// through Convert.ToInt32, so it also gets the default image.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //We should get int value here - userId from the user. It can also be null but nothing if userId = -1
            int userId = System.Convert.ToInt32(value);
            
            if (userId < 0)
            {
                return DependencyProperty.UnsetValue;
            }

            var source = new System.Windows.Media.Imaging.BitmapImage();
            source.BeginInit();
            if (userId == 0)
            {
                source.UriSource = new Uri(CurrentCoreUrl + "/User/default.png", UriKind.Absolute);
            }
            else
            {
                source.UriSource = new Uri(CurrentCoreUrl + String.Format("/User/{0}.png", userId), UriKind.Absolute);
            }
            source.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.None;
            source.EndInit();

            return source;
        }

        /// <summary>
        /// Only one-way binding is supported; converting back yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
