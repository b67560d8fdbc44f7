/*
 * Two visual wrappers let a field-selection view model edit element and document field view
 * settings. Each wrapper builds a FlagsModel from its setting's visibility and a mask from
 * VisibilityMaskBuilder. On every PropertyChanged of that model, it writes the flags back to the
 * setting and reports the change through ChangeVisibility. Each wrapper also checks CommonName
 * through its string indexer, which returns a localized message or an empty string and updates
 * IsValid as it goes. The document wrapper also passes a true HasChanged up to the view model.
 */
using Nornenia.Unify.Common;
using cyroRel.Forms.Controls.EnumControls;
using cyroRel.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace cyroRel.Forms.Controls.FieldSelection;

public class ElementFieldViewSettingsVisual : FieldViewSettingsVisual
{
    public ElementFieldViewSettingsVisual(
        ElementFieldViewSettings setting,
        FieldSelectionViewModel fieldSelectionViewModel,
        List<LookupRepositoryVisual> lookupRepositories)
        : base(setting, fieldSelectionViewModel, lookupRepositories)
    {
        ElementSetting = setting;
        VisibilityWithMask = new FlagsModel(setting.Visibility, VisibilityMaskBuilder.Build(setting));
        // The handler reads the sender, not a captured field, and casts its raw Flags and Mask to
        // ElementVisibility. It stores the flags on the setting before calling ChangeVisibility,
        // so the view model sees the setting already updated.
        VisibilityWithMask.PropertyChanged += (sender, e) =>
        {
            var model = (FlagsModel)sender;
            var visibility = (ElementVisibility)model.Flags;
            visibility.GetInBound((ElementVisibility)model.Mask);
            ElementSetting.SetVisibility(visibility);
            FieldSelectionViewModel.ChangeVisibility(this, visibility.HasAnyFlag());
        };
    }

    public ElementFieldViewSettings ElementSetting { get; }
    public ElementField Field => ElementSetting.Field;

    /// <summary>
    /// Returns an empty string when the column passes. Any column other than CommonName also yields
    /// an empty string and leaves IsValid untouched.
    /// </summary>
    public override string this[string columnName]
    {
        get
        {
            string valError = string.Empty;

            switch (columnName)
            {
                case "CommonName":
                    // Checks run in order and the first failure wins. An empty name reports only
                    // the empty-field message, "Field_1" passes the pattern, and "Field-1" fails
                    // it.
                    if (string.IsNullOrEmpty(CommonName))
                    {
                        valError = Localization.ValidationError_FieldEmpty;
                    }
                    else if (!Regex.IsMatch(CommonName, "^[a-zA-Z0-9_]+$"))
                    {
                        valError = Localization.ValidationError_NotAllowedChars;
                    }
                    else if (FieldSelectionViewModel.SelectedElementFormat.ElementFieldViewSettings?.Count(x => string.Equals(x.CommonName, CommonName, StringComparison.InvariantCultureIgnoreCase)) > 1)
                    {
                        // Reached when more than one entry in the selected format's element list
                        // matches case-insensitively, as with "Amount" and "amount". A null list
                        // makes the comparison false, so no error is raised.
                        valError = Localization.ValidationError_CommonNameUnique;
                    }

                    // IsValid is set only in this branch, each time the indexer is read for
                    // CommonName.
                    IsValid = valError == string.Empty;
                    break;
            }

            return valError;
        }
    }
}

public class DocumentFieldViewSettingsVisual : FieldViewSettingsVisual
{
    public DocumentFieldViewSettingsVisual(
        DocumentFieldViewSettings setting,
        FieldSelectionViewModel fieldSelectionViewModel,
        List<LookupRepositoryVisual> lookupRepositories)
        : base(setting, fieldSelectionViewModel, lookupRepositories)
    {
        DocumentSetting = setting;
        VisibilityWithMask = new FlagsModel(setting.Visibility, VisibilityMaskBuilder.Build(setting));
        // Same write-back as the element wrapper, using DocumentVisibility.
        VisibilityWithMask.PropertyChanged += (sender, e) =>
        {
            var model = (FlagsModel)sender;
            var visibility = (DocumentVisibility)model.Flags;
            visibility.GetInBound((DocumentVisibility)model.Mask);
            DocumentSetting.SetVisibility(visibility);
            FieldSelectionViewModel.ChangeVisibility(this, visibility.HasAnyFlag());
        };
    }

    public DocumentFieldViewSettings DocumentSetting { get; }
    public DocumentField Field => DocumentSetting.Field;

    public override string this[string columnName]
    {
        get
        {
            string valError = string.Empty;

            switch (columnName)
            {
                case "CommonName":
                    if (string.IsNullOrEmpty(CommonName))
                    {
                        valError = Localization.ValidationError_FieldEmpty;
                    }
                    else if (!Regex.IsMatch(CommonName, "^[a-zA-Z0-9_]+$"))
                    {
                        valError = Localization.ValidationError_NotAllowedChars;
                    }
                    else if (FieldSelectionViewModel.SelectedElementFormat.DocumentFieldViewSettings?.Count(x => string.Equals(x.CommonName, CommonName, StringComparison.InvariantCultureIgnoreCase)) > 1)
                    {
                        // Here uniqueness is counted against the format's document field settings,
                        // not its element settings.
                        valError = Localization.ValidationError_CommonNameUnique;
                    }

                    IsValid = valError == string.Empty;
                    break;
            }

            return valError;
        }
    }

    /// <summary>
    /// Marks the parent view model and its document fields as changed when set to true
    /// </summary>
    public override bool HasChanged
    {
        get => _hasChanged;
        set
        {
            _hasChanged = value;
            // Setting false clears only this flag; the view model's HasChanged and
            // HasChangedDocumentField keep their values.
            if (_hasChanged)
            {
                FieldSelectionViewModel.HasChanged = true;
                FieldSelectionViewModel.HasChangedDocumentField = true;
            }
        }
    }
}
