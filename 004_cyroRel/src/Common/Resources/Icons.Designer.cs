namespace cyroRel.Common.Resources {
    /// <summary>
    /// Strongly-typed class of Icons.resx, in the namespace where CallNumberButtonCommand finds it (Resources.Icons in
    /// cyroRel.Common.WPF binds to cyroRel.Common.Resources).
    /// </summary>
    internal class Icons {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("cyroRel.Common.Resources.Icons", typeof(Icons).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static global::System.Drawing.Bitmap Call_16x => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Call_16x", Culture);
    }
}
