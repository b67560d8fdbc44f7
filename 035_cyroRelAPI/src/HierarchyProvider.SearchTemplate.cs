using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using cyroRel.Common;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.Templates;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Reminder = Nornenia.Unify.Common.Reminder;
using SearchForm = Nornenia.Unify.Common.SearchForm;
using SearchResult = Nornenia.Unify.Common.SearchResult;
using TreeItem = Nornenia.Unify.Common.TreeItem;
using FormField = Nornenia.Unify.Common.FormField;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.API
{
  // ---------------------------------------------------------------- Search
  public partial class HierarchyProvider
  {
    /// <summary>
    /// The wire form of a search form: the server stores a SearchBoxCommon.BasicForm whose XmlDefinition holds the form
    /// (DataContract XML of SearchForm); id, name and item URI travel in the BasicForm's own fields too.
    /// </summary>
    internal static SearchBoxCommon.BasicForm ToBasicForm(SearchForm form)
    {
      if (form == null) return null;
      var serializer = new DataContractSerializer(typeof(SearchForm));
      var sb = new StringBuilder();
      using (var writer = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
        serializer.WriteObject(writer, form);
      return new SearchBoxCommon.BasicForm
      {
        FormID = form.ID,
        Name = form.Header,
        ItemUri = form.ItemURI,
        XmlDefinition = sb.ToString(),
      };
    }

    public async Task<HierarchyProviderResult<int>> Search_CreateFormAsync(SearchForm form)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => form);
      using var psw = StartStopWatch(this, nameof(Search_CreateFormAsync));
      var basicForm = ToBasicForm(form);
      TaskResult<int> taskResult = await WcfGrpcAsync(a => a.CreateFormAsync(basicForm), a => a.CreateForm(basicForm, State), parameters, nameof(Search_CreateFormAsync));
      return taskResult.ToHierarchyProviderResult<int>(parameters());
    }

    public async Task<HierarchyProviderResult> Search_UpdateFormAsync(SearchForm form)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => form);
      using var psw = StartStopWatch(this, nameof(Search_UpdateFormAsync));
      var basicForm = ToBasicForm(form);
      TaskResult taskRes = gRpcActive
        ? await GrpcAsync(a => a.UpdateForm(basicForm, State), parameters, nameof(Search_UpdateFormAsync))
        : await WcfAsync(a => a.UpdateFormAsync(basicForm), parameters, nameof(Search_UpdateFormAsync));
      return new HierarchyProviderResult(taskRes, parameters());
    }

    public async Task<HierarchyProviderResult> Search_DeleteFormAsync(int formId)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => formId);
      using var psw = StartStopWatch(this, nameof(Search_DeleteFormAsync));
      TaskResult taskRes = gRpcActive
        ? await GrpcAsync(a => a.DeleteForm(formId, State), parameters, nameof(Search_DeleteFormAsync))
        : await WcfAsync(a => a.DeleteFormAsync(formId), parameters, nameof(Search_DeleteFormAsync));
      return new HierarchyProviderResult(taskRes, parameters());
    }

    public async Task<HierarchyProviderResult<List<FormField>>> Search_GetFormFieldsAsync()
    {
      using var psw = StartStopWatch(this, nameof(Search_GetFormFieldsAsync));
      TaskResult<List<FormField>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetFormFields(State), null, nameof(Search_GetFormFieldsAsync))
        : await WcfUnifyAsync(a => a.GetFormFieldsAsync(), null, nameof(Search_GetFormFieldsAsync));
      return taskResult.ToHierarchyProviderResult<List<FormField>>();
    }

    public async Task<HierarchyProviderResult<List<SearchFormInfo>>> Search_ListFormsInfoAsync()
    {
      using var psw = StartStopWatch(this, nameof(Search_ListFormsInfoAsync));
      TaskResult<List<SearchFormInfo>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.ListSearchFormInfos(State), null, nameof(Search_ListFormsInfoAsync))
        : await WcfUnifyAsync(a => a.ListSearchFormInfosAsync(), null, nameof(Search_ListFormsInfoAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<SearchFormInfo>, List<SearchFormInfo>>(a => a ?? new List<SearchFormInfo>());
    }

    public async Task<HierarchyProviderResult<SearchResult>> Search_FreeTextAsync(SearchQuery query)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => query);
      using var psw = StartStopWatch(this, nameof(Search_FreeTextAsync));
      TaskResult<SearchResult> taskResult = gRpcActive
        ? await GrpcAsync(a => a.SearchFreeText(query, State), parameters, nameof(Search_FreeTextAsync))
        : await WcfUnifyAsync(a => a.SearchFreeTextAsync(query), parameters, nameof(Search_FreeTextAsync));
      return taskResult.ToHierarchyProviderResult<SearchResult>(parameters());
    }

    public async Task<HierarchyProviderResult<List<ResultBuckets>>> Search_TermsAggregationAsync(SearchQuery query, List<NamedField> fields)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => query, () => fields);
      using var psw = StartStopWatch(this, nameof(Search_TermsAggregationAsync));
      TaskResult<List<ResultBuckets>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.SearchTermsAggregation(query, fields, State), parameters, nameof(Search_TermsAggregationAsync))
        : await WcfUnifyAsync(a => a.SearchTermsAggregationAsync(query, fields), parameters, nameof(Search_TermsAggregationAsync));
      return taskResult.ToHierarchyProviderResult<List<ResultBuckets>>(parameters());
    }

    public async Task<HierarchyProviderResult<List<TreeItem>>> Search_FreeTextLevelAsync(SearchQuery query, int level)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => query, () => level);
      using var psw = StartStopWatch(this, nameof(Search_FreeTextLevelAsync));
      TaskResult<List<TreeItem>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.SearchFreeTextLevel(query, level, State), parameters, nameof(Search_FreeTextLevelAsync))
        : await WcfUnifyAsync(a => a.SearchFreeTextLevelAsync(query, level), parameters, nameof(Search_FreeTextLevelAsync));
      return taskResult.ToHierarchyProviderResult<List<TreeItem>>(parameters());
    }

    public async Task<HierarchyProviderResult<List<SearchResultFormat>>> Search_FreeTextFormatsAsync(SearchQuery query)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => query);
      using var psw = StartStopWatch(this, nameof(Search_FreeTextFormatsAsync));
      TaskResult<List<SearchResultFormat>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.SearchFreeTextFormats(query, State), parameters, nameof(Search_FreeTextFormatsAsync))
        : await WcfUnifyAsync(a => a.SearchFreeTextFormatsAsync(query), parameters, nameof(Search_FreeTextFormatsAsync));
      return taskResult.ToHierarchyProviderResult<List<SearchResultFormat>>(parameters());
    }

    public async Task<HierarchyProviderResult<SearchResultCustom>> Search_FreeTextCustomAsync(SearchQuery query, List<string> names)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => query, () => names);
      using var psw = StartStopWatch(this, nameof(Search_FreeTextCustomAsync));
      TaskResult<SearchResultCustom> taskResult = gRpcActive
        ? await GrpcAsync(a => a.SearchFreeTextCustom(query, names, State), parameters, nameof(Search_FreeTextCustomAsync))
        : await WcfUnifyAsync(a => a.SearchFreeTextCustomAsync(query, names), parameters, nameof(Search_FreeTextCustomAsync));
      return taskResult.ToHierarchyProviderResult<SearchResultCustom>(parameters());
    }

    // Hash search, "did you mean" and search as you type: the gRPC contract has no such operations; the UnifyWCF service has them,
    // through the contract IUnifyWcfSearch and its proxy.
    private UnifyWcfSearch _unifyWcfSearch;
    private UnifyWcf _unifyWcfSearchFor;

    /// <summary>The search proxy for the current UnifyWcf proxy (same configuration, user and token; made again when the WCF proxies are).</summary>
    private UnifyWcfSearch UnifyWcfSearch
    {
      get
      {
        if (UnifyWcf == null)
          InitializeWcf();
        if (_unifyWcfSearch == null || !ReferenceEquals(_unifyWcfSearchFor, UnifyWcf))
        {
          _unifyWcfSearch = new UnifyWcfSearch(Configuration, _log, nameof(HierarchyProvider), AllowFactoryCache, ImpersonationUser, _state?.BearerToken?.Token);
          _unifyWcfSearchFor = UnifyWcf;
        }
        return _unifyWcfSearch;
      }
    }

    /// <summary>Documents whose file has the given hash (UnifyWCF HashSearch), one page; the unique hash left out when asked.</summary>
    public async Task<HierarchyProviderResult<SearchResult>> Search_HashAsync(string uniqueHash, string versionIndependentHash, bool excludeUniqueHash, int page, int pageSize, HierarchySiteType siteType = HierarchySiteType.NotSet)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => uniqueHash, () => versionIndependentHash, () => excludeUniqueHash, () => page, () => pageSize, () => siteType);
      using var psw = StartStopWatch();
      TaskResult<SearchResult> taskResult = await WcfCallAsync(() => UnifyWcfSearch.Channel,
        c => c.HashSearchAsync(uniqueHash, versionIndependentHash, excludeUniqueHash, page, pageSize, siteType), parameters, nameof(Search_HashAsync));
      return taskResult.ToHierarchyProviderResult(parameters());
    }

    /// <summary>"Did you mean" suggestions for a search word (UnifyWCF DoFulltextDidYouMeanSearch); the word is in the result's parameters as "searchTerm".</summary>
    public async Task<HierarchyProviderResult<List<SearchSuggestion>>> Search_DoFulltextDidYouMeanSearchAsync(string searchTerm)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => searchTerm);
      using var psw = StartStopWatch();
      TaskResult<List<SearchSuggestion>> taskResult = await WcfCallAsync(() => UnifyWcfSearch.Channel,
        c => c.DoFulltextDidYouMeanSearchAsync(searchTerm), parameters, nameof(Search_DoFulltextDidYouMeanSearchAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<SearchSuggestion>, List<SearchSuggestion>>(a => a ?? new List<SearchSuggestion>(), parameters());
    }

    /// <summary>Search-as-you-type suggestions for a search (UnifyWCF DoFulltextSearchAsYouType); the search is in the result's parameters as "searchUri".</summary>
    public async Task<HierarchyProviderResult<List<SearchSuggestion>>> Search_DoFulltextSearchAsYouTypeAsync(SearchURI searchUri, List<SearchParameter> searchParams)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => searchUri, () => searchParams);
      using var psw = StartStopWatch();
      TaskResult<List<SearchSuggestion>> taskResult = await WcfCallAsync(() => UnifyWcfSearch.Channel,
        c => c.DoFulltextSearchAsYouTypeAsync(searchUri, searchParams), parameters, nameof(Search_DoFulltextSearchAsYouTypeAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<SearchSuggestion>, List<SearchSuggestion>>(a => a ?? new List<SearchSuggestion>(), parameters());
    }

    /// <summary>
    /// Applies one key/value pair of Search_ConvertUri (HierarchyProvider.SearchUriAndRights.cs) to <paramref name="searchQuery"/>; throws naming
    /// <paramref name="label"/> when the pair cannot be applied, which Search_ConvertUri turns into a failed result. The keys are those
    /// of 065's SearchSuggestionProvider.defaultSearchSuggestionProvider, which builds the same one-hit query from the same kind of
    /// filters: "SearchText", "AdvancedSearchText" and "&lt;searchType&gt;.&lt;FieldCommonName&gt;[.&lt;TypeEnum&gt;]", the field resolved through
    /// the list of all form fields (the cache); values are parsed and the document restriction is built as there.
    /// </summary>
    private static async Task Search_ConvertUri_Parse(string key, string value, string label, SearchQuery searchQuery, IAllFormFieldsCache cache)
    {
      if (string.Equals(key, "SearchText", StringComparison.OrdinalIgnoreCase))
      {
        searchQuery.SearchText = value;
        return;
      }
      if (string.Equals(key, "AdvancedSearchText", StringComparison.OrdinalIgnoreCase))
      {
        if (!bool.TryParse(value, out var advanced))
          throw new FormatException($"{label}: failed to parse AdvancedSearchText='{value}' to Boolean");
        searchQuery.AdvancedSearchText = advanced;
        return;
      }
      if (!key.Contains('.'))
        throw new ArgumentException($"{label}: unknown key='{key}'");

      string[] parts = key.Split('.');
      if (parts.Length > 3)
        throw new ArgumentException($"{label}: unknown split for key='{key}'");
      string searchType = parts[0].Trim(), fieldCommonName = parts[1].Trim();
      if (searchType.Length == 0 || fieldCommonName.Length == 0)
        throw new ArgumentException($"{label}: search type or field common name is empty");

      FormField formField = (await cache.GetAllFormFieldsCached()).FirstOrDefault(f => string.Equals(f.FieldCommonName, fieldCommonName, StringComparison.OrdinalIgnoreCase)
                                                                                        && f.FieldDescriptions != null && f.FieldDescriptions.Count > 0);
      if (formField == null)
        throw new ArgumentException($"{label}: no field with the CommonName='{fieldCommonName}'");
      // A missing or unknown third part falls back to the field's own type.
      if (parts.Length != 3 || !Enum.TryParse(parts[2].Trim(), out TypeEnum typeEnum))
        typeEnum = formField.FieldDescriptions.First().FieldType;

      var param = new SearchParam
      {
        CommonName = fieldCommonName, Occurance = SearchOccurance.Must, Operator = SearchOperator.Equal, ValType = SearchParam.FromTypeEnum(typeEnum), Values = value,
        NodeType = string.Equals(searchType, "AllNodes", StringComparison.OrdinalIgnoreCase) ? SearchNodeType.AllNodes : SearchNodeType.Store
      };
      if (typeEnum == TypeEnum.Decimal)
        param.Values = decimal.TryParse(value, out var number) ? number : throw new FormatException($"{label}: failed to parse value='{value}' to decimal");
      else if (typeEnum == TypeEnum.DateTime)
        param.Values = DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : throw new FormatException($"{label}: failed to parse value='{value}' to DateTime");

      // A "DOC" field restricts the query to documents, once however many such keys come.
      if (string.Equals(searchType, "DOC", StringComparison.OrdinalIgnoreCase)
          && searchQuery.Parameters?.Any(p => p.CommonName == SearchParam.CommonNameItemType) != true)
        searchQuery.AddSearchParam(new SearchParam
        {
          CommonName = SearchParam.CommonNameItemType, Occurance = SearchOccurance.Must, Operator = SearchOperator.Equal, ValType = Nornenia.Unify.Common.Search.ValueType.Numeric, Values = ItemType.Document
        });
      searchQuery.AddSearchParam(param);
    }
  }

  // ---------------------------------------------------------------- Reminder
  public partial class HierarchyProvider
  {
    public async Task<HierarchyProviderResult<int>> Reminder_CreateUpdateAsync(Reminder toCreateUpdate)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => toCreateUpdate);
      using var psw = StartStopWatch(this, nameof(Reminder_CreateUpdateAsync));
      TaskResult<int> taskResult = gRpcActive
        ? await GrpcAsync(a => a.CreateUpdateReminder(toCreateUpdate, State), parameters, nameof(Reminder_CreateUpdateAsync))
        : await WcfUnifyAsync(a => a.CreateUpdateReminderAsync(toCreateUpdate), parameters, nameof(Reminder_CreateUpdateAsync));
      return taskResult.ToHierarchyProviderResult<int>(parameters());
    }

    /// <summary>Deletes the reminder with its dependent objects (its notification message) on the server.</summary>
    public async Task<HierarchyProviderResult> Reminder_DeleteAsync(Reminder reminder)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => reminder);
      using var psw = StartStopWatch(this, nameof(Reminder_DeleteAsync));
      if (reminder?.ReminderID == null)
        return new HierarchyProviderResult(TaskResultTools.NewFailureTaskResult(new ArgumentException("The reminder has no ReminderID.", nameof(reminder))), parameters());
      int reminderId = reminder.ReminderID.Value;
      TaskResult taskRes = gRpcActive
        ? await GrpcAsync(a => a.DeleteReminder(reminderId, true, State), parameters, nameof(Reminder_DeleteAsync))
        : await WcfUnifyAsync(a => a.DeleteReminderAsync(reminderId, true), parameters, nameof(Reminder_DeleteAsync));
      return new HierarchyProviderResult(taskRes, parameters());
    }

    /// <summary>
    /// Removes the server-side notification (mail) message of a stored reminder before it is saved again (the Outlook
    /// task/calendar entries are the client's). A reminder without a notification message has nothing to delete.
    /// </summary>
    public async Task<HierarchyProviderResult> Reminder_DeleteTaskCalendarNotificationAsync(Reminder reminder)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => reminder);
      using var psw = StartStopWatch(this, nameof(Reminder_DeleteTaskCalendarNotificationAsync));
      if (!Guid.TryParse(reminder?.NotificationMessageID, out Guid messageGuid))
        return new HierarchyProviderResult(TaskResultTools.NewSuccessTaskResult(), parameters());
      TaskResult taskRes = gRpcActive
        ? await GrpcAsync(a => a.DeleteNotificationMessage(messageGuid, State), parameters, nameof(Reminder_DeleteTaskCalendarNotificationAsync))
        : await WcfUnifyAsync(a => a.DeleteNotificationMessageAsync(messageGuid), parameters, nameof(Reminder_DeleteTaskCalendarNotificationAsync));
      return new HierarchyProviderResult(taskRes, parameters());
    }

    public async Task<HierarchyProviderResult<List<Reminder>>> Reminder_GetAsync(IEnumerable<string> itemURIs, bool itemIncludeSubtree = false,
      int? creatorId = null, int? recipientUserId = null, int? recipientGroupId = null, DateTime? reminderDateFrom = null,
      Reminder.FillOptions fillOptions = Reminder.FillOptions.FillUser, Reminder.CustomFilter filter = Reminder.CustomFilter.None)
    {
      List<string> uris = itemURIs?.ToList() ?? new List<string>();
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => uris, () => itemIncludeSubtree, () => creatorId, () => recipientUserId,
        () => recipientGroupId, () => reminderDateFrom, () => fillOptions, () => filter);
      using var psw = StartStopWatch(this, nameof(Reminder_GetAsync));
      TaskResult<List<Reminder>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetRemindersMultiItemUri(uris, creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemIncludeSubtree, fillOptions, filter, State), parameters, nameof(Reminder_GetAsync))
        : await WcfUnifyAsync(a => a.GetRemindersMultiItemUriAsync(uris, creatorId, recipientUserId, recipientGroupId, reminderDateFrom, itemIncludeSubtree, fillOptions, filter), parameters, nameof(Reminder_GetAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<Reminder>, List<Reminder>>(a => a ?? new List<Reminder>(), parameters());
    }

    public async Task<HierarchyProviderResult<List<Reminder>>> Reminder_GetAsync(int? creatorId = null, int? recipientUserId = null,
      int? recipientGroupId = null, DateTime? reminderDateFrom = null, ItemURI itemUri = null, bool itemIncludeSubtree = false,
      Reminder.FillOptions fillOptions = Reminder.FillOptions.FillUser, Reminder.CustomFilter filter = Reminder.CustomFilter.None)
    {
      string uri = itemUri;
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => creatorId, () => recipientUserId, () => recipientGroupId,
        () => reminderDateFrom, () => uri, () => itemIncludeSubtree, () => fillOptions, () => filter);
      using var psw = StartStopWatch(this, nameof(Reminder_GetAsync));
      TaskResult<List<Reminder>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetReminders(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, uri, itemIncludeSubtree, fillOptions, filter, State), parameters, nameof(Reminder_GetAsync))
        : await WcfUnifyAsync(a => a.GetRemindersAsync(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, uri, itemIncludeSubtree, fillOptions, filter), parameters, nameof(Reminder_GetAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<Reminder>, List<Reminder>>(a => a ?? new List<Reminder>(), parameters());
    }

    /// <summary>The reminders of the item that are active for the current user (the server knows the user from the call).</summary>
    public async Task<HierarchyProviderResult<List<Reminder>>> Reminder_GetActiveForUserAndItemURIAsync(ItemURI itemURI)
    {
      string uri = itemURI;
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => uri);
      using var psw = StartStopWatch(this, nameof(Reminder_GetActiveForUserAndItemURIAsync));
      TaskResult<List<Reminder>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetRemindersActiveForItemUri(uri, Reminder.FillOptions.FillUser, Reminder.CustomFilter.None, State), parameters, nameof(Reminder_GetActiveForUserAndItemURIAsync))
        : await WcfUnifyAsync(a => a.GetRemindersActiveForItemUriAsync(uri, Reminder.FillOptions.FillUser, Reminder.CustomFilter.None), parameters, nameof(Reminder_GetActiveForUserAndItemURIAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<Reminder>, List<Reminder>>(a => a ?? new List<Reminder>(), parameters());
    }

    /// <summary>
    /// The reminders of the item that the current user created (for himself or other recipients): the reminders the
    /// user edits in the reminder dialog (003 AddReminder), in contrast to the ones active for him as recipient.
    /// </summary>
    public async Task<HierarchyProviderResult<List<Reminder>>> Reminder_GetActiveFromUserAndItemURIAsync(ItemURI itemURI)
    {
      int currentUserId = await this.GetCurrentUserIdOrAnonymous();
      return await Reminder_GetAsync(creatorId: currentUserId, itemUri: itemURI);
    }

    public async Task<HierarchyProviderResult<int>> Reminder_GetCountAsync(int? creatorId = null, int? recipientUserId = null,
      int? recipientGroupId = null, DateTime? reminderDateFrom = null, ItemURI itemUri = null, bool itemIncludeSubtree = false)
    {
      string uri = itemUri;
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => creatorId, () => recipientUserId, () => recipientGroupId,
        () => reminderDateFrom, () => uri, () => itemIncludeSubtree);
      using var psw = StartStopWatch(this, nameof(Reminder_GetCountAsync));
      TaskResult<int> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetRemindersCount(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, uri, itemIncludeSubtree, State), parameters, nameof(Reminder_GetCountAsync))
        : await WcfUnifyAsync(a => a.GetRemindersCountAsync(creatorId, recipientUserId, recipientGroupId, reminderDateFrom, uri, itemIncludeSubtree), parameters, nameof(Reminder_GetCountAsync));
      return taskResult.ToHierarchyProviderResult<int>(parameters());
    }

    /// <summary>
    /// The iCal subscription link of the current user's reminders and/or of a search (BuildToken). With useWcfWorkaround,
    /// a link the WCF server does not fill in is built from the calendar endpoint of the core API (CoreUrl, /api/v1/cals).
    /// </summary>
    public async Task<HierarchyProviderResult<string>> Reminder_GetAsCalendarAsync(bool includeReminders = false, int searchformId = 0, string searchCommonName = null,
      Dictionary<string, object> searchFields = null, SearchQuery searchQuery = null, bool useWcfWorkaround = true)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => includeReminders, () => searchformId, () => searchCommonName,
        () => searchFields, () => searchQuery, () => useWcfWorkaround);
      using var psw = StartStopWatch(this, nameof(Reminder_GetAsCalendarAsync));
      bool searchLoadItems = searchformId != 0 || searchQuery != null || searchFields != null;
      bool viaGrpc = gRpcActive;
      TaskResult<BuildTokenResult> taskResult = viaGrpc
        ? await GrpcAsync(a => a.BuildToken(0, includeReminders, searchformId, searchCommonName, searchLoadItems, null, null, searchFields, searchQuery, State), parameters, nameof(Reminder_GetAsCalendarAsync))
        : await WcfUnifyAsync(a => a.BuildTokenAsync(0, includeReminders, searchformId, searchCommonName, searchLoadItems, null, null, searchFields, searchQuery), parameters, nameof(Reminder_GetAsCalendarAsync));
      string coreUrl = Configuration?.CurrentEnvironment?.CoreUrl;
      return taskResult.ToHierarchyProviderResult<string, BuildTokenResult>(r =>
        !string.IsNullOrEmpty(r.GetCalendar) || viaGrpc || !useWcfWorkaround || string.IsNullOrEmpty(coreUrl) || string.IsNullOrEmpty(r.Token)
          ? r.GetCalendar
          : coreUrl.TrimEnd('/') + "/api/v1/cals?calToken=" + Uri.EscapeDataString(r.Token), parameters());
    }
  }

  // ---------------------------------------------------------------- Template
  public partial class HierarchyProvider
  {
    public async Task<HierarchyProviderResult<TemplateRenderResult>> Template_RenderAsync(TemplateContext context)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => context);
      using var psw = StartStopWatch(this, nameof(Template_RenderAsync));
      TaskResult<TemplateRenderResult> taskResult = gRpcActive
        ? await GrpcAsync(a => a.Template_RenderAsync(context, State), parameters, nameof(Template_RenderAsync))
        : await WcfUnifyAsync(a => a.Template_RenderAsync(context), parameters, nameof(Template_RenderAsync));
      return taskResult.ToHierarchyProviderResult<TemplateRenderResult>(parameters());
    }

    public async Task<HierarchyProviderResult<bool>> Template_AddAsync(string id, string culture, string data)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id, () => culture);
      using var psw = StartStopWatch(this, nameof(Template_AddAsync));
      TaskResult<bool> taskResult = await WcfGrpcAsync(a => a.TemplateAddAsync(id, culture, data), a => a.TemplateAddAsync(id, culture, data, State), parameters, nameof(Template_AddAsync));
      return taskResult.ToHierarchyProviderResult<bool>(parameters());
    }

    public async Task<HierarchyProviderResult<Template>> Template_GetAsync(string id, string culture, TemplateGetOptions options = TemplateGetOptions.None)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id, () => culture, () => options);
      using var psw = StartStopWatch(this, nameof(Template_GetAsync));
      TaskResult<Template> taskResult = await WcfGrpcAsync(a => a.TemplateGetAsync(id, culture, options), a => a.TemplateGetAsync(id, culture, options, State), parameters, nameof(Template_GetAsync));
      return taskResult.ToHierarchyProviderResult<Template>(parameters());
    }

    public async Task<HierarchyProviderResult<List<string>>> Template_ListAsync()
    {
      using var psw = StartStopWatch(this, nameof(Template_ListAsync));
      TaskResult<List<string>> taskResult = await WcfGrpcAsync(a => a.TemplateListAsync(), a => a.TemplateListAsync(State), null, nameof(Template_ListAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<string>, List<string>>(a => a ?? new List<string>());
    }

    public async Task<HierarchyProviderResult<List<string>>> Template_ListCulturesAsync(string id)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id);
      using var psw = StartStopWatch(this, nameof(Template_ListCulturesAsync));
      TaskResult<List<string>> taskResult = await WcfGrpcAsync(a => a.TemplateListCulturesAsync(id), a => a.TemplateListCulturesAsync(id, State), parameters, nameof(Template_ListCulturesAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<string>, List<string>>(a => a ?? new List<string>(), parameters());
    }

    public async Task<HierarchyProviderResult<bool>> Template_ExistsAsync(string id, string culture)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id, () => culture);
      using var psw = StartStopWatch(this, nameof(Template_ExistsAsync));
      TaskResult<bool> taskResult = await WcfGrpcAsync(a => a.TemplateExistsAsync(id, culture), a => a.TemplateExistsAsync(id, culture, State), parameters, nameof(Template_ExistsAsync));
      return taskResult.ToHierarchyProviderResult<bool>(parameters());
    }

    public async Task<HierarchyProviderResult<bool>> Template_DeleteAsync(string id, string culture = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id, () => culture);
      using var psw = StartStopWatch(this, nameof(Template_DeleteAsync));
      TaskResult<bool> taskResult = await WcfGrpcAsync(a => a.TemplateDeleteAsync(id, culture), a => a.TemplateDeleteAsync(id, culture, State), parameters, nameof(Template_DeleteAsync));
      return taskResult.ToHierarchyProviderResult<bool>(parameters());
    }

    public async Task<HierarchyProviderResult<bool>> Template_UpdateAsync(string id, string culture, string data)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => id, () => culture);
      using var psw = StartStopWatch(this, nameof(Template_UpdateAsync));
      TaskResult<bool> taskResult = await WcfGrpcAsync(a => a.TemplateUpdateAsync(id, culture, data), a => a.TemplateUpdateAsync(id, culture, data, State), parameters, nameof(Template_UpdateAsync));
      return taskResult.ToHierarchyProviderResult<bool>(parameters());
    }
  }

  // ---------------------------------------------------------------- FolderTemplate (NorneniaWCF only: the gRPC contract has no folder template operation)
  public partial class HierarchyProvider
  {
    public async Task<HierarchyProviderResult<Dictionary<string, int>>> GetFolderTemplateLimits()
    {
      using var psw = StartStopWatch(this, nameof(GetFolderTemplateLimits));
      TaskResult<Dictionary<string, int>> taskResult = await WcfAsync(a => a.GetFolderTemplateLimitsAsync(), null, nameof(GetFolderTemplateLimits));
      return taskResult.ToHierarchyProviderResultNotNull<Dictionary<string, int>, Dictionary<string, int>>(a => a ?? new Dictionary<string, int>());
    }

    public async Task<HierarchyProviderResult<FolderTemplateResult>> GetFolderTemplates(FolderTemplateFilter filter)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => filter);
      using var psw = StartStopWatch(this, nameof(GetFolderTemplates));
      TaskResult<FolderTemplateResult> taskResult = await WcfAsync(a => a.GetFolderTemplatesAsync(filter), parameters, nameof(GetFolderTemplates));
      return taskResult.ToHierarchyProviderResult<FolderTemplateResult>(parameters());
    }

    public async Task<HierarchyProviderResult<FolderTemplateResult>> CreateFolderTemplate(FolderTemplate template, FolderTemplateReadBackSettings? readBack = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => template, () => readBack);
      using var psw = StartStopWatch(this, nameof(CreateFolderTemplate));
      TaskResult<FolderTemplateResult> taskResult = await WcfAsync(a => a.CreateFolderTemplateAsync(template, readBack), parameters, nameof(CreateFolderTemplate));
      return taskResult.ToHierarchyProviderResult<FolderTemplateResult>(parameters());
    }

    public async Task<HierarchyProviderResult<FolderTemplateResult>> UpdateFolderTemplate(FolderTemplate template, FolderTemplateReadBackSettings? readBack = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => template, () => readBack);
      using var psw = StartStopWatch(this, nameof(UpdateFolderTemplate));
      TaskResult<FolderTemplateResult> taskResult = await WcfAsync(a => a.UpdateFolderTemplateAsync(template, readBack), parameters, nameof(UpdateFolderTemplate));
      return taskResult.ToHierarchyProviderResult<FolderTemplateResult>(parameters());
    }

    public async Task<HierarchyProviderResult<FolderTemplateResult>> DeleteFolderTemplate(Guid folderTemplateId, FolderTemplateReadBackSettings? readBack = null)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => folderTemplateId, () => readBack);
      using var psw = StartStopWatch(this, nameof(DeleteFolderTemplate));
      TaskResult<FolderTemplateResult> taskResult = await WcfAsync(a => a.DeleteFolderTemplateAsync(folderTemplateId, readBack), parameters, nameof(DeleteFolderTemplate));
      return taskResult.ToHierarchyProviderResult<FolderTemplateResult>(parameters());
    }
  }
}
