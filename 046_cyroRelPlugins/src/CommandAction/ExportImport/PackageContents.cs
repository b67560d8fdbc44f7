/*
 * A serializable description of an export package. The Include flags choose which parts take part,
 * and the properties carry the exported settings, folders, formats, templates, search forms and
 * localizations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using cyroRel.API.Service;
using cyroRel.Common.Properties;
using cyroRel.Plugins.CommandAction.FolderTemplates;

using log4net;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.ExportImport;

[Serializable]
public class PackageContents
{
	public bool IncludeGlobalSite { get; set; }
	public bool IncludeSubfolders { get; set; }
	public bool IncludeFolderAttributes { get; set; }
	public bool IncludeFolderTemplates { get; set; }
	public bool IncludeSearchForms { get; set; }
	public bool IncludeDocTemplates { get; set; }
	public bool IncludeFormats { get; set; }
	public bool IncludeFormatsInSubfolders { get; set; }

	/// <summary>
	/// Most collections start empty, but DocTemplates and SearchForms stay null until they are
	/// assigned, so readers must handle null for those two.
	/// </summary>
	public GlobalSiteSettings GlobalSiteSettings { get; set; } = new();

	public HierarchyElementRecursive FolderStructure { get; set; }
	public List<ElementFormat> Formats { get; set; } = new List<ElementFormat>();
	public List<ElementFormat> AdditionalFormats { get; set; } = new List<ElementFormat>();
	public List<FolderPath> FolderPaths { get; set; } = new List<FolderPath>();
	public List<FolderTemplate> FolderTemplates { get; set; } = new List<FolderTemplate>();
	public List<FullDocTemplate> DocTemplates { get; set; }
	public List<FullSearchForm> SearchForms { get; set; }
	/// <summary>
	/// The outer dictionary is keyed by int, and each inner dictionary maps a string key to its
	/// list of localization values.
	/// </summary>
	public Dictionary<int,Dictionary<string,List<LocalizationValue>>> Localizations { get; set; } =
		new Dictionary<int,Dictionary<string,List<LocalizationValue>>>();
}
