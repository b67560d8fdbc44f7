/*
 * Creates a new archive unit: it settles the unit's numeric id, derives its seven table names,
 * builds and runs the DDL for those tables, records the unit's columns and table names in registry
 * tables, and returns the unit through Edit. The work runs in two database passes over the
 * caller's connection and transaction. The first pass checks the id against existing rows and
 * collects extra queries from CreateTables; the second runs all generated statements and the
 * registry inserts, then commits. Between the passes, each UnitCreationOptions flag is tested on
 * its own and appends column fragments, info-table rows and extra index queries, so the
 * contributions of several flags add up. A connection that is null or a DBConnectionLogger sends
 * both passes through a logging context and a create script, while any other connection uses a
 * plain DBContext with no script.
 */
using Nornenia.Archive.Config.Client;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using System;
using System.Collections.Generic;
using System.Data;

namespace Nornenia.Archive.Config
{
    public partial class UnitConfigurator : MarshalByRefObject
    {
        /// <summary>
        /// Returns the editable config of the new unit. Pass unitId 0 to have an id chosen for you.
        /// Any other id is checked against existing rows and rejected with an ArgumentException if
        /// it is already taken.
        /// </summary>
        public IUnitConfig Create(short unitId, string name, UnitCreationSettings settings, ICreateTable createTableCallback, NorneniaDBConnection connection, IDbTransaction transaction)
        {
            // A case-insensitive match of the name against one fixed unit name turns on
            // DefaultSearchableColumns for the description tables built below.
            bool defaultSearchable = name.Equals($"§1eb737b8b0fe2c2b752da717b8cecb265", StringComparison.InvariantCultureIgnoreCase);
            // Zero signals automatic id selection, and it also seeds the search for the highest id
            // below.
            bool autoCalculateId = unitId == 0;

            DatabaseType dbType = dbConfigurator.dbType;

            NorneniaConfigSection.Archive.Unit unitInfo = new NorneniaConfigSection.Archive.Unit();

            if (autoCalculateId)
            {
                // Starting from 0, this takes the highest id among the units already in the
                // configuration and adds one. For configured ids 3 and 7 the candidate becomes 8,
                // and with no configured units it becomes 1. The first pass may still raise it.
                foreach (NorneniaConfigSection.Archive.Unit unit in dbConfigurator.units)
                    unitId = Math.Max(unitId, unit.id);
                unitId++;
            }

            TableNames tableNames = new TableNames();
            UnitCreationOptions options = settings.UnitCreationOptions;
            // Only one naming scheme is applied. AUWithoutPrefix wins over any TablePrefix, and an
            // empty or null TablePrefix falls back to a prefix built from the tenant id.
            if (options.HasFlag(UnitCreationOptions.AUWithoutPrefix))
            {
                tableNames.SetToNewFormat(name, dbConfigurator.dbScheme);
            }
            else if (string.IsNullOrEmpty(settings.TablePrefix))
            {
                // The prefix is a fixed format string filled in with dbConfigurator.TenantId.
                tableNames.SetToPrefix(string.Format($"§06898899c90312ec81ee", dbConfigurator.TenantId), name, dbConfigurator.dbScheme);
            }
            else
            {
                tableNames.SetToPrefix(settings.TablePrefix, name, dbConfigurator.dbScheme);
            }
            // CreateTables fills this list in the first pass, and the second pass runs it after
            // the SAP queries.
            List<string> extraQueries = new List<string>();

            // The default archive is handed only to the logging context; the plain DBContext is
            // created without it.
            NorneniaConfigSection.Archive archive = archivesData.archives.FindById(archivesData.defaultArchive);
            DBConnectionLogger connectionLogger = connection as DBConnectionLogger;
            // useLogger is true for a null connection as well as for a DBConnectionLogger, so a
            // null connection reaches DBContext.CreateNew as a null connectionLogger. In each pass
            // exactly one of contextLogger and context is non-null, which is why later calls
            // choose between them with ?. and ??.
            bool useLogger = connection == null || connectionLogger != null;

            // The first pass opens with false as the third argument, while the second pass uses
            // true. The script exists only on the logging path, so the script?. calls do nothing
            // otherwise.
            using (DBContextLogger contextLogger = useLogger ? DBContext.CreateNew(connectionLogger, transaction, false, dbConfigurator, archive) : null)
            using (DBContext context = useLogger ? null : DBContext.CreateNew(connection, transaction, false, dbConfigurator))
            using (ScriptLogger script = contextLogger?.Connection.Factory.BeginScript(ScriptType.Create))
            {
                try
                {
                    bool isIdentityTable = TableExistsColumn(contextLogger?.Connection ?? context.Connection, useLogger ? contextLogger.Transaction : context.Transaction, dbConfigurator.dbScheme, $"§0e41fd6bdf385bbde1c5", "id", new string[] { "uniqueidentifier" }, createTableCallback);
                    // The id collision check and the database maximum check run only when this
                    // column check returns false. When it returns true, the id worked out from the
                    // configuration is kept unchecked.
                    if (!TableExistsColumn(contextLogger?.Connection ?? context.Connection, useLogger ? contextLogger.Transaction : context.Transaction, dbConfigurator.dbScheme, $"§13bda6530031c4c10816", $"§16f66874248e4a147220", new string[] { "int" }, createTableCallback))
                    {
                        if (autoCalculateId)
                        {
                            using (NorneniaDBCommand cmd = contextLogger?.Connection.CreateCommand(contextLogger.Transaction) ?? context.Connection.CreateCommand(context.Transaction))
                            {
                                cmd.CommandTimeout = QueryTimeout;
                                cmd.CommandText = "SELECT MAX(id) FROM " + DBAccess.BuildObjectName(dbConfigurator.dbScheme, $"§0e41fd6bdf385bbde1c5");
                                // MAX(id) is NULL on an empty table, and 0 is passed to
                                // ConvertValue as its fallback. The result plus one is compared
                                // with the configured candidate: a candidate of 8 and a database
                                // maximum of 10 give 11, while a candidate of 8 and a database
                                // maximum of 4 keep 8.
                                short maxUnitId = DBAccess.ConvertValue<short>(cmd.ExecuteScalar(), 0);
                                maxUnitId++;
                                unitId = Math.Max(unitId, maxUnitId);
                            }
                        }
                        else
                        {
                            using (NorneniaDBCommand cmd = contextLogger?.Connection.CreateCommand(contextLogger.Transaction) ?? context.Connection.CreateCommand(context.Transaction))
                            {
                                cmd.CommandTimeout = QueryTimeout;
                                // The id is bound as a parameter. AddParameterInValue returns the
                                // placeholder text, which string.Format puts into the WHERE
                                // clause.
                                cmd.CommandText = string.Format("SELECT appName FROM {0} WHERE id={1}", DBAccess.BuildObjectName(dbConfigurator.dbScheme, $"§0e41fd6bdf385bbde1c5"), cmd.AddParameterInValue($"§fa927dd3b852a115b9eb", unitId));
                                using (IDataReader reader = cmd.ExecuteReader())
                                    if (reader.Read())
                                    {
                                        // Any row found means the requested id is taken, and the
                                        // message carries the id and the appName read from that
                                        // row. The throw passes through the catch below, which
                                        // marks the script failed before rethrowing.
                                        throw new ArgumentException(string.Format(Resources.UnitId_Already_Used, unitId, reader.GetString(0)));
                                    }
                            }
                        }
                    }

                    // This runs after the id checks, so a rejected id stops before CreateTables is
                    // reached. Its returned queries are kept here and executed only in the second
                    // pass.
                    extraQueries = CreateTables(name, tableNames, contextLogger?.Connection ?? context.Connection, useLogger ? contextLogger.Transaction : context.Transaction, false);

                    // Closes the first pass's script; this pass calls no Commit on its context.
                    script?.CommitScript();
                }
                catch (Exception ex)
                {
                    // On the plain path script is null, so the exception is only rethrown, and
                    // throw keeps its original stack trace.
                    script?.SetAsFailed(ex.ToString());
                    throw;
                }
            }

            // unitInfo gets its final id only now, because the first pass can raise it.
            unitInfo.name = name;
            unitInfo.id = unitId;

            // Built from the location, the database configurator id and the unit id; its Prefix()
            // feeds only the SAP description query.
            EID unitEID = new EID(archivesData.LocationID, dbConfigurator.id, unitId);

            // queries holds table and index DDL in build order. additionalQueries holds the SAP
            // queries followed by the CreateTables output, and the second pass runs queries first,
            // then additionalQueries.
            List<string> queries = new List<string>();
            List<string> additionalQueries = new List<string>();
            List<string> descAddColQueries = new List<string>();
            List<string> contAddColQueries = new List<string>();
            List<string> extAddColQueries = new List<string>();
            // These are column-definition fragments appended to each table's base columns; the
            // readable ones begin with a comma and a space.
            string DescColsAdd = "";
            string ContColsAdd = "";
            string ExtColsAdd = "";
            string indices;
            // Rows for the info table, written in the second pass after the base description
            // columns.
            List<ColumnInfo> infoColumns = new List<ColumnInfo>();

            if (defaultSearchable)
                DescColsAdd += DefaultSearchableColumns;

            // Each option below is tested on its own, so several set flags append their fragments
            // in the order of these blocks. Thumbnails plus EForms, for example, gives the
            // thumbnail fragment followed by ", fmBLOB BLOB" in ContColsAdd.
            if (options.Has(UnitCreationOptions.Thumbnails))
            {
                ContColsAdd += $"§a9f36cf2e7acc594d3487616dccbb30e";
            }

            if (options.Has(UnitCreationOptions.EForms))
            {
                ContColsAdd += $", fmBLOB BLOB";
            }

            // SAP adds to both the description and the content tables. It appends column
            // fragments, info rows made with Create for description and CreateCont for content,
            // extra index queries for each table, and SAP queries built for the configured
            // database type.
            if (options.Has(UnitCreationOptions.SAP))
            {
                DescColsAdd += $"§a6db144339e5e2e3e353f1f6f4609a3a";
                infoColumns.Add(ColumnInfo.Create($"§f132aa8c8f3bf35ebc51aad479439ffed6890e17", false));
                infoColumns.Add(ColumnInfo.Create($"§17c1fc0a308a4ff58426776cdb55b018d6890e17", false));
                infoColumns.Add(ColumnInfo.Create($"§10d4fdb6f6d03b2fb64dc375c01d5ce5d6890e17", false));
                infoColumns.Add(ColumnInfo.Create($"§12edebe6df953ef131df009ec36749ebd6890e17", false));
                infoColumns.Add(ColumnInfo.Create($"§af37fc853930287d2b6797ea9a57cb91d6890e17", false));
                infoColumns.Add(ColumnInfo.Create($"§7083fba766704897dbe02e925c3a8d89d6890e17", false));
                infoColumns.Add(ColumnInfo.Create($"§adfd0dbca8d44b33f19d9b66014c54ace83fb16489c7343d9dcf014c8bd9e713", false));
                descAddColQueries.Add($"§23eb8f7b57e06189ddd7be9983e53024");
                descAddColQueries.Add($"§0cb3c0b04bf3787e015f204431e37d6a");
                descAddColQueries.Add($"§e84d2147dfaf7f4e4da30097b21a2c9d");
                descAddColQueries.Add($"§2391ad76cce987b27e66b9eb2ad5be3e");
                ContColsAdd += $"§1a6961a0cebb3c57acfdb062c6fd92ac";
                infoColumns.Add(ColumnInfo.CreateCont($"§0e14710d27c8fd9338e4fb26d13bfc59", false));
                infoColumns.Add(ColumnInfo.CreateCont($"§2928e5560553b2d9fbad94bae7075f89", false));
                infoColumns.Add(ColumnInfo.CreateCont($"§c873cfbd325429fc37e945b6ab2719e2", false));
                infoColumns.Add(ColumnInfo.CreateCont($"§2ec8b5e3dbb425e5b6055d7753f15b21", false));
                infoColumns.Add(ColumnInfo.CreateCont($"§d936b6ea931f17bbe326fe5bea63d3e3", false));
                contAddColQueries.Add($"§4a8048788dab02ee153dc2d769940e15");
                // The description query depends on the EID prefix, while the content queries
                // depend only on the table name and database type.
                additionalQueries.Add(BuildSAPDescQuery(dbConfigurator.dbType, tableNames.Desc, unitEID.Prefix()));
                additionalQueries.AddRange(BuildSAPContQueries(dbConfigurator.dbType, tableNames.Cont));
            }

            if (options.Has(UnitCreationOptions.SAP_ERPatNORNENIA))
            {
                // SAP and SAP_ERPatNORNENIA append the same description column text. Enabling both
                // adds that text twice.
                DescColsAdd += $"§a6db144339e5e2e3e353f1f6f4609a3a";
                infoColumns.Add(ColumnInfo.Create($"§01909e03583537435e5dd9b1a66ad90f9b818ed73b8a23dcac55806dbbd43cb3", false));
                infoColumns.Add(ColumnInfo.Create($"§01909e03583537435e5dd9b1a66ad90fc2da357e8f519d3eebb1923366b9c9a6", false));
                infoColumns.Add(ColumnInfo.Create($"§01909e03583537435e5dd9b1a66ad90f05e52b76adcfa18fa9fe18a3647892b8", false));
                infoColumns.Add(ColumnInfo.Create($"§01909e03583537435e5dd9b1a66ad90f7484fa22746b72c6f4bb69f4aaed0c55", false));
                infoColumns.Add(ColumnInfo.Create($"§01909e03583537435e5dd9b1a66ad90f63599c027a3f4fe32d9b168aac8de413", false));
                infoColumns.Add(ColumnInfo.Create($"§01909e03583537435e5dd9b1a66ad90f60e8d3f68c93f7a34eb719d90c258fc3", false));
                descAddColQueries.Add($"§01909e03583537435e5dd9b1a66ad90f80015aaa70a180ef7d22b3908ae9f317");
            }

            if (options.Has(UnitCreationOptions.NorneniaLocalStorage))
            {
                // The size columns go into both the content and the external tables, and through
                // the shared fragments into their V tables as well.
                ContColsAdd += $", fileSizeOriginal bigint";
                ContColsAdd += $", fileSizeErender bigint";
                ExtColsAdd += $", fileSizeOriginal bigint";
                ExtColsAdd += $", fileSizeErender bigint";
            }

            if (options.Has(UnitCreationOptions.NORNENIA4_Basic))
            {
                DescColsAdd += $"§ae94caf73182d90714b43e781d4da571";
                infoColumns.Add(ColumnInfo.Create($"§e7040ed784b3ddb15317b155c266281d7077d66809f34d5a15bdecc19f303977", false));
            }

            if (options.Has(UnitCreationOptions.cyroRelFlatAU))
            {
                DescColsAdd += $"§c3c30a989cd2c60148f3feedacdfd945";
                infoColumns.Add(ColumnInfo.Create($"§07613b9d35ac7b7a758c2185cf2a8d28", false));
            }

            // DocHash adds two description column fragments, two index queries and two info rows.
            if (options.Has(UnitCreationOptions.DocHash))
            {
                DescColsAdd += $"§2261ee6dcbf2bacb416d0a8f34894297";
                DescColsAdd += $"§1919d9ec022ac0f2ebf6ee016b71671b";
                descAddColQueries.Add($"§7c6e7b492e794efb836c086a99c85979");
                descAddColQueries.Add($"§ae241d427cdf767b9c624c6c43975d1b");
                infoColumns.Add(ColumnInfo.Create($"§8f16f667dc89d448b0ab4718d0e07c41", false));
                infoColumns.Add(ColumnInfo.Create($"§0c06ee85b9cc3c16e1621beadac86e43", false));
            }

            if (options.Has(UnitCreationOptions.HybridStore))
            {
                // contTheme is added to the content and external tables alike.
                ContColsAdd += $", contTheme char(10)";
                ExtColsAdd += $", contTheme char(10)";
            }

            if (options.Has(UnitCreationOptions.AttachmentSplit))
            {
                // source goes only into the content tables, unlike the HybridStore column.
                ContColsAdd += $", source char(10)";
            }

            // BuildTable appends the create statement to queries and hands back index text through
            // indices. SingleValueIndex then turns that text into index queries for the same
            // table, and indices is reused for each table. Extra index queries are passed with a
            // single empty column name instead of a column list.
            BuildTable(queries, tableNames.Desc, DescColumns, DescColsAdd, $"§3599fea6d60f96f828beeaa292862e15f8bba72c87d682548aabdbb62e424081", out indices, createTableCallback);
            SingleValueIndex(queries, tableNames.Desc, DescIndexColumns, indices);
            foreach (string query in descAddColQueries)
                SingleValueIndex(queries, tableNames.Desc, new string[] { "" }, query);

            BuildTable(queries, tableNames.Cont, ContColumns, ContColsAdd, $"§b1689f1acf930eba91a2985060d01f02f8bba72c87d682548aabdbb62e424081", out indices, createTableCallback);
            SingleValueIndex(queries, tableNames.Cont, ContIndexColumns, indices);
            foreach (string query in contAddColQueries)
                SingleValueIndex(queries, tableNames.Cont, new string[] { "" }, query);

            BuildTable(queries, tableNames.Ext, ExtColumns, ExtColsAdd, $"§c8e61b007e02f56263d93e3b836ac5f3f8bba72c87d682548aabdbb62e424081", out indices, createTableCallback);
            SingleValueIndex(queries, tableNames.Ext, ExtIndexColumns, indices);
            foreach (string query in extAddColQueries)
                SingleValueIndex(queries, tableNames.Ext, new string[] { "" }, query);

            // The info table takes no extra columns and gets no index call here.
            BuildTable(queries, tableNames.Info, InfoColumns, "", $"§9f138bbee09b427eee8ce39de6a793fff1c2a3af28f2f09aa3d4e841dc53d7ee", out indices, createTableCallback);

            // The V tables reuse the base column lists and the same fragments as their main
            // tables, so every option's columns appear in both. Their index columns come from
            // separate *VIndexColumns lists.
            BuildTable(queries, tableNames.DescV, DescColumns, DescColsAdd, $"§4e2a91c07bd35f18", out indices, createTableCallback);
            SingleValueIndex(queries, tableNames.DescV, DescVIndexColumns, indices);
            BuildTable(queries, tableNames.ContV, ContColumns, ContColsAdd, $"§9b07d3e5a1c48f26", out indices, createTableCallback);
            SingleValueIndex(queries, tableNames.ContV, ContVIndexColumns, indices);
            BuildTable(queries, tableNames.ExtV, ExtColumns, ExtColsAdd, $"§c5f83a6e2d170b94", out indices, createTableCallback);
            SingleValueIndex(queries, tableNames.ExtV, ExtVIndexColumns, indices);

            // Appended last, so the CreateTables queries run after every SAP query.
            additionalQueries.AddRange(extraQueries);

            // The second pass, opened with true as the third argument, runs the DDL, writes the
            // registry rows and commits.
            using (DBContextLogger contextLogger = useLogger ? DBContext.CreateNew(connectionLogger, transaction, true, dbConfigurator, archive) : null)
            using (DBContext context = useLogger ? null : DBContext.CreateNew(connection, transaction, true, dbConfigurator))
            using (ScriptLogger script = contextLogger?.Connection.Factory.BeginScript(ScriptType.Create))
            {
                try
                {
                    // Only the command for the current path is created. The other variable stays
                    // null because its source context is null.
                    using (DBCommandLogger cmdLogger = contextLogger?.Connection.CreateCommandLogger(contextLogger.Transaction))
                    using (NorneniaDBCommand cmd = context?.Connection.CreateCommand(context.Transaction))
                    {
                        if (useLogger)
                            cmdLogger.CommandTimeout = QueryTimeout;
                        else
                            cmd.CommandTimeout = QueryTimeout;

                        // Every statement passes through BodyLangConvert before it runs. A failure
                        // stops the loop, and the catch marks the script failed and rethrows
                        // without reaching Commit.
                        foreach (string query in queries)
                        {
                            if (useLogger)
                                cmdLogger.CommandText = BodyLangConvert(query);
                            else
                                cmd.CommandText = BodyLangConvert(query);

                            if (cmdLogger != null)
                                cmdLogger.ExecuteNonQuery();
                            else
                                cmd.ExecuteNonQuery();
                        }

                        // These run only after all table and index DDL in queries has run.
                        foreach (string query in additionalQueries)
                        {
                            if (useLogger)
                                cmdLogger.CommandText = BodyLangConvert(query);
                            else
                                cmd.CommandText = BodyLangConvert(query);

                            if (cmdLogger != null)
                                cmdLogger.ExecuteNonQuery();
                            else
                                cmd.ExecuteNonQuery();
                        }
                    }

                    // The three parameters are declared once as nulls, then rebound and executed
                    // once per row. Rows are written in this order: the base description columns,
                    // the feature columns, then the Nornenia3 columns when Nornenia3Compatible is
                    // set.
                    using (NorneniaDBCommandBuilder.Insert insert = contextLogger?.Connection.CreateInsertLogger(contextLogger.Transaction, tableNames.Info) ?? context.Connection.CreateInsert(context.Transaction, tableNames.Info))
                    {
                        // The two text parameters are declared with a size of 150 and the third as
                        // Int16.
                        insert.AddValue($"§4a596ee026179064", DbType.AnsiString, DBNull.Value, 150);
                        insert.AddValue($"§a414fefec4de8c2e", DbType.AnsiString, DBNull.Value, 150);
                        insert.AddValue($"§79d9242c042efa6d", DbType.Int16, DBNull.Value);
                        foreach (ColumnInfo column in _additionalDescColumnsInfo)
                        {
                            insert.SetParamValue($"§4a596ee026179064", column.ColumnName);
                            insert.SetParamValue($"§a414fefec4de8c2e", column.ColumnType);
                            insert.SetParamValue($"§79d9242c042efa6d", column.ColumnMax);
                            insert.Execute();
                        }
                        foreach (ColumnInfo column in infoColumns)
                        {
                            insert.SetParamValue($"§4a596ee026179064", column.ColumnName);
                            insert.SetParamValue($"§a414fefec4de8c2e", column.ColumnType);
                            insert.SetParamValue($"§79d9242c042efa6d", column.ColumnMax);
                            insert.Execute();
                        }
                        if (archivesData.Nornenia3Compatible)
                        {
                            foreach (ColumnInfo column in _additionalDescColumnsNornenia3Info)
                            {
                                insert.SetParamValue($"§4a596ee026179064", column.ColumnName);
                                insert.SetParamValue($"§a414fefec4de8c2e", column.ColumnType);
                                insert.SetParamValue($"§79d9242c042efa6d", column.ColumnMax);
                                insert.Execute();
                            }
                        }
                    }

                    // Registers the unit with one row holding its id, its name and a
                    // scheme-qualified table name. That name is the same table the next insert
                    // writes to.
                    using (NorneniaDBCommandBuilder.Insert insert = contextLogger?.Connection.CreateInsertLogger(contextLogger.Transaction, dbConfigurator.dbScheme + $"§6626e4e0c91e6cfb0e04") ?? context.Connection.CreateInsert(context.Transaction, dbConfigurator.dbScheme + $"§6626e4e0c91e6cfb0e04"))
                    {
                        insert.AddValue($"§91f4fb1567aeee01", unitInfo.id);
                        insert.AddValue($"§595f45380e4977ab", unitInfo.name);
                        insert.AddValue($"§efc753cb971867a3", dbConfigurator.dbScheme + $"§27a0b5e8f9b2692c");
                        insert.Execute();
                    }
                    using (NorneniaDBCommandBuilder.Insert insert = contextLogger?.Connection.CreateInsertLogger(contextLogger.Transaction, dbConfigurator.dbScheme + $"§27a0b5e8f9b2692c") ?? context.Connection.CreateInsert(context.Transaction, dbConfigurator.dbScheme + $"§27a0b5e8f9b2692c"))
                    {
                        insert.AddValue($"§91f4fb1567aeee01", unitInfo.id);
                        // Besides the id, the row stores the constant 2 and all seven table names
                        // in the order Desc, Cont, Ext, Info, DescV, ContV, ExtV.
                        insert.AddValue($"§2e69c51577d6b682", 2);
                        insert.AddValue($"§6dda2cb06eacd89d", tableNames.Desc);
                        insert.AddValue($"§87a2c442c3aae480", tableNames.Cont);
                        insert.AddValue($"§5a053ed49b8c32c2", tableNames.Ext);
                        insert.AddValue($"§16f18d9c46c3d2d6", tableNames.Info);
                        insert.AddValue($"§3c4b5eab8c70376e", tableNames.DescV);
                        insert.AddValue($"§99fd92af7e7cf3ae", tableNames.ContV);
                        insert.AddValue($"§5ff4f95218a88acc", tableNames.ExtV);
                        insert.Execute();
                    }
                    // The unit joins dbConfigurator.units before Commit. Later calls with unitId 0
                    // then count this id when they look for the highest configured id.
                    dbConfigurator.units.Add(unitInfo);
                    // Commit is reached only after all DDL and inserts have succeeded.
                    if (useLogger)
                        contextLogger.Commit();
                    else
                        context.Commit();
                    script?.CommitScript();
                }
                catch (Exception ex)
                {
                    script?.SetAsFailed(ex.ToString());
                    throw;
                }
            }

            // Edit is called after both passes' contexts are disposed, with the caller's original
            // connection and transaction, and its result is the method's return value.
            return Edit(unitInfo.id, connection, transaction);
        }
    }
}
