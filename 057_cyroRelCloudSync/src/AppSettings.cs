using cyroRel.CloudSync.O365;
using System;

namespace cyroRel.CloudSync
{
   public class AppSettings
   {
      public Configuration O365 { get; set; }

      /// <summary>
      /// Defaults to false, but the property is nullable, so a configuration source can still set
      /// it to null.
      /// </summary>
      public bool? SyncSecurity { get; set; } = false;

      /// <summary>
      /// Defaults to 2. It is nullable like LimitFolderLevels, so null is a possible value.
      /// </summary>
      public int? SecurityFolderLevel { get; set; } = 2;

      /// <summary>
      /// Interval in which the clean-up of empty folders is executed.
      /// </summary>
      public TimeSpan CleanUpEmptyFolderInterval { get; set; } = TimeSpan.FromMinutes(60);

      /// <summary>
      /// Required time since last modified to mark an empty folder for deletion.
      /// </summary>
      public TimeSpan CleanUpEmptyFolderLastModified { get; set; } = TimeSpan.FromMinutes(30);

      /// <summary>
      /// Limits the number of cyroRel folder levels for synchronization of Documents.
      /// If set to 10 for instance, the 11th sublevel won't be synchronized.
      /// </summary>
      public int? LimitFolderLevels { get; set; } = 10;
   }
}
