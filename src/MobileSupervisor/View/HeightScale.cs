/*
 * Wraps a single settable scale string and has no behavior.
 */
namespace MobileSupervisor.View
{
    public class HeightScale
    {
        public string Scale { get; set; }
    }
}
