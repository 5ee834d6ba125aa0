/*
 * Gives the moves presenter the session it sends with each search.
 */
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace MobileSupervisor.Presenter.DockSupervisor.DockPresenter.IDockPresenter
{
    public interface IMoveview
    {
        LoginType objLoginType { get; set; }
    }
}
