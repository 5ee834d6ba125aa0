using System.Collections.Generic;
using System.Globalization;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// Which mobile-supervisor actions a door or bay is open to, from its state in LOCATION (alias L):
    /// the activity its working definition sets (LOAD/STRIP), the activity status (P pending: defined,
    /// trailer not opened; O open; S soft closed; C closed), the trailer at it and the hold flag.
    /// </summary>
    public static class LocationRules
    {
        static readonly Dictionary<string, string> conditions = new Dictionary<string, string>
        {
            { "MS-HLD-ACT-LOC", "L.ISHELD = 'N'" },
            { "MS-RLS-HLD-LOC", "L.ISHELD = 'Y'" },
            { "MS-OPN-UNL-TLR", "L.ISHELD = 'N' AND L.LOCATIONACTIVITYCODE = 'STRIP' AND L.ACTIVITYSTATUSCODE = 'P' AND L.UNIT <> '*None'" },
            { "MS-CLS-UNL-TLR", "L.ISHELD = 'N' AND L.LOCATIONACTIVITYCODE = 'STRIP' AND L.ACTIVITYSTATUSCODE = 'O'" },
            { "MS-OPN-LOD-TLR", "L.ISHELD = 'N' AND L.LOCATIONACTIVITYCODE = 'LOAD' AND L.ACTIVITYSTATUSCODE = 'P' AND L.UNIT <> '*None'" },
            { "MS-SFC-LOD-TLR", "L.ISHELD = 'N' AND L.LOCATIONACTIVITYCODE = 'LOAD' AND L.ACTIVITYSTATUSCODE = 'O'" },
            { "MS-HRC-LOD-TLR", "L.ISHELD = 'N' AND L.LOCATIONACTIVITYCODE = 'LOAD' AND L.ACTIVITYSTATUSCODE IN ('O', 'S')" },
            { "MS-RVS-SFC-LOD", "L.ISHELD = 'N' AND L.LOCATIONACTIVITYCODE = 'LOAD' AND L.ACTIVITYSTATUSCODE = 'S'" },
            { "MS-SET-TLR-CUB", "L.ISHELD = 'N' AND L.LOCATIONACTIVITYCODE = 'LOAD' AND L.ACTIVITYSTATUSCODE IN ('O', 'S')" },
        };

        /// <summary>
        /// The door or bay number of a location code in any form the pages send: "003", the search's "3.0" or
        /// "3.1", or the dock view's display "003-TLR".
        /// </summary>
        public static bool Number(string code, out int number)
        {
            string text = (code ?? "").Trim();
            int end = text.IndexOfAny(new[] { '.', '-' });
            return int.TryParse(end >= 0 ? text.Substring(0, end) : text, NumberStyles.None, CultureInfo.InvariantCulture, out number);
        }

        /// <summary>SQL for the display name of the location aliased alias, e.g. 007-TLR (a door: frmOpenUnloadTrailer opens only there) or 002-BAY; NULL for no location.</summary>
        public static string Display(string alias)
        {
            return string.Format("CASE WHEN {0}.ID IS NOT NULL THEN printf('%03d-%s', {0}.LOCATIONNUMBER, CASE {0}.DOORORBAY WHEN 'B' THEN 'BAY' ELSE 'TLR' END) END", alias);
        }

        /// <summary>The SQL condition on L for the action, or null for an action that works on no location.</summary>
        public static string Condition(string actionCode)
        {
            string condition;
            return conditions.TryGetValue(actionCode ?? "", out condition) ? condition : null;
        }
    }
}
