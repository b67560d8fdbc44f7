/*
 * Implements the security operations of IHierarchyProviderInternal on HierarchyProvider by
 * forwarding each call to a remote service client. Each method starts a stopwatch named after
 * itself and debug-logs its arguments. It then sends the call through GrpcAsync or WcfAsync,
 * converts the response with ToHierarchyProviderResult, and logs and returns the result. Five
 * methods pick the transport from gRpcActive, while the rule-order and rule-set methods always use
 * WcfAsync. All seven are explicit interface implementations, so callers can reach them only
 * through an IHierarchyProviderInternal reference.
 */
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.Common;
using cyroRel.Registry.Win32;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;
using Nornenia.Security;
using Nornenia.Unify.Common;

// ReSharper disable once CheckNamespace
namespace cyroRel.API;

public partial class HierarchyProvider
{
    #region ISecurityProvider

    /// <inheritdoc />
    async Task<HierarchyProviderResult> IHierarchyProviderInternal.Security_RepositoryReevaluateFormatRuleSecurityAsync(string itemUri, int formatId)
    {
        // With `using var`, the stopwatch is disposed when the method returns, so its span covers
        // the awaited remote call and the result conversion.
        using var stopwatch = StartStopWatch(nameof(Security_RepositoryReevaluateFormatRuleSecurityAsync));
        // The log payload is passed as a lambda, so the name/value collection is built only if
        // MyDebug invokes the delegate.
        Extensions.MyDebug(_log, () => new NameValueCollectionEx
        {
            { nameof(itemUri), itemUri },
            { nameof(formatId), formatId }
        });

        // Declared without a value because each branch below assigns it; definite-assignment
        // checking rejects any new branch that leaves it unset.
        HierarchyProviderResult result;
        // gRpcActive alone decides the transport. Both branches send the same arguments and
        // convert the response the same way, so a change to one branch normally needs the mirror
        // change in the other.
        if (gRpcActive)
        {
            // The first lambda receives the client and issues the remote call. The second supplies
            // the arguments as a name/value collection, and the string names the operation. All
            // three go to GrpcAsync, which decides when to use them.
            var response = await GrpcAsync(
                    async c => await c.Security_RepositoryReevaluateFormatRuleSecurityAsync_Action(itemUri, formatId),
                    () => new NameValueCollectionEx
                    {
                        { nameof(itemUri), itemUri },
                        { nameof(formatId), formatId }
                    },
                    nameof(Security_RepositoryReevaluateFormatRuleSecurityAsync));

            // The item URI and format id are passed again as context when the transport response
            // is turned into the value the interface returns.
            result = response.ToHierarchyProviderResult(new NameValueCollectionEx
                { { nameof(itemUri), itemUri }, { nameof(formatId), formatId } });
        }
        else
        {
            // WCF path: the same client method and arguments as the gRPC branch, routed through
            // WcfAsync instead.
            var response = await WcfAsync(
                    async c => await c.Security_RepositoryReevaluateFormatRuleSecurityAsync_Action(itemUri, formatId),
                    () => new NameValueCollectionEx
                    {
                        { nameof(itemUri), itemUri },
                        { nameof(formatId), formatId }
                    },
                    nameof(Security_RepositoryReevaluateFormatRuleSecurityAsync));

            result = response.ToHierarchyProviderResult(new NameValueCollectionEx
                { { nameof(itemUri), itemUri }, { nameof(formatId), formatId } });
        }

        // Logs the converted result, not the raw response, so the debug output matches what the
        // caller receives.
        Extensions.MyDebug(_log, () => result);
        return result;
    }

    /// <inheritdoc />
    async Task<HierarchyProviderResult> IHierarchyProviderInternal.Security_RepositoryReevaluateSecurityAsync(string itemUri)
    {
        // Same stopwatch, logging, transport choice and conversion sequence as the format-rule
        // method, with the item URI as the only argument.
        using var stopwatch = StartStopWatch(nameof(Security_RepositoryReevaluateSecurityAsync));
        Extensions.MyDebug(_log, () => new NameValueCollectionEx { { nameof(itemUri), itemUri } });

        HierarchyProviderResult result;
        if (gRpcActive)
        {
            var response = await GrpcAsync(
                    async c => await c.Security_RepositoryReevaluateSecurityAsync_Action(itemUri),
                    () => new NameValueCollectionEx { { nameof(itemUri), itemUri } },
                    nameof(Security_RepositoryReevaluateSecurityAsync));

            result = response.ToHierarchyProviderResult(new NameValueCollectionEx { { nameof(itemUri), itemUri } });
        }
        else
        {
            var response = await WcfAsync(
                    async c => await c.Security_RepositoryReevaluateSecurityAsync_Action(itemUri),
                    () => new NameValueCollectionEx { { nameof(itemUri), itemUri } },
                    nameof(Security_RepositoryReevaluateSecurityAsync));

            result = response.ToHierarchyProviderResult(new NameValueCollectionEx { { nameof(itemUri), itemUri } });
        }

        Extensions.MyDebug(_log, () => result);
        return result;
    }

    /// <inheritdoc />
    async Task<HierarchyProviderResult> IHierarchyProviderInternal.Security_RepositoryResetSecurityAsync(string itemUri)
    {
        // Reset follows the identical pattern; only the client method invoked differs from the
        // reevaluate call above.
        using var stopwatch = StartStopWatch(nameof(Security_RepositoryResetSecurityAsync));
        Extensions.MyDebug(_log, () => new NameValueCollectionEx { { nameof(itemUri), itemUri } });

        HierarchyProviderResult result;
        if (gRpcActive)
        {
            var response = await GrpcAsync(
                    async c => await c.Security_RepositoryResetSecurityAsync_Action(itemUri),
                    () => new NameValueCollectionEx { { nameof(itemUri), itemUri } },
                    nameof(Security_RepositoryResetSecurityAsync));

            result = response.ToHierarchyProviderResult(new NameValueCollectionEx { { nameof(itemUri), itemUri } });
        }
        else
        {
            var response = await WcfAsync(
                    async c => await c.Security_RepositoryResetSecurityAsync_Action(itemUri),
                    () => new NameValueCollectionEx { { nameof(itemUri), itemUri } },
                    nameof(Security_RepositoryResetSecurityAsync));

            result = response.ToHierarchyProviderResult(new NameValueCollectionEx { { nameof(itemUri), itemUri } });
        }

        Extensions.MyDebug(_log, () => result);
        return result;
    }

    /// <inheritdoc />
    async Task<HierarchyProviderResult> IHierarchyProviderInternal.Security_RepositorySetExtendedSecurityAsync(ExtendedAcl extendedAcl)
    {
        // The ExtendedAcl is logged and sent as one object, and that object is also the only
        // context handed to ToHierarchyProviderResult.
        using var stopwatch = StartStopWatch(nameof(Security_RepositorySetExtendedSecurityAsync));
        Extensions.MyDebug(_log, () => new NameValueCollectionEx { { nameof(extendedAcl), extendedAcl } });

        HierarchyProviderResult result;
        if (gRpcActive)
        {
            var response = await GrpcAsync(
                    async c => await c.Security_RepositorySetExtendedSecurityAsync_Action(extendedAcl),
                    () => new NameValueCollectionEx { { nameof(extendedAcl), extendedAcl } },
                    nameof(Security_RepositorySetExtendedSecurityAsync));

            result = response.ToHierarchyProviderResult(new NameValueCollectionEx { { nameof(extendedAcl), extendedAcl } });
        }
        else
        {
            var response = await WcfAsync(
                    async c => await c.Security_RepositorySetExtendedSecurityAsync_Action(extendedAcl),
                    () => new NameValueCollectionEx { { nameof(extendedAcl), extendedAcl } },
                    nameof(Security_RepositorySetExtendedSecurityAsync));

            result = response.ToHierarchyProviderResult(new NameValueCollectionEx { { nameof(extendedAcl), extendedAcl } });
        }

        Extensions.MyDebug(_log, () => result);
        return result;
    }

    /// <inheritdoc />
    async Task<HierarchyProviderResult<bool>> IHierarchyProviderInternal.Security_RepositorySetRulesOrder(string itemUri, List<int> ruleIdsInOrder)
    {
        // This operation has no gRPC branch: gRpcActive is not consulted, and the call always goes
        // through WcfAsync.
        using var stopwatch = StartStopWatch(nameof(Security_RepositorySetRulesOrder));
        Extensions.MyDebug(_log, () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(ruleIdsInOrder), ruleIdsInOrder } });

        // Unlike the other calls, this one invokes the client's Security_RepositorySetRulesOrder
        // directly rather than an _Action variant. The rule ids are forwarded as the list holds
        // them, so their order is the order sent.
        var response = await WcfAsync(
                async c => await c.Security_RepositorySetRulesOrder(itemUri, ruleIdsInOrder),
                () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(ruleIdsInOrder), ruleIdsInOrder } },
                nameof(Security_RepositorySetRulesOrder));

        // Conversion yields HierarchyProviderResult<bool>, the generic type this method declares,
        // rather than the plain result the other methods return.
        var result = response.ToHierarchyProviderResult(new NameValueCollectionEx
            { { nameof(itemUri), itemUri }, { nameof(ruleIdsInOrder), ruleIdsInOrder } });
        Extensions.MyDebug(_log, () => result);
        return result;

    }

    /// <inheritdoc />
    async Task<HierarchyProviderResult> IHierarchyProviderInternal.Security_RepositorySetSecurityAsync(string itemUri, List<AssignedRights> rights,
        bool overwriteChildAcls)
    {
        using var stopwatch = StartStopWatch(nameof(Security_RepositorySetSecurityAsync));
        Extensions.MyDebug(_log, () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(rights), rights }, { nameof(overwriteChildAcls), overwriteChildAcls } });

        // overwriteChildAcls is forwarded unchanged to the remote call and included in both the
        // log and the result context; this method does not interpret it.
        HierarchyProviderResult result;
        if (gRpcActive)
        {
            var response = await GrpcAsync(
                    async c => await c.Security_RepositorySetSecurityAsync_Action(itemUri, rights, overwriteChildAcls),
                    () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(rights), rights }, { nameof(overwriteChildAcls), overwriteChildAcls } },
                    nameof(Security_RepositorySetSecurityAsync));

            result = response.ToHierarchyProviderResult(new NameValueCollectionEx
                { { nameof(itemUri), itemUri }, { nameof(rights), rights }, { nameof(overwriteChildAcls), overwriteChildAcls } });
        }
        else
        {
            var response = await WcfAsync(
                    async c => await c.Security_RepositorySetSecurityAsync_Action(itemUri, rights, overwriteChildAcls),
                    () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(rights), rights }, { nameof(overwriteChildAcls), overwriteChildAcls } },
                    nameof(Security_RepositorySetSecurityAsync));

            result = response.ToHierarchyProviderResult(new NameValueCollectionEx
                { { nameof(itemUri), itemUri }, { nameof(rights), rights }, { nameof(overwriteChildAcls), overwriteChildAcls } });
        }

        Extensions.MyDebug(_log, () => result);
        return result;
    }

    /// <inheritdoc />
    async Task<HierarchyProviderResult> IHierarchyProviderInternal.Security_SetSecurityRuleAsync(string itemUri, SecurityRule? rule, List<AssignedRights>? rights)
    {
        // rule and rights are nullable here. They are logged and forwarded as given, and this
        // method performs no null check of its own.
        using var stopwatch = StartStopWatch(nameof(Security_SetSecurityRuleAsync));
        Extensions.MyDebug(_log, () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(rule), rule }, { nameof(rights), rights } });

        // Always goes over WCF through the client's Security_SetSecurityRuleXAsync.
        // ConfigureAwait(false) lets the code after this await resume without the captured
        // synchronization context, unlike the other methods here.
        var response = await WcfAsync(
                async c => await c.Security_SetSecurityRuleXAsync(itemUri, rule, rights),
                () => new NameValueCollectionEx { { nameof(itemUri), itemUri }, { nameof(rule), rule }, { nameof(rights), rights } },
                nameof(Security_SetSecurityRuleAsync))
            .ConfigureAwait(false);
        // Only itemUri is given as conversion context; rule and rights appear in the log and the
        // call but not here.
        var result = response.ToHierarchyProviderResult(new NameValueCollectionEx { { nameof(itemUri), itemUri } });
        // The result is wrapped in a name/value collection under the key "result" before logging,
        // whereas the other methods log the result object itself.
        Extensions.MyDebug(_log, () => new NameValueCollectionEx { { nameof(result), result } });
        return result;
    }

    #endregion
}
