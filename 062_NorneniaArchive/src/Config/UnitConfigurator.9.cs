using System;
using System.Data.Odbc;
using System.Data.OleDb;
using Nornenia.DB;
using NorneniaConfigSection;
using Nornenia.Config;
using Nornenia.DB.DBAccess;
using Nornenia.Archive.IndexTypes;

namespace Nornenia.Archive.Config
{
    public partial class UnitConfigurator : MarshalByRefObject
    {
    }
}
