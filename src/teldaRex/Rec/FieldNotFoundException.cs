using System;

namespace teldaRex.Rec
{
    /// <summary>
    /// Carries only a message text, with no inner exception attached.
    /// </summary>
    public class FieldNotFoundException : Exception
    {
        public FieldNotFoundException(string message) : base(message)
        {
        }
    }
}
