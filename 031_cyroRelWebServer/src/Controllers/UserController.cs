using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using Serilog;
using Serilog.Core;

namespace cyroRel.Web.Server.Controllers;

/// <summary>
/// Custom user controller.
/// </summary>
[ApiController]
[Route("__api/[controller]")]
[Authorize]
[EnableCors("CorsPolicy")]
[Produces("application/json")]
public class UserController : Controller
{
	/// <summary>
	/// Captured from the static Log.Logger when the type is first initialized. If Log.Logger is
	/// replaced after that, this field keeps the earlier logger.
	/// </summary>
	private static readonly ILogger logger = Log.ForContext<UserController>();
	/// <summary>
	/// Avatar, subscription and favorite services are optional constructor parameters and may be
	/// null, so their actions check for null. The settings, home and sidebar services have no
	/// default and are called without a check.
	/// </summary>
	private readonly IUserAvatarService userAvatarService;
	private readonly ISubscriptionService subscriptionService;
	private readonly IUserSettingService userSettingService;
	private readonly IFavoriteService favoriteService;
	private readonly IUserHomeService userHomeService;
	private readonly ISidebarService sidebarService;

	/// <summary>
	/// Construct an instance of the <see cref="UserController" />
	/// </summary>
	/// <param name="userAvatarService">Service for the user's avatar picture.</param>
	/// <param name="subscriptionService">Service for the subscription news.</param>
	/// <param name="userSettingService">Service for the user settings.</param>
	/// <param name="favoriteService">Service for the favorites functions.</param>
	/// <param name="userHomeService">Service for the user home page.</param>
	/// <param name="sidebarService">Service for the user sidebar.</param>
	public UserController(IUserSettingService userSettingService, IUserHomeService userHomeService, ISidebarService sidebarService, IFavoriteService favoriteService = null, IUserAvatarService userAvatarService = null, ISubscriptionService subscriptionService = null)
	{
		this.userAvatarService = userAvatarService;
		// GetCards treats a null viewName as "home" and compares it ignoring case. Any other value
		// gets the review cards, not an error.
		this.userHomeService = userHomeService;
		this.userSettingService = userSettingService;
		// With no subscription service, GetNews returns a feed whose Items is an empty list, not
		// null, so the client can iterate it directly.
		this.subscriptionService = subscriptionService;
		this.favoriteService = favoriteService;
		// With no favorite service, reading favorites gives an empty list and adding or deleting
		// gives false.
		this.sidebarService = sidebarService;
	}

	/// <summary>
	/// Fetches information about current logged-in user for InSite presentation.
	/// </summary>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user <h2>Response:</h2>A client side readable
	/// <ul>
	/// <li>Firstname</li>
	/// <li>Lastname</li>
	/// <li>Avatar</li>
	/// <li>Demo</li>
	/// <li>Easter egg</li>
	/// <li>InSite</li>
	/// <li>Disable invitation</li>
	/// </ul> <h2>Cache:</h2>Not global</remarks>
	#endregion
	[HttpGet]
	public Task<UserInfoResultDTO> GetUser(CancellationToken cancellationToken = default)
		=> userSettingService.GetUser(cancellationToken);

	/// <summary>
	/// Gets the user's avatar, or the default avatar if there is no photo.
	/// </summary>
	/// <param name="id">Id of the user</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user/avatar/{id} ; example: /__api/user/avatar/200<h2>Response:</h2>64X64 pixel avatar
	/// <h2>Cache:</h2>Twenty four hours</remarks>
	#endregion
	[HttpGet("avatar/{id}")]
	[AllowAnonymous]
	[ResponseCache(Duration = 86400)]
	[Produces("image/jpeg")]
	public async Task<ActionResult> GetUserAvatar(int id)
	{
		logger.LogMethodTrace("{method} {id}", nameof(GetUserAvatar), id);
		// A missing service or a null result both fall back to the built-in default avatar,
		// decoded from Base64 on each request. The response is always labeled image/jpeg, whatever
		// bytes the service returns.
		var imageData = userAvatarService is null ? null : await userAvatarService.GetUserAvatarOrDefault(id);
		// The endpoint is anonymous and [ResponseCache(Duration = 86400)] emits a public max-age
		// of 86400 seconds, which is 24 hours. A changed avatar may therefore not show until
		// cached copies expire.
		return File(imageData ?? Convert.FromBase64String(UserInfoResultDTO.DefaultAvatar), "image/jpeg");
	}

	/// <summary>
	/// Get user settings that are stored on the client <br />
	/// such as font size for reader.
	/// </summary>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user/settings <h2>Response:</h2>User settings
	/// <ul>
	/// <li>Text Size (Small, Large)</li>
	/// </ul> <h2>Cache:</h2>None</remarks>
	#endregion
	[HttpGet("settings")]
	public Task<UserSettingsResultDTO> GetUserSettings(CancellationToken cancellationToken = default)
		=> userSettingService.GetUserSettings(cancellationToken);

	/// <summary>
	/// Saves the client-side setting.
	/// </summary>
	/// <param name="settings">User settings</param>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user/settings <h2>Request:</h2>User settings
	/// <ul>
	/// <li>Reader settings: font size (Small, Large(defualt))</li>
	/// </ul> <h2>Response:</h2> True if user saved new settings
	/// <h2>Cache:</h2>None</remarks>
	#endregion
	[HttpPost("settings")]
	public Task<bool> SaveUserSettings([FromBody] UserSettingsDTO settings, CancellationToken cancellationToken = default)
		=> userSettingService.SaveUserSettings(settings, cancellationToken);

	/// <summary>
	/// Get the cards for the home page.
	/// </summary>
	/// <param name="viewName">Home by default</param>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user/cards<h2>Response:</h2>List of cards
	/// <ul>
	/// <li>Card Type</li>
	/// <li>Source Guid</li>
	/// <li>Title</li>
	/// <li>Description</li>
	/// <li>Filter Id</li>
	/// <li>Folder Guid</li>
	/// <li>Module Guid</li>
	/// <li>Custom Icon</li>
	/// <li>Color</li>
	/// <li>Enhanced Grant View</li>
	/// <li>Items Count</li>
	/// <li>Has Children</li>
	/// </ul> <h2>Client:</h2>Populates the cards on the home page with some extra information for enhanced card views<h2>Cache:</h2>None</remarks>
	#endregion
	[HttpGet("cards")]
	public Task<System.Collections.Generic.IEnumerable<Domain.ConfigDTO.CardItemResultDTO>> GetCards([FromQuery] string viewName = "home", CancellationToken cancellationToken = default)
		=> (viewName ?? "home").Equals("home", System.StringComparison.OrdinalIgnoreCase)
			? userHomeService.GetHomeCards(cancellationToken)
			: userHomeService.GetReviewCards(cancellationToken);


	/// <summary>
	/// Get the cards for the home page and the ability to only ask for certain types of them.
	/// </summary>
	/// <param name="request">List of things - card types, card item types - to ask for</param>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user/cards<h2>Response:</h2>List of cards
	/// <ul>
	/// <li>Card Type</li>
	/// <li>Source Guid</li>
	/// <li>Title</li>
	/// <li>Description</li>
	/// <li>Filter Id</li>
	/// <li>Folder Guid</li>
	/// <li>Module Guid</li>
	/// <li>Custom Icon</li>
	/// <li>Color</li>
	/// <li>Enhanced Grant View</li>
	/// <li>Items Count</li>
	/// <li>Has Children</li>
	/// </ul> <h2>Client:</h2>Populates the cards on the home page with some extra information for enhanced card views<h2>Cache:</h2>None</remarks>
	#endregion
	[HttpPost("cards")]
	public Task<System.Collections.Generic.IEnumerable<Domain.ConfigDTO.CardItemResultDTO>> GetCardsByEntity([FromBody] CardListRequestDTO request, CancellationToken cancellationToken = default)
	{
		// Stops a null body from reaching the service. The resulting ArgumentNullException is not
		// turned into a 400 by this action.
		ArgumentNullException.ThrowIfNull(request);
		return userHomeService.GetCards(request.CardTypes, request.CardItemTypes, cancellationToken);
	}

	/// <summary>
	/// Get the cards for the sidebar.
	/// </summary>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user/sites<h2>Response:</h2>List of sites
	/// <ul>
	/// <li>Icon</li>
	/// <li>Key</li>
	/// <li>Name</li>
	/// <li>Request</li>
	/// <li>Target</li>
	/// </ul> <h2>Client:</h2>Shown in the left sidebar under "Sites"<h2>Cache:</h2>None</remarks>
	#endregion
	[HttpGet("sites")]
	public Task<System.Collections.Generic.IEnumerable<Domain.ConfigDTO.SidebarItemDTO>> GetSites(CancellationToken cancellationToken = default)
		=> sidebarService.GetSites(cancellationToken);

	/// <summary>
	/// Gets ALL stored Guids in the current user's "Favorites" list ("nornenia-item://hierarchy=xx@eid=xxxx").
	/// </summary>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user/fav<h2>Response:</h2>List of item GUIDs stored as favorites for the user
	/// <h2>Client:</h2>Used in Search, when the "Favorite" button is clicked, all favorite items must be retreived
	/// <h2>Cache:</h2>None</remarks>
	#endregion
	[HttpGet("fav")]
	public Task<System.Collections.Generic.List<string>> GetFavorites(CancellationToken cancellationToken = default)
		=> favoriteService?.GetFavorites(cancellationToken)
		?? Task.FromResult(new System.Collections.Generic.List<string>());

	/// <summary>
	/// Adds a favorite Guid for current user.
	/// </summary>
	/// <param name="dto">Request that contains the URI of the item that is being set as a favorite</param>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user/fav<h2>Request:</h2>The URI of the item that is being set as a favorite
	/// <ul>
	/// <li>txtLocationid-Data: the URI of the item that is being set as a favorite</li>
	/// </ul> <h2>Response:</h2>Deleted item boolean result, true/false
	/// <h2>Client:</h2>Add favorite button in Search page
	/// <h2>Cache:</h2>None</remarks>
	#endregion
	[HttpPut("fav")]
	public Task<bool> AddFavorite([FromBody] AddFavoriteRequestDTO dto, CancellationToken cancellationToken = default)
		=> favoriteService?.AddFavorite(dto, cancellationToken)
		?? Task.FromResult(false);

	/// <summary>
	/// Deletes favorite Guid for the current user.
	/// </summary>
	/// <param name="linkId">The linkId of the item to delete.</param>
	/// <param name="itemUri">The unique item identifier.</param>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user/fav?itemUri=nornenia-item://hierarchy=12@eid=9097b9e0-5920-11ed-ae91-43f30ea48d20&linkId=97? <h2>Response:</h2>True or false
	/// <h2>Client:</h2>Used in Favorites where a button is used to remove a favorite from the list.
	/// <h2>Cache:</h2>None</remarks>
	#endregion
	[HttpDelete("fav")]
	public Task<bool> DelFavorite(string itemUri, int? linkId, CancellationToken cancellationToken = default)
		=> favoriteService?.DelFavorite(itemUri, linkId, cancellationToken)
		?? Task.FromResult(false);

	/// <summary>
	/// Get the news feeds on the home page from subscriptions.
	/// </summary>
	/// <param name="cancellationToken">A CancellationToken to signal the stream should stop</param>
	#region API documentation
	/// <remarks><h2>Method:</h2>/__api/user/feed<h2>Response:</h2>News Feed
	/// <ul>
	/// <li>New Content Created: A card populated with the App title, iconURL, timeago, and the title of the item or (# of files)</li>
	/// <li>Search Suggestions Card: Data subscription between have a relative law question and search suggestions + ablity to search with what's there</li>
	/// </ul> <h2>Client:</h2>Home/News Feed <h2>Cache:</h2>None</remarks>
	#endregion
	[HttpGet("feed")]
	public Task<NewsFeedDTO> GetNews(CancellationToken cancellationToken)
		=> subscriptionService?.GetNews(cancellationToken)
		?? Task.FromResult(new NewsFeedDTO { Items = new System.Collections.Generic.List<NewsFeedItemDTO>() });
}
