// Stand-in for the cyroRel.Core server's document services (UnifyWCF / NorneniaWCF): the SOAP dispatcher.
// One endpoint per contract; the request's Action names the operation, the parameters and the result go
// through DataContractSerializer with the contract's own types, the operation runs on an instance of the
// contract's operations class (partial, one file per area in Soap/) for the calling user.
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml;
using Nornenia.Unify.Common;

namespace cyroRel.Core.Soap;

/// <summary>
/// The operations of one service contract: the contract's operation descriptions by Action, each with
/// the method of the operations class of the same name (the contract's synchronous signature).
/// </summary>
public sealed class SoapDispatcher
{
    private sealed record Operation(OperationDescription Description, MethodInfo? Handler);

    private readonly Dictionary<string, Operation> operations = new(StringComparer.Ordinal);
    private readonly Type operationsType;

    public SoapDispatcher(Type contract, Type operationsType)
    {
        this.operationsType = operationsType;
        foreach (var description in ContractDescription.GetContract(contract).Operations)
        {
            var parameters = description.SyncMethod?.GetParameters().Select(p => p.ParameterType).ToArray()
                ?? description.Messages[0].Body.Parts.Select(p => p.Type).ToArray();
            var handler = operationsType.GetMethod(description.Name, BindingFlags.Public | BindingFlags.Instance, parameters);
            operations[description.Messages[0].Action] = new Operation(description, handler);
        }
        // A public method named after an operation must take the contract's parameters, else the operation would stay unserved.
        var mismatched = operationsType.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(m => operations.Values.Any(o => o.Description.Name == m.Name) && !operations.Values.Any(o => o.Handler == m))
            .Select(m => m.Name).ToList();
        if (mismatched.Count > 0)
            throw new InvalidOperationException($"{operationsType.Name}: {string.Join(", ", mismatched)} do not take the parameters of the {contract.Name} operation of that name.");
    }

    /// <summary>Names of the operations that have a handler (for the start log).</summary>
    public IEnumerable<string> Served => operations.Values.Where(o => o.Handler != null).Select(o => o.Description.Name).OrderBy(n => n);

    /// <summary>
    /// Answers one SOAP request: SOAP 1.2 with WS-Addressing (WSHttpBinding, "application/soap+xml")
    /// or SOAP 1.1 (BasicHttpBinding, "text/xml"). A fault names the operation it comes from.
    /// </summary>
    public async Task HandleAsync(HttpContext http, Store store, Caller caller)
    {
        var version = (http.Request.ContentType ?? "").StartsWith("application/soap+xml", StringComparison.OrdinalIgnoreCase)
            ? MessageVersion.Soap12WSAddressing10 : MessageVersion.Soap11;
        using var buffer = new MemoryStream();
        await http.Request.Body.CopyToAsync(buffer, http.RequestAborted);
        using var reader = XmlDictionaryReader.CreateTextReader(buffer.ToArray(), XmlDictionaryReaderQuotas.Max);
        var request = Message.CreateMessage(reader, int.MaxValue, version);
        var action = request.Headers.Action ?? http.Request.Headers["SOAPAction"].ToString().Trim('"');

        Message reply;
        var faulted = true;
        if (!operations.TryGetValue(action, out var operation) || operation.Handler == null)
        {
            var name = operation?.Description.Name ?? action;
            reply = Fault(version, action, cyroRelStatus.NotAllowed, $"The operation '{name}' is not served by this server.", sender: true);
        }
        else
        {
            try
            {
                var arguments = ReadArguments(request, operation.Description);
                var instance = Activator.CreateInstance(operationsType, store, caller)!;
                object? result;
                try
                {
                    result = operation.Handler.Invoke(instance, arguments);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }
                if (result is Task task)
                {
                    await task;
                    result = task.GetType().IsGenericType ? task.GetType().GetProperty("Result")!.GetValue(task) : null;
                }
                reply = Message.CreateMessage(version, operation.Description.Messages[1].Action, new ResultWriter(operation.Description, result));
                faulted = false;
            }
            catch (SoapFault fault)
            {
                reply = Fault(version, action, fault.Status, $"{operation.Description.Name}: {fault.Message}", sender: true);
            }
            catch (Exception ex)
            {
                reply = Fault(version, action, cyroRelStatus.UnknownError, $"{operation.Description.Name} failed: {ex.Message}", sender: false);
            }
        }
        if (version.Addressing != AddressingVersion.None && request.Headers.MessageId != null)
            reply.Headers.RelatesTo = request.Headers.MessageId;

        http.Response.StatusCode = faulted ? StatusCodes.Status500InternalServerError : StatusCodes.Status200OK;
        http.Response.ContentType = version.Envelope == EnvelopeVersion.Soap12
            ? "application/soap+xml; charset=utf-8" : "text/xml; charset=utf-8";
        using var output = new MemoryStream();
        using (var writer = XmlDictionaryWriter.CreateTextWriter(output, System.Text.Encoding.UTF8, ownsStream: false))
            reply.WriteMessage(writer);
        await http.Response.Body.WriteAsync(output.ToArray(), http.RequestAborted);
    }

    /// <summary>The fault text is a cyroRelFault as 035 parses it back (TaskResult: ErrorCode from the message).</summary>
    private static Message Fault(MessageVersion version, string action, cyroRelStatus status, string message, bool sender)
    {
        var text = new cyroRelFault { ErrorCode = status, ErrorMessage = message, Type = "cyroRel.Core" }.ToString();
        return Message.CreateMessage(version, version.Addressing == AddressingVersion.None ? null : "http://www.w3.org/2005/08/addressing/soap/fault",
            new FaultWriter(version.Envelope, sender, text));
    }

    /// <summary>A SOAP 1.1 or 1.2 Fault element with the code (sender/receiver) and the reason text.</summary>
    private sealed class FaultWriter(EnvelopeVersion envelope, bool sender, string text) : BodyWriter(isBuffered: true)
    {
        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            if (envelope == EnvelopeVersion.Soap12)
            {
                const string ns = "http://www.w3.org/2003/05/soap-envelope";
                writer.WriteStartElement("Fault", ns);
                writer.WriteStartElement("Code", ns);
                writer.WriteStartElement("Value", ns);
                writer.WriteQualifiedName(sender ? "Sender" : "Receiver", ns);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("Reason", ns);
                writer.WriteStartElement("Text", ns);
                writer.WriteAttributeString("xml", "lang", null, "en");
                writer.WriteString(text);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            else
            {
                const string ns = "http://schemas.xmlsoap.org/soap/envelope/";
                writer.WriteStartElement("Fault", ns);
                writer.WriteStartElement("faultcode", "");
                writer.WriteQualifiedName(sender ? "Client" : "Server", ns);
                writer.WriteEndElement();
                writer.WriteElementString("faultstring", "", text);
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>The wrapped body: one element per parameter, in any order; a missing one is its type's default.</summary>
    private static object?[] ReadArguments(Message request, OperationDescription description)
    {
        var parts = description.Messages[0].Body.Parts;
        var values = parts.Select(p => p.Type.IsValueType ? Activator.CreateInstance(p.Type) : null).ToArray();
        if (request.IsEmpty)
            return values;
        using var body = request.GetReaderAtBodyContents();
        if (body.IsEmptyElement)
            return values;
        body.ReadStartElement();
        body.MoveToContent();
        while (body.NodeType == XmlNodeType.Element)
        {
            var index = parts.ToList().FindIndex(p => p.Name == body.LocalName);
            if (index < 0)
            {
                body.Skip();
            }
            else
            {
                var part = parts[index];
                values[index] = new DataContractSerializer(part.Type, part.Name, part.Namespace, description.KnownTypes).ReadObject(body, verifyObjectName: false);
            }
            body.MoveToContent();
        }
        return values;
    }

    private sealed class ResultWriter(OperationDescription description, object? result) : BodyWriter(isBuffered: true)
    {
        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            var body = description.Messages[1].Body;
            writer.WriteStartElement(body.WrapperName, body.WrapperNamespace);
            var returned = body.ReturnValue;
            if (returned != null && returned.Type != typeof(void))
                new DataContractSerializer(returned.Type, returned.Name, returned.Namespace, description.KnownTypes).WriteObject(writer, result);
            writer.WriteEndElement();
        }
    }
}

/// <summary>
/// Thrown by an operation for a refusal the caller may see (unknown item, not allowed …): answered as a
/// SOAP fault whose text carries the status, as 035 reads it.
/// </summary>
public sealed class SoapFault(cyroRelStatus status, string message) : Exception(message)
{
    public cyroRelStatus Status { get; } = status;
}
