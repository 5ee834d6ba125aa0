/*
 * Runs BillPresenter against a small seeded database and checks both the tables each bill screen
 * gets back and the rows each bill action writes. Every test starts from the rows the constructor
 * inserts: one load door, three manifests, seven bills in different states, their moves, flags,
 * commodities, a lane and a block. After each call the test reads the status string, where N means
 * success and Y means refused, and most refusals are matched by their FMA code. Several actions
 * return null on success, so the test then queries the changed rows through DataAccess.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each fact, so every test gets its own presenter and runs the
    /// seed again.
    /// </summary>
    public class BillTests : TestDatabase
    {
        /// <summary>
        /// The presenter is built on the shared View, so changing View.objLoginType.Sessionid
        /// changes the session this presenter sees.
        /// </summary>
        readonly BillPresenter bills;

        // Door 5 loads for Shelbyville (definition 81, manifest 82 open at it); manifest 83 is in the yard.
        // Bill 1 is loaded on manifest 82, 2 is on the dock, 3 is blocked from 81, 4 is a city bill,
        // 5 is inactive and delivered, 6 is closed, 7 is at Shelbyville.
        public BillTests()
        {
            bills = new BillPresenter(View);
            // Only facility 30 is inserted here. The assertions treat 10 as Springfield, where the
            // work happens, and 20 as Shelbyville. Location 11 is bay 1, shown as 001-BAY, where
            // the DROP moves leave bills 1 and 2. Move 2 picks bill 1 at door 5. Dates are stored
            // as text in yyyy-MM-dd-HH.mm.ss.ffffff form, and 0001-01-01 stands for an empty date.
            DataAccess.Execute(@"
INSERT INTO FACILITY VALUES (30, '0013', 'Capital City', 'CAP', 'Y', 'Y');
INSERT INTO LOCATION (ID, FACILITYID, LOCATIONNUMBER, DOORORBAY, LOCATIONACTIVITYCODE, ACTIVITYSTATUSCODE, UNIT, ATDOORDEFINITIONID, MANIFESTID, UPDATETIMESTAMP)
  VALUES (5, 10, 5, 'D', 'LOAD', 'O', '530102', 81, 82, 'T'), (11, 10, 1, 'B', NULL, NULL, '*None', 0, 0, 'T');
INSERT INTO PROFILEDEFINITION (ID, LOCATIONID, STACKPOSITION, DEFINITIONACTION, USEDISPLAY, UNIT, DESTINATIONFACILITYID, CUTTIME, UPDATETIMESTAMP)
  VALUES (81, 5, 0, 'LOAD', 'Shelbyville Road', '530102', 20, '18:30', 'T');
INSERT INTO MANIFEST (ID, MANIFESTNUMBER, ORIGINID, DESTINATIONID, CURRENTID, UNIT, LOCATIONID, MANIFESTSTATUSCODE, UPDATETIMESTAMP)
  VALUES (82, '820001', 10, 20, 10, '530102', 5, 'O', 'T'), (83, '830001', 10, 20, 10, '280201', 0, 'O', 'T'), (84, '840001', 10, 20, 10, '280202', 0, 'C', 'T');
INSERT INTO BILL (ID, BILLNUMBER, ORIGINFACILITYID, DESTINATIONFACILITYID, CURRENTFACILITYID, HANDLINGUNITS, WEIGHT, BILLSTATUS, ISPRIORITY, ISSUPERHOT, CITYROUTE, DUEDATETIME, DELIVERYDATE, UPDATETIMESTAMP) VALUES
  (1, '8880000001', 10, 20, 10, 4, 2400, 'P', 'Y', 'N', '', '2026-12-15-17.00.00.000000', '0001-01-01-00.00.00.000000', 'T'),
  (2, '8880000002', 10, 20, 10, 2, 1500, 'P', 'N', 'Y', '', '2026-12-14-12.00.00.000000', '0001-01-01-00.00.00.000000', 'T'),
  (3, '8880000003', 10, 20, 10, 3, 900, 'P', 'N', 'N', '', '2026-12-16-17.00.00.000000', '0001-01-01-00.00.00.000000', 'T'),
  (4, '8880000004', 20, 10, 10, 2, 800, 'P', 'Y', 'N', 'Coal Region', '2026-12-14-10.00.00.000000', '0001-01-01-00.00.00.000000', 'T'),
  (5, '8880000005', 20, 10, 10, 1, 300, 'I', 'N', 'N', '', '2026-12-10-17.00.00.000000', '2026-12-11-14.20.00.000000', 'T'),
  (6, '8880000006', 30, 10, 10, 2, 700, 'C', 'N', 'N', '', '2026-12-09-17.00.00.000000', '0001-01-01-00.00.00.000000', 'T'),
  (7, '8880000007', 10, 30, 20, 3, 1200, 'P', 'N', 'N', '', '2026-12-16-17.00.00.000000', '0001-01-01-00.00.00.000000', 'T');
INSERT INTO MANIFESTDETAIL (ID, MANIFESTID, BILLID, DETAILSTATUS, HANDLINGUNITS, WEIGHT, UPDATETIMESTAMP) VALUES (1, 82, 1, 'L', 4, 2400, 'T'), (2, 84, 6, 'L', 2, 700, 'T');
INSERT INTO BILLFLAG VALUES (1, 1, 'G', 'Gold Medal'), (2, 2, 'H', 'Hazardous');
INSERT INTO BILLCOMMODITY VALUES (1, 1, 8, 'GEN', '', 'CTN', 'Hand tools', 1600), (2, 1, 4, 'GEN', '', 'PLT', 'Tool chests', 800);
INSERT INTO LANE VALUES (10, 30, 1, 20);
INSERT INTO MOVE VALUES (1, 10, 11, 1, 'DROP', 'FORK07', 4, '2026-12-13-05.10.00.000000'), (2, 10, 5, 1, 'PICK', 'FORK07', 4, '2026-12-13-06.40.00.000000'),
  (3, 10, 11, 2, 'DROP', 'FORK03', 2, '2026-12-13-05.20.00.000000');
INSERT INTO BILLBLOCK VALUES (81, 3);");
        }

        [Fact]
        public void HeaderByProNumber_IsTypedAndAnUnknownProIsFMA0004()
        {
            string status = "";
            // A bill that is found sets status N. Its header columns come back typed, so date text
            // arrives as DateTime and the 0001-01-01 delivery date arrives as DateTime.MinValue.
            DataTable header = bills.getBillHeaderByNumber(ref status, "8880000001");
            Assert.Equal("N", status);
            DataRow row = header.Rows[0];
            Assert.Equal(1, row.Field<int>("BILLHEADERID"));
            Assert.Equal(new DateTime(2026, 12, 15, 17, 0, 0), (DateTime)row["DUEDATETIME"]);
            Assert.Equal(DateTime.MinValue, (DateTime)row["DELIVERYDATE"]);
            // BRINGBACKDATE is not seeded, yet it still arrives as a DateTime and not as DBNull.
            Assert.IsType<DateTime>(row["BRINGBACKDATE"]);
            Assert.Equal("Springfield", row["CURRENTFACILITYDISPLAYNAME"]);
            // CURRENTID is compared as text, so the check holds whatever integer type the column
            // has.
            Assert.Equal("10", row["CURRENTID"].ToString());
            Assert.Equal("G", row["FLAGDISPLAY"]);

            // An unknown pro still returns a table: one row holding FMA0004 and the current
            // facility name, with status Y.
            DataTable missing = bills.getBillHeaderByNumber(ref status, "9990000000");
            Assert.Equal("Y", status);
            Assert.Equal("FMA0004", Code(missing));
            Assert.Equal("Springfield", missing.Rows[0]["CURRENTFACILITYDISPLAYNAME"]);
        }

        [Fact]
        public void BillTabs_ShowLocationDropsCommodityLanesFlagsAndCurrentManifest()
        {
            string status = "";
            int total = 0;
            // Bill 1 is on manifest 82, which is open at door 5. So the location tab shows the
            // door, the manifest's trailer and bill status P.
            DataTable location = bills.getBillInventoryLocation(ref status, 1, 4, "ID", "ASC", ref total, 1);
            Assert.Equal(("N", 1), (status, total));
            Assert.Equal(("005-TLR", "530102", "P"), ((string)location.Rows[0]["LOCATIONDISPLAY"], (string)location.Rows[0]["TRAILERNUMBER"], (string)location.Rows[0]["BILSTATUS"]));

            // Bill 1 is going to facility 20, which matches definition 81, and no lock exists yet,
            // so ISLOCKED is N.
            DataTable drops = bills.getBillDropLocations(ref status, 1, 4, "ID", "ASC", ref total, 1);
            Assert.Equal(81L, drops.Rows[0]["DEFINITIONID"]);
            Assert.Equal("N", drops.Rows[0]["ISLOCKED"]);
            // Bill 3 has a BILLBLOCK row against 81, the only definition, so no drop location is
            // left for it.
            bills.getBillDropLocations(ref status, 1, 4, "ID", "ASC", ref total, 3);
            Assert.Equal("Y", status); // blocked from the only definition

            // Bill 1 has two commodity lines. Sorted by ID, Hand tools (ID 1) comes first, and the
            // total counts both lines.
            DataTable commodity = bills.getBillProperties(ref status, 1, 4, "ID", "ASC", ref total, 1);
            Assert.Equal(2, total);
            Assert.Equal("Hand tools", commodity.Rows[0]["DESCRIPTION"]);

            DataTable lanes = bills.getLaneRoutes(out status, 4, "C");
            Assert.Equal("Y", status); // a city bill is at its destination
            // Sending bill 3 to facility 30 makes it need the lane from 10 to 30 by way of 20. The
            // route rows come back as Shelbyville, then Capital City.
            DataAccess.Execute("UPDATE BILL SET DESTINATIONFACILITYID = 30 WHERE ID = 3");
            lanes = bills.getLaneRoutes(out status, 3, "C");
            Assert.Equal(new[] { "Shelbyville", "Capital City" }, lanes.Rows.Cast<DataRow>().Select(r => (string)r["DESTDSPNAME"]));

            Assert.Equal("G", bills.getBillFlags(ref status, 1).Rows[0]["FLAGCODE"]);
            // Bill 3 has no BILLFLAG row, which is reported as FMA0007 rather than as an empty
            // table.
            Assert.Equal("FMA0007", Code(bills.getBillFlags(ref status, 3)));

            int moveId = -1;
            string manifest = "", trailer = "", door = "";
            // The manifest comes from bill 1's detail row on 82. The move ID is 2, the PICK at
            // door 5, which is the later of bill 1's two moves.
            bills.GetBillCurrentManifest(ref status, 1, ref moveId, ref manifest, ref trailer, ref door);
            Assert.Equal(("N", 2, "820001", "530102", "005-TLR"), (status, moveId, manifest, trailer, door));
            // Bill 2 is on no manifest, so the lookup returns FMA0007.
            Assert.Equal("FMA0007", Code(bills.GetBillCurrentManifest(ref status, 2, ref moveId, ref manifest, ref trailer, ref door)));
        }

        [Fact]
        public void MovesOfOneBill_ArePagedAndFilteredByType()
        {
            // Sorting by moveId descending puts move 2 at the top: the PICK by FORK07 at door 5,
            // with its type shown as the short text Pick.
            DataTable moves = bills.getMoveDetailsByBill(out string status, 1, 4, "moveId", "desc", out int total, "8880000001", "*");
            Assert.Equal(("N", 2), (status, total));
            Assert.Equal(2L, moves.Rows[0]["moveId"]);
            Assert.Equal(("Pick", "FORK07", "005-TLR"), ((string)moves.Rows[0]["TRANSACTIONTYPESHORTDESC"], (string)moves.Rows[0]["PROFILENAME"], (string)moves.Rows[0]["LOCATIONDISPLAY"]));
            // This only checks that the move time is rendered as some text, not its format.
            Assert.True(moves.Rows[0]["SOURCETIMESTAMP"].ToString().Length > 6);

            // The pro is given with a dash and the type filter is DROP. Bill 1 still matches and
            // only move 1 is left, so the dashed form is accepted.
            bills.getMoveDetailsByBill(out status, 1, 4, "moveId", "asc", out total, "888-0000001", "DROP");
            Assert.Equal(1, total);
            // Bill 3 has no moves, which gives FMA0007.
            Assert.Equal("FMA0007", Code(bills.getMoveDetailsByBill(out status, 1, 4, "moveId", "asc", out total, "8880000003", "*")));
        }

        [Fact]
        public void CodeBill_CodesItsManifestDetailAndRefusesABillNotPendingHere()
        {
            string status = "";
            // Bill 1 is pending at facility 10 and on manifest 82. Coding it returns null and
            // marks its manifest detail as coded.
            Assert.Null(bills.CodeBills(ref status, 10, 1, "OND"));
            Assert.Equal("N", status);
            Assert.Equal("Y", DataAccess.Scalar("SELECT ISCODED FROM MANIFESTDETAIL WHERE ID = 1"));
            // Closed bill 6 and bill 7, which sits at facility 20, both get the same FMA0283
            // refusal.
            Assert.Equal("FMA0283", Code(bills.CodeBills(ref status, 10, 6, "OND")));
            Assert.Equal("FMA0283", Code(bills.CodeBills(ref status, 10, 7, "OND")));
        }

        [Fact]
        public void ReviveAndReopen_FollowTheBillStatus()
        {
            // Bill 5 is inactive and delivered. Both the check and a revive passing N return
            // FMA0181, while passing Y goes ahead.
            Assert.Equal("FMA0181", Code(bills.IsValidReviveBill(out string status, 5)));
            Assert.Equal("FMA0181", Code(bills.ReviveBill(out status, 5, "N")));
            // Pending bill 1 is refused with FMA0117. Bill 7, which is at facility 20, is refused
            // with FMA0173.
            Assert.Equal("FMA0117", Code(bills.IsValidReviveBill(out status, 1)));
            Assert.Equal("FMA0173", Code(bills.IsValidReviveBill(out status, 7)));
            // Reviving with Y puts the bill back to P and resets its delivery date to the empty
            // 0001-01-01 value.
            bills.ReviveBill(out status, 5, "Y");
            Assert.Equal("N", status);
            Assert.Equal("P", DataAccess.Scalar("SELECT BILLSTATUS FROM BILL WHERE ID = 5"));
            Assert.StartsWith("0001-01-01", (string)DataAccess.Scalar("SELECT DELIVERYDATE FROM BILL WHERE ID = 5"));

            // Reopen is refused for pending bill 1 (FMA0027). Closed bill 6 becomes P.
            Assert.Equal("FMA0027", Code(bills.ReopenBill(out status, 1)));
            bills.ReopenBill(out status, 6);
            Assert.Equal("N", status);
            Assert.Equal("P", DataAccess.Scalar("SELECT BILLSTATUS FROM BILL WHERE ID = 6"));
        }

        [Fact]
        public void TransferBill_ValidatesThenMovesTheDetail()
        {
            string status = "";
            // With manifest 0 and Y, the call checks bill 1 and returns null with status N.
            Assert.Null(bills.TransferBill(ref status, 1, 0, "Y"));
            Assert.Equal("N", status);
            // Transferring to manifest 83 rewrites the MANIFESTID on bill 1's detail row.
            bills.TransferBill(ref status, 1, 83, "N");
            Assert.Equal("N", status);
            Assert.Equal(83L, DataAccess.Scalar("SELECT MANIFESTID FROM MANIFESTDETAIL WHERE ID = 1"));

            // The page refreshes: the bill is now on a trailer in the yard.
            int moveId = -1, total = 0;
            string manifest = "", trailer = "", location = "";
            bills.GetBillCurrentManifest(ref status, 1, ref moveId, ref manifest, ref trailer, ref location);
            // Manifest 83 has location 0, so the door comes back empty and the inventory tab reads
            // YARD instead of a door.
            Assert.Equal(("830001", "280201", ""), (manifest, trailer, location));
            Assert.Equal("YARD", bills.getBillInventoryLocation(ref status, 1, 4, "ID", "ASC", ref total, 1).Rows[0]["LOCATIONDISPLAY"]);
        }

        [Fact]
        public void TransferBill_RefusalCodes()
        {
            string status = "";
            // These bills are refused: unknown 99 (FMA0007), bill 7 at another facility (FMA0283),
            // closed bill 6 (FMA0027), and bill 2, which is on no manifest (FMA0004).
            Assert.Equal("FMA0007", Code(bills.TransferBill(ref status, 99, 0, "Y")));
            Assert.Equal("FMA0283", Code(bills.TransferBill(ref status, 7, 0, "Y")));
            Assert.Equal("FMA0027", Code(bills.TransferBill(ref status, 6, 0, "Y")));
            Assert.Equal("FMA0004", Code(bills.TransferBill(ref status, 2, 0, "Y")));
            // Here the target manifest is refused: 84 is closed (FMA0027), and 82 already holds
            // bill 1 (FMA0026).
            Assert.Equal("FMA0027", Code(bills.TransferBill(ref status, 1, 84, "N")));
            Assert.Equal("FMA0026", Code(bills.TransferBill(ref status, 1, 82, "N")));
            // Replacing the session ID on the shared view makes an otherwise valid transfer fail
            // with FMA0003.
            View.objLoginType.Sessionid = "gone";
            Assert.Equal("FMA0003", Code(bills.TransferBill(ref status, 1, 83, "N")));
        }

        [Fact]
        public void LockBills_LocksToTheDoorAndListsEveryUnknownPro()
        {
            string status = "";
            // Locks bills 1 and 3 to door 5 in zone A with sequence 2. The lock row takes
            // definition 81 from the door.
            Assert.Null(bills.LockBills(ref status, 5, "D", "A", 2, "*", "8880000001,8880000003"));
            Assert.Equal("N", status);
            DataTable lockRow = DataAccess.Query("SELECT LOCATIONID, PROFILEDEFINITIONID, ZONE, SEQUENCE FROM BILLLOCK WHERE BILLID = 3");
            Assert.Equal(new object[] { 5L, 81L, "A", 2L }, lockRow.Rows[0].ItemArray);

            // One unknown pro plus bill 7, which is at facility 20, make the whole request fail.
            // Each bad pro gets its own help row, and valid bill 2 gets no lock.
            DataTable refused = bills.LockBills(ref status, 5, "D", "A", 1, "*", "8880000002,9990000001,8880000007");
            Assert.Equal("Y", status);
            Assert.Equal(new[] { "Invalid Bill Number (9990000001)", "Invalid Bill Number (8880000007)" },
                refused.Rows.Cast<DataRow>().Select(r => (string)r["HELPMESSAGE"]));
            Assert.Equal(0L, DataAccess.Scalar("SELECT COUNT(*) FROM BILLLOCK WHERE BILLID = 2"));
            // Location 9 does not exist, which gives FMA0035.
            Assert.Equal("FMA0035", Code(bills.LockBills(ref status, 9, "D", "A", 1, "*", "8880000002")));
        }

        [Fact]
        public void UnlockBills_RemovesTheLocksOrListsUnknownPros()
        {
            string status = "";
            // Sets up two kinds of lock: a BILLLOCK row for bill 2 and the ISLOCKED flag on bill
            // 1's manifest detail.
            bills.LockBills(ref status, 5, "D", "A", 1, "*", "8880000002");
            DataAccess.Execute("UPDATE MANIFESTDETAIL SET ISLOCKED = 'Y' WHERE ID = 1");
            // One unknown pro stops the whole unlock, so bill 2's lock is still there afterwards.
            Assert.Equal("Invalid Bill Number (9990000001)", bills.UnlockBills(ref status, "8880000002,9990000001").Rows[0]["HELPMESSAGE"]);
            Assert.Equal(1L, DataAccess.Scalar("SELECT COUNT(*) FROM BILLLOCK"));

            // With both pros valid, the BILLLOCK row is removed and bill 1's detail flag goes back
            // to N.
            bills.UnlockBills(ref status, "8880000002,8880000001");
            Assert.Equal("N", status);
            Assert.Equal(0L, DataAccess.Scalar("SELECT COUNT(*) FROM BILLLOCK"));
            Assert.Equal("N", DataAccess.Scalar("SELECT ISLOCKED FROM MANIFESTDETAIL WHERE ID = 1"));
        }

        [Fact]
        public void DropLock_LocksTheBillToADefinitionAndUnlocksIt()
        {
            string status = "";
            int total = 0;
            // Locks bill 3 to definition 81 and returns null on success.
            Assert.Null(bills.LockBillDropLocation(ref status, 3, 81, "*", "P"));
            Assert.Equal("N", status);
            // Lists facility 10's active load definitions for bill 3. Definition 81 is the only
            // one, and it now shows ISLOCKED Y.
            DataTable definitions = bills.getActiveLoadDefinitionsForFacility(ref status, 1, 4, "LOCATIONNUMBER", "ASC", ref total, 10, "*", "*", 1, "LOAD", "A", 3);
            Assert.Equal(("N", 1, 81L, "Y"), (status, total, (long)definitions.Rows[0]["ID"], (string)definitions.Rows[0]["ISLOCKED"]));
            // The text filter matches part of USEDISPLAY: Shelby finds Shelbyville Road, and
            // Capital finds nothing, which gives FMA0007.
            bills.getActiveLoadDefinitionsForFacility(ref status, 1, 4, "USEDISPLAY", "ASC", ref total, 10, "*", "Shelby", 1, "LOAD", "A", 3);
            Assert.Equal(("N", 1), (status, total));
            Assert.Equal("FMA0007", Code(bills.getActiveLoadDefinitionsForFacility(ref status, 1, 4, "USEDISPLAY", "ASC", ref total, 10, "*", "Capital", 1, "LOAD", "A", 3)));
            // With the lock in place, bill 3's drop tab returns a row marked as locked, where the
            // block alone left it none.
            Assert.Equal("Y", bills.getBillDropLocations(ref status, 1, 4, "ID", "ASC", ref total, 3).Rows[0]["ISLOCKED"]);
            Assert.Equal("FMA0027", Code(bills.LockBillDropLocation(ref status, 6, 81, "*", "C")));

            // Unlocking by facility 10 and bill 3 removes the lock. A second call finds nothing
            // and returns FMA0007.
            Assert.Null(bills.UnLockBillDropLocation(ref status, 10, 3));
            Assert.Equal("N", status);
            Assert.Equal("FMA0007", Code(bills.UnLockBillDropLocation(ref status, 10, 3)));
        }

        [Fact]
        public void PriorityBills_SummaryRoadAndCity()
        {
            string status = "";
            int total = 0;
            // Shelbyville's road lane holds bills 1, 2 and 3 (bill 7 is already at 20). Their
            // weights add up to 2400 + 1500 + 900 = 4800. The counts are one priority bill (bill
            // 1), one gold medal bill (bill 1's G flag) and one super hot bill (bill 2).
            DataTable road = bills.getviewPriorityBillsSummary(ref status, 1, 10, "ID", "ASC", ref total, 0, 0, 0, "R", "N");
            Assert.Equal(("N", 1), (status, total));
            DataRow lane = road.Rows[0];
            Assert.Equal(("Shelbyville", 3L, 1L, 1L, 1L, 4800L), ((string)lane["destFacility"], (long)lane["totalBillCount"], (long)lane["priorityBillCount"],
                (long)lane["goldMedalBillCount"], (long)lane["superHotBillCount"], (long)lane["Weight"]));
            // City bills are summed by CITYROUTE, so bill 4 shows up as the Coal Region row
            // flagged C.
            DataTable city = bills.getviewPriorityBillsSummary(ref status, 1, 10, "ID", "ASC", ref total, 0, 0, 0, "C", "N");
            Assert.Equal(("Coal Region", "C"), ((string)city.Rows[0]["routeDescription"], (string)city.Rows[0]["roadCityFlag"]));

            // Only bills 1 and 2 are listed, and they are the priority and super hot bills.
            // Pending bill 3 is neither, so it is not listed. Sorted by ID, bill 1 comes before
            // bill 2.
            DataTable roadBills = bills.getviewPriorityBillsRoad(ref status, 1, 10, "ID", "ASC", ref total, 0, 0, 9, "*", "*", "*", 0,
                "0001-01-01", "0001-01-01", "0001-01-01", "0001-01-01", "0001-01-01", "*", 0, "N");
            Assert.Equal(new[] { "8880000001", "8880000002" }, roadBills.Rows.Cast<DataRow>().Select(r => (string)r["billNumber"]));
            // Bill 2 is attracted to door 5's definition. Its location and arrival come from DROP
            // move 3 at bay 1, split into date text and time text.
            DataRow superHot = roadBills.Rows[1];
            Assert.Equal(("005-TLR", "001-BAY", "2026-12-13", "05:20"), ((string)superHot["attractedLocationDisplay"],
                (string)superHot["locationDisplay"], (string)superHot["arrivalDate"], (string)superHot["arrivalTime"]));

            // The city list is filtered by route name. Bill 4 has no moves, so its location is
            // empty text, and an unknown route such as Downtown gives FMA0007.
            DataTable cityBills = bills.getviewPriorityBillsCity(out status, 1, 10, "ID", "ASC", out total, "*", "*", "*", 0, 0,
                "0001-01-01", "0001-01-01", "0001-01-01", "0001-01-01", "*", "0001-01-01", "*", "Coal Region", 0, "N");
            Assert.Equal(("N", "8880000004", ""), (status, (string)cityBills.Rows[0]["billNumber"], (string)cityBills.Rows[0]["locationDisplay"]));
            Assert.Equal("FMA0007", Code(bills.getviewPriorityBillsCity(out status, 1, 10, "ID", "ASC", out total, "*", "*", "*", 0, 0,
                "0001-01-01", "0001-01-01", "0001-01-01", "0001-01-01", "*", "0001-01-01", "*", "Downtown", 0, "N")));
        }

        [Fact]
        public void AttractedAndBlockedBills_BlockAndUnblock()
        {
            string status = "";
            int total = 0;
            // Definition 81 attracts the pending bills bound for facility 20 unless they are
            // blocked, so it returns bills 1 and 2 but not bill 3.
            DataTable attracted = bills.getBillsAttractedByDefinition(ref status, 1, 6, "ID", "ASC", ref total, 81, 1);
            Assert.Equal(new[] { 1L, 2L }, attracted.Rows.Cast<DataRow>().Select(r => (long)r["BILLID"]));
            DataRow loaded = attracted.Rows[0];
            // Bill 1 is fully loaded on manifest 82: 4 handling units loaded, none pending, with
            // that manifest's trailer and its open status.
            Assert.Equal((4L, 0L, "530102", "O"), ((long)loaded["TOTALHUSLOADED"], (long)loaded["TOTALHUSPENDING"], (string)loaded["UNIT"], (string)loaded["LOCALMANIFESTSTATUSCODE"]));
            // UNITQUANTITY is bill 2's two handling units. It is read through Convert so the
            // column's integer type does not matter.
            Assert.Equal(2, Convert.ToInt16(attracted.Rows[1]["UNITQUANTITY"]));
            attracted.Rows[1]["ISLOCKED"] = "True";

            DataTable blocked = bills.getBlockedBillsByDefinition(ref status, 1, 6, "BILLNUMBER", "ASC", ref total, 81);
            Assert.Equal(("N", 3L), (status, (long)blocked.Rows[0]["BILLHEADERID"]));

            // Blocking bill 2 works once, and a repeat is refused as a duplicate (FMA0026). After
            // that, 81 attracts only bill 1.
            Assert.Null(bills.BlockBillFromDefinition(ref status, 2, 81));
            Assert.Equal("N", status);
            Assert.Equal("FMA0026", Code(bills.BlockBillFromDefinition(ref status, 2, 81)));
            Assert.Equal(1, bills.getBillsAttractedByDefinition(ref status, 1, 6, "ID", "ASC", ref total, 81, 1).Rows.Count);

            // Unblock takes the pro, not the ID. A second unblock finds nothing (FMA0007), and
            // bill 3 is attracted again, making the total two.
            Assert.Null(bills.UnBlockBillFromDefinition(ref status, 81, "8880000003"));
            Assert.Equal("N", status);
            Assert.Equal("FMA0007", Code(bills.UnBlockBillFromDefinition(ref status, 81, "8880000003")));
            bills.getBillsAttractedByDefinition(ref status, 1, 6, "ID", "ASC", ref total, 81, 1);
            Assert.Equal(2, total);
        }
    }
}
