using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dapfor.Net.Ui;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.OblaNor.DapforGrid;
using Lanvibex.Preference;
using Telerik.WinControls.UI;
using Xunit;

namespace Lanvibex.Tests.Shell
{
    public class GridTests
    {
        public class Position
        {
            /// <summary>
            /// Property names match the column ids, so the grids bind each column by name.
            /// </summary>
            public string sProduct { get; set; }
            public decimal numPL { get; set; }
        }

        /// <summary>
        /// Listed order is USD/JPY (-3) then EUR/USD (12.5), so output with EUR/USD first shows a
        /// descending sort was applied.
        /// </summary>
        private static readonly List<Position> Positions = new List<Position>
        {
            new Position { sProduct = "USD/JPY", numPL = -3m },
            new Position { sProduct = "EUR/USD", numPL = 12.5m },
        };

        private static FXTGrid NewGrid(out List<FXGridColumn> columns)
        {
            var header = new Header();
            columns = new List<FXGridColumn> { new FXGridColumn(new Column("sProduct", "Product")), new FXGridColumn(new Column("numPL", "P/L"), true) };
            foreach (var c in columns)
                header.Add(c.Column);
            var grid = new FXTGrid();
            grid.Headers.Add(header);
            grid.DataSource = Positions;
            return grid;
        }

        [Fact]
        public void Grid_ColumnAndSortPreferencesSurviveASave_AndTheRowsExportAsCsvAndHtml()
        {
            FXTGrid grid = NewGrid(out _);
            Header header = grid.Headers[0];
            // Column order and sort are changed on the first grid only. They must reach the second
            // grid through the saved string.
            header["numPL"].VisibleIndex = 0;
            header["numPL"].SortDirection = SortDirection.Descending;
            var pref = new FXDapforPref();
            pref.SetColumnList(header.Columns.ToList());
            pref.SortedColID = "numPL";
            pref.SortedDirection = SortDirection.Descending;

            // The second grid starts fresh, so everything it shows comes from StringValue
            // round-tripping.
            var restored = new FXDapforPref(pref.StringValue());
            FXTGrid grid2 = NewGrid(out List<FXGridColumn> columns2);
            restored.ApplyColumnListState(restored.ColumnList, columns2);
            restored.ApplySorting(grid2.Headers[0]);

            // numPL was moved to index 0 and keeps that place after restoring.
            Assert.Equal(new[] { "numPL", "sProduct" }, grid2.Headers[0].Columns.Select(c => c.Id));
            Assert.Equal(SortDirection.Descending, grid2.Headers[0]["numPL"].SortDirection);
            string nl = System.Environment.NewLine;
            // Every field is quoted and rows are joined by Environment.NewLine with no trailing
            // newline. 12.5 comes before -3 because of the restored descending sort.
            Assert.Equal("\"P/L\",\"Product\"" + nl + "\"12.5\",\"EUR/USD\"" + nl + "\"-3\",\"USD/JPY\"", grid2.ToCSV(false));
            string html = grid2.ToHTML();
            Assert.StartsWith("<table border=1 width=100%><tr><th align=left>P/L</th><th align=left>Product</th></tr>", html);
            Assert.True(html.IndexOf("EUR/USD") < html.IndexOf("USD/JPY"));
        }

        [Fact]
        public void TelerikGrid_ColumnPreferencesSurviveASave_AndCtrlCCopiesTheSelectedRow()
        {
            var grid = new FXTRadGrid();
            grid.Columns.Add(new GridViewDataColumn("sProduct") { HeaderText = "Product" });
            grid.Columns.Add(new GridViewDataColumn("numPL") { HeaderText = "P/L" });
            grid.DataSource = Positions;
            // Hidden before saving, so the saved state must carry IsVisible false.
            grid.Columns["sProduct"].IsVisible = false;
            var pref = new FXGridPref();
            pref.SetColumnList(grid);
            // Only the column is set, with no direction.
            pref.SortedColID = "numPL";

            var grid2 = new FXTRadGrid();
            grid2.Columns.Add(new GridViewDataColumn("sProduct") { HeaderText = "Product" });
            grid2.Columns.Add(new GridViewDataColumn("numPL") { HeaderText = "P/L" });
            grid2.DataSource = Positions;
            var restored = new FXGridPref(pref.StringValue());
            restored.ApplyColumnListState(restored.ColumnList, grid2);
            restored.ApplySorting(grid2);
            Assert.False(grid2.Columns["sProduct"].IsVisible);
            Assert.Equal("numPL", grid2.SortDescriptors.Single().PropertyName);
            // The hidden Product column is left out of the HTML. The header cell is centred while
            // data cells are left-aligned.
            Assert.Equal("<table border=1 width=100%><tr><th align=center>P/L</th></tr><tr><td align=left>-3</td></tr><tr><td align=left>12.5</td></tr></table>", grid2.ToHTML());

            // The control is created before selecting a row and sending keys.
            grid2.CreateControl();
            // ChildRows[1] is the EUR/USD row (12.5).
            grid2.CurrentRow = grid2.ChildRows[1];
            Assert.Equal(12.5m, ((Position)grid2.SelectedRows.Single().DataBoundItem).numPL);
            Clipboard.Clear();
            // OnKeyDown is protected, so Ctrl+C is delivered by reflection.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid2, new object[] { new KeyEventArgs(Keys.Control | Keys.C) });
            // The copy holds only visible cells, so it is one quoted value and a newline.
            Assert.Equal("\"12.5\"" + System.Environment.NewLine, Clipboard.GetText());
        }
    }
}
