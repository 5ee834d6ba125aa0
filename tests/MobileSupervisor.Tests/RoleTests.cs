/*
 * Tests RolePresenter's listing of profile roles, regions and facilities, its switching of the
 * session's active role, and the actions a role and a door allow, plus LocationPresenter's door
 * list per action. Each test adds its own PROFILEROLE, REGION, ACTION or LOCATION rows on top of
 * rows already present, such as profile 100's role 500 and region 1. ChangeActiveSessionRole
 * receives only a role ID; the profile role, facility and region it switches to are read from
 * View.objLoginType, so tests set those first. A refused switch leaves the SESSION row's profile
 * role at 500.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Tests
{
    public class RoleTests : TestDatabase
    {
        /// <summary>
        /// Each use creates a new presenter over the same View, so no presenter state carries from
        /// one call to the next.
        /// </summary>
        RolePresenter Presenter => new RolePresenter(View);

        [Fact]
        public void ListsTheProfilesRolesRegionsAndFacilities()
        {
            // Role 501 ends in 'Y' and is listed; role 502, with 'N' there, is the one
            // GetProfileRoles leaves out.
            DataAccess.Execute(@"INSERT INTO PROFILEROLE VALUES (501, 100, 2, 20, 1, 1, 'N', 'Y'), (502, 100, 2, 10, 1, 1, 'N', 'N');
INSERT INTO REGION VALUES (2, 2, 'WEST', 'West Region');");
            string status = "";
            int total = 0;
            DataTable roles = Presenter.GetProfileRoles(ref status, 1, 1000, "ID", "ASC", ref total, "Y", 100);
            Assert.Equal("N", status);
            // Rows come back by ID: the seeded 500, then 501.
            Assert.Equal(new[] { 500, 501 }, roles.AsEnumerable().Select(r => Convert.ToInt32(r["PROFILEROLESID"])).ToArray());
            DataRow second = roles.Rows[1];
            // The names are joined in from facility 20, role 2, the shift and region 1, while
            // ISDEFAULT carries the row's seventh value.
            Assert.Equal(("Shelbyville", "Clerk", "DAY", "N", "East Region"), ((string)second["DSPNAME"], (string)second["ROLENAME"],
                (string)second["SHIFTCODESHORTDESC"], (string)second["ISDEFAULT"], (string)second["REGIONCODESHORTDESC"]));
            Assert.Equal((2L, 20L, 1L, 1L), (Convert.ToInt64(second["ROLEID"]), Convert.ToInt64(second["FACILITYID"]),
                Convert.ToInt64(second["REGIONID"]), Convert.ToInt64(second["REGIONTYPEID"])));

            // "*" and 0 return every region, including region 2, which was added above with region
            // type 2.
            DataTable regions = Presenter.GetRegions(ref status, 1, 1000, "ID", "ASC", ref total, "*", 0);
            Assert.Equal("N", status);
            Assert.Equal(new[] { 1L, 2L }, regions.AsEnumerable().Select(r => Convert.ToInt64(r["ID"])).ToArray());
            Assert.Equal("West Region", regions.Rows[1]["REGIONSHORTDESCRIPTION"]);

            // With 1, 1 the list is facilities 10 and 20; with 2, 0 (region 2, which has no
            // FACILITYREGION rows in this test) the result is code FMA0007.
            DataTable facilities = Presenter.getFacilityRegions(ref status, 1, 1000, "ID", "ASC", ref total, "*", 1, 1);
            Assert.Equal("N", status);
            Assert.Equal(new[] { 10L, 20L }, facilities.AsEnumerable().Select(r => Convert.ToInt64(r["FACILITYID"])).ToArray());
            Assert.Equal("Springfield", facilities.Rows[0]["DSPNAME"]);
            Assert.Equal("FMA0007", Presenter.getFacilityRegions(ref status, 1, 1000, "ID", "ASC", ref total, "*", 2, 0).Rows[0]["CODE"]);
        }

        [Fact]
        public void ChangeActiveSessionRoleRewritesTheSession()
        {
            // Profile 100 gets a second role, at facility 20, to switch to.
            DataAccess.Execute("INSERT INTO PROFILEROLE VALUES (501, 100, 2, 20, 1, 1, 'N', 'Y')");
            // The target is set on the login object rather than passed; only the role ID goes into
            // the call.
            View.objLoginType.ProfileRoleID = 501;
            View.objLoginType.FacilityID = 20;
            string status = "";
            DataTable row = Presenter.ChangeActiveSessionRole(2, ref status);
            Assert.Equal("N", status);
            Assert.Equal(("S1", 501, 2L, 20L, "Shelbyville", "0077"), (row.Rows[0]["ID"].ToString(), Convert.ToInt32(row.Rows[0]["ProfileRoleID"]),
                Convert.ToInt64(row.Rows[0]["RoleID"]), Convert.ToInt64(row.Rows[0]["FacilityID"]), (string)row.Rows[0]["FACILITYDSPNAME"],
                (string)row.Rows[0]["FACILITYNUMBER"]));
            // The switch is written to the SESSION row, not only returned.
            Assert.Equal(20L, DataAccess.Scalar("SELECT FACILITYID FROM SESSION WHERE ID = 'S1'"));
        }

        [Theory]
        [InlineData(999, 2, 20, 1, "FMA0004")]
        [InlineData(600, 2, 20, 1, "FMA0074")]
        [InlineData(601, 3, 20, 1, "FMA0072")]
        [InlineData(602, 2, 20, 1, "FMA0076")]
        [InlineData(603, 2, 20, 2, "FMA0076")]
        [InlineData(603, 2, 10, 2, "FMA0073")]
        [InlineData(604, 2, 20, 2, "FMA0071")]
        public void ChangeActiveSessionRoleRefusals(int profileRoleId, long roleId, long facilityId, long regionId, string code)
        {
            // Each case differs from a good switch in one way: 999 matches no profile role, 600
            // belongs to profile 101, 601 uses role 3 whose ROLE row ends 'N', 602 itself ends
            // 'N', and 603 and 604 carry region 2, where only facility 10 appears in
            // FACILITYREGION.
            DataAccess.Execute(@"INSERT INTO PROFILE VALUES (101, 'CLERK1', 'Carla', 'x', 1, 'Y', 'A', 0);
INSERT INTO REGION VALUES (2, 1, 'WEST', 'West Region');
INSERT INTO FACILITYREGION VALUES (10, 2);
INSERT INTO ROLE VALUES (3, 'Retired', 'N');
INSERT INTO PROFILEROLE VALUES (600, 101, 2, 20, 1, 1, 'Y', 'Y'), (601, 100, 3, 20, 1, 1, 'N', 'Y'),
  (602, 100, 2, 20, 1, 1, 'N', 'N'), (603, 100, 2, 10, 2, 1, 'N', 'Y'), (604, 100, 2, 20, 2, 1, 'N', 'Y');");
            View.objLoginType.ProfileRoleID = profileRoleId;
            View.objLoginType.FacilityID = facilityId;
            View.objLoginType.RegionID = regionId;
            string status = "";
            DataTable result = Presenter.ChangeActiveSessionRole(roleId, ref status);
            Assert.Equal("Y", status);
            Assert.Equal(code, result.Rows[0]["CODE"]);
            // Whatever the refusal, the session keeps profile role 500.
            Assert.Equal(500L, DataAccess.Scalar("SELECT PROFILEROLEID FROM SESSION WHERE ID = 'S1'"));
        }

        [Fact]
        public void WizardRolePicksRegionThenFacilityOfThatRegion()
        {
            DataAccess.Execute(@"INSERT INTO REGION VALUES (2, 1, 'WEST', 'West Region');
INSERT INTO FACILITY VALUES (30, '0013', 'Capital City', 'CAP', 'N', 'Y');
INSERT INTO FACILITYREGION VALUES (30, 2);
INSERT INTO PROFILEROLE VALUES (503, 100, 2, NULL, NULL, 1, 'N', 'Y');");
            string status = "";
            int total = 0;
            // Role 503 has no facility or region, and those NULLs come back as 0.
            DataRow role = Presenter.GetProfileRoles(ref status, 1, 1000, "ID", "ASC", ref total, "Y", 100).Rows[1];
            Assert.Equal((503, 0L, 0L, 0L), (Convert.ToInt32(role["PROFILEROLESID"]), Convert.ToInt64(role["REGIONTYPEID"]),
                Convert.ToInt64(role["REGIONID"]), Convert.ToInt64(role["FACILITYID"])));
            DataTable regions = Presenter.GetRegions(ref status, 1, 1000, "ID", "ASC", ref total, "*", 0);
            Assert.Equal(new[] { 1L, 2L }, regions.AsEnumerable().Select(r => Convert.ToInt64(r["ID"])).ToArray());
            DataTable facilities = Presenter.getFacilityRegions(ref status, 1, 1000, "ID", "ASC", ref total, "*", 2, 0);
            Assert.Equal(new[] { 30L }, facilities.AsEnumerable().Select(r => Convert.ToInt64(r["FACILITYID"])).ToArray());

            // Facility 20 is not paired with region 2 and gives FMA0071; facility 30, which is
            // paired with it, succeeds, and the session then carries facility number 0013.
            View.objLoginType.RoleID = 2;
            View.objLoginType.ProfileRoleID = 503;
            View.objLoginType.RegionID = 2;
            View.objLoginType.FacilityID = 20;
            Assert.Equal("FMA0071", Presenter.ChangeActiveSessionRole(2, ref status).Rows[0]["CODE"]);
            View.objLoginType.FacilityID = 30;
            DataRow session = Presenter.ChangeActiveSessionRole(2, ref status).Rows[0];
            Assert.Equal("N", status);
            Assert.Equal((503, 30L, 2L, "0013"), (Convert.ToInt32(session["ProfileRoleID"]), Convert.ToInt64(session["FacilityID"]),
                Convert.ToInt64(session["RegionID"]), (string)session["FACILITYNUMBER"]));
        }

        /// <summary>
        /// Seeds six MOBSP actions and one YARD action; ROLEACTION pairs role 1 with actions 1 to 5
        /// and 7, and role 2 with action 6 only.
        /// </summary>
        void AddActions()
        {
            DataAccess.Execute(@"INSERT INTO ACTION VALUES (1, 'MS-ACT-SEARCH', 'Activity Search', 'MOBSP', 1),
  (2, 'MS-HLD-ACT-LOC', 'Hold Active Location', 'MOBSP', 2), (3, 'MS-OPN-LOD-TLR', 'Open Load Trailer', 'MOBSP', 3),
  (4, 'MS-SFC-LOD-TLR', 'Soft Close Load Trailer', 'MOBSP', 4), (5, 'MS-HRC-LOD-TLR', 'Hard Close Load Trailer', 'MOBSP', 5),
  (6, 'MS-RLS-HLD-LOC', 'Release Held Location', 'MOBSP', 6), (7, 'YM-OTHER', 'Elsewhere', 'YARD', 7);
INSERT INTO ROLEACTION VALUES (1, 1), (1, 2), (1, 3), (1, 4), (1, 5), (1, 7), (2, 6);");
        }

        [Fact]
        public void RoleActionsAreTheSessionRolesForTheSource()
        {
            AddActions();
            string status;
            int rowCount;
            // The five codes are exactly the MOBSP actions paired with role 1; action 6 (role 2
            // only) and action 7 (source YARD) are absent.
            DataTable actions = Presenter.getRolesActionsByRoleSource(out status, 1, "MOBSP", out rowCount, "MOBSP");
            Assert.Equal("N", status);
            Assert.Equal(5, rowCount);
            Assert.Equal(new[] { "MS-ACT-SEARCH", "MS-HLD-ACT-LOC", "MS-OPN-LOD-TLR", "MS-SFC-LOD-TLR", "MS-HRC-LOD-TLR" },
                actions.AsEnumerable().Select(r => r.Field<string>("ACTIONCODEVALUES")).ToArray());
            Assert.Equal("Activity Search", actions.Rows[0].Field<string>("ACTIONDESCRIPTION"));
        }

        [Fact]
        public void ValidActionsAtADoorFollowItsState()
        {
            AddActions();
            // Door 1 holds an open LOAD with trailer 530101 and door definition 77; door 2 is held
            // and has no activity.
            DataAccess.Execute(@"INSERT INTO EQUIPMENTCATEGORY VALUES ('TRL', 'Trailer');
INSERT INTO EQUIPMENT (ID, UNIT, EQUIPMENTCATEGORY, TRAILERLENGTH, LOCALUNITSTATUS, LOCATIONID, UPDATETIMESTAMP) VALUES (1, '530101', 'TRL', 53, 'LOADED', 1001, 'T');
INSERT INTO LOCATION (ID, FACILITYID, LOCATIONNUMBER, DOORORBAY, LOCATIONACTIVITYCODE, ACTIVITYSTATUSCODE, UNIT, ATDOORDEFINITIONID, ISHELD, UPDATETIMESTAMP) VALUES
  (1001, 10, 1, 'D', 'LOAD', 'O', '530101', 77, 'N', '2026-12-13-08.00.00.000000'),
  (1002, 10, 2, 'D', NULL, NULL, '*None', 0, 'Y', '2026-12-13-08.00.00.000000');");
            string status;
            // Of the seeded actions, only hold, soft close and hard close fit the open load door,
            // and the location, trailer and door-definition values are copied onto each action
            // row.
            DataTable actions = Presenter.getValidActionsForLocation(out status, 10, "1", "D");
            Assert.Equal("N", status);
            Assert.Equal(new[] { "MS-HLD-ACT-LOC", "MS-SFC-LOD-TLR", "MS-HRC-LOD-TLR" },
                actions.AsEnumerable().Select(r => r.Field<string>("TRANSACTIONCODE")).ToArray());
            DataRow row = actions.Rows[1];
            Assert.Equal(("Soft Close Load Trailer", "2026-12-13-08.00.00.000000", "530101", "Y"), (row.Field<string>("TFUNCTION"),
                row.Field<string>("UPDATETIMESTAMP"), row.Field<string>("TRAILERNUMBER"), row.Field<string>("SURVEYREQUIREDATFACILITY")));
            Assert.Equal((1001L, 77L, 53L), (row.Field<long>("LOCATIONID"), row.Field<long>("ATDOORDEFINITIONID"), row.Field<long>("TRAILERLENGTH")));

            // Held door 2 gives FMA0007, and bay 1, which does not exist, gives FMA0004.
            Assert.Equal("FMA0007", Presenter.getValidActionsForLocation(out status, 10, "2", "D").Rows[0]["CODE"]);
            Assert.Equal("FMA0004", Presenter.getValidActionsForLocation(out status, 10, "1", "B").Rows[0]["CODE"]);
        }

        [Fact]
        public void FrameListsSoftClosedDoorsForHardCloseAndReverseButNoHeldDoor()
        {
            // Door 1 is soft closed, door 2 is open, and door 3 is soft closed but held.
            DataAccess.Execute(@"INSERT INTO LOCATION (ID, FACILITYID, LOCATIONNUMBER, DOORORBAY, LOCATIONACTIVITYCODE, ACTIVITYSTATUSCODE, UNIT, ISHELD, UPDATETIMESTAMP) VALUES
  (1001, 10, 1, 'D', 'LOAD', 'S', '530101', 'N', '2026-12-13-08.00.00.000000'), (1002, 10, 2, 'D', 'LOAD', 'O', '530102', 'N', '2026-12-13-08.00.00.000000'),
  (1003, 10, 3, 'D', 'LOAD', 'S', '530103', 'Y', '2026-12-13-08.00.00.000000');");
            var location = new LocationPresenter(View);
            string status = "";
            int total = 0;
            // Each door reads as its display number followed by its status code, for example
            // 001.0S.
            string[] Doors(string action) => location.getFacilityLocationsForActivity(ref status, 1, 1000, "LOCATIONNUMBER", "ASC", ref total, 10, "D", action)
                .AsEnumerable().Select(r => r.Field<string>("LocationNumber") + r.Field<string>("ACTIVITYSTATUSCODE")).ToArray();
            // Hard close lists both the soft-closed and the open door, reverse soft close only the
            // soft-closed one, and soft close only the open one; held door 3 never appears.
            Assert.Equal(new[] { "001.0S", "002.0O" }, Doors("MS-HRC-LOD-TLR"));
            Assert.Equal(new[] { "001.0S" }, Doors("MS-RVS-SFC-LOD"));
            Assert.Equal(new[] { "002.0O" }, Doors("MS-SFC-LOD-TLR"));
        }
    }
}
