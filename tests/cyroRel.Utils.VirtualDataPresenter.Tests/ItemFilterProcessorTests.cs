using System.ComponentModel;
using cyroRel.Utils.VirtualDataPresenter;
using Microsoft.Extensions.Logging.Abstractions;

namespace cyroRel.Utils.VirtualDataPresenter.Tests;

public class ItemFilterProcessorTests
{
	private static List<Dictionary<string, object>> Rows() => new()
	{
		new() { ["Name"] = "Dora", ["Age"] = 41 },
		new() { ["Name"] = "Anna", ["Age"] = 30 },
		new() { ["Name"] = "Carl", ["Age"] = 29 },
		new() { ["Name"] = "Bert", ["Age"] = 52 },
		new() { ["Name"] = "Emil", ["Age"] = 30 },
	};

	private static ItemFilterProcessor Processor(bool matchOnInvalidFilter = true)
		=> new(new ItemFilterProcessorCoreFactory().Create(NullLogger.Instance), NullLogger.Instance, matchOnInvalidFilter);

	[Fact]
	public void FilterSortPage_GreaterOrEqualKeepsEqualValues_PageIsPageNumber()
	{
		var p = Processor();
		var filter = new List<VirtualPresenterFilter>
		{
			// the filter value comes as text from the grid and is compared as a number
			new() { PropertyName = "Age", Operator = VirtualPresenterFilterOperator.GreaterOrEqual, Value = "30" }
		};
		var sort = new List<VirtualPresenterSort> { new() { PropertyName = "Name", Direction = ListSortDirection.Ascending } };

		var sorted = p.Sort(sort, p.Filter(filter, Rows())).ToList();
		Assert.Equal(new[] { "Anna", "Bert", "Dora", "Emil" }, sorted.Select(r => (string)r["Name"]));

		// startIndex counts pages: page 1 of size 3 is the 4th row on
		Assert.Equal(new[] { "Emil" }, p.Page(1, 3, sorted).Select(r => (string)r["Name"]));
		// positions for select are indexes in the unfiltered rows
		var age30 = new List<VirtualPresenterFilter> { new() { PropertyName = "Age", Operator = VirtualPresenterFilterOperator.Equal, Value = 30 } };
		Assert.Equal(new[] { 1, 4 }, p.IndexOf(age30, Rows(), -1, 0));
	}

	[Fact]
	public void NotDoesNotTurnAnUnevaluableFilterIntoAMatch()
	{
		// Between is not evaluable (null); Not must keep it null, so MatchOnInvalidFilter decides alone
		var filter = new List<VirtualPresenterFilter>
		{
			new() { PropertyName = "Age", Operator = VirtualPresenterFilterOperator.Between, Value = new[] { 30, 40 }, Not = true }
		};

		Assert.Empty(Processor(matchOnInvalidFilter: false).Filter(filter, Rows()));
		Assert.Equal(5, Processor(matchOnInvalidFilter: true).Filter(filter, Rows()).Count());
	}

	[Fact]
	public void InMatchesListMembersAcrossTypes()
	{
		var filter = new List<VirtualPresenterFilter>
		{
			new() { PropertyName = "Age", Operator = VirtualPresenterFilterOperator.In, Value = new List<object> { "29", 52L } }
		};

		Assert.Equal(new[] { "Carl", "Bert" }, Processor().Filter(filter, Rows()).Select(r => (string)r["Name"]));
	}

	[Fact]
	public void NegativeValueComparesWithUnsignedItems()
	{
		var rows = new List<Dictionary<string, object>>
		{
			new() { ["Name"] = "Anna", ["Size"] = 0u },
			new() { ["Name"] = "Bert", ["Size"] = 7u },
		};
		var filter = new List<VirtualPresenterFilter>
		{
			new() { PropertyName = "Size", Operator = VirtualPresenterFilterOperator.Greater, Value = -1 }
		};

		Assert.Equal(new[] { "Anna", "Bert" }, Processor(matchOnInvalidFilter: false).Filter(filter, rows).Select(r => (string)r["Name"]));
	}

	[Fact]
	public void EqualWithAFractionalValueMatchesNoIntegerItem()
	{
		var filter = new List<VirtualPresenterFilter>
		{
			new() { PropertyName = "Age", Operator = VirtualPresenterFilterOperator.Equal, Value = 30.4 }
		};

		Assert.Empty(Processor(matchOnInvalidFilter: false).Filter(filter, Rows()));
	}
}
