namespace Lanvibex.MideNia.Tickets
{
    /// <summary>
    /// The size allocation a tab page of the combined open ticket hands on (see
    /// IFXOpenCombineTabPage.GetSizeAllocation); the ticket windows that fill it are not part of
    /// this program yet, so it holds nothing.
    /// </summary>
    public class SizeAllocation
    {
    }
}
