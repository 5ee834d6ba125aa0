/*
 * Signs an operator on against the PROFILE table and opens a session for them. Login trims the
 * profile name, turns away inactive or locked profiles, compares the password and counts failures,
 * then picks a role and writes a SESSION row, which SessionRow reads back. MaxAttempts reads the
 * lock threshold from RULECODE on every login. SetPassword works on the profile behind an existing
 * session id, and Sha512 produces the lower-case hex form the password comparison expects.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// Sign-on: checks the operator's profile and password, opens a session on the profile's default role,
    /// and stores the password hash the login page sends afterwards.
    /// </summary>
    public static class LoginService
    {
        /// <summary>Wrong passwords allowed before the profile is locked, unless RULECODE LOGIN/MAX-SGN-ATT says otherwise.</summary>
        const int DefaultMaxAttempts = 3;

        /// <summary>
        /// The out values are set first, so every error return leaves roleFlag "N" and
        /// failedAttempts at 0, or at the stored count once the profile row is read.
        /// </summary>
        public static DataTable Login(LoginType login, out string status, out string roleFlag, out int failedAttempts)
        {
            roleFlag = "N";
            failedAttempts = 0;
            DataTable profile = DataAccess.Query(
                "SELECT ID, PASSWORD, ISACTIVE, USERSTATUS, FAILEDATTEMPTS FROM PROFILE WHERE PROFILENAME = @p0",
                (login.Operatorid ?? "").Trim());
            if (profile.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0058", "User profile does not exist.");
            DataRow row = profile.Rows[0];
            long profileId = (long)row["ID"];
            // Read before the active and lock checks, so those errors still report the stored
            // failure count to the caller.
            failedAttempts = Convert.ToInt32(row["FAILEDATTEMPTS"]);
            if ((string)row["ISACTIVE"] != "Y")
                return DataAccess.Error(out status, "FMA0057", "Profile is not active.");
            if ((string)row["USERSTATUS"] != "A")
                return DataAccess.Error(out status, "FMA0063", "User status is not active.");
            int maxAttempts = MaxAttempts();
            // The lock is checked before the password, so a correct password cannot get past it:
            // with a limit of 3 and 3 stored failures, FMA0060 comes back without any comparison.
            if (failedAttempts >= maxAttempts)
                return DataAccess.Error(out status, "FMA0060", "Maximum sign-on attempts exceeded.");

            // The first login button sends the typed password, the second its hash: either matches.
            string stored = (string)row["PASSWORD"];
            string password = login.Password ?? "";
            // Lower-casing the sent text lets a hash sent in upper case match, since Sha512 always
            // yields lower-case hex.
            if (Sha512(password) != stored && password.ToLowerInvariant() != stored)
            {
                failedAttempts++;
                // The new count is written before returning: with a limit of 3 and 2 stored
                // failures it becomes 3, is saved, and FMA0060 is returned instead of FMA0059.
                DataAccess.Execute("UPDATE PROFILE SET FAILEDATTEMPTS = @p0 WHERE ID = @p1", failedAttempts, profileId);
                if (failedAttempts >= maxAttempts)
                    return DataAccess.Error(out status, "FMA0060", "Maximum sign-on attempts exceeded.");
                return DataAccess.Error(out status, "FMA0059", "Password mismatch.");
            }

            DataTable roles = DataAccess.Query(@"
SELECT PR.ID, PR.ROLEID, COALESCE(PR.FACILITYID, 0) AS FACILITYID, COALESCE(PR.REGIONID, 0) AS REGIONID, PR.SHIFTID, PR.ISDEFAULT
FROM PROFILEROLE PR JOIN ROLE R ON R.ID = PR.ROLEID
WHERE PR.PROFILEID = @p0 AND PR.ISACTIVE = 'Y' AND R.ISACTIVE = 'Y'
ORDER BY PR.ID", profileId);
            if (roles.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0066", "No profile roles exist for user.");
            // DataTable.Select filters the rows already loaded; no new query is made.
            DataRow[] defaults = roles.Select("ISDEFAULT = 'Y'");
            if (defaults.Length > 1)
                return DataAccess.Error(out status, "FMA0064", "Multiple profile default roles exist.");
            // With no default role, the first active role by PROFILEROLE id is used.
            DataRow role = defaults.Length == 1 ? defaults[0] : roles.Rows[0];

            // Gives 32 upper-case hex characters with no hyphens.
            string sessionId = Guid.NewGuid().ToString("N").ToUpperInvariant();
            // Resetting the failure count and inserting the session both run inside
            // DataAccess.InTransaction.
            DataAccess.InTransaction(() =>
            {
                DataAccess.Execute("UPDATE PROFILE SET FAILEDATTEMPTS = 0 WHERE ID = @p0", profileId);
                return DataAccess.Execute(
                    "INSERT INTO SESSION (ID, PROFILEID, PROFILEROLEID, ROLEID, FACILITYID, REGIONID, SHIFTID, ISACTIVE, CREATETIMESTAMP) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 'Y', @p7)",
                    sessionId, profileId, role["ID"], role["ROLEID"], role["FACILITYID"], role["REGIONID"], role["SHIFTID"], DataAccess.Timestamp());
            });
            // Reported as 0 to match the row just reset. For roleFlag, one role with facility 5
            // and region 2 gives "N", while two roles, or a 0 facility or region, give "Y".
            failedAttempts = 0;
            // A role whose facility or region is picked at role selection (0 until then) sends the operator there.
            roleFlag = roles.Rows.Count > 1 || (long)role["FACILITYID"] == 0 || (long)role["REGIONID"] == 0 ? "Y" : "N";
            status = "N";
            return SessionRow(sessionId);
        }

        /// <summary>Stores the password hash the page sends for the profile of the session.</summary>
        public static void SetPassword(LoginType login, out string status)
        {
            // The UPDATE finds the profile through the session id, so it changes nothing if no
            // SESSION row has that id.
            if (!DataAccess.ValidSession(login))
            {
                DataAccess.SessionError(out status);
                return;
            }
            DataAccess.Execute("UPDATE PROFILE SET PASSWORD = @p0 WHERE ID = (SELECT PROFILEID FROM SESSION WHERE ID = @p1)",
                login.Password, login.Sessionid);
            status = "N";
        }

        /// <summary>The session row the login and role pages fill LoginType from.</summary>
        public static DataTable SessionRow(string sessionId)
        {
            // The LEFT JOIN keeps the row for a session whose FACILITYID matches no facility, such
            // as 0; the facility columns are then null.
            return DataAccess.Query(@"
SELECT S.PROFILEID AS ProfileID, S.PROFILEROLEID AS ProfileRoleID, S.ID, P.PINNUMBER AS PinNumber, S.ROLEID AS RoleID,
       S.FACILITYID AS FacilityID, S.REGIONID AS RegionID, S.SHIFTID AS ShiftID,
       F.DSPNAME AS FACILITYDSPNAME, F.FACILITYNUMBER
FROM SESSION S JOIN PROFILE P ON P.ID = S.PROFILEID LEFT JOIN FACILITY F ON F.ID = S.FACILITYID
WHERE S.ID = @p0", sessionId);
        }

        /// <summary>SHA-512 lower-case hex of the UTF-16LE bytes, as the pages hash passwords.</summary>
        public static string Sha512(string text)
        {
            // Encoding.Unicode is UTF-16LE, and the 64-byte digest becomes 128 hex characters.
            using (SHA512 sha = SHA512.Create())
                return Convert.ToHexString(sha.ComputeHash(Encoding.Unicode.GetBytes(text))).ToLowerInvariant();
        }

        static int MaxAttempts()
        {
            object value = DataAccess.Scalar("SELECT VALUENUMERIC FROM RULECODE WHERE RULESET = 'LOGIN' AND LONGCODE = 'MAX-SGN-ATT'");
            // With no rule row the default of 3 applies; otherwise the stored numeric value is
            // converted to int.
            return value == null ? DefaultMaxAttempts : Convert.ToInt32(value);
        }
    }
}
