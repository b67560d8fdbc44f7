/*
 * Declares how folder-template callers reach storage and services. Four members are marked
 * Obsolete without the error flag, so callers still compile with a warning. The rest are
 * task-returning: a group check, job creation and lookup, and element lookup by item URI.
 */
using System;
using System.Collections.Generic;
using Nornenia.Unify.Common.Job;

namespace Nornenia.Unify.Common.FolderTemplates
{
    public interface IFolderTemplateAccess
    {
        /*
         * Old Implementations 
         */
        [Obsolete("old Foldertemplates! old API!")]
        byte[] UserGetPublicDataForFolderTemplates();

        [Obsolete("old Foldertemplates! old API!")]
        void UserSetPublicDataForFolderTemplates(byte[] data);

        /// <summary>
        /// Works per FolderTemplateScope, so a caller reads or replaces one scope's list at a time.
        /// </summary>
        [Obsolete("old FolderTemplates!")]
        List<cyroRel.Plugins.CommandAction.FolderTemplates.FolderTemplate> GetTemplates(
            FolderTemplateScope scope);

        [Obsolete("old FolderTemplates!")]
        void SetTemplates(FolderTemplateScope scope,
            List<cyroRel.Plugins.CommandAction.FolderTemplates.FolderTemplate> templates);


        /// <summary>
        /// The result is a nullable bool, so awaiting callers must handle null as well as true and
        /// false.
        /// </summary>
        System.Threading.Tasks.Task<bool?> IsUserInGroup(int userId, int groupId);

        System.Threading.Tasks.Task<int> CreateJob(string itemUri, CreateFromTemplateJob.Settings settings);

        /// <summary>
        /// Takes an int id, the same type that CreateJob's task yields.
        /// </summary>
        System.Threading.Tasks.Task<cyroRelJob> GetJob(int jobId);

        System.Threading.Tasks.Task<HierarchyElement> Element_Get(string itemUri);
    }
}
