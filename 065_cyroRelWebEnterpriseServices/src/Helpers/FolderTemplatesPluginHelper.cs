/*
 * Lists the folder templates usable at one hierarchy element, starts a server job that creates a
 * folder from a named template, and polls that job for the new folder's item URI. The constructor
 * builds the template access and the permission checks from a factory over the same provider.
 * Callers first call CreateFolderFromTemplate to get a job id, then call GetNewFolderItemUri
 * repeatedly until it returns a URI or throws. When the provider reports failure, its stored
 * exception is rethrown as is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.Common.FolderTemplates;
using cyroRel.Web.Domain;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using Nornenia.Unify.Common.Job;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class FolderTemplatesPluginHelper
{
    private readonly IHierarchyProvider provider;
    private readonly HierarchyElement element;
    private readonly IFolderTemplateAccess access;
    private readonly IAllowedChecks checks;

    public FolderTemplatesPluginHelper(IHierarchyProvider provider, HierarchyElement hierarchyElement)
    {
        this.provider = provider;
        element = hierarchyElement;
        // Access and checks come from one factory over the same provider, so they work against the
        // same backend as the direct provider calls.
        var factory = new FolderTemplateFactory(provider);
        access = factory.FolderTemplateAccess;
        checks = factory.AllowedChecks;
    }
    
    public async Task<IEnumerable<FolderTemplate>> GetTemplates()
    {
        // Scopes the query to the element's site and to the hierarchy id parsed from its item URI,
        // reading back only id and visual data.
        var filter = FolderTemplateFilter.ForSameSiteAndHierarchy(element.SiteId,
                                                                  new ItemURI(element.ItemUri).HierarchyID,
                                                                  FolderTemplateReadBackSettings.OnlyIDAndVisual);
        var result = await provider.GetFolderTemplates(filter);
        if (result.OperationResult == HierarchyProviderOperationResult.Failure)
        {		
            throw result.Exception;
        }
        
        // Any status other than Read gives an empty list here, whereas getTemplateByName throws in
        // the same case.
        if (result.Result.Status != FolderTemplateResultStatus.Read)
        {
            return Array.Empty<FolderTemplate>();
        }

        // A null template list becomes empty; otherwise only templates the current user may use
        // and that may be created below this element type are kept. Where is lazy, so these checks
        // and the synchronous user lookup run for each template only when the caller enumerates.
        return result.Result.Templates?
                   .Where(t => checks.IsAllowedToUse(t, provider.GetCurrentUserSync().ID)
                               && checks.CanCreateBelow(t, element.ElementType))
               ?? Array.Empty<FolderTemplate>();
    }

    public async Task<string?> GetTemplateTargetFolderName(string id)
    {
        // The id is looked up as a template name, and null is returned when no template matches.
        var template = await getTemplateByName(id);
        return template?.TargetFolderName;
    }
    
    /// <summary>
    /// Queries by site, name and element type, returns the first match or null, and throws
    /// ApiException on any status other than Read.
    /// </summary>
    private async Task<FolderTemplate?> getTemplateByName(string name)
    {
        var filter = FolderTemplateFilter.ForSameSiteIdAndName(element.SiteId, name,
                                                               element.ElementType,
                                                               FolderTemplateReadBackSettings.None);
        var result = await provider.GetFolderTemplates(filter);
        if (result.OperationResult == HierarchyProviderOperationResult.Failure)
        {		
            throw result.Exception;
        }
        
        if (result.Result.Status != FolderTemplateResultStatus.Read)
        {
            throw new ApiException($"Could not fetch folder data for template {name}");
        }

        return result.Result.Templates?.FirstOrDefault();
    }
    
    public async Task<int> CreateFolderFromTemplate(string name, string? targetFolderName)
    {
        var template = await getTemplateByName(name);

        if (template == null)
        {
            throw new ApiException($"Template '{name}' does not exist!", LoggingEvents.WRN_TEMPLATE_NOT_FOUND, 500, null);
        }
        
        // If the provider returns no current user id, user id 1 is used.
        var settings = new CreateFromTemplateJob.Settings(template.Folder, targetFolderName,
                                                          (await provider.GetCurrentUserId()) ?? 1,
                                                          true, false, false);
        // The returned job id is what GetNewFolderItemUri expects.
        return await access.CreateJob(element.ItemUri, settings);
    }
    
    public async Task<string?> GetNewFolderItemUri(int jobId)
    {
        // The server job creates the folder asynchronously,
        // we are called with a jobId, and need to poll for the new element's itemUri.
        CreateFromTemplateJob.DoneMessage? msg;
        try
        {
            var job = await access.GetJob(jobId);
            if (job == null)
            {
                throw new Exception($"Fetching job { jobId } failed: Job not found?");
            }
            
            // Finished returns the new URI from the job message, FinishedWithErrors throws, and
            // any other status returns null so the caller polls again.
            switch (job.JobStatus)
            {
                case (int)JobStatus.Finished:
                    msg = CreateFromTemplateJob.DoneMessage.FromJSON(job.JobMsg);
                    try
                    {
                        return msg?.NewItemUri;
                    }
                    catch (Exception e)
                    {
                        throw new Exception($"Creating job {jobId} finished, but fetching new element '{msg?.NewItemUri.ToStringEx()}' failed.", e);
                    }
                case (int)JobStatus.FinishedWithErrors:
                    msg = CreateFromTemplateJob.DoneMessage.FromJSON(job.JobMsg);
                    if (msg.Fault != null)
                    {
                    	// The fault is rethrown with its error message as the reason and passes
                    	// through the first catch below unwrapped.
                    	throw new FaultException<cyroRelFault>(msg.Fault, new FaultReason(msg.Fault.ErrorMessage));
                    }
                    throw new Exception($"Job {jobId} failed: {job.JobMsg}");
                default:
                    return null;
            }
        }
        catch (FaultException<cyroRelFault>)
        {
            //Passthrough faults (sudden service shutdown, user has no permissions)
            throw;
        }
        catch (Exception e)
        {
            // Every other exception, including the ones thrown above, is wrapped with the job id.
            throw new Exception($"Fetching job {jobId} failed.", e);
        }
    }
}
