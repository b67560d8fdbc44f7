/*
 * Binds an obsolete FolderTemplate to the editor properties of TemplateEditorViewModelBase. The
 * constructor loads the name, description, target folder name, target users and owners, using
 * empty strings for null text. UpdateTemplate compares those properties with the template field by
 * field, in a fixed order. In a try run it only reports the first difference; otherwise it copies
 * every changed value back into the template.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using cyroRel.API;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.FolderTemplates;

[Obsolete("old FolderTemplates!s")]
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class OldTemplateEditorViewModel : TemplateEditorViewModelBase
{
	private FolderTemplate Template { get; }
	
	[Obsolete("old FolderTemplates!")]
	public OldTemplateEditorViewModel(IHierarchyProvider provider, FolderTemplate template, string[] allOtherTemplateNames) : base(provider, allOtherTemplateNames)
	{
		// A null template throws here, so the null checks on template below and in UpdateTemplate
		// never take the null branch.
		Template = template ?? throw new ArgumentNullException(nameof(template));
		TargetName = template.Name ?? "";
		TargetDescription = template.Description ?? "";
		TargetFolderName = template.TargetFolderName ?? "";

		TargetUsers = template?.TargetUsers?.Select(a => new UserOrGroupVisual(a)).ToObservableOrDefault();
		TargetOwners = template?.Owners?.Select(a => new UserOrGroupVisual(a)).ToObservableOrDefault();
	}
	
	/// <summary>
	/// Returns true if any field differs. When tryRun is true, it stops at the first difference
	/// without writing, so callers can test for unsaved changes.
	/// </summary>
	public override bool UpdateTemplate(bool tryRun = false)
	{
		if (Template == null)
		{
			return false;
		}

		var modified = false;

		// on save gets out of date
		if (Template?.Name != TargetName)
		{
			modified = true;
			if (tryRun)
			{
				return modified;
			}

			// Stored trimmed but compared untrimmed, so a TargetName with surrounding spaces keeps
			// reporting a change after saving.
			Template.Name = TargetName?.Trim() ?? "";
		}

		// not on save gets out of date
		if (Template.Description != TargetDescription)
		{
			modified = true;
			if (tryRun)
			{
				return modified;
			}

			Template.Description = TargetDescription;
		}

		if (Template.TargetFolderName != TargetFolderName)
		{
			modified = true;
			if (tryRun)
			{
				return modified;
			}

			Template.TargetFolderName = TargetFolderName;
		}

		// Sorting both sides before SequenceEqual makes the check ignore order. For example,
		// owners [X, Y] in the editor match a stored [Y, X]. Null collections are treated as
		// empty.
		var selectedTargetUser = (TargetUsers?.Select(a => a.RecipientById) ?? Array.Empty<MessageRecipientById>()).OrderBy(a => a).ToArray();
		if (!selectedTargetUser.SequenceEqual((Template.TargetUsers ?? new List<MessageRecipientById>()).OrderBy(a => a)))
		{
			modified = true;
			if (tryRun)
			{
				return modified;
			}

			// The template receives the sorted list, not the editor's order.
			Template.TargetUsers = selectedTargetUser.ToList();
		}

		var selectedOwner = (TargetOwners?.Select(a => a.RecipientById) ?? Array.Empty<MessageRecipientById>()).OrderBy(a => a).ToArray();
		if (!selectedOwner.SequenceEqual((Template.Owners ?? new List<MessageRecipientById>()).OrderBy(a => a)))
		{
			modified = true;
			if (tryRun)
			{
				return modified;
			}

			Template.Owners = selectedOwner.ToList();
		}

		return modified;
	}
}
