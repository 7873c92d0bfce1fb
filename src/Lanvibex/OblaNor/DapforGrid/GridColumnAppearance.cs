using System.Drawing;
using Dapfor.Net.Formats;

namespace Lanvibex.OblaNor.DapforGrid
{
    /// <summary>
    /// How a column of a reply table shows its cells: alignment, and the format of the values
    /// (null shows them as they are).
    /// </summary>
    public class GridColumnAppearance
    {
        public ContentAlignment CellTextAlignment { get; set; } = ContentAlignment.MiddleLeft;
        public IFormat Format { get; set; }
    }
}
