/*
 * Carries the signed-in user's identity, settings, navigation and configured actions to the web
 * client. It also offers one shared placeholder avatar that is drawn with SkiaSharp on first use
 * and cached as a base64 JPEG string.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Domain.ConfigDTO;
using SkiaSharp;

namespace cyroRel.Web.Domain.DTO;

/// <summary>The signed-in user and what the web client needs at start (GET __api/User/user).</summary>
[ExcludeFromCodeCoverage]
public class UserInfoResultDTO
{
    /// <summary>
    /// Lazy runs DrawDefaultAvatar once on first access, and its default mode lets concurrent first
    /// readers share that single result.
    /// </summary>
    private static readonly Lazy<string> defaultAvatar = new(DrawDefaultAvatar);

    /// <summary>A neutral silhouette (JPEG, base64) for users without an avatar.</summary>
    public static string DefaultAvatar => defaultAvatar.Value;

    public int Id { get; set; }
    public string DisplayName { get; set; }
    public string Avatar { get; set; }
    public string Language { get; set; }
    public bool IsAdmin { get; set; }
    public string Provider_fileVersion { get; set; }
    public string Provider_serviceVersion { get; set; }
    public string DecimalSeparator { get; set; }
    public string ThousandSeparator { get; set; }
    public bool HasOfflineItems { get; set; }
    public bool IsWfEnabled { get; set; }
    public IEnumerable<SidebarItemDTO> Sites { get; set; }
    public IEnumerable<NavigationItemDTO> MainNavigation { get; set; }
    public IList<string> Features { get; set; }
    public List<string> Favorites { get; set; }
    public ItemActionsConfig ItemActions { get; set; }
    public FormActionsConfig FormActions { get; set; }
    public IList<DefaultsDTO> Defaults { get; set; }

    /// <summary>
    /// The silhouette is drawn on a 96-pixel square with a light grey background. The head is a
    /// circle centred at (48, 36.48) with radius 18.24. The body oval spans x 17.28 to 78.72 and y
    /// 61.44 to 105.6, so its lower part falls outside the image and only shoulders remain.
    /// </summary>
    private static string DrawDefaultAvatar()
    {
        const int size = 96;
        using var bitmap = new SKBitmap(size, size);
        using (var canvas = new SKCanvas(bitmap))
        using (var paint = new SKPaint { IsAntialias = true, Color = new SKColor(0xBD, 0xBD, 0xBD) })
        {
            canvas.Clear(new SKColor(0xEE, 0xEE, 0xEE));
            canvas.DrawCircle(size / 2f, size * 0.38f, size * 0.19f, paint);
            canvas.DrawOval(new SKRect(size * 0.18f, size * 0.64f, size * 0.82f, size * 1.1f), paint);
        }
        using var image = SKImage.FromBitmap(bitmap);
        // JPEG at quality 85. The returned base64 has no data-URI prefix.
        using var data = image.Encode(SKEncodedImageFormat.Jpeg, 85);
        return Convert.ToBase64String(data.ToArray());
    }
}
