/*
 * Maps error codes returned by lower layers to the message text shown to users. A static
 * constructor fills a private table of fixed messages once, before first use. Four codes (FMA0015,
 * FMA0016, FMA0019, FMA0020) are templates: GetErrorDescription builds their text from values that
 * callers place in the public str_values dictionary, writes that text into the table, and then
 * looks up the requested code. An unknown code, or any other failure, yields null instead of an
 * exception.
 */
using ZaltatecIT.ExceptionHelper;
using MobileSupervisor.View.CommonShared;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

namespace MobileSupervisor.View
{
    public static class ErrorCodes
    {
        /// <summary>
        /// Keyed by code; entries for the template codes are absent until GetErrorDescription first
        /// builds them.
        /// </summary>
        static Dictionary<string, string> str_codes = new Dictionary<string, string>();
        /// <summary>
        /// Shared input for the templates: callers must store the named values here before asking
        /// for a template code. Entries are never removed in this class, so a later call reuses
        /// whatever was last stored under a key.
        /// </summary>
        public static Dictionary<string, string> str_values = new Dictionary<string, string>();

        /// <summary>
        /// Entries are set through the indexer, so listing a code twice would keep the later text
        /// instead of throwing. Several codes share the same text, for example FMA0004 and FMA0007.
        /// </summary>
        static ErrorCodes()
        {
            
            str_codes["FMA0001"]="Invalid Operator ID";
            str_codes["FMA0002"]="Check constraint error.";
            str_codes["FMA0003"]="Session no longer valid. Please Login.";
            str_codes["FMA0004"]="No Data meets your search criteria.";
            str_codes["FMA0007"]="No Data meets your search criteria.";
            str_codes["FMA0008"]="Value cannot be blank or zero.";
            str_codes["FMA0014"]="Invalid forklift ID";
            str_codes["FMA0026"]="Duplicate key.";
            str_codes["FMA0027"]="Invalid value.";
            str_codes["FMA0035"]="Door Invalid at your facility.";
            str_codes["FMA0036"]="Door Invalid at your facility.";
            str_codes["FMA0037"]="Inactive Door. See Supervisor.";
            str_codes["FMA0038"]="Door may be closed or held. See supervisor";
            str_codes["FMA0039"]="OS&D over warning.";
            str_codes["FMA0040"]="OS&D under warning.";
            str_codes["FMA0042"]="All units not in same location.";
            str_codes["FMA0043"]="Move step must be pick or drop";
            str_codes["FMA0044"]="No inventory in location. see Location tab";
            str_codes["FMA0046"]="No Units found for the Bill in the Location";
            str_codes["FMA0052"]="RI constraint error on insert.";
            str_codes["FMA0053"]="RI constraint error on update.";
            str_codes["FMA0054"]="Check constraint error.";
            str_codes["FMA0057"]="Profile isActive flag is not Y.";
            str_codes["FMA0058"]="User profile doesn’t exist for profile name.";
            str_codes["FMA0059"]="Password mismatch.";
            str_codes["FMA0060"]="User has exceeded maximum sign-on attempts.";
            str_codes["FMA0063"]="User Status ID not Active.";
            str_codes["FMA0064"]="Multiple profile default roles exist.";
            str_codes["FMA0066"]="No profile roles exist for user.";
            str_codes["FMA0071"]="Facility/Region combination does not exist in Dock_FacilityRegions table.";
            str_codes["FMA0072"]="Role row is not marked as isActive = ‘Y’.";
            str_codes["FMA0073"]="If change region=Y, then change facility must = ‘Y’.";
            str_codes["FMA0074"]="Profile Id in session doesn’t match profile Id in profile role row.";
            str_codes["FMA0076"]="Profile Roles row failed ValidProfileRolesAll edits. Messages previous to this came from that module. The administrator would have to update and review the profiles role row and fix any errors in it before continuing.";
            str_codes["FMA0077"]="Reason Set Id and Reason Code Id mismatch.";
            str_codes["FMA9997"] = "Unknown SQL Error. Please contact Help Desk if error continues.";
            str_codes["FMA9999"] = "Unknown Error. Please contact Help Desk if error continues.";
            str_codes["FMA0102"] = "Cubing Data Does not Exist for Manifest.";
            str_codes["FMA0114"] = "Bill must be Pending";
            str_codes["FMA0126"] = "Cannot Flip Trailer with mix of Road and City Bills.";
            str_codes["FMA9995"] = "Trailer Setup Failed – Call Central Dispatch.";
            str_codes["NETWORKERROR"] = "Your request failed, please try again. If this continues, please contact your supervisor.";
                                            

        }

        /// <summary>
        /// Returns the message text for a code, building it first for the four template codes;
        /// returns null when the code is unknown.
        /// </summary>
        public static string GetErrorDescription(string code)
        {
            // Each value starts out empty, so a template value missing from str_values shows up as
            // empty brackets "[]" in the message.
            string strValueFacility = string.Empty;
            string strValueForkLift = string.Empty;
            string strValueCount = string.Empty;
            string strValueLost = string.Empty;
            string strValueAction = string.Empty;
            string strValueStatus = string.Empty;
            try
            {
                #region FMA0015
                if (code == "FMA0015")
                {
                    if (str_values.ContainsKey("CurrentFacility"))
                    {
                        strValueFacility = str_values["CurrentFacility"];
                    }
                    if (str_values.ContainsKey("ForkliftFacility"))
                    {
                        strValueForkLift = str_values["ForkliftFacility"];
                    }
                    // The forklift facility appears twice: once in the mismatch statement and once
                    // as the facility the OK button logs into. Example: CurrentFacility "A" and
                    // ForkliftFacility "B" give "Operator Facility of [A] does not match Forklift
                    // Facility of [B] ...".
                    str_codes["FMA0015"] = "Operator Facility of [" + strValueFacility + "] does not match Forklift Facility of [" + strValueForkLift + "] . Press OK button to log in to Facility [" + strValueForkLift + "] or press Cancel button to return. (Notify your Supervisor if the Forklift is in the wrong Facility)";

                }
                else if (code == "FMA0016")
                {
                    if (str_values.ContainsKey("Count"))
                    {
                        strValueCount = str_values["Count"];
                    }
                    if (str_values.ContainsKey("Forklift ID"))
                    {
                        // The key contains a space, "Forklift ID", and callers must store it under
                        // exactly that name.
                        strValueLost = str_values["Forklift ID"];
                    }
                    str_codes["FMA0016"] = "You must log off forklift [" + strValueLost + "] before continuing login. Press OK to log off. WARNING: Any Data from that Login will be lost.";
                }
                else if (code == "FMA0019")
                {
                    if (str_values.ContainsKey("Action"))
                    {
                        strValueAction = str_values["Action"];
                    }
                    if (str_values.ContainsKey("Status"))
                    {
                        strValueStatus = str_values["Status"];
                    }
                    // Example: Action "Close" and Status "Done" give "Cannot perform action
                    // [Close] with job status of [Done]".
                    str_codes["FMA0019"] = "Cannot perform action [" + strValueAction + "] with job status of [" + strValueStatus + "]";
                }
                else if (code == "FMA0020")
                {
                    if (str_values.ContainsKey("Action"))
                    {
                        strValueAction = str_values["Action"];
                    }
                    if (str_values.ContainsKey("Status"))
                    {
                        strValueStatus = str_values["Status"];
                    }
                    // Uses the same keys as FMA0019, but the text refers to message status instead
                    // of job status.
                    str_codes["FMA0020"] = "Cannot perform action [" + strValueAction + "] with Message status of [" + strValueStatus + "]";
                }
                #endregion FMA0015
                // Template codes reach this line after their entry was rewritten, so the freshly
                // built text is returned. An unknown code throws KeyNotFoundException here, which
                // the catch below handles.
                return str_codes[code];
            }
            catch (Exception ex)
            {
                string msg = "ViewName: MobileSupervisor.View ClassType:ErrorCodes MethodName:GetErrorDescription Errormessage: " + ex.Message;
                // Callers receive null for any failure, including an unknown code, and must be
                // ready for it.
                return null;
            }

        }
    }
}
