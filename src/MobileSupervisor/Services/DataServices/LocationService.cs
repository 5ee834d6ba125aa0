/*
 * Serves the dock pages with door and bay data: paged lists, trailer moves between door and yard,
 * a door's header and lookup lists. Read methods check the session, build a Filter whose first
 * arguments fill the fixed @p0 of their SQL, query, then hand the rows to Paged. Each write method
 * runs its body through Act inside one transaction. The body finds the door with Door, checks it
 * and throws a Refusal to stop, which Act turns into an error table. Trailer moves end in
 * PlaceTrailer, which calls SyncLocation so the door's definition, activity and status agree with
 * the trailer now standing there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// Doors and bays of a facility: the dock view's lists, the trailer moves between door and yard,
    /// the location header of the trailer pages and the reference lists of locations. Also holds the
    /// door state rules the door and template services share (LOCATION follows its position-0 definition).
    /// </summary>
    public static class LocationService
    {
        /// <summary>Door text as the pages show it: number, '-', kind (e.g. 001-D); pages cut it before the '-'.</summary>
        internal static readonly string Display = LocationRules.Display("L");

        /// <summary>
        /// The WHEN order decides overlaps: an inactive location reads 'Inactive' whatever its
        /// status, and S, C, O and P win over the trailer check. For example, an active door with
        /// status P and activity STRIP reads 'TBU'. Only a location with no status shows 'Vacant'
        /// when it has no trailer, or 'Inactive' when it has one.
        /// </summary>
        internal const string DoorStatus = @"CASE WHEN L.ISACTIVE = 'N' THEN 'Inactive'
            WHEN L.ACTIVITYSTATUSCODE = 'S' THEN 'Soft Close'
            WHEN L.ACTIVITYSTATUSCODE = 'C' THEN 'Closed'
            WHEN L.ACTIVITYSTATUSCODE = 'O' THEN CASE L.LOCATIONACTIVITYCODE WHEN 'LOAD' THEN 'Load' ELSE 'Unload' END
            WHEN L.ACTIVITYSTATUSCODE = 'P' THEN CASE L.LOCATIONACTIVITYCODE WHEN 'LOAD' THEN 'TBL' ELSE 'TBU' END
            WHEN L.UNIT = '*None' THEN 'Vacant' ELSE 'Inactive' END";

        /// <summary>
        /// Bills attracted by the door L's working LOAD definition P (the bill pages' rule, BillService.Attracts)
        /// that are on no open manifest yet.
        /// </summary>
        internal const string Attracted = @"JOIN BILL B LEFT JOIN BILLLOCK BL ON BL.BILLID = B.ID
            WHERE L.LOCATIONACTIVITYCODE = 'LOAD' AND " + BillService.Attracts + @"
            AND NOT EXISTS (SELECT 1 FROM MANIFESTDETAIL X JOIN MANIFEST M ON M.ID = X.MANIFESTID
                WHERE X.BILLID = B.ID AND X.DETAILSTATUS IN ('L', 'P') AND M.MANIFESTSTATUSCODE IN ('O', 'S'))";

        /// <summary>
        /// Maps the page's activity-status filter values before comparison. "A" looks for open
        /// ('O') doors, and "I" looks for '', which matches doors with no status because the
        /// condition COALESCEs NULL to ''. Any other value is compared as given.
        /// </summary>
        static readonly Dictionary<string, string> actStatusFilter = new Dictionary<string, string> { { "A", "O" }, { "I", "" } };

        // ===== Shared rules =====

        /// <summary>A refused action: its transaction is rolled back and the page gets CODE/HELPMESSAGE.</summary>
        internal class Refusal : Exception
        {
            /// <summary>
            /// The FMA code that Act passes to DataAccess.Error; the exception message carries the
            /// help text.
            /// </summary>
            public readonly string Code;
            public Refusal(string code, string help) : base(help) { Code = code; }
        }

        /// <summary>
        /// Runs an action in one transaction. body returns null for "N" (no table) or the HELPMESSAGE
        /// of a "W"; a Refusal gives its error table.
        /// </summary>
        internal static DataTable Act(LoginType login, ref string status, Func<string> body)
        {
            // Checks the session before any transaction opens, so an expired login writes nothing.
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            try
            {
                // Whatever body returns comes back from InTransaction. A Refusal thrown in body
                // leaves InTransaction and is caught below. Other exceptions are not caught here
                // and reach the caller.
                string warning = DataAccess.InTransaction(body);
                if (warning == null)
                {
                    status = "N";
                    return null;
                }
                // Builds a table with an empty code carrying the warning. The assignment below
                // must follow this call so that "W" replaces the status Error set.
                DataTable table = DataAccess.Error(out status, "", warning);
                status = "W";
                return table;
            }
            catch (Refusal refusal)
            {
                // The status is left as DataAccess.Error sets it for the refusal's code.
                return DataAccess.Error(out status, refusal.Code, refusal.Message);
            }
        }

        /// <summary>A door (or bay) of the session's facility by its number text ("007", "7"); FMA0035 if none.</summary>
        internal static DataRow Door(LoginType login, string door, string doorOrBay = "D")
        {
            int number;
            // Number turns "007", "7", "7.0" or "007-TLR" into 7. Text it cannot parse gives an
            // empty table, so it gets the same FMA0035 refusal as an unknown door. Bays need
            // doorOrBay "B"; the default looks only at doors.
            DataTable table = LocationRules.Number(door, out number)
                ? DataAccess.Query("SELECT * FROM LOCATION WHERE FACILITYID = @p0 AND LOCATIONNUMBER = @p1 AND DOORORBAY = @p2", login.FacilityID, number, doorOrBay)
                : new DataTable();
            // If more than one row matches, the first is used.
            if (table.Rows.Count == 0)
                throw new Refusal("FMA0035", "Door " + door + " is invalid at your facility.");
            return table.Rows[0];
        }

        /// <summary>
        /// Looks up by ID alone, with no facility check. Its Refusal becomes an error table only
        /// when it is thrown inside an Act body.
        /// </summary>
        internal static DataRow Location(long id)
        {
            DataTable table = DataAccess.Query("SELECT * FROM LOCATION WHERE ID = @p0", id);
            if (table.Rows.Count == 0)
                throw new Refusal("FMA0004", "Location " + id + " not found.");
            return table.Rows[0];
        }

        /// <summary>FMA0002 when the row changed since the caller read its timestamp.</summary>
        internal static void CheckTimestamp(DataRow row, string timestamp)
        {
            // Compares the stored timestamp as text with the caller's trimmed value; a null
            // timestamp is treated as ''.
            if (row["UPDATETIMESTAMP"].ToString() != (timestamp ?? "").Trim())
                throw new Refusal("FMA0002", "Something has changed. Please refresh.");
        }

        internal static bool HasTrailer(DataRow location)
        {
            // "*None" marks a location with no trailer; any other unit value counts as a trailer.
            return location["UNIT"].ToString() != "*None";
        }

        /// <summary>
        /// Points the location at its position-0 definition (ATDOORDEFINITIONID; the activity when it is
        /// active) and keeps the status in step: P when a trailer stands at a defined door, none when undefined.
        /// </summary>
        internal static void SyncLocation(long locationId)
        {
            // Links the location to its position-0 definition that has an action, or to 0 when
            // there is none. The activity code is copied only when that definition is also active
            // ('A'); an inactive one stays linked but leaves the activity NULL.
            DataAccess.Execute(@"UPDATE LOCATION SET
                ATDOORDEFINITIONID = COALESCE((SELECT ID FROM PROFILEDEFINITION WHERE LOCATIONID = @p0 AND STACKPOSITION = 0 AND DEFINITIONACTION <> ''), 0),
                LOCATIONACTIVITYCODE = (SELECT DEFINITIONACTION FROM PROFILEDEFINITION WHERE LOCATIONID = @p0 AND STACKPOSITION = 0 AND DEFINITIONACTION <> '' AND DEFINITIONSTATUS = 'A'),
                UPDATETIMESTAMP = @p1 WHERE ID = @p0", locationId, DataAccess.Timestamp());
            // Runs after the first update so it sees the new activity. Status P is dropped when
            // the activity is gone. P is set when there is an activity, no status and a trailer.
            // O, S and C are kept. Example: a door with a trailer and no status that gains an
            // active LOAD definition ends with LOAD and P.
            DataAccess.Execute(@"UPDATE LOCATION SET ACTIVITYSTATUSCODE = CASE
                WHEN LOCATIONACTIVITYCODE IS NULL AND ACTIVITYSTATUSCODE = 'P' THEN NULL
                WHEN LOCATIONACTIVITYCODE IS NOT NULL AND ACTIVITYSTATUSCODE IS NULL AND UNIT <> '*None' THEN 'P'
                ELSE ACTIVITYSTATUSCODE END WHERE ID = @p0", locationId);
        }

        /// <summary>Puts the trailer at the location (unit "*None" sends the one there to the yard) with its active manifest.</summary>
        internal static void PlaceTrailer(long locationId, string unit)
        {
            // One timestamp is shared by the manifest and equipment rows this move touches; the
            // LOCATION rows take theirs from SyncLocation.
            string now = DataAccess.Timestamp();
            // Detaches the manifest now linked to the door. This must run before
            // LOCATION.MANIFESTID is replaced below, or the old manifest would keep pointing at
            // the door.
            DataAccess.Execute("UPDATE MANIFEST SET LOCATIONID = 0, ATDOORDEFINITIONID = 0, UPDATETIMESTAMP = @p1 WHERE ID = (SELECT MANIFESTID FROM LOCATION WHERE ID = @p0)", locationId, now);
            // Sends whatever equipment stood at the door to location 0.
            DataAccess.Execute("UPDATE EQUIPMENT SET LOCATIONID = 0, UPDATETIMESTAMP = @p1 WHERE LOCATIONID = @p0", locationId, now);
            // Clearing the status lets SyncLocation set P for a trailer at a defined door.
            // MANIFESTID becomes 0 when no equipment row has this unit.
            DataAccess.Execute(@"UPDATE LOCATION SET UNIT = @p1, ACTIVITYSTATUSCODE = NULL,
                MANIFESTID = COALESCE((SELECT MANIFESTID FROM EQUIPMENT WHERE UNIT = @p1), 0) WHERE ID = @p0", locationId, unit);
            DataAccess.Execute("UPDATE EQUIPMENT SET LOCATIONID = @p0, UPDATETIMESTAMP = @p2 WHERE UNIT = @p1", locationId, unit, now);
            // Runs after the status is cleared. With "*None" the status stays NULL, because P is
            // set only when a trailer is present.
            SyncLocation(locationId);
            // Must follow SyncLocation so the new manifest copies the door's updated definition
            // link.
            DataAccess.Execute(@"UPDATE MANIFEST SET LOCATIONID = @p0, ATDOORDEFINITIONID = (SELECT ATDOORDEFINITIONID FROM LOCATION WHERE ID = @p0),
                UPDATETIMESTAMP = @p1 WHERE ID = (SELECT MANIFESTID FROM LOCATION WHERE ID = @p0)", locationId, now);
        }

        /// <summary>WHERE conditions over optional filters: "*" or blank means no filter.</summary>
        internal sealed class Filter
        {
            public readonly List<object> Args = new List<object>();
            /// <summary>
            /// The conditions, joined with AND by Where.
            /// </summary>
            readonly List<string> conditions = new List<string>();

            public Filter(params object[] args)
            {
                Args.AddRange(args);
            }

            public static bool Given(string value)
            {
                // Null, blank and "*" (even with spaces around it) all mean the page set no
                // filter.
                return !string.IsNullOrWhiteSpace(value) && value.Trim() != "*";
            }

            /// <summary>Adds the condition; {0}, {1}... stand for the values' parameters.</summary>
            public void Add(string condition, params object[] values)
            {
                // Each value is named after the current Args count, so names continue after
                // earlier values. Example: new Filter(facilityId) then Add("ISHELD = {0}", "Y ")
                // yields "ISHELD = @p1", with "Y" as the argument.
                var names = new object[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    names[i] = "@p" + Args.Count;
                    Args.Add(values[i] is string ? ((string)values[i]).Trim() : values[i]);
                }
                // The condition passes through string.Format, so any literal brace in it must be
                // doubled. A condition with no values, such as the inactive-activity one, is added
                // as written.
                conditions.Add(string.Format(condition, names));
            }

            public string Where
            {
                // Empty when no condition was added, so the query ends at "SELECT * FROM D".
                get { return conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", conditions); }
            }
        }

        /// <summary>The requested page, or FMA0007 when nothing matches.</summary>
        internal static DataTable Paged(DataTable all, ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total)
        {
            // An empty result, including the empty table used for an unknown action, gives total 0
            // and FMA0007.
            if (all.Rows.Count == 0)
            {
                total = 0;
                return DataAccess.Error(out status, "FMA0007", "No data meets your search criteria.");
            }
            // DataAccess.Page sets total and returns the requested slice after sorting.
            status = "N";
            return DataAccess.Page(all, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        // ===== Dock view =====

        public static DataTable GetLocations(LoginType login, ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total,
            short facilityId, string held, string alert, string type, string door, int activity, string definition, string doorStatus, string activityStatus, string trailer)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // The facility id becomes @p0, which the query below uses in both bill branches and in
            // D. The filter conditions apply to D's column names.
            var filter = new Filter(facilityId);
            // In this list the definition filter is a substring match on the working definition's
            // USEDISPLAY.
            AddDockFilters(filter, door, activity, doorStatus, "USEDISPLAY LIKE '%' || {0} || '%'", definition);
            if (Filter.Given(held))
                filter.Add("ISHELD = {0}", held);
            if (Filter.Given(alert))
                filter.Add("HASALERT = {0}", alert);
            if (Filter.Given(type))
                filter.Add("DOORORBAY = {0}", type);
            if (Filter.Given(activityStatus))
            {
                string code;
                // The value is trimmed before lookup; an unmapped value is trimmed again by Add.
                filter.Add("COALESCE(ACTIVITYSTATUSCODE, '') = {0}", actStatusFilter.TryGetValue(activityStatus.Trim(), out code) ? code : activityStatus);
            }
            // A prefix match on the trailer. D shows '' for an empty door, so "*None" never
            // matches.
            if (Filter.Given(trailer))
                filter.Add("UNIT LIKE {0} || '%'", trailer);
            // B lists, per location, the bills on its manifest (detail status L loaded or P
            // pending) plus bills attracted by its working LOAD definition, tagged 'A'. T counts
            // them, since each comparison yields 1 or 0. Every row not loaded counts as pending,
            // attracted ones included: 2 loaded and 1 attracted bill give TOTALBILLSLOADED 2,
            // TOTALBILLSPENDING 1 and BILLSATTRACTED 1. D COALESCEs the totals to 0 for doors with
            // no bills.
            DataTable all = DataAccess.Query(@"WITH B AS (
                    SELECT L.ID AS LOCATIONID, MD.DETAILSTATUS AS STATE, MD.HANDLINGUNITS AS HU, MD.WEIGHT AS WT, BL.ISTIMECRITICAL, BL.ISPRIORITY, BL.ISSUPERHOT
                    FROM LOCATION L JOIN MANIFESTDETAIL MD ON MD.MANIFESTID = L.MANIFESTID AND MD.DETAILSTATUS IN ('L', 'P') JOIN BILL BL ON BL.ID = MD.BILLID
                    WHERE L.FACILITYID = @p0
                    UNION ALL
                    SELECT L.ID, 'A', B.HANDLINGUNITS, B.WEIGHT, B.ISTIMECRITICAL, B.ISPRIORITY, B.ISSUPERHOT
                    FROM LOCATION L JOIN PROFILEDEFINITION P ON P.ID = L.ATDOORDEFINITIONID " + Attracted + @"
                    AND L.FACILITYID = @p0),
                T AS (SELECT LOCATIONID, SUM(STATE = 'L') AS BL, SUM(CASE STATE WHEN 'L' THEN HU ELSE 0 END) AS HL, SUM(CASE STATE WHEN 'L' THEN WT ELSE 0 END) AS WL,
                    SUM(STATE <> 'L') AS BP, SUM(CASE STATE WHEN 'L' THEN 0 ELSE HU END) AS HP, SUM(CASE STATE WHEN 'L' THEN 0 ELSE WT END) AS WP,
                    SUM(ISTIMECRITICAL = 'Y') AS TC, SUM(ISPRIORITY = 'Y') AS PR, SUM(ISSUPERHOT = 'Y') AS SH, SUM(STATE = 'A') AS ATT
                    FROM B GROUP BY LOCATIONID),
                D AS (SELECT L.ID, L.FACILITYID, " + Display + @" AS LOCATIONDISPLAY, L.ATDOORDEFINITIONID, L.SUBLOCSHORTDESC,
                    COALESCE(P.USEDISPLAY, '') AS USEDISPLAY, " + DoorStatus + @" AS DOORSTATUS,
                    COALESCE(A.SHORTDESCRIPTION, '') AS LOCACTIVITYSHORTDESC, COALESCE(S.SHORTDESCRIPTION, '') AS ACTSTATUSSHORTDESC,
                    CASE L.UNIT WHEN '*None' THEN '' ELSE L.UNIT END AS UNIT,
                    COALESCE(T.BL, 0) AS TOTALBILLSLOADED, COALESCE(T.HL, 0) AS TOTALHUSLOADED, COALESCE(T.WL, 0) AS TOTALWEIGHTLOADED,
                    COALESCE(T.BP, 0) AS TOTALBILLSPENDING, COALESCE(T.HP, 0) AS TOTALHUSPENDING, COALESCE(T.WP, 0) AS TOTALWEIGHTPENDING,
                    L.ISHELD, CASE WHEN EXISTS (SELECT 1 FROM ALERT AL WHERE AL.LOCATIONID = L.ID AND AL.ALERTSTATUS = 'O') THEN 'Y' ELSE 'N' END AS HASALERT, COALESCE(T.TC, 0) AS TIMECRITICALBILLCOUNT, COALESCE(T.PR, 0) AS PRIORITYBILLCOUNT,
                    COALESCE(T.SH, 0) AS SUPERHOTBILLCOUNT, COALESCE(T.ATT, 0) AS BILLSATTRACTED, L.UPDATETIMESTAMP AS CHARUPDATETIMESTAMP,
                    L.ID AS LOCATIONID, L.LOCATIONNUMBER, L.DOORORBAY, L.LOCATIONACTIVITYCODE, L.ACTIVITYSTATUSCODE
                    FROM LOCATION L LEFT JOIN PROFILEDEFINITION P ON P.ID = L.ATDOORDEFINITIONID
                    LEFT JOIN LOCATIONACTIVITY A ON A.CODE = L.LOCATIONACTIVITYCODE LEFT JOIN ACTIVITYSTATUS S ON S.CODE = L.ACTIVITYSTATUSCODE
                    LEFT JOIN T ON T.LOCATIONID = L.ID WHERE L.FACILITYID = @p0)
                SELECT * FROM D" + filter.Where, filter.Args.ToArray());
            return Paged(all, ref status, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        /// <summary>The door, activity and door-status filters both dock lists share, plus the definition filter given.</summary>
        static void AddDockFilters(Filter filter, string door, int activity, string doorStatus, string definitionCondition, string definition)
        {
            // Door text that does not parse filters on -1 rather than being ignored.
            if (Filter.Given(door))
            {
                int number;
                filter.Add("LOCATIONNUMBER = {0}", LocationRules.Number(door, out number) ? number : -1);
            }
            // Activity codes of the dock view: 1 inactive, 2 load, 3 unload and load stacked, 4 unload.
            if (activity == 1)
                filter.Add("LOCATIONACTIVITYCODE IS NULL");
            else if (activity == 2 || activity == 4)
                filter.Add("LOCATIONACTIVITYCODE = {0}", activity == 2 ? "LOAD" : "STRIP");
            else if (activity == 3)
                filter.Add(@"(SELECT COUNT(DISTINCT DEFINITIONACTION) FROM PROFILEDEFINITION X
                    WHERE X.LOCATIONID = D.LOCATIONID AND X.DEFINITIONACTION IN ('LOAD', 'STRIP')) = 2");
            // Compares with the text DoorStatus produces, such as 'TBL' or 'Vacant'.
            if (Filter.Given(doorStatus))
                filter.Add("DOORSTATUS = {0}", doorStatus);
            // Each caller supplies its own definition condition because the two lists expose
            // different definition columns. Activity values other than 1 to 4 add no condition.
            if (Filter.Given(definition))
                filter.Add(definitionCondition, definition);
        }

        /// <summary>
        /// Lists each location of facilityId with its three stack positions, 0 to 2, side by side,
        /// in columns suffixed _0, _1 and _2.
        /// </summary>
        public static DataTable GetLocationsWithProfileDefinitions(LoginType login, ref string status, int startRow, int pageSize, string sortColumn, string sortDirection,
            ref int total, short facilityId, string definition, string doorOrBay, string door, int activity, string doorStatus, string trailer)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            var filter = new Filter(facilityId);
            // Matches the definition text in any of the three positions. The USEDISPLAY_n columns
            // are COALESCEd to '', so an empty position does not make the joined text NULL.
            AddDockFilters(filter, door, activity, doorStatus, "(USEDISPLAY_0 || '|' || USEDISPLAY_1 || '|' || USEDISPLAY_2) LIKE '%' || {0} || '%'", definition);
            if (Filter.Given(doorOrBay))
                filter.Add("DOORORBAY = {0}", doorOrBay);
            // Matches the trailer at the door or in any position's definition, anywhere in the
            // text.
            if (Filter.Given(trailer))
                filter.Add("(UNITID || '|' || UNIT_0 || '|' || UNIT_1 || '|' || UNIT_2) LIKE '%' || {0} || '%'", trailer);
            // Every door and bay has its three slots, so an empty position can be defined from Profile mode.
            foreach (DataRow location in DataAccess.Query("SELECT ID FROM LOCATION WHERE FACILITYID = @p0", facilityId).Rows)
                DoorService.EnsureSlots(location["ID"]);
            // Builds the column list for each position n. For n = 1 it starts ", P1.STACKPOSITION
            // AS STACKPOSITION_1, COALESCE(P1.USEDISPLAY, '') AS USEDISPLAY_1". CUTTIME_n joins
            // the cut date and time; CUTTIME_nCHAR holds the time alone.
            string stack = "";
            for (int n = 0; n < 3; n++)
                stack += string.Format(@", {0}, COALESCE(P{1}.USEDISPLAY, '') AS USEDISPLAY_{1}, COALESCE(P{1}.UNIT, '') AS UNIT_{1},
                    P{1}.CUTDATE || ' ' || P{1}.CUTTIME AS CUTTIME_{1}, P{1}.CUTTIME AS CUTTIME_{1}CHAR, P{1}.DEFINITIONACTION AS DEFINITIONACTION_{1},
                    P{1}.DEFINITIONSTATUS AS DEFINITIONSTATUS_{1}, P{1}.ID AS DEFINITIONID_{1}", "P" + n + ".STACKPOSITION AS STACKPOSITION_" + n, n);
            // One LEFT JOIN per position, so a location still appears when a position has no
            // definition, with that position's columns NULL.
            string joins = "";
            for (int n = 0; n < 3; n++)
                joins += string.Format(" LEFT JOIN PROFILEDEFINITION P{0} ON P{0}.LOCATIONID = L.ID AND P{0}.STACKPOSITION = {0}", n);
            DataTable all = DataAccess.Query(@"WITH D AS (SELECT L.ID AS LOCATIONID, L.LOCATIONNUMBER, L.LOCATIONACTIVITYCODE, " + Display + @" AS LOCATIONDISPLAY,
                    COALESCE(A.SHORTDESCRIPTION, '') AS LOCACTIVITYSHORTDESC, L.ACTIVITYSTATUSCODE, COALESCE(S.SHORTDESCRIPTION, '') AS ACTSTATUSSHORTDESC,
                    CASE L.UNIT WHEN '*None' THEN '' ELSE L.UNIT END AS UNITID, " + DoorStatus + " AS DOORSTATUS, L.DOORORBAY" + stack + @"
                    FROM LOCATION L LEFT JOIN LOCATIONACTIVITY A ON A.CODE = L.LOCATIONACTIVITYCODE LEFT JOIN ACTIVITYSTATUS S ON S.CODE = L.ACTIVITYSTATUSCODE" + joins + @"
                    WHERE L.FACILITYID = @p0)
                SELECT * FROM D" + filter.Where, filter.Args.ToArray());
            return Paged(all, ref status, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        public static DataTable GetEquipments(LoginType login, ref string status, int startRow, int maxRows, string sortColumn, string sortDirection, ref int total,
            int facilityId, string unit)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // The filter starts with no values, so the unit becomes @p0. The match on it is exact
            // after trimming.
            var filter = new Filter();
            if (Filter.Given(unit))
                filter.Add("UNIT = {0}", unit);
            DataTable all = DataAccess.Query(@"SELECT ID, UNIT, EQUIPMENTCATEGORY, TRAILERTYPEID, TRAILERLENGTH, LOCALUNITSTATUS, CURRENTFACILITYID, LOCATIONID, MANIFESTID
                FROM EQUIPMENT" + filter.Where, filter.Args.ToArray());
            return Paged(all, ref status, startRow, maxRows, sortColumn, sortDirection, ref total);
        }

        // ===== Trailer moves between door and yard =====

        /// <summary>Brings the trailer of the door's working definition from the yard to the door.</summary>
        public static DataTable YardToDock(LoginType login, ref string status, string door, string timestamp)
        {
            return Act(login, ref status, () =>
            {
                DataRow location = Door(login, door);
                CheckTimestamp(location, timestamp);
                // Checks run in order: the door exists, its timestamp is unchanged, it is not
                // held, it has no trailer yet, its definition names a trailer, and that trailer is
                // not at another location.
                if (location["ISHELD"].ToString() == "Y")
                    throw new Refusal("FMA0027", "Door " + door + " is held.");
                if (HasTrailer(location))
                    throw new Refusal("FMA0027", "Trailer " + location["UNIT"] + " is already at door " + door + ".");
                // Reads the trailer named by the door's working definition.
                object unit = DataAccess.Scalar("SELECT UNIT FROM PROFILEDEFINITION WHERE ID = @p0", location["ATDOORDEFINITIONID"]);
                if (unit == null || unit.ToString() == "")
                    throw new Refusal("FMA0027", "No trailer is defined for door " + door + ".");
                // Joins the trailer's equipment row to the location it points at. A result means
                // the trailer stands there, and that location's display text goes into the
                // refusal.
                object elsewhere = DataAccess.Scalar(@"SELECT " + Display + @" FROM EQUIPMENT E JOIN LOCATION L ON L.ID = E.LOCATIONID
                    WHERE E.UNIT = @p0", unit);
                if (elsewhere != null)
                    throw new Refusal("FMA0027", "Trailer " + unit + " is at " + elsewhere + ".");
                // The location ID is unboxed as long, so the query must return it as a 64-bit
                // integer.
                PlaceTrailer((long)location["ID"], unit.ToString());
                return null;
            });
        }

        /// <summary>Returns a trailer that was brought to the door but not opened to the yard; the definition keeps it.</summary>
        public static DataTable ReverseYardToDock(LoginType login, ref string status, string door, string timestamp)
        {
            // release false keeps the definition's trailer, so YardToDock can bring it back to the
            // door.
            return ToYard(login, ref status, door, timestamp, false);
        }

        /// <summary>Records the door's trailer sent to the yard; a closed trailer's definition lets it go.</summary>
        public static DataTable DockToYard(LoginType login, ref string status, string door, string timestamp)
        {
            // release true also clears the trailer from the door's definitions.
            return ToYard(login, ref status, door, timestamp, true);
        }

        static DataTable ToYard(LoginType login, ref string status, string door, string timestamp, bool release)
        {
            return Act(login, ref status, () =>
            {
                DataRow location = Door(login, door);
                CheckTimestamp(location, timestamp);
                if (!HasTrailer(location))
                    throw new Refusal("FMA0027", "There is no trailer at door " + door + ".");
                string activityStatus = location["ACTIVITYSTATUSCODE"].ToString();
                // Open (O) or soft-closed (S) trailers are refused in both modes. A closed one (C)
                // may only leave through DockToYard.
                if (activityStatus == "O" || activityStatus == "S")
                    throw new Refusal("FMA0027", "Trailer " + location["UNIT"] + " is open at door " + door + ". Close it first.");
                if (!release && activityStatus == "C")
                    throw new Refusal("FMA0027", "Trailer " + location["UNIT"] + " is closed. Send it to the yard instead.");
                // Clears the unit from every definition at this door that names the trailer, so
                // YardToDock no longer finds it.
                if (release)
                    DataAccess.Execute("UPDATE PROFILEDEFINITION SET UNIT = '', UPDATETIMESTAMP = @p2 WHERE LOCATIONID = @p0 AND UNIT = @p1",
                        location["ID"], location["UNIT"], DataAccess.Timestamp());
                // Detaches the manifest and equipment from the door. SyncLocation leaves the
                // status NULL because the door no longer has a trailer.
                PlaceTrailer((long)location["ID"], "*None");
                return null;
            });
        }

        /// <summary>Lets a closed trailer at the door be opened again (status P); a closed manifest needs the override.</summary>
        public static DataTable SetPendingLocationStatus(LoginType login, ref string status, string door, string overrideYN)
        {
            return Act(login, ref status, () =>
            {
                DataRow location = Door(login, door);
                // No timestamp check is made here. The door needs a trailer and status C.
                if (!HasTrailer(location) || location["ACTIVITYSTATUSCODE"].ToString() != "C")
                    throw new Refusal("FMA0027", "There is no closed trailer at door " + door + ".");
                // Returns a manifest number only when the door's manifest is closed; an open
                // manifest needs no override.
                object manifest = DataAccess.Scalar("SELECT MANIFESTNUMBER FROM MANIFEST WHERE ID = @p0 AND MANIFESTSTATUSCODE = 'C'", location["MANIFESTID"]);
                // The override must be exactly "Y".
                if (manifest != null && overrideYN != "Y")
                    throw new Refusal("FMA0027", "Manifest " + manifest + " is closed. Check Override to reopen the trailer.");
                string now = DataAccess.Timestamp();
                // Reopens the manifest only if it is still closed.
                DataAccess.Execute("UPDATE MANIFEST SET MANIFESTSTATUSCODE = 'O', UPDATETIMESTAMP = @p1 WHERE ID = @p0 AND MANIFESTSTATUSCODE = 'C'", location["MANIFESTID"], now);
                // Sets P directly without SyncLocation, so the definition link and activity stay
                // as they are.
                DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = 'P', UPDATETIMESTAMP = @p1 WHERE ID = @p0", location["ID"], now);
                return null;
            });
        }

        // ===== Location lookups =====

        public static DataTable GetLocation(LoginType login, ref string status, string locationId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Looks up by ID with no facility check. UNIT is returned raw, so an empty door shows
            // "*None" here, unlike the dock lists.
            DataTable table = DataAccess.Query(@"SELECT L.ID, " + Display + @" AS LOCATIONDISPLAY, COALESCE(P.USEDISPLAY, '') AS USEDISPLAY,
                COALESCE(A.SHORTDESCRIPTION, '') AS LOCACTIVITYSHORTDESC, COALESCE(S.SHORTDESCRIPTION, '') AS ACTSTATUSSHORTDESC, L.UNIT,
                L.UPDATETIMESTAMP AS CHARUPDATETIMESTAMP, L.ATDOORDEFINITIONID
                FROM LOCATION L LEFT JOIN PROFILEDEFINITION P ON P.ID = L.ATDOORDEFINITIONID
                LEFT JOIN LOCATIONACTIVITY A ON A.CODE = L.LOCATIONACTIVITYCODE LEFT JOIN ACTIVITYSTATUS S ON S.CODE = L.ACTIVITYSTATUSCODE
                WHERE L.ID = @p0", locationId);
            if (table.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Location " + locationId + " not found.");
            status = "N";
            return table;
        }

        /// <summary>The doors or bays an action works on at the facility (LocationRules), as frmframe lists them.</summary>
        public static DataTable GetFacilityLocationsForActivity(LoginType login, ref string status, int startRow, int maxRows, string sortColumn, string sortDirection,
            ref int total, int facilityId, string doorOrBay, string activityCode)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // An unknown or null action has no condition, so the empty table reaches Paged and
            // gives FMA0007.
            string condition = LocationRules.Condition(activityCode);
            // Only active locations of the requested kind are listed. LocationNumber is number and
            // kind: door 3 gives "003.0" and bay 3 gives "003.1", the form LocationRules.Number
            // accepts. TRAILERLENGTH is 0 when no equipment row has the unit.
            DataTable all = condition == null ? new DataTable() : DataAccess.Query(@"SELECT L.ID, " + Display + @" AS LOCATIONDISPLAY,
                COALESCE(P.USEDISPLAY, '') AS USEDISPLAY, L.UNIT, printf('%03d.%d', L.LOCATIONNUMBER, L.DOORORBAY = 'B') AS LocationNumber,
                L.UPDATETIMESTAMP AS CHARUPDATETIMESTAMP, L.UPDATETIMESTAMP, COALESCE(L.ACTIVITYSTATUSCODE, '') AS ACTIVITYSTATUSCODE,
                L.ATDOORDEFINITIONID, COALESCE(E.TRAILERLENGTH, 0) AS TRAILERLENGTH, F.SURVEYREQUIRED AS SURVEYREQUIREDATFACILITY
                FROM LOCATION L JOIN FACILITY F ON F.ID = L.FACILITYID LEFT JOIN PROFILEDEFINITION P ON P.ID = L.ATDOORDEFINITIONID
                LEFT JOIN EQUIPMENT E ON E.UNIT = L.UNIT
                WHERE L.FACILITYID = @p0 AND L.DOORORBAY = @p1 AND L.ISACTIVE = 'Y' AND " + condition, facilityId, doorOrBay);
            if (all.Rows.Count > 0)
            {
                // Retype runs only when rows were found; an empty result goes straight to Paged.
                DataAccess.Retype(all, typeof(DateTime), "UPDATETIMESTAMP");
                DataAccess.Retype(all, typeof(long), "TRAILERLENGTH");
            }
            return Paged(all, ref status, startRow, maxRows, sortColumn, sortDirection, ref total);
        }

        /// <summary>
        /// Header of a door or bay for the trailer pages: trailer, its manifest's lanes and class, the working
        /// definition, its owner (the operator of the latest activity change recorded for the door and its manifest)
        /// and the flag counts of the bills on board. isFlip is "Y" when a load trailer still carries
        /// bills left on board from its unload (a flipped trailer).
        /// </summary>
        public static DataTable GetLocationSummary(LoginType login, ref string status, int facilityId, string doorOrBay, string locationNumber, ref string isFlip)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            int number;
            // Unparseable location text gives an empty table and FMA0035. The owner profile is
            // taken from the latest survey response for this location and manifest, with ID
            // breaking ties. The class falls back to the definition's load type code. The
            // destination prefers the definition's facility over the manifest's. FC counts loaded
            // (L) bills per flag. O counts bills whose four flags concatenate to 'NNNN', and LOB
            // is 1 when any loaded detail is left on board.
            DataTable table = !LocationRules.Number(locationNumber, out number) ? new DataTable() : DataAccess.Query(@"SELECT L.ID, " + Display + @" AS LOCATIONDISPLAY,
                L.UNIT, COALESCE(O.SHORTNAME, '') AS ORIGINSHORTNAME, COALESCE(DF.SHORTNAME, '') AS DESTINATIONSHORTNAME, COALESCE(P.USEDISPLAY, '') AS USEDISPLAY,
                COALESCE((SELECT PR.PROFILENAME FROM SURVEYRESPONSE SR JOIN PROFILE PR ON PR.ID = SR.PROFILEID WHERE SR.LOCATIONID = L.ID
                    AND SR.MANIFESTID = L.MANIFESTID ORDER BY SR.CREATETIMESTAMP DESC, SR.ID DESC LIMIT 1), '') AS LOCATIONOWNERPROFILE, COALESCE(A.SHORTDESCRIPTION, '') AS LOCACTIVITYSHORTDESC, COALESCE(M.MANIFESTCLASS, LT.CODE, '') AS MANIFESTCLASS,
                COALESCE(PF.FACILITYNUMBER, DF.FACILITYNUMBER, '') AS DESTINATIONFACILITY,
                'H' AS FLAGCLASSCODE1, COALESCE(FC.H, 0) AS FLAGCLASSCOUNT1, 'C' AS FLAGCLASSCODE2, COALESCE(FC.C, 0) AS FLAGCLASSCOUNT2,
                'G' AS FLAGCLASSCODE3, COALESCE(FC.G, 0) AS FLAGCLASSCOUNT3, 'N' AS FLAGCLASSCODE4, COALESCE(FC.N, 0) AS FLAGCLASSCOUNT4,
                'O' AS FLAGCLASSCODE5, COALESCE(FC.O, 0) AS FLAGCLASSCOUNT5,
                CASE WHEN L.LOCATIONACTIVITYCODE = 'LOAD' AND FC.LOB = 1 THEN 'Y' ELSE 'N' END AS ISFLIP
                FROM LOCATION L LEFT JOIN PROFILEDEFINITION P ON P.ID = L.ATDOORDEFINITIONID LEFT JOIN LOADTYPE LT ON LT.ID = P.LOADTYPEID
                LEFT JOIN FACILITY PF ON PF.ID = P.DESTINATIONFACILITYID LEFT JOIN MANIFEST M ON M.ID = L.MANIFESTID
                LEFT JOIN FACILITY O ON O.ID = M.ORIGINID LEFT JOIN FACILITY DF ON DF.ID = M.DESTINATIONID
                LEFT JOIN LOCATIONACTIVITY A ON A.CODE = L.LOCATIONACTIVITYCODE
                LEFT JOIN (SELECT MD.MANIFESTID, SUM(B.ISHAZMAT = 'Y') AS H, SUM(B.ISTIMECRITICAL = 'Y') AS C, SUM(B.ISPRIORITY = 'Y') AS G,
                    SUM(B.ISSUPERHOT = 'Y') AS N, SUM(B.ISHAZMAT || B.ISTIMECRITICAL || B.ISPRIORITY || B.ISSUPERHOT = 'NNNN') AS O, MAX(MD.ISLEAVEONBOARD = 'Y') AS LOB
                    FROM MANIFESTDETAIL MD JOIN BILL B ON B.ID = MD.BILLID WHERE MD.DETAILSTATUS = 'L' GROUP BY MD.MANIFESTID) FC ON FC.MANIFESTID = L.MANIFESTID
                WHERE L.FACILITYID = @p0 AND L.DOORORBAY = @p1 AND L.LOCATIONNUMBER = @p2", facilityId, doorOrBay, number);
            if (table.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0035", "Location " + locationNumber + " is invalid at your facility.");
            // Taken from the first matching row.
            isFlip = table.Rows[0]["ISFLIP"].ToString();
            status = "N";
            return table;
        }

        // ===== Reference lists =====

        public static DataTable GetLocationActivitiesDrop()
        {
            // The reference lists take no login and run no session check.
            return DataAccess.Query("SELECT CODE, DESCRIPTION, SHORTDESCRIPTION FROM LOCATIONACTIVITY ORDER BY SEQUENCE");
        }

        /// <summary>Column 3 is the short description the profile page matches.</summary>
        public static DataTable GetTrailerTypesDrop()
        {
            return DataAccess.Query("SELECT ID, CODE, LONGDESCRIPTION, SHORTDESCRIPTION FROM TRAILERTYPE ORDER BY ID");
        }
    }
}
