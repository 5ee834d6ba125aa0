/*
 * Plain property bag for one signed-on operator. It carries the sign-on credentials and PIN, the
 * profile and role ids, the session id, and the region, facility and shift the session belongs to,
 * plus the facility's name and number.
 */
namespace ZaltatecIT.MobileSupervisor.Services.Entities
{
    /// <summary>
    /// The signed-on operator's session, kept in Application.Current.Properties["objLoginType"].
    /// </summary>
    public class LoginType
    {
        public string Operatorid { get; set; }
        public string Password { get; set; }
        public int ProfileID { get; set; }
        public int ProfileRoleID { get; set; }
        public string Sessionid { get; set; }
        public int PinNumber { get; set; }
        public long RoleID { get; set; }
        public long RegionID { get; set; }
        public long FacilityID { get; set; }
        public long ShiftID { get; set; }
        public string FacilityName { get; set; }
        public string FacilityNumber { get; set; }
    }
}
