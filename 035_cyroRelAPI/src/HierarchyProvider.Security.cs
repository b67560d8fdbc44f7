/*
 * Sets a security rule and its assigned rights on one repository item through a single WCF call.
 * The whole method is timed by a stopwatch that is disposed on return, and it logs the item URI
 * before the call and the converted result after it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.API.Service;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API;
using NorneniaStopWatch = Nornenia.Unify.Common.NorneniaStopWatch; // the global namespace NorneniaStopWatch (032) hides the type
public partial class HierarchyProvider
{
    public async Task<HierarchyProviderResult> Security_RepositorySetSecurityRuleAsync(string itemUri, SecurityRule rule, List<AssignedRights> rights)
    {
        using NorneniaStopWatch psw = StartStopWatch("Security_RepositorySetSecurityRuleAsync");
        // This is a local function rather than a value, so each caller builds a fresh collection
        // that holds only the item URI.
        NameValueCollectionEx Properties() => new NameValueCollectionEx { { "itemUri", itemUri } };
        _log.MyDebug(Properties, methodName: "Security_RepositorySetSecurityRuleAsync");
        HierarchyProviderResult result = (await WcfAsync(client => client.RepositorySetSecurityRuleAsync(itemUri, rule, rights), Properties, "Security_RepositorySetSecurityRuleAsync")).ToHierarchyProviderResult(Properties());
        _log.MyDebug(() => result, "", "Security_RepositorySetSecurityRuleAsync");
        return result;
    }
}
