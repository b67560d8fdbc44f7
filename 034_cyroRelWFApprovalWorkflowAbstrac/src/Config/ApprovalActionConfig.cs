using System.Collections.Generic;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Config;

public class ApprovalActionConfig : ApprovalActionConfigBase
{
    public ApprovalAction Name { get; set; }

    /// <summary>
    /// Skrytá akcia sa nedá vyvolať pomocou používateľského rozhrania, ale dá sa vyvolaž priamo volaním akcie na serveri.
    /// Táto vlastnosť sa používa iba pri vyvolávaní priamo na serveri.
    /// </summary>
    public bool Hidden { get; set; } = false;

    public ApprovalActionConfig()
    {

    }

    public ApprovalActionConfig(ApprovalAction name)
    {
        Name = name;
        // The new dictionary uses the default comparer, so Caption keys are case-sensitive after
        // this constructor. The "en" caption is the enum name.
        Caption = new Dictionary<string, string>
        {
            { "en", name.ToString() }
        };
    }

    /// <summary>
    /// Returns the action name only.
    /// </summary>
    public override string ToString() => $"{Name}";
}
