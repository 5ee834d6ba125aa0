using System;
using System.Data;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>The moves page (DS/frmMoves): facilities, their doors and bays, and the freight moves recorded there.</summary>
    public static class MoveService
    {
        /// <summary>Active facilities; ID is Int64 like LoginType.FacilityID, which the page selects by.</summary>
        public static DataTable GetAllFacilities()
        {
            return DataAccess.Query("SELECT ID, FACILITYNUMBER, DSPNAME FROM FACILITY WHERE ISACTIVE = 'Y' ORDER BY FACILITYNUMBER");
        }

        /// <summary>
        /// Doors ("D") or bays ("B") of the facility, any other type both (the page sends "2"). The page
        /// inserts its "All" row by position, so the column order is fixed: ID (text, so the page's "0"
        /// selects that row), number "001.0", type, facility, sub-location, facility number, LOCATIONDISPLAY.
        /// </summary>
        public static DataTable GetAllLocations(int facilityId, string type)
        {
            return DataAccess.Query(@"
SELECT CAST(L.ID AS TEXT) AS ID,
       printf('%03d.%d', L.LOCATIONNUMBER, CASE L.DOORORBAY WHEN 'B' THEN 1 ELSE 0 END) AS LOCATIONNUMBER,
       L.DOORORBAY, L.FACILITYID, L.SUBLOCSHORTDESC, F.FACILITYNUMBER,
       " + LocationRules.Display("L") + @" AS LOCATIONDISPLAY
FROM LOCATION L JOIN FACILITY F ON F.ID = L.FACILITYID
WHERE L.FACILITYID = @p0 AND L.ISACTIVE = 'Y' AND (@p1 NOT IN ('D', 'B') OR L.DOORORBAY = @p1)
ORDER BY L.DOORORBAY DESC, L.LOCATIONNUMBER", facilityId, type ?? "");
        }

        /// <summary>
        /// Moves at the facility between the two dates (whole days), filtered by location (0 all), transaction
        /// type ("*" all) and worker ("" all); sorted and paged.
        /// </summary>
        public static DataTable GetMoveDetails(LoginType login, out string status, int startRow, int pageSize, string sortColumn,
            string sortDirection, out int total, long facilityId, long locationId, string transType, DateTime from, DateTime to,
            string worker)
        {
            total = 0;
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable all = DataAccess.Query(@"
SELECT M.ID AS moveId, B.BILLNUMBER, CASE WHEN L.ID IS NULL THEN 'Yard' ELSE " + LocationRules.Display("L") + @" END AS LOCATIONDISPLAY,
       M.TRANSACTIONTYPE, M.WORKER, M.HANDLINGUNITS, M.MOVETIMESTAMP
FROM MOVE M JOIN BILL B ON B.ID = M.BILLID LEFT JOIN LOCATION L ON L.ID = M.LOCATIONID
WHERE M.FACILITYID = @p0 AND (@p1 = 0 OR M.LOCATIONID = @p1) AND (@p2 = '*' OR M.TRANSACTIONTYPE = @p2)
  AND M.MOVETIMESTAMP >= @p3 AND M.MOVETIMESTAMP < @p4 AND (@p5 = '' OR M.WORKER = @p5 COLLATE NOCASE)",
                facilityId, locationId, string.IsNullOrEmpty(transType) ? "*" : transType, from.Date, to.Date.AddDays(1),
                (worker ?? "").Trim());
            if (all.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No moves meet the search criteria.");
            status = "N";
            return DataAccess.Page(all, startRow, pageSize, sortColumn, sortDirection, ref total);
        }
    }
}
