/*
 * The page side of SurveyPresenter, which reads only objLoginType from it.
 */
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces
{
    public interface ISurveyview
    {
        LoginType objLoginType { get; set; }
    }
}
