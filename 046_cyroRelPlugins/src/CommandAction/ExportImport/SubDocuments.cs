/*
 * Serializable data records carried inside PackageContents: a folder identified by site and
 * hierarchy id with its WebDAV path, global site settings, a document template bundling metadata,
 * document and raw bytes, and a search form with its item URI path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using cyroRel.API.Service;
using cyroRel.Common;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.ExportImport;

[Serializable]
[DebuggerDisplay("SiteId={SiteId}, HieraryhId={HieraryhId}, WebDavPath={WebDavPath}")]
public class FolderPath
{
	public int SiteId { get; set; }
	public int HieraryhId { get; set; }
	public string WebDavPath { get; set; }
}

[Serializable]
[DebuggerDisplay("Name={Name}, FormatId={FormatId}, FormatCaption={FormatCaption}")]
public class GlobalSiteSettings
{
	public string Name { get; set; }
	public int FormatId { get; set; }
	public string FormatCaption { get; set; }

	/// <summary>
	/// Settings is not initialised and stays null until assigned. A list of pairs, unlike a
	/// dictionary, allows the same SettingsName more than once.
	/// </summary>
	public List<KeyValuePair<SettingsName,string>> Settings { get; set; }
}

[Serializable]
public class FullDocTemplate
{
	public string RelativePath { get; set; }
	public cyroRel.Common.DocTemplates.DocTemplate Metadata { get; set; }
	public HierarchyDocument Document { get; set; }
	/// <summary>
	/// The template's raw file bytes travel with its metadata and document record.
	/// </summary>
	public byte[] Content { get; set; }
}

[Serializable]
[DebuggerDisplay("ItemUriPath={ItemUriPath}, SearchForm={SearchForm}")]
public class FullSearchForm
{
	public SearchForm SearchForm { get; set; }
	public string ItemUriPath { get; set; }
}
