/*
 * Reads a profile's roles, regions and facility regions as paged lists, switches the session's
 * active role, and loads the actions for a role source or a location. All of this goes through
 * RoleService with the view's session. Status is by ref in the list and role-change calls and out
 * in the two action calls.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>Role selection (frmRole) and the role's actions (frmframe) for the session on the view.</summary>
    public class RolePresenter
    {
        /// <summary>
        /// Set once in the constructor. Every call reads its objLoginType.
        /// </summary>
        readonly IRoleview view;

        public RolePresenter(IRoleview view)
        {
            this.view = view;
        }

        public DataTable GetProfileRoles(ref string status, int startRow, int maxRows, string sortColumn, string sortDirection,
            ref int total, string activeFlag, int profileId)
        {
            return RoleService.GetProfileRoles(view.objLoginType, ref status, startRow, maxRows, sortColumn, sortDirection, ref total,
                activeFlag, profileId);
        }

        public DataTable GetRegions(ref string status, int startRow, int maxRows, string sortColumn, string sortDirection,
            ref int total, string filter, long regionTypeId)
        {
            return RoleService.GetRegions(view.objLoginType, ref status, startRow, maxRows, sortColumn, sortDirection, ref total,
                filter, regionTypeId);
        }

        public DataTable getFacilityRegions(ref string status, int startRow, int maxRows, string sortColumn, string sortDirection,
            ref int total, string filter, long regionId, long regionTypeId)
        {
            // Facility regions are narrowed by a filter string, a region id and a region type id.
            // GetRegions uses the same filter and type pair without a region id.
            return RoleService.GetFacilityRegions(view.objLoginType, ref status, startRow, maxRows, sortColumn, sortDirection, ref total,
                filter, regionId, regionTypeId);
        }

        public DataTable ChangeActiveSessionRole(long roleId, ref string status)
        {
            // Unlike the other methods, status comes after roleId here, matching the service's own
            // argument order.
            return RoleService.ChangeActiveSessionRole(view.objLoginType, roleId, ref status);
        }

        public DataTable getRolesActionsByRoleSource(out string status, int startRow, string roleSource, out int rowCount,
            string roleSource2)
        {
            // rowCount is out, and only startRow is passed for paging, with no page size. Both
            // role source strings go through unchanged.
            return RoleService.GetRolesActionsByRoleSource(view.objLoginType, out status, startRow, roleSource, out rowCount, roleSource2);
        }

        public DataTable getValidActionsForLocation(out string status, int facilityId, string locationNumber, string doorOrBay)
        {
            // The location is named by facility, location number and doorOrBay, the same three
            // values used for location summaries.
            return RoleService.GetValidActionsForLocation(view.objLoginType, out status, facilityId, locationNumber, doorOrBay);
        }
    }
}
