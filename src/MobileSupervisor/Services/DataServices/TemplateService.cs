using System;
using System.Data;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using static ZaltatecIT.MobileSupervisor.Services.DataServices.LocationService;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// Load templates (TEMPLATEHEADER) a door's load definition is built from: the template picker, the
    /// template headers, and flipping an open unload trailer to a load with a template.
    /// </summary>
    public static class TemplateService
    {
        /// <summary>
        /// Turns the open unload trailer at the door into a load: its working definition takes the template,
        /// cut date and time, the trailer stays. Opened at once with openTrailerYN "Y", else pending ("W").
        /// </summary>
        public static DataTable SubmitFlipUnloadTrailer(LoginType login, ref string status, string door, string templateHeaderId, string openTrailerYN,
            string locationTimestamp, DateTime cutDate, string cutTime)
        {
            return Act(login, ref status, () =>
            {
                DataRow location = Door(login, door);
                CheckTimestamp(location, locationTimestamp);
                if (!HasTrailer(location) || location["LOCATIONACTIVITYCODE"].ToString() != "STRIP" || location["ACTIVITYSTATUSCODE"].ToString() != "O")
                    throw new Refusal("FMA0027", "There is no open unload trailer at door " + door + ".");
                DataTable template = DataAccess.Query(@"SELECT T.SHORTDESCRIPTION, T.DESTINATIONFACILITYID, T.LOADTYPEID, LT.CODE AS CLASS FROM TEMPLATEHEADER T
                    JOIN LOADTYPE LT ON LT.ID = T.LOADTYPEID WHERE T.ID = @p0 AND T.LOCATIONACTIVITYCODE = 'LOAD'", templateHeaderId);
                if (template.Rows.Count == 0)
                    throw new Refusal("FMA0027", "Select a load template.");
                string now = DataAccess.Timestamp();
                DataAccess.Execute(@"UPDATE PROFILEDEFINITION SET DEFINITIONACTION = 'LOAD', DEFINITIONSTATUS = 'A', TEMPLATEHEADERID = T.ID, LOADTYPEID = T.LOADTYPEID,
                    USEDISPLAY = T.SHORTDESCRIPTION, DESTINATIONFACILITYID = COALESCE(T.DESTINATIONFACILITYID, 0), TRAILERTYPEID = COALESCE(T.TRAILERTYPEID, 0),
                    LOCALMANIFESTTYPEID = T.LOCALMANIFESTTYPEID, CUTTIME = @p2, CUTDATE = @p3, UNIT = @p4, UPDATETIMESTAMP = @p5
                    FROM TEMPLATEHEADER T WHERE T.ID = @p1 AND PROFILEDEFINITION.ID = @p0",
                    location["ATDOORDEFINITIONID"], templateHeaderId, cutTime, cutDate.ToString("yyyy-MM-dd"), location["UNIT"], now);
                // The trailer's manifest now leaves from here as the template's kind of load (the open load page reads its class).
                DataAccess.Execute(@"UPDATE MANIFEST SET DESTINATIONID = COALESCE(@p1, DESTINATIONID), CUTTIME = @p2, UPDATETIMESTAMP = @p3, ORIGINID = @p4,
                    LOADTYPEID = @p5, MANIFESTCLASS = @p6 WHERE ID = @p0", location["MANIFESTID"], template.Rows[0]["DESTINATIONFACILITYID"] is long
                    ? template.Rows[0]["DESTINATIONFACILITYID"] : null, cutTime, now, location["FACILITYID"], template.Rows[0]["LOADTYPEID"], template.Rows[0]["CLASS"]);
                SyncLocation((long)location["ID"]);
                DataAccess.Execute("UPDATE LOCATION SET ACTIVITYSTATUSCODE = @p1 WHERE ID = @p0", location["ID"], openTrailerYN == "Y" ? "O" : "P");
                if (openTrailerYN == "Y")
                    return null;
                return "Trailer " + location["UNIT"] + " flipped to load " + template.Rows[0]["SHORTDESCRIPTION"] + " at door " + door + ". Open it to start loading.";
            });
        }

        public static DataTable GetTemplateHeader(LoginType login, ref string status, string templateHeaderId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable table = DataAccess.Query(@"SELECT T.ID, T.SHORTDESCRIPTION, T.FLAGSSUMMARY, COALESCE(A.SHORTDESCRIPTION, '') AS LOCATIONACTIVITYSHORTDESC,
                COALESCE(F.FACILITYNUMBER, '') AS DESTINATIONFACILITY, T.LOCATIONACTIVITYCODE
                FROM TEMPLATEHEADER T LEFT JOIN LOCATIONACTIVITY A ON A.CODE = T.LOCATIONACTIVITYCODE LEFT JOIN FACILITY F ON F.ID = T.DESTINATIONFACILITYID
                WHERE T.ID = @p0", templateHeaderId);
            if (table.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Template " + templateHeaderId + " not found.");
            status = "N";
            return table;
        }

        /// <summary>
        /// Templates of the facility. Scope BOTH (or "*") lists every template, another scope those of that
        /// scope or BOTH; the destination is its alpha code or the last three digits of its number.
        /// </summary>
        public static DataTable GetTemplates(LoginType login, ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total,
            short facilityId, string longDescription, string scope, string loadType, string locationActivity, int destinationFacilityId, string destinationFacility)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            var filter = new Filter();
            filter.Add("T.FACILITYID = {0}", facilityId);
            if (Filter.Given(longDescription))
                filter.Add("T.LONGDESCRIPTION LIKE '%' || {0} || '%'", longDescription);
            if (Filter.Given(scope) && scope.Trim() != "BOTH")
                filter.Add("T.SCOPE IN ({0}, 'BOTH')", scope);
            if (Filter.Given(loadType))
                filter.Add("LT.CODE = {0}", loadType);
            if (Filter.Given(locationActivity))
                filter.Add("T.LOCATIONACTIVITYCODE = {0}", locationActivity);
            if (destinationFacilityId != 0)
                filter.Add("T.DESTINATIONFACILITYID = {0}", destinationFacilityId);
            if (Filter.Given(destinationFacility))
                filter.Add("(DF.SHORTNAME = {0} OR substr(DF.FACILITYNUMBER, -3) = {0})", destinationFacility);
            DataTable all = DataAccess.Query(@"SELECT T.ID, T.LONGDESCRIPTION, T.SHORTDESCRIPTION, F.FACILITYNUMBER AS FACILITY,
                COALESCE(DF.FACILITYNUMBER, '--') AS DESTINATIONFACILITY, COALESCE(A.SHORTDESCRIPTION, '') AS LOCATIONACTIVITYSHORTDESC,
                LT.SHORTDESCRIPTION AS LOADTYPESHORTDESC, T.SCOPE
                FROM TEMPLATEHEADER T JOIN FACILITY F ON F.ID = T.FACILITYID JOIN LOADTYPE LT ON LT.ID = T.LOADTYPEID
                LEFT JOIN LOCATIONACTIVITY A ON A.CODE = T.LOCATIONACTIVITYCODE LEFT JOIN FACILITY DF ON DF.ID = T.DESTINATIONFACILITYID" + filter.Where,
                filter.Args.ToArray());
            return Paged(all, ref status, startRow, pageSize, sortColumn, sortDirection, ref total);
        }

        /// <summary>Scopes in order: LOCAL first, BOTH third (the pickers select them by index).</summary>
        public static DataTable GetTemplateScopesDrop()
        {
            return DataAccess.Query("SELECT CODE, DESCRIPTION FROM TEMPLATESCOPE ORDER BY SEQUENCE");
        }

        /// <summary>Load types in order (ROAD, CITY, ...): the pickers add ALL first and expect CITY third.</summary>
        public static DataTable GetLoadTypes()
        {
            return DataAccess.Query("SELECT CODE, SHORTDESCRIPTION AS DESCRIPTION, LONGDESCRIPTION, ID FROM LOADTYPE ORDER BY SEQUENCE");
        }
    }
}
