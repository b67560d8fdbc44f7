/*
 * Edits a FolderTemplate through the Target* properties inherited from
 * TemplateEditorViewModelBase. The constructor copies the template's name, description, folder
 * name, target users and owners into those properties. UpdateTemplate later compares the
 * properties back against the template. It either writes each difference into the template or, in
 * a try run, only reports whether anything differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.API;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.FolderTemplates;

public class NewTemplateEditorViewModel : TemplateEditorViewModelBase
{
	private FolderTemplate Template { get; }

	/// <summary>
	/// Throws ArgumentNullException for a null template. Null text fields become empty strings, so
	/// the later comparisons never see null on the template side unless the template changes.
	/// </summary>
	public NewTemplateEditorViewModel(IHierarchyProvider provider, FolderTemplate template, string[] allOtherTemplateNames) : base(provider, allOtherTemplateNames)
	{
		Template = template ?? throw new ArgumentNullException(nameof(template));
		TargetName = template.Name ?? "";
		TargetDescription = template.Description ?? "";
		TargetFolderName = template.TargetFolderName ?? "";

		TargetUsers = template.TargetUsers?.Select(a => new UserOrGroupVisual(a)).ToObservableOrDefault();
		TargetOwners = template.Owners?.Select(a => new UserOrGroupVisual(a)).ToObservableOrDefault();
	}

	/// <summary>
	/// With tryRun set, returns true at the first differing field and leaves the template
	/// untouched. Otherwise it writes every differing field and returns whether any differed.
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

			// The name is compared untrimmed but stored trimmed. A TargetName of "Plan " is saved
			// as "Plan" and still counts as modified on the next call.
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

		// Recipients are compared as sorted sequences, so UI order is ignored: [B, A] matches a
		// stored [A, B]. A null list on either side counts as empty, and duplicates still count.
		var selectedTargetUser = (TargetUsers?.Select(a => a.RecipientById) ?? Array.Empty<MessageRecipientById>()).OrderBy(a => a).ToArray();
		if (!selectedTargetUser.SequenceEqual((Template.TargetUsers ?? new List<MessageRecipientById>()).OrderBy(a => a)))
		{
			modified = true;
			if (tryRun)
			{
				return modified;
			}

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
