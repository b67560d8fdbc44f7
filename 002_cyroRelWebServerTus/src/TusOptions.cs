/*
 * Settings for the upload endpoint: temp directory, route, expiration minutes and malware-scanning
 * switches.
 */
namespace cyroRel.Web.Server.Tus
{
    public class TusOptions
    {
        public bool SkipAmsiTest { get; set; }
        public string TusTempDir { get; set; } = @"%TEMP%\tusfiles\";
        public string UploadRoute { get; set; } = "/__up";
        public int ExpirationMinutes { get; set; } = 30;
        public bool UseAmsi { get; set; } = true;
    }
}
