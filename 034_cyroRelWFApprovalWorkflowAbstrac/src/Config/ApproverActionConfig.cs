/*
 * Configures one approver response, identified by its ApproverActionResponse value, on top of the
 * shared display and permission settings.
 */
using System.Collections.Generic;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Config;

public class ApproverActionConfig : ApprovalActionConfigBase
{
    public ApproverActionResponse Name { get; set; }

    public ApproverActionConfig()
    {

    }

    public ApproverActionConfig(ApproverActionResponse name)
    {
        Name = name;
        // Caption becomes a new dictionary with only the "en" key, set to the enum member's name;
        // it uses the default comparer, so lookups in it are case-sensitive.
        Caption = new Dictionary<string, string>
        {
            { "en", name.ToString() }
        };
    }

    public override string ToString() => $"{Name}";
}
