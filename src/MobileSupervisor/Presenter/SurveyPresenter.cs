/*
 * Passes a page's survey and trailer-activity calls to the static SurveyService and adds the login
 * of the page the presenter was built with. Each call reads view.objLoginType when it runs, so it
 * uses whatever login the page holds at that moment. Ref arguments go straight through, so status,
 * totals, counts and messages come back in the caller's own variables. The two
 * ChangeTrailerActivity overloads pack their arguments into one SurveyService.ActivityRequest and
 * differ only in which request fields they fill.
 */
using System;
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>
    /// Trailer surveys and trailer activity changes for the trailer pages, the definition editor,
    /// the flip page and the trailer picker (SurveyService does the work).
    /// </summary>
    public class SurveyPresenter
    {
        /// <summary>
        /// The page this presenter serves. Only its objLoginType is read, once per call.
        /// </summary>
        readonly ISurveyview view;

        public SurveyPresenter(ISurveyview view)
        {
            this.view = view;
        }

        public DataTable getSurveyActionQuestions(ref string status, int startRow, int maxRows, ref int total, string activeFlag, string actionCode, string p6, string p7)
        {
            // activeFlag and actionCode go through as given. startRow and maxRows choose the page,
            // and the service returns the row count through total.
            return SurveyService.GetSurveyActionQuestions(view.objLoginType, ref status, startRow, maxRows, ref total, activeFlag, actionCode);
        }

        public DataTable getSurveyActionControls(ref string status, ref int total, string actionCode, string p3)
        {
            return SurveyService.GetSurveyActionControls(view.objLoginType, ref status, ref total, actionCode);
        }

        public DataTable ChangeTrailerActivity(ref string status, string actionCode, long locationId, string seal, string sealReasonCode, int manifestId, string locationUpdatedTimestamp, string responseXml, int manifestTransactionId, string p9, string p10, ref int count, ref string message, string p13, string p14, string p15, string p16)
        {
            // The positional p9, p10 and p13 to p16 go into the request fields of the same names.
            // WithTemplate and the template fields keep their defaults. count and message fill the
            // service's two ref result slots.
            var request = new SurveyService.ActivityRequest
            {
                ActionCode = actionCode, LocationId = locationId, Seal = seal, SealReasonCode = sealReasonCode, ManifestId = manifestId,
                LocationTimestamp = locationUpdatedTimestamp, ResponseXml = responseXml, ManifestTransactionId = manifestTransactionId,
                P9 = p9, P10 = p10, P13 = p13, P14 = p14, P15 = p15, P16 = p16
            };
            return SurveyService.ChangeTrailerActivity(view.objLoginType, ref status, request, ref count, ref message);
        }

        public DataTable ChangeTrailerActivity(ref string status, string actionCode, long locationId, string seal, string sealReasonCode, int manifestId, string locationUpdatedTimestamp, string responseXml, int manifestTransactionId, string newActivity, string useBillDate, ref int newRecordId, ref string whereId, string newMultipleDestinations, string multipleDestinations, string changeDrop, DateTime cutDate, string cutTime, string templateHeaderId, string autoCopy, string p20)
        {
            // Builds the same request shape as the shorter overload. The named arguments go into
            // P9, P10 and P13 to P15. WithTemplate is set to true, and the cut date, cut time,
            // template header and copy flag are filled in. The service's two ref results arrive in
            // newRecordId and whereId.
            var request = new SurveyService.ActivityRequest
            {
                ActionCode = actionCode, LocationId = locationId, Seal = seal, SealReasonCode = sealReasonCode, ManifestId = manifestId,
                LocationTimestamp = locationUpdatedTimestamp, ResponseXml = responseXml, ManifestTransactionId = manifestTransactionId,
                P9 = newActivity, P10 = useBillDate, P13 = newMultipleDestinations, P14 = multipleDestinations, P15 = changeDrop,
                WithTemplate = true, CutDate = cutDate, CutTime = cutTime, TemplateHeaderId = templateHeaderId, AutoCopy = autoCopy
            };
            return SurveyService.ChangeTrailerActivity(view.objLoginType, ref status, request, ref newRecordId, ref whereId);
        }

        public DataTable ConfirmTrailerSetup(ref string status, int facilityNumber, string trailer, int destinationFacility, ref string setupResponse, ref int destinationDock)
        {
            return SurveyService.ConfirmTrailerSetup(view.objLoginType, ref status, facilityNumber, trailer, destinationFacility, ref setupResponse, ref destinationDock);
        }

        public DataTable ConfirmCityTrailerFromDock(ref string status, int facilityNumber, string trailer, ref string setupResponse)
        {
            return SurveyService.ConfirmCityTrailerFromDock(view.objLoginType, ref status, facilityNumber, trailer, ref setupResponse);
        }

        public void GetRuleCode(LoginType login, ref string flag, string ruleCode, ref string value, ref string sameValue)
        {
            // This method and GetRuleCodeValuesBySet use the login passed in, not the page's.
            SurveyService.GetRuleCode(login, ref flag, ruleCode, ref value, ref sameValue);
        }

        public DataTable GetRuleCodeValuesBySet(LoginType login, ref string err, string ruleSet)
        {
            return SurveyService.GetRuleCodeValuesBySet(login, ref err, ruleSet);
        }

        public DataTable validHardClose(ref string status, long locationId, ref string isMultiTrlAllowed, ref string isHazmat, ref string canAddFreight)
        {
            // The three ref flags come back from the same service call that returns the table and
            // status.
            return SurveyService.ValidHardClose(view.objLoginType, ref status, locationId, ref isMultiTrlAllowed, ref isHazmat, ref canAddFreight);
        }

        public DataTable getTrailersByAction(ref string status, int startRow, int pageSize, string sortColumn, string sortDirection, ref int total, int facilityId, string nextStep, string activity, string trailer, string category, string p11)
        {
            return SurveyService.GetTrailersByAction(view.objLoginType, ref status, startRow, pageSize, sortColumn, sortDirection, ref total, facilityId, nextStep, activity, trailer, category);
        }
    }
}
