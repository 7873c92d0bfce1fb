// Stand-in for Dapfor .Net Grid (namespaces Dapfor.Net.Editors, Dapfor.Net.Formats, Dapfor.Net.Data): cell
// editors that paint and edit cells, value formats and the value holder they read. Own code written from the
// project's callers.
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Dapfor.Net.Ui;

namespace Dapfor.Net.Data
{
    /// <summary>A cell's value, as handed to a format.</summary>
    public interface IDataField
    {
        object Value { get; }
    }
}

namespace Dapfor.Net.Formats
{
    /// <summary>Turns a cell's value into text, and text back into a value.</summary>
    public interface IFormat
    {
        string Format(Data.IDataField dataField);

        bool CanParse(string text, Data.IDataField dataField);

        void Parse(string text, Data.IDataField dataField);
    }
}

namespace Dapfor.Net.Editors
{
    public enum StartEditReason { Mouse, Keyboard }

    public enum StopEditReason { Committed, Canceled, Autoclose }

    /// <summary>What the grid offers an editor: a control placed over the cell until the edit closes.</summary>
    public interface IGridEditorService
    {
        /// <summary>Shows the control over the given bounds and returns once the edit is closed.</summary>
        StopEditReason CellEditControl(Control control, Rectangle bounds, StartEditReason reason);

        void CloseCellControl(StopEditReason reason);
    }

    /// <summary>
    /// A column editor. When GetPaintCellSupported is true the grid paints the column's cells through
    /// PaintCell; a mouse press on a cell calls EditCell.
    /// </summary>
    public class UITypeEditorEx : UITypeEditor
    {
        public virtual bool GetPaintCellSupported() => false;

        /// <summary>The default painting: the background and text that e.Parts still names.</summary>
        public virtual void PaintCell(PaintCellEventArgs e)
        {
            Rectangle r = e.Cell.VirtualBounds;
            if ((e.Parts & PaintPart.BackColor) != 0 && !e.Cell.Appearance.BackColor.IsEmpty)
                e.Render.Fill(e.Cell.Appearance.BackColor, r, e.Graphics);
            if ((e.Parts & PaintPart.Text) != 0)
            {
                ContentAlignment a = e.Cell.Column?.Appearance.CaptionTextAlignment ?? ContentAlignment.MiddleLeft;
                string s = a.ToString();
                TextFormatFlags f = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;
                f |= s.EndsWith("Right") ? TextFormatFlags.Right : s.EndsWith("Center") ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
                r.Inflate(-2, 0);
                TextRenderer.DrawText(e.Graphics, e.Cell.Text, e.Font ?? e.Render.DefaultFont, r, e.Cell.Appearance.ForeColor, f);
            }
        }

        /// <summary>No editing by default: the edit closes at once.</summary>
        public virtual StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            return StopEditReason.Autoclose;
        }
    }
}
