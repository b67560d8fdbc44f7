/*
 * Contracts for filtering, locating, sorting and paging items, either as property dictionaries or
 * as typed items. IItemFilterProcessorCore decides one value against one filter.
 * IItemFilterProcessorCoreInternal splits that decision into one method per operator, plus
 * conversion and comparison helpers. The Internal interfaces cover per-item matching, where a list
 * of filters yields a bool and a single filter yields a nullable bool.
 */
using System;
using System.Collections.Generic;


namespace cyroRel.Utils.VirtualDataPresenter;

public interface IItemFilterProcessor
{
	IEnumerable<Dictionary<string, object>> Filter(List<VirtualPresenterFilter> filter, IEnumerable<Dictionary<string, object>> items);
	IEnumerable<int> IndexOf(List<VirtualPresenterFilter> filter, IEnumerable<Dictionary<string, object>> items, int afterIndex = -1, int numberOfItems = 1);
	IEnumerable<Dictionary<string, object>> Sort(List<VirtualPresenterSort> sort, IEnumerable<Dictionary<string, object>> items);
	IEnumerable<Dictionary<string, object>> Page(int startIndex, int pageSize, IEnumerable<Dictionary<string, object>> items);
}

public interface IItemFilterProcessorCore
{
	bool? FilterMatches(object value, VirtualPresenterFilter filter);
}

public interface IItemFilterProcessorCoreInternal
{
	bool? FilterMatches(object value, object filterValue, VirtualPresenterFilterOperator filterOperator);

	/// <summary>
	/// evalValue2 is a delegate, so the second result is computed only if an implementation invokes
	/// it.
	/// </summary>
	bool? Eval(object having, VirtualPresenterFilterOperator filterOperator, object filterValue, bool? value1, Func<bool?> evalValue2);

	bool? Equal(object having, object expected);
	bool? Greater(object having, object expected);
	bool? Less(object having, object expected);
	bool? Like(object having, object expected);
	bool? Contains(object having, object expected);
	bool? StartsWith(object having, object expected);
	bool? EndsWith(object having, object expected);
	bool? In(object having, object expected);
	bool? Between(object having, object expected);
	(object having, object expected, bool success) ConvertCompatible(object having, object expected);
	int? Compare(object having, object expected);
	int? CompareStrings(object having, object expected);
	int? CompareNumbers(object having, object expected);
	int? CompareDateTimes(object having, object expected);
	int? CompareComparable(object having, object expected);
}

/// <summary>
/// Item-level matching over dictionaries; the generic variant below does the same for typed items.
/// </summary>
public interface IItemFilterProcessorInternal
{
	bool FilterMatches(List<VirtualPresenterFilter> filter, Dictionary<string, object> item);
	bool? FilterMatches(VirtualPresenterFilter filter, Dictionary<string, object> item);
}

public interface IItemFilterProcessorInternal<T>
{
	bool FilterMatches(List<VirtualPresenterFilter> filter, T item);
	bool? FilterMatches(VirtualPresenterFilter filter, T item);
}

/// <summary>
/// The typed processor mirrors the dictionary one, using Do-prefixed names for filtering, sorting
/// and paging.
/// </summary>
public interface IItemFilterProcessor<T>
{
	IEnumerable<T> DoFilter(List<VirtualPresenterFilter> filter, IEnumerable<T> items);
	IEnumerable<int> IndexOf(List<VirtualPresenterFilter> filter, IEnumerable<T> items, int afterIndex = -1, int numberOfItems = 1);
	IEnumerable<T> DoSort(List<VirtualPresenterSort> sort, IEnumerable<T> items);
	IEnumerable<T> DoPaging(int startIndex, int pageSize, IEnumerable<T> items);
}
