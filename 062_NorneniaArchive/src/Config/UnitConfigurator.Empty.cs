using System;
using System.Data.Odbc;
using System.Data.OleDb;
using Nornenia.DB;
using static Nornenia.Archive.NorneniaConfigSection;
using Nornenia.Config;
using static Nornenia.DB.DBAccess;

namespace Nornenia.Archive.Config
{
    public partial class UnitConfigurator : MarshalByRefObject
    {
    }
}
