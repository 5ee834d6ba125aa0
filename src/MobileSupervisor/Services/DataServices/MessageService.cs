using System.Data;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>Messages between operators: whom the session's operator can write to, and sending one.</summary>
    public static class MessageService
    {
        /// <summary>
        /// Profiles holding a role at the facility (activeFlag "Y": active profiles and roles only).
        /// The page treats null as an empty list and reads no error row, so a failure returns null.
        /// </summary>
        public static DataTable GetUserProfilesforTolist(LoginType login, ref string status, int startRow, int maxRows, string sortColumn,
            string sortDirection, ref int total, string activeFlag, int facilityId)
        {
            if (!DataAccess.ValidSession(login))
            {
                status = "Y";
                return null;
            }
            DataTable all = DataAccess.Query(@"
SELECT DISTINCT P.ID, P.PROFILENAME, P.DSPNAME
FROM PROFILE P JOIN PROFILEROLE PR ON PR.PROFILEID = P.ID
WHERE (PR.FACILITYID = @p0 OR PR.FACILITYID IS NULL
       AND EXISTS (SELECT 1 FROM FACILITYREGION FR WHERE FR.FACILITYID = @p0 AND FR.REGIONID = COALESCE(PR.REGIONID, FR.REGIONID)))
  AND (@p1 <> 'Y' OR (P.ISACTIVE = 'Y' AND P.USERSTATUS = 'A' AND PR.ISACTIVE = 'Y'))
ORDER BY P.ID", facilityId, activeFlag ?? "Y");
            status = "N";
            return DataAccess.Page(all, startRow, maxRows, sortColumn, sortDirection, ref total);
        }

        /// <summary>Stores a message from the session's profile; "Y" when the session or the addressee is not valid.</summary>
        public static void SendMessage(LoginType login, ref string status, int toProfileId, string subject, string body)
        {
            status = "Y";
            if (!DataAccess.ValidSession(login))
                return;
            if (DataAccess.Scalar("SELECT COUNT(*) FROM PROFILE WHERE ID = @p0 AND ISACTIVE = 'Y'", toProfileId) is long count && count == 0)
                return;
            DataAccess.Execute(@"
INSERT INTO MESSAGE (FROMPROFILEID, TOPROFILEID, FACILITYID, SUBJECT, BODY, CREATETIMESTAMP)
SELECT PROFILEID, @p0, FACILITYID, @p1, @p2, @p3 FROM SESSION WHERE ID = @p4",
                toProfileId, subject, body, DataAccess.Timestamp(), login.Sessionid);
            status = "N";
        }
    }
}
