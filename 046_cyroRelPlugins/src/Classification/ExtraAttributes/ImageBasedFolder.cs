/*
 * Declares shared definitions for extra attributes: key prefixes for folder and document values,
 * the kinds of data provider, and the editor formats an attribute can use. It also declares the
 * parser contract that reads attribute definitions and data provider sources from a plugin's
 * string configuration.
 */
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

#pragma warning disable IDE0060 // Remove unused parameter
namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    public static class Constants
    {
        public const string FOLDER_PREFIX = "Folder_";
        public const string DOCUMENT_PREFIX = "Document_";
    }

    public enum ExtraAttributeProvider
    {
        /// <summary>
        /// None is 0, the default value of an unset field.
        /// </summary>
        None,
        Blob,
        ItemFields,
        Repository,
        ExternalSource,
        GridRepository,
        LinkedGridRepository,
    }

    /// <summary>
    /// Values are numbered from 0 in declaration order, so inserting or reordering members changes
    /// the number of every later member.
    /// </summary>
    public enum ExtraAttributeFormat : int
    {
        Text,
        Memo,
        Email,
        Number,
        NumberSlider,
        Currency,
        Date,
        Boolean_Toggle,
        Boolean_Checkbox,
        List_Combo,
        List_Radio,
        List_Radio_Horizontal,
        List_Radio_Vertical,
        Lookup_Combo,
        FullTextLookup_Combo,
        Grid,
        GridButtonBar,
        GridButtonBarAddLink,
        ImageBasedValue,
        LayoutBoxConfig,
        Link,
        Button,
        Location,
        WebContent,
        ImageBasedFolder,
        Telephone,
        ActivityList,
        SearchResult,
        ImageFromDocumentList,
    }

    public interface IConfigParser
    {
        /// <summary>
        /// Both loaders take the same string-keyed configuration and extra types, and they differ
        /// only in the kind of result they parse.
        /// </summary>
        ConfigParserResult<ExtraAttributeDefinition> LoadAttributes(Dictionary<string, string> pluginConfig, Type[] extraTypes);
        ConfigParserResult<ExtraAttributeDataProviderSource> LoadDataProviderSources(Dictionary<string, string> pluginConfig, Type[] extraTypes);
    }
}
#pragma warning restore IDE0060 // Remove unused parameter
