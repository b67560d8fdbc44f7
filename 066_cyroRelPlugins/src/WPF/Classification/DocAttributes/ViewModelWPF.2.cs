/*
 * Provides the WPF side of a document-attributes classification plugin, whose working state
 * (tokenizer, source properties, last changed fields) lives on a base view model that InitializeEx
 * supplies and that every pass-through property reads. BeforeUpdateDocAttributes subscribes to
 * field-change events, so each edit writes the value into the document, reruns the base update and
 * raises change notifications for the affected "Doc." names. AfterUpdateDocAttributes then returns
 * an EmptyHolder whose Unloaded handler removes that subscription, so the two must be called as a
 * pair around the base update. GetConfigWindow builds the configuration window from a fixed map of
 * source properties plus the format's document and folder fields.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Plugins.Classification.DocAttributes;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF.WpfHelpers;
using Prism.Events;
using log4net;

namespace cyroRel.Plugins.WPF.Classification.DocAttributes;

[ExportClassificationWpf(typeof(Plugins.Classification.DocAttributes.ViewModel))]
public class ViewModelWPF : ClassificationWpfBase, IDocAttributesUI
{
    /// <summary>
    /// The logger category is the ViewModel class name rather than this WPF type's name.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.WPF.Classification.DocAttributes.ViewModel");

    /// <summary>
    /// Holds the most recent holder control, and each AfterUpdateDocAttributes call under WPF
    /// replaces it.
    /// </summary>
    private EmptyHolder ehWindow;
    /// <summary>
    /// Replaced by every GetConfigWindow call.
    /// </summary>
    private ConfigWindow cfgWindow;

    /// <summary>
    /// These read Base on every access, so using them before InitializeEx has set Base throws a
    /// NullReferenceException.
    /// </summary>
    private List<string> lastDocFieldsChanged => Base.lastDocFieldsChanged;
    private TokenizerEx tokenizer => Base.tokenizer;
    internal Dictionary<string, object> sourceProperties => Base.sourceProperties;

    /// <summary>
    /// WPF impl
    /// </summary>
    public ViewModelWPF() : base() { }

    /// <summary>
    /// The base initialization runs first and Base is assigned after it, so the event aggregator is
    /// ready before any base-view-model work starts.
    /// </summary>
    public void InitializeEx(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator EventAggregator, IDocAttributeBase baseViewModel)
    {
        base.Initialize(provider, uiStateInstance, EventAggregator);
        this.Base = baseViewModel;
    }

    /// <summary>
    /// Assigned only by InitializeEx.
    /// </summary>
    internal IDocAttributeBase Base { get; private set; }

    /// <summary>
    /// Na UI sa metoda nevola
    /// </summary>
    /// <param name="elementFormat"></param>
    /// <param name="hierarchyItem"></param>
    /// <returns></returns>
    public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem) => null;

    /// <summary>
    /// Not called anymore!
    /// </summary>
    /// <param name="parentHierarchyElement"></param>
    /// <param name="elementFormat"></param>
    /// <param name="hierarchyItem"></param>
    /// <returns></returns>
    [Obsolete("Not called anymore!", true)]
    public override object GetCreateNewControl
        (HierarchyElement parentHierarchyElement, ElementFormat elementFormat,
            HierarchyItem hierarchyItem)
    {
        _log.Error("This method shoud not be called anymore!");
        var doc = hierarchyItem as HierarchyDocument;
        if (doc == null)
            return null;

        _log.DebugFunc(() => "starting docAttributes for " + doc.ItemUri);
        // Resets the tokenizer and clears the shared source properties so that values from a
        // previously handled document are not carried into this run.
        tokenizer.Reset();
        sourceProperties.Clear();

        _log.DebugFunc(() => "parsing configuration for docAttributes");
        // Returns null without subscribing when the configuration cannot be read.
        if (!GetCurrentConfig(elementFormat))
            return null;

        // The subscription is made before the initial update, and its token is handed to
        // AfterUpdateDocAttributes so the unsubscribe is tied to the returned control.
        var subtoken = BeforeUpdateDocAttributes(parentHierarchyElement, elementFormat, doc);

        this.Base.UpdateDocAttributes(parentHierarchyElement, elementFormat, doc, null);

        return AfterUpdateDocAttributes(subtoken);
    }

    public SubscriptionToken BeforeUpdateDocAttributes(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyDocument doc)
    {
        // Outside WPF, or with no aggregator, it returns null, and AfterUpdateDocAttributes then
        // attaches no unsubscribe handler.
        if (WpfStuff.IsWpf() && EventAggregator != null)
        {
            // The true argument asks Prism to keep a strong reference to the handler, so it and
            // the captured doc, element and format stay alive until Unsubscribe is called with the
            // returned token.
            return EventAggregator.GetEvent<DocumentClassificationFieldChanged>()
                .Subscribe((DocumentClassificationFieldChangedEventArgs e) =>
                {
                    var bb = (HierarchyDocument)doc;
                    // Stores the edited value under the setting's Field, then reruns the base
                    // update passing the changed field's CommonName, where the initial update
                    // passes null.
                    bb[e.Settings.Field] = e.Value;
                    this.Base.UpdateDocAttributes(parentHierarchyElement, elementFormat, bb, e.Settings.CommonName);

                    // For example, if lastDocFieldsChanged is ["Title", "", "Author"],
                    // notifications are raised for "Doc.Title" and "Doc.Author", and the empty
                    // entry is skipped.
                    lastDocFieldsChanged.Where(a => !String.IsNullOrEmpty(a)).Foreach((_) => { this.Base.RaisePropertyChanged(() => new PropertyChangedEventArgs("Doc." + _)); });
                }, true);
        }

        return null;
    }

    public object AfterUpdateDocAttributes(SubscriptionToken subtoken)
    {
        if (WpfStuff.IsWpf())
        {
            ehWindow = new EmptyHolder();
            // The handler captures the token, so the subscription ends when the holder is
            // unloaded.
            if (subtoken != null)
                ehWindow.Unloaded += (s, e) => EventAggregator.GetEvent<DocumentClassificationFieldChanged>().Unsubscribe(subtoken);
            return ehWindow;
        }
        return null;
    }

    /// <summary>
    /// Not called anymore!
    /// </summary>
    /// <param name="elementFormat"></param>
    /// <returns></returns>
    [Obsolete("Not called anymore!", true)]
    private bool GetCurrentConfig(ElementFormat elementFormat)
    {
        _log.Error("This method shoud not be called anymore!");
        // Only forwards to the base view model's version.
        return Base.GetCurrentConfig(elementFormat);
    }

    public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
    {
        // Some keys come from CommonSourceProperties and others are literal strings. Indexer
        // initializers overwrite on a repeated key instead of throwing.
        cfgWindow = new ConfigWindow
        {
            AvailableProperties = new Dictionary<string, string>
            {
                [CommonSourceProperties._Mail.Subject] = Localization.Mail_Subject,
                [CommonSourceProperties._Mail.SenderName] = Localization.Mail_SenderName,
                [CommonSourceProperties._Mail.SenderEmailAddress] = Localization.Mail_SenderEmailAddress,
                [CommonSourceProperties._Mail.RecipientEmailAddress] = Localization.Mail_RecipientEmailAddress,
                [CommonSourceProperties._Mail.CC] = Localization.Mail_CC,
                [CommonSourceProperties._Mail.BCC] = Localization.Mail_BCC,
                [CommonSourceProperties._Mail.ReceivedTime] = Localization.Mail_ReceivedTime,
                [CommonSourceProperties._Mail.Body] = Localization.Mail_Body,
                [CommonSourceProperties._Mail.AttachmentCount] = Localization.Mail_AttachmentCount,
                [CommonSourceProperties._Mail.ConversationIndex] = Localization.Mail_ConversationIndex,

                ["Contact.Name"] = Localization.Contact_Name,
                ["Contact.Company"] = Localization.Contact_Company,
                ["Contact.WorkAddress"] = Localization.Contact_WorkAddress,
                [CommonSourceProperties._Contact.WorkTel(1)] = Localization.Contact_WorkTel1,
                [CommonSourceProperties._Contact.WorkTel(2)] = Localization.Contact_WorkTel2,
                [CommonSourceProperties._Contact.WorkTel(3)] = Localization.Contact_WorkTel3,
                [CommonSourceProperties._Contact.Email(1)] = Localization.Contact_Email1,
                [CommonSourceProperties._Contact.Email(2)] = Localization.Contact_Email2,
                [CommonSourceProperties._Contact.Email(3)] = Localization.Contact_Email3,

                ["File.Name"] = Localization.File_Name,
                ["File.CreationTime"] = Localization.File_CreationTime,
                ["File.CreationTimeUtc"] = Localization.File_CreationTimeUtc,
                ["File.LastWriteTime"] = Localization.File_LastWriteTime,
                ["File.LastWriteTimeUtc"] = Localization.File_LastWriteTimeUtc,
                ["File.LastAccessTime"] = Localization.File_LastAccessTime,
                ["File.LastAccessTimeUtc"] = Localization.File_LastAccessTimeUtc,
                ["File.Attributes"] = Localization.File_Attributes,
                ["File.Length"] = Localization.File_Length,
                ["File.Subject"] = Localization.File_Subject,
                ["File.Title"] = Localization.File_Title,
                ["File.Creator"] = Localization.File_Creator,
                ["File.Description"] = Localization.File_Description,
                ["File.Keywords"] = Localization.File_Keywords,
                ["File.Version"] = Localization.File_Version,

                [CommonSourceProperties._Image.Orientation] = Localization.Image_Orientation,

                [CommonSourceProperties._GPS.Location] = Localization.GPS_Location,
                [CommonSourceProperties._GPS.Altitude] = Localization.GPS_Altitude,
                [CommonSourceProperties._GPS.DOP] = Localization.GPS_DOP,
                [CommonSourceProperties._GPS.Direction] = Localization.GPS_Direction,
                [CommonSourceProperties._GPS.Created] = Localization.GPS_Created
            },

            AvailableDocAttributes = new Dictionary<string, string>()
        };

        // Dictionary.Add throws ArgumentException on a duplicate key. For example, a second
        // document field with CommonName "Title" fails on the first Add, so it is logged and left
        // out of both dictionaries.
        foreach (var field in elementFormat.DocumentFieldViewSettings)
        {
            try
            {
                cfgWindow.AvailableProperties.Add("Doc." + field.CommonName, Localization.DocAttributes_Document + " " + field.Caption);
                cfgWindow.AvailableDocAttributes.Add("Doc." + field.CommonName, Localization.DocAttributes_Document + " " + field.Caption);
            }
            catch (ArgumentException) {
                _log.Error($"Property Doc.{field.CommonName} already exists, skipping");
            }
        }
        // The "Folder." prefix keeps a folder field from colliding with a document field that has
        // the same CommonName.
        foreach (var field in elementFormat.ElementFieldViewSettings)
        {
            try
            {
                cfgWindow.AvailableProperties.Add("Folder." + field.CommonName, Localization.DocAttributes_Folder + " " + field.Caption);
                cfgWindow.AvailableDocAttributes.Add("Folder." + field.CommonName, Localization.DocAttributes_Folder + " " + field.Caption);
            }
            catch (ArgumentException)
            {
                _log.Error($"Property Folder.{field.CommonName} already exists, skipping");
            }
        }
        // The window is its own DataContext, so its bindings resolve against its own properties,
        // such as AvailableProperties.
        cfgWindow.DataContext = cfgWindow;
        // A default configuration is created only when none exists, and it is written back to
        // pluginInfo, so later calls find it set and reuse it.
        if (pluginInfo.PluginConfig == null)
            pluginInfo.PluginConfig = new Plugins.Classification.DocAttributes.Config().ConvertToPluginConfig();
        cfgWindow.PluginConfig = pluginInfo.PluginConfig;
        return cfgWindow;
    }
}
