namespace ZaltatecIT.MobileSupervisor.Services.Entities
{
    /// <summary>
    /// The door or bay the frame's operator picked, handed to the trailer-activity pages.
    /// </summary>
    public class HoldActive
    {
        public string LocationNumber { get; set; }
        public string DoororBay { get; set; }
        public int Facilityid { get; set; }
        public long locationid { get; set; }
        public long atdoordefinitionid { get; set; }
        public string LocationUpdatedTimestamp { get; set; }
        public string TrailerNumber { get; set; }
        public long TrailerLength { get; set; }
        public string surveyRequiredAtFacility { get; set; }
    }
}
