/*
 * Defines the entries shown in export and import selection lists: an abstract base with a display
 * Name and Icon, and subclasses wrapping a setting, a folder template, a document template or a
 * search form. Each subclass builds Name from the wrapped data plus status text, and gets its icon
 * mostly through the shared CreateImage helper, which logs failures and returns null. The folder
 * template and search form entries rebuild Name whenever a status property changes, relying on
 * SetProperty reporting a change. Instances come from constructors or static Create methods that
 * reject null inputs.
 */
using cyroRel.Common;
using cyroRel.Common.Properties;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using cyroRel.Utils;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
	[DebuggerDisplay("Name:{Name}")]
	public abstract class ItemSelectionVisual:ViewModelBase
	{
		private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.CommandAction.DocTemplates.ItemSelectionVisual");

		private string _name;

		public string Name
		{
			get => _name;
			protected set => SetProperty(ref _name,value);
		}
		public ImageSource Icon { get; protected set; }

		/// <summary>
		/// Returns null for a blank description and otherwise wraps the trimmed text, so "  Monthly
		/// " becomes " (Monthly)". A null result adds nothing when concatenated.
		/// </summary>
		protected static string ToDescription(string description) =>
			string.IsNullOrWhiteSpace(description)
				? null
				: " (" + description.Trim() + ")";

		/// <summary>
		/// A null or empty path returns null without logging. Building the Uri and loading the
		/// bitmap are caught separately, so either failure is logged and gives no icon instead of
		/// an exception.
		/// </summary>
		protected static ImageSource CreateImage(string iconPath)
		{
			if(string.IsNullOrEmpty(iconPath))
				return null;

			Uri uri;
			try
			{
				uri=new Uri(iconPath);
			}
			catch(Exception ex)
			{
				_log.Error($"Invalid iconPath {iconPath.FormatValue()}",ex);
				return null;
			}

			try
			{
				return new BitmapImage(uri);
			}
			catch(Exception e)
			{
				_log.Error(
					$"Error loading icon from {uri}",e);
				return null;
			}
		}
	}

	[DebuggerDisplay("Setting {Name}")]
	public class SettingsItemSelectionVisual:ItemSelectionVisual
	{
		/// <summary>
		/// Throws ArgumentNullException for a null setting, and ArgumentException when Name does
		/// not parse to a SettingsName.
		/// </summary>
		private static SettingsName ParseSettingsName(Setting setting)
		{
			_ = setting ?? throw new ArgumentNullException(nameof(setting));
			var settingsName = setting.Name.TryParseEnum<SettingsName>(true);

			if(!settingsName.HasValue)
				throw new ArgumentException(
					$"Could not parse setting.Name={setting.Name.FormatValue()}",
					nameof(setting));

			return settingsName.Value;
		}

		/// <summary>
		/// Called from the other constructors. ParseSettingsName is evaluated first among the
		/// arguments, so a null setting throws before the null-conditional arguments are used.
		/// </summary>
		private SettingsItemSelectionVisual(
			SettingsName name,
			string nameString,string value,
			SettingsLevel? level)
		{
			SettingName=name;
			SettingValue=value;
			// With a level, a setting "Foo" at level User reads "User setting Foo: " followed by
			// the formatted value; without a level it reads "Foo: " followed by the formatted
			// value.
			Name=
				level.HasValue
					? $"{level} setting {nameString}: {value.FormatValue()}"
					: nameString+": "+value.FormatValue();
			Icon= CreateImage("pack://application:,,,/cyroRel.Resources;Component/Icons/setting_16.png");
		}

		public SettingsItemSelectionVisual(Setting setting)
			: this(ParseSettingsName(setting),setting?.Name,setting?.Value,setting?.Level)
		{
			Setting=setting;
		}

		public SettingsItemSelectionVisual(KeyValuePair<SettingsName,string> kvp)
			: this(kvp.Key,$"{kvp.Key}",kvp.Value,null)
		{
			// The Setting is built from the pair, with its Name taken from the enum value's text,
			// and it has no level.
			Setting=new Setting(0)
			{
				Name=$"{kvp.Key}",
				Value=kvp.Value,
			};
		}

		public Setting Setting { get; }
		/// <summary>
		/// Pairs SettingName with Setting.Value rather than SettingValue; both constructors fill
		/// these from the same source.
		/// </summary>
		public KeyValuePair<SettingsName,string> Kvp => new KeyValuePair<SettingsName,string>(SettingName,Setting.Value);
		public SettingsName SettingName { get; }
		public string SettingValue { get; }
	}

	[DebuggerDisplay("FolderTemplate:{Name}")]
	public class FolderTemplateSelectionVisual:ItemSelectionVisual
	{
		/// <summary>
		/// Nullable, so the first assignment of Exists, even of false, differs from the stored null
		/// and builds Name.
		/// </summary>
		private bool? _exists;

		/// <summary>
		/// Template must be set before Exists in the initializer, because the Exists setter reads
		/// Template.Name. A null template throws before either is set.
		/// </summary>
		public static FolderTemplateSelectionVisual Create(FolderTemplate folderTemplate,bool exists) =>
			new FolderTemplateSelectionVisual
			{
				Template=folderTemplate??throw new ArgumentNullException(nameof(folderTemplate)),
				Exists=exists,
				Icon=CreateImage(folderTemplate.Icon),
			};

		public bool Exists
		{
			get => _exists.GetValueOrDefault();
			set
			{
				if(!SetProperty(ref _exists,value)) return;
				// For example, "Invoices" with description "Yearly" that already exists becomes
				// "Invoices (Yearly) [already exists!]".
				Name=Template.Name+ToDescription(Template.Description)+
							(value?" [already exists!]":null);
			}
		}
		public FolderTemplate Template { get; private set; }
	}

	[DebuggerDisplay("DocTemplate:{Name}")]
	public class FullDocTemplateSelectionVisual:ItemSelectionVisual
	{
		/// <summary>
		/// The icon builder is created once, on the first CalculateIcon call, and then shared by
		/// every instance.
		/// </summary>
		private static readonly Lazy<DocTemplates.IDocTemplateIconBuilder> _iconBuilder=
			new Lazy<DocTemplates.IDocTemplateIconBuilder>(()=>new DocTemplates.DocTemplateIconBuilder());

		public static FullDocTemplateSelectionVisual Create(FullDocTemplate fullDocTemplate)
		{
			if(fullDocTemplate==null)
				throw new ArgumentNullException(nameof(fullDocTemplate));
			// Both Metadata and Document are required: the name and icon come from the metadata,
			// and the document supplies the file extension for the icon.
			var docTemplate=fullDocTemplate.Metadata;
			if(docTemplate==null)
				throw new ArgumentException($"{nameof(fullDocTemplate)}.{nameof(fullDocTemplate.Metadata)} can not be null",nameof(fullDocTemplate));
			var hdoc=fullDocTemplate.Document;
			if(hdoc==null)
				throw new ArgumentException($"{nameof(fullDocTemplate)}.{nameof(fullDocTemplate.Document)} can not be null",nameof(fullDocTemplate));
			var name=docTemplate.Name+ToDescription(docTemplate.Description);
			var icon=CalculateIcon(docTemplate.Icon,hdoc.Extension);

			return new FullDocTemplateSelectionVisual
			{
				Template=fullDocTemplate,
				Name=name,
				Icon=icon,
			};
		}

		private static ImageSource CalculateIcon(string icon,string extension)
		{
			// DefaultIcon takes the small icon for the document's extension from the icon reader,
			// Svg and Image load the metadata icon path through CreateImage, and any other type
			// uses the bundled document template icon.
			var iconType=_iconBuilder.Value.DetectIconType(icon,extension);
			switch(iconType)
			{
				case DocTemplates.DocTemplateIconBuilder.IconTypeValues.DefaultIcon:
					return CommonService.IconReader.GetIconFromExtension(extension,cyroRel.Common.IconCreator.IconSize.Small);

				case DocTemplates.DocTemplateIconBuilder.IconTypeValues.Svg:
				case DocTemplates.DocTemplateIconBuilder.IconTypeValues.Image:
					return CreateImage(icon);

				default:
					return CreateImage("pack://application:,,,/cyroRel.Resources;Component/Icons/document_template_16.png");
			}
		}

		private static string ToPath(string relativeFolder,string name)
		{
			var parts=new List<string>();
			// For example, relativeFolder " a / /b " and name "x" give the parts a, b, x; blank
			// segments are dropped, and the result is "a/b/x".
			var folder=relativeFolder?.Trim();
			if(!string.IsNullOrEmpty(folder))
				parts.AddRange(folder.Split('/').Select(a=>a.Trim()).Where(a=>!string.IsNullOrEmpty(a)));
			parts.Add(name);
			return parts.JoinNotNull("/");
		}

		public FullDocTemplate Template { get; private set; }
	}

	[DebuggerDisplay("SearchForm:{Name}")]
	public class SearchFormInfoSelectionVisual:ItemSelectionVisual
	{
		/// <summary>
		/// Nullable for the same reason as in FolderTemplateSelectionVisual: the first Exists or
		/// NoPath assignment always counts as a change and builds Name.
		/// </summary>
		private bool? _exists;
		private bool? _noPath;
		private string[] _invalidLocalization=Array.Empty<string>();
		private string[] _invalidPath=Array.Empty<string>();

		public static SearchFormInfoSelectionVisual Create(SearchFormInfo searchForm,bool exists=false) =>
			new SearchFormInfoSelectionVisual
			{
				SearchFormInfo=searchForm??throw new ArgumentNullException(nameof(searchForm)),
				Exists=exists,
				Icon=CreateImage("pack://application:,,,/cyroRel.Resources;Component/Icons/magnifying_16.png"),
			};

		/// <summary>
		/// Each factory fills only one of SearchFormInfo or FullSearchForm. FormID and Header read
		/// SearchFormInfo first and fall back to the SearchForm of FullSearchForm.
		/// </summary>
		public static SearchFormInfoSelectionVisual Create(FullSearchForm searchForm,bool exists=false) =>
			new SearchFormInfoSelectionVisual
			{
				FullSearchForm=searchForm??throw new ArgumentNullException(nameof(searchForm)),
				Exists=exists,
				Icon=CreateImage("pack://application:,,,/cyroRel.Resources;Component/Icons/magnifying_16.png"),
			};

		public SearchFormInfo SearchFormInfo { get; private set; }
		public FullSearchForm FullSearchForm { get; private set; }

		public SearchForm SearchForm => FullSearchForm?.SearchForm;
		public int FormID => SearchFormInfo?.FormID??SearchForm.ID;
		public string Header => SearchFormInfo?.Header??SearchForm.Header;

		public bool Exists
		{
			get => _exists.GetValueOrDefault();
			set
			{
				if(SetProperty(ref _exists,value))
					UpdateName();
			}
		}

		public bool NoPath
		{
			get => _noPath.GetValueOrDefault();
			set
			{
				if(SetProperty(ref _noPath,value))
					UpdateName();
			}
		}

		public string[] InvalidLocalization
		{
			// The getters never return null; a null value assigned through the setter is stored as
			// an empty array.
			get => _invalidLocalization??Array.Empty<string>();
			set
			{
				if(SetProperty(ref _invalidLocalization,value??Array.Empty<string>()))
					UpdateName();
			}
		}
		public string[] InvalidPath
		{
			get => _invalidPath??Array.Empty<string>();
			set
			{
				if(SetProperty(ref _invalidPath,value??Array.Empty<string>()))
					UpdateName();
			}
		}

		public void AddInvalidLocalization(string invalidLocalization)
		{
			// The lock covers reading the current list and scheduling the update. Union drops
			// duplicates, so adding "de" to ["de"] leaves ["de"]. The new array is assigned
			// through DispatcherHelper.InvokeUi, so UpdateName runs from there.
			lock(this)
			{
				if(!string.IsNullOrEmpty(invalidLocalization))
				{
					var il=InvalidLocalization.ToList().Union(new[] { invalidLocalization });
					DispatcherHelper.InvokeUi(() =>
						InvalidLocalization=il.ToArray());
				}
			}
		}

		public void AddInvalidPath(string attribute)
		{
			lock(this)
			{
				if(!string.IsNullOrEmpty(attribute))
				{
					var il=InvalidPath.ToList().Union(new[] { attribute });
					DispatcherHelper.InvokeUi(() =>
						InvalidPath=il.ToArray());
				}
			}
		}

		private void UpdateName()
		{
			// Status suffixes are added in a fixed order: already exists, no path, invalid
			// localizations, invalid paths. For example, Exists with InvalidPath ["a","b"] gives
			// the header, the exists text, and the invalid-paths text formatted with "a, b".
			var invalidLocalizations=InvalidLocalization.JoinNotNullOrEmpty(", ");
			var invalidPaths=InvalidPath.JoinNotNullOrEmpty(", ");
			Name=
				$"{SearchFormInfo?.Header??SearchForm?.Header}"+
				(Exists?" "+Localization.Export_StatusAlreadyExists:null)+
				(NoPath?" "+Localization.Export_StatusNoPath:null)+
				(!string.IsNullOrEmpty(invalidLocalizations)?" "+string.Format(Localization.Export_StatusInvalidLocalizations,invalidLocalizations):null)+
				(!string.IsNullOrEmpty(invalidPaths)?" "+string.Format(Localization.Export_StatusInvalidPaths,invalidPaths):null);
		}
	}
}
