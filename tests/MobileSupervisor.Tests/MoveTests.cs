/*
 * Tests MovePresenter's facility, location and move queries against three doors, a bay, one bill
 * and nine moves seeded for each test. The moves are built so that each filter of GetMoveDetails
 * (facility, location, transaction type, worker and date range) excludes at least one row. The
 * paging checks show that the first argument is a starting row number, not a page number.
 */
using System;
using System.Data;
using System.Linq;
using MobileSupervisor.Presenter.DockSupervisor.DockPresenter;
using Xunit;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Tests
{
    public class MoveTests : TestDatabase
    {
        public MoveTests()
        {
            // Moves 2, 3 and 4 are the only ones matching facility 10, door 1001, DROP and worker
            // fork07 in the range used below; 1 falls before the range, 9 after it, and 5 to 8
            // each differ in one other field.
            DataAccess.Execute(@"INSERT INTO LOCATION (ID, FACILITYID, LOCATIONNUMBER, DOORORBAY, UPDATETIMESTAMP) VALUES
  (1001, 10, 1, 'D', 'T'), (1002, 10, 2, 'D', 'T'), (1101, 10, 1, 'B', 'T'), (2001, 20, 1, 'D', 'T');
INSERT INTO BILL (ID, BILLNUMBER, ORIGINFACILITYID, DESTINATIONFACILITYID, CURRENTFACILITYID, DUEDATETIME, UPDATETIMESTAMP) VALUES
  (9001, '9990000001', 20, 10, 10, 'T', 'T');
INSERT INTO MOVE (ID, FACILITYID, LOCATIONID, BILLID, TRANSACTIONTYPE, WORKER, MOVETIMESTAMP) VALUES
  (1, 10, 1001, 9001, 'DROP', 'FORK07', '2026-12-12-23.59.00.000000'),
  (2, 10, 1001, 9001, 'DROP', 'FORK07', '2026-12-13-06.00.00.000000'),
  (3, 10, 1001, 9001, 'DROP', 'FORK07', '2026-12-13-07.00.00.000000'),
  (4, 10, 1001, 9001, 'DROP', 'fork07', '2026-12-14-23.00.00.000000'),
  (5, 10, 1001, 9001, 'PICK', 'FORK07', '2026-12-13-08.00.00.000000'),
  (6, 10, 1002, 9001, 'DROP', 'FORK07', '2026-12-13-08.00.00.000000'),
  (7, 10, 1001, 9001, 'DROP', 'FORK12', '2026-12-13-08.00.00.000000'),
  (8, 20, 2001, 9001, 'DROP', 'FORK07', '2026-12-13-08.00.00.000000'),
  (9, 10, 1001, 9001, 'DROP', 'FORK07', '2026-12-15-00.00.00.000000');");
        }

        [Fact]
        public void ListsFacilitiesAndLocationsInThePagesColumnOrder()
        {
            var presenter = new MovePresenter(View);
            DataTable facilities = presenter.GetAllFacilities("*", "N", "N");
            Assert.Equal(new[] { 10L, 20L }, facilities.AsEnumerable().Select(r => r.Field<long>("ID")).ToArray());
            Assert.Equal("Springfield", facilities.Rows[0]["DSPNAME"]);

            // Door 1 reads as 001.0 and 001-TLR, and bay 1 as 001.1 and 001-BAY; location 2001
            // belongs to facility 20 and is absent.
            DataTable locations = presenter.GetAllLocations(10, "2");
            Assert.Equal("ID", locations.Columns[0].ColumnName);
            Assert.Equal("LOCATIONDISPLAY", locations.Columns[6].ColumnName);
            Assert.Equal(new[] { ("1001", "001.0", "001-TLR"), ("1002", "002.0", "002-TLR"), ("1101", "001.1", "001-BAY") },
                locations.AsEnumerable().Select(r => ((string)r[0], (string)r[1], (string)r[6])).ToArray());
            // Builds the leading "All" row the way a page does, with a string in each of the seven
            // columns, which relies on the column order asserted above.
            DataRow all = locations.NewRow();
            all[0] = "0"; all[1] = "000.0"; all[2] = "ALL"; all[3] = "0"; all[4] = "All"; all[5] = "00000"; all[6] = "All-000";
            locations.Rows.InsertAt(all, 0);
        }

        [Fact]
        public void MovesByFilterAndDateRangeArePaged()
        {
            var presenter = new MovePresenter(View);
            DateTime from = new DateTime(2026, 12, 13), to = new DateTime(2026, 12, 14, 12, 0, 0);
            string status;
            int total;
            // Move 4, whose worker is in lower case and which falls late on the to day, still
            // counts, so the worker match ignores case and the upper bound spans that whole day;
            // the total is 3 and the first two rows, descending, are 4 and 3.
            DataTable page = presenter.GetMoveDetails(out status, 1, 2, "moveId", "desc", out total, 10, 1001, "DROP", from, to, "fork07");
            Assert.Equal("N", status);
            Assert.Equal(3, total);
            Assert.Equal(new[] { 4L, 3L }, page.AsEnumerable().Select(r => Convert.ToInt64(r["moveId"])).ToArray());
            // Starting at row 3 with a page size of 2 returns only move 2, the third of the three
            // rows.
            page = presenter.GetMoveDetails(out status, 3, 2, "moveId", "desc", out total, 10, 1001, "DROP", from, to, "fork07");
            Assert.Equal(new[] { 2L }, page.AsEnumerable().Select(r => Convert.ToInt64(r["moveId"])).ToArray());

            // Location 0, type "*" and an empty worker filter nothing, and a range from a day to
            // itself covers that day: moves 2, 3, 5, 6 and 7 give a total of 5.
            presenter.GetMoveDetails(out status, 1, 8, "moveId", "asc", out total, 10, 0, "*", from, from, "");
            Assert.Equal(5, total);
            // Facility 30 has no moves and yields a row whose CODE is FMA0007.
            Assert.Equal("FMA0007", presenter.GetMoveDetails(out status, 1, 8, "moveId", "asc", out total, 30, 0, "*", from, to, "").Rows[0]["CODE"]);
        }
    }
}
