/*
 * Dapfor grid that renders its rows as an HTML table or as quoted, delimited text, provides a
 * KeyDown handler that copies selected rows on Ctrl+C, and saves the whole grid to a CSV file.
 * Both renderers read the first header level to find visible columns and collect the grouped
 * columns sorted by GroupIndex. Group rows are written from those grouped columns, and other rows
 * are written cell by cell. ToCSV(true) gives tab-separated selected rows with no header line,
 * while ToCSV(false) gives comma-separated text with a quoted header, which ExportToCSV saves as
 * UTF-8.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Dapfor.Net.Ui;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Base.Control.FXTelerik
{
    public class FXTGrid : Dapfor.Net.Ui.Grid
    {
    

        public string ToHTML()
        {
            // By default the table spans the full width of its container.
            return this.ToHTML("100%");
        }
        public string ToHTML(string sTableWidth)
        {
            StringBuilder html = new StringBuilder();
            int cols = 0;
            // The width string is inserted without quotes, so it must be a single attribute token
            // such as 100% or 600.
            html.Append("<table border=1" + " width=" + sTableWidth + ">");

            //write the headers
            List<Column> groupCols = new List<Column>();
            if (this.Headers.Count > 0)
            {
                html.Append("<tr>");
                // Only the first header level is read; cols counts the visible columns and later
                // becomes the colspan of the last grouped cell.
                foreach (Column c in this.Headers[0])
                {
                    if (c.Visible)
                    {
                        html.Append("<th align=").Append(HTMLCellAlign(c)).Append(">").Append(c.Name).Append("</th>");
                        ++cols;
                    }

                    if (c.Grouped)
                        groupCols.Add(c);
                }

                html.Append("</tr>");
            }

            // Sorting by GroupIndex lets the group-row loop treat the first and last entries as
            // the lowest and highest grouped positions.
            groupCols.Sort(delegate(Column col1, Column col2) { return col1.GroupIndex.CompareTo(col2.GroupIndex); });

            foreach (Row r in this.Rows)
            {
                html.Append("<tr>");

                if (r.IsGroup)
                {
                    for (int j = 0; j < this.Headers[0].Count; j++)
                    {

                        // Cells are written only for positions from the lowest to the highest
                        // GroupIndex; with GroupIndex values 0 and 2, positions 0 to 2 are visited
                        // and the loop stops at 3.
                        if (j < groupCols[0].GroupIndex || j > groupCols[groupCols.Count - 1].GroupIndex)
                        {
                            break;
                        }

                        html.Append("<td");

                        bool bFound = false;
                        for (int i = 0; i < groupCols.Count; i++)
                        {
                            int column = groupCols[i].GroupIndex;

                            if (j == column)
                            {
                                // Allows for colspan > 0.
                                // For 1 row grouping, if we did not have this
                                // the last colspan count will squish all the content in the first column with colspan = 0.
                                if (i < groupCols.Count - 1)
                                {
                                    // A grouped cell spans up to the next group's position. For
                                    // example, GroupIndex 0 followed by 3 gives colspan=3, and j
                                    // is advanced by 2 so the loop continues at position 3; a gap
                                    // of 1 gives a plain cell.
                                    int iColSpan = groupCols[i + 1].GroupIndex - column;
                                    if (iColSpan > 1)
                                    {
                                        html.Append(" colspan=").Append(iColSpan).Append(">");
                                        j += iColSpan - 1;
                                    }
                                    else
                                        html.Append(">");
                                }
                                else
                                {
                                    // The last grouped cell spans the number of visible columns
                                    // counted in the header loop.
                                    html.Append(" colspan=").Append(cols).Append(">");
                                }

                                html.Append(r[groupCols[column].Id].Text);

                                bFound = true;

                                break;
                            }
                        }

                        // A visited position that matches no GroupIndex still gets an empty cell,
                        // so the row keeps its shape.
                        if (!bFound)
                            html.Append(">");

                        html.Append("</td>");
                    }
                }
                else
                {
                    for (int j = 0; j < this.Headers[0].Count; j++)
                    {
                        // Ordinary rows write one cell per visible header column, aligned by that
                        // cell's column.
                        if (this.Headers[0][j].Visible)
                        {
                            html.Append("<td align=").Append(HTMLCellAlign(r[j].Column)).Append(">");
                            html.Append(r[j].Text);
                            html.Append("</td>");
                        }
                    }
                }

                html.Append("</tr>");
            }

            html.Append("</table>");

            return html.ToString();
        }

        /// <summary>
        /// Uses the column's caption alignment, not its cell content alignment. Right and center
        /// alignments in any vertical position map to right and center, and every other alignment
        /// falls back to left.
        /// </summary>
        private string HTMLCellAlign(Column col)
        {
            String align = "left";

            if (col.Appearance.CaptionTextAlignment == ContentAlignment.BottomRight ||
                col.Appearance.CaptionTextAlignment == ContentAlignment.MiddleRight ||
                col.Appearance.CaptionTextAlignment == ContentAlignment.TopRight)
                align = "right";
            else if (col.Appearance.CaptionTextAlignment == ContentAlignment.BottomCenter ||
                col.Appearance.CaptionTextAlignment == ContentAlignment.MiddleCenter ||
                col.Appearance.CaptionTextAlignment == ContentAlignment.TopCenter)
                align = "center";

            return align;
        }

        // For excel use tab delimiter
        // For CSV use comma delimiter
        public string ToCSV(Boolean bSelectedRowCopy)
        {
            string colSep;

            if (bSelectedRowCopy) {
                colSep = "\t";
            } else {
                colSep = ",";
            }

            string lineSep = Environment.NewLine;

            StringBuilder csv = new StringBuilder();
            int colCount = 0;
            //write the headers
            List<Column> groupCols = new List<Column>();

            if (this.Headers.Count > 0)
            {
                foreach (Column c in this.Headers[0])
                {
                    // In selected-row copy no header is written, so only data lines reach the
                    // clipboard.
                    if (!bSelectedRowCopy && c.Visible)
                    {
                        if (colCount > 0) csv.Append(colSep);

                        csv.Append("\"");
                        csv.Append(c.Name);
                        csv.Append("\"");
                        ++colCount;
                    }

                    if (c.Grouped)
                        groupCols.Add(c);
                }
            }

            groupCols.Sort(delegate(Column col1, Column col2) { return col1.GroupIndex.CompareTo(col2.GroupIndex); });

            Boolean bFirstSelectedRow = true;
            foreach (Row r in this.Rows)
            {
                if (!bSelectedRowCopy || r.Selected) {
                    //  Dont change line unless we are selected row copy or on first Selected row.
                    //  This causes 1st selected row to be on headers line. Otherwise will violate
                    //  unwritten rule that the first selected row would be on it's own line.
                    if (!bSelectedRowCopy || !bFirstSelectedRow) {
                        // For example, copying selected rows 2 and 5 gives row 2, a newline, then
                        // row 5, with no leading newline. In export mode every row, the first
                        // included, starts with a newline after the header line.
                        csv.Append(lineSep);
                    } else {
                        bFirstSelectedRow = false;
                    }

                    if (r.IsGroup) {
                        // Group rows write a quoted field for every header column, visible or not.
                        // Only positions equal to a GroupIndex get text; the others stay as empty
                        // quoted fields.
                        for (int iheader = 0; iheader < this.Headers[0].Count; iheader++) {
                            if (iheader > 0) csv.Append(colSep);
                            csv.Append("\"");
                            for (int igroupcols = 0; igroupcols < groupCols.Count; igroupcols++)
                            {
                                int col = groupCols[igroupcols].GroupIndex;

                                if (iheader == col)
                                {
                                    // Null text becomes empty and embedded quotes are doubled, as
                                    // CSV quoting requires.
                                    csv.Append((r[groupCols[col].Id].Text ?? string.Empty).Replace("\"", "\"\""));
                                    break;
                                }
                            }
                            csv.Append("\"");
                        }
                    } else {
                        int colREntryCount = 0;
                        for (int iheader = 0; iheader < this.Headers[0].Count; iheader++)
                        {
                            if (this.Headers[0][iheader].Visible)
                            {
                                // The post-increment puts a separator before every visible field
                                // except the first.
                                if (colREntryCount++ > 0) csv.Append(colSep);

                                // Values are wrapped in quotes and embedded quotes are
                                // doubled.
                                csv.Append("\"");
                                csv.Append((r[iheader].Text ?? string.Empty).Replace("\"", "\"\""));
                                csv.Append("\"");
                            }
                        }

                    }
                }
            }

            return csv.ToString();
        }

        public void Grid_KeyDown(object sender, KeyEventArgs e) {

            if (e.Control && e.KeyCode == Keys.C) {
                
                // Only Ctrl+C is handled; it copies tab-separated selected rows without headers.
                Clipboard.SetText(this.ToCSV(true));
            }
        }

        public void ExportToCSV()
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();

                sfd.Filter = "CSV|*.csv";
                // Nothing is written if the dialog is cancelled.
                if (sfd.ShowDialog() == DialogResult.OK)
                    File.WriteAllText(sfd.FileName, this.ToCSV(false), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                // A failure in the dialog, the CSV build or the file write is logged and shown in
                // an error box owned by this grid instead of being propagated.
                Logger.Log(jaldaNia.EventLogLevel.Medium, "Failed to export table csv data", ex);
                Util.MessageBoxHelper.ShowError(Localization.Localizer.T("Failed to export CSV file", new string[0]), this);
            }
        }
    }
}
