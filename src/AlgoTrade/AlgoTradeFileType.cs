namespace AlgoTrade
{
    /// <summary>
    /// The kind of file FileOpen opened: plain text, delimited text or binary.
    /// </summary>
    public enum AlgoTradeFileType
    {
        FILE_TXT,
        FILE_CSV,
        FILE_BIN
    }
}
