/*
 * Names the keys under which source properties such as mail, contact, image, GPS and file metadata
 * are stored in a string-keyed dictionary; each key is a group prefix and a dot followed by a
 * name. Fixed keys are constants, static fields or properties, and methods build indexed or custom
 * keys. IsSet reads flags stored as the string "1".
 */
using System.Collections.Generic;

namespace cyroRel.Common
{
    public static class CommonSourceProperties
    {
        /// <summary>
        /// Dots become underscores, so a custom part cannot add another dot level to the key; null
        /// or empty input is returned as is.
        /// </summary>
        static string cleanup(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return value.Replace('.', '_');
        }

        /// <summary>
        /// True only when the key exists and its value is exactly the string "1"; a boolean true,
        /// the number 1 or "true" count as unset, as does a null dictionary.
        /// </summary>
        public static bool IsSet(this IDictionary<string, object> sourceProperties, string booleanPropertyName)
            => sourceProperties?.TryGetValue(booleanPropertyName, out object text) == true && "1" == text as string;

        public static class _Mail
        {
            public const string FolderName = "Mail.FolderName";
            public const string FolderPath = "Mail.FolderPath";
            public const string FolderEntryID = "Mail.FolderEntryID";
            public const string IsFolderSentMail = "Mail.IsFolderSentMail";
            public const string IsFolderInboxMail = "Mail.IsFolderInboxMail";
            
            /// <summary>
            /// Example: IsDefaultFolder("X") gives "Mail.IsDefaultFolder_X"; the type is appended
            /// unchanged.
            /// </summary>
            public static string IsDefaultFolder(string type) => "Mail.IsDefaultFolder_" + type;

            /// <summary>
            /// Unlike the constants above, these are static fields, so they cannot be used where a
            /// compile-time constant is required, such as a case label or an attribute argument.
            /// </summary>
            public static string SenderName = "Mail.SenderName";
            public static string SenderEmailAddress = "Mail.SenderEmailAddress";
            public static string RecipientEmailAddress = "Mail.RecipientEmailAddress";
            public static string CC = "Mail.CC";
            public static string BCC = "Mail.BCC";
            public static string Subject = "Mail.Subject";
            public static string Body = "Mail.Body";
            public static string AttachmentCount = "Mail.AttachmentCount";
            
            public static string ConversationIndex = "Mail.ConversationIndex";
            public static string ReceivedTime = "Mail.ReceivedTime";
        }
        
        public static class _Contact
        {
            public const string Name = "Contact.Name";
            public const string Company = "Contact.Company";
            public const string Department = "Contact.Department";
            public const string WorkAddress = "Contact.WorkAddress";

            /// <summary>
            /// The index is appended without a separator: WorkTel(2) gives "Contact.WorkTel2", and
            /// Email works the same way.
            /// </summary>
            public static string WorkTel(int index) => $"Contact.WorkTel{index}";

            public static string Email(int index) => $"Contact.Email{index}";
        }
        
        public static class _Image
        {
            public static string Orientation { get => "Image.Orientation"; }

            /// <summary>
            /// Example: Custom("a.b", "c.d") gives "Image.a_b_c_d"; a null directory gives
            /// "Image._" followed by the cleaned tag.
            /// </summary>
            public static string Custom(string directory, string tag) => "Image." + cleanup(directory) + "_" + cleanup(tag);

            /// <summary>
            /// Values run from 1 to 8 with no zero member, so default(Orientations) matches no
            /// name.
            /// </summary>
            public enum Orientations
            {
                TopLeft = 1,
                TopRight = 2,
                BottomRight = 3,
                BottomLeft = 4,
                LeftTop = 5,
                RightTop = 6,
                RightBottom = 7,
                LeftBottom = 8,
            }
        }

        public static class _GPS
        {
            public static string Location { get => "GPS.Location"; }
            public static string DOP { get => "GPS.DOP"; }
            public static string Created { get => "GPS.Created"; }
            public static string Direction { get => "GPS.Direction"; }
            public static string Altitude { get => "GPS.Altitude"; }
            /// <summary>
            /// Example: Custom("x.y") gives "GPS.x_y".
            /// </summary>
            public static string Custom(string tag) => "GPS." + cleanup(tag);
        }

        public static class _File
        {
            public const string Name = "File.Name";
            public const string CreationTime = "File.CreationTime";
            public const string CreationTimeUtc = "File.CreationTimeUtc";
            public const string LastWriteTime = "File.LastWriteTime";
            public const string LastWriteTimeUtc = "File.LastWriteTimeUtc";
            public const string LastAccessTime = "File.LastAccessTime";
            public const string LastAccessTimeUtc = "File.LastAccessTimeUtc";
            public const string Attributes = "File.Attributes";
            public const string Length = "File.Length";
            public const string Subject = "File.Subject";
            public const string Title = "File.Title";
            public const string Creator = "File.Creator";
            public const string Description = "File.Description";
            public const string Keywords = "File.Keywords";
            public const string Version = "File.Version";
        }
    }
}
