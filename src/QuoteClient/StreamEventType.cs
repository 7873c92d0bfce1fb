namespace QuoteClient
{
    /// <summary>Event codes of the asynchronous event queue, as the dispatcher in StreamConnector switches on them.</summary>
    public static class StreamEventType
    {
        public const int HEART_BEAT = 100;
        public const int OTC_UPDATE = 200;
        public const int NO_DATA_LOST = 300;
        public const int QS_RESUME = 400;
        public const int INVALID_CHANGE = 500;
        public const int FEED_PRODUCT_UPDATE = 600;
        public const int VENDER_INFO_UPDATE = 700;
        public const int QUOTE_UPDATE = 800;
    }
}
