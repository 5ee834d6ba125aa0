/*
 * Serves the role page and the mobile frame. Each public method checks the session with
 * DataAccess.ValidSession first and answers with a session error table when it fails. Otherwise it
 * answers with an error table from DataAccess.Error, or with data and status "N". List methods
 * query every row, then let DataAccess.Page sort it, cut out the requested rows and fill the
 * total. ChangeActiveSessionRole checks the profile role, facility and region the page put on the
 * LoginType against the stored session before it rewrites the session. Both action methods go
 * through RoleActions, which reads the actions of whatever role the session currently holds.
 */
using System;
using System.Data;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// The session's role: the profile's roles, regions and facilities to choose from, switching the session
    /// to another role, and the actions the role may take (in general and at one door or bay).
    /// </summary>
    public static class RoleService
    {
        /// <summary>
        /// Lists each role row of the profile. Missing facility, region and shift come back as ''
        /// or 0, so the page gets no nulls in those columns. activeFlag "*" (also used when null)
        /// keeps inactive rows. Any other value must equal both the profile role's and the role's
        /// ISACTIVE, so "Y" lists only rows where both are active.
        /// </summary>
        public static DataTable GetProfileRoles(LoginType login, ref string status, int startRow, int maxRows, string sortColumn,
            string sortDirection, ref int total, string activeFlag, int profileId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable all = DataAccess.Query(@"
SELECT PR.ID, COALESCE(F.DSPNAME, '') AS DSPNAME, R.ROLENAME, COALESCE(SH.SHIFTCODESHORTDESC, '') AS SHIFTCODESHORTDESC,
       PR.ROLEID, PR.ID AS PROFILEROLESID, COALESCE(RG.REGIONTYPEID, 0) AS REGIONTYPEID, PR.ISDEFAULT,
       COALESCE(PR.FACILITYID, 0) AS FACILITYID, COALESCE(RG.REGIONSHORTDESCRIPTION, '') AS REGIONCODESHORTDESC,
       COALESCE(PR.REGIONID, 0) AS REGIONID
FROM PROFILEROLE PR
JOIN ROLE R ON R.ID = PR.ROLEID
LEFT JOIN FACILITY F ON F.ID = PR.FACILITYID
LEFT JOIN REGION RG ON RG.ID = PR.REGIONID
LEFT JOIN SHIFT SH ON SH.ID = PR.SHIFTID
WHERE PR.PROFILEID = @p0 AND (@p1 = '*' OR (PR.ISACTIVE = @p1 AND R.ISACTIVE = @p1))", profileId, activeFlag ?? "*");
            // An empty result is an error row rather than an empty table, and total keeps whatever
            // the caller passed because Page is never reached.
            if (all.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "No profile roles found.");
            status = "N";
            return DataAccess.Page(all, startRow, maxRows, sortColumn, sortDirection, ref total);
        }

        /// <summary>Regions of a type (0 = every type); filter "*" or the start of the description.</summary>
        public static DataTable GetRegions(LoginType login, ref string status, int startRow, int maxRows, string sortColumn,
            string sortDirection, ref int total, string filter, long regionTypeId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // regionTypeId 0 drops the type filter, and the filter is a LIKE prefix of the
            // description. For example, filter "NO" keeps "NORTH" and "NORTHEAST", while "*" keeps
            // every region.
            DataTable all = DataAccess.Query(@"
SELECT ID, REGIONTYPEID, REGIONSHORTDESCRIPTION, REGIONCODE FROM REGION
WHERE (@p0 = 0 OR REGIONTYPEID = @p0) AND (@p1 = '*' OR REGIONSHORTDESCRIPTION LIKE @p1 || '%')
ORDER BY ID", regionTypeId, filter ?? "*");
            if (all.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "No regions found.");
            status = "N";
            return DataAccess.Page(all, startRow, maxRows, sortColumn, sortDirection, ref total);
        }

        /// <summary>Active facilities of a region; filter "*" or the start of the facility name.</summary>
        public static DataTable GetFacilityRegions(LoginType login, ref string status, int startRow, int maxRows, string sortColumn,
            string sortDirection, ref int total, string filter, long regionId, long regionTypeId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Inactive facilities are never listed, and regionTypeId 0 accepts a region of any
            // type. The name filter works as a LIKE prefix, as in GetRegions.
            DataTable all = DataAccess.Query(@"
SELECT FR.FACILITYID, F.DSPNAME, F.FACILITYNUMBER
FROM FACILITYREGION FR JOIN FACILITY F ON F.ID = FR.FACILITYID JOIN REGION RG ON RG.ID = FR.REGIONID
WHERE FR.REGIONID = @p0 AND (@p1 = 0 OR RG.REGIONTYPEID = @p1) AND F.ISACTIVE = 'Y'
  AND (@p2 = '*' OR F.DSPNAME LIKE @p2 || '%')
ORDER BY FR.FACILITYID", regionId, regionTypeId, filter ?? "*");
            if (all.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No facilities found for the region.");
            status = "N";
            return DataAccess.Page(all, startRow, maxRows, sortColumn, sortDirection, ref total);
        }

        /// <summary>
        /// Moves the session to the profile role, region and facility the role page put on the LoginType
        /// and returns the session row (as Login does).
        /// </summary>
        public static DataTable ChangeActiveSessionRole(LoginType login, long roleId, ref string status)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // Holds the session's current profile, facility and region. Rows[0] of this table is
            // read below without a count check, after ValidSession has passed.
            DataTable session = DataAccess.Query("SELECT PROFILEID, FACILITYID, REGIONID FROM SESSION WHERE ID = @p0", login.Sessionid);
            // A profile role without a fixed facility or region takes the one chosen on the page.
            DataTable found = DataAccess.Query(@"
SELECT PR.PROFILEID, PR.ROLEID, COALESCE(PR.FACILITYID, @p1) AS FACILITYID, COALESCE(PR.REGIONID, @p2) AS REGIONID,
       PR.SHIFTID, PR.ISACTIVE, R.ISACTIVE AS ROLEACTIVE
FROM PROFILEROLE PR JOIN ROLE R ON R.ID = PR.ROLEID WHERE PR.ID = @p0", login.ProfileRoleID, login.FacilityID, login.RegionID);
            // Because found falls back to the LoginType's facility and region where the profile
            // role has none, a role row with neither fixed matches whatever the page chose.
            if (found.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Profile role not found.");
            DataRow current = session.Rows[0];
            DataRow role = found.Rows[0];
            // Checks run in a fixed order. First, a row of another profile is refused (FMA0074).
            // Next comes an inactive role (FMA0072). Then comes a row that is inactive or
            // disagrees with roleId or the chosen facility or region (FMA0076).
            if ((long)role["PROFILEID"] != (long)current["PROFILEID"])
                return DataAccess.Error(out status, "FMA0074", "The profile role belongs to another profile.");
            if ((string)role["ROLEACTIVE"] != "Y")
                return DataAccess.Error(out status, "FMA0072", "Role is not active.");
            // The profile role row must be active, be for the role asked for, and hold the facility and region chosen.
            if ((string)role["ISACTIVE"] != "Y" || (long)role["ROLEID"] != roleId
                || (long)role["FACILITYID"] != login.FacilityID || (long)role["REGIONID"] != login.RegionID)
                return DataAccess.Error(out status, "FMA0076", "Profile role is not valid for this change.");
            // A region change on its own is refused. Session facility 5, region 2 with the page
            // sending facility 5, region 3 gives FMA0073. Facility 6, region 3 goes on to the pair
            // check.
            if (login.RegionID != (long)current["REGIONID"] && login.FacilityID == (long)current["FACILITYID"])
                return DataAccess.Error(out status, "FMA0073", "Changing the region needs a change of facility.");
            // The chosen facility and region must be linked in FACILITYREGION, and a count of 0
            // gives FMA0071.
            if (DataAccess.Scalar("SELECT COUNT(*) FROM FACILITYREGION WHERE FACILITYID = @p0 AND REGIONID = @p1",
                    login.FacilityID, login.RegionID) is long pairs && pairs == 0)
                return DataAccess.Error(out status, "FMA0071", "Facility/region pair does not exist.");

            // This is the only write in the method, so every refusal above leaves the session as
            // it was. The shift comes from the profile role row as stored, and the rest comes from
            // the LoginType.
            DataAccess.Execute(
                "UPDATE SESSION SET PROFILEROLEID = @p0, ROLEID = @p1, FACILITYID = @p2, REGIONID = @p3, SHIFTID = @p4 WHERE ID = @p5",
                login.ProfileRoleID, roleId, login.FacilityID, login.RegionID, role["SHIFTID"], login.Sessionid);
            status = "N";
            // The session row is read again after the update, so the caller sees the new role,
            // facility, region and shift.
            return LoginService.SessionRow(login.Sessionid);
        }

        /// <summary>The actions of the session's role for the source, from startRow on (the frame pages them itself).</summary>
        public static DataTable GetRolesActionsByRoleSource(LoginType login, out string status, int startRow, string roleSource,
            out int rowCount, string roleSource2)
        {
            // rowCount must be assigned before the session error return, since it is an out
            // parameter.
            rowCount = 0;
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            // A null roleSource2 falls back to roleSource inside RoleActions, so one source alone
            // can be asked for.
            DataTable all = RoleActions(login, roleSource, roleSource2);
            if (all.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No actions for the role.");
            status = "N";
            // Page gets the full row count as its page size and no sort column. It returns every
            // row from startRow on in RoleActions' order and fills rowCount.
            return DataAccess.Page(all, startRow, all.Rows.Count, null, null, ref rowCount);
        }

        /// <summary>
        /// The activities open at one door or bay of the facility: each action of the session's role whose
        /// LocationRules condition the location meets.
        /// </summary>
        public static DataTable GetValidActionsForLocation(LoginType login, out string status, int facilityId, string locationNumber,
            string doorOrBay)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            int number;
            // The location text is parsed by LocationRules.Number and then looked up among active
            // locations of that number and door/bay type at the facility. locationId stays null
            // when the text does not parse, and the check below also catches a null from the
            // lookup.
            object locationId = LocationRules.Number(locationNumber, out number)
                ? DataAccess.Scalar("SELECT ID FROM LOCATION WHERE FACILITYID = @p0 AND LOCATIONNUMBER = @p1 AND DOORORBAY = @p2 AND ISACTIVE = 'Y'",
                    facilityId, number, doorOrBay)
                : null;
            if (locationId == null)
                return DataAccess.Error(out status, "FMA0004", "Location not found at the facility.");

            // The columns are built by hand: five text columns, then three long ones. Rows.Add
            // below fills them by position, so the order of these names must match the order of
            // the values there.
            var result = new DataTable();
            foreach (string name in new[] { "TFUNCTION", "UPDATETIMESTAMP", "TRAILERNUMBER", "TRANSACTIONCODE", "SURVEYREQUIREDATFACILITY" })
                result.Columns.Add(name, typeof(string));
            foreach (string name in new[] { "LOCATIONID", "ATDOORDEFINITIONID", "TRAILERLENGTH" })
                result.Columns.Add(name, typeof(long));

            // Both sources are fixed to "MOBSP", so only that source's actions are offered here.
            // An action whose code has no LocationRules condition is skipped.
            foreach (DataRow action in RoleActions(login, "MOBSP", "MOBSP").Rows)
            {
                string code = (string)action["ACTIONCODEVALUES"];
                string condition = LocationRules.Condition(code);
                if (condition == null)
                    continue;
                // The action's condition text is joined into the WHERE clause, and L.ID is fixed.
                // A row is added only when this location meets that action's condition.
                // TRAILERLENGTH is 0 when no equipment has the location's unit.
                DataTable match = DataAccess.Query(@"
SELECT L.UPDATETIMESTAMP, L.UNIT, F.SURVEYREQUIRED, L.ID, L.ATDOORDEFINITIONID, COALESCE(E.TRAILERLENGTH, 0) AS TRAILERLENGTH
FROM LOCATION L JOIN FACILITY F ON F.ID = L.FACILITYID LEFT JOIN EQUIPMENT E ON E.UNIT = L.UNIT
WHERE L.ID = @p0 AND " + condition, locationId);
                // Each output row takes the action description as TFUNCTION, the location's UNIT
                // as TRAILERNUMBER and the action code as TRANSACTIONCODE.
                foreach (DataRow row in match.Rows)
                    result.Rows.Add(action["ACTIONDESCRIPTION"], row["UPDATETIMESTAMP"], row["UNIT"], code, row["SURVEYREQUIRED"],
                        row["ID"], row["ATDOORDEFINITIONID"], Convert.ToInt64(row["TRAILERLENGTH"]));
            }
            // When no action's condition holds at the location, the answer is FMA0007 rather than
            // an empty table.
            if (result.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No activities at the location.");
            status = "N";
            return result;
        }

        /// <summary>
        /// Joins the session's current role to its actions of either source, ordered by SEQUENCE
        /// and then ID. Both list methods therefore follow the role last set by
        /// ChangeActiveSessionRole.
        /// </summary>
        static DataTable RoleActions(LoginType login, string roleSource, string roleSource2)
        {
            return DataAccess.Query(@"
SELECT A.ACTIONDESCRIPTION, A.ACTIONCODE AS ACTIONCODEVALUES
FROM SESSION S JOIN ROLEACTION RA ON RA.ROLEID = S.ROLEID JOIN ACTION A ON A.ID = RA.ACTIONID
WHERE S.ID = @p0 AND A.ROLESOURCE IN (@p1, @p2)
ORDER BY A.SEQUENCE, A.ID", login.Sessionid, roleSource, roleSource2 ?? roleSource);
        }
    }
}
