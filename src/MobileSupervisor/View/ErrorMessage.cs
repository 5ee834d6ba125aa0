namespace MobileSupervisor.View
{
    /// <summary>
    /// Error codes that pages test by name.
    /// </summary>
    public static class ErrorMessage
    {
        /// <summary>
        /// No rows meet the search criteria.
        /// </summary>
        public const string NoBillErrorCode = "FMA0007";
    }
}
