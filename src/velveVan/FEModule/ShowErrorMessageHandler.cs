namespace velveVan.FEModule
{
    /// <summary>
    /// The handler gets finished message text and decides how to show it.
    /// </summary>
    public delegate void ShowErrorMessageHandler(string sMessage);
}
