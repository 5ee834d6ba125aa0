/*
 * Exposes a message page's session login, its dtprofiles table and a message box.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces
{
    public interface IMessageview
    {
        LoginType objLoginType { get; set; }
        DataTable dtprofiles { get; set; }
        bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false);
    }
}
