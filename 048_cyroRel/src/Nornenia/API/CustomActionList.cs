/*
 * A list of CustomAction items with lookup helpers that scan it in order. Each helper either
 * collects matches into a new CustomActionList or returns the first match, and returns null when
 * nothing matches. Most helpers key on CustomActionPage and are marked obsolete in favour of
 * pagelet ids. The htmlId/page/pagelet/tenant lookup is the current way to find a single action by
 * its identifying fields. IsCustomActionInvisible builds on the name-and-page lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace Nornenia.API
{
    [Serializable]
    [ProtoContract]
    public class CustomActionList : List<CustomAction>
    {
        public CustomActionList()
            : base()
        {
        }

        public CustomActionList(IEnumerable<CustomAction> collection)
            : base(collection)
        {
        }

        [Obsolete("Use freetext PageletIds instead")]
        public CustomActionList GetCutsomActionsByPage(CustomActionPage page)
        {
            // Always returns a new list, which is empty when no action is on the page; the items
            // added are the same CustomAction references held in this list.
            CustomActionList list = new CustomActionList();
            foreach (CustomAction action in this)
            {
                if (action.Page == page)
                    list.Add(action);
            }
            return list;
        }

        [Obsolete("Use freetext PageletIds instead")]
        public CustomActionList GetNonPredefinedVisibleCutsomActionsByPage(CustomActionPage page)
        {
            /* Finds all non-predefined actions */
            CustomActionList list = new CustomActionList();
            foreach (CustomAction action in this)
            {
                // All four conditions must hold: on the page, not predefined, visible, and
                // AclEnabled; an action disabled by its ACL is left out even when Visible is true.
                if (action.Page == page && action.Predefined == false && action.Visible == true && action.AclEnabled)
                    list.Add(action);
            }
            return list;
        }

        public CustomAction GetCustomActionByID(int ID)
        {
            CustomAction action = null;
            foreach (CustomAction customAction in this)
            {
                if (customAction.Id == ID)
                { action = customAction; break; }
            }
            return action;
        }
        
        [Obsolete("Use freetext PageletIds instead")]
        public CustomAction GetCustomActionByNameAndPage(string name, CustomActionPage page)
        {
            CustomAction action = null;
            foreach (CustomAction customAction in this)
            {
                // Case-insensitive match through ToUpper on both sides; a null Html_id matches
                // only a null name, because String.Equals(null, null) is true.
                if (String.Equals(customAction.Html_id?.ToUpper(), name?.ToUpper()) && customAction.Page == page)
                { action = customAction; break; }
            }
            return action;
        }

        [Obsolete("Use freetext PageletIds instead")]
        public CustomAction GetCustomActionByNameAndPageAndDep(string name, CustomActionPage page, string pagelet, int tenantId)
        {
            CustomAction action = null;
            foreach (CustomAction customAction in this)
            {
                // Html_id is compared case-insensitively, but pagelet is compared with plain ==,
                // so its case must match exactly.
                if (String.Equals(customAction.Html_id?.ToUpper(), name?.ToUpper()) && customAction.Pagelet == pagelet && customAction.Page == page && customAction.TenantId == tenantId)
                { action = customAction; break; }
            }
            return action;
        }

        public CustomAction GetCustomActionByHtmlIdPagePageletDep(string htmlId, CustomActionPage page, string pagelet, int tenantId)
        {
            // Unlike the obsolete name lookups, htmlId is compared with == and so is
            // case-sensitive; returns null when nothing matches.
            return this.FirstOrDefault(cA => cA.Html_id == htmlId && cA.Page == page && cA.Pagelet == pagelet && cA.TenantId == tenantId);
        }

        [Obsolete("Use freetext PageletIds instead")]
        public bool IsCustomActionInvisible(string name, CustomActionPage page)
        {
            CustomAction action = this.GetCustomActionByNameAndPage(name, page);
            // A name not found on the page returns false, so unknown actions count as visible; a
            // found action is invisible when Visible is false or AclEnabled is false.
            if (action != null)
            {
                if (action.Visible == false || !action.AclEnabled)
                    return true;
            }
            return false;
        }
    }
}
