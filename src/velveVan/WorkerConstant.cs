namespace velveVan
{
    using System;
    
    public static class WorkerConstant
    {
        /// <summary>
        /// Format used for all DateTime usage in pages, order tickets, etc...
        /// Format is "dd MMM yyyy HH:mm".
        /// </summary>
        public const string OMS_DATE_TIME_FORMAT = "dd MMM yyyy HH:mm";
        
        public static readonly string API_VERSION;

        public static readonly int SOURCE_TYPE_LANVIBEX;

        public static readonly int SUCCESS_CODE;

        public static readonly string SUCCESS_MESSAGE;

        static WorkerConstant()
        {
            // Values are assigned once when the class first loads.
            API_VERSION = "1.1.0.0";
            // This holds 8, which differs from SourceType.LANVIBEX's 25, so the two are not
            // interchangeable.
            SOURCE_TYPE_LANVIBEX = 8;
            SUCCESS_CODE = 1;
            SUCCESS_MESSAGE = "Success";
        }
    }
}
