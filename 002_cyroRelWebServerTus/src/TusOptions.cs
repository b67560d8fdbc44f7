namespace cyroRel.Web.Server.Tus
{
    public class TusOptions
    {
        public bool SkipAmsiTest { get; set; }
        /// <summary>
        /// Environment variables such as %TEMP% are expanded when the tus services are added.
        /// </summary>
        public string TusTempDir { get; set; } = @"%TEMP%\tusfiles\";
        public string UploadRoute { get; set; } = "/__up";
        public int ExpirationMinutes { get; set; } = 30;
        public bool UseAmsi { get; set; } = true;
    }
}
