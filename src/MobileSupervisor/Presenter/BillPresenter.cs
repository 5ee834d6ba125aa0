/*
 * Forwards the freight bill pages' reads and actions to BillService, each with the session taken
 * from the view at call time. Lookups come in two shapes. Some are single calls keyed by a bill id
 * or number. Others are paged lists that pass startRow, pageSize, the sort column and direction,
 * and a total the service can write back. Most methods take status by ref but hand it to the
 * service as out, so the caller's value never reaches the service and is always replaced on
 * return.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>Freight bill pages: bill header and tabs, bill actions, locks, blocks and bill planning.</summary>
    public class BillPresenter
    {
        /// <summary>
        /// Set once in the constructor. view.objLoginType is read on each call rather than stored,
        /// so the session sent is always the one the view holds at that moment.
        /// </summary>
        readonly IBillView view;

        public BillPresenter(IBillView view)
        {
            this.view = view;
        }

        public DataTable getBillHeaderByNumber(ref string status, string billNumber)
        {
            // The ref status is passed on as out, so the incoming value is discarded. The service
            // must assign it before returning.
            return BillService.GetBillHeaderByNumber(view.objLoginType, out status, billNumber);
        }

        public DataTable getBillFlags(ref string status, int billId)
        {
            return BillService.GetBillFlags(view.objLoginType, out status, billId);
        }

        /// <summary>
        /// Paging works the same way in every list method here. startRow and pageSize pick the
        /// slice, the sort column and direction order it, and total is by ref so the service can
        /// write the count back.
        /// </summary>
        public DataTable getBillInventoryLocation(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int billId)
        {
            return BillService.GetBillInventoryLocation(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total, billId);
        }

        public DataTable getBillProperties(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int billId)
        {
            return BillService.GetBillProperties(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total, billId);
        }

        public DataTable getBillDropLocations(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int billId)
        {
            return BillService.GetBillDropLocations(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total, billId);
        }

        public DataTable getLaneRoutes(out string status, int billId, string laneType)
        {
            return BillService.GetLaneRoutes(view.objLoginType, out status, billId, laneType);
        }

        /// <summary>
        /// Unlike the ref-total lists, both status and total are out here, so the caller needs no
        /// initial values. The bill is named by its number rather than its id.
        /// </summary>
        public DataTable getMoveDetailsByBill(out string status, int startRow, int pageSize, string sortColumn, string sortDirection, out int total, string billNumber, string transType)
        {
            return BillService.GetMoveDetailsByBill(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, out total, billNumber, transType);
        }

        public DataTable GetBillCurrentManifest(ref string status, int billId, ref int moveId, ref string manifestNumber, ref string trailer, ref string location)
        {
            // moveId, manifestNumber, trailer and location are all ref. This lets the service fill
            // in the bill's current manifest details alongside the returned table.
            return BillService.GetBillCurrentManifest(view.objLoginType, out status, billId, ref moveId, ref manifestNumber, ref trailer, ref location);
        }

        public DataTable IsValidReviveBill(out string status, int billId)
        {
            return BillService.IsValidReviveBill(view.objLoginType, out status, billId);
        }

        public DataTable CodeBills(ref string status, int facilityId, int billId, string codeType)
        {
            return BillService.CodeBills(view.objLoginType, out status, facilityId, billId, codeType);
        }

        public DataTable UnlockBills(ref string status, string bills)
        {
            return BillService.UnlockBills(view.objLoginType, out status, bills);
        }

        public DataTable ReviveBill(out string status, int billId, string overrideYN)
        {
            return BillService.ReviveBill(view.objLoginType, out status, billId, overrideYN);
        }

        public DataTable ReopenBill(out string status, int billId)
        {
            return BillService.ReopenBill(view.objLoginType, out status, billId);
        }

        public DataTable TransferBill(ref string status, int billId, int toManifestId, string validateOnly)
        {
            // validateOnly reaches the service unchanged, so its meaning is decided there. The
            // bill is moved by id to the target manifest id.
            return BillService.TransferBill(view.objLoginType, out status, billId, toManifestId, validateOnly);
        }

        public DataTable LockBills(ref string status, int doorOrBayNumber, string doorOrBay, string zone, int sequence, string p5, string bills)
        {
            // The bills to lock travel as one string passed as is, just as UnlockBills receives
            // its bills string. The target is a door or bay number with zone and sequence.
            return BillService.LockBills(view.objLoginType, out status, doorOrBayNumber, doorOrBay, zone, sequence, bills);
        }

        public DataTable LockBillDropLocation(ref string status, int billId, short profileDefinitionId, string p3, string billStatusCode)
        {
            return BillService.LockBillDropLocation(view.objLoginType, out status, billId, profileDefinitionId, billStatusCode);
        }

        /// <summary>
        /// Unlocking a drop location is keyed by facility and bill. Locking one is keyed by bill,
        /// profile definition id and bill status code.
        /// </summary>
        public DataTable UnLockBillDropLocation(ref string status, int facilityId, int billId)
        {
            return BillService.UnLockBillDropLocation(view.objLoginType, out status, facilityId, billId);
        }

        public DataTable getActiveLoadDefinitionsForFacility(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total,
            int facilityId, string p7, string search, int p9, string definitionAction, string definitionStatus, int billId)
        {
            return BillService.GetActiveLoadDefinitionsForFacility(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total,
                facilityId, search, definitionAction, definitionStatus, billId);
        }

        public DataTable getBillsAttractedByDefinition(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int atDoorDefinitionId, int mode)
        {
            // Lists the bills an at-door definition attracts. getBlockedBillsByDefinition lists
            // the ones blocked from the same definition id.
            return BillService.GetBillsAttractedByDefinition(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total, atDoorDefinitionId);
        }

        public DataTable getBlockedBillsByDefinition(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int atDoorDefinitionId)
        {
            return BillService.GetBlockedBillsByDefinition(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total, atDoorDefinitionId);
        }

        public DataTable BlockBillFromDefinition(ref string status, int billId, int atDoorDefinitionId)
        {
            // Blocking takes the bill by id, while unblocking below names it by number. Both pair
            // the bill with the at-door definition id the lists above are keyed by.
            return BillService.BlockBillFromDefinition(view.objLoginType, out status, billId, atDoorDefinitionId);
        }

        public DataTable UnBlockBillFromDefinition(ref string status, int atDoorDefinitionId, string billNumber)
        {
            return BillService.UnBlockBillFromDefinition(view.objLoginType, out status, atDoorDefinitionId, billNumber);
        }

        public DataTable getviewPriorityBillsSummary(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total,
            int p6, int p7, int p8, string roadCity, string p10)
        {
            // The summary call sends roadCity to the service together with the paging arguments.
            return BillService.GetPriorityBillsSummary(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total, roadCity);
        }

        public DataTable getviewPriorityBillsRoad(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total,
            int p6, int p7, int p8, string p9, string p10, string p11, int p12, string p13, string p14, string p15, string p16, string p17, string p18, int p19, string p20)
        {
            // The road list sends the fixed values "R" and "*" to the service's last two
            // arguments. The city list below sends "C" with the caller's region in the same
            // places.
            return BillService.GetPriorityBills(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total, "R", "*");
        }

        public DataTable getviewPriorityBillsCity(out string status, int startRow, int pageSize, string sortColumn, string sortDirection, out int total,
            string p6, string p7, string p8, int p9, int p10, string p11, string p12, string p13, string p14, string p15, string p16, string p17, string region, int p19, string p20)
        {
            // total is an out parameter, and C# requires it to be assigned before it can be passed
            // by ref. It starts at 0 and the service may overwrite it.
            total = 0;
            return BillService.GetPriorityBills(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, ref total, "C", region);
        }
    }
}
