using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using log4net;
using Nornenia.Archive;
using Nornenia.Config;
using static Nornenia.DB.DBAccess;

namespace BriveVan.ContentServer.Barcode
{
	/// <summary>
	/// Sends the barcodes of archived documents to SAP (042 BriveVan.Barcode). For each repository with barcode="true"
	/// (or the named one) the repository's barcodeQuery is run on the archive database; its rows (barcode, document id,
	/// archiving date) go to SAP in blocks of barcodeBlocksize as SapBarcodeInfo with the repository's barcodeDocType,
	/// through the RFC function BarcodeFunction. Rows SAP refuses are counted as errors.
	/// </summary>
	public class SapBarcode
	{
		/// <summary>SAP's BAPI for barcode lists from external systems.</summary>
		public const string BarcodeFunction = "BAPI_BARCODE_SENDLIST";
		private const int DefaultBlockSize = 100;

		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private readonly ArchiveLinkSection configSection;
		private readonly NorneniaClient norneniaClient;
		private readonly List<KeyValuePair<RepositoryDetail, ArchiveLinkSection.Repository>> barcodeRepositories = new List<KeyValuePair<RepositoryDetail, ArchiveLinkSection.Repository>>();
		private int all;
		private int warnings;
		private int errors;

		public int Successfull => all - (warnings + errors);
		public int Warnings => warnings;
		public int Errors => errors;

		public SapBarcode(string repository, string configFile)
		{
			configSection = new NorneniaConfigLoader<ArchiveLinkSection>().LoadAndWatch(configFile);
			norneniaClient = new NorneniaClient(configFile);
			if (string.IsNullOrEmpty(repository))
			{
				foreach (ArchiveLinkSection.Repository repo in configSection.Repositories)
				{
					if (repo.Barcode)
						barcodeRepositories.Add(new KeyValuePair<RepositoryDetail, ArchiveLinkSection.Repository>(new RepositoryDetail(configSection, repo), repo));
				}
				if (barcodeRepositories.Count == 0)
					throw new Exception("There are no barcode repositories defined!");
			}
			else
			{
				ArchiveLinkSection.Repository repo = configSection.Repositories.GetRepository(repository);
				if (!repo.Barcode)
					throw new Exception(string.Format("The repository {0} is not defined for barcodes!", repository));
				barcodeRepositories.Add(new KeyValuePair<RepositoryDetail, ArchiveLinkSection.Repository>(new RepositoryDetail(configSection, repo), repo));
			}
		}

		public void SendBarcodesToSap()
		{
			INorneniaArchive paa = norneniaClient.Connect();
			foreach (var entry in barcodeRepositories)
			{
				try
				{
					SendRepository(paa, entry.Key, entry.Value);
				}
				catch (Exception ex)
				{
					string msg = string.Format("Error sending the barcodes of the repository '{0}'. {1}", entry.Key.Name, ex.Message);
					log.Error(msg, ex);
					throw new Exception(msg, ex);
				}
			}
		}

		private void SendRepository(INorneniaArchive paa, RepositoryDetail contRep, ArchiveLinkSection.Repository repo)
		{
			string query = string.IsNullOrEmpty(repo.BarcodeQuery) ? configSection.BarcodeQuery : repo.BarcodeQuery;
			if (string.IsNullOrEmpty(query))
				throw new Exception(string.Format("barcodeQuery is not configured for the repository {0}.", contRep.Name));
			string blockText = string.IsNullOrEmpty(repo.BarcodeBlocksize) ? configSection.BarcodeBlocksize : repo.BarcodeBlocksize;
			int blockSize = string.IsNullOrEmpty(blockText) ? DefaultBlockSize : int.Parse(blockText);

			using (Rfc rfc = string.IsNullOrEmpty(contRep.SapMsHost)
				? new Rfc(contRep.SapServer, contRep.SapSysNr, contRep.SapClient, contRep.SapUser, contRep.SapPass, contRep.SapLang, contRep.SapRouter, contRep.SapTrace)
				: new Rfc(contRep.SapMsHost, contRep.SapMsServ, contRep.SapSysId, contRep.SapGroup, contRep.SapClient, contRep.SapUser, contRep.SapPass, contRep.SapLang, contRep.SapRouter, contRep.SapTrace))
			using (NorneniaDBConnection dbConnect = paa.GetDbConnection(contRep.ArchId))
			using (NorneniaDBCommand cmd = dbConnect.CreateCommand())
			{
				cmd.CommandText = query;
				var block = new List<SapBarcodeInfo>(blockSize);
				using (IDataReader dr = cmd.ExecuteReader())
				{
					while (dr.Read())
					{
						block.Add(new SapBarcodeInfo(Convert.ToString(dr.GetValue(0)), contRep.Name, Convert.ToString(dr.GetValue(1)),
							dr.FieldCount > 2 ? Convert.ToString(dr.GetValue(2)) : null, contRep.DocType));
						if (block.Count >= blockSize)
							Send(rfc, block);
					}
				}
				if (block.Count > 0)
					Send(rfc, block);
			}
		}

		private void Send(Rfc rfc, List<SapBarcodeInfo> block)
		{
			all += block.Count;
			foreach (SapBarcodeInfoError err in rfc.SendBarcodes(BarcodeFunction, block))
			{
				errors++;
				log.ErrorFormat("The barcode {0} was refused: {1}", err, err.ErrorText);
			}
			block.Clear();
		}
	}
}
