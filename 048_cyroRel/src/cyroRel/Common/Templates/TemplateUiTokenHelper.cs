/*
 * Keeps a fixed table that maps template ids to the placeholder tokens offered for each template,
 * and answers lookups through GetTokens. Each token is written as a pipe-separated string with
 * three parts, or built through the four-argument constructor. Keys are arrays of ids that share
 * one token list. Several lists are built while the type initializes, by putting the shared viewer
 * tokens in front with Concat and ToArray. GetTokens picks the first entry with an id that begins
 * with the requested id, then appends the single common token; an id that matches nothing gets
 * only that common token.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Common.Templates
{
    /// <summary>
    /// All state lives in static fields that the type initializer fills in declaration order the
    /// first time the class is used. If any of those initializers throws, the type stays unusable
    /// and every later access raises TypeInitializationException. The class exposes two public
    /// members, NewTemplateId and GetTokens. GetTokens only reads the fields, so every call sees
    /// the same lists that were built at startup.
    /// </summary>
    public static class TemplateUiTokenHelper
    {
        /// <summary>
        /// Id of the first table entry. That entry holds the shared viewer tokens followed by the
        /// item and current-user tokens. No other stored id begins with "new", so GetTokens("new")
        /// always resolves to this entry. It returns 6 viewer tokens plus 18 item tokens, then
        /// hasCyroRelWeb, for 25 tokens in all. Because this is a const, its value is compiled into
        /// any assembly that references it, and those assemblies must be rebuilt if it changes.
        /// </summary>
        public const string NewTemplateId = "new";

        /// <summary>
        /// GetTokens adds this token to every result. It is appended after the matched list, or
        /// returned alone when nothing matches. None of the table's lists contains a token named
        /// hasCyroRelWeb, so each result holds it exactly once, as its last element. Unlike the
        /// pipe-delimited entries, it is built through the four-argument constructor, which passes
        /// a bool and null where those entries supply only strings.
        /// </summary>
        private static TemplateUiToken[] commonTokens =
        {
            new TemplateUiToken("hasCyroRelWeb", "True if cyrorel.Web is installed. False if otherwise.", true, null)
        };

        /// <summary>
        /// Assigning plain strings into a TemplateUiToken array only compiles because an implicit
        /// conversion from string to TemplateUiToken exists. This field must stay declared above
        /// the tokens table. Field initializers run in textual order, and the table calls Concat on
        /// this array. If the field were moved below, it would still be null at that point, Concat
        /// would throw ArgumentNullException, and the whole type would fail to initialize. The
        /// rssfeed entries do not include these tokens; they carry their own viewer tokens spelled
        /// webViewer and webViewerMini.
        /// </summary>
        private static TemplateUiToken[] commonViewerTokens =
        {
            "clientViewer|Anchor with breadcrumb and a link to cyroRel.Standalone.|<a href=\"cyrorel:browse?uri=itemuri\">MY SITE \\ My Folder</a>",
            "clientViewerUrl|Link to cyroRel.Standalone.|cyrorel:browse?uri=itemuri",
            "webviewer|Anchor tag with breadcrumb and a link to cyroRel.Web.|<a href=\"https://cyrorelweb\">MY SITE \\ My Folder</a>",
            "webviewerUrl|A link to cyroRel.Web.|https://cyrorelweb",
            "webviewermini|Anchor tag with breadcrumb and a link to cyroRel.Web Mini View.|<a href=\"https://cyrorelweb/mini\">MY SITE \\ My Folder</a>",
            "webviewerminiUrl|Link to cyroRel.Web Mini View.|https://cyrorelweb/mini"
        };

        /// <summary>
        /// Template name to UiTokens mapping.
        /// </summary>
        private static IDictionary<string[], TemplateUiToken[]> tokens = new Dictionary<string[], TemplateUiToken[]>()
        {
            // Common
            {
                new[] { NewTemplateId },
                commonViewerTokens.Concat(
                    new TemplateUiToken[]
                    {
                        "breadcrumb|The path to the item.|MYSITE / User / Item",
                        "currentUserName|The current username.|jdo",
                        "currentUserEmail|The E-Mail of the current user.|john@doe.example",
                        "currentUserId|The id of the current user.|11",
                        "currentDate|The current date.|Thursday, July 28, 2022",
                        "currentTime|The current time.|1:30:07 PM",
                        "type|The type of the item. Could be either Document or Element.|Document",
                        "thumbnail|Image tag with tha thumbnail of the document.|<img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAGoAAABwCAYAAAD2bOVqAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAL3SURBVHhe7dzPSxRhAIfxd8uSthLLUANNIthLLEiX0CC8Z9AhOtRlb106BN2iQ/+A0UEID4G3oFMFnQoKKT10qCipoJXMfgtupJSGNDn4Fimuucu8r+935/nA4jsjK7s++847LMNkoigyCN8G+xOBI5QIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQonwehXSnbG+6OP0qCnNvjfzv+bs3vWxeWPWtGzNmeaFR1O2w+Sbj2Tsr4LkLdSNl+ejYmnYboWnvm6b6W4rmAO7jwcZzNuhL+RIsbn5GXPvTb+5+epCkBc6egn17Mttmas8X089MP2PeoN7vV5CTf+ctCMN8ezqG+kJKpaXNWr43WA0MjFotxad2H/ZtDd0el0Pyr2OofEB82nmhd2z1Lmu+0GsWZyeLziVv5LJNfXYraVCmVmEso7mLgYdi1D/CDkWoZYJNRahVhBiLEKVEVosQq0ipFiE+o9QYhFqDVaLdfXxSS+xCLVG5WJ9nf1g7o5dch6LUBUoF+vp51t25A6hKlQu1rXnZ5zOKkJVIY5lh39Nfi/akRup//a8q71gR5Vb/rdcftOe+lBJchmKQ1+C4g+CHSYuVaG62wpeZ3CSUjej4sPT3saDdktHqtaolUx8e1L1P+D66Fk7WhSfmLiatalfo+IPSzUP+3RvOJkQQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSsW63L6hF8rcv2L5plx3Vtmxdox0lz0uofEuv7K1tKtHZeszZ+/S2RjXUt9pRbXL9/rysUX8MjQ9ExdJDM/Xjrd2jb+eWPWbfjkPmcMdpp0cNr6FQPU7PRRBKBKFEEEoEoUQQSgShRBBKBKFEEEoEoUQQSgShRBBKBKEkGPMbjwDkrEGzZCIAAAAASUVORK5CYII=\" />",
                        "creatorLink|Link with image to the author.|<a href=\"mailto:author@company.example\"><img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsIAAA7CARUoSoAAAAGFSURBVDhPpZO/SsNQFMabtvlThMa2IiiID2DXOvkMLo4FCw4F27Qg6uKom4tDKDRDcXHwAcRVuglFXVxEhwxuAUWwQmya+p2bQ2hMxYo/OJz7nXvPd2+Sm8R/kTjHaDabRaQ1hO+67pVlWY9i4hsxg2q1Kmua1pYkaYtLidFo5CNOTNPcJxlUA5KcQxRFORpvJqCTYLfRaOxwKSRiUKlUNCw0WE5ij3NIxCCTySxjtxmWMWC+gE1mWQoiBoPBwKHnZRkDcx+2bb+zFEQMOp3OCxZdspzEebfb9XgsiL1EsA2TJx6HoHbX7/fpK0RIcRbU6/V1POfZcDg8hrxG0yfiAWGhdquqartUKt33ej076Bi7B4ZhbKL5lD4Zad/3adENIoXaKmKR6mQKs41Wq3VBWhjUarUVWZZpsUr6N2DyhijiYj2L3dLp9CHSVM0ETqMjDsS4XC5nC4WCg4IiZqcEJ3jN5XJzSV3Xl6DloPwnso7jzIt3QFc4n8//+GdOwvM83zRN9wuRz4zqF+LMtQAAAABJRU5ErkJggg==\" style=\"height:16px;width:16px;\" height=\"16\" width=\"16\" align=\"absmiddle\" />John Doe</a>",
                        "name|Name of the current item.|MyFile.txt",
                        "creationDate|The creation date of the item.|Thursday, July 28, 2022",
                        "creationTime|The creation time of the item.|1:30:07 PM",
                        "modifiedDate|The last modified date of the item.|Thursday, July 28, 2022",
                        "modifiedTime|The last modified time of the item.|1:30:07 PM",
                        "creatorName|The name of the user who created the item.|John Doe",
                        "modifiedName|The name of the user who modified the item.|John Doe",
                        "creatorEmail|The E-Mail address of the items creator.|john@doe.example",
                        "modifiedEmail|The E-Mail address of the items last modifier.|john@doe.example"
                    })
                    .ToArray()
            },

            // Mail

            {
                new[] { "hs.cyrorel.rssfeed.base" },
                new TemplateUiToken[]
                {
                    "username|The current full name of the user.|John Doe"
                }
            },

            // Sharing Document / Folder

            {
                new[]
                {
                    "hs.cyrorel.rssfeed.document.share.expired",
                    "hs.cyrorel.rssfeed.document.share.new.expiration",
                    "hs.cyrorel.rssfeed.document.share.new.forever"
                },
                new TemplateUiToken[]
                {
                    "name|The name of the document.|MyFile.txt",
                    "thumbnail|Image tag with tha thumbnail of the document.|<img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAGoAAABwCAYAAAD2bOVqAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAL3SURBVHhe7dzPSxRhAIfxd8uSthLLUANNIthLLEiX0CC8Z9AhOtRlb106BN2iQ/+A0UEID4G3oFMFnQoKKT10qCipoJXMfgtupJSGNDn4Fimuucu8r+935/nA4jsjK7s++847LMNkoigyCN8G+xOBI5QIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQonwehXSnbG+6OP0qCnNvjfzv+bs3vWxeWPWtGzNmeaFR1O2w+Sbj2Tsr4LkLdSNl+ejYmnYboWnvm6b6W4rmAO7jwcZzNuhL+RIsbn5GXPvTb+5+epCkBc6egn17Mttmas8X089MP2PeoN7vV5CTf+ctCMN8ezqG+kJKpaXNWr43WA0MjFotxad2H/ZtDd0el0Pyr2OofEB82nmhd2z1Lmu+0GsWZyeLziVv5LJNfXYraVCmVmEso7mLgYdi1D/CDkWoZYJNRahVhBiLEKVEVosQq0ipFiE+o9QYhFqDVaLdfXxSS+xCLVG5WJ9nf1g7o5dch6LUBUoF+vp51t25A6hKlQu1rXnZ5zOKkJVIY5lh39Nfi/akRup//a8q71gR5Vb/rdcftOe+lBJchmKQ1+C4g+CHSYuVaG62wpeZ3CSUjej4sPT3saDdktHqtaolUx8e1L1P+D66Fk7WhSfmLiatalfo+IPSzUP+3RvOJkQQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSsW63L6hF8rcv2L5plx3Vtmxdox0lz0uofEuv7K1tKtHZeszZ+/S2RjXUt9pRbXL9/rysUX8MjQ9ExdJDM/Xjrd2jb+eWPWbfjkPmcMdpp0cNr6FQPU7PRRBKBKFEEEoEoUQQSgShRBBKBKFEEEoEoUQQSgShRBBKBKEkGPMbjwDkrEGzZCIAAAAASUVORK5CYII=\" />",
                    "expireDate|The expiration date.|Thursday, July 28, 2022",
                    "expireTime|The expiration time.|1:30:07 PM",
                    "creatorLink|Link with image to the author.|<a href=\"mailto:author@company.example?subject=Share\"><img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsIAAA7CARUoSoAAAAGFSURBVDhPpZO/SsNQFMabtvlThMa2IiiID2DXOvkMLo4FCw4F27Qg6uKom4tDKDRDcXHwAcRVuglFXVxEhwxuAUWwQmya+p2bQ2hMxYo/OJz7nXvPd2+Sm8R/kTjHaDabRaQ1hO+67pVlWY9i4hsxg2q1Kmua1pYkaYtLidFo5CNOTNPcJxlUA5KcQxRFORpvJqCTYLfRaOxwKSRiUKlUNCw0WE5ij3NIxCCTySxjtxmWMWC+gE1mWQoiBoPBwKHnZRkDcx+2bb+zFEQMOp3OCxZdspzEebfb9XgsiL1EsA2TJx6HoHbX7/fpK0RIcRbU6/V1POfZcDg8hrxG0yfiAWGhdquqartUKt33ej076Bi7B4ZhbKL5lD4Zad/3adENIoXaKmKR6mQKs41Wq3VBWhjUarUVWZZpsUr6N2DyhijiYj2L3dLp9CHSVM0ETqMjDsS4XC5nC4WCg4IiZqcEJ3jN5XJzSV3Xl6DloPwnso7jzIt3QFc4n8//+GdOwvM83zRN9wuRz4zqF+LMtQAAAABJRU5ErkJggg==\" style=\"height:16px;width:16px;\" height=\"16\" width=\"16\" align=\"absmiddle\" />John Doe</a>",
                    "breadcrumb|The path to the file|SHARESITE / Item",
                    "clientViewer|Anchor tag with a link to cyroRel.Standalone.|<a href=\"cyrorel:browse?uri=itemuri\">SHARESITE \\ Item</a>",
                    "webViewer|Anchor tag with a link to cyroRel.Web.|<a href=\"https://cyrorelweb\">SHARESITE \\ Item</a>",
                    "webViewerMini|Anchor tag with a link to cyroRel.Web Mini View.|<a href=\"https://cyrorelweb/mini\">SHARESITE \\ Item</a>",
                }
            },

            {
                new[]
                {
                    "hs.cyrorel.rssfeed.folder.share.expired",
                    "hs.cyrorel.rssfeed.folder.share.new.expiration",
                    "hs.cyrorel.rssfeed.folder.share.new.forever"
                },
                new TemplateUiToken[]
                {
                    "name|The name of the folder.|My Folder",
                    "expireDate|The expiration date.|Thursday, July 28, 2022",
                    "expireTime|The expiration time.|1:30:07 PM",
                    "creatorLink|Link with image to the author.|<a href=\"mailto:author@company.example?subject=Share\"><img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsIAAA7CARUoSoAAAAGFSURBVDhPpZO/SsNQFMabtvlThMa2IiiID2DXOvkMLo4FCw4F27Qg6uKom4tDKDRDcXHwAcRVuglFXVxEhwxuAUWwQmya+p2bQ2hMxYo/OJz7nXvPd2+Sm8R/kTjHaDabRaQ1hO+67pVlWY9i4hsxg2q1Kmua1pYkaYtLidFo5CNOTNPcJxlUA5KcQxRFORpvJqCTYLfRaOxwKSRiUKlUNCw0WE5ij3NIxCCTySxjtxmWMWC+gE1mWQoiBoPBwKHnZRkDcx+2bb+zFEQMOp3OCxZdspzEebfb9XgsiL1EsA2TJx6HoHbX7/fpK0RIcRbU6/V1POfZcDg8hrxG0yfiAWGhdquqartUKt33ej076Bi7B4ZhbKL5lD4Zad/3adENIoXaKmKR6mQKs41Wq3VBWhjUarUVWZZpsUr6N2DyhijiYj2L3dLp9CHSVM0ETqMjDsS4XC5nC4WCg4IiZqcEJ3jN5XJzSV3Xl6DloPwnso7jzIt3QFc4n8//+GdOwvM83zRN9wuRz4zqF+LMtQAAAABJRU5ErkJggg==\" style=\"height:16px;width:16px;\" height=\"16\" width=\"16\" align=\"absmiddle\" />John Doe</a>",
                    "breadcrumb|The path to the file|MYSITE / User / My Folder",
                    "clientViewer|Anchor tag with a link to cyroRel.Standalone.|<a href=\"cyrorel:browse?uri=itemuri\">SHARESITE \\ Item</a>",
                    "webViewer|Anchor tag with a link to cyroRel.Web.|<a href=\"https://cyrorelweb\">SHARESITE \\ Item</a>",
                    "webViewerMini|Anchor tag with a link to cyroRel.Web Mini View.|<a href=\"https://cyrorelweb/mini\">SHARESITE \\ Item</a>",
                }
            },

            // Reminders

            {
                new[]
                {
                    "hs.cyrorel.rssfeed.document.reminder.new",
                    "hs.cyrorel.rssfeed.document.reminder.expired"
                },
                new TemplateUiToken[]
                {
                    "name|The name of the document.|MyFile.txt",
                    "thumbnail|Image tag with tha thumbnail of the document.|<img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAGoAAABwCAYAAAD2bOVqAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAL3SURBVHhe7dzPSxRhAIfxd8uSthLLUANNIthLLEiX0CC8Z9AhOtRlb106BN2iQ/+A0UEID4G3oFMFnQoKKT10qCipoJXMfgtupJSGNDn4Fimuucu8r+935/nA4jsjK7s++847LMNkoigyCN8G+xOBI5QIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQonwehXSnbG+6OP0qCnNvjfzv+bs3vWxeWPWtGzNmeaFR1O2w+Sbj2Tsr4LkLdSNl+ejYmnYboWnvm6b6W4rmAO7jwcZzNuhL+RIsbn5GXPvTb+5+epCkBc6egn17Mttmas8X089MP2PeoN7vV5CTf+ctCMN8ezqG+kJKpaXNWr43WA0MjFotxad2H/ZtDd0el0Pyr2OofEB82nmhd2z1Lmu+0GsWZyeLziVv5LJNfXYraVCmVmEso7mLgYdi1D/CDkWoZYJNRahVhBiLEKVEVosQq0ipFiE+o9QYhFqDVaLdfXxSS+xCLVG5WJ9nf1g7o5dch6LUBUoF+vp51t25A6hKlQu1rXnZ5zOKkJVIY5lh39Nfi/akRup//a8q71gR5Vb/rdcftOe+lBJchmKQ1+C4g+CHSYuVaG62wpeZ3CSUjej4sPT3saDdktHqtaolUx8e1L1P+D66Fk7WhSfmLiatalfo+IPSzUP+3RvOJkQQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSsW63L6hF8rcv2L5plx3Vtmxdox0lz0uofEuv7K1tKtHZeszZ+/S2RjXUt9pRbXL9/rysUX8MjQ9ExdJDM/Xjrd2jb+eWPWbfjkPmcMdpp0cNr6FQPU7PRRBKBKFEEEoEoUQQSgShRBBKBKFEEEoEoUQQSgShRBBKBKEkGPMbjwDkrEGzZCIAAAAASUVORK5CYII=\" />",
                    "expireDate|The expiration date.|Thursday, July 28, 2022",
                    "expireTime|The expiration time.|1:30:07 PM",
                    "creatorLink|Link with image to the author.|<a href=\"mailto:author@company.example\"><img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsIAAA7CARUoSoAAAAGFSURBVDhPpZO/SsNQFMabtvlThMa2IiiID2DXOvkMLo4FCw4F27Qg6uKom4tDKDRDcXHwAcRVuglFXVxEhwxuAUWwQmya+p2bQ2hMxYo/OJz7nXvPd2+Sm8R/kTjHaDabRaQ1hO+67pVlWY9i4hsxg2q1Kmua1pYkaYtLidFo5CNOTNPcJxlUA5KcQxRFORpvJqCTYLfRaOxwKSRiUKlUNCw0WE5ij3NIxCCTySxjtxmWMWC+gE1mWQoiBoPBwKHnZRkDcx+2bb+zFEQMOp3OCxZdspzEebfb9XgsiL1EsA2TJx6HoHbX7/fpK0RIcRbU6/V1POfZcDg8hrxG0yfiAWGhdquqartUKt33ej076Bi7B4ZhbKL5lD4Zad/3adENIoXaKmKR6mQKs41Wq3VBWhjUarUVWZZpsUr6N2DyhijiYj2L3dLp9CHSVM0ETqMjDsS4XC5nC4WCg4IiZqcEJ3jN5XJzSV3Xl6DloPwnso7jzIt3QFc4n8//+GdOwvM83zRN9wuRz4zqF+LMtQAAAABJRU5ErkJggg==\" style=\"height:16px;width:16px;\" height=\"16\" width=\"16\" align=\"absmiddle\" />John Doe</a>",
                    "breadcrumb|The path to the file|MYSITE / User / MyFile.txt",
                    "clientViewer|Anchor tag with a link to cyroRel.Standalone.|<a href=\"cyrorel:browse?uri=itemuri\">MY SITE \\ Item</a>",
                    "webViewer|Anchor tag with a link to cyroRel.Web.|<a href=\"https://cyrorelweb\">MY SITE \\ Item</a>",
                    "webViewerMini|Anchor tag with a link to cyroRel.Web Mini View.|<a href=\"https://cyrorelweb/mini\">MY SITE \\ Item</a>",
                    "reason|The reason for the reminder.|Some reason",
                }
            },

            {
                new[]
                {
                    "hs.cyrorel.rssfeed.folder.reminder.new",
                    "hs.cyrorel.rssfeed.folder.reminder.expired"
                },
                new TemplateUiToken[]
                {
                    "name|The name of the document.|MyFile.txt",
                    "thumbnail|Image tag with tha thumbnail of the document.|<img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAGoAAABwCAYAAAD2bOVqAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAL3SURBVHhe7dzPSxRhAIfxd8uSthLLUANNIthLLEiX0CC8Z9AhOtRlb106BN2iQ/+A0UEID4G3oFMFnQoKKT10qCipoJXMfgtupJSGNDn4Fimuucu8r+935/nA4jsjK7s++847LMNkoigyCN8G+xOBI5QIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQonwehXSnbG+6OP0qCnNvjfzv+bs3vWxeWPWtGzNmeaFR1O2w+Sbj2Tsr4LkLdSNl+ejYmnYboWnvm6b6W4rmAO7jwcZzNuhL+RIsbn5GXPvTb+5+epCkBc6egn17Mttmas8X089MP2PeoN7vV5CTf+ctCMN8ezqG+kJKpaXNWr43WA0MjFotxad2H/ZtDd0el0Pyr2OofEB82nmhd2z1Lmu+0GsWZyeLziVv5LJNfXYraVCmVmEso7mLgYdi1D/CDkWoZYJNRahVhBiLEKVEVosQq0ipFiE+o9QYhFqDVaLdfXxSS+xCLVG5WJ9nf1g7o5dch6LUBUoF+vp51t25A6hKlQu1rXnZ5zOKkJVIY5lh39Nfi/akRup//a8q71gR5Vb/rdcftOe+lBJchmKQ1+C4g+CHSYuVaG62wpeZ3CSUjej4sPT3saDdktHqtaolUx8e1L1P+D66Fk7WhSfmLiatalfo+IPSzUP+3RvOJkQQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSsW63L6hF8rcv2L5plx3Vtmxdox0lz0uofEuv7K1tKtHZeszZ+/S2RjXUt9pRbXL9/rysUX8MjQ9ExdJDM/Xjrd2jb+eWPWbfjkPmcMdpp0cNr6FQPU7PRRBKBKFEEEoEoUQQSgShRBBKBKFEEEoEoUQQSgShRBBKBKEkGPMbjwDkrEGzZCIAAAAASUVORK5CYII=\" />",
                    "expireDate|The expiration date.|Thursday, July 28, 2022",
                    "expireTime|The expiration time.|1:30:07 PM",
                    "creatorLink|Link with image to the author.|<a href=\"mailto:author@company.example\"><img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsIAAA7CARUoSoAAAAGFSURBVDhPpZO/SsNQFMabtvlThMa2IiiID2DXOvkMLo4FCw4F27Qg6uKom4tDKDRDcXHwAcRVuglFXVxEhwxuAUWwQmya+p2bQ2hMxYo/OJz7nXvPd2+Sm8R/kTjHaDabRaQ1hO+67pVlWY9i4hsxg2q1Kmua1pYkaYtLidFo5CNOTNPcJxlUA5KcQxRFORpvJqCTYLfRaOxwKSRiUKlUNCw0WE5ij3NIxCCTySxjtxmWMWC+gE1mWQoiBoPBwKHnZRkDcx+2bb+zFEQMOp3OCxZdspzEebfb9XgsiL1EsA2TJx6HoHbX7/fpK0RIcRbU6/V1POfZcDg8hrxG0yfiAWGhdquqartUKt33ej076Bi7B4ZhbKL5lD4Zad/3adENIoXaKmKR6mQKs41Wq3VBWhjUarUVWZZpsUr6N2DyhijiYj2L3dLp9CHSVM0ETqMjDsS4XC5nC4WCg4IiZqcEJ3jN5XJzSV3Xl6DloPwnso7jzIt3QFc4n8//+GdOwvM83zRN9wuRz4zqF+LMtQAAAABJRU5ErkJggg==\" style=\"height:16px;width:16px;\" height=\"16\" width=\"16\" align=\"absmiddle\" />John Doe</a>",
                    "breadcrumb|The path to the file|MYSITE / User / My Folder",
                    "clientViewer|Anchor tag with a link to cyroRel.Standalone.|<a href=\"cyrorel:browse?uri=itemuri\">MY SITE \\ Item</a>",
                    "webViewer|Anchor tag with a link to cyroRel.Web.|<a href=\"https://cyrorelweb\">MY SITE \\ Item</a>",
                    "webViewerMini|Anchor tag with a link to cyroRel.Web Mini View.|<a href=\"https://cyrorelweb/mini\">MY SITE \\ Item</a>",
                    "reason|The reason for the reminder.|Some reason",
                }
            },

            // Change notifications
            {
                new[]
                {
                    "hs.cyrorel.rssfeed.document.modified"
                },
                new TemplateUiToken[]
                {
                    "name|The name of the document.|MyFile.txt",
                    "breadcrumb|The path to the file|MYSITE / User / MyFile.txt",
                    "clientViewer|Anchor tag with a link to cyroRel.Standalone.|<a href=\"cyrorel:browse?uri=itemuri\">MY SITE \\ Item</a>",
                    "webViewer|Anchor tag with a link to cyroRel.Web.|<a href=\"https://cyrorelweb\">MY SITE \\ Item</a>",
                    "webViewerMini|Anchor tag with a link to cyroRel.Web Mini View.|<a href=\"https://cyrorelweb/mini\">MY SITE \\ Item</a>",
                    "thumbnail|Image tag with tha thumbnail of the document.|<img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAGoAAABwCAYAAAD2bOVqAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAL3SURBVHhe7dzPSxRhAIfxd8uSthLLUANNIthLLEiX0CC8Z9AhOtRlb106BN2iQ/+A0UEID4G3oFMFnQoKKT10qCipoJXMfgtupJSGNDn4Fimuucu8r+935/nA4jsjK7s++847LMNkoigyCN8G+xOBI5QIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQonwehXSnbG+6OP0qCnNvjfzv+bs3vWxeWPWtGzNmeaFR1O2w+Sbj2Tsr4LkLdSNl+ejYmnYboWnvm6b6W4rmAO7jwcZzNuhL+RIsbn5GXPvTb+5+epCkBc6egn17Mttmas8X089MP2PeoN7vV5CTf+ctCMN8ezqG+kJKpaXNWr43WA0MjFotxad2H/ZtDd0el0Pyr2OofEB82nmhd2z1Lmu+0GsWZyeLziVv5LJNfXYraVCmVmEso7mLgYdi1D/CDkWoZYJNRahVhBiLEKVEVosQq0ipFiE+o9QYhFqDVaLdfXxSS+xCLVG5WJ9nf1g7o5dch6LUBUoF+vp51t25A6hKlQu1rXnZ5zOKkJVIY5lh39Nfi/akRup//a8q71gR5Vb/rdcftOe+lBJchmKQ1+C4g+CHSYuVaG62wpeZ3CSUjej4sPT3saDdktHqtaolUx8e1L1P+D66Fk7WhSfmLiatalfo+IPSzUP+3RvOJkQQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSsW63L6hF8rcv2L5plx3Vtmxdox0lz0uofEuv7K1tKtHZeszZ+/S2RjXUt9pRbXL9/rysUX8MjQ9ExdJDM/Xjrd2jb+eWPWbfjkPmcMdpp0cNr6FQPU7PRRBKBKFEEEoEoUQQSgShRBBKBKFEEEoEoUQQSgShRBBKBKEkGPMbjwDkrEGzZCIAAAAASUVORK5CYII=\" />",
                    "createDate|The creation date.|Thursday, July 28, 2022",
                    "createTime|The creation time.|1:30:07 PM",
                    "modifiedDate|The last modified date.|Thursday, July 28, 2022",
                    "modifiedTime|The last modified time.|1:30:07 PM",
                    "authorLink|Link with image to the author.|<a href=\"mailto:author@company.example\"><img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsIAAA7CARUoSoAAAAGFSURBVDhPpZO/SsNQFMabtvlThMa2IiiID2DXOvkMLo4FCw4F27Qg6uKom4tDKDRDcXHwAcRVuglFXVxEhwxuAUWwQmya+p2bQ2hMxYo/OJz7nXvPd2+Sm8R/kTjHaDabRaQ1hO+67pVlWY9i4hsxg2q1Kmua1pYkaYtLidFo5CNOTNPcJxlUA5KcQxRFORpvJqCTYLfRaOxwKSRiUKlUNCw0WE5ij3NIxCCTySxjtxmWMWC+gE1mWQoiBoPBwKHnZRkDcx+2bb+zFEQMOp3OCxZdspzEebfb9XgsiL1EsA2TJx6HoHbX7/fpK0RIcRbU6/V1POfZcDg8hrxG0yfiAWGhdquqartUKt33ej076Bi7B4ZhbKL5lD4Zad/3adENIoXaKmKR6mQKs41Wq3VBWhjUarUVWZZpsUr6N2DyhijiYj2L3dLp9CHSVM0ETqMjDsS4XC5nC4WCg4IiZqcEJ3jN5XJzSV3Xl6DloPwnso7jzIt3QFc4n8//+GdOwvM83zRN9wuRz4zqF+LMtQAAAABJRU5ErkJggg==\" style=\"height:16px;width:16px;\" height=\"16\" width=\"16\" align=\"absmiddle\" />John Doe</a>",
                }
            },

            {
                new[]
                {
                    "hs.cyrorel.rssfeed.document.new"
                },
                new TemplateUiToken[]
                {
                    "name|The name of the document.|MyFile.txt",
                    "breadcrumb|The path to the file|MYSITE / User / MyFile.txt",
                    "clientViewer|Anchor tag with a link to cyroRel.Standalone.|<a href=\"cyrorel:browse?uri=itemuri\">MY SITE \\ Item</a>",
                    "webViewer|Anchor tag with a link to cyroRel.Web.|<a href=\"https://cyrorelweb\">MY SITE \\ Item</a>",
                    "webViewerMini|Anchor tag with a link to cyroRel.Web Mini View.|<a href=\"https://cyrorelweb/mini\">MY SITE \\ Item</a>",
                    "thumbnail|Image tag with tha thumbnail of the document.|<img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAGoAAABwCAYAAAD2bOVqAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAL3SURBVHhe7dzPSxRhAIfxd8uSthLLUANNIthLLEiX0CC8Z9AhOtRlb106BN2iQ/+A0UEID4G3oFMFnQoKKT10qCipoJXMfgtupJSGNDn4Fimuucu8r+935/nA4jsjK7s++847LMNkoigyCN8G+xOBI5QIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQokglAhCiSCUCEKJIJQIQonwehXSnbG+6OP0qCnNvjfzv+bs3vWxeWPWtGzNmeaFR1O2w+Sbj2Tsr4LkLdSNl+ejYmnYboWnvm6b6W4rmAO7jwcZzNuhL+RIsbn5GXPvTb+5+epCkBc6egn17Mttmas8X089MP2PeoN7vV5CTf+ctCMN8ezqG+kJKpaXNWr43WA0MjFotxad2H/ZtDd0el0Pyr2OofEB82nmhd2z1Lmu+0GsWZyeLziVv5LJNfXYraVCmVmEso7mLgYdi1D/CDkWoZYJNRahVhBiLEKVEVosQq0ipFiE+o9QYhFqDVaLdfXxSS+xCLVG5WJ9nf1g7o5dch6LUBUoF+vp51t25A6hKlQu1rXnZ5zOKkJVIY5lh39Nfi/akRup//a8q71gR5Vb/rdcftOe+lBJchmKQ1+C4g+CHSYuVaG62wpeZ3CSUjej4sPT3saDdktHqtaolUx8e1L1P+D66Fk7WhSfmLiatalfo+IPSzUP+3RvOJkQQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSQSgRhBJBKBGEEkEoEYQSsW63L6hF8rcv2L5plx3Vtmxdox0lz0uofEuv7K1tKtHZeszZ+/S2RjXUt9pRbXL9/rysUX8MjQ9ExdJDM/Xjrd2jb+eWPWbfjkPmcMdpp0cNr6FQPU7PRRBKBKFEEEoEoUQQSgShRBBKBKFEEEoEoUQQSgShRBBKBKEkGPMbjwDkrEGzZCIAAAAASUVORK5CYII=\" />",
                    "createDate|The creation date.|Thursday, July 28, 2022",
                    "createTime|The creation time.|1:30:07 PM",
                    "authorLink|Link with image to the author.|<a href=\"mailto:author@company.example\"><img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsIAAA7CARUoSoAAAAGFSURBVDhPpZO/SsNQFMabtvlThMa2IiiID2DXOvkMLo4FCw4F27Qg6uKom4tDKDRDcXHwAcRVuglFXVxEhwxuAUWwQmya+p2bQ2hMxYo/OJz7nXvPd2+Sm8R/kTjHaDabRaQ1hO+67pVlWY9i4hsxg2q1Kmua1pYkaYtLidFo5CNOTNPcJxlUA5KcQxRFORpvJqCTYLfRaOxwKSRiUKlUNCw0WE5ij3NIxCCTySxjtxmWMWC+gE1mWQoiBoPBwKHnZRkDcx+2bb+zFEQMOp3OCxZdspzEebfb9XgsiL1EsA2TJx6HoHbX7/fpK0RIcRbU6/V1POfZcDg8hrxG0yfiAWGhdquqartUKt33ej076Bi7B4ZhbKL5lD4Zad/3adENIoXaKmKR6mQKs41Wq3VBWhjUarUVWZZpsUr6N2DyhijiYj2L3dLp9CHSVM0ETqMjDsS4XC5nC4WCg4IiZqcEJ3jN5XJzSV3Xl6DloPwnso7jzIt3QFc4n8//+GdOwvM83zRN9wuRz4zqF+LMtQAAAABJRU5ErkJggg==\" style=\"height:16px;width:16px;\" height=\"16\" width=\"16\" align=\"absmiddle\" />John Doe</a>",
                }
            },

            {
                new[]
                {
                    "hs.cyrorel.rssfeed.folder.modified"
                },
                new TemplateUiToken[]
                {
                    "name|The name of the document.|My Folder",
                    "breadcrumb|The path to the file|MYSITE / User / My Folder",
                    "clientViewer|Anchor tag with a link to cyroRel.Standalone.|<a href=\"cyrorel:browse?uri=itemuri\">MY SITE \\ Item</a>",
                    "webViewer|Anchor tag with a link to cyroRel.Web.|<a href=\"https://cyrorelweb\">MY SITE \\ Item</a>",
                    "webViewerMini|Anchor tag with a link to cyroRel.Web Mini View.|<a href=\"https://cyrorelweb/mini\">MY SITE \\ Item</a>",
                    "createDate|The creation date.|Thursday, July 28, 2022",
                    "createTime|The creation time.|1:30:07 PM",
                    "modifiedDate|The last modified date.|Thursday, July 28, 2022",
                    "modifiedTime|The last modified time.|1:30:07 PM",
                    "authorLink|Link with image to the author.|<a href=\"mailto:author@company.example\"><img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsIAAA7CARUoSoAAAAGFSURBVDhPpZO/SsNQFMabtvlThMa2IiiID2DXOvkMLo4FCw4F27Qg6uKom4tDKDRDcXHwAcRVuglFXVxEhwxuAUWwQmya+p2bQ2hMxYo/OJz7nXvPd2+Sm8R/kTjHaDabRaQ1hO+67pVlWY9i4hsxg2q1Kmua1pYkaYtLidFo5CNOTNPcJxlUA5KcQxRFORpvJqCTYLfRaOxwKSRiUKlUNCw0WE5ij3NIxCCTySxjtxmWMWC+gE1mWQoiBoPBwKHnZRkDcx+2bb+zFEQMOp3OCxZdspzEebfb9XgsiL1EsA2TJx6HoHbX7/fpK0RIcRbU6/V1POfZcDg8hrxG0yfiAWGhdquqartUKt33ej076Bi7B4ZhbKL5lD4Zad/3adENIoXaKmKR6mQKs41Wq3VBWhjUarUVWZZpsUr6N2DyhijiYj2L3dLp9CHSVM0ETqMjDsS4XC5nC4WCg4IiZqcEJ3jN5XJzSV3Xl6DloPwnso7jzIt3QFc4n8//+GdOwvM83zRN9wuRz4zqF+LMtQAAAABJRU5ErkJggg==\" style=\"height:16px;width:16px;\" height=\"16\" width=\"16\" align=\"absmiddle\" />John Doe</a>",
                }
            },

            {
                new[]
                {
                    "hs.cyrorel.rssfeed.folder.new"
                },
                new TemplateUiToken[]
                {
                    "name|The name of the document.|My Folder",
                    "breadcrumb|The path to the file|MYSITE / User / My Folder",
                    "clientViewer|Anchor tag with a link to cyroRel.Standalone.|<a href=\"cyrorel:browse?uri=itemuri\">MY SITE \\ Item</a>",
                    "webViewer|Anchor tag with a link to cyroRel.Web.|<a href=\"https://cyrorelweb\">MY SITE \\ Item</a>",
                    "webViewerMini|Anchor tag with a link to cyroRel.Web Mini View.|<a href=\"https://cyrorelweb/mini\">MY SITE \\ Item</a>",
                    "createDate|The creation date.|Thursday, July 28, 2022",
                    "createTime|The creation time.|1:30:07 PM",
                    "authorLink|Link with image to the author.|<a href=\"mailto:author@company.example\"><img src=\"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsIAAA7CARUoSoAAAAGFSURBVDhPpZO/SsNQFMabtvlThMa2IiiID2DXOvkMLo4FCw4F27Qg6uKom4tDKDRDcXHwAcRVuglFXVxEhwxuAUWwQmya+p2bQ2hMxYo/OJz7nXvPd2+Sm8R/kTjHaDabRaQ1hO+67pVlWY9i4hsxg2q1Kmua1pYkaYtLidFo5CNOTNPcJxlUA5KcQxRFORpvJqCTYLfRaOxwKSRiUKlUNCw0WE5ij3NIxCCTySxjtxmWMWC+gE1mWQoiBoPBwKHnZRkDcx+2bb+zFEQMOp3OCxZdspzEebfb9XgsiL1EsA2TJx6HoHbX7/fpK0RIcRbU6/V1POfZcDg8hrxG0yfiAWGhdquqartUKt33ej076Bi7B4ZhbKL5lD4Zad/3adENIoXaKmKR6mQKs41Wq3VBWhjUarUVWZZpsUr6N2DyhijiYj2L3dLp9CHSVM0ETqMjDsS4XC5nC4WCg4IiZqcEJ3jN5XJzSV3Xl6DloPwnso7jzIt3QFc4n8//+GdOwvM83zRN9wuRz4zqF+LMtQAAAABJRU5ErkJggg==\" style=\"height:16px;width:16px;\" height=\"16\" width=\"16\" align=\"absmiddle\" />John Doe</a>",
                }
            },

            // Share

            {
                new[]
                {
                    "hs.cyrorel.share.single.folder"
                },
                commonViewerTokens.Concat(new TemplateUiToken[]
                {
                    "shareName|The name of the created share.|My Share",
                    "shareUntil|Date until the share is valid.|7/4/2022 6:56:35 AM",
                    "senderDisplayName|The displayname of the share sender.|John Doe",
                    "breadcrumb|Item Breadcrumb as text| SHARESITE \\ Item",
                    "folderName|Name of the shared folder|My Folder",
                    "recipientName|Name of the email recipient|Someone",
                    "recipients|Names of the email recipients|John Doe, Jane Doe"
                }).ToArray()
            },

            {
                new[]
                {
                    "hs.cyrorel.share.single.document"
                },
                commonViewerTokens.Concat(new TemplateUiToken[]
                {
                    "shareName|The name of the created share.|My Share",
                    "shareUntil|Date until the share is valid.|7/4/2022 6:56:35 AM",
                    "senderDisplayName|The displayname of the share sender.|John Doe",
                    "breadcrumb|Item Breadcrumb as text| SHARESITE \\ Item",
                    "documentName|Name of the shared document|Test.txt",
                    "recipientName|Name of the email recipient|Someone",
                    "recipients|Names of the email recipients|John Doe, Jane Doe"
                }).ToArray()
            },

            {
                new[]
                {
                    "hs.cyrorel.share.group.folder"
                },
                commonViewerTokens.Concat(new TemplateUiToken[]
                {
                    "shareName|The name of the created share.|My Share",
                    "shareUntil|Date until the share is valid.|7/4/2022 6:56:35 AM",
                    "senderDisplayName|The displayname of the share sender.|John Doe",
                    "breadcrumb|Item Breadcrumb as text| SHARESITE \\ Item",
                    "folderName|Name of the shared folder|My Folder",
                    "recipientName|Name of the email recipient|Someone",
                    "recipients|Names of the email recipients|John Doe, Jane Doe",
                    "recipientGroup|Name of the email recipient group|Some Group"
                }).ToArray()
            },

            {
                new[]
                {
                    "hs.cyrorel.share.group.document"
                },
                commonViewerTokens.Concat(new TemplateUiToken[]
                {
                    "shareName|The name of the created share.|My Share",
                    "shareUntil|Date until the share is valid.|7/4/2022 6:56:35 AM",
                    "senderDisplayName|The displayname of the share sender.|John Doe",
                    "breadcrumb|Item Breadcrumb as text| SHARESITE \\ Item",
                    "documentName|Name of the shared document|Test.txt",
                    "recipientName|Name of the email recipient|Someone",
                    "recipients|Names of the email recipients|John Doe, Jane Doe",
                    "recipientGroup|Name of the email recipient group|Some Group"
                }).ToArray()
            },

            // Reminder

            {
                new[]
                {
                    "hs.cyrorel.reminder.single.folder.email",
                    "hs.cyrorel.reminder.single.folder.task",
                    "hs.cyrorel.reminder.single.folder.calendar"
                },
                commonViewerTokens.Concat(new TemplateUiToken[]
                {
                    "reason|The reason for the reminder.|Some reason",
                    "senderDisplayName|The displayname of the sender.|John Doe",
                    "folderName|Name of the folder|My Folder",
                    "recipientName|Name of the email recipient|Someone",
                    "recipients|Names of the email recipients|John Doe, Jane Doe",
                    "creatorName|Name of the creator of the reminder|John Doe",
                    "eventDateTime|Date and time of the reminder|2022-07-06 13:4502Z",
                    "eventDate|Date of the reminder|Thursday, July 6, 2022",
                    "eventTime|Time of the reminder|1:45:02 PM",
                    "priority|Reminder priority: High, Normal or Low|Normal",
                    "creatorEmail|E-Mail of the reminders creator|john@doe.example",
                    "breadcrumb|Item Breadcrumb as text| MY SITE \\ Item",
                }).ToArray()
            },

            {
                new[]
                {
                    "hs.cyrorel.reminder.single.document.email",
                    "hs.cyrorel.reminder.single.document.task",
                    "hs.cyrorel.reminder.single.document.calendar"
                },
                commonViewerTokens.Concat(new TemplateUiToken[]
                {
                    "reason|The reason for the reminder.|Some reason",
                    "senderDisplayName|The displayname of the sender.|John Doe",
                    "documentName|Name of the document|Test.txt",
                    "docName|Name of the document|Test.txt",
                    "recipientName|Name of the email recipient|Someone",
                    "recipients|Names of the email recipients|John Doe, Jane Doe",
                    "creatorName|Name of the creator of the reminder|John Doe",
                    "eventDateTime|Date and time of the reminder|2022-07-06 13:4502Z",
                    "eventDate|Date of the reminder|Thursday, July 6, 2022",
                    "eventTime|Time of the reminder|1:45:02 PM",
                    "priority|Reminder priority: High, Normal or Low|Normal",
                    "creatorEmail|E-Mail of the reminders creator|john@doe.example",
                    "breadcrumb|Item Breadcrumb as text| MY SITE \\ Item",
                }).ToArray()
            },

            {
                new[]
                {
                    "hs.cyrorel.reminder.group.folder.email"
                },
                commonViewerTokens.Concat(new TemplateUiToken[]
                {
                    "reason|The reason for the reminder.|Some reason",
                    "senderDisplayName|The displayname of the sender.|John Doe",
                    "folderName|Name of the folder|My Folder",
                    "recipientName|Name of the email recipient|Someone",
                    "recipients|Names of the email recipients|John Doe, Jane Doe",
                    "recipientGroup|Name of the email recipient group|Some Group",
                    "creatorName|Name of the creator of the reminder|John Doe",
                    "eventDateTime|Date and time of the reminder|2022-07-06 13:4502Z",
                    "eventDate|Date of the reminder|Thursday, July 6, 2022",
                    "eventTime|Time of the reminder|1:45:02 PM",
                    "priority|Reminder priority: High, Normal or Low|Normal",
                    "creatorEmail|E-Mail of the reminders creator|john@doe.example",
                    "breadcrumb|Item Breadcrumb as text| MY SITE \\ Item",
                }).ToArray()
            },

            {
                new[]
                {
                    "hs.cyrorel.reminder.group.document.email"
                },
                commonViewerTokens.Concat(new TemplateUiToken[]
                {
                    "reason|The reason for the reminder.|Some reason",
                    "senderDisplayName|The displayname of the sender.|John Doe",
                    "documentName|Name of the document|Test.txt",
                    "recipientName|Name of the email recipient|Someone",
                    "recipients|Names of the email recipients|John Doe, Jane Doe",
                    "recipientGroup|Name of the email recipient group|Some Group",
                    "creatorName|Name of the creator of the reminder|John Doe",
                    "eventDateTime|Date and time of the reminder|2022-07-06 13:4502Z",
                    "eventDate|Date of the reminder|Thursday, July 6, 2022",
                    "eventTime|Time of the reminder|1:45:02 PM",
                    "priority|Reminder priority: High, Normal or Low|Normal",
                    "creatorEmail|E-Mail of the reminders creator|john@doe.example",
                    "breadcrumb|Item Breadcrumb as text| MY SITE \\ Item",
                }).ToArray()
            },

            {
                new []
                {
                    "hs.cyrorel.calendar.reminder"
                },
                commonViewerTokens.Concat(new TemplateUiToken[]
                {
                    "reason|The reason for the reminder.|Some reason",
                    "senderDisplayName|The displayname of the sender.|John Doe",
                    "name|Name of the document or element.|Test.txt",
                    "creatorName|Name of the creator of the reminder.|John Doe",
                    "eventDateTime|Date and time of the reminder.|2022-07-06 13:4502Z",
                    "eventDate|Date of the reminder.|Thursday, July 6, 2022",
                    "eventTime|Time of the reminder.|1:45:02 PM",
                    "priority|Reminder priority: High, Normal or Low.|Normal",
                    "creatorEmail|E-Mail of the reminders creator.|john@doe.example",
                    "breadcrumb|Item Breadcrumb as text.| MY SITE \\ Item",
                }).ToArray()
            },

            {
                new []
                {
                    "hs.cyrorel.calendar.searchform"
                },
                commonViewerTokens.Concat(new TemplateUiToken[]
                {
                    "creatorName|Name of the creator of the reminder.|John Doe",
                    "breadcrumb|Item Breadcrumb as text.| MY SITE \\ Item",
                    "creatorEmail|E-Mail of the reminders creator.|john@doe.example",
                    "name|Name of the document or element.|Test.txt",
                    "creationDate|Creationdate of the item.|2022-07-06 13:4502Z",
                    "modifiedDate|Date of the last modification of the item.|2022-07-06 13:4502Z",
                    "modifiedName|Name of the last user who has modified the item.|John Doe",
                    "modifiedEmail|E-Mail of the last user who has modified the item.|john@doe.example",
                    "fields|Concatinated list of fields from the item.|doc.Field1=value1,doc.Field2=value2",
                    "doc.CNAME|Document field by common name.|doc.CNAME",
                    "element.CNAME|Element field by common name.|element.CNAME",
                }).ToArray()
            },

            {
                new []
                {
                    "hs.cyrorel.commandaction.sendasemail",
                    "hs.cyrorel.commandaction.sendasemaillinks"
                },
                new TemplateUiToken[]
                {
                    new TemplateUiToken("attachments", "List of attachments with names and links.", new object[] { new { Name = "name", Link = "link", WebLink = "webLink", WebLinkmini = "webLinkmini" } }, "[{Name: 'name', Link: 'link', WebLink: 'webLink', WebLinkMini: 'webLinkMini'}]"),
                    "message|Optional message from cyroRel.Web|Some message"
                }
            },

            {
                new []
                {
                    "hs.cyrorel.plugins.docrevisioning.emailstepaction"
                },
                new TemplateUiToken[]
                {
                    "breadcrumb|Document breadcrumb as text.| MY SITE \\ MyDoc.txt",
                    "docname|The name of the document.|MyDoc.txt",
                    "clientViewer|Anchor with breadcrumb and a link to cyroRel.Standalone.|<a href=\"cyrorel:browse?uri=itemuri\">MY SITE \\ My Folder \\ My Doc</a>",
                    "clientViewerUrl|A link to cyroRel.Standalone.|cyrorel:browse?uri=itemuri",
                    "stepname|The name of the current AttributeFlow step.|SomeStep",
                    "recipientName|Name of the email recipient.|Someone",
                    "recipients|Names of the email recipients.|John Doe, Jane Doe",
                    "recipientGroup|Name of the email recipient group.|Some Group",
                }
            },

            {
                new []
                {
                    "hs.cyrorel.plugins.docrevisioning.reminderstepaction"
                },
                new TemplateUiToken[]
                {
                    "docname|The name of the document.|MyDoc.txt",
                    "stepname|The name of the current AttributeFlow step.|SomeStep"
                }
            },

            // Identity

            {
                new []
                {
                    "hs.cyrorel.identity.registration"
                },
                new TemplateUiToken[]
                {
                    "hostName|The host name of cyroRel.Identity.|myserver.domain",
                    "registrationLink|The registration url.|https://server.domain/register",
                    new TemplateUiToken("contactInfo", "System contact information", new { Email = "admin@server.example", Url = "https://server.example", Text = "Some text" }, "{Email: 'admin@server.example', Url: 'https://server.example', Text: 'Some text'}")
                }
            },

            {
                new []
                {
                    "hs.cyrorel.identity.forgotpassword"
                },
                new TemplateUiToken[]
                {
                    "hostName|The host name of cyroRel.Identity.|myserver.domain",
                    "resetLink|The password reset callback url.|https://server.domain/resetpassword",
                    new TemplateUiToken("contactInfo", "System contact information", new { Email = "admin@server.example", Url = "https://server.example", Text = "Some text" }, "{Email: 'admin@server.example', Url: 'https://server.example', Text: 'Some text'}")
                }
            },

            //Mail Footer
            {
                new []
                {
                    "hs.cyrorel.mail.footer"
                },
                new TemplateUiToken[]
                {
                    "brand|brand name.|cyroRel",
                    "imprint|Label for imprint.|Imprint",
                    "support|Label for support.|Support",
                    "privacy|Label for privacy.|Privacy",
                    "mailDisclaimer|Disclaimer shown in the footer.|This email was automatically sent by cyroRel. Please do not reply directly.",
                    "supportMail|Support Email|support@vendor.example",
                    "brandUrl|Brand URL|https://vendor.example/en/",
                    "privacyUrl|Privacy Url|https://vendor.example/en/data-protection-policy/",
                    "imprintUrl|Imprint Url|https://vendor.example/en/imprint/",
                    "addressAustria|Address of austrian location.|<b>Example Vendor AG</b><br />Sample Street 1<br />1000 Vienna<br />Austria<br />Phone: +43 1 00000-0",
                    "addressGermany|Address of german location.|<b>Example Vendor GmbH</b><br />Sample Street 1<br />90000 Nuremberg<br />Germany<br />Phone: +49 911 000000-0",
                    "addressSwiss|Address of swiss location.|<b>Example Vendor GmbH</b><br />Sample Street 1<br />6300 Zug<br />Switzerland<br />Phone: +41 41 000000-0",
                }
            },

            //Mail Header
            {
                new []
                {
                    "hs.cyrorel.mail.header"
                },
                new TemplateUiToken[]
                {
                    "brand|brand name.|cyroRel",
                    "title|Main header.|Title",
                    "subtitle|Text below the header.|This is the subtitle."
                }
            }
        };

        /// <summary>
        /// Get all allowed tokens for the template with id templateId.
        /// </summary>
        /// <param name="templateId">The template id.</param>
        /// <returns>All UiTokens</returns>
        public static IEnumerable<TemplateUiToken> GetTokens(string templateId)
        {
            // This explicit check makes the exception name templateId. Without it, a null would
            // reach StartsWith inside the lambda. StartsWith would then throw its own
            // ArgumentNullException, naming string's parameter rather than the caller's argument.
            if (templateId == null)
            {
                // This is thrown at the moment of the call. GetTokens is an ordinary method, not
                // an iterator with yield, so the check does not wait for enumeration; only the
                // Concat result returned further down is lazy.
                throw new ArgumentNullException(nameof(templateId));
            }

            // The dictionary is keyed by string[] arrays, which compare by reference. A keyed
            // lookup can never hit, so every call scans the entries in enumeration order. An entry
            // matches when any of its ids starts with templateId, which makes templateId a prefix
            // of the stored id and not the other way round. For example, "hs.cyrorel.share.single"
            // matches both the single-folder and single-document entries, and only the first one
            // enumerated is used. "hs.cyrorel.rssfeed.document" also matches the document share
            // entry before the document change entries. Shortening or reordering ids can therefore
            // silently change which list a template gets. StartsWith(string) is culture-sensitive
            // and case-sensitive. When nothing matches, FirstOrDefault yields a default
            // KeyValuePair whose Value is null.
            var tokenResult = tokens.FirstOrDefault(x => x.Key.Any(y => y.StartsWith(templateId))).Value;

            // Every value in the table is a non-null array, either an array literal or a ToArray
            // result, so null here can only mean that no id matched. For example,
            // "hs.cyrorel.unknown" lands here. So does "hs.cyrorel.mail.header.extra": no stored
            // id begins with that longer string, even though the query itself begins with the
            // stored header id.
            if (tokenResult == null)
            {
                // This returns the commonTokens array itself, as the same instance on every
                // unmatched call and not a copy. The caller therefore gets a one-element sequence
                // that contains only hasCyroRelWeb.
                return commonTokens;
            }

            // Concat is deferred. It yields the matched list in table order first and the common
            // token last, does not remove duplicates, and walks both arrays again on each
            // enumeration of the result. For example, "hs.cyrorel.mail.header" yields brand,
            // title, subtitle and hasCyroRelWeb, four tokens. "hs.cyrorel.identity.registration"
            // yields hostName, registrationLink, contactInfo and then hasCyroRelWeb.
            return tokenResult.Concat(commonTokens);
        }
    }
}
