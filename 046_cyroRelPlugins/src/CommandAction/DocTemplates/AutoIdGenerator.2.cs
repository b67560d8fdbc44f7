using cyroRel.API;
using cyroRel.Common.DocTemplates;
using Nornenia.Unify.Common;
using System;
using System.Threading.Tasks;

namespace cyroRel.Plugins.CommandAction.DocTemplates;

/// <summary>
/// A class that generates a incremental number
/// </summary>
public class AutoIdGenerator : IAutoIdGenerator
{
    /// <summary>
    /// Only used to fetch the hierarchy element during initialization; the constructor guarantees
    /// it is never null.
    /// </summary>
    private readonly IHierarchyProvider _hierarchyProvider;

    /// <summary>
    /// Kept beside the resolved objects so Source can rebuild the configuration even when the
    /// element could not be loaded.
    /// </summary>
    private string _hierarchyElementItemUri;
    private ElementField _elementField;

    /// <summary>
    /// Gets a value indicating whether this instance has valid values.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has values; otherwise, <c>false</c>.
    /// </value>
    public bool HasValue => HierarchyElement != null && NumberExtraField != null;

    /// <summary>
    /// Gets the hierarchy element that contains the numbering counter.
    /// </summary>
    /// <value>
    /// The hierarchy element that contains the <see cref="NumberExtraField"/> that is used for the running number.
    /// </value>
    public HierarchyElement HierarchyElement { get; private set; }

    /// <summary>
    /// Gets the number EF that is underlying the running number.
    /// </summary>
    /// <value>
    /// The number EF.
    /// </value>
    public NumberExtraField NumberExtraField { get; private set; }

    /// <summary>
    /// The <see cref="AutoIdSource" /> that was used to get the values for this instance.
    /// </summary>
    /// <value>
    /// The <see cref="AutoIdSource" />.
    /// </value>
    public AutoIdSource Source => new AutoIdSource
    {
        HierarchyElementItemUri = _hierarchyElementItemUri,
        NumberExtraField = _elementField
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="AutoIdGenerator" /> class.
    /// </summary>
    /// <param name="hierarchyProvider">The hierarchy provider that is used to fetch data.</param>
    /// <exception cref="System.ArgumentNullException">hierarchyProvider is not allowed to be null!</exception>
    public AutoIdGenerator(IHierarchyProvider hierarchyProvider)
  {
    _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
    }

    /// <summary>
    /// Initializes values of this instance with the values of the specified auto identifier source.
    /// </summary>
    /// <param name="source">The AutoIdSource that specifies which element and field should be used for the numbering counter.</param>
    public async Task Initialize(AutoIdSource source)
    {
        // A null source resets the generator to an empty state instead of throwing; HasValue is
        // then false.
        _hierarchyElementItemUri = source?.HierarchyElementItemUri;
        // Without a source the field selector falls back to 0.
        _elementField = source?.NumberExtraField ?? 0;

        // An empty or missing URI skips the provider call and leaves HierarchyElement null.
        HierarchyElement = string.IsNullOrEmpty(_hierarchyElementItemUri) ? null : await fetchHierarchyElement(_hierarchyElementItemUri);

        // The "as" cast means a field of another type yields null, so HasValue stays false instead
        // of an exception being thrown.
        NumberExtraField = HierarchyElement == null ? null : HierarchyElement.GetExtraField(_elementField) as NumberExtraField;
    }

    /// <summary>
    /// Initializes this instance with the data taken from an existing auto id generator instance.
    /// </summary>
    /// <param name="source">The source that specifies the element to get the data from.</param>
    public async Task Initialize(IAutoIdGenerator source)
    {
        // Copying from a concrete generator reuses the already fetched element and field and makes
        // no provider call.
        if (source is AutoIdGenerator autoIdGenerator)
        {
            _hierarchyElementItemUri = autoIdGenerator._hierarchyElementItemUri;
            _elementField = autoIdGenerator._elementField;
            HierarchyElement = autoIdGenerator.HierarchyElement;
            NumberExtraField = autoIdGenerator.NumberExtraField;
        }
        else
        {
            // Any other implementation is resolved again from its Source, which fetches the
            // element from the provider.
            await Initialize(source?.Source);
        }
    }

    private async Task<HierarchyElement> fetchHierarchyElement(string itemUri)
    {
        // A failed fetch never returns null silently; it rethrows the provider's exception, so
        // Initialize can throw.
        var result = await _hierarchyProvider.Element_GetAsync(itemUri);

        if (result.OperationResult != HierarchyProviderOperationResult.Success)
        {
            throw result.Exception;
        }

        return result.Result;
    }

    /// <summary>
    /// Called to produce the debugging output.
    /// </summary>
    public override string ToString()
    {
        // Reports only whether the element and field were found, not their contents.
        return $"{nameof(AutoIdGenerator)}({Source} hasHierarchyElement={HierarchyElement != null} hasNumberExtraField={NumberExtraField != null})";
    }
}
