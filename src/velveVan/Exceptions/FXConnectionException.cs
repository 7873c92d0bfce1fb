using System;

namespace velveVan.Exceptions
{
    /// <summary>
    /// A failure of the link to the application server. CanResolveByReconnection tells the caller
    /// whether trying the next address (or reconnecting) may cure it.
    /// </summary>
    public class FXConnectionException : Exception
    {
        public bool CanResolveByReconnection { get; private set; }

        public FXConnectionException(string message, bool canResolveByReconnection)
            : this(message, canResolveByReconnection, null)
        {
        }

        public FXConnectionException(string message, bool canResolveByReconnection, Exception innerException)
            : base(message, innerException)
        {
            CanResolveByReconnection = canResolveByReconnection;
        }
    }
}
