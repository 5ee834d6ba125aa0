/*
 * Backs the survey pages and the trailer work at a door. Public methods check the session first
 * and answer with DataAccess error tables or with data and status "N". ChangeTrailerActivity runs
 * Change inside DataAccess.InTransaction. Change reads the door once through LoadDoor and checks
 * that the door still meets the action's LocationRules condition, and that its timestamp and
 * manifest still match what the page read. It then dispatches on the action code to a handler that
 * updates LOCATION, MANIFEST, EQUIPMENT and MANIFESTDETAIL and, on a change, writes a
 * SURVEYRESPONSE record. The hard-close checks, cube rule, setup answers, rule codes and trailer
 * list only query.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// The trailer surveys and the trailer activity changes at a door: open and close unload, flip,
    /// open load, soft close and its reversal, hard and final close, void; the checks before a hard
    /// close, the trailer setup confirmation, the trailer list for a definition and rule codes.
    /// </summary>
    public static class SurveyService
    {
        /// <summary>The arguments of ChangeTrailerActivity; the 21-argument form adds the flip fields.</summary>
        public sealed class ActivityRequest
        {
            /// <summary>
            /// Picks the handler in Change and the LocationRules condition the door must meet, and
            /// is stored on the SURVEYRESPONSE record.
            /// </summary>
            public string ActionCode;
            /// <summary>
            /// The door read by LoadDoor, and the location every handler updates.
            /// </summary>
            public long LocationId;
            public string Seal;
            public string SealReasonCode;
            /// <summary>
            /// 0 skips the manifest check in Change. FlipTrap uses this value when the door holds
            /// no manifest.
            /// </summary>
            public int ManifestId;
            /// <summary>
            /// Compared, trimmed, with the door's UPDATETIMESTAMP. Each successful handler rewrites
            /// that timestamp, so a page must read the door again before its next change.
            /// </summary>
            public string LocationTimestamp;
            public string ResponseXml;
            public int ManifestTransactionId;
            /// <summary>
            /// Flags whose meaning depends on the action, as set out on CloseUnload and HardClose.
            /// Each is tested only against "Y".
            /// </summary>
            public string P9, P10, P13, P14, P15, P16;
            /// <summary>
            /// Together with MS-CLS-UNL-TLR, turns a close of an unload into a flip with a
            /// template.
            /// </summary>
            public bool WithTemplate;
            /// <summary>
            /// Written to the profile definition as yyyy-MM-dd text.
            /// </summary>
            public DateTime CutDate;
            /// <summary>
            /// Normalised by CutTime before it is stored.
            /// </summary>
            public string CutTime;
            /// <summary>
            /// Parsed as a long. Text that does not parse, or an unknown ID, gives FMA0027 in Flip.
            /// </summary>
            public string TemplateHeaderId;
            /// <summary>
            /// "Y" opens the flipped door at once ("O") and sets ISAUTOCOPY; anything else leaves
            /// the door pending ("P").
            /// </summary>
            public string AutoCopy;
        }

        /// <summary>
        /// A handler's result. The defaults stand for success: no table, status "N", count 0 and an
        /// empty message. Failure fills Table and Status from Fail.
        /// </summary>
        sealed class Outcome
        {
            public DataTable Table;
            public string Status = "N";
            public int Count;
            public string Message = "";
        }

        /// <summary>
        /// A snapshot of the LOCATION row taken once per Change. Handlers use these values as read,
        /// so their own updates are not reflected in it.
        /// </summary>
        sealed class Door
        {
            public long Id, FacilityId, ManifestId, DefinitionId;
            public string Unit, Timestamp;
        }

        /// <summary>
        /// The survey questions of an action. activeFlag "*" or null keeps inactive ones. Rows are
        /// always sorted by SORTORDER ascending, since no sort is taken from the caller.
        /// </summary>
        public static DataTable GetSurveyActionQuestions(LoginType login, ref string status, int startRow, int maxRows, ref int total, string activeFlag, string actionCode)
        {
            total = 0;
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable all = DataAccess.Query(@"
SELECT Q.ID AS SURVEYQUESTIONID, Q.LONGDESC AS SURVEYQUESTIONLONGDESC, Q.TYPECODE AS SURVEYQUESTIONTYPECODE,
       Q.CATEGORYCODE AS SURVEYCATEGORYCODE, Q.LONGCODE AS SURVEYQUESTIONLONGCODE, A.ISREQUIRED AS IsRequired, A.SORTORDER
FROM SURVEYACTIONQUESTION A JOIN SURVEYQUESTION Q ON Q.ID = A.SURVEYQUESTIONID
WHERE A.ACTIONCODE = @p0 AND (@p1 = '*' OR A.ISACTIVE = @p1)", actionCode, activeFlag ?? "*");
            if (all.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No survey questions for " + actionCode + ".");
            status = "N";
            return DataAccess.Page(all, startRow, maxRows, "SORTORDER", "ASC", ref total);
        }

        /// <summary>
        /// The answer controls of an action, all of them unpaged. total is their row count.
        /// </summary>
        public static DataTable GetSurveyActionControls(LoginType login, ref string status, ref int total, string actionCode)
        {
            total = 0;
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable controls = DataAccess.Query(@"
SELECT TYPECODE AS SURVEYQUESTIONTYPECODE, CATEGORYCODE AS SURVEYCATEGORYCODE,
       ANSWERTEXT1, ANSWERTEXT2, ANSWERTEXT3, ANSWERTEXT4, ANSWERTEXT5
FROM SURVEYCONTROL WHERE ACTIONCODE = @p0 ORDER BY CATEGORYCODE, TYPECODE", actionCode);
            total = controls.Rows.Count;
            if (total == 0)
                return DataAccess.Error(out status, "FMA0007", "No survey controls for " + actionCode + ".");
            status = "N";
            return controls;
        }

        /// <summary>
        /// Changes the activity of the trailer at a door. Success is null and "N", except a hard close
        /// (MS-HRC-LOD-TLR), which returns an empty table. count and message carry the remaining
        /// bills of a close unload, the new manifest of a flip, or the activity record id.
        /// </summary>
        public static DataTable ChangeTrailerActivity(LoginType login, ref string status, ActivityRequest request, ref int count, ref string message)
        {
            // A session failure goes through Fail, so its table carries DESCRIPTION as well. count
            // and message are left as the caller passed them.
            if (!DataAccess.ValidSession(login))
                return Fail(out status, "FMA0003", "Session no longer valid.");
            // Whether it succeeds or fails, Change's Outcome is copied to the ref arguments below.
            Outcome outcome = DataAccess.InTransaction(() => Change(login, request));
            status = outcome.Status;
            count = outcome.Count;
            message = outcome.Message;
            return outcome.Table;
        }

        static Outcome Change(LoginType login, ActivityRequest r)
        {
            Door door = LoadDoor(r.LocationId);
            if (door == null)
                return Failure("FMA0004", "Location " + r.LocationId + " not found.");
            // Only the template form of a close unload is a flip. Other actions ignore
            // WithTemplate.
            bool flip = r.WithTemplate && r.ActionCode == "MS-CLS-UNL-TLR";
            // An action without a LocationRules condition needs only some trailer at the door,
            // that is, a UNIT other than '*None'.
            string condition = LocationRules.Condition(r.ActionCode) ?? "L.UNIT <> '*None'";
            // The door must still meet the action's condition. The flip form names the trailer
            // (FMA0281), and all other actions get FMA0002.
            if (!(DataAccess.Scalar("SELECT COUNT(*) FROM LOCATION L WHERE L.ID = @p0 AND " + condition, door.Id) is long n && n > 0))
                return flip
                    ? Failure("FMA0281", "Trailer " + door.Unit + " is no longer open for unload.")
                    : Failure("FMA0002", "The status of the door has changed.");
            // The door's write timestamp must equal the one the page read. Any handler's write
            // changes it, so a second submit from a page that has not read the door again gets
            // FMA0002.
            if ((r.LocationTimestamp ?? "").Trim() != door.Timestamp)
                return Failure("FMA0002", "The door has changed since it was read.");
            // A manifest of 0 on either side skips this check. Both non-zero and different gives
            // FMA0002.
            if (r.ManifestId != 0 && door.ManifestId != 0 && r.ManifestId != door.ManifestId)
                return Failure("FMA0002", "The trailer's manifest at the door has changed.");

            // Each code maps to one handler, and MS-SFC-LOD-TLR and MS-RVS-SFC-LOD share SoftClose
            // with the target status "S" or "O". Any other code falls through to FMA0027.
            switch (r.ActionCode)
            {
                case "MS-OPN-UNL-TLR": return OpenUnload(login, r, door);
                case "MS-CLS-UNL-TLR": return flip ? FlipUnload(login, r, door) : CloseUnload(login, r, door);
                case "MS-FLP-TRP-TLR": return FlipTrap(login, r, door);
                case "MS-OPN-LOD-TLR": return OpenLoad(login, r, door);
                case "MS-SFC-LOD-TLR": return SoftClose(login, r, door, "S");
                case "MS-RVS-SFC-LOD": return SoftClose(login, r, door, "O");
                case "MS-HRC-LOD-TLR": return HardClose(login, r, door);
            }
            return Failure("FMA0027", "Action " + r.ActionCode + " is not a trailer activity.");
        }

        static Outcome OpenUnload(LoginType login, ActivityRequest r, Door door)
        {
            // Uses the door's manifest, else the trailer's from EQUIPMENT. A null from that lookup
            // becomes 0 through ?? 0L, and 0 is refused just below.
            long manifestId = door.ManifestId != 0 ? door.ManifestId
                : Convert.ToInt64(DataAccess.Scalar("SELECT MANIFESTID FROM EQUIPMENT WHERE UNIT = @p0", door.Unit) ?? 0L);
            if (manifestId == 0)
                return Failure("FMA0004", "Trailer " + door.Unit + " has no manifest to unload.");
            string now = DataAccess.Timestamp();
            // The three updates link the rows to each other: door to manifest, manifest to door
            // and definition, and trailer to door and manifest. All three carry the same
            // timestamp.
            DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = 'O', MANIFESTID = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0", door.Id, manifestId, now);
            DataAccess.Execute("UPDATE MANIFEST SET LOCATIONID = @p1, ATDOORDEFINITIONID = @p2, UPDATETIMESTAMP = @p3 WHERE ID = @p0", manifestId, door.Id, door.DefinitionId, now);
            DataAccess.Execute("UPDATE EQUIPMENT SET LOCATIONID = @p1, MANIFESTID = @p2, UPDATETIMESTAMP = @p3 WHERE UNIT = @p0", door.Unit, door.Id, manifestId, now);
            // Count carries the new SURVEYRESPONSE ID.
            return new Outcome { Count = Record(login, r, door, manifestId) };
        }

        /// <summary>
        /// Close of an unload. P9 "Y" = the bills left on board were seen (else FMA0113 with their
        /// count); with it P10 "Y" asks to flip (checks only: the template form does the flip) and
        /// P10 "N" keeps the bills on board to be unloaded; P16 "Y" on those paths only checks.
        /// P13 "Y" accepts several destinations, P14 "Y" bills only a trap trailer may take.
        /// </summary>
        static Outcome CloseUnload(LoginType login, ActivityRequest r, Door door)
        {
            // Works on the bills still loaded. The checks below decide whether anything is written
            // at all.
            DataTable bills = Remaining(door.ManifestId);
            Outcome refusal = UnloadRefusal(door, bills);
            if (refusal != null)
                return refusal;
            bool seen = r.P9 == "Y";
            // Example: with 3 bills left and P9 not "Y", the result is FMA0113 with Count 3 and
            // nothing changes.
            if (!seen && bills.Rows.Count > 0)
                return Failure("FMA0113", "There are (" + bills.Rows.Count + ") bills left on board.", bills.Rows.Count);
            // The flip request only validates: it returns the first flip refusal, or the bill
            // count when none applies, without writing.
            if (seen && r.P10 == "Y")
                return FlipRefusal(door, bills, r.P13 == "Y", r.P14 != "Y") ?? new Outcome { Count = bills.Rows.Count };
            // P16 "Y" likewise returns the count without closing.
            if (seen && r.P16 == "Y")
                return new Outcome { Count = bills.Rows.Count };

            string now = DataAccess.Timestamp();
            // Only an empty trailer closes its manifest and is marked EMPTY. With bills seen and
            // kept on board, only the door closes and the manifest stays on the door and the
            // trailer.
            if (bills.Rows.Count == 0 && door.ManifestId != 0)
            {
                DataAccess.Execute("UPDATE MANIFEST SET MANIFESTSTATUSCODE = 'C', ISACTIVE = 'N', UPDATETIMESTAMP = @p1 WHERE ID = @p0", door.ManifestId, now);
                DataAccess.Execute("UPDATE EQUIPMENT SET MANIFESTID = 0, LOCALUNITSTATUS = 'EMPTY', UPDATETIMESTAMP = @p1 WHERE UNIT = @p0", door.Unit, now);
                DataAccess.Execute("UPDATE LOCATION SET MANIFESTID = 0 WHERE ID = @p0", door.Id);
            }
            DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = 'C', UPDATETIMESTAMP = @p1 WHERE ID = @p0", door.Id, now);
            // The record ID is not returned here. Count is the number of bills left on board,
            // which is 0 when the manifest was closed.
            Record(login, r, door, door.ManifestId);
            return new Outcome { Count = bills.Rows.Count };
        }

        /// <summary>Refusals common to closing and flipping an unload: active bills, a city trailer not stripped.</summary>
        static Outcome UnloadRefusal(Door door, DataTable bills)
        {
            // Bills in active movement refuse first (FMA0141), and their count is carried.
            long pending = Active(door.ManifestId);
            if (pending > 0)
                return Failure("FMA0141", "There are (" + pending + ") active bills on the manifest.", (int)pending);
            string manifestClass = Convert.ToString(DataAccess.Scalar("SELECT MANIFESTCLASS FROM MANIFEST WHERE ID = @p0", door.ManifestId));
            // Counts the remaining bills not marked leave-on-board. A CITY manifest with any of
            // them refuses with that count.
            int notLeft = bills.Select("ISLEAVEONBOARD <> 'Y'").Length;
            if (manifestClass == "CITY" && notLeft > 0)
                return Failure("FMA0119", "Trailer " + door.Unit + " is a City Unload and cannot be Closed until completely stripped.", notLeft);
            return null;
        }

        static Outcome FlipRefusal(Door door, DataTable bills, bool allowDestinations, bool checkTrapOnly)
        {
            // Refusals come in this order: locked bills, a mix of local and other destinations,
            // several destinations, then local bills when the trap check is on.
            int locked = bills.Select("ISLOCKED = 'Y'").Length;
            if (locked > 0)
                return Failure("FMA0183", "Locked bills exist. Unlock bills before close.", locked);
            // Bills destined to this terminal may ride only a trap (local) trailer.
            int local = bills.Select("DESTINATIONFACILITYID = " + door.FacilityId).Length;
            int remote = bills.Rows.Count - local;
            // Example: 4 bills, 1 local and 3 elsewhere, gives FMA0126 with Count 4.
            if (local > 0 && remote > 0)
                return Failure("FMA0126", "Cannot mix Road and City bills on Flip trailer.", bills.Rows.Count);
            // Counts distinct destination IDs. More than one is allowed only when the caller
            // passes allowDestinations (P13 "Y").
            int destinations = bills.AsEnumerable().Select(b => b.Field<long>("DESTINATIONFACILITYID")).Distinct().Count();
            if (destinations > 1 && !allowDestinations)
                return Failure("FMA0151", "Trailer has multiple bill destinations.", bills.Rows.Count);
            // CloseUnload turns this on unless P14 is "Y". FlipUnload always passes false.
            if (local > 0 && checkTrapOnly)
                return Failure("FMA0182", "(" + local + ") bills allow a flip only to a trap trailer.", local);
            return null;
        }

        /// <summary>Flip of an unload trailer to a load with a template (21-argument form).</summary>
        static Outcome FlipUnload(LoginType login, ActivityRequest r, Door door)
        {
            // Uses the same refusals as a close unload. A trailer with no bills left is refused,
            // since a flip has nothing to carry.
            DataTable bills = Remaining(door.ManifestId);
            Outcome refusal = UnloadRefusal(door, bills);
            if (refusal != null)
                return refusal;
            if (bills.Rows.Count == 0)
                return Failure("FMA0113", "There are (0) bills left on board of trailer " + door.Unit + " to flip.");
            refusal = FlipRefusal(door, bills, r.P13 == "Y", false);
            return refusal ?? Flip(login, r, door, door.ManifestId);
        }

        static Outcome FlipTrap(LoginType login, ActivityRequest r, Door door)
        {
            // Takes the door's manifest, else the one the page sent, and goes straight to Flip
            // without the bill refusals of an unload.
            long manifestId = door.ManifestId != 0 ? door.ManifestId : r.ManifestId;
            return Flip(login, r, door, manifestId);
        }

        /// <summary>
        /// Puts the door to work as a LOAD with the template: a new manifest takes the bills still
        /// loaded on the trailer, the old manifest is closed, and the door is opened (auto open "Y")
        /// or left pending. count = the new manifest's ID, message = its number.
        /// </summary>
        static Outcome Flip(LoginType login, ActivityRequest r, Door door, long oldManifestId)
        {
            long templateId;
            // A template ID that does not parse gives an empty table, and so the same FMA0027 as
            // an unknown ID. CLASS defaults to ROAD without a load type.
            DataTable template = long.TryParse(r.TemplateHeaderId, out templateId)
                ? DataAccess.Query(@"SELECT T.*, COALESCE(LT.CODE, 'ROAD') AS CLASS FROM TEMPLATEHEADER T
LEFT JOIN LOADTYPE LT ON LT.ID = T.LOADTYPEID WHERE T.ID = @p0", templateId)
                : new DataTable();
            if (template.Rows.Count == 0)
                return Failure("FMA0027", "Template " + r.TemplateHeaderId + " not found.");
            DataRow t = template.Rows[0];
            // A template without a destination loads for the door's own facility.
            long destination = t["DESTINATIONFACILITYID"] == DBNull.Value ? door.FacilityId : (long)t["DESTINATIONFACILITYID"];
            string cutTime = CutTime(r.CutTime);
            string now = DataAccess.Timestamp();

            // Uses the door's definition, else stack position 0 of this location, else a new LOAD
            // definition inserted for it.
            long definitionId = door.DefinitionId;
            if (definitionId == 0)
                definitionId = (long?)DataAccess.Scalar("SELECT ID FROM PROFILEDEFINITION WHERE LOCATIONID = @p0 AND STACKPOSITION = 0", door.Id)
                    ?? DataAccess.Insert("INSERT INTO PROFILEDEFINITION (LOCATIONID, STACKPOSITION, DEFINITIONACTION, UPDATETIMESTAMP) VALUES (@p0, 0, 'LOAD', @p1)", door.Id, now);
            // The definition is rewritten as an active LOAD carrying the template's load type,
            // display, destination and manifest type, plus the trailer, cut date and time, and
            // auto copy flag.
            DataAccess.Execute(@"UPDATE PROFILEDEFINITION SET DEFINITIONACTION = 'LOAD', DEFINITIONSTATUS = 'A', LOADTYPEID = @p1,
TEMPLATEHEADERID = @p2, USEDISPLAY = @p3, UNIT = @p4, DESTINATIONFACILITYID = @p5, LOCALMANIFESTTYPEID = @p6, CUTTIME = @p7,
CUTDATE = @p8, ISAUTOCOPY = @p9, UPDATETIMESTAMP = @p10 WHERE ID = @p0",
                definitionId, t["LOADTYPEID"], templateId, t["SHORTDESCRIPTION"], door.Unit, destination, t["LOCALMANIFESTTYPEID"], cutTime,
                r.CutDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), r.AutoCopy == "Y" ? "Y" : "N", now);

            // The new manifest is created open and active at the door before any bill moves to it.
            long manifestId = NewManifest(door, definitionId, (string)t["CLASS"], (long)t["LOADTYPEID"], destination, cutTime);
            // Only details still loaded ('L') move to the new manifest. Others stay on the old
            // one, which is then closed and detached from the door.
            DataAccess.Execute("UPDATE MANIFESTDETAIL SET MANIFESTID = @p1, UPDATETIMESTAMP = @p2 WHERE MANIFESTID = @p0 AND DETAILSTATUS = 'L'", oldManifestId, manifestId, now);
            DataAccess.Execute("UPDATE MANIFEST SET MANIFESTSTATUSCODE = 'C', ISACTIVE = 'N', LOCATIONID = 0, ATDOORDEFINITIONID = 0, UPDATETIMESTAMP = @p1 WHERE ID = @p0", oldManifestId, now);
            // The door becomes a LOAD door on the new manifest and definition. It is open ("O")
            // with AutoCopy "Y", else pending ("P").
            DataAccess.Execute(@"UPDATE LOCATION SET LOCATIONACTIVITYCODE = 'LOAD', ACTIVITYSTATUSCODE = @p1, MANIFESTID = @p2,
ATDOORDEFINITIONID = @p3, UPDATETIMESTAMP = @p4 WHERE ID = @p0", door.Id, r.AutoCopy == "Y" ? "O" : "P", manifestId, definitionId, now);
            DataAccess.Execute("UPDATE EQUIPMENT SET MANIFESTID = @p1, LOCATIONID = @p2, UPDATETIMESTAMP = @p3 WHERE UNIT = @p0", door.Unit, manifestId, door.Id, now);
            Record(login, r, door, manifestId);
            // Count is the new manifest ID cast to int, and Message is the number NewManifest gave
            // it.
            return new Outcome
            {
                Count = (int)manifestId,
                Message = (string)DataAccess.Scalar("SELECT MANIFESTNUMBER FROM MANIFEST WHERE ID = @p0", manifestId)
            };
        }

        /// <summary>Open of a load: the trailer's active manifest, or a new one from the door's definition.</summary>
        static Outcome OpenLoad(LoginType login, ActivityRequest r, Door door)
        {
            // ACTIVEID is filled only when the trailer's manifest is active with status O or S.
            // Otherwise a new manifest is made below.
            DataTable trailer = DataAccess.Query(@"SELECT E.LOCALUNITSTATUS, E.MANIFESTID, M.ID AS ACTIVEID FROM EQUIPMENT E
LEFT JOIN MANIFEST M ON M.ID = E.MANIFESTID AND M.ISACTIVE = 'Y' AND M.MANIFESTSTATUSCODE IN ('O', 'S') WHERE E.UNIT = @p0", door.Unit);
            if (trailer.Rows.Count == 0)
                return Failure("FMA0004", "Trailer " + door.Unit + " not found.");
            // A trailer in PUD status is refused before anything is written.
            if (Convert.ToString(trailer.Rows[0]["LOCALUNITSTATUS"]) == "PUD")
                return Failure("FMA0177", "Cannot Open Trailer in PUD Status. Please send to yard.");
            string now = DataAccess.Timestamp();
            long manifestId;
            // An active manifest is reused, so a soft-closed one ("S") is reopened by the update
            // below.
            if (trailer.Rows[0]["ACTIVEID"] != DBNull.Value)
                manifestId = (long)trailer.Rows[0]["ACTIVEID"];
            else
            {
                DataTable definition = DataAccess.Query(@"SELECT D.LOADTYPEID, D.DESTINATIONFACILITYID, D.CUTTIME, COALESCE(LT.CODE, 'ROAD') AS CLASS
FROM PROFILEDEFINITION D LEFT JOIN LOADTYPE LT ON LT.ID = D.LOADTYPEID WHERE D.ID = @p0", door.DefinitionId);
                if (definition.Rows.Count == 0)
                    return Failure("FMA0004", "The door has no load definition.");
                DataRow d = definition.Rows[0];
                // A definition destination of 0 means the door's own facility.
                long destination = (long)d["DESTINATIONFACILITYID"] == 0 ? door.FacilityId : (long)d["DESTINATIONFACILITYID"];
                manifestId = NewManifest(door, door.DefinitionId, (string)d["CLASS"], (long)d["LOADTYPEID"], destination, (string)d["CUTTIME"]);
            }
            // The manifest, trailer and door are linked to each other and set open, whether the
            // manifest was reused or new.
            DataAccess.Execute("UPDATE MANIFEST SET LOCATIONID = @p1, ATDOORDEFINITIONID = @p2, MANIFESTSTATUSCODE = 'O', UPDATETIMESTAMP = @p3 WHERE ID = @p0", manifestId, door.Id, door.DefinitionId, now);
            DataAccess.Execute("UPDATE EQUIPMENT SET MANIFESTID = @p1, LOCATIONID = @p2, UPDATETIMESTAMP = @p3 WHERE UNIT = @p0", door.Unit, manifestId, door.Id, now);
            DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = 'O', MANIFESTID = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0", door.Id, manifestId, now);
            // Count is the SURVEYRESPONSE ID, and Message is the manifest number.
            return new Outcome
            {
                Count = Record(login, r, door, manifestId),
                Message = (string)DataAccess.Scalar("SELECT MANIFESTNUMBER FROM MANIFEST WHERE ID = @p0", manifestId)
            };
        }

        /// <summary>Soft close (to "S") or its reversal (to "O"); count = trailers docked at the facility.</summary>
        static Outcome SoftClose(LoginType login, ActivityRequest r, Door door, string newStatus)
        {
            // A door without a manifest cannot be soft closed or reopened.
            if (door.ManifestId == 0)
                return Failure("FMA0004", "No manifest at the door.");
            string now = DataAccess.Timestamp();
            // newStatus ("S" or "O") is set on both the manifest and the door's activity status.
            DataAccess.Execute("UPDATE MANIFEST SET MANIFESTSTATUSCODE = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0", door.ManifestId, newStatus, now);
            DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0", door.Id, newStatus, now);
            Record(login, r, door, door.ManifestId);
            // Counts every location of the facility holding a unit, not just this door.
            return new Outcome { Count = (int)Count("SELECT COUNT(*) FROM LOCATION WHERE FACILITYID = @p0 AND UNIT <> '*None'", door.FacilityId) };
        }

        /// <summary>
        /// Hard close (P10 "N") or final close (P10 "Y", seal required), or void (P9 "Y", no loaded
        /// bills). A final close with P15 "Y" sends the trailer to the yard. Success: an empty table.
        /// </summary>
        static Outcome HardClose(LoginType login, ActivityRequest r, Door door)
        {
            if (door.ManifestId == 0)
                return Failure("FMA0004", "No Row Found for the Manifest Header.");
            // P9 "Y" voids the manifest, and P10 "Y" makes the close final.
            bool isVoid = r.P9 == "Y", final = r.P10 == "Y";
            long loaded = Count("SELECT COUNT(*) FROM MANIFESTDETAIL WHERE MANIFESTID = @p0 AND DETAILSTATUS = 'L'", door.ManifestId);
            long pending = Active(door.ManifestId);
            // A void needs no loaded bills, a close needs at least one, and bills in active
            // movement refuse either.
            if (isVoid && loaded > 0)
                return Failure("FMA0027", "Manifest has (" + loaded + ") loaded bills and cannot be voided.");
            if (!isVoid && loaded == 0)
                return Failure("FMA0101", "There are no bills on the trailer.");
            if (pending > 0)
                return Failure("FMA0141", "There are (" + pending + ") active bills on the manifest.");
            // The cube rule and the seal are checked only for a close, never for a void.
            if (!isVoid)
            {
                string cube = CubeRefusal(door.ManifestId, loaded);
                if (cube != null)
                    return Failure(cube, "The trailer must be cubed before closing.");
                string seal = (r.Seal ?? "").Trim();
                // Example: Seal " None " trims to "None", upper-cases to "NONE" and gives FMA0121.
                // A hard close accepts any seal.
                if (final && (seal == "" || seal.ToUpperInvariant() == "NONE"))
                    return Failure("FMA0121", "Seal required for Final Close.");
            }

            string now = DataAccess.Timestamp();
            // A void marks the manifest "V" and inactive, empties the trailer, and closes the door
            // without a manifest.
            if (isVoid)
            {
                DataAccess.Execute("UPDATE MANIFEST SET MANIFESTSTATUSCODE = 'V', ISACTIVE = 'N', UPDATETIMESTAMP = @p1 WHERE ID = @p0", door.ManifestId, now);
                DataAccess.Execute("UPDATE EQUIPMENT SET MANIFESTID = 0, LOCALUNITSTATUS = 'EMPTY', UPDATETIMESTAMP = @p1 WHERE UNIT = @p0", door.Unit, now);
                DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = 'C', MANIFESTID = 0, UPDATETIMESTAMP = @p1 WHERE ID = @p0", door.Id, now);
            }
            else
            {
                // A close keeps the manifest active and on the door with the trimmed seal, and
                // marks the trailer LOADED.
                DataAccess.Execute("UPDATE MANIFEST SET MANIFESTSTATUSCODE = 'C', SEAL = @p1, UPDATETIMESTAMP = @p2 WHERE ID = @p0", door.ManifestId, (r.Seal ?? "").Trim(), now);
                DataAccess.Execute("UPDATE EQUIPMENT SET LOCALUNITSTATUS = 'LOADED', UPDATETIMESTAMP = @p1 WHERE UNIT = @p0", door.Unit, now);
                DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = 'C', UPDATETIMESTAMP = @p1 WHERE ID = @p0", door.Id, now);
            }
            // P15 counts only with a final close. The trailer then leaves the door: the trailer
            // and manifest lose the location, and the door is emptied to '*None' with no activity
            // status.
            if (final && r.P15 == "Y")
            {
                DataAccess.Execute("UPDATE EQUIPMENT SET LOCATIONID = 0 WHERE UNIT = @p0", door.Unit);
                DataAccess.Execute("UPDATE MANIFEST SET LOCATIONID = 0, ATDOORDEFINITIONID = 0 WHERE ID = @p0", door.ManifestId);
                DataAccess.Execute("UPDATE LOCATION SET UNIT = '*None', MANIFESTID = 0, ACTIVITYSTATUSCODE = NULL WHERE ID = @p0", door.Id);
            }
            Record(login, r, door, door.ManifestId);
            // Success here is an empty table, unlike the null other actions return.
            return new Outcome { Table = new DataTable() };
        }

        /// <summary>
        /// The checks before a hard close. Any non-null table lets the page go on; on success it is
        /// empty with status "N", and the flags tell whether the load may span trailers (ROAD), holds
        /// hazmat, and may still take freight (door open, not soft closed).
        /// </summary>
        public static DataTable ValidHardClose(LoginType login, ref string status, long locationId, ref string isMultiTrailerAllowed, ref string isHazmat, ref string canAddFreight)
        {
            // The three flags start at "N", so every refusal returns them as "N".
            isMultiTrailerAllowed = "N";
            isHazmat = "N";
            canAddFreight = "N";
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // The inner join to MANIFEST means a door without a manifest gives FMA0004.
            DataTable rows = DataAccess.Query(@"SELECT L.UNIT, L.ACTIVITYSTATUSCODE, M.ID, M.MANIFESTCLASS, E.LOCATIONID AS TRAILERLOCATIONID
FROM LOCATION L JOIN MANIFEST M ON M.ID = L.MANIFESTID LEFT JOIN EQUIPMENT E ON E.UNIT = L.UNIT WHERE L.ID = @p0", locationId);
            if (rows.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "No Row Found for the Manifest Header.");
            DataRow row = rows.Rows[0];
            long manifestId = (long)row["ID"];
            if (Active(manifestId) > 0)
                return DataAccess.Error(out status, "FMA0108", "Cannot Close Trailer with Active Bill Movement.");
            // The trailer's recorded location must be this door. A trailer with no location, or
            // with another one, gives FMA0027.
            if (row["TRAILERLOCATIONID"] == DBNull.Value || (long)row["TRAILERLOCATIONID"] != locationId)
                return DataAccess.Error(out status, "FMA0027", "Transport Door is Different from the Trailer Status.");
            // Applies the same cube rule as HardClose, using the count of loaded bills.
            string cube = CubeRefusal(manifestId, Count("SELECT COUNT(*) FROM MANIFESTDETAIL WHERE MANIFESTID = @p0 AND DETAILSTATUS = 'L'", manifestId));
            if (cube != null)
                return DataAccess.Error(out status, cube, "The trailer must be cubed before closing.");
            // Multi-trailer is "Y" only for ROAD manifests, hazmat is "Y" when any loaded bill is
            // hazmat, and add-freight is "Y" only while the door is open ("O").
            isMultiTrailerAllowed = Convert.ToString(row["MANIFESTCLASS"]) == "ROAD" ? "Y" : "N";
            isHazmat = Count(@"SELECT COUNT(*) FROM MANIFESTDETAIL D JOIN BILL B ON B.ID = D.BILLID
WHERE D.MANIFESTID = @p0 AND D.DETAILSTATUS = 'L' AND B.ISHAZMAT = 'Y'", manifestId) > 0 ? "Y" : "N";
            canAddFreight = Convert.ToString(row["ACTIVITYSTATUSCODE"]) == "O" ? "Y" : "N";
            status = "N";
            return new DataTable();
        }

        /// <summary>
        /// The cubing a close needs when the rule MST-CUB-CLS is "Y": FMA0102 never cubed (with
        /// bills), FMA0133 bills changed after the cubing, FMA0134 cube 0 with bills, FMA0135 cube
        /// with no bills. Null when the trailer may close.
        /// </summary>
        static string CubeRefusal(long manifestId, long loaded)
        {
            // With the rule MST-CUB-CLS anything but "Y", no cubing is required.
            if (Convert.ToString(DataAccess.Scalar("SELECT VALUEALPHA FROM RULECODE WHERE LONGCODE = 'MST-CUB-CLS'")) != "Y")
                return null;
            DataTable cube = DataAccess.Query("SELECT TRAILERTOTALCUBE, UPDATETIMESTAMP FROM MANIFESTCUBE WHERE MANIFESTID = @p0", manifestId);
            // With no cube row, only a trailer holding bills is refused.
            if (cube.Rows.Count == 0)
                return loaded > 0 ? "FMA0102" : null;
            // The newest detail timestamp and the cube's are compared as text. A manifest without
            // details gives "" through Convert.ToString, which sorts before any timestamp and
            // never triggers FMA0133.
            string lastActivity = Convert.ToString(DataAccess.Scalar("SELECT MAX(UPDATETIMESTAMP) FROM MANIFESTDETAIL WHERE MANIFESTID = @p0", manifestId));
            if (string.CompareOrdinal(lastActivity, (string)cube.Rows[0]["UPDATETIMESTAMP"]) > 0)
                return "FMA0133";
            // Example: cube 0 with 5 loaded bills gives FMA0134, and cube 120 with 0 bills gives
            // FMA0135.
            long total = (long)cube.Rows[0]["TRAILERTOTALCUBE"];
            if (total == 0 && loaded > 0)
                return "FMA0134";
            if (total > 0 && loaded == 0)
                return "FMA0135";
            return null;
        }

        /// <summary>
        /// Central dispatch's answer for a road trailer set up at this facility (TRAILERSETUP stands in for
        /// the remote system): FMA9995 when no setup is held (the pages retry, then refuse to open), "2"
        /// setup for another destination (destinationDock = its facility number), else the setup's status
        /// ("A" complete, "1" validated, "0" not set up, "E" failed).
        /// </summary>
        public static DataTable ConfirmTrailerSetup(LoginType login, ref string status, int facilityNumber, string trailer, int destinationFacility, ref string setupResponse, ref int destinationDock)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Facility numbers are compared as integers, so a stored "012" matches facilityNumber
            // 12. The trailer text is trimmed.
            DataTable setup = DataAccess.Query(@"SELECT S.SETUPSTATUS, CAST(D.FACILITYNUMBER AS INTEGER) AS DESTINATIONNUMBER
FROM TRAILERSETUP S JOIN FACILITY F ON F.ID = S.FACILITYID JOIN FACILITY D ON D.ID = S.DESTINATIONFACILITYID
WHERE S.UNIT = @p0 AND CAST(F.FACILITYNUMBER AS INTEGER) = @p1", (trailer ?? "").Trim(), facilityNumber);
            if (setup.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA9995", "Trailer " + trailer + " has no setup from central dispatch.");
            status = "N";
            // A setup for another destination answers "2" and that facility's number, whatever its
            // status. destinationDock is touched only in this case.
            int destination = Convert.ToInt32(setup.Rows[0]["DESTINATIONNUMBER"]);
            if (destination != destinationFacility)
            {
                setupResponse = "2";
                destinationDock = destination;
                return null;
            }
            // Otherwise the stored setup status is passed back as it stands. The method returns
            // null, not a table, on success.
            setupResponse = (string)setup.Rows[0]["SETUPSTATUS"];
            return null;
        }

        /// <summary>A city trailer is valid ("1") when it is at this facility and not out on PUD; "0" otherwise; FMA9995 unknown.</summary>
        public static DataTable ConfirmCityTrailerFromDock(LoginType login, ref string status, int facilityNumber, string trailer, ref string setupResponse)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable unit = DataAccess.Query(@"SELECT E.LOCALUNITSTATUS, CAST(F.FACILITYNUMBER AS INTEGER) AS FACILITYNUMBER
FROM EQUIPMENT E LEFT JOIN FACILITY F ON F.ID = E.CURRENTFACILITYID WHERE E.UNIT = @p0", (trailer ?? "").Trim());
            if (unit.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA9995", "Trailer " + trailer + " is not known to central dispatch.");
            status = "N";
            // The answer is "0" when the trailer has no current facility, is at another facility,
            // or is in PUD status.
            if (unit.Rows[0]["FACILITYNUMBER"] == DBNull.Value || Convert.ToInt32(unit.Rows[0]["FACILITYNUMBER"]) != facilityNumber
                || (string)unit.Rows[0]["LOCALUNITSTATUS"] == "PUD")
                setupResponse = "0";
            else
                setupResponse = "1";
            return null;
        }

        /// <summary>A rule's value (numeric, else alpha) in both value arguments; flag "Y" when there is none.</summary>
        public static void GetRuleCode(LoginType login, ref string flag, string ruleCode, ref string value, ref string sameValue)
        {
            // An invalid session yields an empty table, so flag is "Y" as for a missing rule, and
            // no error table is built.
            DataTable rule = DataAccess.ValidSession(login)
                ? DataAccess.Query("SELECT COALESCE(CAST(VALUENUMERIC AS TEXT), VALUEALPHA) AS VALUE FROM RULECODE WHERE LONGCODE = @p0", ruleCode)
                : new DataTable();
            // The numeric value as text wins over the alpha one. When both are null, flag is "Y"
            // and value and sameValue are left unchanged.
            if (rule.Rows.Count == 0 || rule.Rows[0]["VALUE"] == DBNull.Value)
            {
                flag = "Y";
                return;
            }
            flag = "N";
            value = (string)rule.Rows[0]["VALUE"];
            sameValue = value;
        }

        public static DataTable GetRuleCodeValuesBySet(LoginType login, ref string error, string ruleSet)
        {
            // The status travels in the error argument. Only the alpha values are returned.
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out error);
            DataTable rules = DataAccess.Query("SELECT LONGCODE, VALUEALPHA FROM RULECODE WHERE RULESET = @p0 ORDER BY LONGCODE", ruleSet);
            if (rules.Rows.Count == 0)
                return DataAccess.Error(out error, "FMA0007", "No rules in set " + ruleSet + ".");
            error = "N";
            return rules;
        }

        /// <summary>
        /// Trailers for a LOAD or STRIP definition (paged): those at or owned by the facility, or any
        /// whose number starts with the trailer text, filtered by unit status and category ("*" all).
        /// Flags: unit status unfit for the step, trailer at another facility, several live manifests.
        /// </summary>
        public static DataTable GetTrailersByAction(LoginType login, ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int facilityId, string nextStep, string activity, string trailer, string category)
        {
            total = 0;
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Blank or "ALL" turns into "*", which drops that filter in the query.
            string unitStatus = string.IsNullOrWhiteSpace(activity) || activity == "ALL" ? "*" : activity.Trim();
            string unitCategory = string.IsNullOrWhiteSpace(category) || category == "ALL" ? "*" : category.Trim();
            string unit = string.IsNullOrWhiteSpace(trailer) ? "*" : trailer.Trim();
            // A trailer text searches by unit prefix at every facility; for example, "53" finds
            // "5301" and "5377". Without it, trailers at or owned by the facility are listed. Bill
            // and weight totals count only loaded details of a non-zero manifest. statusErrorFlag
            // is "Y" when no UNITSTATUS row pairs the unit status with nextStep.
            // duplicateTrailerFlag is "Y" for more than one active open or soft-closed manifest on
            // the unit.
            DataTable all = DataAccess.Query(@"
SELECT E.MANIFESTID, E.UNIT, E.LOCALUNITSTATUS, COALESCE(CF.DSPNAME, '') AS CURRENTFACILITYDSPNAME,
       CASE WHEN L.ID IS NULL THEN 'YARD' ELSE " + LocationRules.Display("L") + @" END AS LOCATIONDISPLAY,
       (SELECT COUNT(*) FROM MANIFESTDETAIL D WHERE D.MANIFESTID = E.MANIFESTID AND E.MANIFESTID <> 0 AND D.DETAILSTATUS = 'L') AS TOTALBILLSLOADED,
       E.ID AS TRAILERID,
       (SELECT COALESCE(SUM(D.WEIGHT), 0) FROM MANIFESTDETAIL D WHERE D.MANIFESTID = E.MANIFESTID AND E.MANIFESTID <> 0 AND D.DETAILSTATUS = 'L') AS TOTALWEIGHTLOADED,
       COALESCE(M.MANIFESTNUMBER, '') AS MANIFESTNUMBER, COALESCE(M.MANIFESTSTATUSCODE, '') AS LOCALMANIFESTSTATUSCODE,
       COALESCE(M.MANIFESTCLASS, '') AS MANIFESTCLASS,
       CASE WHEN EXISTS (SELECT 1 FROM UNITSTATUS U WHERE U.CODE = E.LOCALUNITSTATUS AND U.DEFINITION = @p1) THEN 'N' ELSE 'Y' END AS statusErrorFlag,
       CASE WHEN E.CURRENTFACILITYID = @p0 THEN 'N' ELSE 'Y' END AS facilityErrorFlag,
       CASE WHEN (SELECT COUNT(*) FROM MANIFEST X WHERE X.UNIT = E.UNIT AND X.ISACTIVE = 'Y' AND X.MANIFESTSTATUSCODE IN ('O', 'S')) > 1
            THEN 'Y' ELSE 'N' END AS duplicateTrailerFlag,
       COALESCE(OWNF.DSPNAME, '') AS OWNERFACILITYDSPNAME
FROM EQUIPMENT E
LEFT JOIN FACILITY CF ON CF.ID = E.CURRENTFACILITYID
LEFT JOIN FACILITY OWNF ON OWNF.ID = E.OWNERFACILITYID
LEFT JOIN LOCATION L ON L.ID = E.LOCATIONID
LEFT JOIN MANIFEST M ON M.ID = E.MANIFESTID
WHERE ((@p4 = '*' AND (E.CURRENTFACILITYID = @p0 OR E.OWNERFACILITYID = @p0)) OR (@p4 <> '*' AND E.UNIT LIKE @p4 || '%'))
  AND (@p2 = '*' OR E.LOCALUNITSTATUS = @p2)
  AND (@p3 = '*' OR E.EQUIPMENTCATEGORY = @p3)", facilityId, nextStep, unitStatus, unitCategory, unit);
            if (all.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No trailers meet your search criteria.");
            status = "N";
            return DataAccess.Page(all, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        static Door LoadDoor(long locationId)
        {
            // Returns null for an unknown ID. The UPDATETIMESTAMP read here is what Change
            // compares with the page's.
            DataTable rows = DataAccess.Query("SELECT ID, FACILITYID, UNIT, MANIFESTID, ATDOORDEFINITIONID, UPDATETIMESTAMP FROM LOCATION WHERE ID = @p0", locationId);
            if (rows.Rows.Count == 0)
                return null;
            DataRow row = rows.Rows[0];
            return new Door
            {
                Id = (long)row["ID"],
                FacilityId = (long)row["FACILITYID"],
                Unit = (string)row["UNIT"],
                ManifestId = (long)row["MANIFESTID"],
                DefinitionId = (long)row["ATDOORDEFINITIONID"],
                Timestamp = (string)row["UPDATETIMESTAMP"]
            };
        }

        /// <summary>The bills still on the trailer (loaded, not unloaded) with their destination.</summary>
        static DataTable Remaining(long manifestId)
        {
            // Only details with status 'L' count as still on board, together with each bill's
            // destination.
            return DataAccess.Query(@"SELECT D.ID, D.ISLOCKED, D.ISLEAVEONBOARD, B.DESTINATIONFACILITYID
FROM MANIFESTDETAIL D JOIN BILL B ON B.ID = D.BILLID WHERE D.MANIFESTID = @p0 AND D.DETAILSTATUS = 'L'", manifestId);
        }

        /// <summary>A new open manifest for the trailer at the door; trap manifests are numbered "VM...".</summary>
        static long NewManifest(Door door, long definitionId, string manifestClass, long loadTypeId, long destinationId, string cutTime)
        {
            string now = DataAccess.Timestamp();
            // The row is inserted under a unique temporary number, then renamed from its own ID.
            // For example, ID 42 of class TRAP becomes "VM000042", and class ROAD becomes
            // "000042". The current facility starts as the origin.
            long id = DataAccess.Insert(@"INSERT INTO MANIFEST (MANIFESTNUMBER, MANIFESTCLASS, LOADTYPEID, ORIGINID, DESTINATIONID, CURRENTID, UNIT,
LOCATIONID, ATDOORDEFINITIONID, MANIFESTSTATUSCODE, ISACTIVE, CUTTIME, UPDATETIMESTAMP)
VALUES (@p0, @p1, @p2, @p3, @p4, @p3, @p5, @p6, @p7, 'O', 'Y', @p8, @p9)",
                "NEW-" + Guid.NewGuid().ToString("N"), manifestClass, loadTypeId, door.FacilityId, destinationId, door.Unit, door.Id, definitionId, cutTime, now);
            DataAccess.Execute("UPDATE MANIFEST SET MANIFESTNUMBER = @p1 WHERE ID = @p0", id, (manifestClass == "TRAP" ? "VM" : "") + id.ToString("D6", CultureInfo.InvariantCulture));
            return id;
        }

        /// <summary>Keeps the activity change with its seal and survey answers; returns the record's ID.</summary>
        static int Record(LoginType login, ActivityRequest r, Door door, long manifestId)
        {
            // Seal and reason are trimmed, with null stored as "". The new row's ID is returned as
            // int.
            return (int)DataAccess.Insert(@"INSERT INTO SURVEYRESPONSE (ACTIONCODE, LOCATIONID, MANIFESTID, UNIT, SEAL, SEALREASONCODE,
MANIFESTTRANSACTIONID, RESPONSEXML, PROFILEID, CREATETIMESTAMP) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                r.ActionCode, door.Id, manifestId, door.Unit, (r.Seal ?? "").Trim(), (r.SealReasonCode ?? "").Trim(),
                r.ManifestTransactionId, r.ResponseXml ?? "", login.ProfileID, DataAccess.Timestamp());
        }

        /// <summary>A cut time typed "H:M" as HH:mm.</summary>
        static string CutTime(string text)
        {
            // Example: "7:5" becomes "07:05". Text such as "7", "ab:10" or null becomes "00:00".
            string[] parts = (text ?? "").Split(':');
            int hours, minutes;
            if (parts.Length == 2 && int.TryParse(parts[0], out hours) && int.TryParse(parts[1], out minutes))
                return hours.ToString("D2", CultureInfo.InvariantCulture) + ":" + minutes.ToString("D2", CultureInfo.InvariantCulture);
            return "00:00";
        }

        /// <summary>Bills of the manifest in active movement (ManifestService.ActiveBill, the Active tab's list).</summary>
        static long Active(long manifestId)
        {
            // The active-movement condition is SQL text taken from ManifestService and appended to
            // the WHERE clause.
            return Count("SELECT COUNT(*) FROM MANIFESTDETAIL D WHERE D.MANIFESTID = @p0 AND " + ManifestService.ActiveBill, manifestId);
        }

        static long Count(string sql, params object[] args)
        {
            // A null scalar counts as 0.
            return Convert.ToInt64(DataAccess.Scalar(sql, args) ?? 0L);
        }

        /// <summary>The error table of ChangeTrailerActivity; the flip page reads DESCRIPTION too.</summary>
        static DataTable Fail(out string status, string code, string help)
        {
            // Adds DESCRIPTION holding the help text to the first row of the table
            // DataAccess.Error builds.
            DataTable table = DataAccess.Error(out status, code, help);
            table.Columns.Add("DESCRIPTION", typeof(string));
            table.Rows[0]["DESCRIPTION"] = help;
            return table;
        }

        /// <summary>
        /// Wraps Fail for handlers. The optional count carries the bill count a page shows with the
        /// refusal.
        /// </summary>
        static Outcome Failure(string code, string help, int count = 0)
        {
            string status;
            return new Outcome { Table = Fail(out status, code, help), Status = status, Count = count };
        }
    }
}
