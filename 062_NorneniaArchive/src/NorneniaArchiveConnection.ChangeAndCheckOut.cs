/*
 * Implements the document-changing and check-out/check-in entry points of an archive connection.
 * Most public change methods take the shared reader/writer lock with a timeout and open a timing
 * scope. They then retrieve the document, hold an AutoCheckOut around the edit, change contents or
 * user properties in memory, and hand the result to chgDoc with that checkout and the forceShelf
 * flag. Retention changes instead work through a request context: they update the document's
 * retention fields and the retention of each content file and file extension in its storage
 * backend, then check the document in and commit. Check-out and check-in call the internal
 * checkOut/checkIn between Before/After hooks and commit the context's database work.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using System.ServiceModel.Channels;
using Nornenia.Match;
using Nornenia.Archive.API;
using Nornenia.ArchiveFileAccess;


using Nornenia;
using Nornenia.Archive;

namespace Nornenia.Archive
{
	public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
	{
		public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
		{
			/// <summary>
			/// Moves one main content to a new position and renumbers every content's Order to
			/// match. Both indexes must lie in [0, count). Equal indexes return before the
			/// content-type check, so that case never throws for a non-main content.
			/// </summary>
			public void MoveContent(EID eid, int oldIndex, int newIndex, bool forceShelf)
			{
				using (new AccessLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84372), new object[] { eid }))
					{
						// Retrieve runs before AutoCheckOut because the checkout object is built
						// from the retrieved document.
						IDocument doc = Retrieve(eid);
						using (AutoCheckOut checkout = new AutoCheckOut(eid, doc, this))
						{
							int numContent = doc.Contents.Count;
							if ((oldIndex < 0) || (oldIndex >= numContent))
								throw new ArgumentOutOfRangeException(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84395), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84412));
							if ((newIndex < 0) || (newIndex >= numContent))
								throw new ArgumentOutOfRangeException(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84457), A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84412));
							if (oldIndex == newIndex) // no changes needed
								return;
							// Only cMain contents may be moved; any other type throws with that
							// type passed as the message argument.
							if (doc.Contents[oldIndex].ContentType != ContentType.cMain)
								throw new NorneniaArgumentException(
									A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84395),
									LangString.CreateOwnRes(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84474),
									new object[1] { doc.Contents[oldIndex].ContentType }));

							// Rebuilds the order as "remove, then insert at newIndex". Example
							// with A,B,C,D, oldIndex 1 and newIndex 3: without B the list is
							// A,C,D, and inserting B at 3 gives A,C,D,B.
							List<IContent> lstContent = new List<IContent>(numContent);
							for (int iContentHelper = 0; iContentHelper < numContent; iContentHelper++)
								if (iContentHelper != oldIndex)
									lstContent.Add(doc.Contents[iContentHelper]);
							lstContent.Insert(newIndex, doc.Contents[oldIndex]);
							InternalDoc intDoc = (InternalDoc)doc;
							// Writes each content back into the document by position and sets its
							// Order to the same index, so Order ends as 0..n-1 with no gaps.
							for (int iLstHelper = 0; iLstHelper < lstContent.Count; iLstHelper++)
							{
								lstContent[iLstHelper].Order = iLstHelper;
								intDoc.ContentsEx[iLstHelper] = lstContent[iLstHelper];
							}
							chgDoc(doc, checkout, forceShelf);
						}
					}
				}
			}

			/// <summary>
			/// Relative form: the months value goes in with no absolute date, so ChangeRetention
			/// treats 0 here as "nothing to change" and returns false.
			/// </summary>
			public bool ChangeRetentionTime(EID doc, int retentionMonthsFromNow)
			{
				return ChangeRetention(doc, retentionMonthsFromNow, null);
			}

			public bool ChangeRetentionTime(EID doc, DateTime retentionDate)
			{
				return ChangeRetention(doc, 0, retentionDate);
				//use ChangeRetention to avoid optional parameter; we need to dist wether "0" means "explicit 0" od "not specified"
			}

			/// <summary>
			/// Absolute dates win over months when both are given. A date in the past is clamped to
			/// now. A year of 9999 or more, or a negative month count, maps to the end date
			/// 9999-12-31. Returns false without touching anything only for a relative request that
			/// resolves to 0 months.
			/// </summary>
			internal bool ChangeRetention(EID doc, int retentionMonthsFromNow, DateTime? retentionDate)
			{
				using (new AccessLock(readerWriterLock, sc_iLockTimeout))
				using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84533), new object[] { doc.Prefix(), retentionMonthsFromNow, retentionDate }))
				{
					int retentionMonththsToUse;
					DateTime retentionDateToUse;
					if (retentionDate != null)
					{
						// For a past date retentionDate stays non-null, so the 0-month guard below
						// does not reject it and the document is set to expire now.
						if (DateTime.UtcNow > retentionDate)
						{
							retentionDate = DateTime.UtcNow;
							retentionMonthsFromNow = 0;
						}
						// At year 9999 a month count cannot be derived, so -1 is sent to the
						// backends as the months value.
						if (retentionDate.Value.Year >= 9999)
						{
							retentionMonththsToUse = -1;
							retentionDateToUse = new DateTime(9999, 12, 31);
						}
						else
						{
							// Months are approximated as days / 30.5 with Math.Round's default
							// banker's rounding. Examples: 92 days gives 3.02, so 3; 76.25 days
							// gives exactly 2.5, which rounds to even, so 2.
							retentionMonththsToUse = (int)Math.Round((retentionDate.Value - DateTime.UtcNow).TotalDays / 30.5, 0);
							retentionDateToUse = retentionDate.Value;
						}
					}
					else
					{
						// Negative months are kept as given and paired with the 9999-12-31 end
						// date.
						if (retentionMonthsFromNow < 0)
						{
							retentionDateToUse = new DateTime(9999, 12, 31);
							retentionMonththsToUse = retentionMonthsFromNow;
						}
						else
						{
							var now = DateTime.UtcNow;
							// AddMonths works from the current UTC time, so 6 months requested
							// mid-month lands on the same day six months later, clamped to month
							// end when needed.
							retentionDateToUse = now.AddMonths(retentionMonthsFromNow);
							retentionMonththsToUse = retentionMonthsFromNow;
						}
					}

					// Only a relative request can reach here with 0 months. It is logged and
					// reported as false instead of writing a zero retention.
					if (retentionMonththsToUse == 0 && retentionDate == null)
					{
						log.WarnFormat(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84566), doc, retentionMonththsToUse, retentionDateToUse);
						return false;
					}

					using (NorneniaArchiveRequestContext ctx = CreateNorneniaArchiveRequestContext(doc))
					{
						ctx.AutoCheckin = true;
						var dbCont = ctx.DBContext;
						var config = ctx.ArchiveConfig;

						// Loads the document for update inside the request context so the field
						// changes, file updates and check-in share one database transaction.
						InternalDoc adoc = (InternalDoc)GetForUpdate(doc, ctx);
						using (new AutoCheckOut(doc, adoc, this))
						{
							//update the retention time fields (either generic data fields in config and base retention field 
							if (config.RetentionColumn != null && !string.IsNullOrEmpty(config.RetentionColumn.Column))
							{
								// The configured retention user property is only ever raised,
								// never lowered. Its current value is read with DateTime.MinValue
								// passed as the fallback.
								var docRetentionTime = adoc.UserProps[config.RetentionColumn.Column];
								if (docRetentionTime.GetValue<DateTime>(DateTime.MinValue) < retentionDateToUse)
									docRetentionTime.Value = retentionDateToUse;
							}
							// Exactly one of the two document fields is set, depending on whether
							// the caller supplied an absolute date or a month count.
							if (retentionDate != null) //absolute retention expiry
								adoc.ExplicitRetentionDate = retentionDateToUse;
							else //relative retention expiry
								adoc.ExplicitRetentionTimeMonths = retentionMonththsToUse;

							//update the underlying file ids retention time, within the same db transaction
							foreach (var content in adoc.Contents)
							{
								// Every content's main file is updated, but among extensions only
								// cExtFile ones are, since only those carry a file to extend.
								updateFileIdRetentionTime(content.File.Id, retentionMonththsToUse, retentionDateToUse);
								foreach (var ext in content.Extensions)
								{
									if (ext.ExType == ExtensionType.cExtFile)
										updateFileIdRetentionTime(ext.File.Id, retentionMonththsToUse, retentionDateToUse);
								}
							}
							//save the document as if it was checked in, so that any plugin (RDK.NorneniaUsers) get informed
							checkIn(adoc, ctx, false, null);
							// The commit follows checkIn, so the field updates and the check-in
							// land together. Clean is set only after the commit succeeds.
							ctx.CommitAndCloseDBContext();
							ctx.Clean = true;
						}
					}
				}
				return true;
			}
			/// <summary>
			/// Dispatches on where the file lives. HSM storage takes the month count, while a
			/// hybrid store takes the absolute date. Any other kind of file ID is only logged.
			/// </summary>
			private void updateFileIdRetentionTime(FileID fileid, int retentionMonths, DateTime retentionDate)
			{
				// With a 9999 end date this branch receives -1 months, not the date.
				if (fileid.IsHsm())
				{
					hsmFileAccess.ExtendRetentionTime(fileid.HsmID, retentionMonths);
				}
				else if (fileid.OtherID != null && fileid.OtherID.GetType() == typeof(HybridStoreFile))
				{
					// The exact-type check above means a subclass of HybridStoreFile goes to the
					// warning branch instead of here.
					HybridStoreFile hsfile = (HybridStoreFile)fileid.OtherID;
					config.Archive(hsfile.ArchiveId).fHybridStoreAccess.ExtendRetentionTime(hsfile.HsFileId, retentionDate);
				}
				else
				{
					// The warning logs the other ID and its type name, or a fixed text when it is
					// null.
					object o = fileid.OtherID;
					log.WarnFormat(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84742), o, o == null ? A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(28890) : o.GetType().Name);
				}
			}

			/// <summary>
			/// Same as the four-argument overload with forceShelf false.
			/// </summary>
			public void ChangeDoc(EID eid, DescValue[] docDesc, ContentChange[] conChanges)
			{
				ChangeDoc(eid, docDesc, conChanges, false);
			}

			/// <summary>
			/// Applies user-property values by name first, then the content changes in array order,
			/// so a later change can act on content created or removed by an earlier one. Either
			/// array may be null to skip that part.
			/// </summary>
			public void ChangeDoc(EID eid, DescValue[] docDesc, ContentChange[] conChanges, bool forceShelf)
			{
				using (new AccessLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84928), new object[] { eid.Prefix() }))
					{
						Archiver.ArchiveSettings settings;
						Archiver.ArchiveSettings.ArchiveConfig config;
						config.GetArchiveSettings(eid, out settings, out config);
						IDocument doc = Retrieve(eid);
						using (AutoCheckOut checkout = new AutoCheckOut(eid, doc, this))
						{
							if (docDesc != null)
							{
								foreach (DescValue dv in docDesc)
									doc.UserProps[dv.Name].Value = dv.Value;
							}
							if (conChanges != null)
							{
								foreach (ContentChange cc in conChanges)
								{
									// ChangeType values other than create, remove and change fall
									// through the switch and are ignored.
									switch (cc.Type) {
										case ContentChange.ChangeType.cCreate:
											chgCont_create(doc, cc.Content, cc.Annotations);
											break;
										case ContentChange.ChangeType.cRemove:
											chgCont_remove(doc, cc.Conid);
											break;
										case ContentChange.ChangeType.cChange:
											// The target content is looked up by ID just before
											// the change. Earlier entries in the same call may
											// already have changed the list.
											chgCont_change(doc, cc.Content, doc.GetContentByID(cc.Conid), cc.Annotations);
											break;
									}
								}
							}
							chgDoc(doc, checkout, forceShelf);
						}
					}
				}
			}
			/// <summary>
			/// Same as the three-argument overload with forceShelf false.
			/// </summary>
			public void AddContent(EID eid, ContentSimple[] desc)
			{
				AddContent(eid, desc, false);
			}

			/// <summary>
			/// Appends one new content per ContentSimple, each built from the archive and unit's
			/// content template, then saves through chgDoc. desc must not be null, because foreach
			/// over a null array throws.
			/// </summary>
			public void AddContent(EID eid, ContentSimple[] desc, bool forceShelf)
			{
				using (new AccessLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84947), new object[] { eid.Prefix() }))
					{
						IDocument doc = Retrieve(eid);
						using (AutoCheckOut checkout = new AutoCheckOut(eid, doc, this))
						{
							foreach (ContentSimple content in desc)
							{
								// A fresh template is requested for every entry so the new
								// contents share no state.
								IContent newcont = this.ConTemplate(eid.Archive, eid.ArchiveUnit);
								// One property name is routed to ColdformFile instead of
								// UserProps. Its value is unboxed with (int)(object), which throws
								// InvalidCastException unless it holds a boxed int.
								if (content.Properties != null)
								{
									foreach (IDescValue property in content.Properties)
									{
										//ugly hack to make sure that there ist no descernment trouble over the
										//Archivesettings.ColdformFile and Content.cNextFree(string) overload
										if (property.Name == A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(16382))
											newcont.ColdformFile =
												(int)(object)property.Value;
										else
											newcont.UserProps[property.Name].Value = property.Value;
									}
								}
								NorneniaFileInfoSimple fileSimple = content.ContentFile;
								newcont.File.SetClientFile(fileSimple.File, fileSimple.FileName, fileSimple.Size,
														  fileSimple.Md5);
								// New contents go at the end of the list. Their Order is not
								// renumbered here.
								doc.Contents.Add(newcont);
							}
							chgDoc(doc, checkout, forceShelf);
						}
					}
				}
			}
			/// <summary>
			/// Same as the three-argument overload with forceShelf false.
			/// </summary>
			public void DelContent(EID eid, string[] conids)
			{
				DelContent(eid, conids, false);
			}

			public void DelContent(EID eid, string[] conids, bool forceShelf)
			{
				using (new AccessLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84968), new object[] { eid }))
					{
						IDocument doc = Retrieve(eid);
						using (AutoCheckOut checkout = new AutoCheckOut(eid, doc, this))
						{
							foreach (string conid in conids)
							{
								// Walks backwards so RemoveAt does not shift unvisited items.
								// Every content whose ID matches case-insensitively is removed,
								// while IDs that match nothing are silently skipped.
								for (int i = doc.Contents.Count - 1; i >= 0; i--)
								{
									if (String.Compare(doc.Contents[i].ConId, conid, true) == 0)
										doc.Contents.RemoveAt(i);
								}
							}
							chgDoc(doc, checkout, forceShelf);
						}
					}
				}
			}

			/// <summary>
			/// Uses no machine override and no delete intent.
			/// </summary>
			public CheckOutStatus CheckOut(EID eid, bool throwOnError)
			{
				return CheckOut(eid, null, throwOnError, false);
			}


			public CheckOutStatus CheckOut(EID eid, string overrideMachine, bool throwOnError)
			{
				return CheckOut(eid, overrideMachine, throwOnError, false);
			}

			/// <summary>
			/// When BeforeCheckout returns true, the internal checkOut, AfterCheckout and the
			/// commit are all skipped and cOk is returned.
			/// </summary>
			public CheckOutStatus CheckOut(EID eid, string overrideMachine, bool throwOnError, bool forDelete)
			{
				using (new AccessLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(84989), new object[] { eid.Prefix() }))
					{
						using (NorneniaArchiveRequestContext ctx = CreateNorneniaArchiveRequestContext(eid))
						{
							// The checkout event is raised before any hook runs and before the
							// outcome is known.
							if (ctx.ArchiveConfig.UserProcesses.CPANotifications)
								HandleCheckoutEvents(ctx, Audit.ArchiveAuditEvents.DocumentCheckout, eid);

							CheckOutStatus ret = CheckOutStatus.cOk;
							if (!c5c8690082be1a7616736cbb34cfaa3c7.BeforeCheckout(this, ctx, eid))
							{
								// The internal result is only a bool. Any failure is reported as
								// cFailureOther.
								ret =
									checkOut(ctx, eid.DocID, true, overrideMachine, false, forDelete)
									? CheckOutStatus.cOk
									: CheckOutStatus.cFailureOther;
								// With throwOnError the exception leaves before AfterCheckout and
								// the commit, and the context is disposed uncommitted.
								if (throwOnError && ret != CheckOutStatus.cOk)
									throw new DocumentNotCheckedOutException(this,
												   ret,
												   A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(85006),
												   A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(85006));
								c5c8690082be1a7616736cbb34cfaa3c7.AfterCheckout(this, ctx, eid);
								ctx.CommitAndCloseDBContext();
							}
							if (throwOnError && ret != CheckOutStatus.cOk)
							{
								using (ctx.DBContext.NewTransaction())
									updateOwnerAndExpiry(ctx, eid.DocID, false).Rollback();
							}
							// Clean is set only on success. A failed checkout without throwOnError
							// leaves it unset when the context is disposed.
							if (ret == CheckOutStatus.cOk)
								ctx.Clean = true;
							return ret;
						}
					}
				}
			}

			/// <summary>
			/// Non-throwing form: failures come back as a CheckOutStatus.
			/// </summary>
			public CheckOutStatus CheckOut(EID eid)
			{
				return CheckOut(eid, false);
			}

			/// <summary>
			/// Runs the check-in event and hooks, then records a document hit and commits.
			/// BeforeCheckin returning true skips all of that except the event.
			/// </summary>
			public void CheckIn(EID eid)
			{
				using (new AccessLock(readerWriterLock, sc_iLockTimeout))
				{
					using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(85021), new object[] { eid.Prefix() }))
					{
						using (NorneniaArchiveRequestContext ctx = CreateNorneniaArchiveRequestContext(eid))
						{
							if (ctx.ArchiveConfig.UserProcesses.CPACheckinNotifications)
								HandleCheckoutEvents(ctx, Audit.ArchiveAuditEvents.DocumentCheckin, eid);

							if (!c5c8690082be1a7616736cbb34cfaa3c7.BeforeCheckin(this, ctx, eid))
							{
								// The internal checkOut is called with its second argument false,
								// and the checkIn call runs only when that returns false.
								if (!checkOut(ctx, eid.DocID, false, null, false, false))
									checkIn(ctx, eid, false);
								c5c8690082be1a7616736cbb34cfaa3c7.AfterCheckin(this, ctx, eid);
								documentHit(eid);
								ctx.CommitAndCloseDBContext();
								ctx.Clean = true;
							}
						}
					}
				}
			}

			#region private helpers

			/// <summary>
			/// Applies property values to an existing content and optionally replaces its file.
			/// Extensions are handled only when a new file is supplied: a null list keeps the
			/// current ones, and an empty list clears them all.
			/// </summary>
			private void chgCont_change(IDocument doc, ContentSimple content, IContent cont, IList<NorneniaFileInfoSimple> extensions)
			{
				if (content.Properties != null)
				{
					foreach (IDescValue property in content.Properties)
					{
						//ugly hack to make sure that there ist no descernment trouble over the
						//Archivesettings.ColdformFile and Content.cNextFree(string) overload
						if (property.Name == A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(16382))
							cont.ColdformFile = (int)(object)property.Value;
						else
							cont.UserProps[property.Name].Value = property.Value;
					}
				}
				// A null ContentFile leaves the stored file and extensions untouched.
				NorneniaFileInfoSimple fileSimple = content.ContentFile;
				if (fileSimple != null)
				{
					// An empty file name selects ChangeClientFile, which takes no name. A
					// non-empty name goes through SetClientFile with it.
					if (string.IsNullOrEmpty(fileSimple.FileName))
						cont.File.ChangeClientFile(fileSimple.File, fileSimple.Size, fileSimple.Md5);
					else
						cont.File.SetClientFile(fileSimple.File, fileSimple.FileName, fileSimple.Size, fileSimple.Md5);
					if (extensions != null)
					{
						// Clears from the end so RemoveAt never shifts an unvisited item.
						for (int i = cont.Extensions.Count - 1; i >= 0; i--)
							cont.Extensions.RemoveAt(i);
						if (extensions.Count > 0)
						{
							foreach (NorneniaFileInfoSimple part in extensions)
							{
								// Each extension is created as a cExtFile from the extension
								// template. A missing file name is replaced by a fixed default
								// name.
								IExtension newPart = this.ExtTemplate();
								newPart.ExType = ExtensionType.cExtFile;
								newPart.File.SetClientFile(part.File,
														   string.IsNullOrEmpty(part.FileName)
															? A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(85036)
															: part.FileName, part.Size,
														   part.Md5);
								cont.Extensions.Add(newPart);
							}
						}
					}
				}
			}
			/// <summary>
			/// Removes at most one content: the first whose ID matches with a case-sensitive
			/// compare. This differs from DelContent, which ignores case and removes every match.
			/// </summary>
			private void chgCont_remove(IDocument doc, string conid)
			{
				for (int i = 0; i < doc.Contents.Count; i++)
				{
					if (String.Compare(doc.Contents[i].ConId, conid, false) == 0)
					{
						doc.Contents.RemoveAt(i);
						break;
					}
				}
			}
			/// <summary>
			/// The new content is filled before it is appended, so the document never holds a
			/// half-initialised entry.
			/// </summary>
			private void chgCont_create(IDocument doc, ContentSimple content, IList<NorneniaFileInfoSimple> extensions)
			{
				IContent newCont = this.ConTemplate(doc.Eid.Archive, doc.Eid.ArchiveUnit);
				chgCont_change(doc, content, newCont, extensions);
				doc.Contents.Add(newCont);
			}

			/// <summary>
			/// Creates the checkout table from its column descriptor only if it does not exist yet.
			/// The table gets a current-date default on CODATE, a primary key of AUNIT plus DOCID,
			/// and an index on COUSERID.
			/// </summary>
			private static void ensureCheckOutTable1(Archiver.ArchiveSettings settings, DBContextLogger ctx)
			{
				using (ctx.Connection.CreateCommandLogger(ctx.Transaction))
				{
					CHECKOUTTABLE table = new CHECKOUTTABLE(settings.TableNameCheckout);
					if (!ctx.Connection.TableExists(table.TableName, ctx.Transaction))
					{
						DBTable t = new DBTableBuilder()
							.FromNorneniaDBTableInfo(table)
							.Columns.SetDefaultValue(
							table.CODATE.Name,
							ctx.Connection.SqlSnippetCurrentDate())
							.Keys.SetPrimaryKey(table.AUNIT.Name, table.DOCID.Name)
							.Indexes.NewIndex(ctx.Connection, false, new SortByColumn(table.COUSERID.Name), null);
						bool ret = ctx.Connection.EnsureTable(ctx.Connection.LogTransaction, t);
					}
				}
			}
			/// <summary>
			/// Same existence check, but with the columns listed by hand. The caller's connection
			/// and transaction are used when dbConn is given; otherwise an own context is opened
			/// from the settings' table connections, and the transaction argument is then ignored.
			/// </summary>
			private static void ensureCheckOutTable(Archiver.ArchiveSettings settings, NorneniaDBConnection dbConn = null, System.Data.IDbTransaction ctx = null)
			{
				using (DBContext lctx = (dbConn != null) ? DBContext.CreateExternalDBContext(dbConn, ctx) : DBContext.CreateOwnDBContext(settings.TableConnections(), false))
				using (lctx.Connection.CreateCommand(lctx.Transaction))
				{
					string tableName = settings.TableNameCheckout;
					if (!lctx.Connection.TableExists(tableName, lctx.Transaction))
					{
						// Four columns: a string, a timestamp of size 28, a string, and a
						// date-time with the connection's default-date snippet.
						List<ColumnInfo> colls = new List<ColumnInfo>();
						colls.Add(lctx.Connection.GetColumnInfo(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(83165), SimpleDbType.cString, 0, false));
						colls.Add(lctx.Connection.GetColumnInfo(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(15013), SimpleDbType.cTimestamp, 28, false));
						colls.Add(lctx.Connection.GetColumnInfo(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(85053), SimpleDbType.cString, 0, false));
						colls.Add(lctx.Connection.GetColumnInfo(A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(85070), SimpleDbType.cDateTime, 0, false, lctx.Connection.SqlSnippetDefaultDate()));
						bool ret = lctx.Connection.EnsureTable(lctx.Transaction, tableName, colls, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(85083), false);
						// The index is on the third column, the same name that was passed to
						// GetColumnInfo above.
						lctx.Connection.AddTableIndex(lctx.Transaction, tableName, A.c5fa62ee6cfe6927ab054052ec9b4745c.c693ba16b3bc0f773b644f243e543af47(85053), null);
					}
				}
			}
			#endregion private helpers
		}
	}
}
