/*
 * Data types for UserProperties.Add. Implicit members follow the previous explicit value, so
 * olYesNo is 6, olPercent is 12 and olSmartFrom is 22.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlUserPropertyType")]
    public enum OlUserPropertyType
    {
        olOutlookInternal,
        olText,
        olNumber = 3,
        olDateTime = 5,
        olYesNo,
        olDuration,
        olKeywords = 11,
        olPercent,
        olCurrency = 14,
        olFormula = 18,
        olCombination,
        olInteger,
        olEnumeration,
        olSmartFrom
    }
}
