/*
 * View-model rows that pair a display name with one permission value of a document, element,
 * folder or document-rights type, and track a checked state against the value given at
 * construction. Setting IsChecked marks the row as touched and notifies the view of its own
 * property and of the two tri-state aggregate properties. Reads and writes of those aggregates go
 * through caller-supplied delegates.
 */
namespace cyroRel.Forms;

using System;
using System.Diagnostics;
using cyroRel.Forms.ViewModel;
using Nornenia.Security;

[DebuggerDisplay("{IsChecked}: {Name}")]
public abstract class AllowedActionVisual : ViewModelBase
{
    private bool _isChecked;
    /// <summary>
    /// Set once in the constructor and compared with _isChecked to compute HasChanges.
    /// </summary>
    protected bool _originalIsChecked;
    private bool _isEnabled;
    public abstract object Action { get; }
    public string Name { get; }
    /// <summary>
    /// Becomes true on any IsChecked assignment, even one that writes the same value, while
    /// HasChanges compares only values.
    /// </summary>
    public bool IsCheckedChanged { get; private set; }

    public bool HasChanges => _isChecked != _originalIsChecked;

    public bool IsChecked
    {
        get => _isChecked;

        set
        {
            _isChecked = value;
            // Every assignment notifies, including no-op ones; the aggregate properties are
            // re-raised so bound views re-read them through their getter delegates.
            IsCheckedChanged = true;
            RaisePropertyChanged(nameof(IsChecked));
            RaisePropertyChanged(nameof(HasChanges));
            RaisePropertyChanged(nameof(IsCheckedOnlyNew));
            RaisePropertyChanged(nameof(IsCheckedAll));
        }
    }

    public bool? IsCheckedOnlyNew
    {
        // Reads null when no getter delegate is assigned.
        get => this.IsCheckedOnlyNewGet?.Invoke();

        set
        {
            var changed = false;
            // The setter delegate returns whether it accepted the value; with no setter the change
            // is still reported, though nothing is stored.
            if (this.IsCheckedOnlyNewSet != null)
            {
                if (this.IsCheckedOnlyNewSet(value))
                {
                    changed = true;
                }
            }
            else
            {
                changed = true;
            }

            if (changed)
            {
                RaisePropertyChanged(nameof(IsCheckedOnlyNew));
            }
        }
    }
    public Func<bool?> IsCheckedOnlyNewGet { get; set; }
    public Func<bool?, bool> IsCheckedOnlyNewSet { get; set; }

    public bool? IsCheckedAll
    {
        get => this.IsCheckedAllGet?.Invoke();

        set
        {
            var changed = false;
            if (this.IsCheckedAllSet != null)
            {
                if (this.IsCheckedAllSet(value))
                {
                    changed = true;
                }
            }
            else
            {
                changed = true;
            }

            if (changed)
            {
                // After an accepted write, both aggregates are re-raised so a view re-reads each
                // of them.
                RaisePropertyChanged(nameof(IsCheckedAll));
                RaisePropertyChanged(nameof(IsCheckedOnlyNew));
            }
        }
    }
    public Func<bool?> IsCheckedAllGet { get; set; }
    public Func<bool?, bool> IsCheckedAllSet { get; set; }

    public bool IsEnabled
    {
        get => _isEnabled;
        set => this.SetProperty(ref _isEnabled, value, nameof(this.IsEnabled));
    }

    public AllowedActionVisual(string name, bool isChecked, bool isEnabled)
    {
        this.Name = name;
        // Both fields start equal, so HasChanges stays false until IsChecked is assigned.
        _isChecked = _originalIsChecked = isChecked;
        _isEnabled = isEnabled;
        this.IsCheckedChanged = false;
    }
}

public class DocumentAllowedActionVisual : AllowedActionVisual
{
    public DocumentAllowedActionsVisual DocumentAllowedAction { get; }
    public override object Action => this.DocumentAllowedAction;

    public DocumentAllowedActionVisual(string name, bool isChecked, DocumentAllowedActionsVisual documentAllowedAction, bool isEnabled) : base(name, isChecked, isEnabled)
    {
        this.DocumentAllowedAction = documentAllowedAction;
        // NoAccess rows are forced checked through the property setter after the base constructor;
        // with isChecked false this leaves _isChecked true and _originalIsChecked false, so
        // HasChanges and IsCheckedChanged are both true from the start.
        if (this.DocumentAllowedAction == DocumentAllowedActionsVisual.NoAccess)
        {
            IsChecked = true;
        }
    }
}

public class ElementAllowedActionVisual : AllowedActionVisual
{
    public ElementAllowedActionsVisual ElementAllowedAction { get; }
    public override object Action => this.ElementAllowedAction;

    public ElementAllowedActionVisual(string name, bool isChecked, ElementAllowedActionsVisual elementAllowedAction, bool isEnabled) : base(name, isChecked, isEnabled)
    {
        this.ElementAllowedAction = elementAllowedAction;
        // Same forcing as for document rows, so a NoAccess row created unchecked already reports
        // changes.
        if (this.ElementAllowedAction == ElementAllowedActionsVisual.NoAccess)
        {
            IsChecked = true;
        }
    }
}

public class FolderRightsAllowedActionVisual : AllowedActionVisual
{
    public FolderRights FolderRightsAllowedAction { get; }
    public override object Action => this.FolderRightsAllowedAction;

    /// <summary>
    /// No value forces the check state here, and isEnabled defaults to true.
    /// </summary>
    public FolderRightsAllowedActionVisual(string name, bool isChecked, FolderRights elementAllowedAction, bool isEnabled = true)
        : base(name, isChecked, isEnabled)
    {
        this.FolderRightsAllowedAction = elementAllowedAction;
    }
}

public class DocumentRightsAllowedActionVisual : AllowedActionVisual
{
    public DocumentRights DocumentRightsAllowedAction { get; }
    public override object Action => this.DocumentRightsAllowedAction;

    public DocumentRightsAllowedActionVisual(string name, bool isChecked, DocumentRights elementAllowedAction, bool isEnabled = true)
        : base(name, isChecked, isEnabled)
    {
        this.DocumentRightsAllowedAction = elementAllowedAction;
    }
}
