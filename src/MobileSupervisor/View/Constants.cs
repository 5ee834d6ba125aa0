namespace MobileSupervisor.View
{
    /// <summary>
    /// Literals shared by the pages: the message box title and the view name written into error
    /// texts.
    /// </summary>
    public static class Constants
    {
        public const string MessageBoxTitle = "MobileSupervisor";
        public const string ViewName = "MobileSupervisor.View";
    }
}
