/*
 * Provides a MEF-exported classification plugin that reports each save-classification hook it
 * receives, by message box and/or log entry, as its Config decides. Every getter that receives an
 * ElementFormat stores it. CurrentConfig reloads the settings from the host's plugin info whenever
 * that format's Id differs from the one last loaded. The three save hooks have no format
 * parameter, so they use whichever format was stored last. Each hook checks its own notify switch
 * and builds its text with formatMessage. The view and edit controls are red-bordered labels, and
 * GetConfigWindow returns a ConfigWindow bound to itself.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;


namespace cyroRel.Plugins.Classification.SaveClassificationTest
{
    [Export(typeof(IClassification))]
    [ExportMetadata("Name", "SaveClassificationTestPlugin1")]
    [ExportMetadata("Description", "Plugin for testing the Save-Classification calls (1)")]
    public class Plugin1 : IClassification, INotifyPropertyChanged, IClassificationEx
    {
        /// <summary>
        /// Static logger shared by every instance, including Plugin2 instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugin.SaveClassificationTest.Plugin");
        /// <summary>
        /// The last format passed to a control or icon getter. It starts null.
        /// </summary>
        private ElementFormat _elementFormat;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Id of the format that _currentConfig was built for; it starts null, the same as a null
        /// _elementFormat.
        /// </summary>
        private int? _currentElementFormatId;
        private Config _currentConfig;
        public Config CurrentConfig
        {
            get
            {
                // Reloads when the format changed. For example, if getControl stored a format with
                // Id 5 while 3 is cached, format 5's settings are read and 5 is cached. When no
                // format has been stored, both sides are null and nothing is loaded.
                if (_elementFormat?.Id != _currentElementFormatId)
                {
                    var pluginInfo = Form.GetPluginInfo(this, _elementFormat);
                    _currentConfig = new Config(pluginInfo.PluginConfig);
                    _currentElementFormatId = _elementFormat?.Id;
                }

                // Covers reads before any load, such as a save hook firing before any getter
                // stored a format; the defaults from new Config() apply then.
                if (_currentConfig == null)
                {
                    _currentConfig = new Config();
                }

                return _currentConfig;
            }
        }

        /// <summary>
        /// Keeps nothing from the host; this plugin uses neither the provider nor the event
        /// aggregator.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, Prism.Events.IEventAggregator eventAggregator)
        {
        }

        /// <summary>
        /// Explicit IClassificationEx implementation, reachable only through that interface. It
        /// reports the call and returns the item unchanged.
        /// </summary>
        T IClassificationEx.BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation)
        {
            if (CurrentConfig.NotifyBeforeSaveClassification)
            {
                string message = formatMessage("BeforeSaveClassification (IClassificationEx)", operation, hierarchyItem);

                if (CurrentConfig.ShowMessage)
                {
                    // MessageBox.Show is modal, so the save call waits until the user closes the
                    // box.
                    MessageBox.Show(message, "SaveClassificationTest.Plugin", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                if (CurrentConfig.LogMessage)
                {
                    _log.Info(message);
                }
            }

            return hierarchyItem;
        }

        /// <summary>
        /// IClassification hook with no operation, so the message has no operation line; the item
        /// is returned as given.
        /// </summary>
        public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            if (CurrentConfig.NotifySaveClassification)
            {
                string message = formatMessage("SaveClassification (IClassification)", null, hierarchyItem);

                if (CurrentConfig.ShowMessage)
                {
                    MessageBox.Show(message, "SaveClassificationTest.Plugin", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                if (CurrentConfig.LogMessage)
                {
                    _log.Info(message);
                }
            }

            return hierarchyItem;
        }

        /// <summary>
        /// Same reporting as the before hook, but for the after-save call; nothing is returned.
        /// </summary>
        void IClassificationEx.AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation)
        {
            if (CurrentConfig.NotifyAfterSaveClassification)
            {
                string message = formatMessage("AfterSaveClassification (IClassificationEx)", operation, hierarchyItem);

                if (CurrentConfig.ShowMessage)
                {
                    MessageBox.Show(message, "SaveClassificationTest.Plugin", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                if (CurrentConfig.LogMessage)
                {
                    _log.Info(message);
                }
            }
        }

        /// <summary>
        /// Builds the report lines: a header with the optional label, an operation entry, then the
        /// item type, WebDavName and each extra field whose value is non-null. The lines are joined
        /// with Environment.NewLine. For example, label "A" gives the header "A SaveClassification
        /// (IClassification)".
        /// </summary>
        private string formatMessage(string method, ItemOperation? operation, HierarchyItem hierarchyItem)
        {
            string label = CurrentConfig.Label?.Trim();
            List<string> lines = new List<string>();

            lines.Add(string.IsNullOrEmpty(label) 
                        ? $"{method ?? ""}"
                        : $"{label} {method}");

            // Adds a null entry when no operation is given.
            lines.Add(operation.HasValue ? $" with operation: {operation}" : null);

            if (hierarchyItem == null)
            {
                lines.Add($" ItemType: {((object)null).FormatValue()}");
            }
            else if (hierarchyItem as HierarchyDocument is HierarchyDocument document)
            {
                lines.Add($" ItemType: Document");
                lines.Add($"");
                lines.Add($" WebDavName: {hierarchyItem.WebDavName.FormatValue()}");

                foreach (var extraField in document.ExtraFields)
                {
                    // Skips fields with no value object, or whose GetValue returns null.
                    var value = extraField.Value?.GetValue();
                    if (value != null)
                    {
                        lines.Add($" {extraField.Key}: {value.FormatValue()}");
                    }
                }
            }
            else if (hierarchyItem as HierarchyElement is HierarchyElement element)
            {
                lines.Add($" ItemType: Element");
                lines.Add($"");
                lines.Add($" WebDavName: {hierarchyItem.WebDavName.FormatValue()}");

                foreach (var extraField in element.ExtraFields)
                {
                    object value = extraField.Value?.GetValue();
                    if (value != null)
                    {
                        lines.Add($" {extraField.Key}: {value.FormatValue()}");
                    }
                }
            }
            else
            {
                // Any other HierarchyItem subtype is reported with its runtime type and WebDavName
                // only.
                lines.Add($" ItemType: Unknown type {hierarchyItem.GetType()}");
                lines.Add($"");
                lines.Add($" WebDavName: {hierarchyItem.WebDavName.FormatValue()}");
            }

            return lines.JoinNotNull(Environment.NewLine);
        }

        /// <summary>
        /// Fills a missing configuration with defaults and writes it into pluginInfo, so the host's
        /// info holds a dictionary afterwards. The window is its own DataContext so that XAML
        /// bindings reach ConfigData and the commands.
        /// </summary>
        public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            ConfigWindow window = new ConfigWindow();
            window.DataContext = window;

            if (pluginInfo.PluginConfig == null)
            {
                pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
            }
            window.PluginConfig = pluginInfo.PluginConfig;

            return window;
        }

        /// <summary>
        /// View and edit return the same label; hierarchyItem is not used.
        /// </summary>
        public object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return getControl(elementFormat);
        }

        public object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return getControl(elementFormat);
        }

        /// <summary>
        /// Stores the format first so that CurrentConfig loads that format's settings before the
        /// label is read.
        /// </summary>
        private object getControl(ElementFormat elementFormat)
        {
            _elementFormat = elementFormat;

            string label = CurrentConfig.Label?.Trim();
            return new Label
            {
                Content = string.IsNullOrEmpty(label)
                            ? $"The SaveClassificationTest.Plugin was loaded!"
                            : $"The SaveClassificationTest.Plugin '{label}' was loaded!",
                BorderBrush = new SolidColorBrush(Colors.Red),
                BorderThickness = new Thickness(2),
                Padding = new Thickness(3),
                Margin = new Thickness(10, 0, 15, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right
            };
        }

        /// <summary>
        /// Returns null, but through notImplemented so that the format is still recorded for
        /// CurrentConfig.
        /// </summary>
        public object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return notImplemented(elementFormat);
        }

        public string IconOverlayPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return notImplemented(elementFormat);
        }

        public string IconPathForFormat(ElementFormat elementFormat, string ItemUri)
        {
            return notImplemented(elementFormat);
        }

        /// <summary>
        /// Shared by the getters that produce nothing: it records the format and returns null.
        /// </summary>
        private string notImplemented(ElementFormat elementFormat)
        {
            _elementFormat = elementFormat;

            return null;
        }
    }
}
