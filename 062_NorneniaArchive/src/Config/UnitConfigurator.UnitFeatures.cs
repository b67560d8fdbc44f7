/*
 * Works out which optional features an archive unit has by checking its description and content
 * tables for particular columns and OR-ing together the flag tied to each column it finds. Two
 * helpers turn a column check into either the given flag or the normal value. The parameterless
 * feature adder passes the work to an overload, giving it a new external database context.
 */
using System;
using log4net;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;

namespace Nornenia.Archive.Config
{
	public partial class UnitConfigurator : MarshalByRefObject
    {
        internal partial class UnitConfig: IUnitConfig
        {
		#region private members

		#region (helpers)

		private UnitCreationOptions FeatureIfColumn(string columnName, Column[] columns, UnitCreationOptions feature)
		{
			if (ContainsColumn(columnName, columns))
				return feature;
			return UnitCreationOptions.normal;
		}
		/// <summary>
		/// Every listed name must be present: the first missing one returns normal, and an empty
		/// name list returns the feature.
		/// </summary>
		private UnitCreationOptions FeatureIfAllColumns(Column[] columns, UnitCreationOptions feature, params string[] columnNames)
		{
			foreach(string columnName in columnNames)
				if (!ContainsColumn(columnName, columns))
					return UnitCreationOptions.normal;
			return feature;
		}

		#endregion

		#endregion

		#region Public Getter


		public UnitCreationOptions Features
		{
			get
			{
				// Flags are collected as an int so the enum values can be combined with bitwise
				// OR, then cast back at the end.
				int result = 0;
				// Description columns decide the SAP, structure-data, hash and document-key flags;
				// content columns decide the thumbnail, e-form, storage and attachment flags.
				Column[] d = ListColumns(TableType.Description, true);
				Column[] c = ListColumns(TableType.Content, true);
				result |= (int)FeatureIfColumn(DataItemColumns.Thumbnail, c, UnitCreationOptions.Thumbnails);
				result |= (int)FeatureIfColumn(DataItemColumns.EForm, c, UnitCreationOptions.EForms);
				result |= (int)FeatureIfColumn(DataItemColumns.SAP_ID, d, UnitCreationOptions.SAP);
				result |= (int)FeatureIfColumn(DataItemColumns.SAP_SKZ, d, UnitCreationOptions.SAP_ERPatNORNENIA_Only);
				result |= (int)FeatureIfColumn(DataItemColumns.SAP_Strukturdaten, d, UnitCreationOptions.NORNENIA4_Basic);
				result |= (int)FeatureIfColumn(DataItemColumns.NorneniaLocalFile, c, UnitCreationOptions.NorneniaLocalStorage);
				result |= (int)FeatureIfColumn(DataItemColumns.DocHash, d, UnitCreationOptions.DocHash);
				result |= (int)FeatureIfColumn(DataItemColumns.LocalPGP, c, UnitCreationOptions.HybridStore);
				result |= (int)FeatureIfColumn(DataItemColumns.LocalBin, c, UnitCreationOptions.AttachmentSplit);
				// With only one name passed, the all-columns helper acts the same as the
				// single-column check.
				result |= (int)FeatureIfAllColumns(d, UnitCreationOptions.cyroRelFlatAU, DataItemColumns.cyroRelNorneniaDocKey);
				return (UnitCreationOptions)result;
			}
		}

		#endregion
		#region Public Methods
		/// <summary>
		/// Adds a feature to the archive unit.
		/// </summary>
		public void AddFeature(UnitCreationOptions feature)
		{
			// Each call creates a new external context with both arguments null; use the
			// two-argument overload to supply a different context.
			AddFeature(feature, DBContextLogger.CreateExternalDBContext(null, null));
		}
		#endregion
    }
}
}
