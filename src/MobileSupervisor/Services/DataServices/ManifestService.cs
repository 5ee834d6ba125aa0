using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// Manifests and the bills on them: the header of the manifest at a door, bay or trailer, its bills by
    /// filter, the bills' leave-on-board / lock answers, coding, unlocking and the trailer fixes of the
    /// trailer selection. A detail row is loaded (L, on the trailer), pending (P, being loaded) or unloaded
    /// (U); "loaded" totals count L and U rows, "pending" totals L and P rows, so a load shows pending minus
    /// loaded as its active freight and an unload shows loaded minus pending as its unloaded freight.
    /// </summary>
    public static class ManifestService
    {
        static readonly string LocationDisplay =
            "CASE WHEN L.ID IS NULL THEN '' ELSE " + LocationRules.Display("L") + " END";

        static readonly string HeaderSql = @"
SELECT M.ID, M.UNIT, M.MANIFESTNUMBER, M.MANIFESTCLASS, M.ORIGINID, M.DESTINATIONID, M.CURRENTID,
  O.SHORTNAME AS ORIGINALPHACODE, DS.SHORTNAME AS DESTINATIONALPHACODE, C.SHORTNAME AS CURRENTALPHACODE,
  COALESCE(OW.SHORTNAME, '') AS OWNERALPHACODE, COALESCE(E.OWNERFACILITYID, 0) AS OWNERFACILITYID,
  M.SEAL AS SEALNUMBER, COALESCE(PD.ID, 0) AS ATDOORDEFINITIONID, COALESCE(PD.DEFINITIONACTION, L.LOCATIONACTIVITYCODE, '') AS DEFINITIONACTION,
  M.MANIFESTSTATUSCODE AS LOCALMANIFESTSTATUSCODE,
  CASE M.MANIFESTSTATUSCODE WHEN 'O' THEN 'Open' WHEN 'S' THEN 'Soft Closed' WHEN 'C' THEN 'Closed' ELSE 'Void' END AS LOCALMANIFESTSTATUSSHORTDESC,
  CASE M.MANIFESTSTATUSCODE WHEN 'C' THEN 'CLO' ELSE '' END AS RemoteManifestStatus,
  CASE WHEN M.MANIFESTSTATUSCODE IN ('O', 'S') THEN 'Y' ELSE 'N' END AS HASLIVEMANIFEST,
  " + LocationDisplay + @" AS LOCATIONDISPLAY,
  COALESCE(L.LOCATIONACTIVITYCODE, '') AS histLocationActivityCode,
  COALESCE(LA.SHORTDESCRIPTION, '') AS HISTLOCATIONACTIVITYSHORTDES, COALESCE(LA.SHORTDESCRIPTION, '') AS LOCATIONACTIVITYSHORTDESC,
  COALESCE(LT.SHORTDESCRIPTION, '') AS LOADTYPEDESCRIPTION,
  COALESCE(MC.TRAILERCUBETHISLEG, 0) AS TRAILERCUBETHISLEG, COALESCE(MC.TRAILERTOTALCUBE, 0) AS TOTALCUBELOADED,
  SUM(CASE WHEN D.DETAILSTATUS IN ('L', 'U') THEN 1 ELSE 0 END) AS TOTALBILLSLOADED,
  SUM(CASE WHEN D.DETAILSTATUS IN ('L', 'U') THEN D.HANDLINGUNITS ELSE 0 END) AS TOTALHUSLOADED,
  SUM(CASE WHEN D.DETAILSTATUS IN ('L', 'U') THEN D.WEIGHT ELSE 0 END) AS TOTALWEIGHTLOADED,
  SUM(CASE WHEN D.DETAILSTATUS IN ('L', 'P') THEN 1 ELSE 0 END) AS TOTALBILLSPENDING,
  SUM(CASE WHEN D.DETAILSTATUS IN ('L', 'P') THEN D.HANDLINGUNITS ELSE 0 END) AS TOTALHUSPENDING,
  SUM(CASE WHEN D.DETAILSTATUS IN ('L', 'P') THEN D.WEIGHT ELSE 0 END) AS TOTALWEIGHTPENDING,
  SUM(CASE WHEN D.DETAILSTATUS = 'L' AND B.DESTINATIONFACILITYID = M.CURRENTID THEN D.WEIGHT ELSE 0 END) AS LOCALWEIGHT,
  'H' AS FLAGCLASSCODE1, SUM(CASE WHEN D.DETAILSTATUS = 'L' AND B.ISHAZMAT = 'Y' THEN 1 ELSE 0 END) AS FLAGCLASSCOUNT1,
  'C' AS FLAGCLASSCODE2, SUM(CASE WHEN D.DETAILSTATUS = 'L' AND B.ISTIMECRITICAL = 'Y' THEN 1 ELSE 0 END) AS FLAGCLASSCOUNT2,
  'G' AS FLAGCLASSCODE3, SUM(CASE WHEN D.DETAILSTATUS = 'L' AND B.ISPRIORITY = 'Y' THEN 1 ELSE 0 END) AS FLAGCLASSCOUNT3,
  'N' AS FLAGCLASSCODE4, SUM(CASE WHEN D.DETAILSTATUS = 'L' AND B.ISSUPERHOT = 'Y' THEN 1 ELSE 0 END) AS FLAGCLASSCOUNT4,
  'O' AS FLAGCLASSCODE5, SUM(CASE WHEN D.DETAILSTATUS = 'L' AND EXISTS (SELECT 1 FROM BILLFLAG BF WHERE BF.BILLID = B.ID) THEN 1 ELSE 0 END) AS FLAGCLASSCOUNT5
FROM MANIFEST M
JOIN FACILITY O ON O.ID = M.ORIGINID
JOIN FACILITY DS ON DS.ID = M.DESTINATIONID
JOIN FACILITY C ON C.ID = M.CURRENTID
LEFT JOIN EQUIPMENT E ON E.UNIT = M.UNIT
LEFT JOIN FACILITY OW ON OW.ID = E.OWNERFACILITYID
LEFT JOIN LOCATION L ON L.ID = CASE WHEN @p1 > 0 THEN @p1 WHEN M.LOCATIONID > 0 THEN M.LOCATIONID ELSE E.LOCATIONID END
LEFT JOIN LOCATIONACTIVITY LA ON LA.CODE = L.LOCATIONACTIVITYCODE
LEFT JOIN PROFILEDEFINITION PD ON PD.ID = CASE WHEN M.ATDOORDEFINITIONID > 0 THEN M.ATDOORDEFINITIONID ELSE L.ATDOORDEFINITIONID END
LEFT JOIN LOADTYPE LT ON LT.ID = M.LOADTYPEID
LEFT JOIN MANIFESTCUBE MC ON MC.MANIFESTID = M.ID
LEFT JOIN MANIFESTDETAIL D ON D.MANIFESTID = M.ID
LEFT JOIN BILL B ON B.ID = D.BILLID
WHERE M.ID = @p0
GROUP BY M.ID";

        /// <summary>
        /// The header of the manifest at a door ("D") or bay ("B") of the session's facility, on a trailer
        /// ("T") or by number ("M"). FMA0004: no such door, bay, trailer or manifest; FMA0007: none on it.
        /// </summary>
        public static DataTable SearchManifest(LoginType login, out string status, string code, string type)
        {
            if (!DataAccess.ValidSession(login))
                return HeaderError(out status, "FMA0003", "Session no longer valid.");
            code = (code ?? "").Trim();
            long manifestId = 0, locationId = 0;
            if (type == "D" || type == "B")
            {
                int number;
                DataTable location = LocationRules.Number(code, out number)
                    ? DataAccess.Query(@"SELECT L.ID, L.MANIFESTID, COALESCE(E.MANIFESTID, 0) AS UNITMANIFESTID FROM LOCATION L
LEFT JOIN EQUIPMENT E ON E.UNIT = L.UNIT WHERE L.FACILITYID = @p0 AND L.LOCATIONNUMBER = @p1 AND L.DOORORBAY = @p2", login.FacilityID, number, type)
                    : new DataTable();
                if (location.Rows.Count == 0)
                    return HeaderError(out status, "FMA0004", (type == "D" ? "Door " : "Bay ") + code + " not found.");
                locationId = (long)location.Rows[0]["ID"];
                manifestId = (long)location.Rows[0]["MANIFESTID"] > 0 ? (long)location.Rows[0]["MANIFESTID"] : (long)location.Rows[0]["UNITMANIFESTID"];
            }
            else
            {
                object found = type == "T"
                    ? DataAccess.Scalar("SELECT MANIFESTID FROM EQUIPMENT WHERE UNIT = @p0", code)
                    : DataAccess.Scalar("SELECT ID FROM MANIFEST WHERE MANIFESTNUMBER = @p0", code);
                if (found == null)
                    return HeaderError(out status, "FMA0004", (type == "T" ? "Trailer " : "Manifest ") + code + " not found.");
                manifestId = (long)found;
            }
            if (manifestId == 0)
                return HeaderError(out status, "FMA0007", "No manifest for " + code + ".");
            DataTable header = DataAccess.Query(HeaderSql, manifestId, locationId);
            if (header.Rows.Count == 0)
                return HeaderError(out status, "FMA0007", "No manifest for " + code + ".");
            status = "N";
            return header;
        }

        // frmHardCloseLoadTrailer reads these columns before it looks at the status.
        static DataTable HeaderError(out string status, string code, string help)
        {
            DataTable error = DataAccess.Error(out status, code, help);
            foreach (string column in new[] { "ORIGINID", "DESTINATIONID", "CURRENTID", "MANIFESTNUMBER" })
                error.Columns.Add(column);
            return error;
        }

        /// <summary>
        /// The manifest's bills, a page of them: loadFilter "*" all, "L" on the trailer, " " the others
        /// (pending on a load, unloaded on an unload). No NA or CLR column: the pages add those.
        /// </summary>
        public static DataTable GetManifestDetails(LoginType login, out string status, int startRow, int pageSize, string sortColumn,
            string sortDirection, ref int total, int manifestId, string loadFilter)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            if (DataAccess.Scalar("SELECT ID FROM MANIFEST WHERE ID = @p0", manifestId) == null)
                return DataAccess.Error(out status, "FMA0004", "Manifest not found.");
            DataTable bills = DataAccess.Query(@"
SELECT D.ID, D.ID AS SORTORDER, D.BILLID, B.BILLNUMBER, F.DSPNAME AS DESTINATIONDSPNAME, F.DSPNAME AS DSPNAME,
  " + LocationDisplay + @" AS LOCATIONDISPLAY, " + LocationDisplay + @" AS DOOR,
  COALESCE((SELECT group_concat(FLAGCODE, ',') FROM BILLFLAG WHERE BILLID = D.BILLID), '') AS FLAGDISPLAY, B.BILLSTATUS,
  CASE WHEN D.DETAILSTATUS IN ('L', 'U') THEN D.HANDLINGUNITS ELSE 0 END AS TOTALPIECESLOADED,
  CASE WHEN D.DETAILSTATUS IN ('L', 'U') THEN D.HANDLINGUNITS ELSE 0 END AS TOTALHUSLOADED,
  CASE WHEN D.DETAILSTATUS IN ('L', 'U') THEN D.WEIGHT ELSE 0 END AS TOTALWEIGHTLOADED,
  CASE WHEN D.DETAILSTATUS IN ('L', 'P') THEN D.HANDLINGUNITS ELSE 0 END AS TOTALHUSPENDING,
  CASE WHEN D.DETAILSTATUS IN ('L', 'P') THEN D.WEIGHT ELSE 0 END AS TOTALWEIGHTPENDING,
  D.ISLEAVEONBOARD, D.ISLOCKED, 'N' AS ISBLOCKED, '' AS RBTEXT,
  CASE WHEN B.ISSUPERHOT = 'Y' THEN 'SH' WHEN B.ISTIMECRITICAL = 'Y' THEN 'TC' WHEN B.ISPRIORITY = 'Y' THEN 'P' ELSE '' END AS Pty
FROM MANIFESTDETAIL D
JOIN BILL B ON B.ID = D.BILLID
JOIN FACILITY F ON F.ID = B.DESTINATIONFACILITYID
JOIN MANIFEST M ON M.ID = D.MANIFESTID
LEFT JOIN LOCATION L ON L.ID = M.LOCATIONID
WHERE D.MANIFESTID = @p0
  AND (@p1 = '*' OR (@p1 = 'L' AND D.DETAILSTATUS = 'L') OR (@p1 NOT IN ('*', 'L') AND D.DETAILSTATUS <> 'L'))",
                manifestId, loadFilter ?? "*");
            if (bills.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No bills on the manifest.");
            status = "N";
            return DataAccess.Page(bills, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        /// <summary>
        /// A bill of the manifest (its detail D) in active movement: still pending, or its last move is a pick,
        /// so the freight is on a forklift. The close checks (SurveyService) count by the same rule.
        /// </summary>
        internal const string ActiveBill = @"(D.DETAILSTATUS = 'P'
  OR (SELECT TRANSACTIONTYPE FROM MOVE WHERE BILLID = D.BILLID ORDER BY MOVETIMESTAMP DESC, ID DESC LIMIT 1) = 'PICK')";

        /// <summary>
        /// Bills of the manifest in active movement (ActiveBill) with their last move and its worker, if any.
        /// activeCount = their number (0 with status "N" when none).
        /// </summary>
        public static DataTable GetActiveBillsForManifest(LoginType login, out string status, int manifestId, ref int activeCount)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            if (DataAccess.Scalar("SELECT ID FROM MANIFEST WHERE ID = @p0", manifestId) == null)
                return DataAccess.Error(out status, "FMA0007", "Manifest not found.");
            DataTable active = DataAccess.Query(@"
SELECT D.BILLID, B.BILLNUMBER, D.MANIFESTID, M.MANIFESTNUMBER, MV.ID AS CURRENTMOVEID,
  printf('%010d', COALESCE(P.ID, 0)) AS OPENPROFILEVALUE, MV.WORKER AS OPENPROFILENAME,
  D.HANDLINGUNITS AS TOTALUNITSONMANIFEST, B.HANDLINGUNITS AS TOTALUNITSFORBILL
FROM MANIFESTDETAIL D
JOIN BILL B ON B.ID = D.BILLID
JOIN MANIFEST M ON M.ID = D.MANIFESTID
LEFT JOIN MOVE MV ON MV.ID = (SELECT ID FROM MOVE WHERE BILLID = D.BILLID ORDER BY MOVETIMESTAMP DESC, ID DESC LIMIT 1)
LEFT JOIN PROFILE P ON P.PROFILENAME = MV.WORKER
WHERE D.MANIFESTID = @p0 AND " + ActiveBill + @"
ORDER BY D.ID", manifestId);
            activeCount = active.Rows.Count;
            status = "N";
            return active;
        }

        /// <summary>
        /// Saves the page's answers (QuestionAnswerHeaderManifest XML) to the manifest's bills: LOB leaves the
        /// bill on board, Lock locks it, NA clears both (it counts only when neither LOB nor Lock is ticked: the load pages
        /// tick it on every row when they bind), no flag at all leaves the bill, CLR takes it off the trailer. The save
        /// and its answers are kept; transactionId = the save's id.
        /// </summary>
        public static DataTable UpdateManifestDetailsFromXml(LoginType login, out string status, string actionCode, string manifestXml,
            ref int transactionId, int manifestId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            if (DataAccess.Scalar("SELECT ID FROM MANIFEST WHERE ID = @p0", manifestId) == null)
                return DataAccess.Error(out status, "FMA0004", "Manifest not found.");
            var answers = new List<string[]>();
            try
            {
                foreach (XElement item in XDocument.Parse(manifestXml ?? "").Root.Elements("QuestionAnswerManifest"))
                {
                    string lob = Flag(item, "LOB"), locked = Flag(item, "Lock");
                    answers.Add(new[] { (string)item.Element("BillID"), lob, locked, lob == "Y" || locked == "Y" ? "N" : Flag(item, "NA"), Flag(item, "CLR") });
                }
            }
            catch (XmlException)
            {
                return DataAccess.Error(out status, "FMA0027", "The manifest answers cannot be read.");
            }
            foreach (string[] answer in answers)
            {
                long billId;
                if (!long.TryParse(answer[0], NumberStyles.None, CultureInfo.InvariantCulture, out billId)
                    || DataAccess.Scalar("SELECT ID FROM MANIFESTDETAIL WHERE MANIFESTID = @p0 AND BILLID = @p1", manifestId, billId) == null)
                    return DataAccess.Error(out status, "FMA0004", "Bill " + answer[0] + " is not on the manifest.");
                if (answer.Skip(1).Count(a => a == "Y") > 1)
                    return DataAccess.Error(out status, "FMA0027", "Bill " + answer[0] + " has more than one answer.");
            }
            string now = DataAccess.Timestamp();
            transactionId = DataAccess.InTransaction(() =>
            {
                long id = DataAccess.Insert("INSERT INTO MANIFESTTRANSACTION (MANIFESTID, ACTIONCODE, PROFILEID, CREATETIMESTAMP) VALUES (@p0, @p1, @p2, @p3)",
                    manifestId, actionCode ?? "", login.ProfileID, now);
                foreach (string[] a in answers)
                {
                    DataAccess.Execute("INSERT OR REPLACE INTO MANIFESTANSWER VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", id, long.Parse(a[0]), a[1], a[2], a[3], a[4]);
                    // No flag at all (an untouched row of the Clear tab) leaves the bill as it is.
                    if (a.Skip(1).All(f => f == "N"))
                        continue;
                    DataAccess.Execute(@"UPDATE MANIFESTDETAIL SET ISLEAVEONBOARD = @p2, ISLOCKED = @p3,
  DETAILSTATUS = CASE WHEN @p4 = 'Y' THEN 'U' ELSE DETAILSTATUS END, UPDATETIMESTAMP = @p5 WHERE MANIFESTID = @p0 AND BILLID = @p1",
                        manifestId, long.Parse(a[0]), a[1], a[2], a[4], now);
                }
                return (int)id;
            });
            status = "N";
            return null;
        }

        static string Flag(XElement item, string name)
        {
            return string.Equals(((string)item.Element(name) ?? "").Trim(), "True", StringComparison.OrdinalIgnoreCase) ? "Y" : "N";
        }

        /// <summary>
        /// The destinations of the bills on the trailer, for leave-on-board by destination. No status: null
        /// for an invalid session (statusCode 3).
        /// </summary>
        public static DataTable GetManifestDetailsByDestinationDrop(LoginType login, int manifestId, out int statusCode)
        {
            statusCode = 3;
            if (!DataAccess.ValidSession(login))
                return null;
            statusCode = 0;
            return DataAccess.Query(@"
SELECT F.DSPNAME AS DESTINATIONDSPNAME, COUNT(*) AS COUNT, SUM(D.HANDLINGUNITS) AS totalHUsLoaded, SUM(D.WEIGHT) AS totalWeightLoaded
FROM MANIFESTDETAIL D JOIN BILL B ON B.ID = D.BILLID JOIN FACILITY F ON F.ID = B.DESTINATIONFACILITYID
WHERE D.MANIFESTID = @p0 AND D.DETAILSTATUS = 'L'
GROUP BY F.ID ORDER BY F.DSPNAME", manifestId);
        }

        /// <summary>
        /// Codes the manifest's bills that are at the given facility. Counts: the manifest's bills, and those
        /// coded. Errors carry two rows: frmOpenUnloadTrailer reads Rows[1]["CODE"].
        /// </summary>
        public static DataTable CodeManifestBills(LoginType login, out string status, int facilityId, int manifestId,
            out int totalBillCount, out int totalCodedBillCount)
        {
            totalBillCount = 0;
            totalCodedBillCount = 0;
            if (!DataAccess.ValidSession(login))
                return TwoRowError(out status, "FMA0003", "Session no longer valid.");
            if (DataAccess.Scalar("SELECT ID FROM MANIFEST WHERE ID = @p0", manifestId) == null)
                return TwoRowError(out status, "FMA0004", "Manifest not found.");
            if ((long)DataAccess.Scalar("SELECT COUNT(*) FROM MANIFESTDETAIL WHERE MANIFESTID = @p0", manifestId) == 0)
                return TwoRowError(out status, "FMA0007", "No bills on the manifest.");
            DataAccess.Execute(@"UPDATE MANIFESTDETAIL SET ISCODED = 'Y', UPDATETIMESTAMP = @p2
WHERE MANIFESTID = @p0 AND ISCODED = 'N' AND BILLID IN (SELECT ID FROM BILL WHERE CURRENTFACILITYID = @p1)", manifestId, facilityId, DataAccess.Timestamp());
            DataRow counts = DataAccess.Query("SELECT COUNT(*) AS T, SUM(ISCODED = 'Y') AS C FROM MANIFESTDETAIL WHERE MANIFESTID = @p0", manifestId).Rows[0];
            totalBillCount = Convert.ToInt32(counts["T"]);
            totalCodedBillCount = Convert.ToInt32(counts["C"]);
            status = "N";
            return null;
        }

        static DataTable TwoRowError(out string status, string code, string help)
        {
            DataTable error = DataAccess.Error(out status, code, help);
            error.Rows.Add(code, help);
            return error;
        }

        /// <summary>
        /// Bills still on the trailer that are bound for the facility where it stands: a flip can take them
        /// only on a trap trailer.
        /// </summary>
        public static DataTable GetCityManifestBillErrors(LoginType login, out string status, int startRow, int pageSize, string sortColumn,
            string sortDirection, ref int total, int manifestId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable bills = DataAccess.Query(@"
SELECT D.ID, D.BILLID, B.BILLNUMBER FROM MANIFESTDETAIL D JOIN BILL B ON B.ID = D.BILLID JOIN MANIFEST M ON M.ID = D.MANIFESTID
WHERE D.MANIFESTID = @p0 AND D.DETAILSTATUS = 'L' AND B.DESTINATIONFACILITYID = M.CURRENTID", manifestId);
            if (bills.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No bills restricted to a trap trailer.");
            status = "N";
            return DataAccess.Page(bills, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        /// <summary>The manifest's bills by destination, a page of them.</summary>
        public static DataTable GetManifestDetailsByDestination(LoginType login, out string status, int startRow, int pageSize, string sortColumn,
            string sortDirection, ref int total, int manifestId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable destinations = DataAccess.Query(@"
SELECT F.ID, F.DSPNAME AS DESTINATIONDSPNAME, COUNT(*) AS DESTCOUNT, SUM(D.HANDLINGUNITS) AS TOTALHUSLOADED, SUM(D.WEIGHT) AS TOTALWEIGHTLOADED
FROM MANIFESTDETAIL D JOIN BILL B ON B.ID = D.BILLID JOIN FACILITY F ON F.ID = B.DESTINATIONFACILITYID
WHERE D.MANIFESTID = @p0 GROUP BY F.ID", manifestId);
            if (destinations.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No bills on the manifest.");
            status = "N";
            return DataAccess.Page(destinations, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        /// <summary>The equipment travelling with the manifest, a page of it.</summary>
        public static DataTable GetManifestEquipments(LoginType login, out string status, int startRow, int pageSize, string sortColumn,
            string sortDirection, ref int total, int manifestId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable equipment = DataAccess.Query("SELECT ID, MISCEQUIPSHORTDESC, QUANTITY FROM MANIFESTEQUIPMENT WHERE MANIFESTID = @p0", manifestId);
            if (equipment.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No equipment on the manifest.");
            status = "N";
            return DataAccess.Page(equipment, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        /// <summary>How many of the manifest's bills (by the GetManifestDetails filter) carry each flag. Null for an invalid session.</summary>
        public static DataTable GetManifestFlagsDrop(LoginType login, int manifestId, string loadFilter)
        {
            if (!DataAccess.ValidSession(login))
                return null;
            return DataAccess.Query(@"
SELECT BF.FLGCDESHORTDESCRIPTION, COUNT(DISTINCT D.BILLID) AS FLAGCOUNT
FROM MANIFESTDETAIL D JOIN BILLFLAG BF ON BF.BILLID = D.BILLID
WHERE D.MANIFESTID = @p0
  AND (@p1 = '*' OR (@p1 = 'L' AND D.DETAILSTATUS = 'L') OR (@p1 NOT IN ('*', 'L') AND D.DETAILSTATUS <> 'L'))
GROUP BY BF.FLGCDESHORTDESCRIPTION ORDER BY BF.FLGCDESHORTDESCRIPTION", manifestId, loadFilter ?? "*");
        }

        /// <summary>Unlocks every bill of the manifest, its locks to a door or bay (BILLLOCK) too. FMA0007: no bills on it.</summary>
        public static DataTable UnLockManifestBills(LoginType login, out string status, int manifestId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            if ((long)DataAccess.Scalar("SELECT COUNT(*) FROM MANIFESTDETAIL WHERE MANIFESTID = @p0", manifestId) == 0)
                return DataAccess.Error(out status, "FMA0007", "No bills on the manifest.");
            DataAccess.Execute("UPDATE MANIFESTDETAIL SET ISLOCKED = 'N', UPDATETIMESTAMP = @p1 WHERE MANIFESTID = @p0 AND ISLOCKED = 'Y'",
                manifestId, DataAccess.Timestamp());
            DataAccess.Execute("DELETE FROM BILLLOCK WHERE BILLID IN (SELECT BILLID FROM MANIFESTDETAIL WHERE MANIFESTID = @p0)", manifestId);
            status = "N";
            return null;
        }

        /// <summary>A trailer at the facility with its unit status, a page of the view.</summary>
        public static DataTable GetTrailersView(LoginType login, out string status, int startRow, int pageSize, string sortColumn,
            string sortDirection, ref int total, int facilityId, string unit)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable trailers = DataAccess.Query(@"SELECT ID, UNIT, LOCALUNITSTATUS, TRAILERLENGTH, LOCATIONID, MANIFESTID FROM EQUIPMENT
WHERE CURRENTFACILITYID = @p0 AND UNIT = @p1", facilityId, (unit ?? "").Trim());
            if (trailers.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "Trailer " + unit + " not found at the facility.");
            status = "N";
            return DataAccess.Page(trailers, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        /// <summary>
        /// Forces the manifest's trailer to the unit status the manifest calls for: ARRIVED (to strip) for a
        /// closed manifest, AVAIL (to load) for an open or soft-closed one. "W" when it already has it.
        /// </summary>
        public static DataTable ForceManifestTrailerStatus(LoginType login, out string status, long manifestId)
        {
            DataRow trailer;
            DataTable error = ManifestTrailer(login, out status, manifestId, out trailer);
            if (error != null)
                return error;
            string required = (string)trailer["MANIFESTSTATUSCODE"] == "C" ? "ARRIVED" : "AVAIL";
            if ((string)trailer["LOCALUNITSTATUS"] == required)
                return Warning(out status, "Trailer " + trailer["UNIT"] + " is already in status " + required + ".");
            DataAccess.Execute("UPDATE EQUIPMENT SET LOCALUNITSTATUS = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0",
                trailer["EQUIPMENTID"], required, DataAccess.Timestamp());
            status = "N";
            return null;
        }

        /// <summary>
        /// Makes the manifest the trailer's active one, its other open manifests inactive (the trailer picker's
        /// duplicate flag), and the active manifest of the door or bay the trailer stands at. "W" when it already is.
        /// </summary>
        public static DataTable SetActiveManifestForTrailer(LoginType login, out string status, long manifestId)
        {
            DataRow trailer;
            DataTable error = ManifestTrailer(login, out status, manifestId, out trailer);
            if (error != null)
                return error;
            if ((long)trailer["ACTIVEMANIFESTID"] == manifestId && DataAccess.Scalar("SELECT ID FROM MANIFEST WHERE UNIT = @p0 AND ID <> @p1 AND ISACTIVE = 'Y'",
                trailer["UNIT"], manifestId) == null)
                return Warning(out status, "Manifest " + trailer["MANIFESTNUMBER"] + " is already active for trailer " + trailer["UNIT"] + ".");
            string now = DataAccess.Timestamp();
            DataAccess.InTransaction(() =>
            {
                DataAccess.Execute("UPDATE EQUIPMENT SET MANIFESTID = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0", trailer["EQUIPMENTID"], manifestId, now);
                DataAccess.Execute("UPDATE MANIFEST SET ISACTIVE = CASE WHEN ID = @p1 THEN 'Y' ELSE 'N' END, UPDATETIMESTAMP = @p2 WHERE UNIT = @p0 AND (ID = @p1 OR ISACTIVE = 'Y')",
                    trailer["UNIT"], manifestId, now);
                return DataAccess.Execute("UPDATE LOCATION SET MANIFESTID = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0 AND UNIT = @p3",
                    trailer["LOCATIONID"], manifestId, now, trailer["UNIT"]);
            });
            status = "N";
            return null;
        }

        // The manifest with its trailer, or the error: FMA0004 manifest or trailer unknown, FMA0027 void manifest.
        static DataTable ManifestTrailer(LoginType login, out string status, long manifestId, out DataRow trailer)
        {
            trailer = null;
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable found = DataAccess.Query(@"SELECT M.MANIFESTNUMBER, M.MANIFESTSTATUSCODE, M.UNIT, E.ID AS EQUIPMENTID, E.LOCALUNITSTATUS,
  E.MANIFESTID AS ACTIVEMANIFESTID, E.LOCATIONID FROM MANIFEST M LEFT JOIN EQUIPMENT E ON E.UNIT = M.UNIT WHERE M.ID = @p0", manifestId);
            if (found.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Manifest not found.");
            trailer = found.Rows[0];
            if (trailer["EQUIPMENTID"] == DBNull.Value)
                return DataAccess.Error(out status, "FMA0004", "Trailer " + trailer["UNIT"] + " not found.");
            if ((string)trailer["MANIFESTSTATUSCODE"] == "V")
                return DataAccess.Error(out status, "FMA0027", "Manifest " + trailer["MANIFESTNUMBER"] + " is void.");
            status = "N";
            return null;
        }

        static DataTable Warning(out string status, string help)
        {
            DataTable warning = DataAccess.Error(out status, "", help);
            status = "W";
            return warning;
        }
    }
}
