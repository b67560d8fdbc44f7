/*
 * Writes extension rows and marks documents, contents and extensions as deleted, all through the
 * caller's database transaction for an archive connection. InsertExtension either inserts a new
 * extension row or updates the existing row keyed by its extension id. It adds optional columns
 * depending on the Oracle setting, NTFS local storage and the hybrid store. PutAllDeleted drives
 * the delete path: it flags the document, then calls SetContentsVersion and SetExtensionsVersion,
 * and for dynamic documents PutDynamicDeleted and UpdateExtensionDynamicDelete. Each command is
 * bound to context.DBTransaction, so these writes commit or roll back together. The two
 * SetDescValue overloads fill descriptor values into an insert, one by adding typed columns and
 * one by setting parameters by name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using static Nornenia.DB.DBAccess;
using Nornenia.Utils;
using Nornenia.Archive.API;
using Nornenia.Archive.Audit;


using System.Runtime.Remoting.Lifetime;


namespace Nornenia.Archive
{
	public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
	{
		#region NorneniaArchiveConnection

		public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
		{
			/// <summary>
			/// IsNew is read once and picks the insert or update branch. An extension without an id
			/// gets one from CreateID first, so the id written or matched is never empty.
			/// importDate goes into two date columns on insert but only one of them on update.
			/// </summary>
			private void InsertExtension(NorneniaArchiveContextInt context, string documentId, int documentVersion, DateTime importDate, InternalExtension extension, InternalDoc document)
			{
				bool isNew = extension.IsNew;
				if (string.IsNullOrEmpty(extension.ExtId))
				{
					extension.ExtId = CreateID();
				}
				string extensionId = extension.ExtId;
				if (isNew)
				{
					// The insert writes a fixed 1 into the same column that the update branch
					// fills with extensionVersion, so a new extension starts at version 1. The
					// owning document version goes into a separate column.
					using (NorneniaDBCommandBuilder.Insert insert = context.DBAccess.CreateInsert(context.DBTransaction, context.Archive.Schema.Ext))
					{
                        insert.AddValue(Syntax.ALPTMXASSCAAC, DbType.AnsiString, documentId, 50);
						insert.AddValue(Syntax.ALPTMXASSCABD, DbType.AnsiString, extensionId, 50);
						insert.AddValue(Syntax.ALPTMXASSCBD, DbType.Int32, (int)extension.ExType);
						insert.AddValue(Syntax.ALPTMXASSCBF, DbType.Int64, extension.File.Size);
						// Column types for the file name and last-modified columns come from the
						// archive's configured type rather than a fixed DbType. Text values are
						// sized at 260 or 50 characters.
						insert.AddValue(ColumnNames.Extension.FILE_NAME, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTIMPORTNAME), extension.File.Name, 260);
						insert.AddValue(Syntax.ALPTMXASSCCF, DbType.Date, importDate);
						insert.AddValue(Syntax.ALPTMXASSCDF, DbType.Date, importDate);
						insert.AddValue(ColumnNames.Extension.LASTMODIFIEDID, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTLASTMODIFIEDID), UserIdOrNull);
                        insert.AddValue(ColumnNames.Extension.LASTMODIFIEDNAME, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTLASTMODIFIEDNAME), userName, 260);
                        insert.AddValue(ColumnNames.Extension.LASTMODIFIEDMACHINE, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTLASTMODIFIEDMACHINE), userMachine, 260);
						insert.AddValue(Syntax.ALPTMXASSCFE, DbType.Int32, 1);
						insert.AddValue(Syntax.ALPTMXASSCBE, DbType.Int32, documentVersion);
						insert.AddValue(Syntax.ALPTMXASSCBC, DbType.Int64, extension.File.Id.HsmID);
                        // Oracle databases get an extra store id column with a constant value.
                        if (config.DBOracle)
                        {
                            insert.AddValue(ColumnNames.Extension.STORE_ID, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTSTOREID), Syntax.XPUPHQTROPP, 50);
                        }

                        // With NTFS volumes enabled, the saved path and checksum come from the
                        // local storage object looked up by the extension's file id.
                        if (context.Archive.bNtfsVolumes)
                        {
                            NorneniaLocalStorage pls = NorneniaLocalStorage.GetObjectOrDefault(extension.File.Id);
                            insert.AddValue(ColumnNames.Extension.NORNENIA_LOCAL_STORAGE_SAVED_PATH, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.PAMLOCALSTORAGE), pls.SavedPath, 260);
                            insert.AddValue(ColumnNames.Extension.NORNENIA_LOCAL_STORAGE_CHECK_SUM, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.PAMLOCALCHECKSUM), pls.CheckSum, 50);
                        }
                        // The hybrid store column is only written when the archive has the hybrid
                        // store enabled.
                        if (context.Archive.HybridStoreEnabled)
                        {
                            insert.AddValue(ColumnNames.Extension.HSFILEID, DbType.Int64, HybridStoreFile.GetHsFileIdForDB(extension.File.Id));
                        }
						// The file id is checked after all values are added and before Execute, so
						// nothing is sent to the database until the check returns.
						FileIdEmpty.CheckFileID(extension.File.Id);

						int count = insert.Execute();
					}
				}
				else
				{
					using (NorneniaDBCommandBuilder.Update update = context.DBAccess.CreateUpdate(context.DBTransaction, context.Archive.Schema.Ext))
					{
						// Example: an extension at version 3 is written back as 4 for a normal
						// save, but stays at 3 when the document is a shelved version. A null
						// document always bumps the version.
						int extensionVersion = (document != null && document.IsShelvedVersion)
												? extension.ExtVer
												: extension.ExtVer + 1;

						update.AddSet(Syntax.ALPTMXASSCBD, DbType.Int32, (int)extension.ExType);
						update.AddSet(Syntax.ALPTMXASSCBF, DbType.Int64, extension.File.Size);
						update.AddSet(ColumnNames.Extension.FILE_NAME, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTIMPORTNAME), extension.File.Name, 260);
						update.AddSet(Syntax.ALPTMXASSCDF, DbType.Date, importDate);
						update.AddSet(ColumnNames.Extension.LASTMODIFIEDID, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTLASTMODIFIEDID), UserIdOrNull);
                        update.AddSet(ColumnNames.Extension.LASTMODIFIEDNAME, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTLASTMODIFIEDNAME), userName, 260);
                        update.AddSet(ColumnNames.Extension.LASTMODIFIEDMACHINE, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTLASTMODIFIEDMACHINE), userMachine, 260);
						update.AddSet(Syntax.ALPTMXASSCFE, DbType.Int32, extensionVersion);
						update.AddSet(Syntax.ALPTMXASSCBE, DbType.Int32, documentVersion);
						update.AddSet(Syntax.ALPTMXASSCBC, DbType.Int64, extension.File.Id.HsmID);
                        // On Oracle, the update also sets three archive columns to null alongside
                        // the store id.
                        if (config.DBOracle)
                        {
                            update.AddSet(ColumnNames.Extension.STORE_ID, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTSTOREID), Syntax.XPUPHQTROPP, 50);
                            update.AddSet(ColumnNames.Extension.EXTARCHIVEVERSION, DbType.Int32, null);
                            update.AddSet(ColumnNames.Extension.ARCHIVE_PATH, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.EXTARCHIVEPATH), null, 50);
                            update.AddSet(ColumnNames.Extension.EXTARCHIVEMODIFDATE, DbType.Int32, null);
                        }

                        if (context.Archive.bNtfsVolumes)
                        {
                            NorneniaLocalStorage pls = NorneniaLocalStorage.GetObjectOrDefault(extension.File.Id);
                            update.AddSet(ColumnNames.Extension.NORNENIA_LOCAL_STORAGE_SAVED_PATH, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.PAMLOCALSTORAGE), pls.SavedPath, 260);
                            update.AddSet(ColumnNames.Extension.NORNENIA_LOCAL_STORAGE_CHECK_SUM, context.Archive.GetDbType(ValidColumnNames.ExtensionField.Exclude.PAMLOCALCHECKSUM), pls.CheckSum, 50);
                        }

                        if (context.Archive.HybridStoreEnabled)
                        {
                            update.AddSet(ColumnNames.Extension.HSFILEID, DbType.Int64, HybridStoreFile.GetHsFileIdForDB(extension.File.Id));
                        }
						FileIdEmpty.CheckFileID(extension.File.Id);

						// The row is matched by extension id, the same column the insert fills
						// with extensionId.
						update.AddConditionEqual(Syntax.ALPTMXASSCABD, DbType.AnsiString, extension.ExtId, 50);

						int count = update.Execute();
					}
				}
			}

			/// <summary>
			/// Flags the document row by DocID, then versions its deleted contents at one below the
			/// document version; for example, document version 5 gives contents version 4. Deleted
			/// extensions of each current content take that content's version. Dynamic documents
			/// then also get their changed contents and file extensions updated.
			/// </summary>
			private void PutAllDeleted(NorneniaArchiveContextInt context, InternalDoc document)
			{
				using (NorneniaDBCommand stmt = GetCommand(context, DBCommandConstants.UPDATE_DOCUMENTS_SET_DELETED, false))
				{
					stmt.Transaction = context.DBTransaction;

					stmt.SetParamValue(0, document.DocID);

					int count = stmt.ExecuteNonQuery();
				}

				SetContentsVersion(context, document, document.ContentsEx.Deleted, document.Version - 1);

				foreach (InternalCont content in document.Contents)
				{
					SetExtensionsVersion(context, content.ExtensionsEx.Deleted, content.Version);
				}

				if (document.IsDocumentDynamic())
				{
					PutDynamicDeleted(context, document.Contents);

					foreach (InternalCont content in document.Contents)
					{
						UpdateExtensionDynamicDelete(context, content.Extensions);
					}
				}
			}

			/// <summary>
			/// Runs UPDATE_CONTENTS only for contents that are marked Changed and have a creator
			/// name or creator id. A content with neither is skipped. One command is reused, and
			/// only its first parameter changes per row.
			/// </summary>
			private void PutDynamicDeleted(NorneniaArchiveContextInt context, IList<IContent> contents)
			{
				if (Helper.IsNullOrEmpty(contents))
				{
					return;
				}

				using (NorneniaDBCommand stmt = GetCommand(context, DBCommandConstants.UPDATE_CONTENTS, false))
				{
					stmt.Transaction = context.DBTransaction;

					foreach (IContent content in contents)
					{
						if (string.IsNullOrEmpty(content.Creator) && content.CreatorId == null)
						{
							continue;
						}

						if (content.Changed)
						{
							stmt.SetParamValue(0, content.ConId);

							int count = stmt.ExecuteNonQuery();
						}
					}
				}
			}

			/// <summary>
			/// Collects changed, already stored file extensions that have an id before creating any
			/// command, so no command is built when none qualify. New extensions, non-file types
			/// and empty ids are left out.
			/// </summary>
			private void UpdateExtensionDynamicDelete(NorneniaArchiveContextInt context, IList<IExtension> extensions)
			{
				if (Helper.IsNullOrEmpty(extensions))
				{
					return;
				}

				List<IExtension> fileExtensions = new List<IExtension>();

				foreach (IExtension extension in extensions)
				{
					if (!extension.Changed)
					{
						continue;
					}
					if (!(extension.IsNew) && (extension.ExType == ExtensionType.File) && !string.IsNullOrEmpty(extension.ExtId))
					{
						fileExtensions.Add(extension);
					}
				}

				if (fileExtensions.Count == 0)
				{
					return;
				}

				// Uses the same command constant as SetExtensionsVersion but is fetched with
				// false, and only the extension id is bound.
				using (NorneniaDBCommand stmt = GetCommand(context, DBCommandConstants.UPDATE_EXTENSIONS, false))
				{
					stmt.Transaction = context.DBTransaction;

					foreach (IExtension extension in fileExtensions)
					{
						stmt.SetParamValue(0, extension.ExtId);

						int count = stmt.ExecuteNonQuery();
					}
				}
			}

			/// <summary>
			/// Binds the extension id twice plus the content version for each extension. Every
			/// extension in the list is updated, with no Changed filter.
			/// </summary>
			private void SetExtensionsVersion(NorneniaArchiveContextInt context, IList<IExtension> extensions, int contentVersion)
			{
				if (Helper.IsNullOrEmpty(extensions))
				{
					return;
				}

				using (NorneniaDBCommand stmt = GetCommand(context, DBCommandConstants.UPDATE_EXTENSIONS, true))
				{
					stmt.Transaction = context.DBTransaction;

					foreach (IExtension extension in extensions)
					{
						stmt.SetParamValue(0, extension.ExtId);
						stmt.SetParamValue(1, extension.ExtId);
						stmt.SetParamValue(2, contentVersion);

						int count = stmt.ExecuteNonQuery();
					}
				}
			}

			/// <summary>
			/// For each content, this optionally audits the deletion, then asks the helper whether
			/// to skip the content. When the content is not skipped, it is updated with the given
			/// version, and each of its extensions with the content's own version. The helper is
			/// then told the content was deleted.
			/// </summary>
			private void SetContentsVersion(NorneniaArchiveContextInt context, IDocument document, IList<IContent> contents, int version)
			{
				if (Helper.IsNullOrEmpty(contents))
				{
					return;
				}

				using (NorneniaDBCommand stmt = GetCommand(context, DBCommandConstants.UPDATE_CONTENTS, true), dextCommand = GetCommand(context, DBCommandConstants.UPDATE_EXTENSIONS, true))
				{
					stmt.Transaction = context.DBTransaction;
					dextCommand.Transaction = context.DBTransaction;

					foreach (IContent content in contents)
					{
						// Auditing runs before the skip check, so a content is audited even when
						// it is then excluded.
						if (context.Archive.AuditContext.IsAuditContentDelete)
						{
							ArchiveAudit(context, ArchiveAuditEvents.ContentDelete, document, content);
						}

						if (!c5c8690082be1a7616736cbb34cfaa3c7.ValidContentWasModified(this, context, document, content))//If TRUE - exclude
						{
							stmt.SetParamValue(0, content.ConId);
							stmt.SetParamValue(1, content.ConId);
							stmt.SetParamValue(2, version);
							stmt.ExecuteNonQuery();

							foreach (IExtension extension in content.Extensions)
							{
								dextCommand.SetParamValue(0, extension.ExtId);
								dextCommand.SetParamValue(1, extension.ExtId);
								dextCommand.SetParamValue(2, content.Version);
								dextCommand.ExecuteNonQuery();
							}
							c5c8690082be1a7616736cbb34cfaa3c7.ContentWasDeleted(this, context, document, content);
						}
					}
				}
			}

			/// <summary>
			/// Adds one typed value per descriptor, with its field looked up by name in the
			/// collection. Auto-increment fields are skipped and left out of the insert.
			/// </summary>
			private void SetDescValue(NorneniaDBCommandBuilder.Insert insert, ICollection<IDescValue> descValues, NameCollection<ASourceArchive.Fields.Document> names)
			{
				foreach (DescValue descValue in descValues)
				{
					ASourceArchive.Fields.Document name = names[descValue.Name];
					if (name.IsAutoIncrement)
					{
						continue;
					}

					// Decimal fields carry precision and scale instead of a length.
					if (name.FieldType == typeof(decimal))
					{
						insert.AddValue(descValue.Name, DbType.Decimal, descValue.Value, name.DecimalPrecision, name.DecimalScale);
					}
					else
					{
						// For a string with a value, the size is the larger of the field's max
						// length and the value's length. For example, a max of 50 and a
						// 70-character value gives 70, so the parameter size is at least as long
						// as the value.
						if ((descValue.HasValue && name.FieldType == typeof(string)))
						{
							insert.AddValue(descValue.Name, name.DbType, descValue.Value, Math.Max(name.ValueMaxLength, descValue.Value.ToString().Length));
						}
						else
						{
							insert.AddValue(descValue.Name, name.DbType, descValue.Value, name.ValueMaxLength);
						}
					}
				}
			}

			/// <summary>
			/// Sets parameters by name on an already built insert rather than adding columns. Names
			/// found in the set are skipped, and a null set skips nothing.
			/// </summary>
			private void SetDescValue(NorneniaDBCommandBuilder.Insert insert, ICollection<IDescValue> descValues, HashSet<string> names)
			{
				foreach (DescValue descValue in descValues)
				{
					if (null != names)
					{
						if (names.Contains(descValue.Name))
						{
							continue;
						}
					}
					insert.SetParamValue(descValue.Name, descValue.Value);
				}
			}
		}
		#endregion
	}
}
