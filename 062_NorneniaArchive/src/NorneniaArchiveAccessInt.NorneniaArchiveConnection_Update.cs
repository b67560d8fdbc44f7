/*
 * Walks a document's contents and their extensions, resets change-tracking state, gathers file ids
 * into a list named for removal from storage, and inserts content rows. UpdateExtensions gathers
 * ids from deleted contents and deleted extensions. It then drops some existing extensions from
 * each content without touching the collection's Changed flag, queries the database once per
 * content that lost any, and turns each returned row into a FileID through CreateFileIdFromDb. The
 * list goes back to the caller. InsertContent expects the same insert builder on every call: the
 * first call binds and prepares parameters, and later calls only reassign their values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Nornenia.DB;
using Nornenia.Utils;
using Nornenia.Archive.API;
using  Nornenia.Archive.ValidColumnNames;

namespace Nornenia.Archive
{
	public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
	{
		public partial class NorneniaArchiveConnection 
		{
			/// <summary>
			/// Passes every content file, and every extension file under it, together with the same
			/// stream list to the two-argument F overload. Contents come first, each followed by
			/// its own extensions.
			/// </summary>
			private void UpdateFileDBManager(InternalDoc doc, Nornenia.Utils.DisposableStreamList streamList)
			{
				foreach(InternalCont cont in doc.ContentsEx)
				{
					F(cont.File, streamList);
					foreach(InternalExtension ext in cont.ExtensionsEx)
					{
						F(ext.File, streamList);
					}
				}
			}

			#region UpdateAfterCommit
			/// <summary>
			/// Resets state on the document and everything under it: the Changed flags go false and
			/// removed-item tracking is cleared. Removed items are cleared before the loop, so only
			/// surviving contents and extensions have their files reset through F.
			/// </summary>
			private void UpdateAfterCommit(InternalDoc doc)
			{
				doc.Changed = false;
				doc.ContentsEx.ClearRemoved();
				foreach(InternalCont cont in doc.ContentsEx)
				{
					cont.Changed = false;
					cont.ExtensionsEx.ClearRemoved();
					F(cont.File);
					foreach(InternalExtension ext in cont.ExtensionsEx)
					{
						F(ext.File);
					}
				}
			}

			/// <summary>
			/// Only NorneniaFileInfo carries this flag; other implementations are left unchanged.
			/// </summary>
			private void F(INorneniaFileInfo mifi)
			{
				// The as cast gives null both for other implementations and for a null argument,
				// so either case is skipped without an exception.
				NorneniaFileInfo norneniaFileInfo = mifi as NorneniaFileInfo;
				if (norneniaFileInfo != null)
					norneniaFileInfo.IgnoreOldFileNames = false;
			}
			
			#endregion	

			private static bool IsMainType(ExtensionType t)
			{
				return t != ExtensionType.Main;
			}
			/// <summary>
			/// Builds the list of file ids to remove. The list is empty, never null, when nothing
			/// qualifies. Existing extensions matched by the conditions below are also removed from
			/// their content's collection as a side effect.
			/// </summary>
			private static List<FileID> UpdateExtensions(ce0643784b7cc7f01cc6eeae249194203 db, InternalDoc doc)
			{
				List<FileID> idsToRemoveInStorage = new List<FileID>();
				List<string> extsToDelete = null;

				// Extensions of already-deleted contents count only when they are not of type
				// Main.
				foreach (IContent mic in doc.ContentsEx.Deleted)
					foreach (IExtension mie in mic.Extensions)
						if (mie.ExType != ExtensionType.Main)
							idsToRemoveInStorage.Add(mie.File.Id);

				// ir is extended under the same two settings that CreateFileIdFromDb checks, and
				// in the same order. The text it forms is built once and reused in each content's
				// query.
				string ir = A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70155);
				if (db.c782a0e8ac603fee8621d06c7793b0f73.c94ccde824a1d5b9305ba06317f59beb7)
					ir += A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70182);
				if (db.c782a0e8ac603fee8621d06c7793b0f73.HybridStoreEnabled)
					ir += A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70251);

				foreach (InternalCont ic in doc.ContentsEx)
				{
					// Reset for each content, so each content that loses extensions gets its own
					// query holding only its own ids.
					extsToDelete = null;
					foreach (IExtension ie in ic.ExtensionsEx.Deleted)
						if (ie.ExType != ExtensionType.Main)
							idsToRemoveInStorage.Add(ie.File.Id);

					// Walks backwards so that RemoveAt(i) only shifts entries that have already
					// been visited. A forward loop would skip the entry after each removal.
					for (int i = ic.ExtensionsEx.Count - 1; i >= 0; i--)
					{
						IExtension mie = ic.ExtensionsEx[i];
						if (IsMainType(mie.ExType))
							if (!String.IsNullOrEmpty(mie.ExtId))
								if (!mie.IsNew)//само извънредно копиран екстешън ще бъде нов
									if (doc.c4f46058a611d180635b8f707bdc822a5() || ic.Changed)
									{
										// The list is created lazily, so a content with no matches
										// leaves it null and runs no query.
										if (extsToDelete == null)
											extsToDelete = new List<string>();
										extsToDelete.Add(mie.ExtId);

										// The Changed flag of the extension collection is saved
										// and restored around the removal, so this internal
										// removal does not mark the collection as changed.
										bool oldChanged = ic.ExtensionsEx.Changed;
										ic.ExtensionsEx.RemoveAt(i);
										ic.ExtensionsEx.Changed = oldChanged;
							}
					}

					if (extsToDelete != null)
					{
						// The first id creates the builder with the query prefix, and each later
						// id is preceded by a comma. For ids x and y the builder holds the prefix,
						// x's formatted entry, a comma, then y's entry.
						System.Text.StringBuilder sb = null;
						foreach (string extId in extsToDelete)
						{
							if (sb == null)
								sb = new System.Text.StringBuilder(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(26509) + ir + A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(26524) + db.c782a0e8ac603fee8621d06c7793b0f73.c8f4fd063d7c3f01a41f764228b40ef48.Ext + A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70272));
							else
								sb.Append(',');
							// Each single quote in the id is doubled before formatting, so an id
							// such as a'b is written as a''b.
							sb.AppendFormat(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(70307), extId.Replace("'", "''"));
						}
						// The closing text is appended once, after every id, and before the
						// command is created.
						sb.AppendFormat(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(23532)	);

						// The command and its reader are both disposed when the rows have been
						// read.
						using (DBAccess.NorneniaDBCommand sr = db.ccb96e4e42ced326c79ed3c31650e2136(sb.ToString()))
						{
							using (IDataReader r = sr.ExecuteReader())
								while (r.Read())
								{
									// A non-zero value in column 0 is taken as the id directly.
									// Otherwise the row goes to CreateFileIdFromDb starting from
									// column 1, and an empty result is not added.
									long hsId = DBAccess.ConvertValue<long>(r, 0);
									if (hsId != 0)
									{
										idsToRemoveInStorage.Add(new FileID(hsId));
									}
									else
									{
										string newFileName = DBAccess.ConvertValue<string>(r, 1, null);
										int fieldIndex = 1;
										var fileid = CreateFileIdFromDb(db.c782a0e8ac603fee8621d06c7793b0f73, doc.Eid, newFileName, r, fieldIndex);
										if (!fileid.IsEmpty())
											idsToRemoveInStorage.Add(fileid);
									}
								}
								

						}
					}
				}

				return idsToRemoveInStorage;
			}

			/// <summary>
			/// Reads later columns by pre-incrementing fieldIndex, so the column layout depends on
			/// the settings. Take fieldIndex 1 with both settings on. The old file name is read
			/// from column 2 and the path from column 3. If the name is empty, the hybrid id comes
			/// from column 4. With only the hybrid setting on, it comes from column 2. With neither
			/// setting on, an empty FileID is returned.
			/// </summary>
			private static FileID CreateFileIdFromDb(
				A.c5a797b628ed18a064b58fea3e33ce57a.c28c667ba620207e67271b8f80ba3b587.c03caa467233c453495193768fd149b20 
			settings,
			EID eid,
			string fileName,
			IDataReader reader,
			int fieldIndex )
			{

				if (settings.c94ccde824a1d5b9305ba06317f59beb7)
				{
					string oldFileName = DBAccess.ConvertValue<string>(reader, ++fieldIndex, null);
					string oldFilePath = DBAccess.ConvertValue<string>(reader, ++fieldIndex, null);

					// Only a non-empty old file name produces a local-storage id. Otherwise
					// control falls through to the hybrid check.
					if (!String.IsNullOrEmpty(oldFileName))
						return new FileID(
							NorneniaLocalStorage.CreateFromSaved(eid,
							fileName,
							oldFileName,
							oldFilePath,
							""));

				}

				if (settings.HybridStoreEnabled)
				{
					return HybridStoreFile.CreateFileId(DBAccess.ConvertValue<long>(reader, ++fieldIndex, 0L), eid.Archive);

				}
				return new FileID();
			}


			/// <summary>
			/// Inserts one content row for the document through a reusable insert builder.
			/// Parameters are added with their types and sizes only once, before Prepare. Later
			/// calls with the same builder set values by the same names.
			/// </summary>
			private void InsertContent(
					DBAccess.NorneniaDBCommandBuilder.Insert db,
					ce0643784b7cc7f01cc6eeae249194203 cx,
					InternalDoc doc,
					InternalCont cont
				)
			{
				// The content's last-modified time is taken from the document, so both carry the
				// same timestamp.
				DateTime now = doc.LastModifiedDate;

				if (db.IsPrepared() == false)
				{
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(15013), DbType.AnsiString, doc.DocID, 28);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50492), DbType.AnsiString, cont.ConId, 28);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57344), DbType.Int64, cont.File.Size, 19);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57375), cx.c782a0e8ac603fee8621d06c7793b0f73.caaecc0e8498592ea0b5b75d9b1e060bb(ContField.Exclude.CONIMPORTNAME), cont.File.Name, 260);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57415), DbType.Date, cont.CreationDate);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(49715), DbType.Int32, cont.CreatorId);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50548), cx.c782a0e8ac603fee8621d06c7793b0f73.caaecc0e8498592ea0b5b75d9b1e060bb(ContField.Exclude.CONCREATORNAME), cont.Creator, 260);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50204), DbType.Int32, (Int32)doc.Version);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57402), DbType.Int32, (Int32)cont.Version);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57446), DbType.Date, now);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(49740), cx.c782a0e8ac603fee8621d06c7793b0f73.caaecc0e8498592ea0b5b75d9b1e060bb(ContField.Exclude.CONLASTMODIFIEDID), UserIdOrNull);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50577), cx.c782a0e8ac603fee8621d06c7793b0f73.caaecc0e8498592ea0b5b75d9b1e060bb(ContField.Exclude.CONLASTMODIFIEDNAME), userName, 260);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50503), cx.c782a0e8ac603fee8621d06c7793b0f73.caaecc0e8498592ea0b5b75d9b1e060bb(ContField.Exclude.CONLASTMODIFIEDMACHINE), userMachine, 260);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(16382), DbType.Int32, (int)cont.ColdformFile);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57485), DbType.Int32, cont.ExtensionCount);
					db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57622), DbType.Int64, cont.File.Id.HsmID, 19);
					// The hybrid-store parameter is added only when that setting is on. The
					// prepared branch checks the same flag before setting it, so the parameter
					// lists stay matched.
					if (cx.c782a0e8ac603fee8621d06c7793b0f73.HybridStoreEnabled)
						db.AddValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58090), DbType.Int64, HybridStoreFile.GetHsFileIdForDB(cont.File.Id), 19);


					FileIdEmpty.c2f7bef536c18acfa407e91eade5256bf(cont.File.Id);
					SetLinksForDB(db, cont.UserProps.Values, cx.c782a0e8ac603fee8621d06c7793b0f73.c88d34ef540d7731c00e4f6a790fbe9c9);
					// Preparing after every parameter is added switches later calls to the else
					// branch.
					db.Prepare();
				}
				else
				{
					// Each name here must match a name added in the first branch. Setting a value
					// for a name that was never added, for example the hybrid one after the
					// setting changed, would no longer line up with the prepared parameters.
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(15013), doc.DocID);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50492), cont.ConId);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57344), cont.File.Size);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57375), cont.File.Name);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57415), cont.CreationDate);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(49715), cont.CreatorId);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50548), cont.Creator);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50204), doc.Version);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57402), cont.Version);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57446), now);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(49740), cont.LastModifiedId);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50577), cont.LastModifiedUser);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(50503), cont.LastModifiedMachine);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(16382), (int)cont.ColdformFile);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57485), cont.ExtensionCount);
					db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(57622), cont.File.Id.HsmID);

					if (cx.c782a0e8ac603fee8621d06c7793b0f73.HybridStoreEnabled)
						db.SetParamValue(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(58090), HybridStoreFile.GetHsFileIdForDB(cont.File.Id));

					FileIdEmpty.c2f7bef536c18acfa407e91eade5256bf(cont.File.Id);
					SetParamValueForDB(db, cont.UserProps.Values, cx.c782a0e8ac603fee8621d06c7793b0f73.cf92668669982e8e0ee3bbe7599cfb24a);
				}
				
				// Runs the insert for this content, with the values of the current call bound.
				int rowEffected = db.Execute();
			}
		}
	}
}
