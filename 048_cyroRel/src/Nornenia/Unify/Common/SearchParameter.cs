/*
    The search parameter of each type are mutually exclusive

    Examples

    From a query you use the following fields. The main condition is that a element index group is present that holds at least one of the terms "France","Germany" or "Italy".
    This document index group (FILE IndexType i.e. pfd files or element index groups like table elements for example) would have also the filter conditions that the documents has to match term "France", "Germany", or "Italy"
    for the field "ELMGroup" and one of the terms "France","Germany" for the field ELM2. The restriction of "Europe" for the field ELMRestriction should have been discarded because these conditions are 
    from the parent index group and that should be considered by these document index groups.  

    Query="europe AND France OR Germany OR Italy" AggregateIndexFields="ELMGroup;ELM2" DiscardConditionsOnFields="ELMRestriction"
*/

using System;

using System.Collections.Generic;

using System.Text;


using System.Runtime.Serialization;
using System.Linq.Expressions;

using ProtoBuf;
using Serilog;
using cyroRel.Utils;
namespace Nornenia.Unify.Common
{
	///Helper class to query the IndexStoreContainer
	/////Here the user can specify the document- or elementfield to get all
	/////documents or elements with the corresponding index value form the store
	/////It supports vague queries 
	/////basics for wildcard search:
	/////"NOT : Asian Country" -> looks for: not(contains(asian) or contains(country))
	/////"Europe*" -> looks for all values beginning with "city" and having any word after the city
	[KnownType(typeof(List<string>))]
	[KnownType(typeof(List<int>))]
	[KnownType(typeof(List<decimal>))]
	[KnownType(typeof(List<float>))]
	[KnownType(typeof(List<DateTime>))]
	[KnownType(typeof(List<long>))]
	[KnownType(typeof(List<short>))]
	[KnownType(typeof(List<double>))]
	public class SearchParameter : IEquatable<SearchParameter>
	{
		
		/// <summary>
		/// The factories here set at most one of DocumentField, ElementField, MailField or
		/// FieldName on each condition; group markers set none of them.
		/// </summary>
		public DocumentField? DocumentField { get; set; }		
		
		
		public ElementField? ElementField { get; set; }		
		public MailField? MailField { get; set; }		

		public string FieldName { get; set; }		

		public bool UseLevelLookup { get; set; }		

		public bool ExcludeParentLevelMatches { get; set; }		
		
		public SearchOccurance Occurance { get; set; }		

		public SearchOperatorType SearchOp { get; set; }		
		
		/// <summary>
		/// Holds a single value, a wildcard string, or a two-element List&lt;DateTime&gt; [from,
		/// to] when SearchOp is Between.
		/// </summary>
		public object Values { get; set; }		
		
		/// where in sites/mysites should this be searched in
		public HierarchySiteType SiteType { get; set; }		
		
		public override string ToString()
		{
			var nvc = new NameValueCollectionEx(new Expression<Func<object>>[]
			{
                () => DocumentField,
                () => ElementField,
                () => ExcludeParentLevelMatches,
                () => UseLevelLookup,
                () => FieldName,
                () => MailField,
                () => Occurance,
                () => SearchOp,
				() => SiteType,
				() => Values
            });

			return nvc.ExcludeNullValuesToString();
		}

		/// <summary>
		/// Appends the ten properties in a fixed order, each followed by "__", so ten parts give
		/// ten separators; changing the order changes every string produced.
		/// </summary>
		public string ValueString()
		{
			 string format = "{0}__";
			var sb = new StringBuilder();

			sb.AppendFormat(format, DocumentField.NullToString());
			sb.AppendFormat(format, ElementField.NullToString());
			sb.AppendFormat(format, ExcludeParentLevelMatches.NullToString());
			sb.AppendFormat(format, UseLevelLookup.NullToString());
			sb.AppendFormat(format, FieldName.NullToString());
			sb.AppendFormat(format, MailField.NullToString());
			sb.AppendFormat(format, Occurance.NullToString());
			sb.AppendFormat(format, SearchOp.NullToString());
			sb.AppendFormat(format, SiteType.NullToString());
			sb.AppendFormat(format, Values.NullToString());			

			return sb.ToString();
		}
		/// <summary>
		/// Compares all ten properties one by one; the == operator checks nulls and reference
		/// identity before it calls this.
		/// </summary>
		public bool Equals(SearchParameter toCompare)
		{
			if (toCompare is null)
			{
				return false;
			}

			if (DocumentField == toCompare.DocumentField &&
				ElementField == toCompare.ElementField &&
				ExcludeParentLevelMatches == toCompare.ExcludeParentLevelMatches &&
				UseLevelLookup == toCompare.UseLevelLookup &&
				FieldName == toCompare.FieldName &&
				MailField == toCompare.MailField &&
				Occurance == toCompare.Occurance &&
				SearchOp == toCompare.SearchOp &&
				SiteType == toCompare.SiteType &&
				object.Equals(Values, toCompare.Values))
			{
				return true;
			}

			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
			{
				return false;
			}

			var searchParameter = obj as SearchParameter;
			return Equals(searchParameter);
		}

		/// <summary>
		/// Two nulls are equal and null never equals an instance, so Equals is only reached with
		/// two non-null operands.
		/// </summary>
		public static bool operator ==(SearchParameter emp1, SearchParameter emp2)
		{
			if (emp1 is null && emp2 is null)
			{
				return true;
			}

			if (emp1 is null)
			{
				return false;
			}
			if (emp2 is null)
			{
				return false;
			}
			if (ReferenceEquals(emp1, emp2))
			{
				return true;
			}
			return emp1.Equals(emp2);
		}
		public static bool operator !=(SearchParameter emp1, SearchParameter emp2)
		{
			if (emp1 is null && emp2 is null)
			{
				return false;
			}

			if (emp1 is null)
			{
				return true;
			}
			if (emp2 is null)
			{
				return true;
			}
			if (ReferenceEquals(emp1, emp2))
			{
				return false;
			}
			return !emp1.Equals(emp2);
		}
		/// <summary>
		/// Contains, StartsWith and EndsWith all become Like; ResolveOperatorAndValue adds the
		/// wildcard position to the value. NotSet has no entry and is mapped to Equals before
		/// lookup; any other operator missing here throws KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<SearchAttributeOperator, SearchOperatorType> _attrOpToSearchOpMap = new Dictionary<SearchAttributeOperator, SearchOperatorType>
		{
			{ SearchAttributeOperator.Equals, SearchOperatorType.Equal },
			{ SearchAttributeOperator.From, SearchOperatorType.GreaterOrEqual },
			{ SearchAttributeOperator.To, SearchOperatorType.LessOrEqual },
			{ SearchAttributeOperator.Contains, SearchOperatorType.Like },
			{ SearchAttributeOperator.StartsWith, SearchOperatorType.Like },
			{ SearchAttributeOperator.EndsWith, SearchOperatorType.Like }
		};
		private static readonly ILogger _log = Log.ForContext<SearchParameter>();

		public override int GetHashCode()
		{
			return DocumentField.SafeHashCodeIfNotNull() ^ ElementField.SafeHashCodeIfNotNull() ^
				ExcludeParentLevelMatches.SafeHashCodeIfNotNull() ^ UseLevelLookup.SafeHashCodeIfNotNull() ^
				FieldName.SafeHashCodeIfNotNull() ^ MailField.SafeHashCodeIfNotNull() ^
				Occurance.SafeHashCodeIfNotNull() ^ SearchOp.SafeHashCodeIfNotNull() ^ SiteType.SafeHashCodeIfNotNull() ^ Values.SafeHashCodeIfNotNull();
		}

		#region [Create Filter Parameter] 
		/// <summary>
		/// Search parameter by filtering the element format id
		/// </summary>
		public static SearchParameter CreateFilterElementFormat(int elementFormatId)
		{
			return new SearchParameter
			{
				FieldName = "FORMAT_ID",
				UseLevelLookup = true,
				ExcludeParentLevelMatches = true,
				Occurance = SearchOccurance.Must,// ref="Query=europe AND France OR Germany OR Italy" AggregateIndexFields="ELM2" DiscardConditionsOnFields="ELMRestriction""
				SearchOp = SearchOperatorType.Equal,
				Values = elementFormatId
			};
		}


		/// <summary>
		/// Search parameter by filtering the field value with a specific value and where to search
		/// </summary>
		public static SearchParameter CreateFilterDocumentFieldValue(DocumentField field, HierarchySiteType siteType, string value)
		{
			var item = new SearchParameter
			{
				DocumentField = field,
				Occurance = SearchOccurance.Must,// ref="Query=europe AND France OR Germany OR Italy" AggregateIndexFields="ELM2" DiscardConditionsOnFields="ELMRestriction""
				SearchOp = SearchOperatorType.Equal,
				Values = value,
				SiteType = siteType
			};

			return item;
		}

		/// <summary>
		/// Turns an attribute into an operator and value: midnight date bounds widen to whole days,
		/// relative dates become Between ranges, decimals are converted and string operators get
		/// wildcards.
		/// </summary>
		private static void ResolveOperatorAndValue(SearchAttribute attribute, out SearchOperatorType sOp, out object value)
		{
			var op = attribute.Operator;
			if (op == SearchAttributeOperator.NotSet)
			{
				op = SearchAttributeOperator.Equals;
			}

			sOp = _attrOpToSearchOpMap[op];
			value = attribute.Value;

			// A DateTime at exactly midnight counts as a whole day. From becomes Between
			// [AbsoluteStart(dt), MaxValue] and To becomes Between [MinValue, AbsoluteEnd(dt)].
			// Equals, or any other time of day, keeps the mapped operator and the raw value.
			if (attribute.ValueType == ValueType.DateTime)
			{
				// The cast throws if Value is null or not a DateTime.
				var dt = (DateTime)attribute.Value;
				//Here we need to check if a hard coded date time is within the day - because we match the full day...
				if (dt.TimeOfDay == new TimeSpan())
				{
					if (op == SearchAttributeOperator.From)
					{
						sOp = SearchOperatorType.Between;
						value = new List<DateTime> { dt.AbsoluteStart(), DateTime.MaxValue };
					}
					if (op == SearchAttributeOperator.To)
					{
						sOp = SearchOperatorType.Between;
						value = new List<DateTime> { DateTime.MinValue, dt.AbsoluteEnd() };
					}
				}
			}
			// Relative dates resolve to a [from, to] span. Equals uses both ends, From leaves the
			// upper end open at MaxValue, and To leaves the lower end open at MinValue. Other
			// operators keep the raw RelativeDate value.
			if (attribute.ValueType == ValueType.RelativeDate)
			{
				//here we need to match the date of the day....
				Extensions.ResolveRelativeDate((RelativeDate)attribute.Value, out var fromOut, out var toOut);
				if (op == SearchAttributeOperator.Equals)
				{
					sOp = SearchOperatorType.Between;
					value = new List<DateTime> { fromOut, toOut };
					
				}
				else if (op == SearchAttributeOperator.From)
				{
					sOp = SearchOperatorType.Between;
					value = new List<DateTime> { fromOut, DateTime.MaxValue };
				}
				if (op == SearchAttributeOperator.To)
				{
					sOp = SearchOperatorType.Between;
					value = new List<DateTime> { DateTime.MinValue, toOut };
				}
			}

			// Replaces the value with the decimal conversion of the raw value; Convert.ToDecimal
			// returns 0 for null and throws on text it cannot parse.
			if (attribute.ValueType == ValueType.Decimal || attribute.ValueType == ValueType.DecimalFieldOnly)
			{
				//convert to decimal...
				value = Convert.ToDecimal(attribute.Value);
			}
			else if (attribute.ValueType == ValueType.String || attribute.ValueType == ValueType.StringFieldOnly)
			{
				// Switches on the raw operator, so NotSet and Equals leave the string without
				// wildcards. Example: "Euro" becomes "Euro*" for StartsWith, "*Euro" for EndsWith
				// and "*Euro*" for Contains.
				switch (attribute.Operator)
				{
					case SearchAttributeOperator.StartsWith:
						value = (string)attribute.Value + "*";
						break;
					case SearchAttributeOperator.EndsWith:
						value = "*" + (string)attribute.Value;
						break;
					case SearchAttributeOperator.Contains:
						value = "*" + (string)attribute.Value + "*";
						break;
				}
			}
		}

		/// <summary>
		/// Filters on a field addressed by name; SiteType stays NotSet, so the condition carries no
		/// site scope.
		/// </summary>
		public static SearchParameter CreateFilterFieldValue(string name, SearchAttribute attribute)
		{
			//special case for dates...
			//we need to check the date and if it's the day, then we need to upgrade it to a between with min-time, max-time
			SearchOperatorType op = SearchOperatorType.Equal;
			object value;
			ResolveOperatorAndValue(attribute, out op, out value);

			var item = new SearchParameter
			{
				FieldName = name,
				Occurance = SearchOccurance.Must,		
				SearchOp = op,
				Values = value,
				SiteType = HierarchySiteType.NotSet
			};

			return item;
		}

		public static SearchParameter CreateFilterDocumentFieldValue(DocumentField field, HierarchySiteType siteType, SearchAttribute attribute)
		{
			//special case for dates...
			//we need to check the date and if it's the day, then we need to upgrade it to a between with min-time, max-time
			SearchOperatorType op = SearchOperatorType.Equal;
			object value;
			ResolveOperatorAndValue(attribute, out op, out value);

			var item = new SearchParameter
			{
				DocumentField = field,
				Occurance = SearchOccurance.Must,
				SearchOp = op,
				Values = value,
				SiteType = siteType
			};

			return item;
		}
		
		/// <summary>
		/// With an attribute, the operator and value come from it and the value argument is
		/// ignored. Without one, value is used as given with Equal. The scope is always MailBox.
		/// </summary>
		public static SearchParameter CreateFilterMailFieldValue(MailField field, SearchAttribute attribute, object value = null)
		{
			var op = SearchOperatorType.Equal;

			object ret = null;

			if (attribute != null)
			{
				ResolveOperatorAndValue(attribute, out op, out ret);
			}
			else
			{
				ret = value;
			}

			return new SearchParameter
			{
				MailField = field,
				Occurance = SearchOccurance.Must,
				SearchOp = op,
				Values = ret,
				SiteType = HierarchySiteType.MailBox
			};
		}

		/// <summary>
		/// Returns the element field condition followed, unless createElementFilter is false, by
		/// the "LEVEL" index type condition.
		/// </summary>
		public static List<SearchParameter> CreateFilterElementFieldValue(ElementField field, HierarchySiteType siteType, string value, bool createElementFilter = true)
		{
			var listToReturn = new List<SearchParameter>();

			//- need to create a filter on element, because the keywordtables are stored also in the documents
			var elem = new SearchParameter
			{
				ElementField = field,
				Occurance = SearchOccurance.Must,
				SearchOp = SearchOperatorType.Equal,
				Values = value,
				SiteType = siteType
			};

			listToReturn.Add(elem);

			// The contextor passes false and then expects exactly one entry.
			if (createElementFilter)
			{
				listToReturn.Add(CreateElementFilter());
			}

			return listToReturn;
		}
		public static List<SearchParameter> CreateFilterElementFieldValue(ElementField field, HierarchySiteType siteType, SearchAttribute attribute)
		{ 			
			var listToReturn = new List<SearchParameter>();

			//- need to create a filter on element, because the keywordtables are stored also in the documents
			SearchOperatorType op = SearchOperatorType.Equal;
			object value;
			ResolveOperatorAndValue(attribute, out op, out value);

			var elem = new SearchParameter
			{
				ElementField = field,
				Occurance = SearchOccurance.Must,
				SearchOp = op,
				Values = value,
				SiteType = siteType
			};

			listToReturn.Add(elem);
			listToReturn.Add(CreateElementFilter());
			return listToReturn;
		}
		#endregion

		/// <summary>
		/// Restricts hits to entries whose NORNENIA.INDEXTYPE is "LEVEL"; a null occurrence means
		/// Must.
		/// </summary>
		public static SearchParameter CreateElementFilter(SearchOccurance? occurance = null)
		{
			SearchOccurance occ = occurance == null ? SearchOccurance.Must : (SearchOccurance)occurance;

			return new SearchParameter
			{
				FieldName = "NORNENIA.INDEXTYPE",
				UseLevelLookup = false,
				Occurance = occ,
				SearchOp = SearchOperatorType.Equal,
				Values = "LEVEL"
			};
		}

		/// <summary>
		/// Restricts hits to entries whose NORNENIA.INDEXTYPE is "MD"; a null occurrence means Must.
		/// </summary>
		public static SearchParameter CreateDocumentFilter(SearchOccurance? occurance = null)
		{
			SearchOccurance occ = occurance == null ? SearchOccurance.Must : (SearchOccurance)occurance;

			return new SearchParameter
			{
				FieldName = "NORNENIA.INDEXTYPE",
				UseLevelLookup = false,
				Occurance = occ,
				SearchOp = SearchOperatorType.Equal,
				Values = "MD"
			};
		}

		#region [Search Parameter Templates]
		//creates a predefined search for a field (Keywords, date and so on)
		public static List<SearchParameter> CreateElementFieldTemplate(ElementField field, HierarchySiteType siteType = HierarchySiteType.NotSet)
		{
			//fill the site type.. not set means for global and mysites
			var searchParameter = new List<SearchParameter>();
			
			// NotSet expands to a GlobalSites entry and a MySites entry, in that order. The
			// recursive calls pass a set type, so recursion stops after one level. Template
			// entries leave Occurance, SearchOp and Values at their defaults.
			if (siteType != HierarchySiteType.NotSet)
			{
				var sp = new SearchParameter 
				{
					ElementField = field,
					SiteType = siteType
				};
				searchParameter.Add(sp);
			}
			else
			{
				searchParameter.AddRange(CreateElementFieldTemplate(field,HierarchySiteType.GlobalSites));
				searchParameter.AddRange(CreateElementFieldTemplate(field,HierarchySiteType.MySites));
			}
			
			return searchParameter;
		}

		public static List<SearchParameter> CreateDocumentFieldTemplate(DocumentField field, HierarchySiteType siteType = HierarchySiteType.NotSet)
		{
			//fill the site type.. not set means for global and mysites
			var searchParameter = new List<SearchParameter>();
			
			// Same expansion as CreateElementFieldTemplate: NotSet yields a GlobalSites entry and
			// a MySites entry.
			if (siteType != HierarchySiteType.NotSet)
			{
				var sp = new SearchParameter 
				{
					DocumentField = field,
					SiteType = siteType
				};
				searchParameter.Add(sp);
			}
			else
			{
				searchParameter.AddRange(CreateDocumentFieldTemplate(field,HierarchySiteType.GlobalSites));
				searchParameter.AddRange(CreateDocumentFieldTemplate(field,HierarchySiteType.MySites));
			}
			
			return searchParameter;
		}

		/// <summary>
		/// Always returns exactly one entry scoped to MailBox.
		/// </summary>
		public static List<SearchParameter> CreateMailFieldTemplate(MailField field)
		{
			var lst = new List<SearchParameter>();

			var sp = new SearchParameter
			{
				MailField = field,
				SiteType = HierarchySiteType.MailBox
			};
			lst.Add(sp);
			return lst;
		}

		//---------------------------------------------------------------------------------------------------------------------
		//grouping....
		public static List<SearchParameter> CreateGroup(SearchOccurance occurance, List<SearchParameter> toEmbed)
		{
			// Both markers carry the same occurrence. Example: two embedded parameters give four
			// entries: GroupBegin, the two, GroupEnd. The embedded instances are added by
			// reference, not copied.
			var lst = new List<SearchParameter>();

			//empty lists should be ignored...
			if (toEmbed == null || toEmbed.Count == 0)
			{
				return lst;
			}
			//begin group...
			lst.Add(new SearchParameter
			{
				SearchOp = SearchOperatorType.GroupBegin,
				Occurance = occurance
			});

			//add all parameters...
			lst.AddRange(toEmbed);

			//endgroup
			lst.Add(new SearchParameter
			{
				SearchOp = SearchOperatorType.GroupEnd,
				Occurance = occurance
			});
			
			return lst;
		}
		#endregion

		//-----------------------------------------------------------------------------------------
		//items for the contextor
		#region [Contextor "Wilcard" search parameters]
		public static List<SearchParameter> CreateContextorFilterDocument(DocumentField field, HierarchySiteType hierarchySiteType, string keyWord)
		{
			var lstToReturn = new List<SearchParameter>();

			//-------------------------------------------------------------------------
			//search parameter...
			//- currently the wildcard search is reserved to only ONE term, using the auto-suggest box
			//- LIKE query does not work on tags that are not aggregated :-)
			var documentKeyword = CreateFilterDocumentFieldValue(field, hierarchySiteType, keyWord + "*");
			documentKeyword.SearchOp = SearchOperatorType.Like;

			lstToReturn.Add(documentKeyword);

			return lstToReturn;
		}

		//-----------------------------------------------------------------------------------------
		public static List<SearchParameter> CreateContextorFilterElement(ElementField field, HierarchySiteType hierarchySiteType, string keyWord)
		{
			// Passing false skips the index type filter, so the list should hold only the field
			// condition before it is switched to Like.
			var lst = CreateFilterElementFieldValue(field, hierarchySiteType, keyWord + "*", false);

			if (lst.Count != 1)
			{
				_log.Error("{0}: search parameter list should have a count of 1", nameof(CreateContextorFilterElement));
				return new List<SearchParameter>();
			}

			lst[0].SearchOp = SearchOperatorType.Like;

			return lst;
		}

		//----------------------------------------------------------
		public static IEnumerable<SearchParameter> CreateContextorFilterMail(MailField mailField, string keyword)
		{
			var lstToReturn = new List<SearchParameter>();

			//-------------------------------------------------------------------------
			var mail = CreateFilterMailFieldValue(mailField, null, keyword + "*");

			mail.SearchOp = SearchOperatorType.Like;

			lstToReturn.Add(mail);

			return lstToReturn;
		}
		#endregion
	}
}
