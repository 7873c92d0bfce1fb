namespace velveVan.Conn
{
    /// <summary>
    /// States of the application server session, kept by ASConnectionStateManager.
    /// </summary>
    public enum ASConnectionState
    {
        NotStarted = 0,
        None = NotStarted,
        LoggedIn,
        LoggedOut,
        ConnectionLost,
        Suspended,
        Resumed,
        Overrided
    }
}
