/*
 * A grid whose mouse wheel scrolling can be switched off; when it is off, the wheel goes to an
 * optional enclosing FXScrollPanel instead.
 */
using Dapfor.Net;
using Dapfor.Net.Ui;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Base.Control
{
	public class FXGrid : Grid
    {
        private bool isMouseScrollable;
        public FXScrollPanel ScrollPanel { get; set; }

        public bool IsMouseScrollable
        {
            get { return isMouseScrollable; }
            set { isMouseScrollable = value; }
        }

        public FXGrid()
		{
            IsMouseScrollable = true;
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
            // When scrolling is off, the grid itself never scrolls, and the event is marked
            // handled so WinForms does not also pass the wheel on to the parent window.
            if (!IsMouseScrollable)
            {
                if (ScrollPanel != null)
                {
                    ScrollPanel.HandleMouseWheel(e);
                }
                ((HandledMouseEventArgs)e).Handled = true;
                return;
            }

            base.OnMouseWheel(e);
		}

        protected override void OnColumnWidthChanged(Column column)
        {
            base.OnColumnWidthChanged(column);
        }
	}
}
