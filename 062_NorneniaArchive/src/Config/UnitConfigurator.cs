using System;
using System.Configuration;
using System.Data;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;

#if NORNENIA_OFFLINE
#else
#endif

namespace Nornenia.Archive.Config // CONFIGURATION PACKAGE
{

  /// <summary>
  /// This class is a mediator between IConfigurator nad ArchiveDBCreator. How ever IConfigurator is implemented
  /// from the language independent component, ArchiveDBCreator only accepts NorneniaConfigSection objects.
  /// Thus, this class provides the object of type NorneniaConfigSection to the 
  /// StartArchiveDBCreation (ArchiveDBCreator) method. It is also responsible for constructing NorneniaConfigSection
  /// from either function parameters or the file.
  /// 
  /// This class also provides generators for the selected database, if such is required.
  /// </summary>
  public partial class UnitConfigurator : System.MarshalByRefObject
  {
    private const int DefaultLimit = 900;


    // unit configuration section
    private NorneniaConfigSection.Archive archive;
    private System.Configuration.Configuration configuration;
    private Internal.ArchiveUnitAccess archiveAccess;
    private NorneniaConfigSection norneniaSection;
    

    /// <summary>
    /// Default constructor. This constructor is intended to be used only for interface like GUI.
    /// The functions which must be called directly afterwards within this class are:
    /// 1. ArchiveFile
    /// 2. ArchiveDBCreator
    /// Every other function on this object will raise exception and will make disposal of this
    /// object impossible until these two functions are called
    /// 3. Configuration properties.
    /// </summary>
    public UnitConfigurator()
    {
    }

    /// <summary>
    /// Load configuration. The file name of the needed configuration is stored in the
    /// module itself (NORNENIA.PAMCONFIG).
    /// </summary>
    /// <param name="configFile">Configuration file</param>
    /// <param name="archiveId">Unique Id of the Archive</param>
    public UnitConfigurator(string configFile, short archiveId)
    {
      this.Initialize(configFile, archiveId, 0);
    }
    
    /// <summary>
    /// Load configuration. The file name of the needed configuration is stored in the
    /// module itself (NORNENIA.PAMCONFIG).
    /// </summary>
    /// <param name="configFile">Configuration file</param>
    /// <param name="archiveId">Unique Id of the Archive</param>
    /// <param name="unitId">Unique Id of the unit</param>    
    public UnitConfigurator(string configFile, short archiveId, short unitId)
    {
      this.Initialize(configFile, archiveId, unitId);
    }

    /// <summary>
    /// Load configuration from the class
    /// </summary>
    /// <param name="norneniaSection">Configuration</param>
    /// <param name="configuration">Configuration</param>
    /// <param name="archiveId">Unique Id of the Archive</param>
    /// <param name="optionalUnit">Unique Id of the unit</param>
    public UnitConfigurator(NorneniaConfigSection norneniaSection, Configuration configuration, short archiveId, short optionalUnit)
    {
      this.norneniaSection = norneniaSection;
      this.configuration = configuration;

      this.archiveAccess = 
        Internal.ArchiveUnitAccess.Create(this.norneniaSection, archiveId, optionalUnit, true, null);
      NorneniaArchiveAccessInt.NorneniaArchiveConnection.CheckConsistency(this.archiveAccess, true, null, null);
    }

    /// <summary>
    /// Load configuration from the class
    /// </summary>
    /// <param name="norneniaSection">Configuration</param>
    /// <param name="configuration">Configuration</param>
    /// <param name="archiveId">Unique Id of the Archive</param>
    public UnitConfigurator(NorneniaConfigSection norneniaSection, Configuration configuration, short archiveId)
      : this(norneniaSection, configuration, archiveId, 0)
    {
    }

    internal UnitConfigurator(NorneniaConfigSection norneniaSection, short archiveId, NorneniaDBConnection connection = null, IDbTransaction transaction = null, short unitId = 0)
    {
      this.norneniaSection = norneniaSection;
      this.archive = norneniaSection.archives.FindById(archiveId);
      if (this.archive == null)
      {
        throw new Nornenia.NorneniaKeyNotFoundException(
          Nornenia.LangString.CreateOwnRes("NorneniaArchiveManager.ArchiveIdNoFoundEx", archiveId));
      }

      this.archiveAccess = Internal.ArchiveUnitAccess.Create(this.norneniaSection, archiveId, unitId, true, null);
      NorneniaArchiveAccessInt.NorneniaArchiveConnection.CheckConsistency(this.archiveAccess, true, connection, transaction);
    }

     
    private const string CreateDTabTable =
       "CREATE TABLE {0}.PAMDTAB\r\n(\r\n  ARCUNITID      {1},\r\n  DTYTAB         {1},\r\n  DDTAB          {2},\r\n  DCTAB          {2},\r\n  DCONEXTTAB     {2},\r\n  DACITAB        {2},\r\n  DVERDTAB       {2},\r\n  DVERCTAB       {2},\r\n  DVERCONEXTTAB  {2},\r\n  DCONTYPETAB    {2}\r\n)";
    
    private const string CreateDTabIndex =
      "CREATE UNIQUE INDEX %ORA_SCHEME%PAMDTAB_ARCUNITID on {0}.PAMDTAB (ARCUNITID)";
    
    private const string CreateUnitsTable =
      "CREATE TABLE {0}.PAMUNITS(\r\n    ARCUNITID     {1} NOT NULL ,\r\n    ARCUNITTABLE  {2} ,\r\n    ARCUNITNAME   {2} ,\r\n    ARCUNITDOCTABLE   {2} ,\r\n    ARCUNITUSERTABLE  {2} ,\r\n    ARCUNITGROUPTABLE {2} ,\r\n    ARCUNITLOGTABLE   {2} ) ";
    
    private const string CreateUnitsIndex =
      "CREATE UNIQUE INDEX %ORA_SCHEME%PAMUNITS_ARCUNITID on {0}.PAMUNITS (ARCUNITID)";



    // Table for all relational attributes
    private AttributeColumn[] relationalAttributes = new AttributeColumn[] {
        AttributeColumn.Create(
        Internal.Strings.Get(15013), true)
      , AttributeColumn.Create(
        Internal.Strings.Get(50070), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50101), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50136), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50167), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50204), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50217), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50256), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(49680), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50281), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50320), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50365), true)
      , AttributeColumn.Create(
        Internal.Strings.Get(49650), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50396), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50425), false)
      , AttributeColumn.CreateExtended(
        Internal.Strings.Get(50446), false)
      , AttributeColumn.CreateExtended(
        Internal.Strings.Get(50477), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50492), true)
      , AttributeColumn.Create(
        Internal.Strings.Get(50503), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(49715), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50548), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(16382), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(49740), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50577), false)
    };
    
    private AttributeColumn[] additionalAttributes = new AttributeColumn[] { 
        AttributeColumn.Create(
        Internal.Strings.Get(50616), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50647), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50682), false)
      , AttributeColumn.Create(
        Internal.Strings.Get(50719), false)
    };
    
    private AttributeMapping[] attributeMappings = new AttributeMapping[] {
        new AttributeMapping(
        Internal.Strings.Get(14851),
        Internal.Strings.Get(50750),
        Internal.Strings.Get(50767))
      , new AttributeMapping(
        Internal.Strings.Get(14753),
        Internal.Strings.Get(50782),
        Internal.Strings.Get(50801))
      , new AttributeMapping(
        Internal.Strings.Get(50818),
        Internal.Strings.Get(50831),
        Internal.Strings.Get(49282))
      , new AttributeMapping(
        Internal.Strings.Get(50850),
        Internal.Strings.Get(50865),
        Internal.Strings.Get(49297))
      , new AttributeMapping(
        Internal.Strings.Get(14704),
        Internal.Strings.Get(50884),
        Internal.Strings.Get(49873))
      , new AttributeMapping(
        Internal.Strings.Get(50905),
        Internal.Strings.Get(50920),
        Internal.Strings.Get(49321))
      , new AttributeMapping(
        Internal.Strings.Get(14801),
        Internal.Strings.Get(50941),
        Internal.Strings.Get(49189))
    };
    
    
    private string defaultName =
      Internal.Strings.Get(50950);

    private static string firstStatement = Internal.Strings.Get(51096);

    private static string[] firstStatements = new string[] {
        Internal.Strings.Get(52974)
      , Internal.Strings.Get(53093)
    };

    private static string[] firstAlternativeStatements = new string[] {
        Internal.Strings.Get(53218)
      , Internal.Strings.Get(53315)
    };

    private static string secondStatement = Internal.Strings.Get(53412);

    private static string[] secondStatements = new string[] {
        Internal.Strings.Get(54858)
      , Internal.Strings.Get(54983)
    };

    private static string[] secondAlternativeStatements = new string[] {
        Internal.Strings.Get(53218)
    };

    private static string thirdStatement = Internal.Strings.Get(55094);

    private static string[] thirdStatements = new string[] {
        Internal.Strings.Get(56154)
      , Internal.Strings.Get(56275)
    };

    private static string[] thirdAlternativeStatements = new string[] {
        Internal.Strings.Get(56400)
      , Internal.Strings.Get(56501)
    };

    private static string fourthStatement = Internal.Strings.Get(56602);
        
        
    private void Initialize(string configFile, short archiveId, short unitId)
    {
      // Open config session in order buld upgrade the settings later

      this.norneniaSection = NorneniaConfigSection.OpenFile(configFile, out this.configuration);
      if(this.norneniaSection == null)
      {
        throw new ConfigurationErrorsException(Internal.Strings.Get(35380));
      }
        
      this.archive = this.norneniaSection.archives.FindById(archiveId);
      if(this.archive == null)
      {
        throw new Nornenia.NorneniaKeyNotFoundException(null, 
          Nornenia.LangString.CreateOwnRes("NorneniaArchiveManager.ArchiveIdNoFoundEx", archiveId));
      }

      // Check if data consistent
      this.archiveAccess = 
          Internal.ArchiveUnitAccess.Create(this.norneniaSection, archiveId, unitId, true, null);
      
      NorneniaArchiveAccessInt.NorneniaArchiveConnection.CheckConsistency(this.archiveAccess, true, null, null);
    }
        
    #region UTILITY

    internal static string BuildStatement(DatabaseType databaseType, string owner, string name)
    {
      switch (databaseType)
      {
        case DatabaseType.Oracle:
          return string.Format(Internal.Strings.Get(35499), owner, name);

        default:
          return string.Format(Internal.Strings.Get(36555), owner, name);
      }
    }


    internal static string[] BuildStatements(DatabaseType databaseType, string name)
    {
      
      string statement;
      
      switch (databaseType)
      {
        case DatabaseType.Oracle:
          statement = string.Format(Internal.Strings.Get(36899), name);
          return new string [] {statement};

        default:
          statement = string.Format(Internal.Strings.Get(40057), name);
          return new string [] {statement};
      }

    }
        

    #endregion

  }

}
