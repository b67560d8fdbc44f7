/*
 * Converts between the Nornenia API's UserNote records and the ActivityDTO shape, in both
 * directions. ToActivityDTO turns a note's type string and extras dictionary into a typed extras
 * object. It then derives the activity kind from that object and converts replies recursively with
 * the same item URI. ToUserNote goes the other way, filling missing user fields from the principal
 * and parsing the displayed date string back into UTC. The extras helpers return null instead of a
 * value for unknown extras types or malformed data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using cyroRel.Web.Domain.DTO;

using Newtonsoft.Json;

using Nornenia.API;
using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Extensions
{
    public static class ItemNoteExtensions
    {
        public static ActivityDTO ToActivityDTO(this UserNote userNote, string itemUri)
        {
            ArgumentNullException.ThrowIfNull(userNote);
            ArgumentNullException.ThrowIfNull(itemUri);

            // A missing or unrecognised type string (matched case-insensitively) falls back to
            // IMPLICIT, which produces dictionary-backed extras rather than a PDF highlight.
            var extras = userNote.extras.ToItemNoteExtras(Enum.TryParse(userNote.type, true, out ItemNoteType @type) ? @type : ItemNoteType.IMPLICIT);
            // On holds the same local posted time as Date, formatted as text; ToPostedDate later
            // parses it back. Replies are converted lazily through Select, and a null childrens
            // leaves Replies null.
            return new ActivityDTO
            {
                Date = userNote.posted_date.ToLocalTime(),
                ItemUri = itemUri,
                Id = userNote.comment_id,
                ParentId = userNote.parent_id,
                What = extras.ToActivityType(ActivityType.comment),
                On = CustomFormats.DateTimeCommonWithSeconds.FormattedValue(userNote.posted_date.ToLocalTime(), true),
                UserId = userNote.created_by,
                UserName = userNote.fullname,
                Text = userNote.text,
                Extras = extras,
                Replies = userNote.childrens?.Select(reply => reply.ToActivityDTO(itemUri))
            };
        }

        public static UserNote ToUserNote(this ActivityDTO dto, IPrincipalDTO principal)
        {
            ArgumentNullException.ThrowIfNull(dto);
            ArgumentNullException.ThrowIfNull(principal);

            // A missing ParentId becomes 0, and a missing user id or name is taken from the
            // principal. modified_date is set to the current UTC time, and replies are not carried
            // over.
            return new UserNote
            {
                comment_id = dto.Id,
                parent_id = dto.ParentId ?? 0,
                type = dto.Extras?.Type.ToString(),
                created_by = dto.UserId ?? principal.Id,
                fullname = dto.UserName ?? principal.DisplayName,
                picture = null,
                modified_date = DateTime.UtcNow,
                posted_date = dto.ToPostedDate(),
                text = dto.Text,
                extras = dto.Extras?.ToDictionary(),
                childrens = null
            };
        }

        /// <summary>
        /// Parsing tries the current culture first, then German, assuming local time and converting
        /// to UTC. A null or unparseable On yields the current UTC time instead of failing.
        /// </summary>
        private static DateTime ToPostedDate(this ActivityDTO dto)
        {
            ArgumentNullException.ThrowIfNull(dto);

            if (DateTime.TryParse(dto.On, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out var posted))
            {
                return posted.ToUniversalTime();
            }
            if (DateTime.TryParse(dto.On, new CultureInfo("de"), DateTimeStyles.AssumeLocal, out posted))
            {
                return posted.ToUniversalTime();
            }

            return DateTime.UtcNow;
        }

        /// <summary>
        /// Only the two known extras types serialize. A PDF highlight stores Type as its enum name
        /// and Shapes as a JSON string, which is the form ToItemNoteExtras reads back.
        /// </summary>
        private static Dictionary<string, object> ToDictionary(this IItemNoteExtras extras)
        {
            return extras switch
            {
                ItemNoteExtrasDictionary x => x.ToDictionary(),
#pragma warning disable IDE0008
                ItemNoteExtrasPdfHighlight x => new Dictionary<string, object>
                {
                    { nameof(ItemNoteExtrasPdfHighlight.Type), x.Type.ToString() },
                    { nameof(ItemNoteExtrasPdfHighlight.Shapes), JsonConvert.SerializeObject(x.Shapes) }
                },
#pragma warning restore IDE0008
                _ => null
            };
        }

        /// <summary>
        /// For PDFCOMMENT, a missing Shapes key gives null Shapes. Any exception, such as invalid
        /// JSON, makes the whole result null.
        /// </summary>
        private static IItemNoteExtras ToItemNoteExtras(this Dictionary<string, object> extras, ItemNoteType itemNoteType = ItemNoteType.IMPLICIT)
        {
            try
            {
                return itemNoteType switch
                {
                    ItemNoteType.PDFCOMMENT =>
                        new ItemNoteExtrasPdfHighlight
                        {
                            Shapes = extras.TryGetValue(nameof(ItemNoteExtrasPdfHighlight.Shapes), out object shapes)
                                ? JsonConvert.DeserializeObject<List<IPdfShape>>(shapes.ToString())
                                : null
                        },
                    _ => new ItemNoteExtrasDictionary(extras),
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Only dictionary extras can override the kind: a Type entry such as "COMMENT" parses
        /// case-insensitively to comment. Any other extras, including null, or an unparseable value
        /// give the fallback.
        /// </summary>
        private static ActivityType ToActivityType(this IItemNoteExtras extras, ActivityType fallback)
        {
            return extras is not ItemNoteExtrasDictionary x
                ? fallback
                : x.Data.TryGetValue(nameof(IItemNoteExtras.Type), out object type)
                ? !Enum.TryParse(type.ToString(), true, out ActivityType activityType)
                    ? fallback
                    : activityType
                : fallback;
        }
    }
}
