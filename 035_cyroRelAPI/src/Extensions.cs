/*
 * Turns hierarchy records (HierarchyElement, HierarchyDocument) into flat NameValue lists and
 * NorneniaDocument Desc entries, and maps service types to WCF transfer types and back. Every
 * list-building path goes through a SetValueOrNull or ChangeValueOrNull overload. Each of these
 * reads a field from an extra field when one exists, otherwise from the record's indexer. It keeps
 * only useful values (non-blank strings, non-zero ints, later dates, decimals, longs, joined
 * string lists) and writes a null entry for anything else. Create paths append entries, while
 * ChangeNorneniaDocument overwrites existing entries in place by case-insensitive name. The
 * remaining helpers clamp dates to the SQL minimum, read typed values from Desc, unwrap provider
 * results into values or thrown exceptions, classify item URIs, build a workflow start URL and set
 * up the common registry and process services.
 */
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Data.SqlTypes;
using System.Threading.Tasks;
using cyroRel.API.Service;

using cyroRel.Common;

using cyroRel.Common.Logging;

namespace cyroRel.API
{
    /// <summary>
    /// Conversion and helper extensions between hierarchy records, NorneniaDocument name/value lists,
    /// service results and WCF transfer types.
    /// </summary>
    public static partial class Extensions
    {
        /// <summary>
        /// Log4net logger for the class; in the shown code only GetWorkflowStartURL uses it, for
        /// debug traces and URL parse failures.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Extensions));
        #region conversion norneniaDocument and hierarchyDocument
        #region hierarchyElement und Ähnliches -> Nornenia.Unify.CommonItemURI.NameValue

        /// <summary>
        /// Converts a HierarchyElement into the equivalent NameValuePair
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<NameValue> ToApiNameValueList(this HierarchyElement element)
        {
            // Each SetValueOrNull call appends exactly one entry, holding either the filtered
            // value or null. The list order therefore follows the call order below, and every
            // fixed field appears by name even when it is empty.
            var nameValues = new List<NameValue>();

            nameValues.SetValueOrNull(element, ElementField.Id);
            nameValues.SetValueOrNull(element, ElementField.ParentId);
            nameValues.SetValueOrNull(element, ElementField.CreationDate);
            nameValues.SetValueOrNull(element, ElementField.CreatorName);
            nameValues.SetValueOrNull(element, ElementField.ModifiedDate);
            nameValues.SetValueOrNull(element, ElementField.ModifiedName);
            nameValues.SetValueOrNull(element, ElementField.WebDavName);
            nameValues.SetValueOrNull(element, ElementField.DisplayName);
            nameValues.SetValueOrNull(element, ElementField.Description);

            // ElementType and Virtual bypass SetValueOrNull and are added with whatever the
            // indexer returns, unfiltered and unconverted. A zero, false or null value is kept as
            // is, unlike SetValueOrNull, which turns an ElementType value into its int.
            nameValues.Add(new NameValue() { Name = Nornenia.Unify.Common.HierarchyElement.ColumnName(ElementField.ElementType),
                                             Value = element[ElementField.ElementType] });
            nameValues.SetValueOrNull(element, ElementField.Rank);
            nameValues.Add(new NameValue() { Name = Nornenia.Unify.Common.HierarchyElement.ColumnName(ElementField.Virtual),
                                             Value = element[ElementField.Virtual] });

            // Extra fields are appended after the fixed ones, and each key goes through the same
            // SetValueOrNull lookup. A key that is also one of the fixed fields above yields a
            // second entry with the same name.
            if (element.ExtraFields != null && element.ExtraFields.Count > 0)
            {
                foreach (var extraField in element.ExtraFields)
                {
                    nameValues.SetValueOrNull(element, extraField.Key);
                }
            }
            // The work item ids always come last, after any extra fields.
            nameValues.SetValueOrNull(element, ElementField.WorkItemID);
            nameValues.SetValueOrNull(element, ElementField.ParentWorkItemID);

            return nameValues;
        }

        
        /// <summary>
        /// Builds the same list, in the same order and with the same filtering, as
        /// ToApiNameValueList for an element.
        /// </summary>
        public static List<NameValue> ToCommonNameValueList(this HierarchyElement element)
        {
            var nameValues = new List<NameValue>();

            nameValues.SetValueOrNull(element, ElementField.Id);
            nameValues.SetValueOrNull(element, ElementField.ParentId);
            nameValues.SetValueOrNull(element, ElementField.CreationDate);
            nameValues.SetValueOrNull(element, ElementField.CreatorName);
            nameValues.SetValueOrNull(element, ElementField.ModifiedDate);
            nameValues.SetValueOrNull(element, ElementField.ModifiedName);
            nameValues.SetValueOrNull(element, ElementField.WebDavName);
            nameValues.SetValueOrNull(element, ElementField.DisplayName);
            nameValues.SetValueOrNull(element, ElementField.Description);

            nameValues.Add(new NameValue() { Name = Nornenia.Unify.Common.HierarchyElement.ColumnName(ElementField.ElementType),
                                             Value = element[ElementField.ElementType] });
            nameValues.SetValueOrNull(element, ElementField.Rank);
            nameValues.Add(new NameValue() { Name = Nornenia.Unify.Common.HierarchyElement.ColumnName(ElementField.Virtual),
                                             Value = element[ElementField.Virtual] });

            if (element.ExtraFields != null && element.ExtraFields.Count > 0)
            {
                foreach (var extraField in element.ExtraFields)
                {
                    nameValues.SetValueOrNull(element, extraField.Key);
                }
            }
            nameValues.SetValueOrNull(element, ElementField.WorkItemID);
            nameValues.SetValueOrNull(element, ElementField.ParentWorkItemID);

            return nameValues;
        }
        /// <summary>
        /// Converts a HierarchyDocument into his equivalent List<NameValuePair>
        /// </summary>
        /// <param name="hdoc"></param>
        /// <returns></returns>
        public static List<NameValue> ToApiNameValueList(this HierarchyDocument hdoc)
        {
            // Unlike the element version, no field bypasses filtering and there are no id, date or
            // work item entries. The result holds the nine fixed document fields in this order,
            // then one entry per extra field.
            var nameValues = new List<NameValue>();

            nameValues.SetValueOrNull(hdoc, DocumentField.WebDavName);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentShortText);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentUrl);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentEncryptionState);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentContentType);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentFlags);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentPriority);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentApprovalStatus);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentApprover);

            if (hdoc.ExtraFields != null && hdoc.ExtraFields.Count > 0)
            {
                foreach (var extraField in hdoc.ExtraFields)
                {
                    nameValues.SetValueOrNull(hdoc, extraField.Key);
                }
            }

            return nameValues;
        }

        /// <summary>
        /// Same body as ToApiNameValueList for a document, so both produce identical lists.
        /// </summary>
        public static List<NameValue> ToCommonNameValueList(this HierarchyDocument hdoc)
        {
            var nameValues = new List<NameValue>();

            nameValues.SetValueOrNull(hdoc, DocumentField.WebDavName);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentShortText);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentUrl);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentEncryptionState);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentContentType);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentFlags);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentPriority);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentApprovalStatus);
            nameValues.SetValueOrNull(hdoc, DocumentField.DocumentApprover);

            if (hdoc.ExtraFields != null && hdoc.ExtraFields.Count > 0)
            {
                foreach (var extraField in hdoc.ExtraFields)
                {
                    nameValues.SetValueOrNull(hdoc, extraField.Key);
                }
            }

            return nameValues;
        }

        #endregion
        /// <summary>
        /// Resolves one document field and appends exactly one NameValue named by
        /// HierarchyDocument.ColumnName(field). When GetExtraField returns an extra field, its
        /// GetValue result is used instead of the document indexer. The type tests run in order and
        /// the first match decides. For example, an int 0 or an enum whose int value is 0 falls
        /// through to a null entry, while a decimal 0 or a long 0 is kept.
        /// </summary>
        public static void SetValueOrNull(this List<NameValue> nameValues, HierarchyDocument hdoc, DocumentField field)
        {
            var extraField = hdoc.GetExtraField(field);

            object value = null;
            if (extraField == null)
            {
                value = hdoc[field];
            }
            else
            {
                value = extraField.GetValue();
            }

            if (value != null)
            {
                // Blank or whitespace-only strings match no later test, so they reach the final
                // else and become a null entry.
                if (value is string && !String.IsNullOrWhiteSpace(value.ToString()))
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is int && Convert.ToInt32(value) != 0)
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is decimal?)
                {
                    // Any decimal is kept, zero included, because a boxed decimal? is a boxed
                    // decimal and this test checks no value.
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is DateTime? && Convert.ToDateTime(value) > SqlDateTime.MinValue.Value.Date)
                {
                    // A date is kept only if it is later than the date part of
                    // SqlDateTime.MinValue. default(DateTime), and the SQL minimum date itself,
                    // end up as a null entry.
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is DateTime && Convert.ToDateTime(value) > SqlDateTime.MinValue.Value.Date)
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is long)
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is List<string>)
                {
                    // A string list is flattened with ToStringJoin, so the entry holds a single
                    // string rather than the list.
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = ((List<string>)value).ToStringJoin()
                    });
                }
                else if (value is Enum && Convert.ToInt32(value) != 0)
                {
                    // Any enum type with a non-zero value is stored as its int. Convert.ToInt32
                    // throws OverflowException for an enum value outside the int range.
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = Convert.ToInt32(value)
                    });
                }
                else
                {
                    // Values of any other type, such as bool or Guid, and values rejected above
                    // become entries with a null Value.
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = null
                    });
                }
            }
            else
            {
                // A missing value still yields an entry, so callers always see the column name.
                nameValues.Add(new NameValue()
                {
                    Name = HierarchyDocument.ColumnName(field),
                    Value = null
                });
            }
        }


        /// <summary>
        /// Element counterpart of the document overload, with the same extra-field lookup and one
        /// appended entry per call, but with a different test order. ElementType is stored as its
        /// int for any value, including 0. List&lt;string&gt; is tested before int. There is no
        /// general enum branch, so an enum of any other type becomes a null entry.
        /// </summary>
        public static void SetValueOrNull(this List<NameValue> nameValues, HierarchyElement element, ElementField field)
        {
            var extraField = element.GetExtraField(field);

            object value = null;
            if (extraField == null)
            {
                value = element[field];
            }
            else
            {
                value = extraField.GetValue();
            }

            if (value != null)
            {
                if (value is string && !String.IsNullOrWhiteSpace(value.ToString()))
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyElement.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is ElementType)
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyElement.ColumnName(field),
                        Value = (int)value
                    });
                }
                else if (value is List<string>)
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyElement.ColumnName(field),
                        Value = ((List<string>)value).ToStringJoin()
                    });
                }
                else if (value is int && Convert.ToInt32(value) != 0)
                {
                    // Zero ints become a null entry, as in the document overload.
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyElement.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is decimal?)
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyElement.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is DateTime? && Convert.ToDateTime(value) > SqlDateTime.MinValue.Value.Date)
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyElement.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is DateTime && Convert.ToDateTime(value) > SqlDateTime.MinValue.Value.Date)
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyElement.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is long)
                {
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyElement.ColumnName(field),
                        Value = value
                    });
                }
                else
                {
                    // bool, Guid, enums other than ElementType and rejected values all land here
                    // as null entries.
                    nameValues.Add(new NameValue()
                    {
                        Name = HierarchyElement.ColumnName(field),
                        Value = null
                    });
                }
            }
            else
            {
                nameValues.Add(new NameValue()
                {
                    Name = HierarchyElement.ColumnName(field),
                    Value = null
                });
            }
        }

        #endregion

        /// <summary>
        /// Maps each service UserInfo to a UnifyUser with its Id, Name and DisplayName, keeping
        /// list order. A null or empty input gives an empty list, never null. A null item inside
        /// the list throws NullReferenceException.
        /// </summary>
        public static List<Nornenia.Unify.Common.UnifyUser> CreateUserListFromUserInfos(this List<cyroRel.API.Service.UserInfo> userInfos)
        {
            List<Nornenia.Unify.Common.UnifyUser> unifyUsers = new List<Nornenia.Unify.Common.UnifyUser>();
            if (userInfos != null && userInfos.Count > 0)
            {
                foreach (var I in userInfos)
                {
                    unifyUsers.Add(new Nornenia.Unify.Common.UnifyUser(I.Id, I.Name, I.DisplayName));
                }
            }
            return unifyUsers;
        }

        /// <summary>
        /// Same mapping for groups: input order is kept, and a null or empty input yields an empty
        /// list.
        /// </summary>
        public static List<Nornenia.Unify.Common.UnifyGroup> CreateGroupListFromGroupInfos(this List<cyroRel.API.Service.GroupInfo> groupInfos)
        {
            List<Nornenia.Unify.Common.UnifyGroup> unifyGroups = new List<Nornenia.Unify.Common.UnifyGroup>();
            if (groupInfos != null && groupInfos.Count > 0)
            {
                foreach (var I in groupInfos)
                {
                    unifyGroups.Add(new Nornenia.Unify.Common.UnifyGroup(I.Id, I.Name, I.DisplayName));
                }
            }
            return unifyGroups;
        }

        /// <summary>
        /// Updates an existing document from hdoc and returns null only when norneniaDoc is null. Name
        /// changes only when hdoc holds a non-blank string name. With a blank name the old Name
        /// stays, but the WebDavName entry in Desc is set to null.
        /// </summary>
        public static NorneniaDocument ChangeNorneniaDocument(this NorneniaDocument norneniaDoc, HierarchyDocument hdoc)
        {
            if (norneniaDoc == null)
            {
                return null;
            }


            // A missing Desc is created so the ChangeValueOrNull calls below can write into it.
            // Entries already in Desc under names not handled here are left untouched.
            if (norneniaDoc.Desc == null)
            {
                norneniaDoc.Desc = new List<NameValue>();
            }


            // hdoc is read without a null check, so a null hdoc throws here, after Desc may
            // already have been created.
            var temp = hdoc[DocumentField.WebDavName];
            if (temp != null && temp is string && !String.IsNullOrWhiteSpace(temp.ToString()))
            {
                norneniaDoc.Name = temp.ToString();
            }

            // Set the values
            norneniaDoc.ChangeValueOrNull(hdoc, DocumentField.WebDavName);
            // Fields go in the same order and with the same filtering as CreateNorneniaDocument,
            // but each existing entry is overwritten in place. A value that fails the filters
            // therefore replaces an old value with null rather than leaving it.
            norneniaDoc.ChangeValueOrNull(hdoc, DocumentField.DocumentShortText);
            norneniaDoc.ChangeValueOrNull(hdoc, DocumentField.DocumentUrl);
            norneniaDoc.ChangeValueOrNull(hdoc, DocumentField.DocumentEncryptionState);
            norneniaDoc.ChangeValueOrNull(hdoc, DocumentField.DocumentContentType);
            norneniaDoc.ChangeValueOrNull(hdoc, DocumentField.DocumentFlags);
            norneniaDoc.ChangeValueOrNull(hdoc, DocumentField.DocumentPriority);
            norneniaDoc.ChangeValueOrNull(hdoc, DocumentField.DocumentApprovalStatus);
            norneniaDoc.ChangeValueOrNull(hdoc, DocumentField.DocumentApprover);

            // Extra fields are applied after the fixed fields. A key that matches a fixed field
            // only rewrites the entry already written for it, instead of adding a duplicate.
            if (hdoc.ExtraFields != null && hdoc.ExtraFields.Count > 0)
            {
                foreach (var extraField in hdoc.ExtraFields)
                {
                    norneniaDoc.ChangeValueOrNull(hdoc, extraField.Key);
                }
            }


            // The same instance is returned after being changed, so the call can be chained.
            return norneniaDoc;
        }


        /// <summary>
        /// Update counterpart of SetValueOrNull for a NorneniaDocument, with the same lookup and
        /// filters. It writes through ChangeValueOrSetNew, so an entry with the same column name,
        /// matched ignoring case, is reused instead of appended. Desc must not be null, because
        /// ChangeValueOrSetNew runs FirstOrDefault on it; ChangeNorneniaDocument creates Desc
        /// before calling.
        /// </summary>
        public static void ChangeValueOrNull(this NorneniaDocument pdoc, HierarchyDocument hdoc, DocumentField field)
        {
            var extraField = hdoc.GetExtraField(field);

            object value = null;
            if (extraField == null)
            {
                value = hdoc[field];
            }
            else
            {
                value = extraField.GetValue();
            }

            if (value != null)
            {
                if (value is string && !String.IsNullOrWhiteSpace(value.ToString()))
                {
                    pdoc.Desc.ChangeValueOrSetNew(HierarchyDocument.ColumnName(field), value);
                }
                else if (value is int && Convert.ToInt32(value) != 0)
                {
                    pdoc.Desc.ChangeValueOrSetNew(HierarchyDocument.ColumnName(field), value);
                }
                else if (value is decimal)
                {
                    // The plain decimal test matches the same boxed values as decimal? in the
                    // other overloads, so a zero decimal is kept.
                    pdoc.Desc.ChangeValueOrSetNew(HierarchyDocument.ColumnName(field), value);
                }
                else if (value is DateTime? && Convert.ToDateTime(value) > SqlDateTime.MinValue.Value.Date)
                {
                    pdoc.Desc.ChangeValueOrSetNew(HierarchyDocument.ColumnName(field), value);
                }
                else if (value is DateTime && Convert.ToDateTime(value) > SqlDateTime.MinValue.Value.Date)
                {
                    pdoc.Desc.ChangeValueOrSetNew(HierarchyDocument.ColumnName(field), value);
                }
                else if (value is long)
                {
                    pdoc.Desc.ChangeValueOrSetNew(HierarchyDocument.ColumnName(field), value);
                }
                else if (value is List<string>)
                {
                    pdoc.Desc.ChangeValueOrSetNew(HierarchyDocument.ColumnName(field), ((List<string>)value).ToStringJoin());
                }
                else if (value is Enum && Convert.ToInt32(value) != 0)
                {
                    pdoc.Desc.ChangeValueOrSetNew(HierarchyDocument.ColumnName(field), Convert.ToInt32(value));
                }
                else
                {
                    // Rejected or unsupported values set the existing entry to null instead of
                    // removing it.
                    pdoc.Desc.ChangeValueOrSetNew(HierarchyDocument.ColumnName(field), null);
                }

            }
            else
            {
                pdoc.Desc.ChangeValueOrSetNew(HierarchyDocument.ColumnName(field), null);
            }
        }

        /// <summary>
        /// Updates the first entry whose Name equals name, ignoring case under the invariant
        /// culture, or appends a new entry. Only the first match changes: with entries "Title" and
        /// "TITLE", a call for "title" sets the first and leaves the second as it was. A null name
        /// matches an entry whose Name is null, since String.Equals treats two nulls as equal.
        /// </summary>
        public static void ChangeValueOrSetNew(this List<NameValue> nv, string name, object newValue)
        {
            var nameValue = nv.FirstOrDefault(x => String.Equals(x.Name, name, StringComparison.InvariantCultureIgnoreCase));
            if (nameValue != null)
            {
                nameValue.Value = newValue;
                return; 
            }

            nameValue = new NameValue() { Name = name, Value = newValue };
            nv.Add(nameValue);
        }

        /// <summary>
        /// Builds a new document from hdoc. Desc starts empty and every field call appends one
        /// entry, fixed fields first and extra fields after them. Name is assigned only from a
        /// non-blank string WebDavName. A null hdoc throws at the indexer read.
        /// </summary>
        public static NorneniaDocument CreateNorneniaDocument(this HierarchyDocument hdoc)
        {
            var norneniaDoc = new NorneniaDocument();
            norneniaDoc.Desc = new List<NameValue>();

            var temp = hdoc[DocumentField.WebDavName];
            if (temp != null && temp is string && !String.IsNullOrWhiteSpace(temp.ToString()))
            {
                norneniaDoc.Name = temp.ToString();
            }

            // Set the values
            norneniaDoc.SetValueOrNull(hdoc, DocumentField.WebDavName);
            norneniaDoc.SetValueOrNull(hdoc, DocumentField.DocumentShortText);
            norneniaDoc.SetValueOrNull(hdoc, DocumentField.DocumentUrl);
            norneniaDoc.SetValueOrNull(hdoc, DocumentField.DocumentEncryptionState);
            norneniaDoc.SetValueOrNull(hdoc, DocumentField.DocumentContentType);
            norneniaDoc.SetValueOrNull(hdoc, DocumentField.DocumentFlags);
            norneniaDoc.SetValueOrNull(hdoc, DocumentField.DocumentPriority);
            norneniaDoc.SetValueOrNull(hdoc, DocumentField.DocumentApprovalStatus);
            norneniaDoc.SetValueOrNull(hdoc, DocumentField.DocumentApprover);

            if (hdoc.ExtraFields != null && hdoc.ExtraFields.Count > 0)
            {
                foreach (var extraField in hdoc.ExtraFields)
                {
                    // A key that matches a fixed field appends a second entry with the same name
                    // here, whereas ChangeNorneniaDocument overwrites that entry.
                    norneniaDoc.SetValueOrNull(hdoc, extraField.Key);
                }
            }


            return norneniaDoc;
        }

        /// <summary>
        /// Appending counterpart of ChangeValueOrNull, with the same lookup and type filters as the
        /// List&lt;NameValue&gt; overload for documents. It adds directly to pdoc.Desc, which must
        /// already exist.
        /// </summary>
        public static void SetValueOrNull(this NorneniaDocument pdoc, HierarchyDocument hdoc, DocumentField field)
        {
            var extraField = hdoc.GetExtraField(field);

            object value = null;
            if (extraField == null)
            {
                value = hdoc[field];
            }
            else
            {
                value = extraField.GetValue();
            }

            if (value != null)
            {
                if (value is string && !String.IsNullOrWhiteSpace(value.ToString()))
                {
                    pdoc.Desc.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is int && Convert.ToInt32(value) != 0)
                {
                    pdoc.Desc.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is decimal?)
                {
                    pdoc.Desc.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }

                else if (value is DateTime? && Convert.ToDateTime(value) > SqlDateTime.MinValue.Value.Date)
                {
                    pdoc.Desc.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is DateTime && Convert.ToDateTime(value) > SqlDateTime.MinValue.Value.Date)
                {
                    pdoc.Desc.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is long)
                {
                    pdoc.Desc.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = value
                    });
                }
                else if (value is List<string>)
                {
                    pdoc.Desc.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = ((List<string>)value).ToStringJoin()
                    });
                }
                else if (value is Enum && Convert.ToInt32(value) != 0)
                {
                    pdoc.Desc.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = Convert.ToInt32(value)
                    });
                }
                else
                {
                    // Rejected values still produce an entry whose Value is null.
                    pdoc.Desc.Add(new NameValue()
                    {
                        Name = HierarchyDocument.ColumnName(field),
                        Value = null
                    });
                }

            }
            else
            {
                pdoc.Desc.Add(new NameValue()
                {
                    Name = HierarchyDocument.ColumnName(field),
                    Value = null
                });
            }
        }


        #region Extension methods for DateTime, for date must be >= SqlDateTime.MinValue
        /// <summary>
        /// Returns null for a null date and for any date whose date part is earlier than that of
        /// SqlDateTime.MinValue. Otherwise it returns the input unchanged, time of day included.
        /// For a null input, the lifted comparison with null is false, which selects the null
        /// branch.
        /// </summary>
        public static DateTime? CheckDate(this DateTime? date)
        {
            return date?.Date >= SqlDateTime.MinValue.Value.Date ? date : new DateTime?();
        }

        /// <summary>
        /// The non-nullable variant clamps instead of returning null: default(DateTime) becomes
        /// SqlDateTime.MinValue.Value. The test here is &gt;=, so the minimum date itself passes,
        /// while the SetValueOrNull overloads use &gt; and write null for it.
        /// </summary>
        public static DateTime CheckDate(this DateTime date)
        {
            return date.Date >= SqlDateTime.MinValue.Value.Date ? date : SqlDateTime.MinValue.Value;
        }
        #endregion

        #region Extension methods for NorneniaDocuments
        /// <summary>
        /// Reads a Desc entry by exact, case-sensitive name, unlike the case-insensitive match in
        /// ChangeValueOrSetNew. A missing entry, a null value or DBNull yields defaultValue. Any
        /// other value goes through Convert.ChangeType: a stored int 5 read as string gives "5",
        /// while a stored "abc" read as int throws FormatException. A nullable T is rejected by
        /// Convert.ChangeType, and a null Desc throws from FirstOrDefault.
        /// </summary>
        public static T GetValueOrDefault<T>(this NorneniaDocument pamdoc, string name, T defaultValue)
        {
            var nameValue = pamdoc.Desc.FirstOrDefault(x => x.Name == name);
            if (nameValue == null)
            {
                return defaultValue;
            }

            if (nameValue.Value == null || nameValue.Value == DBNull.Value)
            {
                return defaultValue;
            }

            return (T)Convert.ChangeType(nameValue.Value, typeof(T));
        }
        #endregion

        #region Extension methods for async-taks
        /// <summary>
        /// Awaits a Task and connivently returns the IsFailed-Information instead of the result
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="resultTask"></param>
        /// <returns></returns>
        public static async Task<bool> WasFailed<T>(this Task<T> resultTask)
            where T : HierarchyProviderResult
        {
            // An exception thrown by the task itself propagates from the await; only a completed
            // result is inspected.
            var result = await resultTask;
            return result.IsFailure;
        }

        /// <summary>
        /// Awaits a Task and connivently returns a Exception isf thsi Task was not successfull instead of the result
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="resultTask"></param>
        /// <returns></returns>
        public static async Task<Exception> GetException<T>(this Task<T> resultTask)
            where T : HierarchyProviderResult
        {
            // Returns the stored exception of a failed result without throwing it, and null for a
            // successful result.
            var result = await resultTask;
            if (result.IsFailure)
                return result.Exception;

            return null;
        }

        /// <summary>
        /// Same check for tasks whose result type is HierarchyProviderResult&lt;T&gt;.
        /// </summary>
        public static async Task<bool> WasFailed<T>(this Task<HierarchyProviderResult<T>> resultTask)
        {
            var result = await resultTask;
            return result.IsFailure;
        }
        
        /// <summary>
        /// Checks if the Task was successfull or if not it throws the Task.Exception.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="result"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        /// <exception cref="HierarchyProviderResult.Exception"></exception>
        public static void ResultOrThrow(this HierarchyProviderResult result,
            [CallerMemberName]string method = null)
        {
            // Throwing the stored exception object resets its stack trace to this point if it had
            // been thrown before.
            if (result.IsFailure)
                throw result.Exception;
        }

        /// <summary>
        /// Checks if the Task was successfull or if not it throws the Task.Exception.
        /// If Success it returns the value from Task.Result
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="result"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        /// <exception cref="HierarchyProviderResult.Exception"></exception>
        public static T ResultOrThrow<T>(this HierarchyProviderResult<T> result,
            [CallerMemberName]string method = null)
        {
            // On success the wrapped Result is returned; a failed result never returns a value.
            if (result.IsFailure)
                throw result.Exception;

            return result.Result;
        }

        /// <summary>
        /// Same unwrapping for a TaskResult&lt;T&gt;.
        /// </summary>
        public static T ResultOrThrow<T>(this TaskResult<T> result,
            [CallerMemberName]string method = null)
        {
            if (result.IsFailure)
                throw result.Exception;

            return result.Result;
        }

        #endregion

        #region Extensions methods for Hierarchies und ItemUri

        /// <summary>
        /// Classifies a special item URI. The checks run in order and the first match wins. The
        /// null-conditional calls combined with == true make a null itemUri fall through to NotSet.
        /// Favorites covers the two exact favorites names and any URI that starts with the given
        /// item prefix.
        /// </summary>
        public static HierarchySiteType GetSpecialAreas(this string itemUri)
        {
            if (itemUri?.EqualsItemUri("shareddocuments") == true)
                return HierarchySiteType.SharedDocuments;

            if (itemUri?.EqualsItemUri("recycleddocuments") == true)
                return HierarchySiteType.DeletedDocuments;

            if (itemUri?.EqualsItemUri("favorites") == true
                || itemUri?.EqualsItemUri("favoritesearches") == true
                || itemUri?.StartsWithItemUri("nornenia-item://hierarchy=0@sf=") == true)
                return HierarchySiteType.Favorits;

            return HierarchySiteType.NotSet;
        }


        /// <summary>
        /// Gets the url to start the workflow
        /// </summary>
        /// <param name="workflow"></param>Workflow
        /// <param name="optionalItemUris">Additionals ItemUri which shoud be put in the url query</param>auch als ItemUri1, ItemUri2, ...
        /// <returns></returns>
        public static string GetWorkflowStartURL(this Workflow workflow, 
            IHierarchyProvider hierarchyProvider, List<string> optionalItemUris = null)
        {
          
            // Returns an absolute workflow start URL, or null when an input or the settings
            // provider is missing or when no valid URL can be built. The using block keeps the
            // stopwatch running across the whole method, early returns included.
            using (var watch = HierarchyProvider.StartStopWatch(hierarchyProvider))
            {
                _log.DebugFunc(() => $"workflow='{workflow.ToStringEx()}', optionalItemUris='{optionalItemUris.ToStringEx()}'");

                // The settings provider is required even for absolute links, because a link that
                // fails to parse falls back to the configured base URL.
                if (workflow == null || hierarchyProvider == null || String.IsNullOrEmpty(workflow.StartLink) || !hierarchyProvider.HasHierarchySettingsProvider)
                {
                    return null;
                }

                UriBuilder wfUri = null;
                // A link starting with "http" (case-sensitive) is first tried as an absolute URL.
                // Setting Port to -1 for a scheme's default port keeps the port out of the final
                // string.
                if (workflow.StartLink != null && workflow.StartLink.StartsWith("http"))
                {
                    try
                    {
                        wfUri = new UriBuilder(workflow.StartLink);
                        if (wfUri.Uri.IsDefaultPort)
                            wfUri.Port = -1;
                    }
                    catch (Exception ex)
                    {
                        // A parse failure is only logged; wfUri stays null and the link is then
                        // handled as a relative path below.
                        _log.Exception(ex, $"Could not parse the wfUrl='{workflow.StartLink.ToStringEx()}' with UriBuilder");
                        // Bad link given, will create a new one...
                    }
                }

                if (wfUri == null)
                {
                    // A relative link is appended to the cyroRelWebApiUrl setting after one
                    // trailing slash is removed from the base. A base ending in "/api/" plus a
                    // StartLink of "/wf" ends in "/api/wf". A StartLink without a leading slash is
                    // joined with no separator, and a missing setting leaves an empty base.
                    var baseUrl = hierarchyProvider.HierarchySettingsProvider[SettingsName.cyroRelWebApiUrl] ?? String.Empty;
                    baseUrl = baseUrl.EndsWith("/")
                        ? baseUrl.Substring(0, baseUrl.Length - 1)
                        : baseUrl;

                    var completeUrl = baseUrl + workflow.StartLink;
                    try
                    {
                        wfUri = new UriBuilder(completeUrl);
                        if (wfUri.Uri.IsDefaultPort)
                            wfUri.Port = -1;
                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex, $"Could not parse the completeUrl='{completeUrl.ToStringEx()}' with UriBuilder");
                        // If even the combined URL cannot be parsed, the method returns null.
                        return null;
                    }
                }

                // Falls OptionalItemUris besetzt adde diese in query
                if (optionalItemUris?.Count > 0)
                {
                    // Existing query parameters are kept. The item URIs are added as ItemURI1,
                    // ItemURI2 and so on, in list order, overwriting any parameter of the same
                    // name. Each one is converted with GetLinkedItemUri first. An exception from
                    // ItemURI propagates out of the method, because only UriBuilder parsing is
                    // caught.
                    var parsedQuery = System.Web.HttpUtility.ParseQueryString(wfUri.Query);
                    for (int i = 0; i < optionalItemUris.Count; i++)
                    {
                        parsedQuery[$"ItemURI{(i + 1)}"] = new ItemURI(optionalItemUris[i]).GetLinkedItemUri().ToString();
                    }

                    // The parsed collection's ToString URL-encodes the parameters before they
                    // become the new query.
                    wfUri.Query = parsedQuery.ToString();
                }
                
                _log.MyDebug(() => $"wfUri='{wfUri}'");
                return wfUri.ToString();
            }
        }
        #endregion

        #region Methods for conversation

        /// <summary>
        /// Maps a service HierarchyInfo to its WCF form and returns null for null input. The three
        /// enums are mapped by name through ToString and Enum.Parse, so each member name must exist
        /// in the target enum, or ArgumentException is thrown. An undefined numeric value turns
        /// into its digits and parses to the same number in the target type.
        /// </summary>
        public static HierarchyInfoWCF ToHierarchyInfoWCF(this cyroRel.API.Service.HierarchyInfo h)
        {
            if (h == null)
                return null;

            return new HierarchyInfoWCF()
            {
                Archive = h.archive,
                HierarchyID = h.hierarchyID,
                HierarchyName = h.hierarchyName,
                Description = h.description,
                HierarchyType = (HierarchyTypeWCF)Enum.Parse(typeof(HierarchyTypeWCF), h.hierarchyType.ToString()),
                TenantId = h.tenantId,
                GlobalSearchAllowed = h.globalSearchAllowed,
                LevelCount = h.levelCount,
                ComponentID = h.componentID,
                InternalID = h.internalID,
                IndexForFulltext = (FtIndexWCF)Enum.Parse(typeof(FtIndexWCF), h.indexForFulltext.ToString()),
                SiteType = h.siteType,
                Recursive = h.Recursive,
                FolderRepositoryId = h.FolderRepositoryId,
                DocumentRepositoryId = h.DocumentRepositoryId,
                State = (ComponentStatusWCF)Enum.Parse(typeof(ComponentStatusWCF), h.State.ToString()),
                RuleEvaluationEnabled = h.RuleEvaluationEnabled
            };
        }

        /// <summary>
        /// Reverse mapping with the same by-name enum conversion. There is no null check, so a null
        /// h throws NullReferenceException.
        /// </summary>
        public static cyroRel.API.Service.HierarchyInfo ToHierarchyInfo(this HierarchyInfoWCF h)
{
    return new cyroRel.API.Service.HierarchyInfo()
    {
        archive = h.Archive,
        hierarchyID = h.HierarchyID,
        hierarchyName = h.HierarchyName,
        description = h.Description,
        hierarchyType = (Service.HierarchyType)Enum.Parse(typeof(Service.HierarchyType), h.HierarchyType.ToString()),
        tenantId = h.TenantId,
        globalSearchAllowed = h.GlobalSearchAllowed,
        levelCount = h.LevelCount,
        componentID = h.ComponentID,
        internalID = h.InternalID,
        indexForFulltext = (cyroRel.API.Service.HierarchyInfo.FtIndex)Enum.Parse(typeof(cyroRel.API.Service.HierarchyInfo.FtIndex), h.IndexForFulltext.ToString()),
        siteType = h.SiteType,
        Recursive = h.Recursive,
        FolderRepositoryId = h.FolderRepositoryId,
        DocumentRepositoryId = h.DocumentRepositoryId,
        State = (Service.ComponentStatus)Enum.Parse(typeof(Service.ComponentStatus), h.State.ToString()),
        RuleEvaluationEnabled = h.RuleEvaluationEnabled
    };
}

        /// <summary>
        /// Calls CommonService.Initialize only when the registry utility or the process service is
        /// missing, and then passes factories for both. The Lazy wrappers delay construction until
        /// a factory is first invoked and make every later call return the same instance. The
        /// process service receives that same registry utility. The method is marked Windows-only
        /// because it creates the Win32 registry utility.
        /// </summary>
        [SupportedOSPlatform("windows7.0")]
        public static void EnsureCommonServiceInitialized()
        {
            if (!Common.Services.CommonService.HasRegistryUtil || !Common.Services.CommonService.HasProcessService)
            {
                var registryUtil = new Lazy<Registry.Win32.RegistryUtil>(() => new Registry.Win32.RegistryUtil());
                var processService = new Lazy<Common.Services.ProcessService>(() => new Common.Services.ProcessService(Serilog.Log.ForContext<Common.Services.ProcessService>() /* 048 ProcessService logs through Serilog */,
                                                                                                registryUtil.Value, null));
                Common.Services.CommonService.Initialize(() => registryUtil.Value, () => processService.Value);
            }
        }

        #endregion
    }
}
