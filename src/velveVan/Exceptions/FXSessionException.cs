using System;

namespace velveVan.Exceptions
{
    /// <summary>
    /// The server refused the session: IsNotYetAuth is true when it was not authenticated yet
    /// ("Not Yet Authenticated!"), false when the login was overridden.
    /// </summary>
    public class FXSessionException : Exception
    {
        public bool IsNotYetAuth { get; private set; }

        public FXSessionException(string message, bool isNotYetAuth)
            : base(message)
        {
            IsNotYetAuth = isNotYetAuth;
        }
    }
}
