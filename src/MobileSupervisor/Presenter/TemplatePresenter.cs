/*
 * Forwards a template page's calls to the static TemplateService, and one call to DoorService.
 * Where the service needs a login, it adds the page's login, read at call time. Results, status
 * strings and totals come back unchanged, through the return value or the caller's ref variables.
 */
using System;
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>Load templates: the template picker, template headers and flipping an unload trailer to a load.</summary>
    public class TemplatePresenter
    {
        readonly ITemplateview view;

        public TemplatePresenter(ITemplateview view)
        {
            this.view = view;
        }

        public DataTable submitflipUnloadTrailerMM(ref string status, string door, string templateHeaderId, string p3, string openTrailerYN, DateTime p5,
            string locationTimestamp, DateTime cutDate, string cutTime)
        {
            return TemplateService.SubmitFlipUnloadTrailer(view.objLoginType, ref status, door, templateHeaderId, openTrailerYN, locationTimestamp, cutDate, cutTime);
        }

        public DataTable GetTemplateHeader(ref string status, string templateHeaderId)
        {
            return TemplateService.GetTemplateHeader(view.objLoginType, ref status, templateHeaderId);
        }

        public DataTable getProfileDefinition(ref string status, long profileDefinitionId)
        {
            // The definition id is sent as its decimal text, so 42 becomes "42", because the
            // DoorService call takes a string.
            return DoorService.GetProfileDefinitionMM(view.objLoginType, ref status, profileDefinitionId.ToString());
        }

        public DataTable getTemplates(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, short facilityId,
            string longDescription, string scope, string loadType, string locationActivity, int destinationFacilityId, string destinationFacility)
        {
            return TemplateService.GetTemplates(view.objLoginType, ref status, startRow, pageSize, sortColumn, sortDirection, ref total, facilityId,
                longDescription, scope, loadType, locationActivity, destinationFacilityId, destinationFacility);
        }

        public DataTable getTemplateScopesDrop()
        {
            // The scope and load-type lists take no login and no status, unlike the other calls
            // here.
            return TemplateService.GetTemplateScopesDrop();
        }

        public DataTable getLoadTypes()
        {
            return TemplateService.GetLoadTypes();
        }
    }
}
