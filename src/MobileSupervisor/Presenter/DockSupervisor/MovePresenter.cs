/*
 * Backs the dock supervisor's moves page: the facility and location lists for its filters, and the
 * paged move search. Only the search sends the view's session. The two list calls go to
 * MoveService without it.
 */
using System;
using System.Data;
using MobileSupervisor.Presenter.DockSupervisor.DockPresenter.IDockPresenter;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Presenter.DockSupervisor.DockPresenter
{
    /// <summary>DS/frmMoves: the facility and location lists and the move search.</summary>
    public class MovePresenter
    {
        readonly IMoveview view;

        public MovePresenter(IMoveview view)
        {
            this.view = view;
        }

        public DataTable GetAllFacilities(string p0, string p1, string p2)
        {
            return MoveService.GetAllFacilities();
        }

        public DataTable GetAllLocations(int facilityId, string type)
        {
            // The locations listed belong to one facility and are narrowed by the type string.
            return MoveService.GetAllLocations(facilityId, type);
        }

        public DataTable GetMoveDetails(out string status, int startRow, int pageSize, string sortColumn, string sortDirection,
            out int total, long facilityId, long locationId, string transType, DateTime from, DateTime to, string worker)
        {
            // status and total are out, so the caller supplies neither. The search is bounded by
            // the from and to dates, a facility, a location, a transaction type and a worker.
            return MoveService.GetMoveDetails(view.objLoginType, out status, startRow, pageSize, sortColumn, sortDirection, out total,
                facilityId, locationId, transType, from, to, worker);
        }
    }
}
