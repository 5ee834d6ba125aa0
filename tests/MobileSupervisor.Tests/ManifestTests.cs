/*
 * Drives ManifestPresenter through the queries and updates of the manifest pages. It covers header
 * search, paging the bills and the detail tabs, finding active bills, unlocking, saving per-bill
 * answers from XML, coding bills, and forcing trailer status or the active manifest. xUnit builds
 * a new instance for each test, so every test starts from the constructor's seed rows. Results are
 * read from the returned DataTable, from the ref/out status ("N" success, "W" warning, "Y" error
 * with a CODE row), and from direct queries through DataAccess.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using MobileSupervisor.View;
using Xunit;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Tests
{
    public class ManifestTests : TestDatabase
    {
        /// <summary>
        /// One presenter serves every call in a test. InvalidSession_IsRefusedWithFMA0003 changes
        /// the session id after construction and is refused, so View is read at each call.
        /// </summary>
        readonly ManifestPresenter presenter;

        // Door 1 strips trailer 530103 (closed manifest 601: 7001, 7002 locked, 7004 on board, 7003 unloaded);
        // bay 1 loads trailer 530101 (open manifest 602); bay 2 is empty.
        public ManifestTests()
        {
            presenter = new ManifestPresenter(View);
            // The asserted figures come from these rows. Manifest 601 carries 7001 (3 HUs, weight
            // 1000), 7002 (2, 500, locked), 7003 (1, 200, unloaded) and 7004 (4, 800, bound for
            // facility 20). 7001 and 7004 carry flags. The last move of 7001 is a PICK and the
            // last move of 7002 is a DROP. 603 is a second open manifest for trailer 530103, and
            // 604 has status 'V'.
            DataAccess.Execute(@"
INSERT INTO EQUIPMENTCATEGORY VALUES ('TRL', 'Trailer');
INSERT INTO LOCATION (ID, FACILITYID, LOCATIONNUMBER, DOORORBAY, LOCATIONACTIVITYCODE, ACTIVITYSTATUSCODE, UNIT, ATDOORDEFINITIONID, MANIFESTID, UPDATETIMESTAMP) VALUES
  (1001, 10, 1, 'D', 'STRIP', 'O', '530103', 801, 601, 't'), (1101, 10, 1, 'B', 'LOAD', 'O', '530101', 0, 602, 't'),
  (1102, 10, 2, 'B', NULL, NULL, '*None', 0, 0, 't');
INSERT INTO PROFILEDEFINITION (ID, LOCATIONID, STACKPOSITION, DEFINITIONACTION, UPDATETIMESTAMP) VALUES (801, 1001, 0, 'STRIP', 't');
INSERT INTO EQUIPMENT (ID, UNIT, EQUIPMENTCATEGORY, TRAILERLENGTH, CURRENTFACILITYID, OWNERFACILITYID, LOCALUNITSTATUS, LOCATIONID, MANIFESTID, UPDATETIMESTAMP) VALUES
  (4, '530103', 'TRL', 53, 10, 20, 'LOADED', 1001, 601, 't'), (1, '530101', 'TRL', 53, 10, 10, 'AVAIL', 1101, 602, 't');
INSERT INTO MANIFEST (ID, MANIFESTNUMBER, ORIGINID, DESTINATIONID, CURRENTID, UNIT, LOCATIONID, ATDOORDEFINITIONID, MANIFESTSTATUSCODE, SEAL, UPDATETIMESTAMP) VALUES
  (601, '42060101', 20, 10, 10, '530103', 1001, 801, 'C', '7001', 't'), (602, '42060201', 10, 20, 10, '530101', 1101, 0, 'O', '', 't'),
  (603, '42060301', 20, 10, 10, '530103', 0, 0, 'O', '', 't'), (604, '42060401', 20, 10, 10, '530103', 0, 0, 'V', '', 't');
INSERT INTO BILL (ID, BILLNUMBER, ORIGINFACILITYID, DESTINATIONFACILITYID, CURRENTFACILITYID, HANDLINGUNITS, WEIGHT, ISHAZMAT, DUEDATETIME, UPDATETIMESTAMP) VALUES
  (7001, '7770000001', 20, 10, 10, 3, 1000, 'Y', 'd', 't'), (7002, '7770000002', 20, 10, 10, 2, 500, 'N', 'd', 't'),
  (7003, '7770000003', 20, 10, 10, 1, 200, 'N', 'd', 't'), (7004, '7770000004', 20, 20, 20, 4, 800, 'N', 'd', 't');
INSERT INTO MANIFESTDETAIL (MANIFESTID, BILLID, DETAILSTATUS, HANDLINGUNITS, WEIGHT, ISLOCKED, UPDATETIMESTAMP) VALUES
  (601, 7001, 'L', 3, 1000, 'N', 't'), (601, 7002, 'L', 2, 500, 'Y', 't'), (601, 7003, 'U', 1, 200, 'N', 't'), (601, 7004, 'L', 4, 800, 'N', 't');
INSERT INTO BILLFLAG (BILLID, FLAGCODE, FLGCDESHORTDESCRIPTION) VALUES (7001, 'APPT', 'Appointment'), (7004, 'APPT', 'Appointment'), (7004, 'LIFT', 'Lift Gate');
INSERT INTO MANIFESTEQUIPMENT (MANIFESTID, MISCEQUIPSHORTDESC, QUANTITY) VALUES (601, 'Straps', 4), (601, 'Load Bars', 2);
INSERT INTO MOVE (FACILITYID, BILLID, TRANSACTIONTYPE, WORKER, HANDLINGUNITS, MOVETIMESTAMP) VALUES
  (10, 7001, 'PICK', 'SUP1', 3, '2026-12-13-08.00.00.000000'), (10, 7002, 'PICK', 'FORK7', 2, '2026-12-13-08.00.00.000000'),
  (10, 7002, 'DROP', 'FORK7', 2, '2026-12-13-08.05.00.000000');");
        }

        [Fact]
        public void SearchManifest_FindsTheHeaderByDoorBayTrailerAndNumber()
        {
            string status = "";
            // The last argument sets what the search text means, as the calls in this test show: D
            // door, B bay, T trailer unit, M manifest number.
            DataTable door = presenter.searchManifest(ref status, "001", "D");
            Assert.Equal("N", status);
            DataRow header = door.Rows[0];
            Assert.Equal(601, System.Convert.ToInt32(header["ID"].ToString()));
            Assert.Equal("001-TLR", header["LOCATIONDISPLAY"]);
            Assert.Equal("STRIP", header["DEFINITIONACTION"]);
            Assert.Equal("801", header["ATDOORDEFINITIONID"].ToString());
            Assert.Equal("20", header["OWNERFACILITYID"].ToString());
            // loaded = on the trailer or unloaded (4 bills), pending = still on it (3); local = bound here, on it
            Assert.Equal(new object[] { 4L, 10L, 2500L, 3L, 9L, 2300L, 1500L, 1L, "SPF" },
                new[] { "TOTALBILLSLOADED", "TOTALHUSLOADED", "TOTALWEIGHTLOADED", "TOTALBILLSPENDING", "TOTALHUSPENDING", "TOTALWEIGHTPENDING",
                    "LOCALWEIGHT", "FLAGCLASSCOUNT1", "CURRENTALPHACODE" }.Select(c => header[c]).ToArray());

            Assert.Equal("42060201", presenter.searchManifest(ref status, "001", "B").Rows[0]["MANIFESTNUMBER"]);
            // Bay number "1" without leading zeros finds the same bay as "001".
            Assert.Equal("LOAD", presenter.searchManifest(ref status, "1", "B").Rows[0]["DEFINITIONACTION"]);
            Assert.Equal("601", presenter.searchManifest(ref status, "530103", "T").Rows[0]["ID"].ToString());
            Assert.Equal("530103", presenter.searchManifest(ref status, "42060101", "M").Rows[0]["UNIT"]);
            Assert.Equal("N", status);
        }

        [Fact]
        public void GetManifestDetails_FiltersAndPagesTheBills()
        {
            string status = "";
            int total = 0;
            // The rows returned show that 3 is the first row (counted from 1) and 2 is the row
            // count. Sorted by ID the bills are 7001 to 7004, and rows 3 and 4 are 7003 and 7004.
            DataTable page = presenter.GetManifestDetails(ref status, 3, 2, "ID", "ASC", ref total, 601, "*");
            Assert.Equal("N", status);
            Assert.Equal(4, total);
            Assert.Equal(new[] { "7770000003", "7770000004" }, page.Rows.Cast<DataRow>().Select(r => (string)r["BILLNUMBER"]));
            Assert.False(page.Columns.Contains("NA") || page.Columns.Contains("CLR"));
            Assert.Equal(typeof(string), page.Columns["ISLOCKED"].DataType);
            Assert.Equal(typeof(string), page.Columns["ISLEAVEONBOARD"].DataType);
            // Row 1 is bill 7004, which is bound for facility 20; its two flags are joined by a
            // comma.
            Assert.Equal("Shelbyville", page.Rows[1]["DESTINATIONDSPNAME"]);
            Assert.Equal("APPT,LIFT", page.Rows[1]["FLAGDISPLAY"]);

            // Filter "L" keeps the three bills with detail status L (7001, 7002, 7004), so row 1
            // is the locked bill 7002.
            DataTable onBoard = presenter.GetManifestDetails(ref status, 1, 6, "ID", "ASC", ref total, 601, "L");
            Assert.Equal(3, total);
            Assert.Equal("Y", onBoard.Rows[1]["ISLOCKED"]);
            presenter.GetManifestDetails(ref status, 1, 6, "ID", "ASC", ref total, 601, " ");
            Assert.Equal(1, total);
        }

        [Fact]
        public void ManifestDetailsTabs_ListFlagsEquipmentAndDestinations()
        {
            DataTable flags = presenter.getManifestFlagsDrop(601, "*");
            // Flags are counted per description across the manifest's bills: Appointment on 7001
            // and 7004, Lift Gate on 7004 only.
            Assert.Equal(new[] { "Appointment:2", "Lift Gate:1" }, flags.Rows.Cast<DataRow>().Select(r => r["FLGCDESHORTDESCRIPTION"] + ":" + r["FLAGCOUNT"]));

            string status = "";
            int total = 0;
            // The call asks for one row starting at the first, sorted by description. "Load Bars"
            // comes before "Straps", and the total still counts both.
            DataTable equipment = presenter.getManifestEquipments(ref status, 1, 1, "MISCEQUIPSHORTDESC", "ASC", ref total, 601);
            Assert.Equal(("N", 2, "Load Bars"), (status, total, equipment.Rows[0]["MISCEQUIPSHORTDESC"]));

            DataTable destinations = presenter.GetManifestDetailsByDestination(ref status, 1, 5, "ID", "ASC", ref total, 601, "", "");
            // Grouped by destination over all four bills, unloaded 7003 included. Facility 10 has
            // 7001, 7002 and 7003 with 1000+500+200 = 1700; facility 20 has 7004 with 800.
            Assert.Equal(new[] { "Springfield:3:1700", "Shelbyville:1:800" },
                destinations.Rows.Cast<DataRow>().Select(r => r["DESTINATIONDSPNAME"] + ":" + r["DESTCOUNT"] + ":" + r["TOTALWEIGHTLOADED"]));
        }

        [Fact]
        public void LeaveOnBoardDestinations_AreThoseOfTheBillsOnTheTrailer()
        {
            int code;
            DataTable destinations = presenter.getManifestDetailsByDestinationDrop(601, out code);
            // Unlike the destination tab, this leaves out unloaded 7003. Springfield has 7001 and
            // 7002 with 3+2 = 5 HUs; Shelbyville has only 7004 with 4.
            Assert.Equal(new[] { "Shelbyville:1:4", "Springfield:2:5" },
                destinations.Rows.Cast<DataRow>().Select(r => r["DESTINATIONDSPNAME"] + ":" + r["COUNT"] + ":" + r["totalHUsLoaded"]));
        }

        [Fact]
        public void ActiveBills_AreThoseWhoseLastMoveIsAPick()
        {
            string status = "";
            int count = 0;
            // 7001's last move is a PICK by SUP1, while 7002's last is a DROP, so only 7001
            // counts. 7004 has status L and no move, and it is not counted.
            DataTable active = presenter.getActiveBillsForManifest(ref status, 601, "D", ref count);
            Assert.Equal(("N", 1), (status, count));
            Assert.Equal(("7770000001", "SUP1", "100"), ((string)active.Rows[0]["BILLNUMBER"], active.Rows[0]["OPENPROFILENAME"],
                ((string)active.Rows[0]["OPENPROFILEVALUE"]).TrimStart('0')));
        }

        [Fact]
        public void ActiveBills_IncludeAPendingBillWithNoMove()
        {
            // Bill 7003 goes onto open manifest 602 with detail status 'P' and no MOVE row, yet it
            // still counts as active.
            DataAccess.Execute("INSERT INTO MANIFESTDETAIL (MANIFESTID, BILLID, DETAILSTATUS, HANDLINGUNITS, WEIGHT, UPDATETIMESTAMP) VALUES (602, 7003, 'P', 1, 200, 't')");
            string status = "";
            int count = 0;
            DataTable active = presenter.getActiveBillsForManifest(ref status, 602, "D", ref count);
            Assert.Equal(("N", 1, "7770000003"), (status, count, active.Rows[0]["BILLNUMBER"]));
        }

        [Fact]
        public void UnLockManifestBills_UnlocksEveryBill()
        {
            // Locks for 7001 and 7002 go into BILLLOCK, on top of the seeded ISLOCKED 'Y' on 7002.
            // The unlock must clear both kinds for the whole manifest.
            DataAccess.Execute("INSERT INTO BILLLOCK (BILLID, FACILITYID, LOCATIONID, LOCKTIMESTAMP) VALUES (7001, 10, 1001, 't'), (7002, 10, 1001, 't')");
            string status = "";
            presenter.UnLockManifestBills(ref status, 601);
            Assert.Equal("N", status);
            Assert.Equal(0L, DataAccess.Scalar("SELECT COUNT(*) FROM MANIFESTDETAIL WHERE ISLOCKED = 'Y'"));
            Assert.Equal(0L, DataAccess.Scalar("SELECT COUNT(*) FROM BILLLOCK"));
        }

        [Fact]
        public void UpdateManifestDetailsFromXML_SavesTheAnswersUnderATransaction()
        {
            string status = "";
            int transaction = 0;
            // As frmcloseunloadtrailer saves: manifest-tab rows carry one true flag, Clear-tab rows only CLR (an untouched one none).
            string xml = PageXml(new QuestionAnswerManifest("7001", "True", "False", "False", "False"),
                new QuestionAnswerManifest("7002", "False", "False", "False", "False"), new QuestionAnswerManifest("7004", "False", "True", "False", "False"),
                new QuestionAnswerManifest("7003", "False", "False", "False", "True"));
            // A null result means success. The transaction id comes back through the ref argument,
            // and all four answers, untouched rows included, are stored under it.
            Assert.Null(presenter.UpdateManifestDetailsFromXML(ref status, "MS-CLS-UNL-TLR", xml, ref transaction, 601));
            Assert.Equal("N", status);
            Assert.True(transaction > 0);
            // Answers are given as LOB, Lock, NA, CLR. LOB on 7001 sets ISLEAVEONBOARD and Lock on
            // 7004 sets ISLOCKED. All-false 7002 keeps its seeded lock, and CLR-only 7003 keeps
            // status U.
            Assert.Equal("7001YNL 7002NYL 7003NNU 7004NYL", Flags());
            Assert.Equal(4L, DataAccess.Scalar("SELECT COUNT(*) FROM MANIFESTANSWER WHERE TRANSACTIONID = @p0", transaction));

            // Saving 7002 with only NA ticked clears its lock and leaves the other bills as they
            // were.
            presenter.UpdateManifestDetailsFromXML(ref status, "MS-CLS-UNL-TLR", PageXml(new QuestionAnswerManifest("7002", "False", "False", "True", "False")), ref transaction, 601);
            Assert.Equal("7001YNL 7002NNL 7003NNU 7004NYL", Flags());
        }

        [Fact]
        public void UpdateManifestDetailsFromXML_NATickedWithLOBOrLockIsNoSecondAnswer()
        {
            string status = "";
            int transaction = 0;
            // The load pages tick NA on every row when they bind; the user then ticks LOB or Lock.
            string xml = PageXml(new QuestionAnswerManifest("7001", "True", "False", "True", "False"),
                new QuestionAnswerManifest("7004", "False", "True", "True", "False"));
            // NA ticked alongside LOB or Lock does not cancel them. The flags end as after a LOB
            // on 7001 and a Lock on 7004, and 7002 keeps its seeded lock.
            Assert.Null(presenter.UpdateManifestDetailsFromXML(ref status, "MS-SFC-LOD-TLR", xml, ref transaction, 601));
            Assert.Equal("7001YNL 7002NYL 7003NNU 7004NYL", Flags());
        }

        static string Flags()
        {
            // Each row joins bill id, leave-on-board flag, lock flag and detail status with SQL
            // ||, giving for example "7001YNL". The rows are then joined by spaces in bill order.
            return string.Join(" ", DataAccess.Query("SELECT BILLID || ISLEAVEONBOARD || ISLOCKED || DETAILSTATUS AS X FROM MANIFESTDETAIL ORDER BY BILLID")
                .Rows.Cast<DataRow>().Select(r => r["X"]));
        }

        /// <summary>The answer XML as the pages build it (GetManifestXML).</summary>
        static string PageXml(params QuestionAnswerManifest[] answers)
        {
            var serializer = new XmlSerializer(typeof(QuestionAnswerHeaderManifest));
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from writing its
            // default xsi and xsd declarations on the root.
            var ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            // The writer's own declaration is left out and a fixed one is prepended on return, so
            // the text always starts with that declaration.
            var settings = new XmlWriterSettings { Encoding = new UnicodeEncoding(false, false), Indent = false, OmitXmlDeclaration = true };
            using (var text = new StringWriter())
            {
                // Disposing the XmlWriter before the StringWriter is read flushes the serialized
                // elements into it. Reading earlier could return partial text.
                using (XmlWriter writer = XmlWriter.Create(text, settings))
                    serializer.Serialize(writer, new QuestionAnswerHeaderManifest { Items = answers }, ns);
                return "<?xml version='1.0' ?>" + text;
            }
        }

        /// <summary>
        /// Builds the answer element by hand, so tests can send values the serializer would not
        /// produce, such as an empty CLR or LOB and Lock both true.
        /// </summary>
        static string Answer(int bill, string lob, string locked, string na, string clr)
        {
            return "<QuestionAnswerManifest><BillID>" + bill + "</BillID><LOB>" + lob + "</LOB><Lock>" + locked + "</Lock><NA>" + na
                + "</NA><CLR>" + clr + "</CLR></QuestionAnswerManifest>";
        }

        [Fact]
        public void CodeManifestBills_CodesTheBillsAtTheFacility()
        {
            string status;
            int bills, coded;
            // Manifest 601 has four bills and three are coded. That matches the three seeded bills
            // whose current facility is 10; 7004 sits at 20.
            Assert.Null(presenter.CodeManifestBills(out status, 10, 601, out bills, out coded));
            Assert.Equal(("N", 4, 3), (status, bills, coded));
        }

        [Fact]
        public void CityManifestBillErrors_AreTheBillsOnBoardBoundHere()
        {
            string status = "";
            int total = 0;
            // The on-board bills bound for facility 10 are 7001 and 7002. 7004 is bound for 20 and
            // 7003 is unloaded. The DESC sort puts 7002 first.
            DataTable bills = presenter.GetCityManifestBillErrors(ref status, 1, 10, "ID", "DESC", ref total, 601);
            Assert.Equal(new[] { "7770000002", "7770000001" }, bills.Rows.Cast<DataRow>().Select(r => (string)r["BILLNUMBER"]));
        }

        [Fact]
        public void ForceFixes_SetTheTrailerStatusAndActiveManifest_ThenWarn()
        {
            string status = "";
            int total = 0;
            // Trailer 530103 is seeded LOADED. The forced status is read back through the trailer
            // view, filtered by facility 10 and that unit.
            presenter.ForceManifestTrailerStatus(ref status, 601);
            Assert.Equal("N", status);
            DataTable trailer = presenter.GetTrailersView(ref status, 1, 1, "unit", "ASC", ref total, 10, "530103", "*", "*", "*", "*", "*", "", "*");
            Assert.Equal("ARRIVED", trailer.Rows[0]["LOCALUNITSTATUS"]);
            DataTable again = presenter.ForceManifestTrailerStatus(ref status, 601);
            // Forcing again on a trailer that is already in that state returns "W" and a
            // HELPMESSAGE row rather than an error.
            Assert.Equal("W", status);
            Assert.Contains("already", (string)again.Rows[0]["HELPMESSAGE"]);

            presenter.SetActiveManifestForTrailer(ref status, 603);
            Assert.Equal("N", status);
            // The trailer's equipment row and its location both point at 603 now; 601 reads
            // ISACTIVE "N" and 603 reads "Y".
            Assert.Equal("603 603 NY", DataAccess.Scalar(@"SELECT E.MANIFESTID || ' ' || L.MANIFESTID || ' ' ||
  (SELECT group_concat(ISACTIVE, '') FROM MANIFEST WHERE ID IN (601, 603)) FROM EQUIPMENT E JOIN LOCATION L ON L.ID = E.LOCATIONID WHERE E.ID = 4"));
            presenter.SetActiveManifestForTrailer(ref status, 603);
            Assert.Equal("W", status);
        }

        [Fact]
        public void InvalidSession_IsRefusedWithFMA0003()
        {
            View.objLoginType.Sessionid = "gone";
            string status = "", dummy;
            int total = 0, bills, coded;
            // After the session id is replaced, each of these calls gets a single FMA0003 row.
            // getManifestFlagsDrop instead returns null.
            Assert.Equal("FMA0003", presenter.searchManifest(ref status, "001", "D").Rows[0]["CODE"]);
            Assert.Equal("FMA0003", presenter.GetManifestDetails(ref status, 1, 6, "ID", "ASC", ref total, 601, "*").Rows[0]["CODE"]);
            Assert.Equal("FMA0003", presenter.UpdateManifestDetailsFromXML(ref status, "MS-OPN-UNL-TLR", "<x/>", ref total, 601).Rows[0]["CODE"]);
            Assert.Equal("FMA0003", presenter.CodeManifestBills(out dummy, 10, 601, out bills, out coded).Rows[0]["CODE"]);
            Assert.Equal("FMA0003", presenter.ForceManifestTrailerStatus(ref status, 601).Rows[0]["CODE"]);
            Assert.Null(presenter.getManifestFlagsDrop(601, "*"));
            // The status checked here is the one left by ForceManifestTrailerStatus, the last call
            // that takes a status.
            Assert.Equal("Y", status);
        }

        [Fact]
        public void MissingAndInvalidData_GetTheirCodes()
        {
            string status = "";
            int total = 0, bills, coded;
            DataTable noDoor = presenter.searchManifest(ref status, "009", "D");
            // An unknown door gives FMA0004. The error row still carries header columns, with
            // ORIGINID reading as empty.
            Assert.Equal(("FMA0004", ""), ((string)noDoor.Rows[0]["CODE"], noDoor.Rows[0]["ORIGINID"].ToString()));
            // Bay 2 exists but holds no trailer and manifest 0, so it gets FMA0007 instead.
            Assert.Equal("FMA0007", presenter.searchManifest(ref status, "002", "B").Rows[0]["CODE"]);
            Assert.Equal("FMA0004", presenter.GetManifestDetails(ref status, 1, 6, "ID", "ASC", ref total, 999, "*").Rows[0]["CODE"]);
            // Manifest 602 exists with status 'O' and gets FMA0007, while the unknown 999 gets
            // FMA0004.
            Assert.Equal("FMA0007", presenter.GetManifestDetails(ref status, 1, 6, "ID", "ASC", ref total, 602, "*").Rows[0]["CODE"]);
            // CodeManifestBills puts its error code in the second row.
            Assert.Equal("FMA0004", presenter.CodeManifestBills(out status, 10, 999, out bills, out coded).Rows[1]["CODE"]);
            Assert.Equal("FMA0007", presenter.CodeManifestBills(out status, 10, 602, out bills, out coded).Rows[1]["CODE"]);

            // Text that is not XML and an answer with both LOB and Lock true are each refused with
            // FMA0027.
            Assert.Equal("FMA0027", presenter.UpdateManifestDetailsFromXML(ref status, "MS-CLS-UNL-TLR", "not xml", ref total, 601).Rows[0]["CODE"]);
            Assert.Equal("FMA0027", presenter.UpdateManifestDetailsFromXML(ref status, "MS-CLS-UNL-TLR",
                "<QuestionAnswerHeaderManifest>" + Answer(7001, "True", "True", "False", "") + "</QuestionAnswerHeaderManifest>", ref total, 601).Rows[0]["CODE"]);
            // A well-formed answer for bill 7001, which is not on manifest 602, gives FMA0004.
            Assert.Equal("FMA0004", presenter.UpdateManifestDetailsFromXML(ref status, "MS-CLS-UNL-TLR",
                "<QuestionAnswerHeaderManifest>" + Answer(7001, "True", "False", "False", "") + "</QuestionAnswerHeaderManifest>", ref total, 602).Rows[0]["CODE"]);
            // None of the refused saves leaves a MANIFESTTRANSACTION row behind.
            Assert.Equal(0L, DataAccess.Scalar("SELECT COUNT(*) FROM MANIFESTTRANSACTION"));

            // Manifest 604 has status 'V' and cannot be made active.
            Assert.Equal("FMA0027", presenter.SetActiveManifestForTrailer(ref status, 604).Rows[0]["CODE"]);
            Assert.Equal("FMA0004", presenter.ForceManifestTrailerStatus(ref status, 999).Rows[0]["CODE"]);
            Assert.Equal("Y", status);
        }
    }
}
