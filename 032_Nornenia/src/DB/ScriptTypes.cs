namespace Nornenia.DB
{
    /// <summary>
    /// The numbers are stored identifiers and must stay stable. The Type notes give the grouping
    /// that each script kind belongs to.
    /// </summary>
    public enum ScriptType
    {
        NotSet = 0,
        Custom = 1,                 // Custom scripts that can/should be executed only once (Type 1)
        SetupInitial = 2,           // Setup scripts that should be executed before all other scripts (Type 2/1)
        Prerequisite = 3,           // Scripts that need to be executed before package or archive unit scripts (Type 2/6)
        SetupFinal = 4,             // Setup script that should be executed after all other scripts (Type 2/1)
        ArchiveUnit = 5,            // Scripts that are used specifically for archive unit scripts (Type 3)
        HybridStore = 6,            // Scripts that are used specifically for hybrid store (Type X)
        Incremental = 7,            // Scripts that can/should be executed more than once (Type 5)
        RewritableScripts = 8,      // Scripts that can be overwritten/updated by an other script with the same script name (Type 6)
        PowerShell = 9,             // Scripts that are PowerShell scripts (Type 4)
        Site = 10,                  // Script that contains site specific logic (Type 7)
        Admin = 11,                 // Scripts used by admin tool only (Type X)
        Lookup = 12,                // Script comprising lookup tables and their reference definitions that should be excluded from adaption business logic, for instance by the copy archive tool (Type X)
        Package = 13,               // Script containing source code for buildable packages (Type 1/ 6)
        Setup = 14,                 // Script that contains setup logic in general (Type 2)
        /// <summary>
        /// After its first 100 statements the script stops logging, which keeps logs small for
        /// scripts that run often.
        /// </summary>
        LogFirstXOnly = 15,         // Script that will only log its first X (=100)  statements because it is typically executed very often (Type X)
        Config = 16,                // Script that contains configuration logic, i.e. for HOST config or MASTER config or similar (Type 8)
        ServerSettings = 17,        // Script that contains ServerSetting definitions and content (Type X)
        Login = 18,                 // Script run on behalf of a login/plug-in registration (named by 056)
        Script = Custom,            // other name of Custom (named by 056)
    }

    public enum SetupType
    {
        NotSet = 0,
        cyroRel = 1,
        HybridStore = 2,
        Admin = 3,
        ScriptPackage = 4,
        Setup = 5, // named (nameof) by the logger for legacy setup rows
    }

    /// <summary>
    /// RepairedOnRetryObjectNotFound marks a statement that failed first and then succeeded on
    /// retry, so it counts neither as executed nor as failed.
    /// </summary>
    public enum StatementStatus
    {
        Executed = 0,
        Failed = 1,
        RepairedOnRetryObjectNotFound = 2,
        Interrupted = 3, // set to run again in the next batch
    }

    /// <summary>
    /// Begin, commit and set-as-failed markers come in triples for the initial setup, the final
    /// setup, scripts and packages, and they bracket the statements of each unit.
    /// </summary>
    public enum StatementType
    {
        NotSet = 0,
        BeginSetupInitial = 1,
        CommitSetupInitial = 2,
        SetAsFailedSetupInitial = 3,
        BeginSetupFinal = 4,
        CommitSetupFinal = 5,
        SetAsFailedSetupFinal = 6,
        BeginScript = 7,
        CommitScript = 8,
        SetAsFailedScript = 9,
        BeginPackage = 10,
        CommitPackage = 11,
        SetAsFailedPackage = 12,
        CustomStatement = 13,
        SetIdentitySequenceOfView = 13, // bound of the logger's own types: types below it are not counted
    }
}
