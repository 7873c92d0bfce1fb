using System;

namespace teldaRex.Rec
{
    /// <summary>
    /// Carries only a message text, with no inner exception attached.
    /// </summary>
    public class FieldAlreadyExistsException : Exception
    {
        public FieldAlreadyExistsException(string message) : base(message)
        {
        }
    }
}
