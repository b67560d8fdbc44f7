/*
 * Defines the payloads sent for approval lifecycle events. An abstract base holds the approval
 * result and an Action tag, and each subclass sets that tag in its constructor; the response and
 * close events also carry the approver result or the final status. FromJson rebuilds a payload
 * from JSON that carries type names, and a binder checks every named type against a fixed set of
 * accepted types.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using cyroRel.Web.Hooks.Common.Abstractions;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models;


[ExcludeFromCodeCoverage]
public abstract class ApprovalWebData : IWebHookPayloadData, IWebEventData
{
    /// <summary>
    /// StringEnumConverter writes the tag by member name. The protected setter leaves the choice to
    /// subclass constructors; otherwise the tag keeps its default value.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ActionName Action { get; protected set; } = default(ActionName);
    public ApprovalResultDTO Approval { get; }

    public ApprovalWebData(ApprovalResultDTO approval)
    {
        Approval = approval;
    }

    /// <summary>
    /// The declared type is abstract, so TypeNameHandling.All is what lets a $type property pick
    /// the concrete subclass. Each type name read is resolved through PayloadTypeBinder.
    /// </summary>
    public static ApprovalWebData FromJson(string json) => JsonConvert.DeserializeObject<ApprovalWebData>(json, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All, SerializationBinder = new PayloadTypeBinder() });

    private sealed class PayloadTypeBinder : DefaultSerializationBinder
    {
        public override Type BindToType(string? assemblyName, string typeName)
        {
            // The default binder turns the name into a Type first, and only the resolved type is
            // checked.
            var type = base.BindToType(assemblyName, typeName);
            if (!IsAllowed(type))
                throw new JsonSerializationException($"Type '{typeName}' is not allowed in the payload.");
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            // An array is judged by its element type, so string[] passes because string does.
            if (type.IsArray)
                return IsAllowed(type.GetElementType()!);
            // A closed generic passes only if its definition and every type argument pass. For
            // DateTime?, both Nullable<> and DateTime are accepted below.
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
                return IsAllowed(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
            // Any type in an "cyroRel." namespace is accepted whatever assembly it comes from.
            if (type.Namespace?.StartsWith("cyroRel.", StringComparison.Ordinal) == true || type == typeof(Uri))
                return true;
            // Apart from the cases above, only types from the assembly that holds object are
            // considered; a type from any other assembly is refused here.
            if (type.Assembly != typeof(object).Assembly)
                return false;
            // Within that core assembly, primitives, enums, string and the listed value types
            // pass, as does anything in the two generic collection namespaces. Open Nullable<> is
            // listed so that nullable value types clear the generic check.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
                || type == typeof(Guid) || type == typeof(Nullable<>)
                || type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections.ObjectModel";
        }
    }
}

[ExcludeFromCodeCoverage]
public class ApprovalCancelledWebData : ApprovalWebData
{
    public ApprovalCancelledWebData(ApprovalResultDTO approval) : base(approval)
    {
        // The base constructor has already stored the approval, so only the tag is set here; the
        // other event subclasses follow the same pattern.
        Action = ActionName.Cancel;
    }
}

[ExcludeFromCodeCoverage]
public class ApprovalResumedWebData : ApprovalWebData
{
    public ApprovalResumedWebData(ApprovalResultDTO approval) : base(approval)
    {
        Action = ActionName.Resume;
    }
}

[ExcludeFromCodeCoverage]
public class ApprovalSuspendedWebData : ApprovalWebData
{
    public ApprovalSuspendedWebData(ApprovalResultDTO approval) : base(approval)
    {
        Action = ActionName.Suspend;
    }
}

[ExcludeFromCodeCoverage]
public class ApprovalCreatedWebData : ApprovalWebData
{
    public ApprovalCreatedWebData(ApprovalResultDTO approval) : base(approval)
    {
        Action = ActionName.Create;
    }
}

[ExcludeFromCodeCoverage]
public class ApproverRespondedWebData : ApprovalWebData
{
    /// <summary>
    /// The single approver result that this response event is about, next to the whole approval in
    /// Approval.
    /// </summary>
    public ApproverResultDTO Approver { get; }

    public ApproverRespondedWebData(ApprovalResultDTO approval, ApproverResultDTO approver) : base(approval)
    {
        Action = ActionName.Response;
        Approver = approver;
    }
}

[ExcludeFromCodeCoverage]
public class ApprovalClosedWebData : ApprovalWebData
{
    /// <summary>
    /// Nullable, yet the only constructor always fills it; it is written by name like Action.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ApprovalStatus? ApprovalStatus { get; }

    public ApprovalClosedWebData(ApprovalResultDTO approval, ApprovalStatus approvalStatus) : base(approval)
    {
        Action = ActionName.Closed;
        ApprovalStatus = approvalStatus;
    }
}
