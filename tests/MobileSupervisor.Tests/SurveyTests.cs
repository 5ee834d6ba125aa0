/*
 * Tests SurveyPresenter: survey questions and controls per action, ChangeTrailerActivity for each
 * trailer action at a door, the hard-close checks, the trailer list per action, rule codes and
 * trailer setup confirmation. The static helpers seed a door with its profile definition, trailer
 * and manifest (Door), manifest bills (Bill) and a pick move (Picked), and Change wraps the long
 * presenter call with fixed seal, reason, XML and transaction values. A call whose timestamp is
 * older than the LOCATION row's UPDATETIMESTAMP is refused, and actions re-stamp that row, so
 * tests reset or reread it before acting again. The int and string outputs of
 * ChangeTrailerActivity carry different values per action, such as a response ID, a count of
 * bills, or a new manifest ID and number.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Tests
{
    public class SurveyTests : TestDatabase
    {
        /// <summary>
        /// Every seeded row is stamped with Ts, and Change sends it by default, so a first call on
        /// a fresh door passes the timestamp check.
        /// </summary>
        const string Ts = "2026-12-13-06.00.00.000000";
        const string Xml = "<QuestionAnswerHeader><QuestionAnswer><Catagory>CKITM</Catagory><Question>1</Question><Answer>YES</Answer></QuestionAnswer></QuestionAnswerHeader>";
        readonly SurveyPresenter presenter;

        public SurveyTests()
        {
            presenter = new SurveyPresenter(View);
            // Load types 1 and 2 are the ones Door maps ROAD and CITY to; facility 30 is the far
            // destination used by the unload and flip tests.
            DataAccess.Execute(@"
INSERT INTO LOADTYPE VALUES (1, 'ROAD', 'Road', 'Road Load', 1), (2, 'CITY', 'City', 'City Load', 2);
INSERT INTO EQUIPMENTCATEGORY VALUES ('TRL', 'Trailer');
INSERT INTO TEMPLATESCOPE VALUES ('LOCAL', 'Local', 1);
INSERT INTO UNITSTATUS VALUES ('EMPTY', 'Empty', 'LOAD', 1), ('LOADED', 'Loaded', 'STRIP', 1);
INSERT INTO FACILITY VALUES (30, '0013', 'Capital City', 'CAP', 'Y', 'Y');");
        }

        /// <summary>A door (number = id - 1000) at facility 10 with a trailer and, when manifestId > 0, its manifest.</summary>
        static void Door(long id, string activity, string status, string unit, long manifestId, string manifestClass = "ROAD", string unitStatus = "LOADED")
        {
            // ATDOORDEFINITIONID and the PROFILEDEFINITION row both reuse the location id, so
            // after acting on door 1008 a test can read PROFILEDEFINITION WHERE ID = 1008.
            DataAccess.Execute(@"INSERT INTO LOCATION (ID, FACILITYID, LOCATIONNUMBER, DOORORBAY, LOCATIONACTIVITYCODE, ACTIVITYSTATUSCODE, UNIT, ATDOORDEFINITIONID, MANIFESTID, UPDATETIMESTAMP)
VALUES (@p0, 10, @p0 - 1000, 'D', @p1, @p2, @p3, @p0, @p4, @p5)", id, activity, status, unit, manifestId, Ts);
            // ROAD maps to load type 1 and CITY to 2; the definition always sends to facility 20,
            // which is where a load manifest opened at this door is addressed.
            DataAccess.Execute(@"INSERT INTO PROFILEDEFINITION (ID, LOCATIONID, STACKPOSITION, DEFINITIONACTION, LOADTYPEID, DESTINATIONFACILITYID, UPDATETIMESTAMP)
VALUES (@p0, @p0, 0, @p1, @p2, 20, @p3)", id, activity, manifestClass == "CITY" ? 2 : 1, Ts);
            // The trailer sits at the door and points at manifestId, which is 0 for a door without
            // a manifest.
            DataAccess.Execute(@"INSERT INTO EQUIPMENT (UNIT, EQUIPMENTCATEGORY, TRAILERLENGTH, CURRENTFACILITYID, OWNERFACILITYID, LOCALUNITSTATUS, LOCATIONID, MANIFESTID, UPDATETIMESTAMP)
VALUES (@p0, 'TRL', 53, 10, 10, @p1, @p2, @p3, @p4)", unit, unitStatus, id, manifestId, Ts);
            // printf pads the number to six digits, so manifest 902 becomes 000902; the manifest
            // runs from facility 20 to 10 and already sits at 10.
            if (manifestId > 0)
                DataAccess.Execute(@"INSERT INTO MANIFEST (ID, MANIFESTNUMBER, MANIFESTCLASS, ORIGINID, DESTINATIONID, CURRENTID, UNIT, LOCATIONID, ATDOORDEFINITIONID, UPDATETIMESTAMP)
VALUES (@p0, printf('%06d', @p0), @p1, 20, 10, 10, @p2, @p3, @p3, @p4)", manifestId, manifestClass, unit, id, Ts);
        }

        static void Bill(long manifestId, long billId, string detailStatus, long destination, string leaveOnBoard = "N", string locked = "N")
        {
            // Bill 9505 gets number 9550009505; only the destination varies, while origin 20 and
            // current facility 10 are fixed.
            DataAccess.Execute(@"INSERT INTO BILL (ID, BILLNUMBER, ORIGINFACILITYID, DESTINATIONFACILITYID, CURRENTFACILITYID, DUEDATETIME, UPDATETIMESTAMP)
VALUES (@p0, '955' || printf('%07d', @p0), 20, @p1, 10, @p2, @p2)", billId, destination, Ts);
            // Every detail weighs 100; the detail status, leave-on-board and lock flags are the
            // values the refusal tests vary.
            DataAccess.Execute(@"INSERT INTO MANIFESTDETAIL (MANIFESTID, BILLID, DETAILSTATUS, WEIGHT, ISLEAVEONBOARD, ISLOCKED, UPDATETIMESTAMP)
VALUES (@p0, @p1, @p2, 100, @p3, @p4, @p5)", manifestId, billId, detailStatus, leaveOnBoard, locked, Ts);
        }

        /// <summary>The bill's freight is on a forklift: its last move is a pick (the Active tab lists it).</summary>
        static void Picked(long billId)
        {
            // Location 0 with a PICK as the latest move marks the freight as still on a forklift,
            // and both the unload and the hard-close checks refuse that.
            DataAccess.Execute("INSERT INTO MOVE (FACILITYID, LOCATIONID, BILLID, TRANSACTIONTYPE, WORKER, MOVETIMESTAMP) VALUES (10, 0, @p0, 'PICK', 'FORK7', @p1)", billId, Ts);
        }

        static string Value(string sql, params object[] args)
        {
            // Convert.ToString turns a null or DBNull result into an empty string, so a missing
            // row compares as "".
            return Convert.ToString(DataAccess.Scalar(sql, args));
        }

        /// <summary>The 17-argument call as the trailer pages make it.</summary>
        DataTable Change(ref string status, string action, long door, int manifestId, string p9 = "N", string p10 = "N", string p13 = "N", string p14 = "N", string p15 = "N", string p16 = "N", string seal = "NONE", string ts = Ts)
        {
            // p9 to p16 are named after their zero-based argument positions; the count and message
            // outputs are dropped, so tests that need them make the full call themselves.
            int count = 0;
            string message = string.Empty;
            return presenter.ChangeTrailerActivity(ref status, action, door, seal, "OSC-NONE", manifestId, ts, Xml, 0, p9, p10, ref count, ref message, p13, p14, p15, p16);
        }

        [Fact]
        public void SurveyQuestionsAndControlsOfAnAction()
        {
            DataAccess.Execute(@"
INSERT INTO SURVEYQUESTION VALUES (1, 'TLR-STS-ROAD', 'Trailer Setup Complete', 'BOLYN', 'CKITM'), (2, 'LOD-QLY', 'Load Quality', 'RB05', 'RDITM');
INSERT INTO SURVEYACTIONQUESTION VALUES ('MS-OPN-LOD-TLR', 2, 2, 'N', 'Y'), ('MS-OPN-LOD-TLR', 1, 1, 'Y', 'Y');
INSERT INTO SURVEYCONTROL VALUES ('MS-OPN-LOD-TLR', 'BOLYN', 'CKITM', 'YES', 'NO', '', '', ''), ('MS-OPN-LOD-TLR', 'RB05', 'RDITM', '1', '2', '3', '4', '5');");
            string status = "";
            int total = 0;
            // Question 1 comes first even though it was inserted second, so rows follow the sort
            // order; IsRequired is the fourth SURVEYACTIONQUESTION value.
            DataTable questions = presenter.getSurveyActionQuestions(ref status, 1, 100, ref total, "Y", "MS-OPN-LOD-TLR", "*", "R");
            Assert.Equal("N", status);
            Assert.Equal(2, total);
            Assert.Equal(1L, questions.Rows[0].Field<long>("SURVEYQUESTIONID"));
            Assert.Equal("TLR-STS-ROAD", questions.Rows[0].Field<string>("SURVEYQUESTIONLONGCODE"));
            Assert.Equal("Trailer Setup Complete", questions.Rows[0].Field<string>("SURVEYQUESTIONLONGDESC"));
            Assert.Equal("BOLYN", questions.Rows[0].Field<string>("SURVEYQUESTIONTYPECODE"));
            Assert.Equal("CKITM", questions.Rows[0].Field<string>("SURVEYCATEGORYCODE"));
            Assert.Equal("Y", questions.Rows[0].Field<string>("IsRequired"));
            Assert.Single(questions.Select("SURVEYQUESTIONLONGCODE <> 'TLR-STS-CITY' AND SORTORDER = 2"));

            DataTable controls = presenter.getSurveyActionControls(ref status, ref total, "MS-OPN-LOD-TLR", "*");
            Assert.Equal("N", status);
            // Unused answer slots come back as empty strings, giving YES and NO followed by three
            // empty entries.
            Assert.Equal("YES,NO,,,", string.Join(",", Enumerable.Range(1, 5).Select(i => controls.Rows[0].Field<string>("ANSWERTEXT" + i))));
            Assert.Equal("BOLYN", controls.Rows[0].Field<string>("SURVEYQUESTIONTYPECODE"));

            // Hard close has no questions seeded and gives FMA0007.
            Assert.Equal("FMA0007", Code(presenter.getSurveyActionQuestions(ref status, 1, 100, ref total, "Y", "MS-HRC-LOD-TLR", "*", "R")));
        }

        [Fact]
        public void OpenUnloadOpensTheDoorAndKeepsTheAnswers()
        {
            Door(1007, "STRIP", "P", "530901", 901);
            string status = "";
            // A timestamp older than the door's gives FMA0002 and still leaves the door openable.
            Assert.Equal("FMA0002", Code(Change(ref status, "MS-OPN-UNL-TLR", 1007, 901, ts: "2026-12-13-05.00.00.000000")));

            int record = 0;
            string message = "";
            // The 55 passed as the transaction ID is stored with the XML in a SURVEYRESPONSE row
            // whose ID comes back in record.
            DataTable result = presenter.ChangeTrailerActivity(ref status, "MS-OPN-UNL-TLR", 1007, "NONE", "OSC-NONE", 901, Ts, Xml, 55, "N", "N", ref record, ref message, "N", "N", "N", "N");
            Assert.Null(result);
            Assert.Equal("N", status);
            Assert.Equal("O", Value("SELECT ACTIVITYSTATUSCODE FROM LOCATION WHERE ID = 1007"));
            // The open re-stamps the LOCATION row.
            Assert.NotEqual(Ts, Value("SELECT UPDATETIMESTAMP FROM LOCATION WHERE ID = 1007"));
            Assert.Equal(Xml + "|55", Value("SELECT RESPONSEXML || '|' || MANIFESTTRANSACTIONID FROM SURVEYRESPONSE WHERE ID = @p0", record));
            // Even with the door's new timestamp, a second open on the now open door gives
            // FMA0002.
            Assert.Equal("FMA0002", Code(Change(ref status, "MS-OPN-UNL-TLR", 1007, 901, ts: Value("SELECT UPDATETIMESTAMP FROM LOCATION WHERE ID = 1007"))));
        }

        [Fact]
        public void TheDoorsOwnerIsTheOperatorWhoOpenedItsTrailer()
        {
            Door(1007, "STRIP", "P", "530901", 901);
            var location = new LocationPresenter(View);
            string status = "", flip = "";
            // Before the open the owner is empty, and afterwards it is SUP1, the session's
            // profile; door 1007 is looked up by its display number 007.
            Assert.Equal("", location.getLocationSummary(ref status, 10, "D", "007", ref flip).Rows[0]["LOCATIONOWNERPROFILE"]);
            Assert.Null(Change(ref status, "MS-OPN-UNL-TLR", 1007, 901));
            Assert.Equal("SUP1", location.getLocationSummary(ref status, 10, "D", "007", ref flip).Rows[0]["LOCATIONOWNERPROFILE"]);
        }

        [Fact]
        public void CloseUnloadAsksAboutBillsLeftOnBoardThenClosesToBeUnloaded()
        {
            // Bill 9505 is already unloaded, while 9507 (left on board) and 9508 are still loaded
            // for facility 30.
            Door(1008, "STRIP", "O", "530902", 902);
            Bill(902, 9505, "U", 10);
            Bill(902, 9507, "L", 30, "Y");
            Bill(902, 9508, "L", 30);
            string status = "";
            int remaining = 0;
            string message = "";
            // With every flag N the close stops at FMA0113 and reports the 2 loaded bills in the
            // count output.
            DataTable result = presenter.ChangeTrailerActivity(ref status, "MS-CLS-UNL-TLR", 1008, "NONE", "OSC-NONE", 902, Ts, Xml, 0, "N", "N", ref remaining, ref message, "N", "N", "N", "N");
            Assert.Equal("FMA0113", Code(result));
            Assert.Equal(2, remaining);

            Assert.Null(Change(ref status, "MS-CLS-UNL-TLR", 1008, 902, "Y", "Y", p16: "Y")); // "Flip to Load": checks only, then the template
            Assert.Null(Change(ref status, "MS-CLS-UNL-TLR", 1008, 902, "Y", "N", p16: "Y"));
            Assert.Equal("O", Value("SELECT ACTIVITYSTATUSCODE FROM LOCATION WHERE ID = 1008"));
            // Only with p16 N is the door closed; the manifest stays open because two bills remain
            // on it.
            Assert.Null(Change(ref status, "MS-CLS-UNL-TLR", 1008, 902, "Y", "N", p16: "N"));
            Assert.Equal("N", status);
            Assert.Equal("C", Value("SELECT ACTIVITYSTATUSCODE FROM LOCATION WHERE ID = 1008"));
            Assert.Equal("O", Value("SELECT MANIFESTSTATUSCODE FROM MANIFEST WHERE ID = 902"));
        }

        [Fact]
        public void CloseUnloadOfAStrippedTrailerClosesTheManifest()
        {
            Door(1008, "STRIP", "O", "530902", 902);
            Bill(902, 9505, "U", 10);
            string status = "";
            // With only an unloaded bill left, the manifest is closed and made inactive, and the
            // trailer is emptied and detached from it.
            Assert.Null(Change(ref status, "MS-CLS-UNL-TLR", 1008, 902));
            Assert.Equal("N", status);
            Assert.Equal("C|N", Value("SELECT MANIFESTSTATUSCODE || '|' || ISACTIVE FROM MANIFEST WHERE ID = 902"));
            Assert.Equal("EMPTY|0", Value("SELECT LOCALUNITSTATUS || '|' || MANIFESTID FROM EQUIPMENT WHERE UNIT = '530902'"));
        }

        /// <summary>
        /// Each fault changes one seed: pending leaves 9507 in status P, moving makes a pick the
        /// last move of 9508, city makes the manifest CITY with 9508 not left on board, locked
        /// locks 9507, mixed sends 9507 to this facility while 9508 goes to 30, destinations sends
        /// 9508 to 20, and trap sends both bills to facility 10.
        /// </summary>
        [Theory]
        [InlineData("pending", "N", "FMA0141")]
        [InlineData("moving", "N", "FMA0141")]
        [InlineData("city", "N", "FMA0119")]
        [InlineData("locked", "Y", "FMA0183")]
        [InlineData("mixed", "Y", "FMA0126")]
        [InlineData("destinations", "Y", "FMA0151")]
        [InlineData("trap", "Y", "FMA0182")]
        public void CloseUnloadRefusals(string fault, string flip, string code)
        {
            Door(1008, "STRIP", "O", "530902", 902, fault == "city" ? "CITY" : "ROAD");
            Bill(902, 9507, fault == "pending" ? "P" : "L", fault == "trap" || fault == "mixed" ? 10 : 30, "Y", fault == "locked" ? "Y" : "N");
            Bill(902, 9508, "L", fault == "destinations" ? 20 : fault == "trap" ? 10 : 30, fault == "city" ? "N" : "Y");
            if (fault == "moving")
                Picked(9508);
            string status = "";
            Assert.Equal(code, Code(Change(ref status, "MS-CLS-UNL-TLR", 1008, 902, flip, flip, p16: flip)));
            // Every refusal reports status Y.
            Assert.Equal("Y", status);
            if (fault == "city") // the page retries once; a second 0119 tells it the trailer must be stripped first
                Assert.Equal("FMA0119", Code(Change(ref status, "MS-CLS-UNL-TLR", 1008, 902, "N", "Y", p16: "Y")));
        }

        [Fact]
        public void FlipMovesTheBillsLeftOnBoardToANewLoadManifest()
        {
            Door(1008, "STRIP", "O", "530902", 902);
            Bill(902, 9505, "U", 10);
            Bill(902, 9507, "L", 30, "Y");
            // Template 901 loads for facility 30 with a cut time of 18:00; the call below
            // overrides the time with 9:5.
            DataAccess.Execute("INSERT INTO TEMPLATEHEADER VALUES (901, 10, 'CAP ROAD', 'Road to Capital City', 'LOCAL', 1, 'LOAD', 30, '', 0, NULL, '18:00')");
            string status = "";
            int newManifest = 0;
            string number = "";
            // This longer overload adds a date, a cut time, the template ID and two more flags,
            // and its int and string outputs return the new manifest's ID and number.
            DataTable result = presenter.ChangeTrailerActivity(ref status, "MS-CLS-UNL-TLR", 1008, "NONE", "OSC-NONE", 902, Ts, Xml, 0,
                "Y", "Y", ref newManifest, ref number, "Y", "N", "N", new DateTime(2026, 12, 13), "9:5", "901", "Y", "N");
            Assert.Null(result);
            Assert.Equal("N", status);
            // The manifest number is the ID padded to six digits.
            Assert.Equal(newManifest.ToString("D6"), number);
            Assert.Equal("LOAD|O|" + newManifest, Value("SELECT LOCATIONACTIVITYCODE || '|' || ACTIVITYSTATUSCODE || '|' || MANIFESTID FROM LOCATION WHERE ID = 1008"));
            // Only 9507, the leave-on-board bill, moves to the new manifest; the unloaded 9505
            // stays behind and manifest 902 is closed.
            Assert.Equal("9507Y", Value("SELECT GROUP_CONCAT(BILLID || ISLEAVEONBOARD) FROM MANIFESTDETAIL WHERE MANIFESTID = @p0", newManifest));
            Assert.Equal("C", Value("SELECT MANIFESTSTATUSCODE FROM MANIFEST WHERE ID = 902"));
            // The cut time 9:5 is stored as 09:05, together with template 901, on the door's
            // definition.
            Assert.Equal("LOAD|901|09:05", Value("SELECT DEFINITIONACTION || '|' || TEMPLATEHEADERID || '|' || CUTTIME FROM PROFILEDEFINITION WHERE ID = 1008"));

            // The identical flip, repeated, gives FMA0281 with a non-empty description.
            DataTable again = presenter.ChangeTrailerActivity(ref status, "MS-CLS-UNL-TLR", 1008, "NONE", "OSC-NONE", 902, Ts, Xml, 0,
                "Y", "Y", ref newManifest, ref number, "Y", "N", "N", new DateTime(2026, 12, 13), "9:5", "901", "Y", "N");
            Assert.Equal("FMA0281", Code(again));
            Assert.False(string.IsNullOrEmpty(again.Rows[0]["DESCRIPTION"].ToString()));
        }

        [Fact]
        public void FlipTrapPutsTheTrapTrailerToWorkAsALoad()
        {
            // The trap flip starts from a pending STRIP door whose single loaded bill is bound for
            // this facility.
            Door(1003, "STRIP", "P", "280201", 905);
            Bill(905, 9509, "L", 10);
            // Template 902 uses load type 2 and has no destination; the new manifest comes out as
            // CITY, bound for facility 10.
            DataAccess.Execute("INSERT INTO TEMPLATEHEADER VALUES (902, 10, 'LOCAL CITY', 'City deliveries', 'LOCAL', 2, 'LOAD', NULL, '', 0, NULL, '16:00')");
            string status = "";
            int newManifest = 0;
            string number = "";
            // A bare XML document with no answers is enough for this action.
            Assert.Null(presenter.ChangeTrailerActivity(ref status, "MS-FLP-TRP-TLR", 1003L, "NONE", "OSC-NONE", 905, Ts, "<?xml version=\"1.0\"?><QuestionAnswer />", 0,
                "Y", "Y", ref newManifest, ref number, "N", "N", "N", new DateTime(2026, 12, 13), "16:00", "902", "Y", "N"));
            Assert.Equal("N", status);
            Assert.Equal("CITY|10", Value("SELECT MANIFESTCLASS || '|' || DESTINATIONID FROM MANIFEST WHERE ID = @p0", newManifest));
            Assert.Equal("9509", Value("SELECT GROUP_CONCAT(BILLID) FROM MANIFESTDETAIL WHERE MANIFESTID = @p0", newManifest));
        }

        [Fact]
        public void OpenLoadCreatesTheTrailersManifestAndRefusesAPudTrailer()
        {
            // An EMPTY trailer at a LOAD door that has no manifest yet.
            Door(1009, "LOAD", "P", "530903", 0, unitStatus: "EMPTY");
            string status = "";
            int record = 0;
            string number = "";
            // Opening creates a ROAD manifest for facility 20 from the door's definition and links
            // it to both the door and the trailer.
            Assert.Null(presenter.ChangeTrailerActivity(ref status, "MS-OPN-LOD-TLR", 1009, "NONE", "OSC-NONE", 0, Ts, Xml, 0, "N", "N", ref record, ref number, "N", "N", "N", "N"));
            Assert.Equal("N", status);
            long manifestId = (long)DataAccess.Scalar("SELECT MANIFESTID FROM LOCATION WHERE ID = 1009 AND ACTIVITYSTATUSCODE = 'O'");
            Assert.Equal("ROAD|20|530903|1009|O", Value("SELECT MANIFESTCLASS || '|' || DESTINATIONID || '|' || UNIT || '|' || LOCATIONID || '|' || MANIFESTSTATUSCODE FROM MANIFEST WHERE ID = @p0", manifestId));
            Assert.Equal(manifestId.ToString(), Value("SELECT MANIFESTID FROM EQUIPMENT WHERE UNIT = '530903'"));

            // A trailer in PUD status, which has no UNITSTATUS row, is refused with FMA0177.
            Door(1004, "LOAD", "P", "530904", 0, unitStatus: "PUD");
            Assert.Equal("FMA0177", Code(Change(ref status, "MS-OPN-LOD-TLR", 1004, 0)));
        }

        [Fact]
        public void SoftCloseStopsTheLoad()
        {
            Door(1010, "LOAD", "O", "530904", 903);
            string status = "";
            int docked = 0;
            string message = "";
            // Soft close sends an empty seal and empty XML; door and manifest both move to S, and
            // the count output returns 1.
            Assert.Null(presenter.ChangeTrailerActivity(ref status, "MS-SFC-LOD-TLR", 1010, "", "OSC-NONE", 903, Ts, "", 0, "N", "N", ref docked, ref message, "N", "N", "N", "N"));
            Assert.Equal("N", status);
            Assert.Equal(1, docked);
            Assert.Equal("S|S", Value("SELECT L.ACTIVITYSTATUSCODE || '|' || M.MANIFESTSTATUSCODE FROM LOCATION L JOIN MANIFEST M ON M.ID = L.MANIFESTID WHERE L.ID = 1010"));
        }

        [Fact]
        public void ReverseSoftCloseReopensTheLoad()
        {
            Door(1010, "LOAD", "S", "530904", 903);
            string status = "";
            int reason = 0;
            string message = "";
            // Reverse soft close brings the door and the manifest from S back to O.
            Assert.Null(presenter.ChangeTrailerActivity(ref status, "MS-RVS-SFC-LOD", 1010, "", "OSC-NONE", 903, Ts, "", 0, "N", "N", ref reason, ref message, "N", "N", "N", "N"));
            Assert.Equal("N", status);
            Assert.Equal("O|O", Value("SELECT L.ACTIVITYSTATUSCODE || '|' || M.MANIFESTSTATUSCODE FROM LOCATION L JOIN MANIFEST M ON M.ID = L.MANIFESTID WHERE L.ID = 1010"));
        }

        /// <summary>
        /// Every fault but none also inserts the CUBE rule MST-CUB-CLS with 'Y', and without that
        /// rule the none case passes with no MANIFESTCUBE row; each other fault adds one problem:
        /// no manifest, a pending bill, a bill last picked, the trailer moved off the door, no cube
        /// row, a cube stamped before Ts, a cube value of 0, or a cube with no bills.
        /// </summary>
        [Theory]
        [InlineData("none", "")]
        [InlineData("nomanifest", "FMA0004")]
        [InlineData("pending", "FMA0108")]
        [InlineData("moving", "FMA0108")]
        [InlineData("elsewhere", "FMA0027")]
        [InlineData("uncubed", "FMA0102")]
        [InlineData("stale", "FMA0133")]
        [InlineData("zero", "FMA0134")]
        [InlineData("empty", "FMA0135")]
        public void HardCloseChecks(string fault, string code)
        {
            Door(1010, "LOAD", "O", "530904", fault == "nomanifest" ? 0 : 903);
            if (fault != "empty" && fault != "nomanifest")
                Bill(903, 9509, fault == "pending" ? "P" : "L", 20);
            if (fault == "moving")
                Picked(9509);
            if (fault == "elsewhere")
                DataAccess.Execute("UPDATE EQUIPMENT SET LOCATIONID = 0");
            if (fault != "none")
                DataAccess.Execute("INSERT INTO RULECODE VALUES ('CUBE', 'MST-CUB-CLS', 'Y', NULL)");
            // The cube value is 0 for zero and 100 otherwise, and the cube's stamp falls before Ts
            // only for stale.
            if (fault == "stale" || fault == "zero" || fault == "empty")
                DataAccess.Execute(@"INSERT INTO MANIFESTCUBE VALUES (903, 53, 50, 50, 100, 0, 0, 0, 0, 0, 0, 0, 0, 0, @p0, 10, @p1)",
                    fault == "zero" ? 0 : 100, fault == "stale" ? "2026-12-13-05.00.00.000000" : "2026-12-13-07.00.00.000000");
            string status = "", multi = "", hazmat = "", addFreight = "";
            // A passing check returns an empty table with status N and sets the three outputs to
            // Y, N and Y.
            DataTable result = presenter.validHardClose(ref status, 1010, ref multi, ref hazmat, ref addFreight);
            Assert.NotNull(result);
            if (code == "")
                Assert.Equal("N|0|Y|N|Y", status + "|" + result.Rows.Count + "|" + multi + "|" + hazmat + "|" + addFreight);
            else
                Assert.Equal(code, Code(result));
        }

        [Fact]
        public void HardCloseAndFinalClose()
        {
            Door(1010, "LOAD", "O", "530904", 903);
            string status = "";
            // Manifest 904 names the trailer but no location, and the door is pointed at it; hard
            // close on it gives FMA0101.
            DataAccess.Execute("INSERT INTO MANIFEST (ID, MANIFESTNUMBER, ORIGINID, DESTINATIONID, CURRENTID, UNIT, UPDATETIMESTAMP) VALUES (904, '000904', 10, 20, 10, '530904', @p0)", Ts);
            DataAccess.Execute("UPDATE LOCATION SET MANIFESTID = 904");
            Assert.Equal("FMA0101", Code(Change(ref status, "MS-HRC-LOD-TLR", 1010, 904)));
            DataAccess.Execute("UPDATE LOCATION SET MANIFESTID = 903");
            Bill(903, 9509, "L", 20);
            // With p10 and p15 set to Y while the door is still open, the answer is FMA0121.
            Assert.Equal("FMA0121", Code(Change(ref status, "MS-HRC-LOD-TLR", 1010, 903, "N", "Y", p15: "Y")));

            // A plain hard close with seal S123 closes the manifest and the door and stores the
            // seal, while the trailer stays at door 1010.
            DataTable closed = Change(ref status, "MS-HRC-LOD-TLR", 1010, 903, "N", "N", seal: "S123");
            Assert.NotNull(closed);
            Assert.Equal(0, closed.Rows.Count);
            Assert.Equal("N", status);
            Assert.Equal("C|S123|C|1010", Value("SELECT M.MANIFESTSTATUSCODE || '|' || M.SEAL || '|' || L.ACTIVITYSTATUSCODE || '|' || E.LOCATIONID FROM MANIFEST M, LOCATION L, EQUIPMENT E WHERE M.ID = 903 AND L.ID = 1010 AND E.UNIT = '530904'"));

            // Marks the door S again and restores its timestamp to Ts, because the close
            // re-stamped it and Change sends Ts.
            DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = 'S', UPDATETIMESTAMP = @p0", Ts);
            // The same p10/p15 call that was refused on the open door now clears it: the door
            // shows *None and manifest 0, and the trailer leaves it.
            Assert.NotNull(Change(ref status, "MS-HRC-LOD-TLR", 1010, 903, "N", "Y", p15: "Y", seal: "S123"));
            Assert.Equal("N", status);
            Assert.Equal("*None|0|0", Value("SELECT L.UNIT || '|' || L.MANIFESTID || '|' || E.LOCATIONID FROM LOCATION L, EQUIPMENT E WHERE L.ID = 1010 AND E.UNIT = '530904'"));
        }

        [Fact]
        public void VoidManifestOnlyWithoutLoadedBills()
        {
            Door(1010, "LOAD", "O", "530904", 903);
            Bill(903, 9509, "L", 20);
            string status = "";
            // p9 set to Y with a loaded bill on the manifest is refused with FMA0027.
            Assert.Equal("FMA0027", Code(Change(ref status, "MS-HRC-LOD-TLR", 1010, 903, "Y", "N")));
            DataAccess.Execute("UPDATE MANIFESTDETAIL SET DETAILSTATUS = 'U'");
            // Once the only bill is unloaded, the manifest is voided and the door is closed and
            // cleared, while the trailer stays at the door.
            Assert.NotNull(Change(ref status, "MS-HRC-LOD-TLR", 1010, 903, "Y", "N"));
            Assert.Equal("N", status);
            Assert.Equal("V|C|0|1010", Value("SELECT M.MANIFESTSTATUSCODE || '|' || L.ACTIVITYSTATUSCODE || '|' || L.MANIFESTID || '|' || E.LOCATIONID FROM MANIFEST M, LOCATION L, EQUIPMENT E WHERE M.ID = 903 AND L.ID = 1010 AND E.UNIT = '530904'"));
        }

        [Fact]
        public void CloseEmptyTrailerAndSendItToTheYard()
        {
            Door(1010, "LOAD", "O", "530904", 903);
            string status = "";
            // With no bills at all, p9, p10 and p15 together void the manifest, clear the door,
            // and return the trailer to EMPTY with no location.
            Assert.NotNull(Change(ref status, "MS-HRC-LOD-TLR", 1010, 903, "Y", "Y", p15: "Y"));
            Assert.Equal("N", status);
            Assert.Equal("V|*None|0|EMPTY", Value("SELECT M.MANIFESTSTATUSCODE || '|' || L.UNIT || '|' || E.LOCATIONID || '|' || E.LOCALUNITSTATUS FROM MANIFEST M, LOCATION L, EQUIPMENT E WHERE M.ID = 903 AND L.ID = 1010 AND E.UNIT = '530904'"));
        }

        [Fact]
        public void TrailersByActionWithTheirFlags()
        {
            Door(1010, "LOAD", "O", "530904", 903, unitStatus: "EMPTY");
            Bill(903, 9509, "L", 20);
            // 530101 is at facility 10 and owned by it, 530102 is owned by 10 but sits LOADED at
            // 20, and 530999 is at facility 20 and owned by it.
            DataAccess.Execute(@"INSERT INTO EQUIPMENT (UNIT, EQUIPMENTCATEGORY, TRAILERLENGTH, CURRENTFACILITYID, OWNERFACILITYID, LOCALUNITSTATUS, UPDATETIMESTAMP) VALUES
('530101', 'TRL', 53, 10, 10, 'EMPTY', @p0), ('530102', 'TRL', 53, 20, 10, 'LOADED', @p0), ('530999', 'TRL', 53, 20, 20, 'EMPTY', @p0)", Ts);
            // Manifest 904 also names 530904, so the trailer appears on two manifests.
            DataAccess.Execute("INSERT INTO MANIFEST (ID, MANIFESTNUMBER, ORIGINID, DESTINATIONID, CURRENTID, UNIT, UPDATETIMESTAMP) VALUES (904, '000904', 10, 20, 10, '530904', @p0)", Ts);
            string status = "";
            int total = 0;
            // Starting at row 1 with 2 per page gives 530101 and 530102 out of a total of 3;
            // 530999 is not counted under the "*" filters.
            DataTable trailers = presenter.getTrailersByAction(ref status, 1, 2, "UNIT", "ASC", ref total, Convert.ToInt16(View.objLoginType.FacilityID), "LOAD", "*", "*", "*", " ");
            Assert.Equal("N", status);
            Assert.Equal(3, total);
            Assert.Equal(2, trailers.Rows.Count);
            Assert.False(trailers.Columns.Contains("LOCALUNITSTATUSRED") || trailers.Columns.Contains("UNITYELLOW"));
            Assert.Equal("530101|N|N|N|YARD", Flags(trailers.Rows[0]));
            // 530102 gets both error flags, and trailers with no location show YARD.
            Assert.Equal("530102|Y|Y|N|YARD", Flags(trailers.Rows[1]));
            // Starting at row 3 returns 530904, flagged as a duplicate and shown at door 010-TLR
            // with one loaded bill on manifest 000903.
            trailers = presenter.getTrailersByAction(ref status, 3, 2, "UNIT", "ASC", ref total, 10, "LOAD", "*", "*", "*", " ");
            Assert.Equal("530904|N|N|Y|010-TLR|1|000903", Flags(trailers.Rows[0]) + "|" + trailers.Rows[0]["TOTALBILLSLOADED"] + "|" + trailers.Rows[0]["MANIFESTNUMBER"]);

            // Filtering on EMPTY, the partial unit 53099 and category TRL finds 530999 alone, with
            // its facility flag set.
            trailers = presenter.getTrailersByAction(ref status, 1, 8, "UNIT", "ASC", ref total, 10, "LOAD", "EMPTY", "53099", "TRL", " ");
            Assert.Equal("530999|N|Y|N|YARD", Flags(trailers.Rows[0]));
            Assert.Equal(1, total);
        }

        static string Flags(DataRow row)
        {
            return row["UNIT"] + "|" + row["statusErrorFlag"] + "|" + row["facilityErrorFlag"] + "|" + row["duplicateTrailerFlag"] + "|" + row["LOCATIONDISPLAY"];
        }

        [Fact]
        public void RuleCodes()
        {
            DataAccess.Execute("INSERT INTO RULECODE VALUES ('YARD', 'YM-RTV-RTY', NULL, 3), ('MBLOD', 'ALW-CTY-STY-LOD', 'Y', NULL), ('MBLOD', 'ALW-ROD-STY-LOD', 'N', NULL)");
            string flag = "", value = "", sameValue = "";
            // A numeric rule returns flag N with 3 in both outputs, and an unknown long code
            // returns flag Y.
            presenter.GetRuleCode(View.objLoginType, ref flag, "YM-RTV-RTY", ref value, ref sameValue);
            Assert.Equal("N|3|3", flag + "|" + Convert.ToInt32(value) + "|" + Convert.ToInt32(sameValue));
            presenter.GetRuleCode(View.objLoginType, ref flag, "NO-SUCH-RULE", ref value, ref sameValue);
            Assert.Equal("Y", flag);

            string error = "";
            // Every rule of set MBLOD comes back with its alpha value.
            DataTable rules = presenter.GetRuleCodeValuesBySet(View.objLoginType, ref error, "MBLOD");
            Assert.Equal("N", error);
            Assert.Equal("ALW-CTY-STY-LOD=Y,ALW-ROD-STY-LOD=N", string.Join(",", rules.AsEnumerable().Select(r => r["LONGCODE"] + "=" + r["VALUEALPHA"])));
        }

        [Fact]
        public void ConfirmTrailerSetupAnswers()
        {
            DataAccess.Execute(@"INSERT INTO EQUIPMENT (UNIT, EQUIPMENTCATEGORY, TRAILERLENGTH, CURRENTFACILITYID, OWNERFACILITYID, LOCALUNITSTATUS, UPDATETIMESTAMP) VALUES
('530903', 'TRL', 53, 10, 10, 'EMPTY', @p0), ('530904', 'TRL', 53, 10, 10, 'PUD', @p0);
INSERT INTO TRAILERSETUP VALUES ('530903', 10, 20, 'A');", Ts);
            // The presenter is given the session's facility number with leading zeros removed, not
            // its ID.
            int facility = Convert.ToInt32(View.objLoginType.FacilityNumber.TrimStart('0'));
            string status = "", response = "";
            int dock = 0;
            // 530903 has a setup row for facility 10 ending in 'A'; with 77 the call returns null,
            // status N and response A.
            Assert.Null(presenter.ConfirmTrailerSetup(ref status, facility, "530903", 77, ref response, ref dock));
            Assert.Equal("N|A", status + "|" + response);
            // With 13 instead, the response is 2 and dock reads 77.
            presenter.ConfirmTrailerSetup(ref status, facility, "530903", 13, ref response, ref dock);
            Assert.Equal("2|77", response + "|" + dock);
            // The PUD trailer 530904 gives FMA9995.
            Assert.Equal("FMA9995", Code(presenter.ConfirmTrailerSetup(ref status, facility, "530904", 77, ref response, ref dock)));

            // For the city check, 530903 answers 1, 530904 answers 0, and an unknown unit gives
            // FMA9995.
            Assert.Null(presenter.ConfirmCityTrailerFromDock(ref status, facility, "530903", ref response));
            Assert.Equal("N|1", status + "|" + response);
            presenter.ConfirmCityTrailerFromDock(ref status, facility, "530904", ref response);
            Assert.Equal("0", response);
            Assert.Equal("FMA9995", Code(presenter.ConfirmCityTrailerFromDock(ref status, facility, "999999", ref response)));
        }
    }
}
