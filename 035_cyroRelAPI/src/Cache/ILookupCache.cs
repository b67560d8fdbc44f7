/*
 * Declares a disposable cache of repository lookup data. It holds field lists, string maps keyed
 * by repository, keyword and parent keyword, and object maps keyed by repository and lookup
 * options, each with a Get and Set pair.
 */
using System;
using System.Collections.Generic;
using HierarchyCommon;
using Nornenia.API;
namespace cyroRel.API.Cache
{
    public interface ILookupCache : IDisposable
    {
        (bool hasValue, List<RepositoryField> value) GetFields(int repositoryId);

        List<RepositoryField> SetFields(int repositoryId, List<RepositoryField> values);

        List<Dictionary<string, string>> SetStringMap(int lookupRepositoryID, string keyword, string parentKeyword, List<Dictionary<string, string>> values);

        (bool hasValue, List<Dictionary<string, string>> value) GetStringMap(int lookupRepositoryID, string keyword, string parentKeyword);

        List<Dictionary<string, object>> SetMap(int repositoryId, LookupOptionsWithFilters lookupOptions, List<Dictionary<string, object>> values);

        (bool hasValue, List<Dictionary<string, object>> value) GetMap(int repositoryId, LookupOptionsWithFilters lookupOptions);

        void Reset(int lookupRepositoryID);

        void Reset();
    }
}
