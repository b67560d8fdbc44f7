/*
 * Provides the WPF side of the document-attributes classification plugin, handing all attribute
 * state to a base view model supplied through InitializeEx. During a document update,
 * BeforeUpdateDocAttributes subscribes to field-change events. Each edited value is then written
 * into the document, the base recomputes attributes, and change notifications are raised. The
 * returned token must be passed to AfterUpdateDocAttributes, which ties unsubscription to an
 * EmptyHolder's Unloaded event. GetConfigWindow builds the configuration window from fixed source
 * properties plus the format's document and folder fields, and makes sure the plugin has a config.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Plugins.Classification.DocAttributes;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Events;
using Serilog;

namespace cyroRel.Plugins.WPF.Classification.DocAttributes;

[ExportClassificationWpf(typeof(ViewModel))]
public class ViewModelWPF : ClassificationWpfBase, IDocAttributesUI
{
    private static readonly ILogger _log = Log.ForContext<ViewModelWPF>();
    /// <summary>
    /// Set only by InitializeEx; the forwarding properties below read through it, so they throw a
    /// null reference error until that call has run.
    /// </summary>
    internal new IDocAttributeBase Base { get; private set; }
    private List<string> lastDocFieldsChanged => Base.lastDocFieldsChanged;
    private new TokenizerEx tokenizer => Base.tokenizer;
    internal new Dictionary<string, object> sourceProperties => Base.sourceProperties;
    
    /// <summary>
    /// Does no setup; InitializeEx must run before any member that reads Base.
    /// </summary>
    public ViewModelWPF()
    {
    }

    /// <summary>
    /// Runs the base Initialize first, then stores the shared base view model; call this before
    /// BeforeUpdateDocAttributes, whose handler relies on Base.
    /// </summary>
    public void InitializeEx(IHierarchyProvider provider,
           IUIStateService uiStateInstance, IEventAggregator EventAggregator, IDocAttributeBase baseViewModel)
    {
        Initialize(provider,uiStateInstance,EventAggregator);
        Base = baseViewModel;
    }

    /// <summary>
    /// Holds the holder from the latest AfterUpdateDocAttributes call; each call replaces it.
    /// </summary>
    private EmptyHolder ehWindow;

    public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
    {
        // This class supplies no view control, so null is returned for every format and item.
        return null;
    }

    public SubscriptionToken BeforeUpdateDocAttributes(HierarchyElement parentHierarchyElement,
        ElementFormat elementFormat, HierarchyDocument doc)
    {
        // Outside WPF or without an aggregator nothing is subscribed and null is returned. Passing
        // true keeps a strong reference to the handler, so the subscription lasts until it is
        // explicitly unsubscribed.
        if (WpfStuff.IsWpf() && EventAggregator is not null)
            return EventAggregator.GetEvent<DocumentClassificationFieldChanged>().Subscribe(e =>
            {
                // The value is stored under the setting's Field key before the base recomputes, so
                // the update sees the edited value.
                doc[e.Settings.Field] = e.Value;
                Base.UpdateDocAttributes(parentHierarchyElement, elementFormat, doc, e.Settings.CommonName);
                // Only names the base recorded in lastDocFieldsChanged get a notification,
                // prefixed with "Doc." to match the binding paths; for example "Title" raises
                // "Doc.Title", and empty entries are skipped.
                lastDocFieldsChanged.Where(a => !string.IsNullOrEmpty(a))
                    .Foreach(@_ => { Base.RaisePropertyChanged(() => new PropertyChangedEventArgs("Doc." + @_)); });
            }, true); 

        return null;
    }

    public object AfterUpdateDocAttributes(SubscriptionToken subtoken)
    {
        if (WpfStuff.IsWpf())
        {
            // A new holder is created on each call; its Unloaded event is the point where the
            // subscription ends.
            ehWindow = new EmptyHolder();
            // Without a token the holder is still returned, but nothing is unsubscribed when it
            // unloads.
            if (subtoken is not null)
                ehWindow.Unloaded += (s, e) => { EventAggregator.GetEvent<DocumentClassificationFieldChanged>().Unsubscribe(subtoken); };
            return ehWindow;
        }
        
        return null;
    }

    private ConfigWindow cfgWindow;
    
    public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
    {
        // Keys are source-property identifiers and values are the localized captions shown to the
        // user; AvailableDocAttributes starts empty and gets only document and folder fields.
        cfgWindow = new ConfigWindow
        {
            AvailableProperties = new Dictionary<string, string>
            {
                {CommonSourceProperties._Mail.Subject, Localization.Mail_Subject},
                {CommonSourceProperties._Mail.SenderName, Localization.Mail_SenderName},
                {CommonSourceProperties._Mail.SenderEmailAddress, Localization.Mail_SenderEmailAddress},
                {CommonSourceProperties._Mail.RecipientEmailAddress, Localization.Mail_RecipientEmailAddress},
                {CommonSourceProperties._Mail.CC, Localization.Mail_CC},
                {CommonSourceProperties._Mail.BCC, Localization.Mail_BCC},
                {CommonSourceProperties._Mail.ReceivedTime, Localization.Mail_ReceivedTime},
                {CommonSourceProperties._Mail.Body, Localization.Mail_Body},
                {CommonSourceProperties._Mail.AttachmentCount, Localization.Mail_AttachmentCount},
                {CommonSourceProperties._Mail.ConversationIndex, Localization.Mail_ConversationIndex},
                {CommonSourceProperties._Contact.Name, Localization.Contact_Name},
                {CommonSourceProperties._Contact.Company, Localization.Contact_Company},
                {CommonSourceProperties._Contact.WorkAddress, Localization.Contact_WorkAddress},
                {CommonSourceProperties._Contact.WorkTel(1), Localization.Contact_WorkTel1},
                {CommonSourceProperties._Contact.WorkTel(2), Localization.Contact_WorkTel2},
                {CommonSourceProperties._Contact.WorkTel(3), Localization.Contact_WorkTel3},
                {CommonSourceProperties._Contact.Email(1), Localization.Contact_Email1},
                {CommonSourceProperties._Contact.Email(2), Localization.Contact_Email2},
                {CommonSourceProperties._Contact.Email(3), Localization.Contact_Email3},
                { CommonSourceProperties._File.Name, Localization.File_Name },
                { CommonSourceProperties._File.CreationTime, Localization.File_CreationTime },
                { CommonSourceProperties._File.CreationTimeUtc, Localization.File_CreationTimeUtc },
                { CommonSourceProperties._File.LastWriteTime, Localization.File_LastWriteTime },
                { CommonSourceProperties._File.LastWriteTimeUtc, Localization.File_LastWriteTimeUtc },
                { CommonSourceProperties._File.LastAccessTime, Localization.File_LastAccessTime },
                { CommonSourceProperties._File.LastAccessTimeUtc, Localization.File_LastAccessTimeUtc },
                { CommonSourceProperties._File.Attributes, Localization.File_Attributes },
                { CommonSourceProperties._File.Length, Localization.File_Length },
                { CommonSourceProperties._File.Subject, Localization.File_Subject },
                { CommonSourceProperties._File.Title, Localization.File_Title },
                { CommonSourceProperties._File.Creator, Localization.File_Creator },
                { CommonSourceProperties._File.Description, Localization.File_Description },
                { CommonSourceProperties._File.Keywords, Localization.File_Keywords },
                { CommonSourceProperties._File.Version, Localization.File_Version },
                { CommonSourceProperties._Image.Orientation, Localization.Image_Orientation },
                { CommonSourceProperties._GPS.Location, Localization.GPS_Location },
                { CommonSourceProperties._GPS.Altitude, Localization.GPS_Altitude },
                { CommonSourceProperties._GPS.DOP, Localization.GPS_DOP },
                { CommonSourceProperties._GPS.Direction, Localization.GPS_Direction },
                { CommonSourceProperties._GPS.Created, Localization.GPS_Created}
            },
            AvailableDocAttributes = new Dictionary<string, string>()
        };

        // Each document field is listed as "Doc." plus its CommonName with a "Document" caption
        // prefix. For example, CommonName "Title" with Caption "Title" gives key "Doc.Title".
        foreach (var dfvs in elementFormat.DocumentFieldViewSettings)
            try
            {
                cfgWindow.AvailableProperties.Add(
                    "Doc." + dfvs.CommonName,
                    Localization.DocAttributes_Document + " " + dfvs.Caption);
                cfgWindow.AvailableDocAttributes.Add(
                    "Doc." + dfvs.CommonName,
                    Localization.DocAttributes_Document + " " + dfvs.Caption);
            }
            catch (ArgumentException ex)
            {
                // Dictionary.Add throws on a duplicate key. If the first Add fails, the second is
                // skipped, so a repeated CommonName is logged and left out of both lists.
                _log.Error(ex, "Property Doc.{CommonName} already exists, skipping", dfvs.CommonName);
            }
        
        // Folder fields follow the same pattern with the "Folder." prefix; duplicates are again
        // logged and skipped.
        foreach (var efvs in elementFormat.ElementFieldViewSettings)
            try
            {
                cfgWindow.AvailableProperties.Add(
                    "Folder." + efvs.CommonName,
                    Localization.DocAttributes_Folder + " " + efvs.Caption);
                cfgWindow.AvailableDocAttributes.Add(
                    "Folder." + efvs.CommonName,
                    Localization.DocAttributes_Folder + " " + efvs.Caption);
            }
            catch (ArgumentException ex)
            {
                _log.Error(ex, "Property Folder.{CommonName} already exists, skipping", efvs.CommonName);
            }

        // The window binds to its own properties, so it serves as its own data context.
        cfgWindow.DataContext = cfgWindow;
        // A missing config is replaced with a default built from a new Config and written back to
        // pluginInfo, so the window and the caller share the same object.
        if (pluginInfo.PluginConfig == null)
            pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();
        cfgWindow.PluginConfig = pluginInfo.PluginConfig;
        return cfgWindow;
    }
}
