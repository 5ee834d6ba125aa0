/*
 * Gives access to a location page's session login and nothing more.
 */
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces
{
    public interface ILocationview
    {
        LoginType objLoginType { get; set; }
    }
}
