namespace Lanvibex.MideNia.Tickets
{
    /// <summary>
    /// The size allocation of the V2 combined open ticket (see
    /// IFXOpenCombineTabPageV2.GetSizeAllocation); the ticket windows that fill it are not part
    /// of this program yet, so it holds nothing.
    /// </summary>
    public class SizeAllocationV2
    {
    }
}
