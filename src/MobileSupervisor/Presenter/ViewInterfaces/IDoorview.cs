/*
 * Lets the code that holds a door page read its session login and show a message box.
 */
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces
{
    public interface IDoorview
    {
        LoginType objLoginType { get; set; }
        bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false);
    }
}
