/*
 * Tests the dock and door screens through LocationPresenter, DoorPresenter and TemplatePresenter,
 * with one case each for SurveyPresenter and ManifestPresenter. The seed has three doors at
 * facility 10, one at facility 20, two trailers and two pending bills. Helpers insert stack
 * definitions, put a trailer on a door and read single values, so each test sets up just its door
 * state and then checks the status, the FMA code or the changed rows. Writes that check
 * concurrency take the row's UPDATETIMESTAMP text. Status N means success, W success with a help
 * message, and Y refused.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Tests
{
    /// <summary>The dock view, the definition editor, trailer force, flip and the login's reference lists.</summary>
    public class LocationTests : TestDatabase
    {
        /// <summary>
        /// Timestamp written on every seeded row. A call passing it only succeeds while that row
        /// has not been rewritten.
        /// </summary>
        const string T0 = "2026-12-13-06.00.00.000000";
        readonly LocationPresenter location;
        readonly DoorPresenter door;
        readonly TemplatePresenter template;
        /// <summary>
        /// Shared ref targets for the presenter calls. xUnit creates a new instance for each test,
        /// so they start fresh every time.
        /// </summary>
        string status = "";
        int total;

        public LocationTests()
        {
            location = new LocationPresenter(View);
            door = new DoorPresenter(View);
            template = new TemplatePresenter(View);
            // Trailer 530101 (equipment 1) is an empty 53-footer free for a door. Trailer 530102
            // (equipment 2) is a loaded 48-footer on manifest 5, inbound from 20. Bill 1 is
            // priority and bill 2 time critical, both bound from 10 to 20. Template 1 is the
            // linehaul load to 20, and template 2 the local city load.
            DataAccess.Execute(@"
INSERT INTO LOADTYPE VALUES (1, 'ROAD', 'Road', 'Road Load', 1), (2, 'CITY', 'City', 'City Load', 2);
INSERT INTO TRAILERTYPE VALUES (1, 'VAN', 'Dry Van', 'VAN');
INSERT INTO TEMPLATESCOPE VALUES ('LOCAL', 'Local', 1), ('LINEHAUL', 'Linehaul', 2), ('BOTH', 'Both', 3);
INSERT INTO LOCALMANIFESTTYPE VALUES (1, 'P&D');
INSERT INTO EQUIPMENTCATEGORY VALUES ('TRL', 'Trailer');
INSERT INTO UNITSTATUS VALUES ('ALL', 'All', 'LOAD', 0), ('EMPTY', 'Empty', 'LOAD', 1), ('ALL', 'All', 'STRIP', 0);
INSERT INTO TEMPLATEHEADER VALUES (1, 10, 'SHV ROAD', 'Shelbyville road', 'LINEHAUL', 1, 'LOAD', 20, 'H', 0, 1, '18:00'),
    (2, 10, 'SHV CITY', 'Shelbyville city', 'LOCAL', 2, 'LOAD', 20, '', 1, 1, '17:00');
INSERT INTO LOCATION (ID, FACILITYID, LOCATIONNUMBER, DOORORBAY, UPDATETIMESTAMP) VALUES
    (1001, 10, 1, 'D', @p0), (1002, 10, 2, 'D', @p0), (1003, 10, 3, 'D', @p0), (2001, 20, 1, 'D', @p0);
INSERT INTO EQUIPMENT (ID, UNIT, EQUIPMENTCATEGORY, TRAILERTYPEID, TRAILERLENGTH, CURRENTFACILITYID, OWNERFACILITYID, LOCALUNITSTATUS, MANIFESTID, UPDATETIMESTAMP)
    VALUES (1, '530101', 'TRL', 1, 53, 10, 10, 'EMPTY', 0, @p0), (2, '530102', 'TRL', 1, 48, 10, 10, 'LOADED', 5, @p0);
INSERT INTO MANIFEST (ID, MANIFESTNUMBER, ORIGINID, DESTINATIONID, CURRENTID, UNIT, UPDATETIMESTAMP) VALUES (5, '100005', 20, 10, 10, '530102', @p0);
INSERT INTO BILL (ID, BILLNUMBER, ORIGINFACILITYID, DESTINATIONFACILITYID, CURRENTFACILITYID, HANDLINGUNITS, WEIGHT, ISPRIORITY, ISTIMECRITICAL, DUEDATETIME, UPDATETIMESTAMP)
    VALUES (1, '0420000001', 10, 20, 10, 3, 500, 'Y', 'N', @p0, @p0), (2, '0420000002', 10, 20, 10, 2, 200, 'N', 'Y', @p0, @p0);", T0);
        }

        /// <summary>A stack slot; LOAD slots take template 1 (to facility 20).</summary>
        static long Def(long loc, int pos, string action, string unit, string status = "A")
        {
            // Parameters are positional. A LOAD slot gets template 1 and destination 20, any other
            // action template 0 and destination 0. USEDISPLAY is the action plus the position,
            // such as LOAD0, or empty for a blank action. The value returned is used as the new
            // definition's ID.
            return DataAccess.Insert(@"INSERT INTO PROFILEDEFINITION (LOCATIONID, STACKPOSITION, DEFINITIONACTION, DEFINITIONSTATUS, LOADTYPEID, TEMPLATEHEADERID,
                USEDISPLAY, UNIT, DESTINATIONFACILITYID, UPDATETIMESTAMP) VALUES (@p0, @p1, @p2, @p3, 1, @p4, @p5, @p6, @p7, @p8)",
                loc, pos, action, status, action == "LOAD" ? 1 : 0, action == "" ? "" : action + pos, unit, action == "LOAD" ? 20 : 0, T0);
        }

        static void SetDoor(long id, string activity, string status, string unit, long definition, long manifest = 0)
        {
            DataAccess.Execute("UPDATE LOCATION SET LOCATIONACTIVITYCODE = @p1, ACTIVITYSTATUSCODE = @p2, UNIT = @p3, ATDOORDEFINITIONID = @p4, MANIFESTID = @p5 WHERE ID = @p0",
                id, activity, status, unit, definition, manifest);
            // *None marks a door with no trailer. Otherwise the trailer's equipment row is pointed
            // at this door so that the door and the trailer agree.
            if (unit != "*None")
                DataAccess.Execute("UPDATE EQUIPMENT SET LOCATIONID = @p0 WHERE UNIT = @p1", id, unit);
        }

        static object Value(string sql, params object[] args)
        {
            return DataAccess.Scalar(sql, args);
        }

        /// <summary>
        /// Reads the door's current stamp, which is needed once a move has rewritten the row and T0
        /// no longer matches.
        /// </summary>
        static string Ts(long id)
        {
            return (string)Value("SELECT UPDATETIMESTAMP FROM LOCATION WHERE ID = @p0", id);
        }

        [Fact]
        public void DockListShowsTotalsFiltersAndPages()
        {
            // Door 1001 is a pending load with trailer 530101 and manifest 5, on which bill 1 is
            // loaded. Bill 2 is still pending for facility 20.
            long def = Def(1001, 0, "LOAD", "530101");
            SetDoor(1001, "LOAD", "P", "530101", def, 5);
            DataAccess.Execute("INSERT INTO MANIFESTDETAIL (MANIFESTID, BILLID, DETAILSTATUS, HANDLINGUNITS, WEIGHT, UPDATETIMESTAMP) VALUES (5, 1, 'L', 3, 500, @p0)", T0);

            // Loaded totals come from the detail: 1 bill, 3 units, 500. Pending totals come from
            // bill 2: 1 bill, 2 units, 200. One bill is attracted, and bills 1 and 2 supply the
            // one priority count and the one time-critical count.
            DataTable page = location.getLocations(ref status, 1, 8, "LOCATIONDISPLAY", "ASC", ref total, 10, "*", "*", "*", "*", 0, "", "*", "*", "*");
            Assert.Equal("N", status);
            Assert.Equal(3, total);
            DataRow row = page.Rows[0];
            Assert.Equal("001-TLR", row["LOCATIONDISPLAY"]);
            Assert.Equal(("TBL", "530101", "LOAD0"), (row["DOORSTATUS"], row["UNIT"], row["USEDISPLAY"]));
            Assert.Equal(new long[] { 1, 3, 500, 1, 2, 200, 1, 1, 1 }, new[] { "TOTALBILLSLOADED", "TOTALHUSLOADED", "TOTALWEIGHTLOADED", "TOTALBILLSPENDING",
                "TOTALHUSPENDING", "TOTALWEIGHTPENDING", "BILLSATTRACTED", "PRIORITYBILLCOUNT", "TIMECRITICALBILLCOUNT" }.Select(c => (long)row[c]));
            // Visibility helper columns are not part of the returned table.
            Assert.False(page.Columns.Contains("ISVISIBLE"));

            // Asks for two rows starting from the third. With three doors only one row comes back,
            // while the total still counts all three.
            Assert.Single(location.getLocations(ref status, 3, 2, "LOCATIONDISPLAY", "ASC", ref total, 10, "*", "*", "*", "*", 0, "", "*", "*", "*").Rows);
            Assert.Equal(3, total);
            // Filtering by door type and number finds door 002, which has nothing on it and reads
            // Vacant.
            Assert.Equal("Vacant", location.getLocations(ref status, 1, 8, "ID", "ASC", ref total, 10, "*", "*", "D", "002", 0, "", "*", "*", "*").Rows[0]["DOORSTATUS"]);
            // Activity, door status, pending status and the partial trailer filter 530 together
            // narrow the list to door 1001.
            Assert.Equal(1001L, location.getLocations(ref status, 1, 8, "ID", "ASC", ref total, 10, "*", "*", "*", "*", 2, "LOAD", "TBL", "P", "530").Rows[0]["ID"]);
            // A filter value that no door meets gives FMA0007 instead of an empty page.
            Assert.Equal("FMA0007", Code(location.getLocations(ref status, 1, 8, "ID", "ASC", ref total, 10, "Y", "*", "*", "*", 0, "", "*", "*", "*")));
        }

        [Fact]
        public void ProfileListShowsStackedDefinitions()
        {
            long def = Def(1001, 0, "LOAD", "");
            Def(1001, 1, "STRIP", "530102");
            SetDoor(1001, "LOAD", null, "*None", def);

            // Each stack position becomes its own set of columns ending in _0, _1 or _2. Door 1001
            // has LOAD at 0, STRIP with 530102 at 1, and nothing at 2.
            DataTable page = location.getLocationsWithProfileDefinitions(ref status, 1, 8, "LOCATIONDISPLAY", "ASC", ref total, 10, "", "D", "*", 3, "*", "*");
            Assert.Equal(("N", 1), (status, total));
            DataRow row = page.Rows[0];
            Assert.Equal(("001-TLR", "LOAD0", "STRIP", "530102", ""), (row["LOCATIONDISPLAY"], row["USEDISPLAY_0"], row["DEFINITIONACTION_1"], row["UNIT_1"], row["USEDISPLAY_2"]));
            Assert.False(page.Columns.Contains("UNIT_0_VISIBLE"));
        }

        [Fact]
        public void AnEmptyPositionOpensInTheEditorByItsID()
        {
            // Door 1001 has no definitions inserted, yet position 1 still carries an ID. The
            // editor opens it with its own stamp, so a blank slot can be edited.
            DataRow row = location.getLocationsWithProfileDefinitions(ref status, 1, 8, "LOCATIONDISPLAY", "ASC", ref total, 10, "", "D", "*", 0, "*", "*").Rows[0];
            Assert.Equal(("001-TLR", ""), (row["LOCATIONDISPLAY"], row["DEFINITIONACTION_1"]));
            DataRow slot = door.GetProfileDefinitionMM(ref status, row["DEFINITIONID_1"].ToString()).Rows[0];
            Assert.Equal(("N", 1L), (status, slot["STACKPOSITION"]));
            Assert.NotEqual("", slot["CHARUPDATETIMESTAMP"]);
        }

        [Fact]
        public void NoTemplateChosenIsNoError()
        {
            // Template 0 means none was picked. It is answered with no rows and status N.
            Assert.Equal((0, "N"), (door.GetTemplateHeaderMM(ref status, 0).Rows.Count, status));
        }

        string[] Options(long id)
        {
            string definitionsActive = "", trailerOnDoor = "", definitionHeld = "", definitionInLoadStatus = "", alertAttached = "",
                weightEntered = "", trailerLoaded = "", canBeReversed = "", returnStatus = "";
            // Only the first column of each option row is kept, and the ref outputs are not
            // checked.
            DataTable table = door.GetDoorOptions(ref status, id.ToString(), ref definitionsActive, ref trailerOnDoor, ref definitionHeld,
                ref definitionInLoadStatus, ref alertAttached, ref weightEntered, ref trailerLoaded, ref canBeReversed, ref returnStatus);
            Assert.Equal("N", status);
            return table.Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();
        }

        [Fact]
        public void DoorOptionsFollowTheDoorState()
        {
            SetDoor(1001, "LOAD", "P", "530101", Def(1001, 0, "LOAD", "530101"));
            SetDoor(1002, "STRIP", null, "*None", Def(1002, 0, "STRIP", "530102"));
            DataAccess.Execute("UPDATE LOCATION SET ISHELD = 'Y' WHERE ID = 1003");

            // A pending load door with a trailer offers Return Trailer To Yard, a strip door
            // without one offers Bring Trailer To Dock, and a held door offers nothing.
            Assert.Equal(new[] { "Return Trailer To Yard", "Transfer Door Definition", "Define", "Hold" }, Options(1001));
            Assert.Equal(new[] { "Bring Trailer To Dock", "Transfer Door Definition", "Define", "Hold" }, Options(1002));
            Assert.Empty(Options(1003));
        }

        [Fact]
        public void TrailerMovesBetweenYardAndDoor()
        {
            long def = Def(1001, 0, "STRIP", "530102");
            // The strip definition at 1001 names trailer 530102 while the door itself is still
            // empty.
            SetDoor(1001, "STRIP", null, "*None", def);

            // Bringing the trailer in moves equipment 2 and manifest 5 to door 1001 and puts
            // manifest 5 on the door. The door header then shows the trailer as Pending with the
            // row's new stamp.
            Assert.Null(location.YardToDock(ref status, "001-TLR", T0));
            Assert.Equal("N", status);
            Assert.Equal(1001L, Value("SELECT LOCATIONID FROM EQUIPMENT WHERE ID = 2"));
            Assert.Equal(1001L, Value("SELECT LOCATIONID FROM MANIFEST WHERE ID = 5"));
            DataRow header = location.getLocation(ref status, "1001").Rows[0];
            Assert.Equal(("530102", "Pending", Ts(1001)), (header["UNIT"], header["ACTSTATUSSHORTDESC"], header["CHARUPDATETIMESTAMP"]));
            Assert.Equal(5L, Value("SELECT MANIFESTID FROM LOCATION WHERE ID = 1001"));

            DataRow trailer = location.GetEquipments(ref status, 1, 15, "ID", "ASC", ref total, 10, "530102", 0, "*", "Y").Rows[0];
            Assert.Equal((48L, "LOADED"), (trailer["TRAILERLENGTH"], trailer["LOCALUNITSTATUS"]));

            // The dock view passes the door as it displays it ("001-TLR"). Return keeps the trailer on the definition; a closed
            // trailer sent to the yard leaves it.
            location.ReverseYardToDock(ref status, "001-TLR", Ts(1001));
            Assert.Equal(("N", "*None", "530102"), (status, Value("SELECT UNIT FROM LOCATION WHERE ID = 1001"), Value("SELECT UNIT FROM PROFILEDEFINITION WHERE ID = @p0", def)));
            // From here on the calls pass Ts(1001), because every move rewrites the door row and
            // T0 would be stale.
            location.YardToDock(ref status, "001-TLR", Ts(1001));
            DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = 'C' WHERE ID = 1001");
            location.DockToYard(ref status, "001-TLR", Ts(1001), "N");
            Assert.Equal(("N", "", 0L), (status, Value("SELECT UNIT FROM PROFILEDEFINITION WHERE ID = @p0", def), Value("SELECT LOCATIONID FROM EQUIPMENT WHERE ID = 2")));
        }

        [Fact]
        public void MovesRefuseStaleUnknownOpenAndSessionless()
        {
            SetDoor(1001, "STRIP", "O", "530102", Def(1001, 0, "STRIP", "530102"));
            // A stale stamp is refused even on an open door, and door 099 does not exist
            // (FMA0035).
            Assert.Equal("FMA0002", Code(location.DockToYard(ref status, "001", "2026-12-13-05.00.00.000000", "N")));
            Assert.Equal("FMA0035", Code(location.YardToDock(ref status, "099", T0)));
            // With the current stamp every move on an open door is refused (FMA0027). The short
            // form 001 is accepted just like 001-TLR.
            Assert.Equal("FMA0027", Code(location.DockToYard(ref status, "001", T0, "N")));
            Assert.Equal("FMA0027", Code(location.ReverseYardToDock(ref status, "001", T0)));
            Assert.Equal("FMA0027", Code(location.YardToDock(ref status, "001", T0)));
            // Replacing the session ID makes the next move fail with FMA0003 and status Y.
            View.objLoginType.Sessionid = "gone";
            Assert.Equal(("FMA0003", "Y"), (Code(location.YardToDock(ref status, "001", T0)), status));
        }

        [Fact]
        public void DefineALoadBringTheTrailerAndFindItToOpen()
        {
            // Asks for three rows from position 0. Door 001 has no inserted definitions yet still
            // returns three stack rows, each with ID as its first column.
            DataTable stack = door.getProfileDefinitionByDoor(ref status, 0, 3, "stackposition", "ASC", ref total, "001", "D", "*", "*");
            Assert.Equal(("N", 3, 3, "ID"), (status, total, stack.Rows.Count, stack.Columns[0].ColumnName));
            Assert.False(stack.Columns.Contains("ISUPVISIBLE"));
            string id = stack.Rows[0][0].ToString();
            DataRow def = door.GetProfileDefinitionMM(ref status, id).Rows[0];
            // Template 1 gives its load type, destination 0077 (facility 20), its trailer type and
            // a local manifest type of 0.
            DataRow tmpl = door.GetTemplateHeaderMM(ref status, 1).Rows[0];
            Assert.Equal(("SHV ROAD", "ROAD", "0077", "VAN", 0), (tmpl["SHORTDESCRIPTION"], tmpl["LOADTYPECODE"], tmpl["DestinationFacility"], tmpl["TRAILERTYPESHORTDESC"], tmpl["localManifestTypeId"]));

            // Saving a LOAD on the first slot with template 1 and trailer 530101 succeeds with a
            // warning that the door can be opened. After that the door uses the load form.
            DataTable result = door.UpdateProfileDefinitionMM(ref status, def["CHARUPDATETIMESTAMP"].ToString(), Convert.ToInt64(id), 0, "LOAD", def["DEFINITIONSTATUS"].ToString(),
                1, "", 1, 1, 0, 0, "18:00", "12/14/2026", "SHV ROAD", "N", 0, "Y", "Y", "0001-01-01", "530101");
            Assert.Equal("W", status);
            Assert.Contains("can be opened", result.Rows[0]["HELPMESSAGE"].ToString());
            string format = "";
            door.GetDefinitionFormat(ref status, "1001", ref format);
            Assert.Equal("LoadForm", format);

            // The open-load list now holds door 1001, showing number 001.0, the trailer, the
            // template's short name as display, the 53-foot length from equipment 1, and the new
            // definition ID.
            DataRow open = location.getFacilityLocationsForActivity(ref status, 1, 1000, "LOCATIONNUMBER", "ASC", ref total, 10, "D", "MS-OPN-LOD-TLR").Rows[0];
            Assert.Equal(("N", 1001L, "530101", "001.0", "SHV ROAD", 53L, Convert.ToInt64(id)), (status, open.Field<long>("ID"), open.Field<string>("UNIT"),
                open.Field<string>("LocationNumber"), open.Field<string>("USEDISPLAY"), open.Field<long>("TRAILERLENGTH"), open.Field<long>("ATDOORDEFINITIONID")));
            // The text stamp and the typed stamp must describe the same instant.
            Assert.Equal(DataAccess.ParseTimestamp(open.Field<string>("CHARUPDATETIMESTAMP")), open.Field<DateTime>("UPDATETIMESTAMP"));
            // No door is set up for opening an unload, so that activity gives FMA0007.
            Assert.Equal("FMA0007", Code(location.getFacilityLocationsForActivity(ref status, 1, 1000, "LOCATIONNUMBER", "ASC", ref total, 10, "D", "MS-OPN-UNL-TLR")));

            string flip = "";
            // The summary for door 001 shows no flip, the trailer, the template name, destination
            // 0077 and class ROAD. The same number asked as a bay does not exist (FMA0035).
            DataRow summary = location.getLocationSummary(ref status, 10, "D", "001", ref flip).Rows[0];
            Assert.Equal(("N", "N", "530101", "SHV ROAD", "0077", "ROAD"), (status, flip, summary["UNIT"], summary["USEDISPLAY"], summary["DESTINATIONFACILITY"], summary["MANIFESTCLASS"]));
            Assert.Equal("FMA0035", Code(location.getLocationSummary(ref status, 10, "B", "001", ref flip)));
        }

        [Fact]
        public void DefinitionRefusesStaleUnknownOrBusyTrailerAndMissingTemplate()
        {
            // A pending blank slot at 1001 waits to be defined, while door 1002 already holds
            // trailer 530102 on a pending strip.
            long id = Def(1001, 0, "", "", "P");
            SetDoor(1002, "STRIP", "P", "530102", Def(1002, 0, "STRIP", "530102"));
            // Fixes every argument except the stamp, action, template and trailer.
            DataTable Save(string ts, string action, int templateId, string trailer) => door.UpdateProfileDefinitionMM(ref status, ts, id, 0, action, "P", 1, "", templateId, 1, 0, 0,
                "18:00", "12/14/2026", "", "N", 0, "N", "N", "0001-01-01", trailer);

            // These saves are refused: an old stamp (FMA0002), unknown trailer 999999 (FMA0027),
            // trailer 530102 because it is busy (its door 002-TLR is named in the help text), and
            // a LOAD with template 7, which is not seeded (FMA0027).
            Assert.Equal("FMA0002", Code(Save("2026-12-13-05.00.00.000000", "STRIP", 0, "530101")));
            Assert.Equal("FMA0027", Code(Save(T0, "STRIP", 0, "999999")));
            Assert.Contains("002-TLR", Save(T0, "STRIP", 0, "530102").Rows[0]["HELPMESSAGE"].ToString());
            Assert.Equal("FMA0027", Code(Save(T0, "LOAD", 7, "")));
            // A strip with the free trailer returns null, sets door 1001 to STRIP and makes the
            // definition active.
            Assert.Null(Save(T0, "STRIP", 0, "530101"));
            Assert.Equal(("N", "STRIP", "A"), (status, Value("SELECT LOCATIONACTIVITYCODE FROM LOCATION WHERE ID = 1001"), Value("SELECT DEFINITIONSTATUS FROM PROFILEDEFINITION WHERE ID = @p0", id)));
        }

        [Fact]
        public void TemplateCopiedFromTheTrailersLoadDefinition()
        {
            // Trailer 530101 gets a LOAD definition at 1002 with template 2, so that template can
            // be copied from it.
            DataAccess.Execute("INSERT INTO PROFILEDEFINITION (LOCATIONID, STACKPOSITION, DEFINITIONACTION, TEMPLATEHEADERID, UNIT, UPDATETIMESTAMP) VALUES (1002, 0, 'LOAD', 2, '530101', @p0)", T0);
            DataRow row = door.GetCopyTemplateByTrailer(ref status, "530101").Rows[0];
            Assert.Equal(("N", 2L, "CITY", "P&D", 1), (status, row["ID"], row["LOADTYPECODE"], row["LOCALMANIFESTTYPESHORTDESC"], row["localManifestTypeId"]));
            // Trailer 530102 has no load definition, which gives FMA0004.
            Assert.Equal("FMA0004", Code(door.GetCopyTemplateByTrailer(ref status, "530102")));
        }

        [Fact]
        public void FlipAnOpenUnloadTrailerToALoad()
        {
            // Door 1001 is an open strip of manifest 5, which came from 20, and bill 1 on it is
            // marked to leave on board.
            long def = Def(1001, 0, "STRIP", "530102");
            SetDoor(1001, "STRIP", "O", "530102", def, 5);
            DataAccess.Execute("INSERT INTO MANIFESTDETAIL (MANIFESTID, BILLID, ISLEAVEONBOARD, UPDATETIMESTAMP) VALUES (5, 1, 'Y', @p0)", T0);
            DataRow header = template.GetTemplateHeader(ref status, "1").Rows[0];
            Assert.Equal(("SHV ROAD", "0077", "LOAD", "H"), (header["SHORTDESCRIPTION"], header["DESTINATIONFACILITY"], header["LOCATIONACTIVITYCODE"], header["FLAGSSUMMARY"]));
            Assert.Equal("530102", template.getProfileDefinition(ref status, def).Rows[0]["PROFILEDEFSUNIT"]);

            // The stamp x matches nothing and is refused as stale.
            Assert.Equal("FMA0002", Code(template.submitflipUnloadTrailerMM(ref status, "001", "1", "N", "N", DateTime.MinValue, "x", new DateTime(2026, 12, 14), "18:00")));
            // Flipping with the seeded stamp turns door 1001 into a pending LOAD and reverses
            // manifest 5 to run from 10 to 20 as class ROAD, with a warning that names template
            // SHV ROAD.
            DataTable result = template.submitflipUnloadTrailerMM(ref status, "001", "1", "N", "N", DateTime.MinValue, T0, new DateTime(2026, 12, 14), "18:00");
            Assert.Equal("W", status);
            Assert.Contains("SHV ROAD", result.Rows[0]["HELPMESSAGE"].ToString());
            Assert.Equal(("LOAD", "P", "20 10 ROAD"), (Value("SELECT LOCATIONACTIVITYCODE FROM LOCATION WHERE ID = 1001"), Value("SELECT ACTIVITYSTATUSCODE FROM LOCATION WHERE ID = 1001"),
                Value("SELECT DESTINATIONID || ' ' || ORIGINID || ' ' || MANIFESTCLASS FROM MANIFEST WHERE ID = 5")));
            string flip = "";
            DataRow summary = location.getLocationSummary(ref status, 10, "D", "001", ref flip).Rows[0];
            Assert.Equal(("Y", "G", 1L, 0L), (flip, summary["FLAGCLASSCODE3"], summary["FLAGCLASSCOUNT3"], summary["FLAGCLASSCOUNT1"]));
            // A second flip, even with the current stamp, is refused because the door is no longer
            // an unload.
            Assert.Equal("FMA0027", Code(template.submitflipUnloadTrailerMM(ref status, "001", "1", "N", "Y", DateTime.MinValue, Ts(1001), DateTime.Today, "18:00")));
        }

        string Xml(params long[] ids)
        {
            // Builds the reorder document in the order given, each position carrying its
            // definition's current stamp. The argument order therefore becomes the new stack
            // order.
            return "<StackPositions>" + string.Concat(ids.Select(id => "<StackPosition> <id>" + id + "</id><updateTimestamp>"
                + Value("SELECT UPDATETIMESTAMP FROM PROFILEDEFINITION WHERE ID = @p0", id) + "</updateTimestamp></StackPosition>")) + "</StackPositions>";
        }

        [Fact]
        public void ReorderTheStackAndTheDoorWorksTheNewFirst()
        {
            long load = Def(1001, 0, "LOAD", ""), strip = Def(1001, 1, "STRIP", "530102"), blank = Def(1001, 2, "", "", "P");
            SetDoor(1001, "LOAD", null, "*None", load);
            // Every stamp is replaced with x, so this document can only fail the stamp check.
            string stale = Xml(strip, load, blank).Replace(T0, "x");

            // Moving STRIP to the top makes it the door's at-door definition and activity, with a
            // warning that names STRIP1.
            DataTable result = door.UpdateProfileDefinistionStack(ref status, "1001", Xml(strip, load, blank));
            Assert.Equal("W", status);
            Assert.Contains("STRIP1", result.Rows[0]["HELPMESSAGE"].ToString());
            Assert.Equal((strip, "STRIP"), (Value("SELECT ATDOORDEFINITIONID FROM LOCATION WHERE ID = 1001"), Value("SELECT LOCATIONACTIVITYCODE FROM LOCATION WHERE ID = 1001")));
            Assert.Equal("FMA0002", Code(door.UpdateProfileDefinistionStack(ref status, "1001", stale)));
            // An open door with a trailer on it cannot be reordered (FMA0027).
            DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = 'O', UNIT = '530102' WHERE ID = 1001");
            Assert.Equal("FMA0027", Code(door.UpdateProfileDefinistionStack(ref status, "1001", Xml(load, strip, blank))));
        }

        [Fact]
        public void ToggleADefinitionActiveAndPending()
        {
            long def = Def(1001, 0, "LOAD", ""), blank = Def(1001, 1, "", "", "P");
            SetDoor(1001, "LOAD", null, "*None", def);
            // T toggles the status: the active load goes to P and the door loses its activity, and
            // a second toggle restores LOAD. A blank pending slot cannot be toggled.
            Assert.Null(door.SetDefinitionStatus(ref status, def.ToString(), "T"));
            Assert.Equal(("P", null), (Value("SELECT DEFINITIONSTATUS FROM PROFILEDEFINITION WHERE ID = @p0", def), Value("SELECT LOCATIONACTIVITYCODE FROM LOCATION WHERE ID = 1001")));
            door.SetDefinitionStatus(ref status, def.ToString(), "T");
            Assert.Equal("LOAD", Value("SELECT LOCATIONACTIVITYCODE FROM LOCATION WHERE ID = 1001"));
            Assert.Equal("FMA0027", Code(door.SetDefinitionStatus(ref status, blank.ToString(), "T")));
        }

        [Fact]
        public void TransferTheDefinitionsToAnUndefinedDoor()
        {
            SetDoor(1001, "LOAD", "P", "530101", Def(1001, 0, "LOAD", "530101"));
            SetDoor(1003, "STRIP", null, "*None", Def(1003, 0, "STRIP", ""));

            // The target door can be given unpadded, as 2. The definitions move from 001 to 1002,
            // which then works LOAD, while 001 keeps its trailer and loses its activity and
            // status. Door 003 already has a definition, so it is refused, and abc is not a door.
            DataTable result = door.TransferDoorDefinition(ref status, "001", "2", "N");
            Assert.Equal("W", status);
            Assert.Contains("stays at door 001", result.Rows[0]["HELPMESSAGE"].ToString());
            Assert.Equal(("LOAD", null, null), (Value("SELECT LOCATIONACTIVITYCODE FROM LOCATION WHERE ID = 1002"),
                Value("SELECT LOCATIONACTIVITYCODE FROM LOCATION WHERE ID = 1001"), Value("SELECT ACTIVITYSTATUSCODE FROM LOCATION WHERE ID = 1001")));
            Assert.Equal("FMA0027", Code(door.TransferDoorDefinition(ref status, "002", "003", "N")));
            Assert.Equal("FMA0035", Code(door.TransferDoorDefinition(ref status, "002", "abc", "N")));
        }

        [Fact]
        public void AllowReopenOfAClosedTrailerNeedsOverrideForAClosedManifest()
        {
            SetDoor(1001, "STRIP", "C", "530102", Def(1001, 0, "STRIP", "530102"), 5);
            DataAccess.Execute("UPDATE MANIFEST SET MANIFESTSTATUSCODE = 'C' WHERE ID = 5");
            // A closed trailer on a closed manifest needs override Y. With it, the door goes back
            // to P and manifest 5 reopens to O.
            Assert.Equal("FMA0027", Code(location.SetPendingLocationStatus(ref status, "001", "N")));
            Assert.Null(location.SetPendingLocationStatus(ref status, "001", "Y"));
            Assert.Equal(("N", "P", "O"), (status, Value("SELECT ACTIVITYSTATUSCODE FROM LOCATION WHERE ID = 1001"), Value("SELECT MANIFESTSTATUSCODE FROM MANIFEST WHERE ID = 5")));
        }

        [Fact]
        public void ForceATrailerStandingAtAnotherFacilitysDoor()
        {
            // Trailer 530102 stands at door 2001 of facility 20, and its equipment row also says
            // facility 20.
            SetDoor(2001, null, null, "530102", 0, 5);
            DataAccess.Execute("UPDATE EQUIPMENT SET CURRENTFACILITYID = 20 WHERE ID = 2");
            // Without Y the force is refused, and an unknown trailer gives FMA0004. With Y, the
            // Shelbyville door is cleared, and the trailer is set to facility 10 with no location.
            Assert.Equal("FMA0027", Code(door.ForceTrailerFacility(ref status, "530102", "N")));
            Assert.Equal("FMA0004", Code(door.ForceTrailerFacility(ref status, "999999", "Y")));
            DataTable result = door.ForceTrailerFacility(ref status, "530102", "Y");
            Assert.Equal("W", status);
            Assert.Contains("Shelbyville", result.Rows[0]["HELPMESSAGE"].ToString());
            Assert.Equal(("*None", 10L, 0L), (Value("SELECT UNIT FROM LOCATION WHERE ID = 2001"), Value("SELECT CURRENTFACILITYID FROM EQUIPMENT WHERE ID = 2"),
                Value("SELECT LOCATIONID FROM EQUIPMENT WHERE ID = 2")));
        }

        [Fact]
        public void SetTheActiveManifestOfADuplicateTrailer()
        {
            // A second manifest for trailer 530102 makes the trailer show as a duplicate.
            DataAccess.Execute("INSERT INTO MANIFEST (ID, MANIFESTNUMBER, ORIGINID, DESTINATIONID, CURRENTID, UNIT, UPDATETIMESTAMP) VALUES (6, '100006', 10, 20, 10, '530102', @p0)", T0);
            var survey = new SurveyPresenter(View);
            string Duplicate() => survey.getTrailersByAction(ref status, 1, 8, "UNIT", "ASC", ref total, 10, "STRIP", "*", "530102", "*", " ").Rows[0]["duplicateTrailerFlag"].ToString();
            Assert.Equal("Y", Duplicate());
            // Making manifest 5 active sets manifest 6 inactive and clears the duplicate flag.
            Assert.Null(new ManifestPresenter(View).SetActiveManifestForTrailer(ref status, 5));
            Assert.Equal(("N", "N", "N"), (status, Duplicate(), Value("SELECT ISACTIVE FROM MANIFEST WHERE ID = 6")));
        }

        [Theory]
        [InlineData("*", "BOTH", "*", "*", "*", 2)]
        [InlineData("*", "LINEHAUL", "*", "*", "*", 1)]
        [InlineData("city", "LOCAL", "CITY", "LOAD", "SHV", 1)]
        [InlineData("*", "BOTH", "*", "*", "077", 2)]
        public void TemplatePickerFilters(string description, string scope, string loadType, string activity, string destination, int count)
        {
            // Each case must return its count both as the total and as the page size. Both
            // templates run from facility 10 to 20, so the first row shows 0042 and 0077 in every
            // case, and the destination filter 077 matches 0077 by part.
            DataTable page = template.getTemplates(ref status, 1, 8, "longDescription", "ASC", ref total, 10, description, scope, loadType, activity, 0, destination);
            Assert.Equal(("N", count, count), (status, total, page.Rows.Count));
            Assert.Equal(("0042", "0077"), (page.Rows[0]["FACILITY"], page.Rows[0]["DESTINATIONFACILITY"]));
        }

        [Fact]
        public void ReferenceListsKeepTheirColumnAndRowOrder()
        {
            // Unit statuses are narrowed to the LOAD activity, giving ALL and then EMPTY.
            Assert.Equal(new[] { "ALL", "EMPTY" }, door.GetUnitStatusDrop("LOAD").Rows.Cast<DataRow>().Select(r => r[0]));
            Assert.Equal("TRL", door.GetEquipmentCategories().Rows[0]["CODE"]);
            Assert.Equal(new[] { "LOCAL", "LINEHAUL", "BOTH" }, template.getTemplateScopesDrop().Rows.Cast<DataRow>().Select(r => r["CODE"]));
            // For load types, the third seeded column comes back as DESCRIPTION and the fourth as
            // LONGDESCRIPTION.
            DataTable loadTypes = template.getLoadTypes();
            Assert.Equal(("CITY", "City Load", "City"), (loadTypes.Rows[1]["CODE"], loadTypes.Rows[1]["LONGDESCRIPTION"], loadTypes.Rows[1]["DESCRIPTION"]));
            Assert.Equal(("LOAD", "Load"), (location.GetLocationActivitiesDrop().Rows[0]["CODE"], location.GetLocationActivitiesDrop().Rows[0]["DESCRIPTION"]));
            // Trailer types are read by position, and column 3 holds VAN.
            Assert.Equal("VAN", location.GetTrailerTypesDrop().Rows[0][3]);
        }
    }
}
