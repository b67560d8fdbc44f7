namespace cyroRel.Plugins {
    
    public partial class Localization {
        
        /// <summary>
        ///   Looks up a localized string similar to Could not load the repository (uri identifier {0})..
        /// </summary>
        public static string ModuleCache_CouldNotLoadRepository {
            get {
                return ResourceManager.GetString("ModuleCache_CouldNotLoadRepository", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You need pick a repository..
        /// </summary>
        public static string ModuleCache_PleaseSelectRepository {
            get {
                return ResourceManager.GetString("ModuleCache_PleaseSelectRepository", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown repository (uri identifier {0})..
        /// </summary>
        public static string ModuleCache_UnknownRepository {
            get {
                return ResourceManager.GetString("ModuleCache_UnknownRepository", resourceCulture);
            }
        }
    }
}
