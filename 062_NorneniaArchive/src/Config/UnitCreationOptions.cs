using System;

namespace Nornenia.Archive.Config
{
    /// <summary>
    /// A flag set: callers combine options and test them with HasFlag or UnitCreationOptionsHelper.HasOption.
    /// </summary>
    [Flags]
    public enum UnitCreationOptions
    {
        None = 0,
        normal = 1,
        NORNENIA4_Basic = 1 << 1,
        DocHash = 1 << 2,
        Thumbnails = 1 << 3,
        EForms = 1 << 4,
        AttachmentSplit = 1 << 5,
        SAP = 1 << 6,
        SAP_ERPatNORNENIA = 1 << 7,
        SAP_ERPatNORNENIA_Only = 1 << 8,
        HybridStore = 1 << 9,
        NorneniaLocalStorage = 1 << 10,
        cyroRelFlatAU = 1 << 11,
        AUWithoutPrefix = 1 << 12,
    }
}
