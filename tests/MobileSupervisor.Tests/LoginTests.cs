/*
 * Runs LoginPresenter against the database that TestDatabase provides. Each test fills the login
 * fields of the inherited View, calls Login, and checks three things: the returned DataTable, the
 * error and role-selection flags, and the rows left in SESSION and PROFILEROLE. A refused login
 * comes back as a row whose CODE column holds the reason, with the error flag set to "Y".
 */
using System.Data;
using Xunit;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Tests
{
    public class LoginTests : TestDatabase
    {
        /// <summary>
        /// Writes the operator id and password into the shared View, then builds a fresh
        /// LoginPresenter over it, so the presenter reads them when Login runs. The failed-attempt
        /// count is thrown away.
        /// </summary>
        DataTable Login(string user, string password, out string err, out string roleFlag)
        {
            View.objLoginType.Operatorid = user;
            View.objLoginType.Password = password;
            int failed;
            return new LoginPresenter(View).Login("Y", out err, out roleFlag, "<IP_Address>10.17.3.199</IP_Address>", out failed);
        }

        [Fact]
        public void BothLoginButtonsOpenASessionOnTheDefaultRole()
        {
            string err, roleFlag;
            // This call uses lowercase "sup1" and the plain password. Later calls use "SUP1" and
            // the SHA-512 hash of the same password, so both spellings and both password forms are
            // accepted.
            DataTable typed = Login("sup1", "secret", out err, out roleFlag);
            Assert.Equal("N", err);
            Assert.Equal("N", roleFlag);
            DataRow row = typed.Rows[0];
            Assert.Equal(100, System.Convert.ToInt32(row["ProfileID"]));
            Assert.Equal(500, System.Convert.ToInt32(row["ProfileRoleID"]));
            Assert.Equal(1234, System.Convert.ToInt32(row["PinNumber"]));
            Assert.Equal(1L, System.Convert.ToInt64(row["RoleID"]));
            Assert.Equal(10L, System.Convert.ToInt64(row["FacilityID"]));
            Assert.Equal(1L, System.Convert.ToInt64(row["RegionID"]));
            Assert.Equal(1L, System.Convert.ToInt64(row["ShiftID"]));
            Assert.Equal("Springfield", row["FACILITYDSPNAME"]);
            Assert.Equal("0042", row["FACILITYNUMBER"]);
            // Exactly one active SESSION row must carry the returned ID, so the login really
            // opened the session it reports.
            Assert.Equal(1L, DataAccess.Scalar("SELECT COUNT(*) FROM SESSION WHERE ID = @p0 AND ISACTIVE = 'Y'", row["ID"].ToString()));

            // A second active role sends the operator to role selection.
            DataAccess.Execute("INSERT INTO PROFILEROLE VALUES (501, 100, 2, 20, 1, 1, 'N', 'Y')");
            DataTable hashed = Login("SUP1", Sha512("secret"), out err, out roleFlag);
            Assert.Equal("N", err);
            Assert.Equal("Y", roleFlag);
            // The second login opens a new session rather than reusing the first ID.
            Assert.NotEqual(row["ID"].ToString(), hashed.Rows[0]["ID"].ToString());

            // A sole role whose region and facility are picked at role selection opens the session at none and sends the operator there.
            DataAccess.Execute("DELETE FROM PROFILEROLE WHERE ID = 501; UPDATE PROFILEROLE SET FACILITYID = NULL, REGIONID = NULL");
            DataTable picked = Login("SUP1", "secret", out err, out roleFlag);
            // With FACILITYID and REGIONID null, the returned row reports both as 0, while the
            // role flag still sends the operator to selection.
            Assert.Equal(("N", "Y", 0L, 0L), (err, roleFlag, System.Convert.ToInt64(picked.Rows[0]["FacilityID"]),
                System.Convert.ToInt64(picked.Rows[0]["RegionID"])));
        }

        [Theory]
        [InlineData("", "NOBODY", "FMA0058")]
        [InlineData("UPDATE PROFILE SET ISACTIVE = 'N'", "SUP1", "FMA0057")]
        [InlineData("UPDATE PROFILE SET USERSTATUS = 'I'", "SUP1", "FMA0063")]
        [InlineData("UPDATE ROLE SET ISACTIVE = 'N' WHERE ID = 1", "SUP1", "FMA0066")]
        [InlineData("INSERT INTO PROFILEROLE VALUES (501, 100, 2, 20, 1, 1, 'Y', 'Y')", "SUP1", "FMA0064")]
        public void RefusesProfilesThatMayNotSignOn(string setup, string user, string code)
        {
            // The row with an empty setup tests an unknown operator against the seed data as it
            // stands.
            if (setup != "")
                DataAccess.Execute(setup);
            string err, roleFlag;
            DataTable result = Login(user, "secret", out err, out roleFlag);
            Assert.Equal("Y", err);
            Assert.Equal(code, result.Rows[0]["CODE"]);
        }

        [Fact]
        public void RepeatedWrongPasswordsLockTheProfile()
        {
            string err, roleFlag;
            // Two wrong passwords give FMA0059 and the third gives FMA0060. That code then holds
            // even for the correct password, so the profile stays locked.
            Assert.Equal("FMA0059", Login("SUP1", "wrong", out err, out roleFlag).Rows[0]["CODE"]);
            Assert.Equal("FMA0059", Login("SUP1", "wrong", out err, out roleFlag).Rows[0]["CODE"]);
            Assert.Equal("FMA0060", Login("SUP1", "wrong", out err, out roleFlag).Rows[0]["CODE"]);
            Assert.Equal("FMA0060", Login("SUP1", "secret", out err, out roleFlag).Rows[0]["CODE"]);
        }

        [Fact]
        public void SetPasswordStoresTheHashForTheSessionsProfile()
        {
            // The new password is stored as its SHA-512 hash. The later login with plain "newpass"
            // succeeds, which shows the stored value matches what Login checks.
            View.objLoginType.Password = Sha512("newpass");
            string err;
            new LoginPresenter(View).SetPassword(out err);
            Assert.Equal("N", err);
            string roleFlag;
            Login("SUP1", "newpass", out err, out roleFlag);
            Assert.Equal("N", err);
        }
    }
}
