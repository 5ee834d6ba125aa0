/*
 * Runs the bill pages' queries and changes against the database through DataAccess. It builds its
 * SQL from shared fragments that assume the aliases B for the bill, P for a load definition, L for
 * its door and BL for the bill's lock. Every public method checks the session first. A failure
 * comes back as a DataAccess.Error table with an FMA code and the status that call sets. Success
 * leaves status "N" and returns rows, or null for actions. Lists go through PageOrNone, and
 * actions on several pro numbers resolve every number before one transaction changes anything.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// Freight bills: the bill's header and tabs, coding, locking to doors and load definitions, blocking
    /// from definitions, revive/reopen, transfer between manifests, and the priority-bill planning views.
    /// A bill's current manifest is its latest detail not unloaded on an active open or soft-closed manifest.
    /// </summary>
    public static class BillService
    {
        /// <summary>
        /// Joins the flag codes of bill B with no separator, taken in FLAGCODE order from the inner
        /// query, so flags D and G read as "DG". A bill with no flags gives ''.
        /// </summary>
        const string FlagDisplay = "COALESCE((SELECT group_concat(FLAGCODE, '') FROM (SELECT FLAGCODE FROM BILLFLAG WHERE BILLID = B.ID ORDER BY FLAGCODE)), '')";
        /// <summary>
        /// Format template: string.Format puts a flag code in {0}. Inside SUM the EXISTS test is 1
        /// or 0 per bill, so SUM counts the bills that carry that flag.
        /// </summary>
        const string HasFlag = "EXISTS (SELECT 1 FROM BILLFLAG WHERE BILLID = B.ID AND FLAGCODE = '{0}')";
        /// <summary>
        /// True when a BILLBLOCK row pairs definition P with bill B. The alias K keeps the inner
        /// table apart from the outer P and B it refers to. Negated, it is the not-blocked test in
        /// Attracts, GetBillDropLocations and GetPriorityBills.
        /// </summary>
        const string Blocked = "EXISTS (SELECT 1 FROM BILLBLOCK K WHERE K.PROFILEDEFINITIONID = P.ID AND K.BILLID = B.ID)";
        // The bills the definition P at location L attracts (BL: the bill's lock): pending bills at its terminal going to
        // its destination, neither blocked from it nor locked elsewhere, and the bills locked to it.
        internal const string Attracts = @"B.CURRENTFACILITYID = L.FACILITYID AND B.BILLSTATUS <> 'C'
  AND (BL.PROFILEDEFINITIONID = P.ID OR (B.BILLSTATUS = 'P' AND B.DESTINATIONFACILITYID = P.DESTINATIONFACILITYID AND BL.ID IS NULL AND NOT " + Blocked + "))";
        // The door or bay the bill's freight was last moved to at its terminal.
        const string LastMoveLocation = "(SELECT M.LOCATIONID FROM MOVE M WHERE M.BILLID = B.ID AND M.FACILITYID = B.CURRENTFACILITYID ORDER BY M.MOVETIMESTAMP DESC, M.ID DESC LIMIT 1)";
        // The next terminal on the bill's lane: the first via terminal, or the destination itself.
        const string NextFacility = "COALESCE((SELECT VIAFACILITYID FROM LANE WHERE FROMFACILITYID = B.CURRENTFACILITYID AND TOFACILITYID = B.DESTINATIONFACILITYID ORDER BY SEQUENCE LIMIT 1), B.DESTINATIONFACILITYID)";
        static readonly string CurrentDetail = @"
SELECT MD.ID, MD.MANIFESTID, MF.MANIFESTNUMBER, MF.UNIT, CASE WHEN L.ID IS NULL THEN '' ELSE " + LocationRules.Display("L") + @" END AS LOCATIONDISPLAY
FROM MANIFESTDETAIL MD JOIN MANIFEST MF ON MF.ID = MD.MANIFESTID LEFT JOIN LOCATION L ON L.ID = MF.LOCATIONID
WHERE MD.BILLID = @p0 AND MD.DETAILSTATUS <> 'U' AND MF.ISACTIVE = 'Y' AND MF.MANIFESTSTATUSCODE IN ('O', 'S')
ORDER BY MD.ID DESC LIMIT 1";

        /// <summary>The requested page, or FMA0007 when there are no rows.</summary>
        static DataTable PageOrNone(out string status, DataTable all, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, string none)
        {
            // Cleared first so the empty case reports 0 instead of the value the caller passed in.
            // Otherwise Page receives it by ref along with the sorted rows.
            total = 0;
            if (all.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", none);
            status = "N";
            return DataAccess.Page(all, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        static DataRow Bill(int billId)
        {
            // SELECT * lets callers read any column; they cast CURRENTFACILITYID to long and
            // BILLSTATUS to string. A null return means no bill has that id.
            DataTable bill = DataAccess.Query("SELECT * FROM BILL WHERE ID = @p0", billId);
            return bill.Rows.Count == 0 ? null : bill.Rows[0];
        }

        static List<string> ProNumbers(string bills)
        {
            // Null becomes an empty list. Each comma-separated part loses its hyphens and outer
            // spaces, and empty parts are dropped, so "123-456, ,789" gives "123456" and "789".
            // Repeated numbers stay in the list.
            return (bills ?? "").Split(',').Select(b => b.Replace("-", "").Trim()).Where(b => b.Length > 0).ToList();
        }

        /// <summary>One error row per pro number that names no bill at the terminal; null when all are known.</summary>
        static DataTable InvalidBills(out string status, List<string> pros, long facilityId, Dictionary<string, long> ids)
        {
            // Stays "N" unless a number fails, in which case DataAccess.Error replaces it.
            status = "N";
            DataTable errors = null;
            // Every number is looked up even after a failure, so the caller sees all bad numbers
            // at once: the first creates the error table and later ones add rows to it. Known
            // numbers go into ids keyed by pro number, so a repeated number is stored once and
            // acted on once.
            foreach (string pro in pros)
            {
                // Only bills currently at this terminal count, so a real pro number at another
                // terminal is reported as invalid.
                object id = DataAccess.Scalar("SELECT ID FROM BILL WHERE BILLNUMBER = @p0 AND CURRENTFACILITYID = @p1", pro, facilityId);
                if (id != null)
                    ids[pro] = (long)id;
                else if (errors == null)
                    errors = DataAccess.Error(out status, "FMA0027", "Invalid Bill Number (" + pro + ")");
                else
                    errors.Rows.Add("FMA0027", "Invalid Bill Number (" + pro + ")");
            }
            // Null means every number resolved, and ids then holds one entry per distinct number.
            return errors;
        }

        static void Lock(long billId, long facilityId, long locationId, long definitionId, string zone, int sequence)
        {
            // Upsert keyed on BILLID: a bill has at most one lock. Locking it again moves that
            // lock to the new door, definition, zone and sequence with a fresh timestamp. A null
            // zone is stored as ''.
            DataAccess.Execute(@"
INSERT INTO BILLLOCK (BILLID, FACILITYID, LOCATIONID, PROFILEDEFINITIONID, ZONE, SEQUENCE, LOCKTIMESTAMP) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)
ON CONFLICT (BILLID) DO UPDATE SET FACILITYID = @p1, LOCATIONID = @p2, PROFILEDEFINITIONID = @p3, ZONE = @p4, SEQUENCE = @p5, LOCKTIMESTAMP = @p6",
                billId, facilityId, locationId, definitionId, zone ?? "", sequence, DataAccess.Timestamp());
        }

        // ----- Header and tabs -----

        public static DataTable GetBillHeaderByNumber(LoginType login, out string status, string billNumber)
        {
            DataTable result;
            // A dead session and a bill that is not found both leave result as an error table and
            // fall through to the column added below. Only a found bill returns early.
            if (!DataAccess.ValidSession(login))
                result = DataAccess.SessionError(out status);
            else
            {
                // The bill number loses hyphens and outer spaces before matching. A bill at any
                // terminal matches, because the WHERE has no facility test.
                result = DataAccess.Query(@"
SELECT B.ID AS BILLHEADERID, B.BILLNUMBER, O.DSPNAME AS ORIGINFACILITYDISPLAYNAME, B.SHIPPERLINE,
  D.DSPNAME AS DESTINATIONFACILITYDISPLAYNAME, B.CONSIGNEELINE, C.DSPNAME AS CURRENTFACILITYDISPLAYNAME,
  B.CURRENTFACILITYID AS CURRENTID, B.DUEDATETIME, B.DUEREASON AS DUEREASONSHORTDESCRIPTION,
  B.APPOINTMENTDATETIME AS DELIVERYAPTDATETIME, B.APPOINTMENTREASON AS DELIVERYAPTREASON,
  B.DELIVERYDATE, B.DELIVERYSTATUSCODE AS LTLDELIVERYSTATUSCODE, B.BRINGBACKDATE, B.BRINGBACKCODE AS LTLBRINGBACKCODE,
  B.ISLIFTNEEDED, B.ISHAZMAT AS ISHAZMATALLOWED, B.PIECES AS PIECESQUANTITY, B.HANDLINGUNITS AS UNITQUANTITY,
  B.WEIGHT, B.BILLSTATUS, " + FlagDisplay + @" AS FLAGDISPLAY
FROM BILL B JOIN FACILITY O ON O.ID = B.ORIGINFACILITYID JOIN FACILITY D ON D.ID = B.DESTINATIONFACILITYID
  JOIN FACILITY C ON C.ID = B.CURRENTFACILITYID
WHERE B.BILLNUMBER = @p0", (billNumber ?? "").Replace("-", "").Trim());
                if (result.Rows.Count > 0)
                {
                    status = "N";
                    // BILLHEADERID is converted to int and the four date columns to DateTime
                    // before the row is returned.
                    DataAccess.Retype(result, typeof(int), "BILLHEADERID");
                    return DataAccess.Retype(result, typeof(DateTime), "DUEDATETIME", "DELIVERYAPTDATETIME", "DELIVERYDATE", "BRINGBACKDATE");
                }
                result = DataAccess.Error(out status, "FMA0004", "Bill Number Not Found.");
            }
            // frmstackdefinition compares the current terminal with the session's before it reads the status.
            result.Columns.Add("CURRENTFACILITYDISPLAYNAME");
            // login can be null here, because a failed session check also reaches this line.
            result.Rows[0]["CURRENTFACILITYDISPLAYNAME"] = login == null ? "" : login.FacilityName;
            return result;
        }

        public static DataTable GetBillFlags(LoginType login, out string status, int billId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable flags = DataAccess.Query("SELECT FLAGCODE, FLGCDESHORTDESCRIPTION FROM BILLFLAG WHERE BILLID = @p0 ORDER BY FLAGCODE", billId);
            // An empty flag list returns FMA0007, not an empty success.
            if (flags.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No flags for the bill.");
            status = "N";
            return flags;
        }

        public static DataTable GetBillInventoryLocation(LoginType login, out string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int billId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Only details still loaded ('L') on active manifests count. A manifest with no
            // location shows as 'YARD'. One row per detail, in detail order.
            DataTable rows = DataAccess.Query(@"
SELECT MD.ID, CASE WHEN L.ID IS NULL THEN 'YARD' ELSE " + LocationRules.Display("L") + @" END AS LOCATIONDISPLAY, MF.UNIT AS TRAILERNUMBER, B.BILLSTATUS AS BILSTATUS, MD.HANDLINGUNITS
FROM MANIFESTDETAIL MD JOIN MANIFEST MF ON MF.ID = MD.MANIFESTID JOIN BILL B ON B.ID = MD.BILLID LEFT JOIN LOCATION L ON L.ID = MF.LOCATIONID
WHERE MD.BILLID = @p0 AND MD.DETAILSTATUS = 'L' AND MF.ISACTIVE = 'Y' ORDER BY MD.ID", billId);
            return PageOrNone(out status, rows, startRow, pageSize, sortColumn, sortDirection, ref total, "The bill is on no trailer.");
        }

        public static DataTable GetBillProperties(LoginType login, out string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int billId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable rows = DataAccess.Query(@"
SELECT ID, PIECES AS COMMODITYPIECES, COMMODITYTYPE, HAZMATCODE, PACKAGECODE, DESCRIPTION, WEIGHT
FROM BILLCOMMODITY WHERE BILLID = @p0 ORDER BY ID", billId);
            return PageOrNone(out status, rows, startRow, pageSize, sortColumn, sortDirection, ref total, "No commodities for the bill.");
        }

        /// <summary>
        /// The load definitions at the bill's terminal that would take it (active, going to its destination,
        /// not blocking it), and the one it is locked to.
        /// </summary>
        public static DataTable GetBillDropLocations(LoginType login, out string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int billId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // BILL and PROFILEDEFINITION are joined with no ON, so the WHERE tests every
            // definition against the bill. The definition the bill is locked to passes on the
            // first branch alone, whatever its terminal, status or blocks. Others must be active
            // LOAD definitions at the bill's terminal, going to its destination and not blocking
            // it. TRAILERNUMBER uses the definition's unit first, then the door's unit unless it
            // is '*None'.
            DataTable rows = DataAccess.Query(@"
SELECT P.ID, P.ID AS DEFINITIONID, " + LocationRules.Display("L") + @" AS LOCATIONDISPLAY,
  CASE WHEN P.UNIT <> '' THEN P.UNIT WHEN L.UNIT <> '*None' THEN L.UNIT ELSE '' END AS TRAILERNUMBER,
  COALESCE(T.FLAGSSUMMARY, '') AS FLAGS, P.USEDISPLAY,
  CASE WHEN BL.PROFILEDEFINITIONID = P.ID THEN 'Y' ELSE 'N' END AS ISLOCKED, P.CUTTIME AS cutTimeHHMM
FROM BILL B JOIN PROFILEDEFINITION P JOIN LOCATION L ON L.ID = P.LOCATIONID
  LEFT JOIN TEMPLATEHEADER T ON T.ID = P.TEMPLATEHEADERID LEFT JOIN BILLLOCK BL ON BL.BILLID = B.ID
WHERE B.ID = @p0 AND (BL.PROFILEDEFINITIONID = P.ID
  OR (L.FACILITYID = B.CURRENTFACILITYID AND P.DEFINITIONACTION = 'LOAD' AND P.DEFINITIONSTATUS = 'A'
      AND P.DESTINATIONFACILITYID = B.DESTINATIONFACILITYID AND NOT " + Blocked + @"))
ORDER BY P.ID", billId);
            return PageOrNone(out status, rows, startRow, pageSize, sortColumn, sortDirection, ref total, "No drops for the bill.");
        }

        public static DataTable GetLaneRoutes(LoginType login, out string status, int billId, string laneType)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Lists the via terminals of the bill's lane in SEQUENCE order, then the destination
            // itself with sequence 1000000 so it sorts last (ORDER BY 2 is the second column). For
            // a bill at A going to C via B this gives B, then C. The destination row is left out
            // when the bill is already there, so a bill at its destination with no lane rows gets
            // FMA0007.
            DataTable lanes = DataAccess.Query(@"
SELECT F.DSPNAME AS DESTDSPNAME, N.SEQUENCE FROM BILL B JOIN LANE N ON N.FROMFACILITYID = B.CURRENTFACILITYID AND N.TOFACILITYID = B.DESTINATIONFACILITYID
  JOIN FACILITY F ON F.ID = N.VIAFACILITYID WHERE B.ID = @p0
UNION ALL
SELECT F.DSPNAME, 1000000 FROM BILL B JOIN FACILITY F ON F.ID = B.DESTINATIONFACILITYID WHERE B.ID = @p0 AND B.CURRENTFACILITYID <> B.DESTINATIONFACILITYID
ORDER BY 2", billId);
            if (lanes.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "The bill is at its destination.");
            status = "N";
            return lanes;
        }

        public static DataTable GetMoveDetailsByBill(LoginType login, out string status, int startRow, int pageSize, string sortColumn, string sortDirection, out int total, string billNumber, string transType)
        {
            // total is an out parameter here, so it is set before any early return.
            total = 0;
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // WEIGHT gives each move its share of the bill's weight by handling units: 1000 lb
            // over 10 units with a move of 4 gives 400. A bill with 0 units keeps its whole
            // weight. A null transType becomes '*', which matches every type. The bill number is
            // matched without hyphens and at any terminal.
            DataTable rows = DataAccess.Query(@"
SELECT MV.ID AS moveId, F.DSPNAME, CASE WHEN L.ID IS NULL THEN '' ELSE " + LocationRules.Display("L") + @" END AS LOCATIONDISPLAY,
  CASE MV.TRANSACTIONTYPE WHEN 'DROP' THEN 'Drop' WHEN 'PICK' THEN 'Pick' WHEN 'WEIGH' THEN 'Weigh' ELSE MV.TRANSACTIONTYPE END AS TRANSACTIONTYPESHORTDESC,
  '' AS UNIT, MV.HANDLINGUNITS AS UNITQUANTITY,
  CASE WHEN B.HANDLINGUNITS > 0 THEN B.WEIGHT * MV.HANDLINGUNITS / B.HANDLINGUNITS ELSE B.WEIGHT END AS WEIGHT,
  'N' AS WEIGHTOVERRIDE, MV.MOVETIMESTAMP AS SOURCETIMESTAMP, '' AS LIFTCODE, MV.WORKER AS PROFILENAME
FROM MOVE MV JOIN BILL B ON B.ID = MV.BILLID JOIN FACILITY F ON F.ID = MV.FACILITYID LEFT JOIN LOCATION L ON L.ID = MV.LOCATIONID
WHERE B.BILLNUMBER = @p0 AND (@p1 = '*' OR MV.TRANSACTIONTYPE = @p1)
ORDER BY MV.MOVETIMESTAMP, MV.ID", (billNumber ?? "").Replace("-", "").Trim(), transType ?? "*");
            return PageOrNone(out status, rows, startRow, pageSize, sortColumn, sortDirection, ref total, "No moves for the bill.");
        }

        public static DataTable GetBillCurrentManifest(LoginType login, out string status, int billId, ref int moveId, ref string manifestNumber, ref string trailer, ref string location)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // The detail comes from CurrentDetail. moveId is the bill's highest MOVE id of any
            // type at any terminal, or 0 when it has none, and is not tied to that detail.
            DataTable current = DataAccess.Query(CurrentDetail, billId);
            if (current.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "The bill is on no current manifest.");
            DataRow row = current.Rows[0];
            moveId = Convert.ToInt32(DataAccess.Scalar("SELECT COALESCE(MAX(ID), 0) FROM MOVE WHERE BILLID = @p0", billId));
            manifestNumber = (string)row["MANIFESTNUMBER"];
            trailer = (string)row["UNIT"];
            location = (string)row["LOCATIONDISPLAY"];
            status = "N";
            return current;
        }

        // ----- Bill actions -----

        public static DataTable CodeBills(LoginType login, out string status, int facilityId, int billId, string codeType)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataRow bill = Bill(billId);
            if (bill == null)
                return DataAccess.Error(out status, "FMA0007", "Bill not found.");
            // The bill must be Pending and at the facilityId passed in, not the session's
            // terminal. It is then marked coded on its details on every active manifest whose
            // CURRENTID is that terminal. Updating no detail still ends in success.
            if ((long)bill["CURRENTFACILITYID"] != facilityId || (string)bill["BILLSTATUS"] != "P")
                return DataAccess.Error(out status, "FMA0283", "Bill " + bill["BILLNUMBER"] + " is not Pending at this terminal and cannot be coded.");
            DataAccess.Execute(@"
UPDATE MANIFESTDETAIL SET ISCODED = 'Y', UPDATETIMESTAMP = @p2
WHERE BILLID = @p0 AND MANIFESTID IN (SELECT ID FROM MANIFEST WHERE ISACTIVE = 'Y' AND CURRENTID = @p1)", billId, facilityId, DataAccess.Timestamp());
            status = "N";
            return null;
        }

        /// <summary>Removes the locks of the listed bills (pro numbers, comma separated); nothing is done if any is unknown.</summary>
        public static DataTable UnlockBills(LoginType login, out string status, string bills)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            var ids = new Dictionary<string, long>();
            List<string> pros = ProNumbers(bills);
            // A list that is empty after cleaning, such as null, "" or " , ", returns FMA0008
            // before any lookup.
            if (pros.Count == 0)
                return DataAccess.Error(out status, "FMA0008", "Value cannot be blank or zero.");
            DataTable invalid = InvalidBills(out status, pros, login.FacilityID, ids);
            if (invalid != null)
                return invalid;
            // One transaction covers all the bills: each loses its BILLLOCK row, and any of its
            // details with ISLOCKED 'Y' is set to 'N'. status is still "N" from InvalidBills.
            return DataAccess.InTransaction(() =>
            {
                string now = DataAccess.Timestamp();
                foreach (long id in ids.Values)
                {
                    DataAccess.Execute("DELETE FROM BILLLOCK WHERE BILLID = @p0", id);
                    DataAccess.Execute("UPDATE MANIFESTDETAIL SET ISLOCKED = 'N', UPDATETIMESTAMP = @p1 WHERE BILLID = @p0 AND ISLOCKED = 'Y'", id, now);
                }
                // The cast gives the lambda a DataTable result type so InTransaction's type can be
                // inferred; a bare null gives no type.
                return (DataTable)null;
            });
        }

        /// <summary>FMA0007/0173/0117 when the bill cannot be revived, FMA0181 when it can but was delivered; null when it can.</summary>
        static DataTable ReviveRefusal(out string status, int billId, string overrideDelivery, long facilityId)
        {
            // Checks run in order and the first failure wins: unknown bill, another terminal,
            // status not 'I', then a delivery date with no override. A DELIVERYDATE that parses to
            // DateTime.MinValue counts as undelivered. status is "N" whenever null comes back.
            status = "N";
            DataRow bill = Bill(billId);
            if (bill == null)
                return DataAccess.Error(out status, "FMA0007", "Bill not found.");
            if ((long)bill["CURRENTFACILITYID"] != facilityId)
                return DataAccess.Error(out status, "FMA0173", "Bill " + bill["BILLNUMBER"] + " is not at your terminal.");
            if ((string)bill["BILLSTATUS"] != "I")
                return DataAccess.Error(out status, "FMA0117", "Bill " + bill["BILLNUMBER"] + " is not Inactive and cannot be revived.");
            if (DataAccess.ParseTimestamp((string)bill["DELIVERYDATE"]) != DateTime.MinValue && overrideDelivery != "Y")
                return DataAccess.Error(out status, "FMA0181", "Bill " + bill["BILLNUMBER"] + " has a delivery date.");
            return null;
        }

        public static DataTable IsValidReviveBill(LoginType login, out string status, int billId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Always passes "N" as the override, so a delivered inactive bill gets FMA0181 here,
            // although ReviveBill with "Y" accepts it.
            return ReviveRefusal(out status, billId, "N", login.FacilityID);
        }

        /// <summary>Puts an inactive bill back to Pending; overrideYN "Y" revives a delivered bill and clears its delivery.</summary>
        public static DataTable ReviveBill(LoginType login, out string status, int billId, string overrideYN)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable refusal = ReviveRefusal(out status, billId, overrideYN, login.FacilityID);
            if (refusal != null)
                return refusal;
            // Sets the bill back to Pending and clears its delivery. DELIVERYDATE gets the minimum
            // timestamp, whose date part GetPriorityBills also shows as blank, and the status code
            // is emptied. status stays "N" from ReviveRefusal.
            DataAccess.Execute(@"
UPDATE BILL SET BILLSTATUS = 'P', DELIVERYDATE = '0001-01-01-00.00.00.000000', DELIVERYSTATUSCODE = '', UPDATETIMESTAMP = @p1
WHERE ID = @p0", billId, DataAccess.Timestamp());
            return null;
        }

        public static DataTable ReopenBill(LoginType login, out string status, int billId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataRow bill = Bill(billId);
            if (bill == null)
                return DataAccess.Error(out status, "FMA0007", "Bill not found.");
            // Only a Closed bill at the session's terminal can be reopened, and it always goes to
            // Pending.
            if ((long)bill["CURRENTFACILITYID"] != login.FacilityID || (string)bill["BILLSTATUS"] != "C")
                return DataAccess.Error(out status, "FMA0027", "Bill " + bill["BILLNUMBER"] + " is not Closed at your terminal.");
            DataAccess.Execute("UPDATE BILL SET BILLSTATUS = 'P', UPDATETIMESTAMP = @p1 WHERE ID = @p0", billId, DataAccess.Timestamp());
            status = "N";
            return null;
        }

        /// <summary>
        /// Checks that the bill may leave its current manifest (validateOnly "Y"), then moves its detail to
        /// the manifest toManifestId.
        /// </summary>
        public static DataTable TransferBill(LoginType login, out string status, int billId, int toManifestId, string validateOnly)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Every check runs before anything changes: the bill is known, at the session's
            // terminal, not Closed, and on a current manifest. With validateOnly "Y" the method
            // stops there with status "N", before toManifestId is read.
            DataRow bill = Bill(billId);
            if (bill == null)
                return DataAccess.Error(out status, "FMA0007", "Bill not found.");
            if ((long)bill["CURRENTFACILITYID"] != login.FacilityID)
                return DataAccess.Error(out status, "FMA0283", "Bill " + bill["BILLNUMBER"] + " is not at your terminal.");
            if ((string)bill["BILLSTATUS"] == "C")
                return DataAccess.Error(out status, "FMA0027", "Bill " + bill["BILLNUMBER"] + " is Closed and cannot be transferred.");
            DataTable current = DataAccess.Query(CurrentDetail, billId);
            if (current.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Row Not Found for Manifest Detail.");
            status = "N";
            if (validateOnly == "Y")
                return null;

            DataTable target = DataAccess.Query("SELECT * FROM MANIFEST WHERE ID = @p0", toManifestId);
            // The target must exist, be active, be open or soft-closed (O or S) and be at the
            // session's terminal. It must also not already carry a detail for this bill.
            if (target.Rows.Count == 0 || (string)target.Rows[0]["ISACTIVE"] != "Y"
                || !new[] { "O", "S" }.Contains((string)target.Rows[0]["MANIFESTSTATUSCODE"]) || (long)target.Rows[0]["CURRENTID"] != login.FacilityID)
                return DataAccess.Error(out status, "FMA0027", "To Manifest is not open at your terminal.");
            if (Convert.ToInt64(DataAccess.Scalar("SELECT COUNT(*) FROM MANIFESTDETAIL WHERE MANIFESTID = @p0 AND BILLID = @p1", toManifestId, billId)) > 0)
                return DataAccess.Error(out status, "FMA0026", "The bill is already on manifest " + target.Rows[0]["MANIFESTNUMBER"] + ".");
            return DataAccess.InTransaction(() =>
            {
                string now = DataAccess.Timestamp();
                // Moves only the current detail, by re-pointing its MANIFESTID; both manifests get
                // the same new timestamp.
                DataAccess.Execute("UPDATE MANIFESTDETAIL SET MANIFESTID = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0", current.Rows[0]["ID"], toManifestId, now);
                DataAccess.Execute("UPDATE MANIFEST SET UPDATETIMESTAMP = @p2 WHERE ID IN (@p0, @p1)", current.Rows[0]["MANIFESTID"], toManifestId, now);
                return (DataTable)null;
            });
        }

        // ----- Locks and blocks -----

        /// <summary>Locks the listed bills to a door or bay at the terminal (and the definition at work there).</summary>
        public static DataTable LockBills(LoginType login, out string status, int doorOrBayNumber, string doorOrBay, string zone, int sequence, string bills)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // The door or bay is looked up by number and kind at the session's terminal before the
            // bills are checked. So a bad door returns FMA0035 even when bills are also bad.
            DataTable location = DataAccess.Query("SELECT ID, ATDOORDEFINITIONID FROM LOCATION WHERE FACILITYID = @p0 AND LOCATIONNUMBER = @p1 AND DOORORBAY = @p2",
                login.FacilityID, doorOrBayNumber, doorOrBay);
            if (location.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0035", "Door Invalid at your facility.");
            var ids = new Dictionary<string, long>();
            List<string> pros = ProNumbers(bills);
            if (pros.Count == 0)
                return DataAccess.Error(out status, "FMA0008", "Value cannot be blank or zero.");
            DataTable invalid = InvalidBills(out status, pros, login.FacilityID, ids);
            if (invalid != null)
                return invalid;
            return DataAccess.InTransaction(() =>
            {
                foreach (long id in ids.Values)
                    Lock(id, login.FacilityID, (long)location.Rows[0]["ID"], (long)location.Rows[0]["ATDOORDEFINITIONID"], zone, sequence);
                return (DataTable)null;
            });
        }

        public static DataTable LockBillDropLocation(LoginType login, out string status, int billId, short profileDefinitionId, string billStatusCode)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataRow bill = Bill(billId);
            // The bill and the definition are both fetched before either is checked. A single
            // FMA0007 message names whichever is missing, checking the bill first.
            DataTable definition = DataAccess.Query(@"
SELECT P.LOCATIONID, L.FACILITYID FROM PROFILEDEFINITION P JOIN LOCATION L ON L.ID = P.LOCATIONID WHERE P.ID = @p0", profileDefinitionId);
            if (bill == null || definition.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", bill == null ? "Bill not found." : "Load definition not found.");
            if ((string)bill["BILLSTATUS"] == "C")
                return DataAccess.Error(out status, "FMA0027", "Bill " + bill["BILLNUMBER"] + " is Closed and cannot be locked.");
            // The lock takes the terminal of the definition's door, not the session's or the
            // bill's, with zone '' and sequence 0. Only Closed bills are refused.
            Lock(billId, (long)definition.Rows[0]["FACILITYID"], (long)definition.Rows[0]["LOCATIONID"], profileDefinitionId, "", 0);
            status = "N";
            return null;
        }

        public static DataTable UnLockBillDropLocation(LoginType login, out string status, int facilityId, int billId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Execute's row count shows whether a lock existed. Only a lock at the given terminal
            // is removed.
            if (DataAccess.Execute("DELETE FROM BILLLOCK WHERE BILLID = @p0 AND FACILITYID = @p1", billId, facilityId) == 0)
                return DataAccess.Error(out status, "FMA0007", "The bill is not locked at this terminal.");
            status = "N";
            return null;
        }

        public static DataTable GetActiveLoadDefinitionsForFacility(LoginType login, out string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total,
            int facilityId, string search, string definitionAction, string definitionStatus, int billId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // An empty search becomes '*' and matches everything. Otherwise a definition matches
            // when its USEDISPLAY contains the text or its door number equals it exactly, so "12"
            // finds door 12 and any display that holds "12". ISLOCKED marks the definition billId
            // is locked to. Rows are sorted by door number, then stack position.
            DataTable rows = DataAccess.Query(@"
SELECT P.ID, L.LOCATIONNUMBER, " + LocationRules.Display("L") + @" AS LOCATIONNUMBERSUBST, P.USEDISPLAY, P.STACKPOSITION, P.DEFINITIONSTATUS,
  P.CUTTIME AS cutTimeHHMM, P.UNIT AS PROFILEDEFSUNIT,
  CASE WHEN EXISTS (SELECT 1 FROM BILLLOCK WHERE BILLID = @p3 AND PROFILEDEFINITIONID = P.ID) THEN 'Y' ELSE 'N' END AS ISLOCKED
FROM PROFILEDEFINITION P JOIN LOCATION L ON L.ID = P.LOCATIONID
WHERE L.FACILITYID = @p0 AND P.DEFINITIONACTION = @p1 AND P.DEFINITIONSTATUS = @p2
  AND (@p4 = '*' OR P.USEDISPLAY LIKE '%' || @p4 || '%' OR CAST(L.LOCATIONNUMBER AS TEXT) = @p4)
ORDER BY L.LOCATIONNUMBER, P.STACKPOSITION", facilityId, definitionAction, definitionStatus, billId, string.IsNullOrEmpty(search) ? "*" : search);
            return PageOrNone(out status, rows, startRow, pageSize, sortColumn, sortDirection, ref total, "No load definitions.");
        }

        /// <summary>The bills of a load definition's list: P = the definition, L = its door, B = the bill.</summary>
        static DataTable DefinitionBills(string idColumn, string condition, int definitionId)
        {
            // idColumn names the bill id column the page expects, and condition is SQL over P, L,
            // B and BL that selects the bills. BILL B is joined with no ON, so the condition alone
            // decides which bills appear. Loaded figures come from the bill's detail on the
            // manifest now at the door. With 10 units on the bill and a loaded detail of 4,
            // TOTALHUSLOADED is 4 and TOTALHUSPENDING is 6; with no loaded detail they are 0 and
            // 10. LOCATIONDISPLAY is the bill's last move location at its terminal.
            return DataAccess.Query(@"
SELECT B.ID AS " + idColumn + @", B.BILLNUMBER, D.DSPNAME AS DESTINATIONFACILITYDISPLAYNAME,
  COALESCE((SELECT " + LocationRules.Display("ML") + @" FROM LOCATION ML WHERE ML.ID = " + LastMoveLocation + @"), '') AS LOCATIONDISPLAY,
  " + FlagDisplay + @" AS FLAGDISPLAY, B.BILLSTATUS, B.HANDLINGUNITS AS UNITQUANTITY, B.WEIGHT,
  CASE WHEN MD.DETAILSTATUS = 'L' THEN MD.HANDLINGUNITS ELSE 0 END AS TOTALHUSLOADED,
  CASE WHEN MD.DETAILSTATUS = 'L' THEN MD.HANDLINGUNITS ELSE 0 END AS TOTALPIECESLOADED,
  CASE WHEN MD.DETAILSTATUS = 'L' THEN MD.WEIGHT ELSE 0 END AS TOTALWEIGHTLOADED,
  B.HANDLINGUNITS - CASE WHEN MD.DETAILSTATUS = 'L' THEN MD.HANDLINGUNITS ELSE 0 END AS TOTALHUSPENDING,
  COALESCE(MD.ISLEAVEONBOARD, 'N') AS ISLEAVEONBOARD,
  CASE WHEN BL.PROFILEDEFINITIONID = P.ID OR MD.ISLOCKED = 'Y' THEN 'Y' ELSE 'N' END AS ISLOCKED,
  '' AS RBTEXT, CASE WHEN L.UNIT = '*None' THEN '' ELSE L.UNIT END AS UNIT,
  CASE WHEN L.UNIT = '*None' THEN '' ELSE L.UNIT END AS TRAILERNUMBER, P.STACKPOSITION,
  COALESCE(MF.MANIFESTSTATUSCODE, '') AS LOCALMANIFESTSTATUSCODE
FROM PROFILEDEFINITION P JOIN LOCATION L ON L.ID = P.LOCATIONID JOIN BILL B
  JOIN FACILITY D ON D.ID = B.DESTINATIONFACILITYID
  LEFT JOIN BILLLOCK BL ON BL.BILLID = B.ID
  LEFT JOIN MANIFEST MF ON MF.ID = L.MANIFESTID
  LEFT JOIN MANIFESTDETAIL MD ON MD.MANIFESTID = L.MANIFESTID AND MD.BILLID = B.ID
WHERE P.ID = @p0 AND " + condition + @"
ORDER BY B.ID", definitionId);
        }

        /// <summary>
        /// Pending bills at the definition's terminal going to its destination, neither blocked from it nor
        /// locked elsewhere, and the bills locked to it.
        /// </summary>
        public static DataTable GetBillsAttractedByDefinition(LoginType login, out string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int atDoorDefinitionId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // The shared Attracts condition selects the bills, with the id column named BILLID.
            DataTable rows = DefinitionBills("BILLID", Attracts, atDoorDefinitionId);
            return PageOrNone(out status, rows, startRow, pageSize, sortColumn, sortDirection, ref total, "No bills attracted.");
        }

        public static DataTable GetBlockedBillsByDefinition(LoginType login, out string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int atDoorDefinitionId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Builds the same list on the Blocked condition, but names its id column BILLHEADERID.
            DataTable rows = DefinitionBills("BILLHEADERID", Blocked, atDoorDefinitionId);
            return PageOrNone(out status, rows, startRow, pageSize, sortColumn, sortDirection, ref total, "No bills blocked.");
        }

        public static DataTable BlockBillFromDefinition(LoginType login, out string status, int billId, int atDoorDefinitionId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Both ids must exist first. INSERT OR IGNORE writes nothing when the row clashes with
            // an existing one, and that zero row count becomes FMA0026.
            if (Bill(billId) == null || DataAccess.Scalar("SELECT ID FROM PROFILEDEFINITION WHERE ID = @p0", atDoorDefinitionId) == null)
                return DataAccess.Error(out status, "FMA0007", "Bill or definition not found.");
            if (DataAccess.Execute("INSERT OR IGNORE INTO BILLBLOCK (PROFILEDEFINITIONID, BILLID) VALUES (@p0, @p1)", atDoorDefinitionId, billId) == 0)
                return DataAccess.Error(out status, "FMA0026", "The bill is already blocked from this definition.");
            status = "N";
            return null;
        }

        public static DataTable UnBlockBillFromDefinition(LoginType login, out string status, int atDoorDefinitionId, string billNumber)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // The bill is found by its number without hyphens. When no bill has that number, the
            // subquery yields NULL, nothing is deleted and FMA0007 follows.
            if (DataAccess.Execute("DELETE FROM BILLBLOCK WHERE PROFILEDEFINITIONID = @p0 AND BILLID = (SELECT ID FROM BILL WHERE BILLNUMBER = @p1)",
                    atDoorDefinitionId, (billNumber ?? "").Replace("-", "").Trim()) == 0)
                return DataAccess.Error(out status, "FMA0007", "The bill is not blocked from this definition.");
            status = "N";
            return null;
        }

        // ----- Priority-bill planning -----

        // Open bills (not closed or inactive) at the session's terminal: road bills leave it, city bills are delivered from it.
        const string OpenBills = "B.CURRENTFACILITYID = @p0 AND B.BILLSTATUS NOT IN ('C', 'I') AND ((@p1 = 'R' AND B.DESTINATIONFACILITYID <> @p0) OR (@p1 = 'C' AND B.DESTINATIONFACILITYID = @p0))";

        /// <summary>Bill counts by lane (roadCity "R") or by city route ("C").</summary>
        public static DataTable GetPriorityBillsSummary(LoginType login, out string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, string roadCity)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Shared count columns. Each comparison inside SUM is 1 or 0 per bill, so the sums
            // count priority, gold medal (flag G), super hot and deferred (flag D) bills. Weight
            // is the total weight, and roadCityFlag repeats @p1.
            string counts = @"COUNT(*) AS totalBillCount, SUM(B.ISPRIORITY = 'Y') AS priorityBillCount, SUM(" + string.Format(HasFlag, "G") + @") AS goldMedalBillCount,
  SUM(B.ISSUPERHOT = 'Y') AS superHotBillCount, SUM(" + string.Format(HasFlag, "D") + @") AS deferredBillCount, SUM(B.WEIGHT) AS Weight, @p1 AS roadCityFlag";
            // The city summary gives one row per city route. The road summary gives one row per
            // current and destination terminal, with the next terminal from NextFacility.
            // OpenBills ties the current terminal to the session's, so origFacility is always that
            // terminal.
            string sql = roadCity == "C"
                ? "SELECT B.CITYROUTE AS routeDescription, " + counts + " FROM BILL B WHERE " + OpenBills + " GROUP BY B.CITYROUTE ORDER BY B.CITYROUTE"
                : @"SELECT C.DSPNAME AS origFacility, D.DSPNAME AS destFacility, N.DSPNAME AS nextFacility, " + counts + @",
  B.DESTINATIONFACILITYID AS destinationId, B.CURRENTFACILITYID AS originId
FROM BILL B JOIN FACILITY C ON C.ID = B.CURRENTFACILITYID JOIN FACILITY D ON D.ID = B.DESTINATIONFACILITYID
  JOIN FACILITY N ON N.ID = " + NextFacility + @"
WHERE " + OpenBills + " GROUP BY B.CURRENTFACILITYID, B.DESTINATIONFACILITYID ORDER BY D.DSPNAME";
            // Any roadCity other than "C" is sent as "R", so an unknown value gets the road
            // summary.
            DataTable rows = DataAccess.Query(sql, login.FacilityID, roadCity == "C" ? "C" : "R");
            return PageOrNone(out status, rows, startRow, pageSize, sortColumn, sortDirection, ref total, "No bills.");
        }

        /// <summary>Priority bills (priority, time critical, super hot or gold medal) on the road or, for one route (or "*"), in the city.</summary>
        public static DataTable GetPriorityBills(LoginType login, out string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, string roadCity, string route)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Templates for a timestamp text. A value that starts with the minimum date shows as
            // blank. Otherwise the date is its first ten characters, and the time is characters 12
            // to 16 with '.' turned into ':', so "14.30" shows as "14:30".
            const string date = "CASE WHEN substr({0}, 1, 10) = '0001-01-01' THEN '' ELSE substr({0}, 1, 10) END";
            const string time = "CASE WHEN substr({0}, 1, 10) = '0001-01-01' THEN '' ELSE replace(substr({0}, 12, 5), '.', ':') END";
            // Arrival is the bill's earliest move at its current terminal. With no move it falls
            // back to the minimum date, so both arrival columns show blank.
            const string arrival = "COALESCE((SELECT MIN(MOVETIMESTAMP) FROM MOVE WHERE BILLID = B.ID AND FACILITYID = B.CURRENTFACILITYID), '0001-01-01')";
            // Unlike the summary, roadCity goes in as given, so only "R" or "C" can match a bill.
            // An empty route becomes '*', and a route filters on CITYROUTE for road bills too.
            // attractedLocationDisplay is the lock's door when the bill is locked. Otherwise it is
            // the lowest-numbered door with an active LOAD definition going to the bill's
            // destination that does not block it. Bills are sorted by due date, then id.
            DataTable rows = DataAccess.Query(@"
SELECT B.ID, C.DSPNAME AS origFacility, B.BILLNUMBER AS billNumber, N.DSPNAME AS nextFacility, D.DSPNAME AS destinationFacility,
  B.CITYROUTE AS definitionRoute, COALESCE(ML.ID, 0) AS locId,
  COALESCE(" + LocationRules.Display("ML") + @", '') AS locationDisplay, CASE WHEN ML.UNIT IS NULL OR ML.UNIT = '*None' THEN '' ELSE ML.UNIT END AS Unit,
  CASE WHEN BL.ID IS NOT NULL THEN " + LocationRules.Display("LL") + @"
    ELSE COALESCE((SELECT " + LocationRules.Display("AL") + @" FROM PROFILEDEFINITION P JOIN LOCATION AL ON AL.ID = P.LOCATIONID
      WHERE AL.FACILITYID = B.CURRENTFACILITYID AND P.DEFINITIONACTION = 'LOAD' AND P.DEFINITIONSTATUS = 'A'
        AND P.DESTINATIONFACILITYID = B.DESTINATIONFACILITYID AND NOT " + Blocked + @" ORDER BY AL.LOCATIONNUMBER LIMIT 1), '') END AS attractedLocationDisplay,
  CASE WHEN BL.ID IS NULL THEN 'N' ELSE 'Y' END AS isLocked, B.CONSIGNEELINE AS consigneeLine, B.SHIPPERLINE AS shipperLine,
  B.WEIGHT AS Weight, B.HANDLINGUNITS AS handlingUnits, substr(B.DUEDATETIME, 1, 10) AS dueDate,
  " + string.Format(date, "B.APPOINTMENTDATETIME") + " AS appointmentDate, " + string.Format(time, "B.APPOINTMENTDATETIME") + @" AS appointmentTime,
  CASE WHEN substr(B.APPOINTMENTDATETIME, 1, 10) = '0001-01-01' THEN '' ELSE 'Scheduled' END AS appointmentStatus,
  " + string.Format(date, arrival) + " AS arrivalDate, " + string.Format(time, arrival) + @" AS arrivalTime,
  " + FlagDisplay + @" AS flagDisplay
FROM BILL B JOIN FACILITY C ON C.ID = B.CURRENTFACILITYID JOIN FACILITY D ON D.ID = B.DESTINATIONFACILITYID
  JOIN FACILITY N ON N.ID = " + NextFacility + @"
  LEFT JOIN LOCATION ML ON ML.ID = " + LastMoveLocation + @"
  LEFT JOIN BILLLOCK BL ON BL.BILLID = B.ID LEFT JOIN LOCATION LL ON LL.ID = BL.LOCATIONID
WHERE " + OpenBills + @" AND (@p2 = '*' OR B.CITYROUTE = @p2)
  AND (B.ISPRIORITY = 'Y' OR B.ISTIMECRITICAL = 'Y' OR B.ISSUPERHOT = 'Y' OR " + string.Format(HasFlag, "G") + @")
ORDER BY B.DUEDATETIME, B.ID", login.FacilityID, roadCity, string.IsNullOrEmpty(route) ? "*" : route);
            return PageOrNone(out status, rows, startRow, pageSize, sortColumn, sortDirection, ref total, "No priority bills.");
        }
    }
}
