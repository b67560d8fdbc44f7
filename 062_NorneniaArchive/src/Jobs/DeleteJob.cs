/*
 * Deletes archive documents that match configured search parameters, in two passes: first the rows
 * of the unit's main description table, then those of its version table. Init must run before Run,
 * because Run relies on the job description, settings and logger that Init stores. Run checks the
 * configuration, reads an optional exclude file of document ids, and lets FetchDocuments collect
 * ids and PurgeList purge them. The error count, the CanContinue flag and the last skipped id are
 * kept in fields, so they carry over between the passes. Progress exists only while Run executes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using Nornenia.Utils;


namespace Nornenia.Archive.Jobs
{
	[JobInfo("NORNENIA DeleteJob", "management-jobs#nornenia-deletejob")]
	public class DeleteJob : Job, IJobProgress
	{
		/// <summary>
		/// Created at the start of each Run and cleared in its finally block, so GetProgress
		/// returns null outside a run.
		/// </summary>
		private DeleteJobProgress progress = null;
		private DeleteJobSettings settings;
		private IJobManagerForJob jobExecuter;
		/// <summary>
		/// Shared by Run and PurgeList; CanContinueWork compares it with JobDesc.MaxErrors.
		/// </summary>
		private int count_error;
		/// <summary>
		/// Kept across passes and across Run calls; once set, FetchDocuments adds a condition on
		/// this id to every later query.
		/// </summary>
		private string lastDocIdSkipped = null;

		private log4net.ILog log = log4net.LogManager.GetLogger("CNF.DB");

		public DeleteJob()
		{
		}

		#region IJob Members

		public void Init(JobDescription desc, IJobManagerForJob jobExecuter)
		{
			this.JobDesc = desc;
			this.jobExecuter = jobExecuter;
			this.settings = desc.ReadSettingsXML<DeleteJobSettings>(true);
			// Replaces the default logger with one named after the job.
			this.log = log4net.LogManager.GetLogger(Critical.c2 + desc.JobName);
		}

		public JobDescription JobDesc { get; set; }

		public int ErrorCount
		{
			get { return this.count_error; }
			set { this.count_error = value; }
		}

		private void SanityCheckOfSearch(DeleteJobSettings sett)
		{
			if (sett.Search == null || sett.Search.Count == 0)
				throw new DetailException(JobHandlerConstants.JOBERROR_CONFIGURATION_FAILED, Critical.c4);

			// Counts the parameters that match every row. A non-negated Like whose value is only
			// '%' counts, and so does an empty value, because All is true on an empty string. Any
			// counts even when negated.
			int nWildCount = 0;
			foreach (SearchParam sp in sett.Search)
			{
				if (!sp.Not)
				{
					if (sp.SearchOp == SearchOperator.Like)
					{
						string v = DBAccess.ConvertValue<string>(sp.Value, string.Empty);
						if (v.All(c => c == '%'))
							nWildCount++;
					}
				}

				if (sp.SearchOp == SearchOperator.Any)
					nWildCount++;
			}

			// The exclude file is hashed only when an expected MD5 is configured; a mismatch is
			// treated as a configuration error.
			if (!string.IsNullOrEmpty(sett.ExcludeFiles) && !string.IsNullOrEmpty(sett.ExcludeFilesMd5))
			{
				string excPath = JobManager.GetJobFilePath(JobDesc.JobId, sett.ExcludeFiles, true);
				Md5Value md5 = Md5Value.CreateMD5(excPath);
				if (new Md5Value(sett.ExcludeFilesMd5) != md5)
					throw new DetailException(JobHandlerConstants.JOBERROR_CONFIGURATION_FAILED, "Configuration failed, ExcludeFilesMd5 does not match.");
			}

			// For example, a single Like '%%' parameter gives 1 of 1, so the job refuses to run
			// instead of selecting the whole table.
			if (nWildCount == sett.Search.Count)
				throw new DetailException(JobHandlerConstants.JOBERROR_CONFIGURATION_FAILED, Critical.c8);
		}

		public bool Run()
		{
			try
			{
				INorneniaArchive paa = NorneniaArchiveAccessInt.ConnectConfiguration(JobDesc.AppConfig).Connect(jobExecuter.JobUser, Environment.MachineName, 0);
				this.SanityCheckOfSearch(settings);

				this.progress = new DeleteJobProgress();

				HashSet<string> excludeDocIds = null;
				if (!string.IsNullOrEmpty(settings.ExcludeFiles))
				{
					// A line that parses as an EID contributes its DocID; any other line is stored
					// as written. Duplicate lines are merged by the set.
					excludeDocIds = new HashSet<string>();
					string excPath = JobManager.GetJobFilePath(JobDesc.JobId, settings.ExcludeFiles, true);
					using (StreamReader rd = File.OpenText(excPath))
					{
						string line = rd.ReadLine();
						while (line != null)
						{
							EID eid = EID.TryParse(line);
							if (eid != null)
								excludeDocIds.Add(eid.DocID);
							else
								excludeDocIds.Add(line);

							line = rd.ReadLine();
						}
					}
				}

				int deleted_docs = 0;

				if (this.CanContinueWork())
				{
					// The first pass reads the Desc table.
					List<EID> delList = this.FetchDocuments(paa, false);
					deleted_docs += this.PurgeList(paa, delList, excludeDocIds);
				}

				if (this.CanContinueWork())
				{
					// The second pass reads the DescV table. It runs only if the first pass left
					// the error count within the limit.
					List<EID> delList = this.FetchDocuments(paa, true);
					deleted_docs += this.PurgeList(paa, delList, excludeDocIds);
				}

				this.jobExecuter.Log(this.JobDesc.JobId, LogType.Summary, Critical.c9, String.Format(Critical.c10, deleted_docs, this.GetProgress()));

				// Returns false when at least one document was purged, and true when none were.
				if (deleted_docs > 0)
					return false;

				return true;
			}
			catch (DetailException eE)
			{
				this.count_error++;
				this.jobExecuter.LogError(this.JobDesc.JobId, this.count_error, this.JobDesc.Processed, null, eE.ErrorCode, eE.Message);
				// A configuration failure clears CanContinue, so CanContinueWork blocks every
				// later pass until the flag is set again.
				if (eE.ErrorCode == JobHandlerConstants.JOBERROR_CONFIGURATION_FAILED)
					this.CanContinue = false;
				return false;
			}
			catch (Exception eE)
			{
				this.count_error++;
				this.jobExecuter.LogError(this.JobDesc.JobId, this.count_error, this.JobDesc.Processed, null, eE.GetType().Name, eE.ToString());
				return false;
			}
			finally
			{
				this.progress = null;
			}
		}

		private List<EID> FetchDocuments(INorneniaArchive paa, bool version)
		{
			int location = paa.Location;
			short archId = this.settings.ArchiveId;
			short unitId = this.settings.UnitId;

			TableNames tableNames = paa.GetTableName(this.settings.ArchiveId, this.settings.UnitId);
			string tableName = version ? tableNames.DescV : tableNames.Desc;

			using (NorneniaDBConnection conn = paa.GetDbConnection(settings.ArchiveId))
			{
				List<ColumnInfo> cols = conn.ReadTableColums(null, tableName);

				List<SearchParam> sp = new List<SearchParam>(this.settings.Search);
				if (!string.IsNullOrEmpty(this.lastDocIdSkipped))
					sp.Add(new SearchParam(Criteria.c11e, true, SearchOperator.Equals, this.lastDocIdSkipped));

				// The Criteria.c11e column is selected and used for ordering. A BlockSize of zero
				// or less is passed as -1.
				using (NorneniaDBCommand cmd = NorneniaDBCommandBuilder.SelectCommand(conn, null, new string[] { Criteria.c11e }, Criteria.c11e, tableName, sp.ToArray(), cols, 0, this.settings.BlockSize > 0 ? this.settings.BlockSize : -1))
				{
					List<EID> docIds = new List<EID>();
					using (IDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							string docId = rdr.GetString(0);
							docIds.Add(new EID(location, archId, unitId, docId));
						}
					}
					return docIds;
				}
			}
		}

		private bool CanContinueWork()
		{
			if (!this.CanContinue)
				return false;

			// The check allows errors up to MaxErrors inclusive. For example, with MaxErrors 3,
			// work stops after the fourth error.
			return (this.count_error <= this.JobDesc.MaxErrors);
		}

		private int PurgeList(INorneniaArchive paa, IList<EID> delList, HashSet<string> excludeDocIds)
		{
			int delCount = 0;
			foreach (EID eid in delList)
			{
				this.progress.Current = eid;

				// The exclusion check comes before CanContinueWork, so excluded ids are still
				// counted as skipped after the error limit has stopped purging.
				if (excludeDocIds != null)
				{
					if (excludeDocIds.Contains(eid.DocID))
					{
						this.log.InfoFormat(Critical.c12e, eid);
						this.lastDocIdSkipped = eid.DocID;
						this.progress.Skipped++;
						continue;
					}
				}

				if (this.CanContinueWork())
				{
					try
					{
						paa.Purge(eid);
						delCount++;
						this.progress.Deleted++;
						this.JobDesc.Processed++;
					}
					catch (HsmException e)
					{
						this.count_error++;
						this.progress.Errors++;
						this.jobExecuter.LogError(this.JobDesc.JobId, this.count_error, this.JobDesc.Processed, eid.TextEid, e.HsmErrorCodeText, e.Message);
					}
					catch (Exception e)
					{
						this.count_error++;
						this.progress.Errors++;
						this.jobExecuter.LogError(this.JobDesc.JobId, this.count_error, this.JobDesc.Processed, eid.TextEid, e.GetType().Name, e.ToString());
					}
				}
			}

			return delCount;
		}

		public string GetProgress()
		{
			if (this.progress == null)
				return null;

			return this.progress.ToJSON();
		}

		public bool CanContinue { get; set; }

		#endregion

		#region Job Settings

		/// <summary>
		/// Deserialized from the job's settings XML in Init.
		/// </summary>
		public class DeleteJobSettings
		{
			public short ArchiveId;
			public short UnitId;
			public List<SearchParam> Search;
			public int BlockSize;

			public string ExcludeFiles;
			public string ExcludeFilesMd5;
		}

		#endregion
	}
}
