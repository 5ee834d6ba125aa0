/*
 * Holds one named section's cubic figures as settable whole-number properties, with no logic of
 * its own.
 */
namespace MobileSupervisor.View
{
    public class CubicSection
    {
        public string Section { get; set; }
        public int CubicPercentage { get; set; }
        public int CubicFeet { get; set; }
        public int CubicFloor { get; set; }
        
        public int CubicHeight { get; set; }

    }
}
