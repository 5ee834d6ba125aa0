/*
 * Gives access to a bill page's session login and nothing more.
 */
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces
{
    public interface IBillView
    {
        LoginType objLoginType { get; set; }
    }
}
