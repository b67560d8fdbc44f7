/*
 * Lookup values are written under the one-letter JSON names T, K, O and C. A null key, extras map
 * or count is left out of the output. LookupValueDTOs wraps a list of such values so the whole
 * list counts as one ILookupValue.
 */
using Newtonsoft.Json;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
[DebuggerDisplay("{" + nameof(Text) + "} ({" + nameof(Key) + "})")]
public class LookupValueDTO : ILookupValue
{
	[JsonProperty(PropertyName = "T")]
	public string Text { get; set; }

	[JsonProperty(PropertyName = "K", NullValueHandling = NullValueHandling.Ignore)]
	public object Key { get; set; }

	[JsonProperty(PropertyName = "O", NullValueHandling = NullValueHandling.Ignore)]
	public IDictionary<string, object> Others { get; set; }

	[JsonProperty(PropertyName = "C", NullValueHandling = NullValueHandling.Ignore)]
	public int? Count { get; set; }
}


public class LookupValueDTOs : List<LookupValueDTO>, ILookupValue
{
	public LookupValueDTOs(IEnumerable<LookupValueDTO> values = null)
	{
		// A null argument leaves the list empty instead of throwing.
		if (values == null)
			return;

		foreach (var value in values)
		{
			Add(value);
		}
	}
}
