/*
 * Exposes a cubing page's session login, its trailer specification and manifest cubing tables, and
 * a message box.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces
{
    public interface ICubeView
    {
        LoginType objLoginType { get; set; }
        DataTable dtTrailerSpecs { get; set; }
        DataTable dtManifestCubing { get; set; }
        bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false);
    }
}
