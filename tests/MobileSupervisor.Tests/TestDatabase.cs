using System;
using System.IO;
using Xunit;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MobileSupervisor.Tests
{
    /// <summary>
    /// A new, empty database file for each test class instance (each test): the schema is applied on first
    /// open, and the base rows below are the terminal every test starts from.
    /// </summary>
    public abstract class TestDatabase : IDisposable
    {
        readonly string file = Path.Combine(Path.GetTempPath(), "ms-test-" + Guid.NewGuid().ToString("N") + ".db");
        protected readonly TestView View = new TestView();

        protected TestDatabase()
        {
            DataAccess.ConnectionString = "Data Source=" + file + ";Pooling=False";
            DataAccess.Execute(@"
INSERT INTO REGION VALUES (1, 1, 'EAST', 'East Region');
INSERT INTO FACILITY VALUES (10, '0042', 'Springfield', 'SPF', 'Y', 'Y'), (20, '0077', 'Shelbyville', 'SHV', 'Y', 'Y');
INSERT INTO FACILITYREGION VALUES (10, 1), (20, 1);
INSERT INTO SHIFT VALUES (1, 'DAY');
INSERT INTO ROLE VALUES (1, 'Dock Supervisor', 'Y'), (2, 'Clerk', 'Y');
INSERT INTO PROFILE VALUES (100, 'SUP1', 'Sam Super', @p0, 1234, 'Y', 'A', 0);
INSERT INTO PROFILEROLE VALUES (500, 100, 1, 10, 1, 1, 'Y', 'Y');
INSERT INTO SESSION VALUES ('S1', 100, 500, 1, 10, 1, 1, 'Y', '2026-12-13-08.00.00.000000');
INSERT INTO LOCATIONACTIVITY VALUES ('LOAD', 'Load', 'Load', 1), ('STRIP', 'Strip', 'Strip', 2);
INSERT INTO ACTIVITYSTATUS VALUES ('O', 'Open'), ('S', 'Soft Closed'), ('C', 'Closed'), ('P', 'Pending');
", Sha512("secret"));
            View.objLoginType.Sessionid = "S1";
            View.objLoginType.Operatorid = "SUP1";
            View.objLoginType.ProfileID = 100;
            View.objLoginType.ProfileRoleID = 500;
            View.objLoginType.RoleID = 1;
            View.objLoginType.FacilityID = 10;
            View.objLoginType.RegionID = 1;
            View.objLoginType.ShiftID = 1;
            View.objLoginType.FacilityName = "Springfield";
            View.objLoginType.FacilityNumber = "0042";
        }

        /// <summary>The FMA code of an error table, as the pages read it.</summary>
        protected static string Code(System.Data.DataTable table)
        {
            return table.Rows[0]["CODE"].ToString();
        }

        /// <summary>The hash the program stores for a password (as CommonMethods.GetSHA512).</summary>
        protected static string Sha512(string text)
        {
            using (var sha = System.Security.Cryptography.SHA512.Create())
                return Convert.ToHexString(sha.ComputeHash(new System.Text.UnicodeEncoding().GetBytes(text))).ToLowerInvariant();
        }

        public void Dispose()
        {
            try { File.Delete(file); } catch (IOException) { }
        }
    }
}
