using System;
using System.Data;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// Alerts of a facility by class, the reasons to open or close them, and holding a door or bay:
    /// a hold is an open HOLD-LOCN alert (class Held) and sets LOCATION.ISHELD, which LocationRules reads.
    /// </summary>
    public static class AlertService
    {
        public const string HoldLocation = "HOLD-LOCN";

        // One alert row with what the list and the alert page show.
        static readonly string AlertSelect = @"
SELECT A.ID, C.SHORTDESC AS ALERTCLASSSHORTDESC, T.SHORTDESC AS SHORTDESC, T.SHORTDESC AS ALERTTYPESHORTDESC,
       COALESCE(R.DISPLAYDESC, '') AS OPENREASONCODEDSPDESC, COALESCE(R.MATCHVALUE, '') AS OPENREASONCODEMATCHVALUE,
       CASE A.ALERTSTATUS WHEN 'O' THEN 'OPEN' ELSE 'CLOSED' END AS STATUS,
       CASE WHEN L.ID IS NULL THEN '' ELSE " + LocationRules.Display("L") + @" END AS LOCATIONDISPLAY,
       A.UNIT, A.BILLNUMBER, COALESCE(P.PROFILENAME, '') AS OPENUSERPROFILEVALUE, A.OPENTIMESTAMP, A.ALERTCODE,
       COALESCE(S.SHORTDESCRIPTION, '') AS LOCSTATUSSHORTDESC, COALESCE(V.SHORTDESCRIPTION, '') AS LOCACTIVITYSHORTDESC,
       COALESCE(L.ISHELD, 'N') AS ISHELD, A.FACILITYID, C.ID AS ALERTCLASSID, A.ALERTSTATUS
FROM ALERT A
JOIN ALERTTYPE T ON T.CODE = A.ALERTCODE
JOIN ALERTCLASS C ON C.ID = T.ALERTCLASSID
LEFT JOIN ALERTREASON R ON R.ID = A.OPENREASONID
LEFT JOIN LOCATION L ON L.ID = A.LOCATIONID
LEFT JOIN ACTIVITYSTATUS S ON S.CODE = L.ACTIVITYSTATUSCODE
LEFT JOIN LOCATIONACTIVITY V ON V.CODE = L.LOCATIONACTIVITYCODE
LEFT JOIN PROFILE P ON P.ID = A.OPENPROFILEID";

        /// <summary>Open alerts per class, one row per class in panel order, with CNT. Null for a dead session.</summary>
        public static DataTable GetAlertCount(LoginType login, int classId, long facilityId)
        {
            if (!DataAccess.ValidSession(login))
                return null;
            return DataAccess.Query(@"
SELECT C.ID, C.SHORTDESC, COUNT(A.ID) AS CNT
FROM ALERTCLASS C
LEFT JOIN ALERTTYPE T ON T.ALERTCLASSID = C.ID
LEFT JOIN ALERT A ON A.ALERTCODE = T.CODE AND A.FACILITYID = @p0 AND A.ALERTSTATUS = 'O'
WHERE @p1 = 0 OR C.ID = @p1
GROUP BY C.ID, C.SHORTDESC, C.SEQUENCE
ORDER BY C.SEQUENCE", facilityId, classId);
        }

        /// <summary>
        /// Alerts of a facility, newest first as asked: classId 0 = every class, alertStatus "O"/"C"/"*",
        /// location "*" or a door/bay number ("007").
        /// </summary>
        public static DataTable GetAlerts(LoginType login, ref string status, int startRow, int maxRows, string sortColumn,
            string sortDirection, ref int total, long facilityId, int classId, string alertStatus, string location)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            int number = 0;
            bool anyLocation = string.IsNullOrEmpty(location) || location.Trim() == "*";
            if (!anyLocation && !LocationRules.Number(location, out number))
                return DataAccess.Error(out status, "FMA0007", "No alerts for location " + location + ".");
            DataTable all = DataAccess.Query(AlertSelect + @"
WHERE A.FACILITYID = @p0 AND (@p1 = 0 OR C.ID = @p1) AND (@p2 = '*' OR A.ALERTSTATUS = @p2)
  AND (@p3 IS NULL OR L.LOCATIONNUMBER = @p3)",
                facilityId, classId, string.IsNullOrEmpty(alertStatus) ? "*" : alertStatus,
                anyLocation ? null : number);
            if (all.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No alerts.");
            status = "N";
            return DataAccess.Page(all, startRow, maxRows, sortColumn, sortDirection, ref total);
        }

        public static DataTable GetAlert(LoginType login, ref string status, long alertId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable alert = DataAccess.Query(AlertSelect + " WHERE A.ID = @p0", alertId);
            if (alert.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Alert " + alertId + " not found.");
            if (Convert.ToInt64(alert.Rows[0]["FACILITYID"]) != login.FacilityID)
                return DataAccess.Error(out status, "FMA0035", "Alert " + alertId + " is at another facility.");
            status = "N";
            return alert;
        }

        /// <summary>
        /// The reason set of an alert code and action (OPEN/CLOSE). A matchValue other than "*" keeps the
        /// reasons made for it and those for any value.
        /// </summary>
        public static DataTable GetAlertReasons(LoginType login, ref string status, string alertCode, string action, string matchValue)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable reasons = DataAccess.Query(@"
SELECT ID, REASONSETID, DESCRIPTION, DISPLAYDESC, MATCHVALUE
FROM ALERTREASON
WHERE ALERTCODE = @p0 AND ACTION = @p1 AND (@p2 = '*' OR MATCHVALUE IN ('*', @p2))
ORDER BY SEQUENCE, ID", alertCode, action, string.IsNullOrEmpty(matchValue) ? "*" : matchValue);
            if (reasons.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No " + action + " reasons for " + alertCode + ".");
            status = "N";
            return reasons;
        }

        /// <summary>Closes an open alert with a reason of its code's CLOSE set; closing a hold releases the location.</summary>
        public static DataTable CloseAlert(LoginType login, ref string status, long alertId, long reasonId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable alert = DataAccess.Query("SELECT ALERTCODE, ALERTSTATUS, LOCATIONID FROM ALERT WHERE ID = @p0 AND FACILITYID = @p1",
                alertId, login.FacilityID);
            if (alert.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Alert " + alertId + " not found.");
            string alertCode = (string)alert.Rows[0]["ALERTCODE"];
            DataTable refusal = CheckReason(out status, reasonId, alertCode, "CLOSE");
            if (refusal != null)
                return refusal;
            if ((string)alert.Rows[0]["ALERTSTATUS"] != "O")
                return DataAccess.Error(out status, "FMA0002", "Alert " + alertId + " is already closed.");
            bool closed = DataAccess.InTransaction(() =>
            {
                string now = DataAccess.Timestamp();
                if (DataAccess.Execute(@"UPDATE ALERT SET ALERTSTATUS = 'C', CLOSEREASONID = @p1, CLOSEPROFILEID = @p2, CLOSETIMESTAMP = @p3
WHERE ID = @p0 AND ALERTSTATUS = 'O'", alertId, reasonId, login.ProfileID, now) == 0)
                    return false;
                // A location stays held while any hold alert on it is open.
                if (alertCode == HoldLocation)
                    DataAccess.Execute(@"UPDATE LOCATION SET ISHELD = 'N', UPDATETIMESTAMP = @p1
WHERE ID = @p0 AND ISHELD = 'Y' AND NOT EXISTS
  (SELECT 1 FROM ALERT WHERE LOCATIONID = @p0 AND ALERTCODE = @p2 AND ALERTSTATUS = 'O')",
                        alert.Rows[0]["LOCATIONID"], now, HoldLocation);
                return true;
            });
            if (!closed)
                return DataAccess.Error(out status, "FMA0002", "Alert " + alertId + " is already closed.");
            status = "N";
            return new DataTable();
        }

        /// <summary>
        /// Holds a door or bay of the session's facility: opens a HOLD-LOCN alert with an OPEN reason
        /// and sets ISHELD. location is the number as the pages hold it ("003", "3.0" or the dock view's "003-TLR").
        /// </summary>
        public static DataTable OpenAlertForHoldLocation(LoginType login, ref string status, string location, string doorOrBay, long reasonId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            int locationNumber;
            DataTable place = LocationRules.Number(location, out locationNumber)
                ? DataAccess.Query("SELECT ID, UNIT, ISHELD FROM LOCATION WHERE FACILITYID = @p0 AND LOCATIONNUMBER = @p1 AND DOORORBAY = @p2",
                    login.FacilityID, locationNumber, doorOrBay)
                : new DataTable();
            if (place.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Location " + location + " not found.");
            DataTable refusal = CheckReason(out status, reasonId, HoldLocation, "OPEN");
            if (refusal != null)
                return refusal;
            if ((string)place.Rows[0]["ISHELD"] == "Y")
                return DataAccess.Error(out status, "FMA0027", "Location " + location + " is already on hold.");
            long locationId = (long)place.Rows[0]["ID"];
            string unit = (string)place.Rows[0]["UNIT"];
            long alertId = DataAccess.InTransaction(() =>
            {
                string now = DataAccess.Timestamp();
                DataAccess.Execute("UPDATE LOCATION SET ISHELD = 'Y', UPDATETIMESTAMP = @p1 WHERE ID = @p0", locationId, now);
                return DataAccess.Insert(@"INSERT INTO ALERT (FACILITYID, ALERTCODE, LOCATIONID, UNIT, OPENREASONID, OPENPROFILEID, OPENTIMESTAMP)
VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", login.FacilityID, HoldLocation, locationId, unit == "*None" ? "" : unit,
                    reasonId, login.ProfileID, now);
            });
            status = "N";
            return DataAccess.Query("SELECT ID FROM ALERT WHERE ID = @p0", alertId);
        }

        /// <summary>Releases a held location: closes its open hold alert with a CLOSE reason (FMA0007 when none is open).</summary>
        public static DataTable CloseAlertForHoldLocation(LoginType login, out string status, long locationId, long reasonId)
        {
            status = null;
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            object alertId = DataAccess.Scalar("SELECT MIN(ID) FROM ALERT WHERE LOCATIONID = @p0 AND FACILITYID = @p1 AND ALERTCODE = @p2 AND ALERTSTATUS = 'O'",
                locationId, login.FacilityID, HoldLocation);
            if (alertId == null)
                return DataAccess.Error(out status, "FMA0007", "No open hold on location " + locationId + ".");
            return CloseAlert(login, ref status, (long)alertId, reasonId);
        }

        // FMA0077 unless the reason belongs to the reason set of this alert code and action.
        static DataTable CheckReason(out string status, long reasonId, string alertCode, string action)
        {
            status = null;
            object match = DataAccess.Scalar("SELECT COUNT(*) FROM ALERTREASON WHERE ID = @p0 AND ALERTCODE = @p1 AND ACTION = @p2",
                reasonId, alertCode, action);
            if ((long)match == 0)
                return DataAccess.Error(out status, "FMA0077", "Reason " + reasonId + " is not a " + action + " reason of " + alertCode + ".");
            return null;
        }
    }
}
