/*
 * Implements the twelve view interfaces the presenters call, so tests can drive them without a UI:
 * the TestDatabase constructor fills objLoginType with the session, and MsgBox records each
 * message text for assertions.
 */
using System.Collections.Generic;
using System.Data;
using MobileSupervisor.Presenter.DockSupervisor.DockPresenter.IDockPresenter;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace MobileSupervisor.Tests
{
    /// <summary>A page as the presenters see it: the session and the message boxes it was asked to show.</summary>
    public class TestView : ILoginview, IRoleview, IDoorview, ITemplateview, IAlertView, ICubeView, IMessageview,
        ILocationview, IManifestView, IBillView, ISurveyview, IMoveview
    {
        /// <summary>
        /// Initialised here so the TestDatabase constructor can set its fields directly.
        /// </summary>
        public LoginType objLoginType { get; set; } = new LoginType();
        public DataTable dtTrailerSpecs { get; set; }
        public DataTable dtManifestCubing { get; set; }
        public DataTable dtprofiles { get; set; }
        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// Title and button flags are ignored.
        /// </summary>
        public bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            Messages.Add(DialogMsg);
            // Always true, so any caller branching on the answer takes the true path.
            return true;
        }
    }
}
