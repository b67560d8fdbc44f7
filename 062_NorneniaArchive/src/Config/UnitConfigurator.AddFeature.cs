/*
 * Extends an existing archive unit with optional features by changing its database tables
 * according to a flags value. AddFeature tests each flag on its own, in a fixed order, so one call
 * can add several features, and each set flag runs its own branch. Some branches hand off to
 * AddFeature_NORNENIA4 or InvokeSql for each table. Others collect generated SQL commands in a
 * list and pass them as one batch to c456c4f2986e2f333f39a9d92f5dd750a.ExecuteSQLFile. The nested
 * ConditionalReplacer swaps a fixed token in a text for one of two strings, chosen by a boolean.
 */
using System;
using System.Collections.Generic;
using cyroRel.Archive;
using Nornenia.DB;

namespace Nornenia.Archive.Config
{
	/// <summary>
	/// This class provides methods to configure units.
	/// </summary>
	public partial class UnitConfigurator : MarshalByRefObject
	{
		#region IUnitConfiguration implementation

		/// <summary>
		/// This class implements IUnitConfig.
		/// </summary>
		internal partial class cd896da54cbbcd510c2c0416213e2605f : IUnitConfig
		{
			#region IUnitConfig implementation

			/// <summary>
			/// Each branch is entered when the bitwise AND of feature and one option is nonzero.
			/// For example, feature = Thumbnails | DocHash runs the Thumbnails branch first and the
			/// DocHash branch later, and skips every other branch. Nothing is returned, and no
			/// branch depends on what an earlier one did.
			/// </summary>
			public void AddFeature(UnitCreationOptions feature, DBAccess.DBContextLogger dbContextLogger)
			{
				// This branch and the next two differ only in the table type and the two text
				// arguments. All three call AddFeature_NORNENIA4 with true.
				if((feature & UnitCreationOptions.NORNENIA4_Basic)!=0)
				{
					AddFeature_NORNENIA4(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50850), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47246), true, dbContextLogger);
				}

				if((feature & UnitCreationOptions.cyroRelFlatAU)!=0)
				{
					AddFeature_NORNENIA4(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95348), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47324), true, dbContextLogger);
				}

				if((feature & UnitCreationOptions.Thumbnails)!=0)
				{
					AddFeature_NORNENIA4(TableType.Content, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95379), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57941), true, dbContextLogger);
				}

				// AddColumnByName returns a string array for each of the two columns. The arrays
				// are joined in order, the first column's entries before the second's, so both run
				// in a single ExecuteSQLFile call.
				if((feature & UnitCreationOptions.EForms)!=0)
				{
					string[] columns1 = AddColumnByName(TableType.Content, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(14704), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57964), true, true);
					string[] columns2 = AddColumnByName(TableType.Content, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95394), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57989), true, true);
					var columns=new List<string>();
					columns.AddRange(columns1);
					columns.AddRange(columns2);
					c456c4f2986e2f333f39a9d92f5dd750a.ExecuteSQLFile(columns.ToArray(), dbContextLogger);
				}

				// Builds its whole command list first and runs it once at the end, so the order
				// the commands are added is the order they are handed over.
				if((feature & UnitCreationOptions.SAP)!=0)
				{
					TableNames names=GetTableNames();
					string l_schemaDesc,l_tableDesc,l_tableCont;
					// SplitObjectName splits a table name into schema and table parts through its
					// out parameters. Those parts fill the string.Format templates below.
					bool verifyDesc=DBAccess.SplitObjectName(names.Desc, out l_schemaDesc, out l_tableDesc);
					bool verifyCont=DBAccess.SplitObjectName(names.Cont, out l_schemaDesc, out l_tableCont);
					var dynamicGeneratedSqlCommands=new List<string>();
					// Reads the current column lists of the description and content tables once.
					// Every ColumnExist check below searches these lists instead of querying the
					// database again.
					List<Column> nameOfAllColumnsInTableDesc=FillColumnsByName(c456c4f2986e2f333f39a9d92f5dd750a._database, names.Desc, true);
					List<Column> nameOfAllColumnsInTableCont=FillColumnsByName(c456c4f2986e2f333f39a9d92f5dd750a._database, names.Cont, true);
					// Each check adds commands only when ColumnExist returns true for that column
					// in the list read above. Columns that are not found add nothing to the batch.
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45049)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45049), true));
						// BreakOnError picks which of two templates is used for the follow-up
						// command. Either result is formatted with the description schema and
						// table, then passed through ReplaceOptionalScheme.
						if(c456c4f2986e2f333f39a9d92f5dd750a.BreakOnError)
						{
							dynamicGeneratedSqlCommands.Add(c456c4f2986e2f333f39a9d92f5dd750a.ReplaceOptionalScheme(string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95450), l_schemaDesc, l_tableDesc)));
						}
						else
						{
							dynamicGeneratedSqlCommands.Add(c456c4f2986e2f333f39a9d92f5dd750a.ReplaceOptionalScheme(string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45214), l_schemaDesc, l_tableDesc)));
						}
					}
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45066)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45066), true));
					}
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45093)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45093), true));
					}
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45120)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45120), true));
					}
					// For this column and the next two, the generated commands are followed by one
					// extra formatted command on the description table. The two after this one
					// also pass a different second argument to CreateDMLCommandsForColumn.
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45145)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45145), true));
						dynamicGeneratedSqlCommands.Add(c456c4f2986e2f333f39a9d92f5dd750a.ReplaceOptionalScheme(string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45341), l_schemaDesc, l_tableDesc)));
					}
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45166)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50850), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45166), true));
						dynamicGeneratedSqlCommands.Add(c456c4f2986e2f333f39a9d92f5dd750a.ReplaceOptionalScheme(string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45473), l_schemaDesc, l_tableDesc)));
					}
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45189)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50850), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45189), true));
						dynamicGeneratedSqlCommands.Add(c456c4f2986e2f333f39a9d92f5dd750a.ReplaceOptionalScheme(string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(45607), l_schemaDesc, l_tableDesc)));
					}
					// These checks use the content table's column list and TableType.Content. Two
					// of them pass a different second argument from the other three.
					if(ColumnExist(nameOfAllColumnsInTableCont, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46137)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Content, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95654), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46137), true));
					}
					if(ColumnExist(nameOfAllColumnsInTableCont, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46162)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Content, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46162), true));
					}
					if(ColumnExist(nameOfAllColumnsInTableCont, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46189)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Content, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46189), true));
					}
					if(ColumnExist(nameOfAllColumnsInTableCont, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46220)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Content, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46220), true));
					}
					if(ColumnExist(nameOfAllColumnsInTableCont, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46247)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Content, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95654), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46247), true));
					}

					// Builds an EID from the location id, the storage id and this unit's id. Its
					// Prefix() value goes with the database type and description table name into
					// ExecuteGeneratedSqlCommand.
					var rowPrefix=new EID(c456c4f2986e2f333f39a9d92f5dd750a._eim.LocationID,c456c4f2986e2f333f39a9d92f5dd750a._storage.id,this.c6bf45a5da191a4393bc1490719e14aeb.id);
					// The string that ExecuteGeneratedSqlCommand returns is queued as one more
					// command. It runs with the batch and not at this point.
					dynamicGeneratedSqlCommands.Add(ExecuteGeneratedSqlCommand(c456c4f2986e2f333f39a9d92f5dd750a._storage.dbType, names.Desc, rowPrefix.Prefix()));
					// These content-table commands are added last, after every column command and
					// the prefix command.
					dynamicGeneratedSqlCommands.AddRange(CreateFirstEntryCommands(c456c4f2986e2f333f39a9d92f5dd750a._storage.dbType, names.Cont));

					// The list never reaches this call empty. Even when no column matched, it
					// still holds the commands added just above.
					c456c4f2986e2f333f39a9d92f5dd750a.ExecuteSQLFile(dynamicGeneratedSqlCommands.ToArray(), dbContextLogger);
				}

				// Runs when either of the two options is set. If both are set, it still runs only
				// once.
				if((feature & UnitCreationOptions.SAP_ERPatNORNENIA)!=0 ||(feature & UnitCreationOptions.SAP_ERPatNORNENIA_Only)!=0)
				{
					string norneniaTableDesc=GetTableName(TableType.Description);
					string l_schemaDesc,l_tableDesc;
					bool verifyDesc=DBAccess.SplitObjectName(norneniaTableDesc, out l_schemaDesc, out l_tableDesc);
					var dynamicGeneratedSqlCommands=new List<string>();
					// Only the description table is read here, and every check in this branch
					// works on that one list.
					List<Column> nameOfAllColumnsInTableDesc=FillColumnsByName(c456c4f2986e2f333f39a9d92f5dd750a._database, norneniaTableDesc, true);

					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46820)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46820), true));
					}

					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46841)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46841), true));
					}
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46860)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46860), true));
					}
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46881)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46881), true));
					}
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46904)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46904), true));
					}
					// For this column only, a further command is added. It is formatted with the
					// description schema and table and then passed through ReplaceOptionalScheme.
					if(ColumnExist(nameOfAllColumnsInTableDesc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46927)))
					{
						dynamicGeneratedSqlCommands.AddRange(CreateDMLCommandsForColumn(TableType.Description, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50818), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46927), true));
						string localizedPath=string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(46952), l_schemaDesc, l_tableDesc);
						localizedPath=c456c4f2986e2f333f39a9d92f5dd750a.ReplaceOptionalScheme(localizedPath);
						dynamicGeneratedSqlCommands.Add(localizedPath);
					}

					// If no checked column was found, this passes an empty array.
					c456c4f2986e2f333f39a9d92f5dd750a.ExecuteSQLFile(dynamicGeneratedSqlCommands.ToArray(), dbContextLogger);
				}

				// Two pieces of SQL are built through ReplaceSQL from different source strings.
				if((feature & UnitCreationOptions.NorneniaLocalStorage)!=0)
				{
					TableNames names=GetTableNames();
					string sqlInsertLocalStorage=c456c4f2986e2f333f39a9d92f5dd750a.ReplaceSQL(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95683));
					string sqlUpdateLocalStorage=c456c4f2986e2f333f39a9d92f5dd750a.ReplaceSQL(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95423));

					// The same four tables are used by both loops below. Using two loops means
					// every table gets the first InvokeSql call before any table gets the second.
					var variants=new[] { names.Cont,names.ContV,names.Ext,names.ExtV };
					foreach(var table in variants)
					{
						InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, table, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58026), sqlInsertLocalStorage, dbContextLogger);
					}

					foreach(var table in variants)
					{
						InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, table, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58057), sqlInsertLocalStorage, dbContextLogger);
					}
				}

				// The steps run in pairs: first the description table, then its V variant, for two
				// different second arguments.
				if((feature&UnitCreationOptions.DocHash)!=0)
				{
					//Create archive unit DocHash
					TableNames names=GetTableNames();
					string sqlInsertDocHash=c456c4f2986e2f333f39a9d92f5dd750a.ReplaceSQL(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95394));
					string sql=c456c4f2986e2f333f39a9d92f5dd750a.ReplaceSQL(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(95394));

					string l_schemaDesc,l_tableDesc;
					// The schema and table parts are needed only for the follow-up commands
					// formatted inside the two if blocks.
					bool verifyDesc=DBAccess.SplitObjectName(names.Desc, out l_schemaDesc, out l_tableDesc);
					// The extra formatted command runs only when InvokeSql returns true for the
					// description table. The DescV call that follows has no such follow-up.
					if(InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, names.Desc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47673), sqlInsertDocHash, dbContextLogger))
					{
						string command=string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47449), l_schemaDesc, l_tableDesc);
						command=c456c4f2986e2f333f39a9d92f5dd750a.ReplaceOptionalScheme(command);
						c456c4f2986e2f333f39a9d92f5dd750a.ExecuteSQLFile(command, dbContextLogger);
					}
					InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, names.DescV, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47673), sqlInsertDocHash, dbContextLogger);
					// Same pattern as above with a different argument and a different follow-up
					// template. It runs whatever the earlier InvokeSql calls returned.
					if(InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, names.Desc, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47688), sqlInsertDocHash, dbContextLogger))
					{
						string command=string.Format(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47558), l_schemaDesc, l_tableDesc);
						command=c456c4f2986e2f333f39a9d92f5dd750a.ReplaceOptionalScheme(command);
						c456c4f2986e2f333f39a9d92f5dd750a.ExecuteSQLFile(command, dbContextLogger);
					}
					InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, names.DescV, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(47688), sqlInsertDocHash, dbContextLogger);
				}

				if((feature&UnitCreationOptions.HybridStore)!=0)
				{
					//Create archive unit HybridStore
					TableNames names=GetTableNames();
					// One piece of SQL and one argument are used for all four tables, and the
					// boolean results of InvokeSql are not checked.
					string sqlInsertHybridStore=c456c4f2986e2f333f39a9d92f5dd750a.ReplaceSQL(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50905));

					#region TABLE

					InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, names.Cont, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58090), sqlInsertHybridStore, dbContextLogger);
					InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, names.ContV, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58090), sqlInsertHybridStore, dbContextLogger);
					InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, names.Ext, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58090), sqlInsertHybridStore, dbContextLogger);
					InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, names.ExtV, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58090), sqlInsertHybridStore, dbContextLogger);

					#endregion
				}

				// Unlike HybridStore, only the content table and its V variant are changed here.
				if((feature&UnitCreationOptions.AttachmentSplit)!=0)
				{
					TableNames names=GetTableNames();
					string sqlInsertAttachmentSplit=c456c4f2986e2f333f39a9d92f5dd750a.ReplaceSQL(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(14704));

					InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, names.Cont, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58107), sqlInsertAttachmentSplit, dbContextLogger);
					InvokeSql(c456c4f2986e2f333f39a9d92f5dd750a._database, names.ContV, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58107), sqlInsertAttachmentSplit, dbContextLogger);
				}
			}
			#endregion
		}
		#endregion

		/// <summary>
		/// Holds a token and two replacement strings. Replace returns the text with the token
		/// swapped for the string picked by a boolean.
		/// </summary>
		private class ConditionalReplacer
		{
			private string _valueIfTrue;
			private string _valueIfFalse;
			private string _token;

			/// <summary>
			/// The arguments come in the order false value, then true value, which is not the order
			/// the fields are declared in. Swapping them at a call site inverts the result without
			/// any error.
			/// </summary>
			public ConditionalReplacer(string token, string valueIfFalse, string valueIfTrue)
			{
				this._token=token;
				this._valueIfFalse=valueIfFalse;
				this._valueIfTrue=valueIfTrue;
			}

			/// <summary>
			/// Every occurrence of the token is replaced, not just the first. For example, token
			/// "{X}", false value "A" and true value "B" turn "a{X}b{X}" into "aBbB" when condition
			/// is true and into "aAbA" when it is false.
			/// </summary>
			public string Replace(string text, bool condition)
			{
				var source=text;
				var token=_token;
				string replacement;

				if(condition==true)
				{
					replacement=_valueIfTrue;
				}
				else
				{
					replacement=_valueIfFalse;
				}

				// string.Replace throws if the token is null or empty. A null replacement removes
				// the token from the text. If text is null, this throws a NullReferenceException.
				return source.Replace(token, replacement);
			}
		}
	}
}
