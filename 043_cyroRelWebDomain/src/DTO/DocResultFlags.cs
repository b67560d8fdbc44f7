/*
 * Declares combinable bit values, where each single-bit member sets one behaviour and composite
 * members preset common combinations.
 */
using System;

namespace cyroRel.Web.Domain.DTO
{
    [Flags]
    [Obsolete("Will be removed in 2023.3")]
    public enum DocResultFlags
    {
        NotSet                         =   0,
        /// <summary>
        /// 254 is 2+4+8+16+32+64+128, so every bit except ForceDocListSimple is set.
        /// </summary>
        Default                        = 254, 
        /// <summary>
        /// 132 is 128+4, combining IsDocSendByEmailAllowed and IsDocDownloadAllowed.
        /// </summary>
        ReadOnly                       = 132, 
        ForceDocListSimple             =   1,
        IsDocEditAllowed               =   2, 
        IsDocDownloadAllowed           =   4,
        IsDocAssignmentAllowed         =   8,
        cyroRelSyncIntegration         =  16,
        IsFolderClassificationEditAllowed = 32,
        IsDocClassificationEditAllowed = 64,
        IsDocSendByEmailAllowed        = 128,
    }
}
