/*
 * Builds a fixed table of default values for named settings: a single static dictionary filled by
 * a collection initializer when the class is first used. Each key maps to a CascadingSetting whose
 * list holds one Setting at SettingsLevel.Default. That Setting has every scope id at zero, no
 * item URI, the same fixed modified timestamp and the reason text "Default Setting". Every value
 * is a string, so booleans, numbers, paths, lists and URLs are all stored as text, and any
 * conversion happens wherever a value is read. Nothing is computed at run time beyond constructing
 * these objects.
 */
using System;
using System.Collections.Generic;


namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Has no instance members. Everything lives in the static Settings field, so callers use
    /// SettingsDefaults.Settings directly, and creating an instance gives them nothing more.
    /// </summary>
    public class SettingsDefaults
    {
        /// <summary>
        /// The collection initializer calls Add once per pair when the type is first used. A
        /// repeated key would throw ArgumentException inside the static initializer, and every
        /// later access to the class would then fail with TypeInitializationException. The field is
        /// public, static and not readonly, and its CascadingSetting and Setting objects are shared
        /// by reference, so a change made to one is seen by every reader in the process. The
        /// indexer throws KeyNotFoundException for a key that is not listed, while TryGetValue
        /// returns false instead.
        /// </summary>
        public static Dictionary<SettingsName, CascadingSetting> Settings = new Dictionary<SettingsName, CascadingSetting>()
        {
            {
                SettingsName.AlternateMirrorForLongPathNames,
                new CascadingSetting 
                { 
                    Name = "AlternateMirrorForLongPathNames",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // The Name text repeats the dictionary key's identifier, but the two
                            // are typed separately, so renaming the key member leaves this string
                            // unchanged. Every row in the table keeps them equal. The value
                            // "False" is the text bool.ToString() produces, and bool.Parse reads
                            // it whatever its case.
                            Name = "AlternateMirrorForLongPathNames",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.ArchiveDialogApplyToAll,
                new CascadingSetting 
                { 
                    Name = "ArchiveDialogApplyToAll",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Every row has the same shape: Enabled true, all scope ids zero,
                            // ItemUri null and ModifiedBy zero, so nothing ties it to a tenant,
                            // site, user, format or hierarchy. The capital F matters for readers:
                            // an ordinal, case-sensitive comparison with "false" would not match,
                            // while bool.Parse or a comparison with
                            // StringComparison.OrdinalIgnoreCase would.
                            Name = "ArchiveDialogApplyToAll",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.ArchiveDialogAsyncClassification,
                new CascadingSetting 
                { 
                    Name = "ArchiveDialogAsyncClassification",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Another boolean default of "False". Because the value is text,
                            // bool.TryParse reads it without risk of an exception. A value later
                            // replaced by text such as "0" or "no" would make TryParse return
                            // false and bool.Parse throw FormatException.
                            Name = "ArchiveDialogAsyncClassification",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.ArchiveDialogDirectItemUri,
                new CascadingSetting 
                { 
                    Name = "ArchiveDialogDirectItemUri",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // The default is the empty string, not null, so string.IsNullOrEmpty
                            // reports true while a plain null check does not. The row's own
                            // ItemUri property stays null; Value is a separate string that starts
                            // blank.
                            Name = "ArchiveDialogDirectItemUri",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.ArchiveDialogSelectedSearchForm,
                new CascadingSetting 
                { 
                    Name = "ArchiveDialogSelectedSearchForm",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "-1" is a negative integer written as text. int.Parse returns -1,
                            // while uint.Parse throws OverflowException on it. A reader that uses
                            // it as a position in a list has to test for negatives first, or list
                            // indexing throws ArgumentOutOfRangeException.
                            Name = "ArchiveDialogSelectedSearchForm",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "-1"
                        }
                    }
                }  
            },
            {
                SettingsName.BrandingLogoFileName,
                new CascadingSetting 
                { 
                    Name = "BrandingLogoFileName",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Despite the key, the value is a WPF pack URI, not a bare file name.
                            // The application:,,, authority followed by a ;Component path
                            // addresses a resource compiled into the referenced assembly named
                            // before the semicolon, here an image under its Icons folder. It
                            // resolves only when that assembly can be loaded.
                            Name = "BrandingLogoFileName",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "pack://application:,,,/cyroRel.Resources;Component/Icons/hs_logo_small.png"
                        }
                    }
                }  
            },
            {
                SettingsName.BrandingLogoHyperlink,
                new CascadingSetting 
                { 
                    Name = "BrandingLogoHyperlink",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // An absolute http URL whose host lies in the reserved .example
                            // domain. new Uri(value) parses it as an absolute http URI with the
                            // default port 80. Like every value here it is plain text, and nothing
                            // checks it when the table is built.
                            Name = "BrandingLogoHyperlink",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "http://www.vendor.example"
                        }
                    }
                }  
            },
            {
                SettingsName.ClassificationApplyToAll,
                new CascadingSetting 
                { 
                    Name = "ClassificationApplyToAll",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Boolean default "False", in the same form as the other flags. The
                            // surrounding CascadingSetting has ReadOnly false; no entry anywhere
                            // in this table sets ReadOnly to true.
                            Name = "ClassificationApplyToAll",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.ClassificationPostDelete,
                new CascadingSetting 
                { 
                    Name = "ClassificationPostDelete",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Boolean default "False". Reason holds the same literal "Default
                            // Setting" in every row, so that text does not tell one default from
                            // another; only Name and the dictionary key do.
                            Name = "ClassificationPostDelete",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.ClassificationShowDefaultFormatForCreate,
                new CascadingSetting 
                { 
                    Name = "ClassificationShowDefaultFormatForCreate",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Boolean default "False". FormatId is zero here as in every row: the
                            // Setting type has a FormatId slot, but this table never fills it, so
                            // no row here is specific to a format.
                            Name = "ClassificationShowDefaultFormatForCreate",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.CleanupKeepVersionCount,
                new CascadingSetting 
                { 
                    Name = "CleanupKeepVersionCount",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "-1" again, which int.Parse and int.TryParse both turn into minus
                            // one. A list length or element count can never be negative, so a
                            // reader using this value as a count needs its own rule for -1 before
                            // doing arithmetic with it.
                            Name = "CleanupKeepVersionCount",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "-1"
                        }
                    }
                }  
            },
            {
                SettingsName.CleanupKeepVersionType,
                new CascadingSetting 
                { 
                    Name = "CleanupKeepVersionType",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Value is the token "All". If a reader maps it onto an enum with
                            // Enum.Parse, the match is case-sensitive unless the ignoreCase
                            // overload is used. A misspelt token would throw ArgumentException at
                            // read time rather than here, because this table stores only text.
                            Name = "CleanupKeepVersionType",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "All"
                        }
                    }
                }  
            },
            {
                SettingsName.DBQueryFolderHints,
                new CascadingSetting 
                { 
                    Name = "DBQueryFolderHints",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty string default. Calls such as Trim, Split or Length work on it
                            // without a null check, and Length is 0.
                            Name = "DBQueryFolderHints",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.DBQueryHints,
                new CascadingSetting 
                { 
                    Name = "DBQueryHints",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Also empty. Each CascadingSetting owns a fresh List<Setting> built
                            // by its own initializer. The rows of different keys therefore never
                            // share a list or a Setting object, even where their values are equal,
                            // as here and in the row above.
                            Name = "DBQueryHints",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.DocListPagingEnabled,
                new CascadingSetting 
                { 
                    Name = "DocListPagingEnabled",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Boolean default "False". Modified is built with new DateTime(year,
                            // month, day), so its time is midnight and its Kind is
                            // DateTimeKind.Unspecified. It is the same constant in every row and
                            // does not reflect when the table was loaded.
                            Name = "DocListPagingEnabled",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.EmailArchiveOnSent,
                new CascadingSetting 
                { 
                    Name = "EmailArchiveOnSent",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Boolean default "False". Enabled is true on this row even though its
                            // value is "False". The two properties are independent, and Enabled is
                            // true in every row of the table whatever the value.
                            Name = "EmailArchiveOnSent",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.EmailArchiveOnSentDomains,
                new CascadingSetting 
                { 
                    Name = "EmailArchiveOnSentDomains",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty by default. If this is read as a delimited list, "".Split(',')
                            // returns one empty element, not zero. Getting an empty list needs
                            // StringSplitOptions.RemoveEmptyEntries or a test for empty text
                            // first.
                            Name = "EmailArchiveOnSentDomains",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.EmailPostArchiveCategory,
                new CascadingSetting 
                { 
                    Name = "EmailPostArchiveCategory",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty string default, distinct from null. string.IsNullOrWhiteSpace
                            // treats it as blank, as it would a later value made only of spaces.
                            Name = "EmailPostArchiveCategory",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.EmailPreferredClient,
                new CascadingSetting 
                { 
                    Name = "EmailPreferredClient",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // The default is a single client-name token rather than a path or
                            // executable name. It is plain text, so its spelling and case must
                            // match whatever compares against it, and nothing here validates it.
                            Name = "EmailPreferredClient",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "Outlook"
                        }
                    }
                }  
            },
            {
                SettingsName.EmailRestoreEnvironments,
                new CascadingSetting 
                { 
                    Name = "EmailRestoreEnvironments",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty by default. The empty string is stored rather than leaving the
                            // key out, so a lookup for this key finds a row whose Value is present
                            // but has length zero.
                            Name = "EmailRestoreEnvironments",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.FileComparerParam,
                new CascadingSetting 
                { 
                    Name = "FileComparerParam",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty by default. Neither this row nor the next one has a non-empty
                            // default, so both start blank until a value from another level
                            // replaces them.
                            Name = "FileComparerParam",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.FileComparerPath,
                new CascadingSetting 
                { 
                    Name = "FileComparerPath",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty path default. Unlike the Local*Path rows below, it holds no
                            // %name% placeholder, so Environment.ExpandEnvironmentVariables
                            // returns it unchanged. Path.GetFullPath on an empty string throws
                            // ArgumentException, so readers need to handle the blank case.
                            Name = "FileComparerPath",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.GlobalSiteAreaVisibility,
                new CascadingSetting 
                { 
                    Name = "GlobalSiteAreaVisibility",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "0" is text, and int.Parse gives 0. Enum.Parse accepts numeric
                            // strings even for values with no named member, so if a reader
                            // converts this with Enum.Parse, "0" yields the member valued zero,
                            // and a stray "7" would not throw.
                            Name = "GlobalSiteAreaVisibility",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "0"
                        }
                    }
                }  
            },
            {
                SettingsName.HideSkypeInRibbonGroup,
                new CascadingSetting 
                { 
                    Name = "HideSkypeInRibbonGroup",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // One of seven rows defaulting to "True": this one, PreviewShowNotes,
                            // the three Reminder rows, TreeLoadChildren and TreeSortIsAscending.
                            // Every other row holding a boolean word holds "False". The capital T
                            // matches bool.ToString() output.
                            Name = "HideSkypeInRibbonGroup",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "True"
                        }
                    }
                }  
            },
            {
                SettingsName.LayoutSaveUserFolder,
                new CascadingSetting 
                { 
                    Name = "LayoutSaveUserFolder",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Boolean default "False". HierarchyId and SiteId are zero, as in
                            // every row, so this default is tied to no hierarchy id and no site
                            // id.
                            Name = "LayoutSaveUserFolder",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.LocalMirrorPath,
                new CascadingSetting 
                { 
                    Name = "LocalMirrorPath",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // The C# literal's "\\" is one backslash, so the stored value is the
                            // %appdata% placeholder, a backslash and a folder name. The
                            // placeholder stays literal text until something like
                            // Environment.ExpandEnvironmentVariables replaces it. On Windows that
                            // gives the current user's roaming application-data folder, while
                            // unknown variable names are left untouched.
                            Name = "LocalMirrorPath",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "%appdata%\\cyroRelMirror"
                        }
                    }
                }  
            },
            {
                SettingsName.LocalPluginsPath,
                new CascadingSetting 
                { 
                    Name = "LocalPluginsPath",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Same pattern with %temp%, which expands on Windows to the current
                            // user's temporary folder. Without expansion, Directory.Exists on the
                            // raw text looks for a relative folder literally named %temp% under
                            // the working directory and returns false.
                            Name = "LocalPluginsPath",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "%temp%\\cyroRelPlugins"
                        }
                    }
                }  
            },
            {
                SettingsName.LocalWatchPath,
                new CascadingSetting 
                { 
                    Name = "LocalWatchPath",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Uses %userprofile% followed by a Documents folder name, so expansion
                            // gives a folder under the user's profile directory. There is no
                            // trailing backslash, so appending a file name needs a separator,
                            // which Path.Combine adds.
                            Name = "LocalWatchPath",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "%userprofile%\\Documents"
                        }
                    }
                }  
            },
            {
                SettingsName.MailBoxAreaVisibility,
                new CascadingSetting 
                { 
                    Name = "MailBoxAreaVisibility",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "0", the same text held by every *AreaVisibility row and by
                            // ReportGroupVisibility and TreeFolderVisibility. WFMenuVisibility is
                            // the exception among the visibility rows.
                            Name = "MailBoxAreaVisibility",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "0"
                        }
                    }
                }  
            },
            {
                SettingsName.MySiteAreaVisibility,
                new CascadingSetting 
                { 
                    Name = "MySiteAreaVisibility",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "0" again, so int.TryParse succeeds with result 0. A reader applying
                            // one numeric parser to every visibility row works for all of them
                            // except WFMenuVisibility, whose default is empty.
                            Name = "MySiteAreaVisibility",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "0"
                        }
                    }
                }  
            },
            {
                SettingsName.Offline_DiskCleanupFrequency,
                new CascadingSetting 
                { 
                    Name = "Offline_DiskCleanupFrequency",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "60" parses to the integer 60. No unit is stored with it; the reader
                            // decides what the number measures. The text has no sign or
                            // separators, so parsing does not depend on the current culture.
                            Name = "Offline_DiskCleanupFrequency",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "60"
                        }
                    }
                }  
            },
            {
                SettingsName.Offline_DiskUsageLimit,
                new CascadingSetting 
                { 
                    Name = "Offline_DiskUsageLimit",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "0" parses to zero. The text carries no unit and no special marker,
                            // so any meaning given to zero lies with the code that reads it, not
                            // with this table.
                            Name = "Offline_DiskUsageLimit",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "0"
                        }
                    }
                }  
            },
            {
                SettingsName.PreviewFileTypesOpenInImageViewer,
                new CascadingSetting 
                { 
                    Name = "PreviewFileTypesOpenInImageViewer",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // A comma-separated list of five extensions, each with its leading
                            // dot, all lower case and without spaces, so Split(',') yields exactly
                            // five strings. Path.GetExtension also returns the dot, so its output
                            // can be compared directly. A file whose extension has upper-case
                            // letters still needs a case-insensitive comparison to match.
                            Name = "PreviewFileTypesOpenInImageViewer",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ".gif,.jpg,.jpeg,.png,.bmp"
                        }
                    }
                }  
            },
            {
                SettingsName.PreviewPinned,
                new CascadingSetting 
                { 
                    Name = "PreviewPinned",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Boolean default "False". As in each row, the Setting is created
                            // inline as the only element of its list, so Settings[0] on this
                            // CascadingSetting is this object and Settings.Count is 1.
                            Name = "PreviewPinned",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.PreviewShowNotes,
                new CascadingSetting 
                { 
                    Name = "PreviewShowNotes",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "True" by default. bool.Parse("True") returns true, and
                            // Convert.ToBoolean on the same string does too.
                            Name = "PreviewShowNotes",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "True"
                        }
                    }
                }  
            },
            {
                SettingsName.PurgeRequestAuditLocation,
                new CascadingSetting 
                { 
                    Name = "PurgeRequestAuditLocation",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty default. All three PurgeRequest rows start as the empty
                            // string, and none of them has ItemUri set either.
                            Name = "PurgeRequestAuditLocation",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.PurgeRequestFolder,
                new CascadingSetting 
                { 
                    Name = "PurgeRequestFolder",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty string stored in Value, while the row's ItemUri stays null, so
                            // neither field carries a default here.
                            Name = "PurgeRequestFolder",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.PurgeRequestWorkflow,
                new CascadingSetting 
                { 
                    Name = "PurgeRequestWorkflow",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty by default, like its two PurgeRequest neighbours. ModifiedBy
                            // and UserId are zero in every row, so these defaults record no user
                            // id as author or owner.
                            Name = "PurgeRequestWorkflow",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.RecycleBinAreaVisibility,
                new CascadingSetting 
                { 
                    Name = "RecycleBinAreaVisibility",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "0" as text, like the other visibility rows. Value is a string, so a
                            // string comparison has to be made against "0", not against the
                            // integer 0; otherwise the value has to be parsed first.
                            Name = "RecycleBinAreaVisibility",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "0"
                        }
                    }
                }  
            },
            {
                SettingsName.ReminderByCalendar,
                new CascadingSetting 
                { 
                    Name = "ReminderByCalendar",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // All three Reminder rows hold "True". Each has its own key and its
                            // own Setting object, so changing one in the shared table leaves the
                            // other two untouched.
                            Name = "ReminderByCalendar",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "True"
                        }
                    }
                }  
            },
            {
                SettingsName.ReminderByMail,
                new CascadingSetting 
                { 
                    Name = "ReminderByMail",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "True" default. Level is SettingsLevel.Default, the only level used
                            // anywhere in this table.
                            Name = "ReminderByMail",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "True"
                        }
                    }
                }  
            },
            {
                SettingsName.ReminderByTask,
                new CascadingSetting 
                { 
                    Name = "ReminderByTask",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "True" default, completing the three Reminder rows, which are
                            // identical apart from Name and key.
                            Name = "ReminderByTask",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "True"
                        }
                    }
                }  
            },
            {
                SettingsName.ReportGroupVisibility,
                new CascadingSetting 
                { 
                    Name = "ReportGroupVisibility",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "0" like the area-visibility rows and numeric text like them;
                            // int.Parse yields 0.
                            Name = "ReportGroupVisibility",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "0"
                        }
                    }
                }  
            },
            {
                SettingsName.ReportOpenPortalUrlExternal,
                new CascadingSetting 
                { 
                    Name = "ReportOpenPortalUrlExternal",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Boolean default "False". It sits beside ReportPortalUrl in the
                            // initializer, but a Dictionary neither keeps nor uses that placement
                            // for lookups; each row is fetched by its own key.
                            Name = "ReportOpenPortalUrlExternal",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.ReportPortalUrl,
                new CascadingSetting 
                { 
                    Name = "ReportPortalUrl",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // An absolute http URL on the local machine with a path and no
                            // explicit port, so new Uri(value) reports Host "localhost" and Port
                            // 80. Pointing elsewhere takes a value other than this default.
                            Name = "ReportPortalUrl",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "http://localhost/reportserver"
                        }
                    }
                }  
            },
            {
                SettingsName.SearchDefaultContextors,
                new CascadingSetting 
                { 
                    Name = "SearchDefaultContextors",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty string default. It is still a stored entry, so TryGetValue on
                            // this key returns true and hands back a row whose Value has length 0.
                            Name = "SearchDefaultContextors",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.SearchDefaultSorting,
                new CascadingSetting 
                { 
                    Name = "SearchDefaultSorting",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty by default. Typed parsers reject empty text: int.Parse and
                            // bool.Parse throw FormatException, Enum.Parse throws
                            // ArgumentException and bool.TryParse returns false. A reader
                            // therefore has to treat blank as its own case.
                            Name = "SearchDefaultSorting",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.SearchIndexNames,
                new CascadingSetting 
                { 
                    Name = "SearchIndexNames",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty by default. The four SearchIndex rows (Names, Pass, Url, User)
                            // all start blank, so the table supplies none of those four values.
                            Name = "SearchIndexNames",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.SearchIndexPass,
                new CascadingSetting 
                { 
                    Name = "SearchIndexPass",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty string default, with the same shape as its SearchIndex
                            // neighbours.
                            Name = "SearchIndexPass",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.SearchIndexUrl,
                new CascadingSetting 
                { 
                    Name = "SearchIndexUrl",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty rather than a URL. new Uri("") throws UriFormatException and
                            // Uri.TryCreate returns false, so a reader must handle the blank case
                            // before building a Uri.
                            Name = "SearchIndexUrl",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.SearchIndexUser,
                new CascadingSetting 
                { 
                    Name = "SearchIndexUser",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty by default, the last of the four blank SearchIndex rows.
                            Name = "SearchIndexUser",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.SearchMaxContextorValues,
                new CascadingSetting 
                { 
                    Name = "SearchMaxContextorValues",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "10" parses to 10. This row and SearchResultPageSize hold text, not
                            // integers, so they need parsing before any arithmetic: in C#, "10" +
                            // 1 produces the string "101", not 11.
                            Name = "SearchMaxContextorValues",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "10"
                        }
                    }
                }  
            },
            {
                SettingsName.SearchResultPageSize,
                new CascadingSetting 
                { 
                    Name = "SearchResultPageSize",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "20" parses to 20. As text, values compare character by character:
                            // string.CompareOrdinal("20", "3") is negative, so numeric order needs
                            // int parsing first.
                            Name = "SearchResultPageSize",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "20"
                        }
                    }
                }  
            },
            {
                SettingsName.SearchTimeResolution,
                new CascadingSetting 
                { 
                    Name = "SearchTimeResolution",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // A single token containing an underscore and digits, kept exactly as
                            // written. Enum.Parse would accept it only if an enum member has
                            // exactly this name, and this table does not check that one does.
                            Name = "SearchTimeResolution",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "Truncate_15min"
                        }
                    }
                }  
            },
            {
                SettingsName.SharedSiteAreaVisibility,
                new CascadingSetting 
                { 
                    Name = "SharedSiteAreaVisibility",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "0", the last of the five area-visibility rows, all of which hold
                            // the same text.
                            Name = "SharedSiteAreaVisibility",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "0"
                        }
                    }
                }  
            },
            {
                SettingsName.ShellSyncInterval,
                new CascadingSetting 
                { 
                    Name = "ShellSyncInterval",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "300" parses to 300, the largest numeric default in the table. No
                            // unit is stored, so the reader's unit decides its length:
                            // TimeSpan.FromSeconds(300) is five minutes, while 300 milliseconds is
                            // under a third of a second.
                            Name = "ShellSyncInterval",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "300"
                        }
                    }
                }  
            },
            {
                SettingsName.TreeFolderVisibility,
                new CascadingSetting 
                { 
                    Name = "TreeFolderVisibility",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "0" as text, parsed like the visibility rows above. Unlike
                            // WFMenuVisibility, it parses without error.
                            Name = "TreeFolderVisibility",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "0"
                        }
                    }
                }  
            },
            {
                SettingsName.TreeLoadChildren,
                new CascadingSetting 
                { 
                    Name = "TreeLoadChildren",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "True" default, one of the two tree flags that start true.
                            Name = "TreeLoadChildren",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "True"
                        }
                    }
                }  
            },
            {
                SettingsName.TreeSortFieldName,
                new CascadingSetting 
                { 
                    Name = "TreeSortFieldName",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty string rather than a field name. It sits between two boolean
                            // tree rows but is free text, so readers need to handle the blank
                            // case.
                            Name = "TreeSortFieldName",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.TreeSortIsAscending,
                new CascadingSetting 
                { 
                    Name = "TreeSortIsAscending",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "True" default; bool.Parse gives true.
                            Name = "TreeSortIsAscending",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "True"
                        }
                    }
                }  
            },
            {
                SettingsName.UriPreferredClient,
                new CascadingSetting 
                { 
                    Name = "UriPreferredClient",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // A fixed client token, different from EmailPreferredClient's token.
                            // Both are free text, so their case and spelling must match their
                            // readers exactly unless the comparison ignores case.
                            Name = "UriPreferredClient",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "Standalone"
                        }
                    }
                }  
            },
            {
                SettingsName.WebdavDirectOpen,
                new CascadingSetting 
                { 
                    Name = "WebdavDirectOpen",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Three executable file names, comma-separated, lower case, without
                            // spaces and ending in .exe, so Split(',') gives three names.
                            // Process.ProcessName omits the .exe extension while Path.GetFileName
                            // keeps it, so the comparison used decides whether they match. The key
                            // spells Webdav in a different case from the two WebDav rows below;
                            // the Name string matches its own key exactly.
                            Name = "WebdavDirectOpen",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "excel.exe,powerpnt.exe,winword.exe"
                        }
                    }
                }  
            },
            {
                SettingsName.WebDavExtensions,
                new CascadingSetting 
                { 
                    Name = "WebDavExtensions",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty by default, unlike the filled extension list of
                            // PreviewFileTypesOpenInImageViewer. Splitting "" on commas yields one
                            // empty element.
                            Name = "WebDavExtensions",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.WebDavShortUrl,
                new CascadingSetting 
                { 
                    Name = "WebDavShortUrl",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Boolean default "False". A new row added to the table needs a
                            // matching key member and the same four-part pattern: a Name equal to
                            // the key, Level Default, the Reason text and a string Value.
                            Name = "WebDavShortUrl",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.WFActivate,
                new CascadingSetting 
                { 
                    Name = "WFActivate",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // "-1", one of the table's three negative defaults along with
                            // ArchiveDialogSelectedSearchForm and CleanupKeepVersionCount.
                            // int.Parse gives -1.
                            Name = "WFActivate",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "-1"
                        }
                    }
                }  
            },
            {
                SettingsName.WFApps,
                new CascadingSetting 
                { 
                    Name = "WFApps",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty by default. It is one of three WF rows with empty defaults,
                            // together with WFMenuVisibility and WFNoSecurityCheck. The other six
                            // WF rows hold a number, a boolean or a URL.
                            Name = "WFApps",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.WFHSServiceUrl,
                new CascadingSetting 
                { 
                    Name = "WFHSServiceUrl",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // An http URL on the local machine at port 8080, with a path of its
                            // own. WFPortalConnectorUrl uses the same host and port, and so does
                            // WFServerUrl. They are separate strings, so changing the host in one
                            // row leaves the others unchanged.
                            Name = "WFHSServiceUrl",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "http://localhost:8080/ivy/ws/HS/HSAddOns"
                        }
                    }
                }  
            },
            {
                SettingsName.WFMenuVisibility,
                new CascadingSetting 
                { 
                    Name = "WFMenuVisibility",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty by default, unlike the other *Visibility rows, which hold "0".
                            // Here int.Parse throws FormatException and int.TryParse returns
                            // false, so a reader that treats all visibility rows alike must handle
                            // this blank default.
                            Name = "WFMenuVisibility",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.WFNoSecurityCheck,
                new CascadingSetting 
                { 
                    Name = "WFNoSecurityCheck",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Empty string default, neither "True" nor "False". bool.TryParse
                            // returns false on it, and bool.Parse throws FormatException.
                            Name = "WFNoSecurityCheck",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            },
            {
                SettingsName.WFOpenInDefaultBrowser,
                new CascadingSetting 
                { 
                    Name = "WFOpenInDefaultBrowser",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Boolean default "False", the only boolean among the WF rows.
                            Name = "WFOpenInDefaultBrowser",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "False"
                        }
                    }
                }  
            },
            {
                SettingsName.WFPortal,
                new CascadingSetting 
                { 
                    Name = "WFPortal",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // An http URL on the local machine with no explicit port, so it uses
                            // 80, unlike the 8080 of the other WF URLs. Its path includes a long
                            // fixed segment that must be kept exactly as written.
                            Name = "WFPortal",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "http://localhost/ivy/pro/HS/HSJsfWorkflowUi/13EACA2A989BCC3D/DefaultApplicationHomePage.ivp"
                        }
                    }
                }  
            },
            {
                SettingsName.WFPortalConnectorUrl,
                new CascadingSetting 
                { 
                    Name = "WFPortalConnectorUrl",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Same host and port as WFServerUrl with a path added. The text is not
                            // derived from WFServerUrl, so changing that row does not move this
                            // one.
                            Name = "WFPortalConnectorUrl",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "http://localhost:8080/ivy/ws/System/PortalConnector"
                        }
                    }
                }  
            },
            {
                SettingsName.WFServerUrl,
                new CascadingSetting 
                { 
                    Name = "WFServerUrl",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // Host and port only, with no path or trailing slash. With this as the
                            // base, new Uri(baseUri, "a/b") resolves the relative part directly
                            // under the root, producing the same host and port followed by /a/b.
                            Name = "WFServerUrl",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = "http://localhost:8080"
                        }
                    }
                }  
            },
            {
                // 049 (cyroRel.Sync /cleanup): no login cache folder unless one is configured
                SettingsName.LOGIN_CACHE,
                new CascadingSetting 
                { 
                    Name = "LOGIN_CACHE",  
                    ReadOnly = false, 
                    Settings = new List<Setting>() 
                    {
                        new Setting
                        {
                            // The last entry, placed out of alphabetical order, which has no
                            // effect because a Dictionary is searched by key, not by position. Its
                            // key is upper case with an underscore, unlike the rest, and the Name
                            // text matches it exactly.
                            Name = "LOGIN_CACHE",
                            Enabled = true,
                            FormatId = 0,
                            HierarchyId = 0,
                            Level = SettingsLevel.Default,
                            SiteId = 0,
                            TenantId = 0,
                            UserId = 0,
                            ItemUri = null,
                            Modified = new DateTime(2000,01,01),
                            ModifiedBy = 0,
                            OverrideGroup = 0,
                            Reason = "Default Setting",
                            Value = ""
                        }
                    }
                }  
            }
        };
    }
}
