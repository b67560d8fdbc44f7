using cyroRel.API;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.WPF;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System;
using System.Linq;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    /// <summary>
    /// Editor over one FolderTemplate: the constructor copies its fields into the editable Target*
    /// properties, and UpdateTemplate writes differing values back into the same template instance.
    /// </summary>
    public class NewTemplateEditorViewModel : TemplateEditorViewModelBase
    {
        private cyroRel.Common.FolderTemplates.FolderTemplate Template { get; }

        /// <summary>
        /// Creates new instance for the Folder Template editor  where  properties are filled  from template.
        /// <param name="provider">Folder Provider. cannot be null.</param>
        /// <param name="template">New Folder Template. cannot be null.</param>
        /// <param name="allOtherTemplateNames">Name of other templates. Cannot be null.</param>
        /// </summary>
        /// <exception cref="System.ArgumentNullException"></exception>
        public NewTemplateEditorViewModel(IHierarchyProvider provider, cyroRel.Common.FolderTemplates.FolderTemplate template, string[] allOtherTemplateNames) : base(provider, allOtherTemplateNames)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }
            Template = template;
            // Null text fields start as empty strings, so the editor never binds to null text.
            TargetName = template.Name ?? string.Empty;
            TargetDescription = template.Description ?? string.Empty;
            TargetFolderName = template.TargetFolderName ?? string.Empty;
            // When the template has no user list, the whole chain short-circuits and TargetUsers
            // stays null. UpdateTemplate treats that as an empty list.
            TargetUsers = template.TargetUsers?.Select(a => new UserOrGroupVisual(a)).ToObservableOrDefault();
            TargetOwners = template.Owners?.Select(a => new UserOrGroupVisual(a)).ToObservableOrDefault();
        }
        /// <summary>
        /// Updates the properties from Template to fields. Reterns true if the template were changed.
        /// </summary>
        /// <param name="tryRun">if is it a test run and no templates will be updated.</param>
        /// <returns>True if target is not null and name or description are different from the target.</returns>
        public override bool UpdateTemplate(bool tryRun = false)
        {
            if (Template == null)
            {
                return false;
            }
            // With tryRun, this returns true at the first differing field and writes nothing.
            // Without it, every differing field is written before returning.
            bool wasChanged = false;
            if (Template?.Name != TargetName)
            {
                wasChanged = true;
                //Avoiding changes to templates during a dryRun
                if (tryRun)
                {
                    return wasChanged;
                }
                // The name is compared untrimmed but stored trimmed: "Report " against "Report"
                // counts as a change and stores "Report".
                Template.Name = TargetName?.Trim() ?? string.Empty;
            }
            if (Template.Description != TargetDescription)
            {
                wasChanged = true;
                //Avoiding changes to templates during a dryRun
                if (tryRun)
                {
                    return wasChanged;
                }
                Template.Description = TargetDescription;
            }
            if (Template.TargetFolderName != TargetFolderName)
            {
                wasChanged = true;
                //Avoiding changes to templates during a dryRun
                if (tryRun)
                {
                    return wasChanged;
                }
                Template.TargetFolderName = TargetFolderName;
            }
            // Users are compared as sorted sequences, so reordering alone is no change, but
            // duplicates count: [a, a] differs from [a]. Sorting uses the default ordering of
            // MessageRecipientById.
            var newTargetUsers = TargetUsers?.Select(a => a.RecipientById).OrderBy(a => a).ToArray() ?? Array.Empty<MessageRecipientById>();
            if (!newTargetUsers.SequenceEqual((Template.TargetUsers ?? new()).OrderBy(a => a)))
            {
                wasChanged = true;
                //Avoiding changes to templates during a dryRun
                if (tryRun)
                {
                    return wasChanged;
                }
                // Stores the sorted copy, so after a write the template's list is in sorted order.
                Template.TargetUsers = [.. newTargetUsers];
            }
            // Owners follow the same rules as users: null means empty, order is ignored,
            // duplicates count.
            var newOwners = TargetOwners?.Select(a => a.RecipientById).OrderBy(a => a).ToArray() ?? Array.Empty<MessageRecipientById>();
            if (!newOwners.SequenceEqual((Template.Owners ?? new()).OrderBy(a => a)))
            {
                wasChanged = true;
                //Avoiding changes to templates during a dryRun
                if (tryRun)
                {
                    return wasChanged;
                }
                Template.Owners = [.. newOwners];
            }
            return wasChanged;
        }
    }
}
