using System;

namespace zalleVan.Exception
{
    /// <summary>
    /// This is a general exception class that is throwed when the system validation fails.
    /// It has 3 major elements: sErrType, sRemark and sMsg
    /// Since sErrType and sRemark is to be passed to the end users, its value should be encapsulated.
    /// sMsg contains the exception message for debugging purposes.
    /// </summary>
    public class InvalidMessageFormatException : System.Exception
    {
        /// <summary>
        /// The setters are private, so only this class can assign these three values. Other code
        /// can only read them.
        /// </summary>
        public string sErrType { get; private set; }
        public string sRemark { get; private set; }
        public string sMsg { get; private set; }

        public InvalidMessageFormatException(string sErrType, string sRemark, string sMsg) : base(sMsg)
        {
            this.sErrType = sErrType;
            this.sRemark = sRemark;
            this.sMsg = sMsg;
        }
    }
}
