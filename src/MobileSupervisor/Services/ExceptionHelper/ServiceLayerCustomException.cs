using System;

namespace ZaltatecIT.ExceptionHelper
{
    /// <summary>
    /// Raised when a service rule cannot be applied to the data it was given. Pages show Errormessage.
    /// </summary>
    public class ServiceLayerCustomException : Exception
    {
        public ServiceLayerCustomException(string errormessage, Exception inner = null) : base(errormessage, inner)
        {
            Errormessage = errormessage;
        }

        public string Errormessage { get; set; }
    }
}
