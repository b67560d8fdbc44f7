/*
 * Orders item notes so that replies come after the note they answer. Both public Compare overloads
 * route through Compare0, which returns a sign together with a reason text, and callers get only
 * the sign. Nulls rank lowest. Notes that share a ParentId are ordered by Id and then PostedDate.
 * Other pairs are placed by their parent-child or root relation, with a fallback to ParentId
 * order.
 */
using cyroRel.Common.Notes;
using cyroRel.Utils;
using System;
using System.Collections.Generic;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.ItemNotes
{
    [Obsolete("Not working - some ordering cases are still not covered")]
    public class ItemNoteVisualComparer : IComparer<ItemNoteVisual>, IComparer<ItemNote>
    {
        public int Compare(ItemNoteVisual x, ItemNoteVisual y)
        {
            // A null visual and a visual whose ItemNote is null both reach the note comparison as
            // null.
            return Compare(x?.ItemNote, y?.ItemNote);
        }

        public int Compare(ItemNote x, ItemNote y)
        {
            // The reason text is discarded here; it only describes which rule decided the order.
            var (res, why) = Compare0(x, y);
            return res;
        }

        public (int, string) Compare0(ItemNote x, ItemNote y)
        {
            if (x == null && y == null)
            {
                return (0, @"both null");
            }
            else if (x == null)
            {
                return (-1, @"x is null -> y is greater");
            }
            else if (y == null)
            {
                return (1, @"y is null -> x is greater");
            }
            else
            {
                // When one note is a root or the parent of the other, notes with different parents
                // are placed by comparing one note's ParentId with the other's Id, so a reply sorts
                // after the note it answers.
                if (x.ParentId != y.ParentId)
                {
                    // This branch handles y being a reply while x is a root or is y's own parent.
                    if (y.ParentId != 0 && x.Id != 0 && (x.ParentId == 0 || y.ParentId == x.Id))
                    {
                        // Example: root x has Id 7 and y replies to note 3, giving 1, so x sorts
                        // after the thread of note 3. If y replies to note 9, the result is -1.
                        if (y.ParentId < x.Id)
                        {
                            return (1, @"x is greater: not my parent -> go to later parent");
                        }
                        else if (y.ParentId > x.Id)
                        {
                            return (-1, @"y is greater: not my parent -> go to earlier parent");
                        }
                        else
                        {
                            return (-1, @"y is greater (y is a child in parent x)");
                        }
                    }
                    else if (x.ParentId != 0 && y.Id != 0 && (y.ParentId == 0 || x.ParentId == y.Id))
                    {
                        if (x.ParentId < y.Id)
                        {
                            return (-1, @"y is greater: not my parent -> go to later parent");
                        }
                        else if (x.ParentId > y.Id)
                        {
                            return (1, @"x is greater: not my parent -> go to earlier parent");
                        }
                        else
                        {
                            return (1, @"x is greater (x is a child in parent x)");
                        }
                    }
                }

                // Siblings and pairs of roots share a ParentId, including 0, so they are ordered
                // by Id and date.
                if (x.ParentId == y.ParentId)
                {
                    return CompareByIdAndDate(x, y);
                }

                // An unsaved root (Id 0) sorts after a reply from another parent.
                if (x.ParentId == 0 && x.Id == 0)
                {
                    if(y.ParentId == 0 && y.Id == 0)
                    {
                        throw new NotImplementedException("test this first!)");
                    }
                    return (1, @"x is new root item and greater");
                }
                if (y.ParentId == 0 && y.Id == 0)
                {
                    return (-1, @"y is new root item and greater");
                }
                else
                {
                    // Two unrelated replies follow their parents' order: ParentId 2 against
                    // ParentId 4 gives -1.
                    var c = x.ParentId.CompareTo(y.ParentId);
                    if (c != 0)
                    {
                        return (c, @"compared by ParentId");
                    }

                    return (0, @"equal");
                }
            }
           
        }

        /// <summary>
        /// An unsaved note (Id 0) sorts after a saved one, for example Id 0 against Id 9 gives 1.
        /// Equal Ids fall back to PostedDate. The suffix is appended to each reason.
        /// </summary>
        private (int, string) CompareByIdAndDate(ItemNote x, ItemNote y, string suffix = null)
        {
            if (x.Id == 0 && y.Id != 0)
            {
                return (1, @"x is greater"+suffix);
            } else if (x.Id != 0 && y.Id == 0)
            {
                return (-1, @"y is greater"+suffix);
            }

            var c = x.Id.CompareTo(y.Id);
            if (c != 0)
            {
                return (c, @"compared by Id"+suffix);
            }

            var d = x.PostedDate.CompareTo(y.PostedDate);
            if (d != 0)
            {
                return (d, @"compared by PostedDate"+suffix);
            }

            return (0, @"equal Id and PostedDate"+suffix);
        }
    }
}
