/*
 * Reports the save-classification callbacks of a classification plugin for testing. Each hook
 * checks its own flag in the configuration. If the flag is set, the hook builds a text describing
 * the call, the operation and the item, then shows it in a message box, logs it, or both, as
 * configured. The configuration is loaded on demand from the form's plugin info for the current
 * element format and cached by that format's id. The element format is recorded only when a view,
 * edit or create control is requested, so the hooks use the settings of the format whose control
 * was built last. Plugin2 behaves identically under a second export name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.SaveClassificationTest
{
    [ExportClassification("SaveClassificationTestPlugin1", "Plugin for testing the Save-Classification calls (1)")]
    public class Plugin1 : ClassificationExBase
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugin.SaveClassificationTest.Plugin");

        private ElementFormat _elementFormat;
        private int? _currentElementFormatId;
        private Config _currentConfig;

        public Config CurrentConfig
        {
            get
            {
                if (_elementFormat?.Id != _currentElementFormatId)
                {
                    var pluginInfo = Form.GetPluginInfo(this, _elementFormat);
                    _currentConfig = new Config(pluginInfo.PluginConfig);
                    // The id is stored after loading, so repeated reads for the same format reuse
                    // the cached object instead of querying the form again.
                    _currentElementFormatId = _elementFormat?.Id;
                }

                return _currentConfig ?? (_currentConfig = new Config());
            }
        }

        public override T BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation)
        {
            if (CurrentConfig.NotifyBeforeSaveClassification)
            {
                var message = FormatMessage("BeforeSaveClassification (IClassificationEx)", operation, hierarchyItem);

                if (CurrentConfig.ShowMessage)
                {
                    MessageBox.Show(message, "SaveClassificationTest.Plugin", MessageBoxButton.OK, MessageBoxImage.Information);
                }

                if (CurrentConfig.LogMessage)
                {
                    _log.Info(message);
                }
            }

            // The item is returned unchanged; this hook only reports.
            return hierarchyItem;
        }

        /// <summary>
        /// This is a public method, not an override. It passes a null operation, so the message has
        /// no " with operation" entry.
        /// </summary>
        public HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            if (CurrentConfig.NotifySaveClassification)
            {
                var message = FormatMessage("SaveClassification (IClassification)", null, hierarchyItem);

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
        /// Same reporting pattern as the other hooks, but with nothing to return.
        /// </summary>
        public override void AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation)
        {
            if (CurrentConfig.NotifyAfterSaveClassification)
            {
                var message = FormatMessage("AfterSaveClassification (IClassificationEx)", operation, hierarchyItem);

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

        private string FormatMessage(string method, ItemOperation? operation, HierarchyItem hierarchyItem)
        {
            // A label that is null, empty or only whitespace is treated as absent, so the first
            // line is just the method name.
            string label = CurrentConfig.Label?.Trim();

            // With label "A", method "X" and an operation, the first two entries are "A X" and "
            // with operation: " followed by the operation. Without an operation, the second entry
            // is null.
            var lines = new List<string>
            {
                (!string.IsNullOrEmpty(label)) ? $"{label} {method}" : method ?? "",
                (operation != null) ? $" with operation: {operation}" : null
            };

            if (hierarchyItem == null)
            {
                lines.Add($" ItemType: {((object)null).FormatValue()}");
            }
            else if (hierarchyItem is HierarchyDocument document)
            {
                lines.Add(" ItemType: Document");
                lines.Add("");
                lines.Add(" WebDavName: " + hierarchyItem.WebDavName.FormatValue());

                foreach (var pair in document.ExtraFields)
                {
                    var value = pair.Value?.GetValue();
                    if (value != null)
                    {
                        lines.Add($" {pair.Key}: {value.FormatValue()}");
                    }
                }
            }
            else if (hierarchyItem is HierarchyElement element)
            {
                lines.Add(" ItemType: Element");
                lines.Add("");
                lines.Add(" WebDavName: " + hierarchyItem.WebDavName.FormatValue());

                foreach (var pair in element.ExtraFields)
                {
                    var value = pair.Value?.GetValue();
                    if (value != null)
                    {
                        lines.Add($" {pair.Key}: {value.FormatValue()}");
                    }
                }
            }
            else
            {
                // Any other item type shows only its runtime type and WebDAV name; no extra fields
                // are listed.
                lines.Add($" ItemType: Unknown type {hierarchyItem.GetType()}");
                lines.Add("");
                lines.Add(" WebDavName: " + hierarchyItem.WebDavName.FormatValue());
            }

            return lines.JoinNotNull(Environment.NewLine);
        }

        public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            var control = new ConfigWindow();
            // The window is bound to itself, so its bindings resolve against its own properties.
            control.DataContext = control;

            if (pluginInfo.PluginConfig == null)
            {
                // When a format has no saved settings yet, it is seeded with the defaults of a new
                // Config before the window receives the dictionary.
                pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
            }

            control.PluginConfig = pluginInfo.PluginConfig;

            return control;
        }

        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return getControl(elementFormat);
        }

        public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return getControl(elementFormat);
        }

        private object getControl(ElementFormat elementFormat)
        {
            // Recording the format here makes CurrentConfig reload for it on the next read,
            // including the label read just below.
            _elementFormat = elementFormat;
            string label = CurrentConfig.Label?.Trim();

            var textBlock = new System.Windows.Controls.Label
            {
                Content = string.IsNullOrEmpty(label) ? "The SaveClassificationTest.Plugin was loaded!" : $"The SaveClassificationTest.Plugin '{label}' was loaded!",
                BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red),
                BorderThickness = new Thickness(2),
                Padding = new Thickness(3),
                Margin = new Thickness(10, 0, 15, 0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
            };

            return textBlock;
        }

        public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return notImplemented(elementFormat);
        }

        /// <summary>
        /// Records the format like getControl does, so the hooks pick up this format's
        /// configuration, and returns null instead of a control.
        /// </summary>
        private string notImplemented(ElementFormat elementFormat)
        {
            _elementFormat = elementFormat;
            return null;
        }
    }

    /// <summary>
    /// The subclass adds nothing; it registers the same behaviour under a second export id.
    /// </summary>
    [ExportClassification("SaveClassificationTestPlugin2", "Plugin for testing the Save-Classification calls (2)")]
    public class Plugin2 : Plugin1
    { }
}
