/*
 * Pairs an attribute name with captions whose keys compare case-insensitively under the invariant
 * culture, so "EN" and "en" reach the same caption.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Config;

[ExcludeFromCodeCoverage]
public class ApprovalContextAttributeConfig
{
    public string? Name { get; set; }

    public Dictionary<string, string> Caption { get; set; } = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
}
