/*
 * Reads manifests by search, id or trailer, and applies changes to them. Paged calls take
 * startRow, pageSize, a sort column and direction, and a ref total. Most methods take status by
 * ref but pass it on as out, so the caller's value is always replaced. The changes include
 * unlocking a manifest's bills, applying an XML batch of detail updates, coding bills, forcing
 * trailer status and setting the active manifest for a trailer.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>
    /// Manifests for the trailer-activity pages, the manifest details page, the dock view and the trailer
    /// fixes: passes the page's session and arguments to ManifestService.
    /// </summary>
    public class ManifestPresenter
    {
        /// <summary>
        /// Set once in the constructor. Its objLoginType is read anew on every call.
        /// </summary>
        readonly IManifestView view;

        public ManifestPresenter(IManifestView view)
        {
            this.view = view;
        }

        public DataTable searchManifest(ref string status, string code, string type)
        {
            // Finds manifests from a code and a search type. status is replaced by the service's
            // value.
            return ManifestService.SearchManifest(view.objLoginType, out status, code, type);
        }

        public DataTable GetManifestDetails(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection,
            ref int total, int manifestId, string loadFilter)
        {
            return ManifestService.GetManifestDetails(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total,
                manifestId, loadFilter);
        }

        public DataTable GetManifestDetailsByDestination(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection,
            ref int total, int manifestId, string p7, string p8)
        {
            return ManifestService.GetManifestDetailsByDestination(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection,
                ref total, manifestId);
        }

        public DataTable getManifestEquipments(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection,
            ref int total, int manifestId)
        {
            return ManifestService.GetManifestEquipments(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total,
                manifestId);
        }

        public DataTable getManifestFlagsDrop(int manifestId, string loadFilter)
        {
            // The drop-down calls return no status string. The destination one below reports an
            // int status code through out instead.
            return ManifestService.GetManifestFlagsDrop(view.objLoginType, manifestId, loadFilter);
        }

        public DataTable getManifestDetailsByDestinationDrop(int manifestId, out int statusCode)
        {
            return ManifestService.GetManifestDetailsByDestinationDrop(view.objLoginType, manifestId, out statusCode);
        }

        public DataTable UnLockManifestBills(ref string status, int manifestId)
        {
            // Unlocks every bill on the given manifest in one call, unlike
            // BillPresenter.UnlockBills, which takes the bills as a string.
            return ManifestService.UnLockManifestBills(view.objLoginType, out status, manifestId);
        }

        public DataTable UpdateManifestDetailsFromXML(ref string status, string actionCode, string manifestXml, ref int transactionId, int manifestId)
        {
            // The changes go as one XML string with an action code. transactionId is ref, so the
            // service can write a transaction id back.
            return ManifestService.UpdateManifestDetailsFromXml(view.objLoginType, out status, actionCode, manifestXml, ref transactionId, manifestId);
        }

        public DataTable getActiveBillsForManifest(ref string status, int manifestId, string scope, ref int activeCount)
        {
            // activeCount is ref, so the service can write a count back alongside the active bill
            // list.
            return ManifestService.GetActiveBillsForManifest(view.objLoginType, out status, manifestId, ref activeCount);
        }

        public DataTable CodeManifestBills(out string status, int facilityId, int manifestId, out int totalBillCount, out int totalCodedBillCount)
        {
            // Both bill counts are out and set on a normal return. This lets the caller compare
            // coded bills against all bills on the manifest.
            return ManifestService.CodeManifestBills(view.objLoginType, out status, facilityId, manifestId, out totalBillCount, out totalCodedBillCount);
        }

        public DataTable GetCityManifestBillErrors(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection,
            ref int total, int manifestId)
        {
            // Paged the same way as the other lists, keyed only by the manifest id.
            return ManifestService.GetCityManifestBillErrors(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total,
                manifestId);
        }

        public DataTable GetTrailersView(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total,
            int facilityId, string unit, string p8, string p9, string p10, string p11, string p12, string p13, string p14)
        {
            return ManifestService.GetTrailersView(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total,
                facilityId, unit);
        }

        public DataTable ForceManifestTrailerStatus(ref string status, long manifestId)
        {
            // Both trailer fixes, this one and SetActiveManifestForTrailer, take only the manifest
            // id. status carries the service's result.
            return ManifestService.ForceManifestTrailerStatus(view.objLoginType, out status, manifestId);
        }

        public DataTable SetActiveManifestForTrailer(ref string status, long manifestId)
        {
            return ManifestService.SetActiveManifestForTrailer(view.objLoginType, out status, manifestId);
        }
    }
}
