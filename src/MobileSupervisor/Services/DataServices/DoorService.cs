/*
 * Serves the dock view and the definition editor for a door. Each door keeps PROFILEDEFINITION
 * rows for stack positions 0 to 2, and the door takes the definition at position 0. Most read
 * methods check the session and return a table with status "N", or the error table from
 * DataAccess. Each changing method passes its body to Act: the body throws Refusal with a code and
 * message when a rule is broken, and otherwise returns a text for the user or null. SyncLocation
 * is called for every door whose slots changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using static ZaltatecIT.MobileSupervisor.Services.DataServices.LocationService;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// A door's definitions: up to three stacked LOAD or STRIP definitions (PROFILEDEFINITION, one row per
    /// stack slot, an empty slot has no action), the actions the dock view offers at a door, and the
    /// trailer and unit-status lists the definition editor uses.
    /// </summary>
    public static class DoorService
    {
        /// <summary>
        /// Shared select list for TemplateHeader, which appends its WHERE clause. LOADTYPE is an
        /// inner join, so a template must have a load type. The other joins are LEFT, so a missing
        /// activity, destination, manifest type or trailer type yields ''.
        /// </summary>
        const string TemplateColumns = @"SELECT T.ID, T.SHORTDESCRIPTION, T.FLAGSSUMMARY AS flagDisplay, T.FLAGSSUMMARY AS flagsSummary,
            COALESCE(A.SHORTDESCRIPTION, '') AS locationActivityShortDesc, LT.SHORTDESCRIPTION AS loadTypeShortDesc, LT.CODE AS LOADTYPECODE, T.LOADTYPEID,
            COALESCE(F.DSPNAME, '') AS destinationDspName, COALESCE(F.FACILITYNUMBER, '') AS DestinationFacility, T.CUTTIME AS CHARCUTTIME,
            T.LOCALMANIFESTTYPEID AS localManifestTypeId, COALESCE(MT.SHORTDESCRIPTION, '') AS LOCALMANIFESTTYPESHORTDESC,
            COALESCE(TT.SHORTDESCRIPTION, '') AS TRAILERTYPESHORTDESC
            FROM TEMPLATEHEADER T JOIN LOADTYPE LT ON LT.ID = T.LOADTYPEID LEFT JOIN LOCATIONACTIVITY A ON A.CODE = T.LOCATIONACTIVITYCODE
            LEFT JOIN FACILITY F ON F.ID = T.DESTINATIONFACILITYID LEFT JOIN LOCALMANIFESTTYPE MT ON MT.ID = T.LOCALMANIFESTTYPEID
            LEFT JOIN TRAILERTYPE TT ON TT.ID = T.TRAILERTYPEID";

        static string YN(bool value)
        {
            return value ? "Y" : "N";
        }

        /// <summary>
        /// Throws Refusal FMA0004 when no row matches, so callers can use the row without checking.
        /// </summary>
        static DataRow Definition(object id)
        {
            DataTable table = DataAccess.Query("SELECT * FROM PROFILEDEFINITION WHERE ID = @p0", id);
            if (table.Rows.Count == 0)
                throw new Refusal("FMA0004", "Definition " + id + " not found.");
            return table.Rows[0];
        }

        /// <summary>A trailer is being worked at the door (opened or soft closed): its definition is fixed.</summary>
        static bool Working(DataRow location)
        {
            // Only O and S count as worked. Any other status, including '', leaves the definition
            // free to change.
            string status = location["ACTIVITYSTATUSCODE"].ToString();
            return status == "O" || status == "S";
        }

        static string Number(DataRow location)
        {
            // LOCATIONNUMBER is read as Int64 and padded to three digits; for example, 7 becomes
            // 007.
            return ((long)location["LOCATIONNUMBER"]).ToString("000");
        }

        /// <summary>Gives the location its three stack slots (empty ones have no action).</summary>
        internal static void EnsureSlots(object locationId)
        {
            // Inserts a row for each of positions 0, 1 and 2 that the location lacks, with an
            // empty action and status P. A second call adds nothing.
            DataAccess.Execute(@"INSERT INTO PROFILEDEFINITION (LOCATIONID, STACKPOSITION, DEFINITIONACTION, DEFINITIONSTATUS, UPDATETIMESTAMP)
                SELECT @p0, N.POS, '', 'P', @p1 FROM (SELECT 0 AS POS UNION ALL SELECT 1 UNION ALL SELECT 2) N
                WHERE NOT EXISTS (SELECT 1 FROM PROFILEDEFINITION WHERE LOCATIONID = @p0 AND STACKPOSITION = N.POS)", locationId, DataAccess.Timestamp());
        }

        /// <summary>The dock view's menu for a door (column 0 = option text), from the door's state.</summary>
        public static DataTable GetDoorOptions(LoginType login, ref string status, string locationId, ref string isDoorForProfileDefinitionsActive,
            ref string isTrailerOnDoor, ref string isProfileDefinitionHeld, ref string isProfileDefinitionInLoadStatus, ref string isTrailerAlertDetailsAttached,
            ref string isLoadedWeightEntered, ref string isTrailerLoaded, ref string isTrailerCanBeReversed, ref string returnStatus)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // DEFINITIONS counts slots that have an action, and LOADED counts manifest details in
            // status L. The left joins give '' when the door has no at-door definition or no
            // manifest.
            DataTable table = DataAccess.Query(@"SELECT L.*, COALESCE(P.UNIT, '') AS DEFUNIT, COALESCE(M.MANIFESTCLASS, '') AS MANIFESTCLASS,
                (SELECT COUNT(*) FROM PROFILEDEFINITION X WHERE X.LOCATIONID = L.ID AND X.DEFINITIONACTION <> '') AS DEFINITIONS,
                (SELECT COUNT(*) FROM MANIFESTDETAIL D WHERE D.MANIFESTID = L.MANIFESTID AND D.DETAILSTATUS = 'L') AS LOADED
                FROM LOCATION L LEFT JOIN PROFILEDEFINITION P ON P.ID = L.ATDOORDEFINITIONID LEFT JOIN MANIFEST M ON M.ID = L.MANIFESTID
                WHERE L.ID = @p0", locationId);
            if (table.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Location " + locationId + " not found.");
            DataRow door = table.Rows[0];
            bool held = door["ISHELD"].ToString() == "Y", trailer = HasTrailer(door);
            string activity = door["LOCATIONACTIVITYCODE"].ToString(), state = door["ACTIVITYSTATUSCODE"].ToString();
            // COUNT(*) comes back as Int64, so the cast holds.
            long definitions = (long)door["DEFINITIONS"];
            var options = new List<string>();
            // A held door is halted: no action until the hold alert is closed.
            if (!held)
            {
                // Status P offers Return, and C or '' offers Send, so a door never gets both.
                if (trailer && state == "P")
                    options.Add("Return Trailer To Yard");
                if (trailer && (state == "C" || state == ""))
                    options.Add("Send Trailer To Yard");
                // An empty door whose at-door definition names a unit can have that trailer
                // brought in.
                if (!trailer && door["DEFUNIT"].ToString() != "")
                    options.Add("Bring Trailer To Dock");
                if (trailer && state == "C")
                    options.Add("Allow Reopen Trailer");
                // A strip in progress can be flipped. The option text depends on whether the
                // manifest class is TRAP.
                if (trailer && state == "O" && activity == "STRIP")
                    options.Add(door["MANIFESTCLASS"].ToString() == "TRAP" ? "Flip Trap" : "Flip");
                // Transfer needs at least one defined slot and no trailer being worked. Stack
                // needs at least two defined slots to reorder.
                if (definitions > 0 && !Working(door))
                    options.Add("Transfer Door Definition");
                if (definitions > 1)
                    options.Add("Stack");
                // Define and Hold are offered at every door that is not held, and a held door gets
                // an empty menu.
                options.Add("Define");
                options.Add("Hold");
            }
            isDoorForProfileDefinitionsActive = YN(activity != "");
            isTrailerOnDoor = YN(trailer);
            isProfileDefinitionHeld = YN(held);
            isProfileDefinitionInLoadStatus = YN(activity == "LOAD");
            // This flag and isProfileDefinitionHeld both follow ISHELD alone.
            isTrailerAlertDetailsAttached = YN(held);
            // Both the weight flag and the loaded flag are Y as soon as one manifest detail is in
            // status L.
            isLoadedWeightEntered = YN((long)door["LOADED"] > 0);
            isTrailerLoaded = isLoadedWeightEntered;
            isTrailerCanBeReversed = YN(trailer && state == "P");
            // The raw ACTIVITYSTATUSCODE is handed back, and '' means the door has no activity
            // status.
            returnStatus = state;
            var result = new DataTable();
            result.Columns.Add("OPTION");
            foreach (string option in options)
                result.Rows.Add(option);
            status = "N";
            return result;
        }

        /// <summary>The editor form for the door's position-0 definition: its action, and read-only once worked or closed.</summary>
        public static void GetDefinitionFormat(LoginType login, ref string status, string locationId, ref string formatDefinition)
        {
            // An invalid session takes the same path as an unknown location: status Y, with
            // formatDefinition left unchanged. A missing slot 0 gives ACTION '', which selects
            // UnloadForm.
            DataTable table = !DataAccess.ValidSession(login) ? new DataTable() : DataAccess.Query(@"SELECT COALESCE(P.DEFINITIONACTION, '') AS ACTION,
                COALESCE(L.ACTIVITYSTATUSCODE, '') AS STATE FROM LOCATION L
                LEFT JOIN PROFILEDEFINITION P ON P.LOCATIONID = L.ID AND P.STACKPOSITION = 0 WHERE L.ID = @p0", locationId);
            if (table.Rows.Count == 0)
            {
                status = "Y";
                return;
            }
            string state = table.Rows[0]["STATE"].ToString();
            // For example, LOAD at a door in state O gives LoadFormActive, and STRIP at a door in
            // state C gives UnloadFormInactive. Any other state adds no suffix.
            formatDefinition = (table.Rows[0]["ACTION"].ToString() == "LOAD" ? "LoadForm" : "UnloadForm")
                + (state == "O" || state == "S" ? "Active" : state == "C" ? "Inactive" : "");
            status = "N";
        }

        public static DataTable GetProfileDefinitionMM(LoginType login, ref string status, string profileDefinitionId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // The constant columns ParentTemplateID and ParentTemplateShortDesc keep the shape the
            // page reads.
            DataTable table = DataAccess.Query(@"SELECT USEDISPLAY, '0' AS ParentTemplateID, TEMPLATEHEADERID AS TemplateHeaderID, '' AS ParentTemplateShortDesc,
                UNIT AS PROFILEDEFSUNIT, ISAUTOCOPY, UPDATETIMESTAMP AS CHARUPDATETIMESTAMP, ID, STACKPOSITION, DEFINITIONSTATUS, LOADTYPEID, DEFINITIONACTION
                FROM PROFILEDEFINITION WHERE ID = @p0", profileDefinitionId);
            if (table.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Definition " + profileDefinitionId + " not found.");
            status = "N";
            return table;
        }

        /// <summary>The door's three stack slots in position order (column 0 = ID).</summary>
        public static DataTable GetProfileDefinitionByDoor(LoginType login, ref string status, int startRow, int maxRows, string sortColumn, string sortDirection,
            ref int total, string door, string doorOrBay)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataRow location;
            try
            {
                // A refusal from Door becomes the error table instead of an exception.
                location = Door(login, door, doorOrBay);
            }
            catch (Refusal refusal)
            {
                return DataAccess.Error(out status, refusal.Code, refusal.Message);
            }
            // A door seen for the first time gets its slots here, so the list holds all three
            // positions.
            EnsureSlots(location["ID"]);
            DataTable all = DataAccess.Query(@"SELECT P.ID, P.USEDISPLAY, P.STACKPOSITION, P.UPDATETIMESTAMP AS CHARUPDATETIMESTAMP, P.DEFINITIONACTION,
                COALESCE(LT.SHORTDESCRIPTION, '') AS LOADTYPESHORTDESC, P.UNIT AS PROFILEDEFSUNIT, P.DEFINITIONSTATUS, P.TEMPLATEHEADERID
                FROM PROFILEDEFINITION P LEFT JOIN LOADTYPE LT ON LT.ID = P.LOADTYPEID WHERE P.LOCATIONID = @p0", location["ID"]);
            return Paged(all, ref status, startRow, maxRows, sortColumn, sortDirection, ref total);
        }

        /// <summary>
        /// Defines a stack slot as LOAD (from a template) or STRIP (a trailer to unload). At position 0 the door
        /// takes the definition; when the trailer is then at the door (already, or brought to dock) it can be
        /// opened: "W" says so.
        /// </summary>
        public static DataTable UpdateProfileDefinitionMM(LoginType login, ref string status, string charUpdateTimestamp, long id, string action,
            string definitionStatus, long loadTypeId, string useDisplay, int templateHeaderId, int trailerTypeId, string cutTime, string cutDate,
            int localManifestTypeId, string autoCopyYN, string bringBackYN, string trailer)
        {
            return Act(login, ref status, () =>
            {
                // Every rule is checked before any write: the timestamp the page read, a held
                // door, and for slot 0 a trailer being worked.
                DataRow definition = Definition(id);
                CheckTimestamp(definition, charUpdateTimestamp);
                DataRow location = Location((long)definition["LOCATIONID"]);
                bool first = (long)definition["STACKPOSITION"] == 0;
                if (location["ISHELD"].ToString() == "Y")
                    throw new Refusal("FMA0027", "Door " + Number(location) + " is held.");
                if (first && Working(location))
                    throw new Refusal("FMA0027", "Trailer " + location["UNIT"] + " is being worked at door " + Number(location) + ". Close it before changing its definition.");
                // The trailer is the unit that STRIP and bring-to-dock refer to, and null is
                // treated as none.
                trailer = (trailer ?? "").Trim();
                if (trailer != "")
                {
                    // The unit must exist in EQUIPMENT. A LOCATIONID of 0 or this door's own id
                    // passes; any other door refuses and names where the trailer stands.
                    DataTable equipment = DataAccess.Query("SELECT E.LOCATIONID, " + Display + " AS AT FROM EQUIPMENT E LEFT JOIN LOCATION L ON L.ID = E.LOCATIONID WHERE E.UNIT = @p0", trailer);
                    if (equipment.Rows.Count == 0)
                        throw new Refusal("FMA0027", "Trailer " + trailer + " not found.");
                    long at = (long)equipment.Rows[0]["LOCATIONID"];
                    if (at != 0 && at != (long)location["ID"])
                        throw new Refusal("FMA0027", "Trailer " + trailer + " is at " + equipment.Rows[0]["AT"] + ".");
                }
                long destination = 0;
                // LOAD needs an existing template. Its destination is copied (0 when NULL), and
                // its short description fills an empty display name. For other actions, the
                // trailer's unit becomes the display name.
                if (action == "LOAD")
                {
                    DataTable template = DataAccess.Query("SELECT SHORTDESCRIPTION, DESTINATIONFACILITYID FROM TEMPLATEHEADER WHERE ID = @p0", templateHeaderId);
                    if (template.Rows.Count == 0)
                        throw new Refusal("FMA0027", "Select a template for the load.");
                    destination = template.Rows[0]["DESTINATIONFACILITYID"] is long ? (long)template.Rows[0]["DESTINATIONFACILITYID"] : 0;
                    if (string.IsNullOrWhiteSpace(useDisplay))
                        useDisplay = template.Rows[0]["SHORTDESCRIPTION"].ToString();
                }
                else if (string.IsNullOrWhiteSpace(useDisplay))
                    useDisplay = trailer;
                DateTime date;
                // cutDate is parsed in the current culture and stored as yyyy-MM-dd. Text that
                // does not parse stores 0001-01-01.
                string day = DateTime.TryParse(cutDate, CultureInfo.CurrentCulture, DateTimeStyles.None, out date) ? date.ToString("yyyy-MM-dd") : "0001-01-01";
                // A slot defined for the first time is active at once; an existing one keeps the status shown.
                string newStatus = definition["DEFINITIONACTION"].ToString() == "" || string.IsNullOrEmpty(definitionStatus) ? "A" : definitionStatus;
                // @p0 is the id, so the values start at @p1. An empty cutTime stores 00:00, and
                // both Y/N flags store N for any value other than Y.
                DataAccess.Execute(@"UPDATE PROFILEDEFINITION SET DEFINITIONACTION = @p1, DEFINITIONSTATUS = @p2, LOADTYPEID = @p3, TEMPLATEHEADERID = @p4,
                    USEDISPLAY = @p5, UNIT = @p6, TRAILERTYPEID = @p7, LOCALMANIFESTTYPEID = @p8, DESTINATIONFACILITYID = @p9, CUTTIME = @p10, CUTDATE = @p11,
                    ISAUTOCOPY = @p12, BRINGTODOCK = @p13, UPDATETIMESTAMP = @p14 WHERE ID = @p0",
                    id, action, newStatus, loadTypeId, templateHeaderId, useDisplay.Trim(), trailer, trailerTypeId, localManifestTypeId, destination,
                    string.IsNullOrEmpty(cutTime) ? "00:00" : cutTime, day, autoCopyYN == "Y" ? "Y" : "N", bringBackYN == "Y" ? "Y" : "N", DataAccess.Timestamp());
                long locationId = (long)location["ID"];
                // SyncLocation runs before any trailer is placed.
                SyncLocation(locationId);
                // Only a save at slot 0 that names a trailer can lead to the opening message.
                // Other saves report nothing.
                if (!first || trailer == "")
                    return null;
                // The trailer is placed only when the door is empty and bring-to-dock was asked
                // for. An occupied door keeps its trailer.
                if (!HasTrailer(location) && bringBackYN == "Y")
                    PlaceTrailer(locationId, trailer);
                // The row is read again so the check sees the door as it is after the writes
                // above.
                location = Location(locationId);
                // The message goes out only when this trailer now stands at the door in status P.
                if (location["UNIT"].ToString() == trailer && location["ACTIVITYSTATUSCODE"].ToString() == "P")
                    return "Definition saved. Trailer " + trailer + " is at door " + Number(location) + " and can be opened.";
                return null;
            });
        }

        /// <summary>The template's header; template 0 (none chosen: Flip, Flip Trap, a Load definition without one) gives an empty table.</summary>
        public static DataTable GetTemplateHeaderMM(LoginType login, ref string status, long templateHeaderId)
        {
            // An invalid session still goes to TemplateHeader, which returns the session error.
            // Only id 0 with a valid session gives the empty table and N.
            if (templateHeaderId != 0 || !DataAccess.ValidSession(login))
                return TemplateHeader(login, ref status, " WHERE T.ID = @p0", templateHeaderId);
            status = "N";
            return new DataTable();
        }

        /// <summary>The template of the load definition the trailer was last defined for.</summary>
        public static DataTable GetCopyTemplateByTrailer(LoginType login, ref string status, string trailer)
        {
            // Takes the template of the trailer's most recently updated LOAD slot, since
            // fixed-width timestamps sort in time order. With no such slot the subquery is NULL,
            // no row matches, and the not-found error comes back.
            return TemplateHeader(login, ref status, @" WHERE T.ID = (SELECT TEMPLATEHEADERID FROM PROFILEDEFINITION
                WHERE UNIT = @p0 AND DEFINITIONACTION = 'LOAD' ORDER BY UPDATETIMESTAMP DESC LIMIT 1)", (trailer ?? "").Trim());
        }

        static DataTable TemplateHeader(LoginType login, ref string status, string where, object key)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable table = DataAccess.Query(TemplateColumns + where, key);
            if (table.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Template not found.");
            status = "N";
            // The page reads localManifestTypeId as int, not as the type Query chose.
            return DataAccess.Retype(table, typeof(int), "localManifestTypeId");
        }

        /// <summary>
        /// Re-orders the door's slots in the order of the XML's ids (each with the timestamp read). The
        /// definition of a trailer being worked stays first. "W" tells the door now works another definition.
        /// </summary>
        public static DataTable UpdateProfileDefinistionStack(LoginType login, ref string status, string locationId, string stackXml)
        {
            return Act(login, ref status, () =>
            {
                // The door is read once before any position changes, so its ATDOORDEFINITIONID is
                // the definition worked beforehand.
                DataRow location = Location(Convert.ToInt64(locationId));
                // StackPosition elements are taken in document order, and the first becomes
                // position 0.
                List<XElement> positions = XDocument.Parse(stackXml).Root.Elements("StackPosition").ToList();
                // Every row moved in this call gets the same timestamp.
                string now = DataAccess.Timestamp();
                for (int position = 0; position < positions.Count; position++)
                {
                    // A missing id element becomes '', which matches no definition and so refuses.
                    DataRow definition = Definition(((string)positions[position].Element("id") ?? "").Trim());
                    if ((long)definition["LOCATIONID"] != (long)location["ID"])
                        throw new Refusal("FMA0027", "Definition " + definition["ID"] + " is not on door " + Number(location) + ".");
                    CheckTimestamp(definition, (string)positions[position].Element("updateTimestamp"));
                    // The at-door definition of a trailer being worked may only go to position 0.
                    if (position != 0 && (long)definition["ID"] == (long)location["ATDOORDEFINITIONID"] && Working(location))
                        throw new Refusal("FMA0027", "Trailer " + location["UNIT"] + " is being worked at door " + Number(location) + ". Its definition stays first.");
                    // Only the listed ids are written, so a slot absent from the XML keeps its old
                    // position.
                    DataAccess.Execute("UPDATE PROFILEDEFINITION SET STACKPOSITION = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0", definition["ID"], position, now);
                }
                SyncLocation((long)location["ID"]);
                DataRow after = Location((long)location["ID"]);
                // There is no message when the at-door definition is unchanged. Otherwise the text
                // names the new one's display, or says no definition when none is found.
                if ((long)after["ATDOORDEFINITIONID"] == (long)location["ATDOORDEFINITIONID"])
                    return null;
                return "Stack positions saved. Door " + Number(location) + " now works "
                    + (DataAccess.Scalar("SELECT USEDISPLAY FROM PROFILEDEFINITION WHERE ID = @p0", after["ATDOORDEFINITIONID"]) ?? "no definition") + ".";
            });
        }

        /// <summary>Sets a definition Active (A) or Pending (P); "T" toggles. A definition being worked stays active.</summary>
        public static DataTable SetDefinitionStatus(LoginType login, ref string status, string definitionId, string code)
        {
            return Act(login, ref status, () =>
            {
                DataRow definition = Definition(definitionId);
                if (definition["DEFINITIONACTION"].ToString() == "")
                    throw new Refusal("FMA0027", "Nothing is defined at this position.");
                string current = definition["DEFINITIONSTATUS"].ToString();
                // T turns A into P and any other status into A. Any other code is stored as given.
                string next = code == "T" ? (current == "A" ? "P" : "A") : code;
                DataRow location = Location((long)definition["LOCATIONID"]);
                // Slot 0 at a door whose trailer is being worked cannot be set to pending.
                if (next == "P" && (long)definition["STACKPOSITION"] == 0 && Working(location))
                    throw new Refusal("FMA0027", "Trailer " + location["UNIT"] + " is being worked at door " + Number(location) + ". Its definition stays active.");
                DataAccess.Execute("UPDATE PROFILEDEFINITION SET DEFINITIONSTATUS = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0", definition["ID"], next, DataAccess.Timestamp());
                SyncLocation((long)location["ID"]);
                return null;
            });
        }

        /// <summary>
        /// Moves a door's definitions to an undefined door of the facility. A trailer at the old door stays
        /// there ("W").
        /// </summary>
        public static DataTable TransferDoorDefinition(LoginType login, ref string status, string fromDoor, string toDoor)
        {
            return Act(login, ref status, () =>
            {
                // Both doors are resolved through Door for the session, and naming the same door
                // twice refuses.
                DataRow from = Door(login, fromDoor), to = Door(login, toDoor);
                if ((long)from["ID"] == (long)to["ID"])
                    throw new Refusal("FMA0027", "Choose another door to transfer to.");
                if (Working(from))
                    throw new Refusal("FMA0027", "Trailer " + from["UNIT"] + " is being worked at door " + Number(from) + ".");
                string defined = "SELECT COUNT(*) FROM PROFILEDEFINITION WHERE LOCATIONID = @p0 AND DEFINITIONACTION <> ''";
                // COUNT(*) comes back from Scalar as long, so the casts hold.
                if ((long)DataAccess.Scalar(defined, from["ID"]) == 0)
                    throw new Refusal("FMA0027", "Door " + Number(from) + " has no definition.");
                if ((long)DataAccess.Scalar(defined, to["ID"]) > 0)
                    throw new Refusal("FMA0027", "Door " + Number(to) + " already has a definition.");
                // The target gets its three empty slots first, so the swap below gives the source
                // door three rows back.
                EnsureSlots(to["ID"]);
                // One statement swaps the rows of the two doors: the source's definitions move to
                // the target, and the target's empty slots move to the source.
                DataAccess.Execute(@"UPDATE PROFILEDEFINITION SET LOCATIONID = CASE LOCATIONID WHEN @p0 THEN @p1 ELSE @p0 END, UPDATETIMESTAMP = @p2
                    WHERE LOCATIONID IN (@p0, @p1)", from["ID"], to["ID"], DataAccess.Timestamp());
                SyncLocation((long)from["ID"]);
                SyncLocation((long)to["ID"]);
                // from was read before the swap, so it still shows a trailer standing at the old
                // door.
                if (!HasTrailer(from))
                    return null;
                return "Definition moved to door " + Number(to) + ". Trailer " + from["UNIT"] + " stays at door " + Number(from) + ".";
            });
        }

        /// <summary>
        /// Brings a trailer recorded at another facility to the session's facility. A trailer standing at a
        /// door of the other facility is taken off it only with the override ("W").
        /// </summary>
        public static DataTable ForceTrailerFacility(LoginType login, ref string status, string unit, string overrideYN)
        {
            return Act(login, ref status, () =>
            {
                // at = the door of another facility the trailer stands at, 0 if none.
                DataTable table = DataAccess.Query(@"SELECT E.ID, CASE WHEN L.FACILITYID <> @p1 THEN L.ID ELSE 0 END AS AT_ID, " + Display + @" AS AT, F.DSPNAME
                    FROM EQUIPMENT E LEFT JOIN LOCATION L ON L.ID = E.LOCATIONID LEFT JOIN FACILITY F ON F.ID = L.FACILITYID
                    WHERE E.UNIT = @p0", (unit ?? "").Trim(), login.FacilityID);
                if (table.Rows.Count == 0)
                    throw new Refusal("FMA0004", "Trailer " + unit + " not found.");
                DataRow trailer = table.Rows[0];
                // AT_ID holds a door id only when that door belongs to another facility. A missing
                // location or a door of this facility gives 0.
                long at = trailer["AT_ID"] is long ? (long)trailer["AT_ID"] : 0;
                if (at != 0 && overrideYN != "Y")
                    throw new Refusal("FMA0027", "Trailer " + unit + " is at " + trailer["AT"] + " in " + trailer["DSPNAME"] + ". Check Override to force it.");
                // With the override, the other facility's door is given the unit *None before the
                // trailer's facility changes.
                if (at != 0)
                    PlaceTrailer(at, "*None");
                // The trailer is moved to the session's facility whether or not it stood at a
                // door.
                DataAccess.Execute("UPDATE EQUIPMENT SET CURRENTFACILITYID = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0", trailer["ID"], login.FacilityID, DataAccess.Timestamp());
                if (at == 0)
                    return null;
                return "Trailer " + unit + " was taken off " + trailer["AT"] + " in " + trailer["DSPNAME"] + " and forced to your facility.";
            });
        }

        /// <summary>Unit statuses that suit a LOAD or STRIP definition; column 0 = code, one row is ALL.</summary>
        public static DataTable GetUnitStatusDrop(string definition)
        {
            // There is no session check here. Rows come in SEQUENCE order for the drop-down.
            return DataAccess.Query("SELECT CODE, DESCRIPTION FROM UNITSTATUS WHERE DEFINITION = @p0 ORDER BY SEQUENCE", definition);
        }

        public static DataTable GetEquipmentCategories()
        {
            return DataAccess.Query("SELECT CODE, DESCRIPTION FROM EQUIPMENTCATEGORY ORDER BY CODE");
        }
    }
}
