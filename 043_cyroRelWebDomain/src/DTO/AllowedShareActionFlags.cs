/*
 * Bit flags for permitted share actions: eight single-bit members can be ORed together, and
 * Default and All are precomposed unions.
 */
using System;

namespace cyroRel.Web.Domain.DTO
{
    [Flags]
    public enum AllowedShareActionFlags
    {
        NotSet = 0,
        /// <summary>
        /// Equals 11 (Link 1 + Web 2 + Share 8).
        /// </summary>
        Default = Link | Web | Share,
        All = Link | Web | Sync | Share | Attachment | Pdf | Anonym | WebShare,
        Link = 1 << 0, 
        Web = 1 << 1,
        Sync = 1 << 2, 
        Share = 1 << 3,
        Attachment = 1 << 4,
        Pdf = 1 << 5,
        Anonym = 1 << 6, 
        WebShare = 1 << 7,
    }
}
