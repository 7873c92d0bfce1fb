namespace teldaRex
{
    /// <summary>
    /// Result codes the trade functions record as their last error, numbered as the script
    /// error table reads them: success, common error, market closed, invalid ticket.
    /// </summary>
    public enum iFXMsgCode
    {
        QUERY_SUCCESS = 0,
        SYSTEM_ERROR = 2,
        CLOSE_ONLY = 132,
        ORDER_NOTFOUND = 4108
    }
}
