using System;

namespace ZaltatecIT.ExceptionHelper
{
    /// <summary>
    /// Raised when the database cannot be reached or a statement fails. Pages show Errormessage
    /// (or the network text when it contains "communication error").
    /// </summary>
    public class DataLayerCustomException : Exception
    {
        public DataLayerCustomException(string errormessage, Exception inner = null) : base(errormessage, inner)
        {
            Errormessage = errormessage;
        }

        public string Errormessage { get; set; }
    }
}
