/*
 * Tests MessagePresenter against three extra profiles that the constructor seeds with roles: two
 * at facility 10 and one at facility 20, one of them carrying 'N' in its sixth column. The
 * recipient list and SendMessage are both checked from the session's profile 100 at facility 10,
 * with status "N" on success and "Y" on refusal.
 */
using System.Data;
using System.Linq;
using Xunit;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Tests
{
    public class MessageTests : TestDatabase
    {
        public MessageTests()
        {
            // Profile 102 has 'N' where the others have 'Y', and profile 103's only role is at
            // facility 20; the recipient test relies on both differences.
            DataAccess.Execute(@"INSERT INTO PROFILE VALUES (101, 'CLERK1', 'Carla', 'x', 1, 'Y', 'A', 0), (102, 'GONE', 'Gone', 'x', 1, 'N', 'A', 0),
  (103, 'FAR', 'Far', 'x', 1, 'Y', 'A', 0);
INSERT INTO PROFILEROLE VALUES (501, 101, 2, 10, 1, 1, 'Y', 'Y'), (502, 102, 2, 10, 1, 1, 'Y', 'Y'), (503, 103, 2, 20, 1, 1, 'Y', 'Y');");
        }

        [Fact]
        public void RecipientsAreTheActiveProfilesOfTheFacility()
        {
            string status = "";
            int total = 0;
            // Only 100 and 101 come back, in ID order: 102 is left out for its 'N' flag and 103
            // for its facility, even though both have roles.
            DataTable profiles = new MessagePresenter(View).GetUserProfilesforTolist(ref status, 1, 1000, "ID", "asc", ref total, "Y", 0, 10, "C", "");
            Assert.Equal(new[] { (100L, "SUP1"), (101L, "CLERK1") },
                profiles.AsEnumerable().Select(r => (r.Field<long>("ID"), r.Field<string>("PROFILENAME"))).ToArray());
        }

        [Fact]
        public void SendMessageStoresItFromTheSessionsProfile()
        {
            string status = "";
            new MessagePresenter(View).SendMessage(ref status, 101, "Door 3", "Strip it first.");
            Assert.Equal("N", status);
            DataRow row = DataAccess.Query("SELECT FROMPROFILEID, TOPROFILEID, FACILITYID, SUBJECT, BODY FROM MESSAGE").Rows[0];
            // The sender and the facility come from the session (profile 100, facility 10), not
            // from any argument.
            Assert.Equal((100L, 101L, 10L, "Door 3", "Strip it first."), ((long)row[0], (long)row[1], (long)row[2], (string)row[3], (string)row[4]));

            // Sending to profile 102, the one flagged 'N', is refused with status Y.
            new MessagePresenter(View).SendMessage(ref status, 102, "x", "y");
            Assert.Equal("Y", status);
        }
    }
}
