/*
 * Forwards dock view requests about doors and bays to LocationService, with the session read from
 * the view on each call. The trailer moves between dock and yard each take a door and a timestamp.
 * The list calls return one page chosen by startRow and a row limit, with total passed by ref. The
 * two drop-down lookups need no session.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>Doors and bays: the dock view lists, trailer moves between door and yard, location headers.</summary>
    public class LocationPresenter
    {
        /// <summary>
        /// Set once in the constructor. Its objLoginType is read anew for each request.
        /// </summary>
        readonly ILocationview view;

        public LocationPresenter(ILocationview view)
        {
            this.view = view;
        }

        public DataTable getLocation(ref string status, string locationId)
        {
            return LocationService.GetLocation(view.objLoginType, ref status, locationId);
        }

        public DataTable ReverseYardToDock(ref string status, string door, string timestamp)
        {
            // The three dock and yard moves share the same door and timestamp pair. The timestamp
            // string is sent as given, so the caller must supply it in the form the service reads.
            return LocationService.ReverseYardToDock(view.objLoginType, ref status, door, timestamp);
        }

        public DataTable DockToYard(ref string status, string door, string timestamp, string flag)
        {
            return LocationService.DockToYard(view.objLoginType, ref status, door, timestamp);
        }

        public DataTable YardToDock(ref string status, string door, string timestamp)
        {
            return LocationService.YardToDock(view.objLoginType, ref status, door, timestamp);
        }

        public DataTable SetPendingLocationStatus(ref string status, string door, string overrideYN)
        {
            return LocationService.SetPendingLocationStatus(view.objLoginType, ref status, door, overrideYN);
        }

        public DataTable getFacilityLocationsForActivity(ref string status, int startRow, int maxRows, string sortColumn, string sortDirection, ref int total,
            int facilityId, string doorOrBay, string activityCode)
        {
            return LocationService.GetFacilityLocationsForActivity(view.objLoginType, ref status, startRow, maxRows, sortColumn, sortDirection, ref total,
                facilityId, doorOrBay, activityCode);
        }

        public DataTable getLocationSummary(ref string status, int facilityId, string doorOrBay, string locationNumber, ref string isFlip)
        {
            // isFlip is ref, so the summary call can also return a flip indicator for the location
            // along with the table.
            return LocationService.GetLocationSummary(view.objLoginType, ref status, facilityId, doorOrBay, locationNumber, ref isFlip);
        }

        public DataTable getLocations(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, short facilityId,
            string held, string alert, string type, string door, int activity, string definition, string doorStatus, string activityStatus, string trailer)
        {
            // The argument order must match the service's exactly. Many neighbouring filters are
            // strings (held, alert, type, door, definition, doorStatus, activityStatus, trailer),
            // so a swap would still compile.
            return LocationService.GetLocations(view.objLoginType, ref status, startRow, pageSize, sortColumn, sortDirection, ref total, facilityId,
                held, alert, type, door, activity, definition, doorStatus, activityStatus, trailer);
        }

        public DataTable getLocationsWithProfileDefinitions(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total,
            short facilityId, string definition, string doorOrBay, string door, int activity, string doorStatus, string trailer)
        {
            // Same ordering care as getLocations. definition, doorOrBay, door, doorStatus and
            // trailer are all strings.
            return LocationService.GetLocationsWithProfileDefinitions(view.objLoginType, ref status, startRow, pageSize, sortColumn, sortDirection, ref total,
                facilityId, definition, doorOrBay, door, activity, doorStatus, trailer);
        }

        public DataTable GetEquipments(ref string status, int startRow, int maxRows, string sortColumn, string sortDirection, ref int total, int facilityId,
            string unit, int p8, string p9, string p10)
        {
            // The equipment list is scoped to one facility and narrowed by unit.
            return LocationService.GetEquipments(view.objLoginType, ref status, startRow, maxRows, sortColumn, sortDirection, ref total, facilityId, unit);
        }

        public DataTable GetLocationActivitiesDrop()
        {
            // Drop-down data fetched without a session argument, as with GetTrailerTypesDrop.
            return LocationService.GetLocationActivitiesDrop();
        }

        public DataTable GetTrailerTypesDrop()
        {
            return LocationService.GetTrailerTypesDrop();
        }
    }
}
