using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.Server.Controllers;

/// <summary>
/// Offline source used to cache files for offline use.
/// </summary>
[ApiController]
[Route("__api/[controller]")]
[Authorize]
[EnableCors("CorsPolicy")]
[Produces("application/json")]
public class OfflineController : Controller
{
	/// <summary>
	/// Null when no IOfflineService is registered. The optional constructor parameter lets the
	/// controller be built without the service. The actions then differ: the list returns 200 with
	/// an empty array, while add, delete and precache return 400. Add also returns 400 for a
	/// missing body. Precache is [AllowAnonymous], so this service is reached there without a
	/// signed-in user.
	/// </summary>
	private readonly IOfflineService offlineService;

	/// <summary>
	/// Initializes a new instance of the <see cref="OfflineController" /> class.
	/// </summary>
	/// <param name="offlineService">The offline service that deals with offline file methods</param>
	public OfflineController(IOfflineService offlineService = null)
	{
		// No argument check here, since a null service is an allowed state that each action tests
		// before use.
		this.offlineService = offlineService;
	}

	/// <summary>
	/// Get a list of all offline items with the user's id.
	/// </summary>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
#region API documentation
	/// <remarks><h2>Method:</h2>/__api/Offline/all<h2>Response:</h2>
	/// List of
	/// <ul>
	/// <li>User id</li>
	/// <li>Item cliud</li>
	/// </ul>
	/// <h2>Cache:</h2>None</remarks>
#endregion
	[HttpGet("all")]
	public async Task<ActionResult<System.Collections.Generic.IEnumerable<OfflineItemDTO>>> GetOfflineItems(CancellationToken cancellationToken = default) => offlineService is null
			? this.Ok(Array.Empty<OfflineItemDTO>())
			: this.Ok(await offlineService.GetOfflineItems(cancellationToken));

	/// <summary>
	/// Add an item to the database for tracking.
	/// Note: Item will be marked to make public after approval.
	/// </summary>
	/// <param name="request">Request that contains the URI of the item that is being set to make offline</param>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
#region API documentation
	/// <remarks><h2>Method:</h2>/__api/Offline<h2>Request:</h2>
	/// <ul>
	/// <li>ItemUri: the URI of the item that is being set to make offline</li>
	/// </ul> <h2>Response:</h2>
	/// <ul>
	/// <li>Guid of the offline item that was added</li>
	/// </ul> <h2>Cache:</h2>None</remarks>
	#endregion
	[HttpPost]
	public async Task<ActionResult<Guid?>> AddOfflineItem([FromBody] AddOfflineItemRequestDTO request, CancellationToken cancellationToken = default)
		=> offlineService is null || request is null
			? this.BadRequest()
			: this.Ok(await offlineService.AddOfflineItem(request.ItemUri, cancellationToken));

	 /// <summary>
	 /// Delete an item from the database if it's a public item.
	 /// </summary>
	 /// <param name="itemUri">The URI that's being set to make offline</param>
	 /// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	 #region API documentation
	 /// <remarks><h2>Method:</h2>/__api/Offline?itemUri=nornenia-item://hierarchy=12@eid=9097b9e0-5920-11ed-ae91-43f30ea48d20 OR nornenia-folder://hierarchy=12@eid=9097b9e0-5920-11ed-ae91-43f30ea48d20
	 /// <h2>Response:</h2>
	 /// <ul>
	 /// <li>Deleted item boolean result, true/false</li>
	 /// </ul> <h2>Cache:</h2>None</remarks>
	 #endregion
	[HttpDelete]
	public async Task<ActionResult<bool>> DeleteOfflineItem(string itemUri, CancellationToken cancellationToken = default)
		=> offlineService is null
			? this.BadRequest()
			: this.Ok(await offlineService.DeleteOfflineItem(itemUri, cancellationToken));

	/// <summary>
	/// Gets a list of public files to be precached.
	/// </summary>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	[HttpGet("precache")]
	[AllowAnonymous]
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/Offline/precache<h2>Response:</h2>
	/// <ul>
	/// <li>List of URI's as strings</li>
	/// </ul> <h2>Cache:</h2>None</remarks>
	#endregion
	public async Task<ActionResult<System.Collections.Generic.IEnumerable<string>>> GetPublicItemsToPrecache(CancellationToken cancellationToken = default) => offlineService is null
			? BadRequest()
			: Ok(await offlineService.GetPublicItemsToPrecache(cancellationToken));
}

/// <summary>
/// Request that contains the URI of the item that is being set to make offline.
/// </summary>
public class AddOfflineItemRequestDTO : IItemUri
{
	/// <summary>
	/// The URI of the item that is being set to make offline.
	/// </summary>
	public string ItemUri { get; set; }
}
