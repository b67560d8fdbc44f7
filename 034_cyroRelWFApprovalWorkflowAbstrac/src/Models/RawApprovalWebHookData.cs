/*
 * Wraps a raw workflow lifecycle event together with the full approval result for the raw approval
 * webhook, and records the event's runtime type name so receivers can tell events apart. FromJson
 * reads these payloads back with type names enabled, and a binder applies the same acceptance
 * rules as for the approval event payloads.
 */
using cyroRel.Web.Hooks.Common.Abstractions;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class RawApprovalWebHookData : IWebHookPayloadData
{
    public string? WorkflowEvent { get; }
    public WorkflowLifecycleEvent? RawEvent { get; }
    public ApprovalResultDTO Approval { get; }

    public RawApprovalWebHookData(WorkflowLifecycleEvent? lifeCycleEvent, ApprovalResultDTO approvalResultDTO)
    {
        // GetType gives the runtime type, so a subclass of WorkflowLifecycleEvent reports its own
        // name; a null event leaves both WorkflowEvent and RawEvent null.
        WorkflowEvent = lifeCycleEvent?.GetType().Name;
        RawEvent = lifeCycleEvent;
        Approval = approvalResultDTO;
    }

    /// <summary>
    /// The declared type is concrete, but TypeNameHandling.All still lets $type choose a subtype
    /// for RawEvent and other members, and each one goes through PayloadTypeBinder.
    /// </summary>
    public static RawApprovalWebHookData FromJson(string json) =>
        JsonConvert.DeserializeObject<RawApprovalWebHookData>(json, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All, SerializationBinder = new PayloadTypeBinder() });

    private sealed class PayloadTypeBinder : DefaultSerializationBinder
    {
        public override Type BindToType(string? assemblyName, string typeName)
        {
            var type = base.BindToType(assemblyName, typeName);
            if (!IsAllowed(type))
                throw new JsonSerializationException($"Type '{typeName}' is not allowed in the payload.");
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
                return IsAllowed(type.GetElementType()!);
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
                return IsAllowed(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
            // Types from "cyroRel." namespaces and Uri are accepted from any assembly. Other types
            // must come from the core library.
            if (type.Namespace?.StartsWith("cyroRel.", StringComparison.Ordinal) == true || type == typeof(Uri))
                return true;
            // Uri and cyroRel. types have already passed at this point, so this refuses every
            // other type from outside the core assembly.
            if (type.Assembly != typeof(object).Assembly)
                return false;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
                || type == typeof(Guid) || type == typeof(Nullable<>)
                || type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections.ObjectModel";
        }
    }
}
