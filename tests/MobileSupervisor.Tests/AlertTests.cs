/*
 * Runs AlertPresenter against a seeded database. The constructor loads eight alert classes, three
 * alert types, reason sets for opening and closing HOLD-LOCN and for closing MIS-LOAD, four doors
 * and five alerts, four of them in facility 10. Each test reads or changes alerts through the
 * presenter and checks the table it returns. The refusals checked here come back as a row with an
 * FMA CODE, and where the status is checked it is "Y" for those and "N" for results.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Tests
{
    public class AlertTests : TestDatabase
    {
        const string T0 = "2026-12-13-06.00.00.000000";
        readonly AlertPresenter presenter;

        public AlertTests()
        {
            presenter = new AlertPresenter(View);
            DataAccess.Execute(@"
INSERT INTO ALERTCLASS VALUES (1, 'Misload', 1), (2, 'Exception', 2), (3, 'Close', 3), (4, 'Cut', 4),
  (5, 'Hot', 5), (6, 'Held', 6), (7, 'Scale', 7), (9, 'Conflict', 8);
INSERT INTO ALERTTYPE VALUES ('MIS-LOAD', 1, 'Bill Misloaded'), ('HOT-BILL', 5, 'Hot Bill Waiting'), ('HOLD-LOCN', 6, 'Location Held');
INSERT INTO ALERTREASON VALUES
  (1, 10, 'HOLD-LOCN', 'OPEN', 'Safety Issue', 'Safety issue at door', 'SAFETY', 1),
  (4, 11, 'HOLD-LOCN', 'CLOSE', 'Safety Cleared', 'Safety issue cleared', 'SAFETY', 1),
  (5, 11, 'HOLD-LOCN', 'CLOSE', 'Repaired', 'Repaired by maintenance', 'MAINT', 2),
  (6, 11, 'HOLD-LOCN', 'CLOSE', 'Released', 'Released by supervisor', '*', 3),
  (7, 21, 'MIS-LOAD', 'CLOSE', 'Bill Reloaded', 'Bill moved to the right trailer', '*', 1);
INSERT INTO LOCATION (ID, FACILITYID, LOCATIONNUMBER, DOORORBAY, LOCATIONACTIVITYCODE, ACTIVITYSTATUSCODE, UNIT, UPDATETIMESTAMP) VALUES
  (1001, 10, 1, 'D', 'LOAD', 'O', '530101', @p0), (1002, 10, 2, 'D', NULL, NULL, '*None', @p0),
  (1003, 10, 3, 'D', NULL, NULL, '*None', @p0), (2001, 20, 1, 'D', NULL, NULL, '*None', @p0);
INSERT INTO ALERT (ID, FACILITYID, ALERTCODE, LOCATIONID, UNIT, BILLNUMBER, ALERTSTATUS, OPENPROFILEID, OPENTIMESTAMP) VALUES
  (1, 10, 'MIS-LOAD', 1001, '530101', '1000000017', 'O', 100, @p0),
  (2, 10, 'HOT-BILL', 1001, '', '1000000025', 'O', 0, @p0),
  (3, 10, 'HOT-BILL', 1002, '', '1000000033', 'O', 0, @p0),
  (4, 10, 'MIS-LOAD', 1002, '', '1000000041', 'C', 0, @p0),
  (5, 20, 'HOT-BILL', 2001, '', '1000000058', 'O', 0, @p0);", T0);
        }

        /// <summary>
        /// Lists the alerts of the login's facility as one page of up to 1000 rows, highest ID
        /// first, with the other two filters left at "*"; the facility-20 alert 5 never appears.
        /// </summary>
        DataTable List(int classId, string alertStatus, string location, out string status)
        {
            status = "";
            int total = 0;
            return presenter.GetAlerts("*", ref status, 1, 1000, "ID", "DESC", ref total, View.objLoginType.FacilityID, classId, alertStatus, "*", location);
        }

        [Fact]
        public void AlertCount_GivesOpenAlertsPerClassInPanelOrder()
        {
            // Only open facility-10 alerts count: alert 4 is closed and alert 5 is in facility 20,
            // so Misload gets 1 and Hot gets 2, while the classes with no alert still get a row
            // with 0.
            DataTable counts = presenter.GetAlertCount(0, 10);

            Assert.Equal(new[] { "Misload", "Exception", "Close", "Cut", "Hot", "Held", "Scale", "Conflict" },
                counts.Rows.Cast<DataRow>().Select(r => (string)r["SHORTDESC"]));
            Assert.Equal(new[] { 1, 0, 0, 0, 2, 0, 0, 0 }, counts.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["CNT"])));
        }

        /// <summary>
        /// The facility-10 alerts are 1 (open Misload, door 001), 2 (open Hot, 001), 3 (open Hot,
        /// 002) and 4 (closed Misload, 002). Class 5 picks 2 and 3, and location 002 picks 3 and 4.
        /// There is no open Held alert, so that case returns the FMA0007 row with status "Y".
        /// </summary>
        [Theory]
        [InlineData(0, "*", "*", "4,3,2,1")]
        [InlineData(0, "O", "*", "3,2,1")]
        [InlineData(0, "C", "*", "4")]
        [InlineData(5, "*", "*", "3,2")]
        [InlineData(0, "*", "002", "4,3")]
        [InlineData(6, "O", "*", "FMA0007")]
        public void GetAlerts_FiltersByClassStatusAndLocation(int classId, string alertStatus, string location, string expected)
        {
            string status;
            DataTable alerts = List(classId, alertStatus, location, out status);

            if (expected.StartsWith("FMA"))
            {
                Assert.Equal("Y", status);
                Assert.Equal(expected, alerts.Rows[0]["CODE"]);
                return;
            }
            Assert.Equal("N", status);
            Assert.Equal(expected, string.Join(",", alerts.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ID"]))));
            // STATUS comes back as a word: O reads OPEN and C reads CLOSED.
            if (alertStatus != "*")
                Assert.All(alerts.Rows.Cast<DataRow>(), r => Assert.Equal(alertStatus == "O" ? "OPEN" : "CLOSED", r["STATUS"]));
        }

        [Fact]
        public void GetAlert_ShowsOneAlertOfTheFacility()
        {
            string status = "";
            // Alert 1 comes back joined with its class, type, location and opener; door 1 shows as
            // 001-TLR and the opening profile 100 as SUP1.
            DataTable alert = presenter.GetAlert(ref status, 1, "VW-ALERTS-VM");

            Assert.Equal("N", status);
            DataRow row = alert.Rows[0];
            Assert.Equal("Misload", row["ALERTCLASSSHORTDESC"]);
            Assert.Equal("Bill Misloaded", row["SHORTDESC"]);
            Assert.Equal("001-TLR", row["locationDisplay"]);
            Assert.Equal("530101", row["UNIT"]);
            Assert.Equal("SUP1", row["OPENUSERPROFILEVALUE"]);
            Assert.Equal("MIS-LOAD", row["ALERTCODE"]);
            Assert.Equal("Open", row["LOCSTATUSSHORTDESC"]);
            Assert.Equal("Load", row["LOCACTIVITYSHORTDESC"]);
            Assert.Equal("N", row["Isheld"]);

            // Alert 5 belongs to facility 20 and gets FMA0035 instead of data.
            Assert.Equal("FMA0035", presenter.GetAlert(ref status, 5, "VW-ALERTS-VM").Rows[0]["CODE"]);
        }

        [Fact]
        public void GetAlertReasons_GivesTheSetOfCodeAndActionFilteredByMatchValue()
        {
            string status = "";
            DataTable open = presenter.GetAlertReasons(ref status, "HOLD-LOCN", "OPEN", "*");
            Assert.Equal("N", status);
            Assert.Equal("Safety Issue", open.Rows.Cast<DataRow>().Single()["DESCRIPTION"]);

            // Match value SAFETY keeps reasons 4 (SAFETY) and 6 ('*') of close set 11 and drops
            // reason 5 (MAINT).
            DataTable close = presenter.GetAlertReasons(ref status, "HOLD-LOCN", "CLOSE", "SAFETY");
            Assert.Equal(new[] { "Safety issue cleared", "Released by supervisor" }, close.Rows.Cast<DataRow>().Select(r => (string)r["DISPLAYDESC"]));
            Assert.All(close.Rows.Cast<DataRow>(), r => Assert.Equal(11L, r["REASONSETID"]));
        }

        [Fact]
        public void CloseAlert_NeedsAReasonOfTheAlertsCloseSetAndAnOpenAlert()
        {
            string status = "";
            // Reason 6 belongs to the HOLD-LOCN close set, not to the MIS-LOAD set of alert 1, so
            // the close is refused.
            Assert.Equal("FMA0077", presenter.CloseAlert(ref status, 1, 6).Rows[0]["CODE"]);
            Assert.Equal("Y", status);

            presenter.CloseAlert(ref status, 1, 7);
            Assert.Equal("N", status);
            Assert.Equal("CLOSED", List(0, "C", "001", out status).Rows.Cast<DataRow>().Single()["STATUS"]);

            // Alert 1 is already closed, so a second close gets FMA0002.
            Assert.Equal("FMA0002", presenter.CloseAlert(ref status, 1, 7).Rows[0]["CODE"]);
        }

        [Fact]
        public void HoldLocation_HoldsTheDoorUntilReleased()
        {
            string status = "";
            // Gives 1 when location 1003 meets the LocationRules condition for the action, else 0.
            Func<string, long> matches = action => (long)DataAccess.Scalar(
                "SELECT COUNT(*) FROM LOCATION L WHERE L.ID = 1003 AND " + LocationRules.Condition(action));

            // Reason 4 is a close reason, so opening a hold with it fails with FMA0077.
            Assert.Equal("FMA0077", presenter.OpenAlertForHoldLocation(ref status, "003-TLR", "D", 4).Rows[0]["CODE"]);
            // The text "3.0" still finds door 3, location 1003, as the checks below show.
            presenter.OpenAlertForHoldLocation(ref status, "3.0", "D", 1);
            Assert.Equal("N", status);
            Assert.Equal(1L, matches("MS-RLS-HLD-LOC"));
            Assert.Equal(0L, matches("MS-HLD-ACT-LOC"));
            Assert.NotEqual(T0, DataAccess.Scalar("SELECT UPDATETIMESTAMP FROM LOCATION WHERE ID = 1003"));
            DataRow held = List(6, "O", "003", out status).Rows.Cast<DataRow>().Single();
            Assert.Equal("Safety issue at door", held["OPENREASONCODEDSPDESC"]);
            Assert.Equal("SAFETY", held["OPENREASONCODEMATCHVALUE"]);
            // Door 003 is already held, so a second hold gets FMA0027.
            Assert.Equal("FMA0027", presenter.OpenAlertForHoldLocation(ref status, "003", "D", 1).Rows[0]["CODE"]);

            // Reason 7 is from the MIS-LOAD close set, so the hold stays in place.
            Assert.Equal("FMA0077", presenter.CloseAlertForHoldLocation(out status, 1003, 7, 0).Rows[0]["CODE"]);
            Assert.NotNull(presenter.CloseAlertForHoldLocation(out status, 1003, 4, 0));
            Assert.Equal("N", status);
            Assert.Equal(1L, matches("MS-HLD-ACT-LOC"));
            // With the hold alert closed, a second release finds nothing to close and answers
            // FMA0007.
            Assert.Equal("FMA0007", presenter.CloseAlertForHoldLocation(out status, 1003, 4, 0).Rows[0]["CODE"]);
        }
    }
}
