/*
 * Describes the element currently selected in the UI state service and the current user, whose id
 * comes from the hierarchy provider held by the base class.
 */
using System;
using log4net;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;

namespace cyroRel.API.FolderTemplates
{
    [Obsolete("old FolderTemplates! Use FolderTemplateCurrentElementScope and FolderTemplateAccess")]
    public class UriInfos : FolderTemplateAccess, IUriInfos
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.API.FolderTemplates.UriInfos");

        public readonly IUIStateService UIStateInstance;

        [Obsolete("old FolderTemplates! Use FolderTemplateCurrentElementScope and FolderTemplateAccess")]
        public UriInfos(IUIStateService uiStateInstance, IHierarchyProvider hierarchyProvider) : base(hierarchyProvider)
        {
            // A null service is rejected here, yet ItemUri still guards against one.
            this.UIStateInstance = uiStateInstance ?? throw new ArgumentNullException(nameof(uiStateInstance));
        }

        /// <summary>
        /// With no selected element this falls back to ElementType.Undefined instead of null.
        /// </summary>
        public ElementType ElementType => this.UIStateInstance.SelectedHierarchyElement?.ElementType ??
                                          ElementType.Undefined;

        /// <summary>
        /// Null when no element is selected.
        /// </summary>
        public string ItemUri => this.UIStateInstance?.SelectedHierarchyElement?.ItemUri;

        /// <summary>
        /// Makes a synchronous provider call on every read; nothing is cached.
        /// </summary>
        public int CurrentUserId => this.HierarchyProvider.GetCurrentUserIdOrAnonymousSync();
    }
}
