using teldaRex.Rec;



namespace teldaRex
{
    /// <summary>
    /// Receives callbacks from a parser. Returning false from OnMessage aborts parsing, and any
    /// parse error should be treated as fatal.
    /// </summary>
    public interface GParserListener
    {
        /**
     * Notification of a parsed message
     * @arg msg
     * @return true to continue, false to abort
     */
        bool OnMessage(GMessage msg);
        /**
     * Notification of a parse error.
     * Parse errors should always be considered fatal.
     * @arg ex
     */
        void OnParseError(MessageException ex);
    }
}
