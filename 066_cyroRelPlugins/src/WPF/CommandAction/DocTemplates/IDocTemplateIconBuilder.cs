/*
 * Exposes document template icon lookup: the predefined icon list, lookup by icon source with a
 * default fallback, icon type detection from source and file extension, and a system icon returned
 * as object.
 */
using System.Collections.Immutable;
using System.ComponentModel.Composition;
using cyroRel.Templates.Abstractions;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Extensions.Logging;
using Nornenia.Unify.Common.FolderTemplates;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates;

public interface IDocTemplateIconBuilder
{
    DocTemplateIconBuilder.PredefinedIcon[] PredefinedIcons { get; }
    DocTemplateIconBuilder.PredefinedIcon GetPredefinedIconOrDefault(string iconSource);
    DocTemplateIconBuilder.IconTypeValues DetectIconType(string iconSource, string fileExtension);
    object GetSystemPredefinedIconOrDefault(string iconSource);
}
