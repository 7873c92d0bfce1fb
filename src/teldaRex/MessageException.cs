/*
 * Exception type that GParser catches from GMessage.Parse and reports through its listener's
 * OnParseError.
 */
using System;

///<summary>
/// description: MessageException
/// </summary>
namespace teldaRex
{
    public class MessageException : Exception
    {
        public MessageException():
        	base()
        {
        	
        }

        public MessageException(string message):
        	base(message)
        {
        	
        }

        public MessageException(string message, Exception cause):
        	base(message, cause)
        {}
        /// <summary>
        /// Takes its message text from the cause.
        /// </summary>
        public MessageException(Exception cause):
        	base(cause.Message, cause)
        {}
        
    }
}
