using System;

namespace velveVan.Exceptions
{
    /// <summary>
    /// A request that could not be processed: IsServerError is true when the server answered
    /// "Error!", false when the client failed to build or read the message.
    /// </summary>
    public class FXProcessException : Exception
    {
        public bool IsServerError { get; private set; }

        public FXProcessException(string message, bool isServerError)
            : this(message, isServerError, null)
        {
        }

        public FXProcessException(string message, bool isServerError, Exception innerException)
            : base(message, innerException)
        {
            IsServerError = isServerError;
        }
    }
}
