/*
 * Forwards each alert panel request to AlertService and adds the session taken from the view. The
 * presenter keeps no state besides the view. It reads view.objLoginType afresh on every call, so
 * if the view later holds a different session, the next request uses that one. Each result comes
 * back as a DataTable, and the service's status text comes back through the ref or out arguments.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>
    /// Alert panel counts, the alert list and page, closing alerts, and holding or releasing a door or bay.
    /// </summary>
    public class AlertPresenter
    {
        /// <summary>
        /// Set once in the constructor. Its objLoginType is the session sent with every service
        /// call below.
        /// </summary>
        readonly IAlertView view;

        public AlertPresenter(IAlertView view)
        {
            this.view = view;
        }

        public DataTable GetAlertCount(int classId, long facilityId)
        {
            // Counts for one alert class at one facility. There is no status argument here, so the
            // returned table is the only result.
            return AlertService.GetAlertCount(view.objLoginType, classId, facilityId);
        }

        /// <summary>p0 and p10 ("*" at every call) are not used.</summary>
        public DataTable GetAlerts(string p0, ref string status, int startRow, int maxRows, string sortColumn, string sortDirection,
            ref int total, long facilityId, int classId, string alertStatus, string p10, string location)
        {
            // status and total are passed by ref. Whatever the service writes into them is visible
            // to the caller after the list page returns.
            return AlertService.GetAlerts(view.objLoginType, ref status, startRow, maxRows, sortColumn, sortDirection, ref total,
                facilityId, classId, alertStatus, location);
        }

        /// <summary>viewName ("VW-ALERTS-VM") is not used.</summary>
        public DataTable GetAlert(ref string status, long alertId, string viewName)
        {
            return AlertService.GetAlert(view.objLoginType, ref status, alertId);
        }

        public DataTable GetAlertReasons(ref string status, string alertCode, string action, string matchValue)
        {
            return AlertService.GetAlertReasons(view.objLoginType, ref status, alertCode, action, matchValue);
        }

        public DataTable CloseAlert(ref string status, long alertId, long reasonId)
        {
            // The alert is closed with a reason id. Reason ids can be read first through
            // GetAlertReasons, which takes an alert code and an action.
            return AlertService.CloseAlert(view.objLoginType, ref status, alertId, reasonId);
        }

        public DataTable OpenAlertForHoldLocation(ref string status, string location, string doorOrBay, long reasonId)
        {
            return AlertService.OpenAlertForHoldLocation(view.objLoginType, ref status, location, doorOrBay, reasonId);
        }

        /// <summary>locationId = LOCATION.ID, reasonId = a HOLD-LOCN CLOSE reason; p3 is not used.</summary>
        public DataTable CloseAlertForHoldLocation(out string status, int locationId, int reasonId, int p3)
        {
            // status is an out parameter, so it is always assigned when this returns normally. The
            // caller does not need to set it first.
            return AlertService.CloseAlertForHoldLocation(view.objLoginType, out status, locationId, reasonId);
        }
    }
}
