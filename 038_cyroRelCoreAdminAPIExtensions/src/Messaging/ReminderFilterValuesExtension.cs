/*
 * Combines two reminder filter summaries into one list of action states and one of custom action
 * ids, each headed by a null blank entry. States come only from the first summary and ids from
 * both. Counts from the second summary are added to the matching entries.
 */
using cyroRel.Core.AdminAPI.Model;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Core.AdminAPI.Extensions.Messaging
{
    public static class ReminderFilterValuesExtension
    {
        public static ReminderFilterValues Merge(this ReminderFilterValues all, ReminderFilterValues filtered)
        {
            // Null summaries or lists become empty lists, so either argument may be null.
            var allCustomActionIds = all?.CustomActionIds ?? new List<CustomActionId>();
            var allActionStates = all?.ActionStates ?? new List<ActionState>();
            var sourceCustomActionIds = filtered?.CustomActionIds ?? new List<CustomActionId>();
            var sourceActionStates = filtered?.ActionStates ?? new List<ActionState>();

            var sourceActionIds = allCustomActionIds.Select(f => f.Id).ToList();
            sourceActionIds.AddRange(sourceCustomActionIds.Select(f => f.Id).ToList());

            // Null ids are dropped here because the blank entry inserted at index 0 stands for
            // them.
            sourceActionIds = sourceActionIds.Distinct().OrderBy(f => f).Where(f => f != null).ToList();

            var results = new ReminderFilterValues()
            {
                ActionStates = allActionStates.Select(f => f.State).Distinct().Where(f => f != null).Select(f => new ActionState()
                {
                    State = f,
                }).ToList()
                ,
                CustomActionIds = sourceActionIds.Select(f => new CustomActionId()
                {
                    Id = f,
                }).ToList()
            };

            // Lookups below for a null state or id land on this entry.
            results.ActionStates.Insert(0, new ActionState()
            {
                State = null,
            });
            results.CustomActionIds.Insert(0, new CustomActionId()
            {
                Id = null,
            });

            foreach (var actionState in sourceActionStates)
            {
                // Single throws if a state in the second summary is not among the first summary's
                // states.
                results.ActionStates.Single(f => f.State == actionState.State).Count += actionState.Count;
            }

            foreach (var customAction in sourceCustomActionIds)
            {
                results.CustomActionIds.Single(f => f.Id == customAction.Id).Count += customAction.Count;
            }

            // MAGIC: The (blank) count in ActionState/ActionId aren't correct, so recalculate them here (possible ordering issue)
            results.ActionStates[0].Count = allActionStates.Where(f => f.State != null).Select(f => f.Count).Sum();
            // For example, first-summary ids B with 2 and A with 3 give the blank entry 5.
            results.CustomActionIds[0].Count = allCustomActionIds.Where(f => f.Id != null).Select(f => f.Count).Sum();

            return results;
        }
    }
}
