using cyroRel.API;
using CommandHelpers = cyroRel.API.Plugins.CommandHelpers;
namespace cyroRel.Forms.CommandAction;

public abstract class BaseCommandWithArgument : BaseCommandBase, ICommandActionWithArgument
{
    public abstract void Execute(object argument);

    [Obsolete(message: "Implementations for ICommandAction for backward compatibility. Use Execute(argument)", error: false)]
    public virtual void Execute() => Execute(null);

    [Obsolete(message: "Implementations for ICommandAction for backward compatibility. Use CanExecute(argument)", error: false)]
    public virtual bool CanExecute() => CanExecute(null);

    [Obsolete(message: "Implementations for ICommandAction for backward compatibility. Use ShouldBeVisible(argument)", error: false)]
    public virtual bool ShouldBeVisible() => ShouldBeVisible(null);

    [Obsolete(message: "Implementations for ICommandAction for backward compatibility. Use GetItems(argument)", error: false)]
    public virtual List<CommandActionItem> GetItems() => GetItems(null);

    public virtual bool CanExecute(object argument) => true;

    public virtual bool ShouldBeVisible(object argument) => true;

    public virtual List<CommandActionItem> GetItems(object argument) => null;

    protected (bool isValidFolder, HierarchyElement element) IsValidFolder(object argument)
    {
        // Null when the multi-selection does not hold exactly one element; the tuple then reports
        // false with a null element.
        var selected = SelectedHierarchyElement(argument)?.Item;

        return (isValidFolder: IsValidFolderItemUri(selected), element: selected);
    }

    protected bool IsValidFolderItemUri(object argument)
        => IsValidFolderItemUri(SelectedHierarchyElement(argument)?.Item);

    /// <summary>
    /// All four tests must pass; a null element or a null ItemUri returns false before any prefix
    /// is compared.
    /// </summary>
    protected bool IsValidFolderItemUri(HierarchyElement selected)
        => selected != null && selected.ItemUri != null
                            && selected.ItemUri.StartsWith("nornenia-item://")
                            && !selected.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf=")
                            && selected.ElementType != ElementType.ETDummy;

    /// <summary>
    /// True if at least one selected element passes; unlike the single-element check, each entry
    /// also needs a non-null Item. A null selection list counts as empty and gives false.
    /// </summary>
    protected bool HasValidFolderItemUris(object argument)
        => (SelectedHierarchyElements(argument) ?? Array.Empty<LazyHierarchyElement>()).Any(s =>
            s != null && s.ItemUri != null
                      && s.ItemUri.StartsWith("nornenia-item://")
                      && !s.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf=")
                      && s.Item != null
                      && s.Item.ElementType != ElementType.ETDummy
        );

    protected bool IsValidStringFolderItemUri(object argument)
    {
        // Compares prefixes on the URI string alone, with no element-type test.
        var uri = SelectedHierarchyElementStringItemUri(argument);

        return uri != null && !string.IsNullOrEmpty(uri)
                           && uri.StartsWith("nornenia-item://")
                           && !uri.StartsWith("nornenia-item://hierarchy=0@sf=");
    }

    protected HierarchySiteType SelectedHierarchySiteType(object argument)
        => SelectedHierarchyElement(argument)?.Item?.SiteType ?? UIStateInstance.SelectedHierarchySiteType;

    protected HierarchySiteType SelectedHierarchySiteTypes(object argument)
    {
        // Each element's site type, with null elements or items mapped to default, reduced to its
        // distinct values. Example: Local and Local give one value, Local; Local and Favorits give
        // two, so default is returned; a null list also yields default.
        var types = SelectedHierarchyElements(argument)?.Select(a => a?.Item?.SiteType ?? default).Distinct().ToArray();

        return types?.Length is 1 ? types[0] : default;
    }

    protected LazyHierarchyElement SelectedHierarchyElement(object argument)
    {
        if (UseMultipleElements(argument))
        {
            var selectedHierarchyElements = UIStateInstance.SelectedHierarchyElements;

            // A null list compares unequal to 1, so both no selection and a multi-selection return
            // null.
            if (selectedHierarchyElements?.Count() != 1)
            {
                return null;
            }

            return selectedHierarchyElements[0];
        }

        // In single-selection mode a new wrapper is always built from the UI state's current
        // element, URI and format.
        return new LazyHierarchyElement(hierarchyProvider: HierarchyProvider,
                                        itemUri: UIStateInstance?.SelectedHierarchyElementItemURI,
                                        element: UIStateInstance?.SelectedHierarchyElement,
                                        elementFormat: UIStateInstance?.SelectedElementFormat);
    }

    protected LazyHierarchyElement[] SelectedHierarchyElements(object argument)
    {
        if (UseMultipleElements(argument))
        {
            // Returns the array the UI state exposes, which may be null; HasValidFolderItemUris
            // treats null as empty.
            var copy = UIStateInstance.SelectedHierarchyElements;

            return copy;
        }

        return new LazyHierarchyElement[1] {
            new LazyHierarchyElement(hierarchyProvider: HierarchyProvider,
                                     itemUri: UIStateInstance?.SelectedHierarchyElementItemURI,
                                     element: UIStateInstance?.SelectedHierarchyElement,
                                     elementFormat: UIStateInstance?.SelectedElementFormat)
        };
    }

    protected string SelectedHierarchyElementStringItemUri(object argument)
    {
        if (UseMultipleElements(argument))
        {
            var selectedHierarchyElements = UIStateInstance.SelectedHierarchyElements;

            if (selectedHierarchyElements?.Count() != 1)
            {
                return null;
            }

            return selectedHierarchyElements[0].ItemUri;
        }

        return UIStateInstance.SelectedHierarchyElementStringItemUri;
    }

    /// <summary>
    /// Every selection helper in this class branches on this "MultipleElements" check.
    /// </summary>
    protected bool UseMultipleElements(object argument)
        => CommandHelpers.CommandArguments.HasArgument(argument, "MultipleElements");
}
