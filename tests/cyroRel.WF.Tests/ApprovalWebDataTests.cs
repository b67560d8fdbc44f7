/*
 * Checks that ApprovalWebData.FromJson restores the concrete subtype named by a $type field. It
 * also checks that a payload whose $type names System.Net.WebClient is refused.
 */
using cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using Newtonsoft.Json;

namespace cyroRel.WF.Tests;

public class ApprovalWebDataTests
{
    /// <summary>
    /// TypeNameHandling.All writes $type for every object, so the sent JSON names
    /// ApprovalClosedWebData for FromJson to read back.
    /// </summary>
    private static readonly JsonSerializerSettings Typed = new() { TypeNameHandling = TypeNameHandling.All };

    [Fact]
    public void ClosedApproval_RoundTripsWithItsType()
    {
        var sent = new ApprovalClosedWebData(new ApprovalResultDTO { WorkflowId = "wf-9", Approvers = new List<ApproverResultDTO>() }, ApprovalStatus.Approved);

        var read = ApprovalWebData.FromJson(JsonConvert.SerializeObject(sent, Typed));

        var closed = Assert.IsType<ApprovalClosedWebData>(read);
        Assert.Equal(ActionName.Closed, closed.Action);
        Assert.Equal(ApprovalStatus.Approved, closed.ApprovalStatus);
        Assert.Equal("wf-9", closed.Approval.WorkflowId);
    }

    [Fact]
    public void PayloadNamingAForeignType_IsRejected()
    {
        var json = "{\"$type\":\"System.Net.WebClient, System.Net.WebClient\"}";

        var ex = Assert.Throws<JsonSerializationException>(() => ApprovalWebData.FromJson(json));
        // The refusal arrives as the inner exception of a JsonSerializationException, and its
        // message contains "is not allowed".
        Assert.Contains("is not allowed", ex.InnerException?.Message);
    }
}
