/*
 * Forwards a door's dock actions to DoorService with the session read from the view on each call.
 * GetDoorOptions returns the door's state through a set of ref strings, for example whether a
 * trailer is on it or loaded. A view can read these before offering actions. The other calls read,
 * update, reorder, set the status of, or transfer the door's profile definitions. Two lookups for
 * drop-downs take no session.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>A door's stacked definitions and the actions the dock view offers at a door.</summary>
    public class DoorPresenter
    {
        /// <summary>
        /// Set once in the constructor and read on every call for its objLoginType.
        /// </summary>
        readonly IDoorview view;

        public DoorPresenter(IDoorview view)
        {
            this.view = view;
        }

        public DataTable GetDoorOptions(ref string status, string locationId, ref string isDoorForProfileDefinitionsActive, ref string isTrailerOnDoor,
            ref string isProfileDefinitionHeld, ref string isProfileDefinitionInLoadStatus, ref string isTrailerAlertDetailsAttached,
            ref string isLoadedWeightEntered, ref string isTrailerLoaded, ref string isTrailerCanBeReversed, ref string returnStatus)
        {
            // Every state argument is ref, so the service can write each one. The returned table
            // comes back alongside them.
            return DoorService.GetDoorOptions(view.objLoginType, ref status, locationId, ref isDoorForProfileDefinitionsActive, ref isTrailerOnDoor,
                ref isProfileDefinitionHeld, ref isProfileDefinitionInLoadStatus, ref isTrailerAlertDetailsAttached, ref isLoadedWeightEntered,
                ref isTrailerLoaded, ref isTrailerCanBeReversed, ref returnStatus);
        }

        public void GetDefinitionFormat(ref string status, string locationId, ref string formatDefinition)
        {
            // This is the only void call in the class, so its result comes back only in status and
            // formatDefinition.
            DoorService.GetDefinitionFormat(view.objLoginType, ref status, locationId, ref formatDefinition);
        }

        public DataTable GetProfileDefinitionMM(ref string status, string profileDefinitionId)
        {
            return DoorService.GetProfileDefinitionMM(view.objLoginType, ref status, profileDefinitionId);
        }

        public DataTable getProfileDefinitionByDoor(ref string status, int startRow, int maxRows, string sortColumn, string sortDirection, ref int total,
            string door, string doorOrBay, string filter1, string filter2)
        {
            // total is ref for paging. door and doorOrBay pick the door whose definitions are
            // listed.
            return DoorService.GetProfileDefinitionByDoor(view.objLoginType, ref status, startRow, maxRows, sortColumn, sortDirection, ref total, door, doorOrBay);
        }

        public DataTable UpdateProfileDefinitionMM(ref string status, string charUpdateTimestamp, long id, long stackPosition, string action,
            string definitionStatus, long loadTypeId, string useDisplay, int templateHeaderId, int trailerTypeId, int p10, int p11, string cutTime,
            string cutDate, string templateShortDesc, string p15, int localManifestTypeId, string autoCopyYN, string bringBackYN, string p19, string trailer)
        {
            // The id and charUpdateTimestamp come first, followed by the action, status and the
            // definition's settings in the service's order. Many of these neighbours are strings,
            // so swapping two of them would still compile but send the wrong values.
            return DoorService.UpdateProfileDefinitionMM(view.objLoginType, ref status, charUpdateTimestamp, id, action, definitionStatus, loadTypeId,
                useDisplay, templateHeaderId, trailerTypeId, cutTime, cutDate, localManifestTypeId, autoCopyYN, bringBackYN, trailer);
        }

        public DataTable GetTemplateHeaderMM(ref string status, long templateHeaderId)
        {
            return DoorService.GetTemplateHeaderMM(view.objLoginType, ref status, templateHeaderId);
        }

        public DataTable GetCopyTemplateByTrailer(ref string status, string trailer)
        {
            return DoorService.GetCopyTemplateByTrailer(view.objLoginType, ref status, trailer);
        }

        public DataTable UpdateProfileDefinistionStack(ref string status, string locationId, string stackXml)
        {
            // The new stack order travels as one XML string for the location, so the whole stack
            // is sent in a single call.
            return DoorService.UpdateProfileDefinistionStack(view.objLoginType, ref status, locationId, stackXml);
        }

        public DataTable SetDefinitionStatus(ref string status, string definitionId, string code)
        {
            return DoorService.SetDefinitionStatus(view.objLoginType, ref status, definitionId, code);
        }

        public DataTable TransferDoorDefinition(ref string status, string fromDoor, string toDoor, string flag)
        {
            return DoorService.TransferDoorDefinition(view.objLoginType, ref status, fromDoor, toDoor);
        }

        public DataTable ForceTrailerFacility(ref string status, string unit, string overrideYN)
        {
            return DoorService.ForceTrailerFacility(view.objLoginType, ref status, unit, overrideYN);
        }

        public DataTable GetUnitStatusDrop(string definition)
        {
            // This lookup and GetEquipmentCategories send no session, unlike the rest of the
            // class.
            return DoorService.GetUnitStatusDrop(definition);
        }

        public DataTable GetEquipmentCategories()
        {
            return DoorService.GetEquipmentCategories();
        }
    }
}
