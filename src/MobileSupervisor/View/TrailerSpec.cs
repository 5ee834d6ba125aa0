/*
 * Stores trailer dimensions and cube figures as settable decimals, and nothing here computes
 * SectionCube or TrailerCube from the other values.
 */
namespace MobileSupervisor.View
{
   public class TrailerSpec
    {
        public decimal Trailerlength
        {
            get;
            set;
        }
        /// <summary>
        /// Typed as decimal, so a fractional section count is accepted.
        /// </summary>
        public decimal Trailersections
        {
            get;
            set;
        }

        public decimal Sectionfeet
        {
            get;
            set;
        }

        public decimal TrailerHeight
        {
            get;
            set;
        }

        public decimal TrailerWidth { get; set; }

        public decimal SectionCube { get; set; }
        public decimal TrailerCube { get; set; }
    }
}
