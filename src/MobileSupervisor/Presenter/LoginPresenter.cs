/*
 * Signs in and sets the password through LoginService, passing the view's LoginType. Every result
 * apart from the returned table comes back through out arguments.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>Sign-on for frmLogin: the operator id and password come from the view's LoginType.</summary>
    public class LoginPresenter
    {
        readonly ILoginview view;

        public LoginPresenter(ILoginview view)
        {
            this.view = view;
        }

        public DataTable Login(string flag, out string err, out string roleFlag, string ipXml, out int failedAttempts)
        {
            // err, roleFlag and failedAttempts are all out, so each one is set on a normal return.
            return LoginService.Login(view.objLoginType, out err, out roleFlag, out failedAttempts);
        }

        public void SetPassword(out string err)
        {
            LoginService.SetPassword(view.objLoginType, out err);
        }
    }
}
