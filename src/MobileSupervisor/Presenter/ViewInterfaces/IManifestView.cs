/*
 * Gives access to a manifest page's session login and nothing more.
 */
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces
{
    public interface IManifestView
    {
        LoginType objLoginType { get; set; }
    }
}
