/*
 * Pairs a paged recipient list with a send call. Both go through MessageService with the view's
 * session read at call time, and both take status by ref.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>frmMessage: recipients at the facility and sending a message from the session's operator.</summary>
    public class MessagePresenter
    {
        readonly IMessageview view;

        public MessagePresenter(IMessageview view)
        {
            this.view = view;
        }

        public DataTable GetUserProfilesforTolist(ref string status, int startRow, int maxRows, string sortColumn, string sortDirection,
            ref int total, string activeFlag, int p7, int facilityId, string p9, string p10)
        {
            return MessageService.GetUserProfilesforTolist(view.objLoginType, ref status, startRow, maxRows, sortColumn, sortDirection,
                ref total, activeFlag, facilityId);
        }

        public void SendMessage(ref string status, int toProfileId, string subject, string body)
        {
            // The recipient is named by profile id. The call returns nothing, so status is its
            // only result.
            MessageService.SendMessage(view.objLoginType, ref status, toProfileId, subject, body);
        }
    }
}
