/*
 * Enums for filter operators and property value types, plus contracts for reading, replacing and
 * merging additional filters into requests.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;

using cyroRel.Utils.VirtualDataPresenter.CheckConverters;

using Microsoft.Extensions.Logging;


namespace cyroRel.Utils.VirtualDataPresenter;

public enum VirtualPresenterFilterOperator
{
	/// <summary>
	/// NotSet is 0, the enum's default, so a filter whose operator was never assigned carries
	/// NotSet.
	/// </summary>
	NotSet = 0,
	Equal = 1,
	Greater = 2,
	GreaterOrEqual = 3,
	Less = 4,
	LessOrEqual = 5,
	Like = 6,
	Contains = 7,
	StartsWith = 8,
	EndsWith = 9,
	In = 10,
	Between = 11,
}

/// <summary>
/// Members have no explicit values, so each number follows declaration order and inserting a member
/// renumbers every member after it.
/// </summary>
public enum VirtualPresenterPropertyType
{
	StringValue,
	IntValue,
	BooleanValue,
	LongValue,
	ShortValue,
	DoubleValue,
	DecimalValue,
	SingleValue,
	DateTimeValue,
	DateTimeOffsetValue,
	ByteValue,
	ObjectValue,
}

public interface IAdditionalFilterProviderBase
{
	Task<VirtualPresenterFilter[]> GetAdditionalFilter();
	Task<VirtualPresenterFilter[]> SetAdditionalFilter(ICollection<VirtualPresenterFilter> newAdditionalFilter);
}

public interface IAdditionalFilterProviderBaseInternal
{
	VirtualPresenterPageRequest MergeFilter(VirtualPresenterPageRequest request);
	List<VirtualPresenterFilter> MergeFilter(List<VirtualPresenterFilter> filter);
}
