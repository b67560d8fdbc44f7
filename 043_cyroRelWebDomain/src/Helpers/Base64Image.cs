using SkiaSharp;
using System.Globalization;
using System.Text.RegularExpressions;

namespace cyroRel.Web.Domain.Helpers
{
    /// <summary>
    /// Utility functions for encoding & decoding base64 images
    /// </summary>
    public static class Base64Image
    {
        /// <summary>
        /// Quality
        /// </summary>
        private static SKFilterQuality Quality = SKFilterQuality.Medium;

        /// <summary>
        /// Writes a data-URI image into folderPath under a new GUID name, using the matched type as
        /// the extension. For example, "data:image/png;base64,..." becomes "&lt;guid&gt;.png".
        /// Returns the full path, or null when the string is not a matching data URI or decodes to
        /// no bytes.
        /// </summary>
        public static async Task<string> SaveToFile(string folderPath, string base64, CancellationToken cancellationToken = default)
        {
            // Only png, jpg, jpeg, jfif and gif are accepted, case-insensitively, and the whole
            // string must be the data URI. A match running past ten seconds throws
            // RegexMatchTimeoutException.
            Regex base64Regex = new Regex(
                @"^data\:(?<mimeType>image\/(?<imageType>png|jpg|jpeg|jfif|gif));base64,(?<data>[A-Z0-9\+\/\=]+)$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.ExplicitCapture, TimeSpan.FromSeconds(10)
            );
            Match match = base64Regex.Match(base64);
            if (!match.Success)
                return null;
            string type = match.Groups["imageType"].Value;
            // Convert.FromBase64String throws FormatException on bad length or padding, even
            // though the regex accepted every character.
            byte[] content = Convert.FromBase64String(match.Groups["data"].Value);
            if (content == null || content.Length == 0)
                return null;
            string targetFilePath = Path.Combine(folderPath, $"{Guid.NewGuid()}.{type}");
            await File.WriteAllBytesAsync(targetFilePath, content, cancellationToken);
            return targetFilePath;
        }
        /// <summary>
        /// Get the Thumbnail
        /// </summary>
        /// <param name="contentOrPath"></param>
        /// <typeparam name="T">byte[] or string</typeparam>
        /// <returns>null or image bytes</returns>
        public static byte[] GetThumbnail<T>(T contentOrPath)
        {
            // The runtime type decides the branch. Any other type, and null, falls to default and
            // returns null.
            switch (contentOrPath)
            {
                case string filename:
                    if (string.IsNullOrWhiteSpace(filename))
                        return null;
                    using (SKBitmap image = SKBitmap.Decode(filename))
                        return CalculateThumbnail(image);
                case byte[] content:
                    if (content.Length == 0)
                        return null;
                    using (SKBitmap image = SKBitmap.Decode(content))
                        return CalculateThumbnail(image);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Calculate the thumbnail
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        private static byte[] CalculateThumbnail(SKBitmap image)
        {
            (int width, int height) = GetThumbnailSize(image);
            // SKImage.Encode() with no arguments writes PNG, so thumbnails are always PNG bytes
            // whatever the source format.
            using (SKBitmap scaledImage = image.Resize(new SKImageInfo(width, height), Quality))
            using (SKImage scaledImg = SKImage.FromBitmap(scaledImage))
            using (SKData scaledData = scaledImg.Encode())
                return scaledData.ToArray();
        }
        /// <summary>
        /// Encodes image bytes as a base64 data string
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string ToString(byte[] content)
        {
            if (content == null || content.Length == 0)
                return null;
            using (SKBitmap image = SKBitmap.Decode(content))
                return ToBase64String(image, SKEncodedImageFormat.Png);
        }
        /// <summary>
        /// Encodes an image stream as a base64 data string
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string ToString(Stream content)
        {
            if (content == null)
                return null;
            using (SKBitmap image = SKBitmap.Decode(content))
                return ToBase64String(image, SKEncodedImageFormat.Png);
        }
        /// <summary>
        /// Encodes an image file as a base64 data string
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string ToString(string filename)
        {
            using (SKBitmap image = SKBitmap.Decode(filename))
                return ToBase64String(image, SKEncodedImageFormat.Png);
        }
        /// <summary>
        /// Encodes a thumbnail of the image bytes as a base64 data string
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string ToStringThumbnail(byte[] content)
        {
            if (content == null || content.Length == 0)
                return null;
            using (SKBitmap image = SKBitmap.Decode(content))
            {
                (int width, int height) = GetThumbnailSize(image);
                using (SKBitmap scaledImage = image.Resize(new SKImageInfo(width, height), Quality))
                    return ToBase64String(scaledImage, SKEncodedImageFormat.Png);
            }
        }
        /// <summary>
        /// Encodes a thumbnail of the image file as a base64 data string
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string ToStringThumbnail(string filename)
        {
            using (SKBitmap image = SKBitmap.Decode(filename))
            {
                (int width, int height) = GetThumbnailSize(image);
                using (SKBitmap scaledImage = image.Resize(new SKImageInfo(width, height), Quality))
                    return ToBase64String(scaledImage, SKEncodedImageFormat.Png);
            }
        }
        /// <summary>
        /// Encodes an image into 64base string.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string ToBase64String(SKBitmap image, SKEncodedImageFormat format)
        {
            ArgumentNullException.ThrowIfNull(image, nameof(image));
            using (var memoryStream = new MemoryStream())
            {
                // 100 is the top of SkiaSharp's 0–100 quality scale.
                image.Encode(memoryStream, format, 100);

                // TryGetBuffer exposes the stream's internal array, which can be longer than the
                // data written. Only Length bytes are encoded.
                memoryStream.TryGetBuffer(out var buffer);
                // The format name is lowered with the invariant culture, so Png always gives
                // "data:image/png;base64,..." whatever the current culture.
                return $"data:image/{format.ToString().ToLower(CultureInfo.InvariantCulture)};base64,{Convert.ToBase64String(buffer.Array ?? Array.Empty<byte>(), 0, (int)memoryStream.Length)}";
            }
        }
        /// <summary>
        /// Gets the target Size for thumbnails, fitting the longer side to 250 pixels
        /// </summary>
        /// <param name="original">The original image</param>
        /// <returns></returns>
        private static (int width, int height) GetThumbnailSize(SKBitmap original)
        {
            int originalWidth = original.Width;
            int originalHeight = original.Height;

            // The longer side maps to 250 and the other scales with it. For example, 1000×500
            // gives ratio 0.25 and 250×125. Square images take the else branch and become 250×250.
            double ratio;
            if (originalWidth > originalHeight)
                ratio = (double)250 / originalWidth;
            else
                ratio = (double)250 / originalHeight;

            // Casting truncates, so 1000×333 gives 250×83. Images smaller than 250 pixels are
            // enlarged.
            return ((int)(originalWidth * ratio), (int)(originalHeight * ratio));
        }
    }
}
