using System;
using System.Collections.Generic;
using System.Data;
namespace Nornenia.DB
{
    /// <summary>
    /// DBAccess class is the DB-Core of the NORNENIA-Suite
    /// </summary>
    public partial class DBAccess : MarshalByRefObject
    { 
        /// <summary>
        /// View-Names, welche ohne explizites "View" geändert werden dürfen
        /// Es handelt sich dabei um aktive Views, welche auch von Oberflächen verwendet werden
        /// </summary>
        private static HashSet<string> SetViewNames
        {
            // Membership here is the only per-name permission for updating a view directly; a view
            // not listed is refused unless its name qualifies through the "View" naming rule
            // applied by the caller. Adding a name widens what updates may target, removing one
            // blocks updates that used to work.
            get
            {
                //Wird von Update in NorneniaDBOleDBCommand verwendet. Nur Views, welche genannt sind dürfen updatet werden, es sei denn, es heißt "XX-View".
                if (null == _setViewNames)
                {
                    // Built once on first read and cached in a static field; the unsynchronized
                    // null check means two threads arriving together may each build a set, and
                    // whichever assignment lands last is kept. The content is identical either
                    // way, so callers see the same answer.
                    _setViewNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
                    {
                        "NIAOTransporterView",
                        "NIMessagesView",
                        "NI10x_DocTypeDataSourcesView",
                        "LaVUbertraungstabelleView",
                        "NIMsgPolicyView",
                        "NIAPBDocumentView",
                        "NIAPResultView",
                        "ArticlesOEMView",
                        "NIDocCheckView",
                        "pcDocTypesView",
                        "pcDocView",
                        "NIPersonalsView",
                        "NIPersMandantView",
                        "NIDocDetailsView",
                        "NIValuesView",
                        "NIOAIMsgDeliveryView",
                        "NIArchDocIndexView",
                        "NIViewGroupsView",
                        "NIDocLinksView",
                        "NIMLinksView",
                        "NIMPersView",
                        "NISpoolDataView",
                        "NIVersionsView",
                        "NIViewValuesView",
                        "NIArchViewView",
                        "NIAArchViewView",
                        "NIMetadataV21View",
                        "NIAMetadataV21View",
                        "NIXArchViewView",
                        "NIXArchEBDocView",
                        "NIXBriefcaseView",
                        "NIXAPPIDView",
                        "NIXAPPIDColumnsView",
                        "NIXAPPIDMaintableView",
                        "NIXUNGELESENDOCV20View",
                        "NIXBRIEFCASEPERSONV22View",
                        "NIXDIVIDUALV21View",
                        "NIXEXTBRIEFCASEDISTRIBUTIONV20View",
                        "NIXEXTBRIEFCASEDISTRV21View",
                        "NIXEXTBRIEFCASEPERSONV20View",
                        "NIXEXTBRIEFCASEPERSONV21View",
                        "NIXEXTBRIEFCASEPERSNGRPV21View",
                        "NIXEXTCIEVECASEPERSNGRPV21View",
                        "NIXEXTDIVIDUALMLINKV20View",
                        "NIXEXTDOCMETADATAV21View",
                        "NIXEXTXARCHEBDOCV20View",
                        "NIXEXTXARCHVIEWV20View",
                        "NIXEXTXBRIEFCASEV20View",
                        "NIXEXTXBRIEFCASEV22View",
                        "NIXVERFPERSONV20View",
                        "NIXVERFPERSONV21View",
                        "NIXXARCHEBDOCV20View",
                        "NIXXARCHEBDOCV21View",
                        "NIXXARCHVIEWV20View",
                        "NIXXARCHVIEWV21View",
                        "pcPValueMaskView",
                        "csXADOCView",
                        "csELEMENTView",
                        "NIAPRundownDocsView",
                        "NIListTestView",
                        // 19.11.2010 ADD SCHNACK available
                        "NICacheView",
                        "NIUploadedView",
                        // 31.05.2011 ADD SCHNACK available
                        "NIAMsgSchnackView",
                        "NIMsgSchnackView",
                        // 07.08.2011 ADD Map- und Editiervorgänge
                        "MapGrundTypViewView",
                        // 13.10.2011 ADD Druckauftrag
                        "DruStrZaehlerView",
                        // 05.12.2011 ADD Memo auf Basis von "Memo"
                        "MM_MemoView",
                        // 29.11.2012 ADD Übersetzungstabelle
                        "NIAPUeberstzTabView",
                        // 06.02.2013 ADD View für Adaptersteuerungstabelle {mailback}
                        "NIAdapterContView",
                        // 12.08.2013 ADD File-Splitter - jetzt auch DB-Version
                        "NIFileSplittViewView",
                        "NIFileToSplitViewView",
                        // 17.09.2013 ADD File-Splitter - LADV-Dokumente zeigen
                        "NIFileSplitLadvView",
                        // 25.09.2013 ADD Schnack / Mailback -->  Kopien von Dokumenten erlauben
                        "NIMsgSchnackEhbDocView",
                        // 17.11.2013 ADD TOTE Dokumente
                        "NITOTEView",
                         // 21.11.2013.ADD Memo-Tabellen-Übergabe an VBS-Skript
                        "NIAdapvboeTabView",
                         // 02.12.2013 ADD Anderungsübersicht
                        "NPSrvSettingsView",
                        "NPServicesView",
                        "NPAppInfoView",
                         // 04.12.2013 ADD Nachrichtenansicht für Helius-Client
                        "NIMessagesLight",
                        "NIMessageRejected",
                         // 04.12.2013 ADD Ansicht von Anlagen (RDF)(OTE)(NORNENIA-Verzeichnis)
                        "NIXRDFV22View",
                        // 10.01.2014 ADD Ansicht für SMS-InSend (NORNENIA) 
                        "NISMSInSendView",

                        // 2014-02-05 ADD Mapping auf "info"->(CXML)-Datei
                        "NITOTEinfoView",
                        "NithinfoView",
                        // 2014-06-06 ADD Speicherung "Anzahl"
                        "NITRImportAnzahlView",
                        // 2014-07-09 ADD Nach der Import-Optimierung für "NIOTransporter" ist auch diese View dazugekommen.
                        "NIOTransporterView",
                        // 2014-07-09 ADD REST_PUT
                        "RESTPUTView",
                        // 2014-09-19 ADD FTP-Import-Ziel
                        "FTPImptView",
                        // 2014-12-15 ADD Omega-View View auf Tabelle für Omega-Ansicht
                        "NIAOMEGAViewView",

                        // 2015-03-13 ADD Carya-Support, NORNENIA-SMS-Maps
                        "CarLANView",  
                        "CarSMSView",

                        // 2015-08-05 ADD "Druck" gemäß DB-Tabelle "Ausdruck"
                        "NI10x_DocPrintView",
                        // 2015-10-28 ADD Zuordnungen zwischen Dokumenten
                        "NIXLinkedDocumentView",

                        // 2015-12-29 ADD Datenaustausch zwischen Inkasso-Systemen (AXT)
                        "AXTExportDataView",
                        "AXTExportHistoryView",
                        "AXTImportDataView",
                        "AXTImportHistoryView",
                        "AXTSettingsView",
                        // 2106-03-31 ADD Einsenden von Cloud-Dokumenten durch Mitarbeiter => "Additionals
                        "NIXCloudDocCreateView",
                        // 2016-04-18 ADD Limitierer
                        "NIAPLimiterView",
                        // 2016-09-29 ADD Telefonnummer für SMS-Ausgang
                        "TelNrInView",
                        // 2016-10-13 ADD Cloud-Lese-Doks mit "File" "Notiz" "ClMe" "ClWd")
                        "NIXCloudDocAllView",
                        // 2017-02-19 ADD Neuer MF-Import
                        "NIMFImportView",
                        // 2017-10-09 ADD Neuer RDF-Brief-Index
                        "NIRDFBriefIndexView",
                        // 2017-10-09 ADD Siebel-Export
                        "NISIEBELExportView",
                        // 2017-11-02 ADD Siebel-Import/Index
                        "NIIMSIndexView",
                        // 2018-10-08 ADD Table Export für Fatturazion-TXT-Dateien
                        "NITXTExportView",
                        // 2019-01-18 ADD PDFPrint-Tabelle
                        "NI10x_PdfPrintView",
                        // 2019-02-15 ADD Leistung der Operationen in der Datenbank
                        "NPStatisticView",
                        "NPOperationsStatisticView",
                        "NPOperationsHourStatisticView",
                        // 2019-02-19 ADD RDF-NAS v2019.18.5.0
                        "NIRdfNasView",
                        // 2019-04-08 ADD SMS-Supply-File-Export
                        "NIExportListView",
                        // 2019-04-09 ADD SMS-Supply-File-Status
                        "NITransferListView",
                        // 2019-09-17 ADD Netstat-Messung Antwortzeiten v2019.26.1.0
                        "NINetstatView",
                        // 2019-12-06 ADD Auswertung auf Tabelle "NIXUNGELESENDOCV20View"
                        //                 mit ORDER-BY AND BETWEEN PARAM
                        "UngelDocOrderedView",
                        // 2020-04-06 ADD RDF-NAS v2020.14.0.0
                        "NIRdfNasV2020View",
                        // 2020-08-10 ADD AGM
                        "MAGMView",
                        "AGRechnungView",
                        // 2020-09-14 ADD Nornenia_Indexoversicht
                        "ZaehlerIndexView",
                        // 2022-05-20 ADD MITGABE
                        "RESTMitgabeView",
                        // 2022-11-12 ADD FileGroup for List; gleiche Ordner eines Zaehlers in einer Zeile
                        "NIFileGroupView",
                        // 2023-01-30 ADD New WQS, WQSender, WQReceiver
                        "WQSNeuGruppiertView",
                        // 2024-05-07 ADD DVS-Transportvorgänge
                        "DVSTransportVorgangView",
                        // 2024-05-30 ADD Dok-im-Dok
                        "NIXiDView",
                        // 2024-06-03 ADD WKS-Übertragung
                        "NIIMSJobProtView",
                    };
                }
                // Returns the shared instance itself, not a copy; anything that adds or removes
                // entries through this property changes the rule for every later caller in the
                // process.
                return _setViewNames;
            }
        }
        public partial class DBCommandLogger : IDisposable
        {
            /// <summary>
            /// Holds both references as given without null checks; a null dbComm only fails later,
            /// when a member that forwards to it is called.
            /// </summary>
            public DBCommandLogger(DBConnectionLogger connection, NorneniaDBCommand dbComm)
            {
                _Connection = connection;
                _dbCommand = dbComm;
            }

            /// <summary>
            /// Database type always comes from the wrapped command, not from the connection, so the
            /// two cannot disagree inside this wrapper.
            /// </summary>
            public DatabaseType TypeOfDb { get { return _dbCommand.TypeOfDb; } }
            public bool IsMSSQL { get { return _dbCommand.TypeOfDb.IsMSSQL(); } }
            public bool IsOracle { get { return _dbCommand.TypeOfDb.IsOracle(); } }

            /// <summary>
            /// Reads and writes straight through to the wrapped command, so a change here affects
            /// parameters created afterwards on that same command, including ones created outside
            /// this wrapper.
            /// </summary>
            public bool AutoParamPrefix
            {
                get { return _dbCommand.AutoParamPrefix; }
                set { _dbCommand.AutoParamPrefix = value; }
            }
            /// <summary>
            /// Quoting is delegated to the command, which knows whether SQL Server or Oracle rules
            /// apply.
            /// </summary>
            public string QuoteName(string name)
            {
                return _dbCommand.QuoteName(name);
            }

            public IDbDataParameter CreateParameter(string name, DbType dbType, ParameterDirection direction, object value)
            {
                return _dbCommand.CreateParameter(name, dbType, direction, value);
            }
            public IDbDataParameter CreateParameter(string name, DbType dbType, ParameterDirection direction, object value, int maxLen)
            {
                return _dbCommand.CreateParameter(name, dbType, direction, value, maxLen);
            }

            /// <summary>
            /// Shorthand that fixes the type to DbType.AnsiString; pass a DbType explicitly for
            /// numbers, dates or Unicode text.
            /// </summary>
            public IDbDataParameter CreateParameter(string name, ParameterDirection direction, object value)
            {
                return CreateParameter(name, DbType.AnsiString, direction, value);
            }

            /// <summary>
            /// Adds an already built parameter as is, without going through the command's naming
            /// logic, so the name must already be in the form the target database expects. The
            /// returned position is not used.
            /// </summary>
            public void AddParameter(IDbDataParameter param)
            {
                int index = _dbCommand.Parameters.Add(param);
            }

            /// <summary>
            /// Returns the string produced by the command's AddParameter, passed through unchanged
            /// to the caller.
            /// </summary>
            public string AddParameter(string name, DbType dbType, ParameterDirection direction, object value, int maxLen)
            {
                return _dbCommand.AddParameter(name, dbType, direction, value, maxLen);
            }

            /// <summary>
            /// Variant for numeric values where scale and precision matter; the two bytes are
            /// passed through in the order scale, precision, matching the command's signature.
            /// </summary>
            public string AddParameter(string name, DbType dbType, ParameterDirection direction, object value, byte scale, byte precision)
            {
                return _dbCommand.AddParameter(name, dbType, direction, value, scale, precision);
            }

            /// <summary>
            /// Input parameter shaped from column metadata; the explicit name is used instead of
            /// one derived from the ColumnInfo.
            /// </summary>
            public string AddParameterIn(string name, ColumnInfo info)
            {
                return _dbCommand.AddParameterIn(name, info);
            }
            public string AddParameterIn(ColumnInfo info)
            {
                return _dbCommand.AddParameterIn(info);
            }
            /// <summary>
            /// Same as the overload above but with the value supplied here instead of whatever the
            /// command takes from the ColumnInfo alone.
            /// </summary>
            public string AddParameterIn(ColumnInfo info, object value)
            {
                return _dbCommand.AddParameterIn(info, value);
            }

            private DBAccess.NorneniaDBCommand _dbCommand;
            /// <summary>
            /// Kept alongside the command but not read by any member shown in this part of the
            /// class.
            /// </summary>
            private DBAccess.DBConnectionLogger _Connection;

        }
    }
}
