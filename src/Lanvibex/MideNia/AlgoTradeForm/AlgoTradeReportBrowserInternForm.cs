using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using belriNo;
using jaldaNia;
using PortfolioEvaluator;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    /// <summary>
    /// The report of a finished backtest inside the program: the HTML report is written to
    /// result.htm beside the program, and its tables (the trades, then the figures) are shown here
    /// in grids, so that it reads the same where no HTML engine is at hand.
    /// </summary>
    public class AlgoTradeReportBrowserInternForm : Form
    {
        private readonly FlowLayoutPanel tables;
        private readonly LinkLabel link;

        public string ReportPath { get; private set; }

        public AlgoTradeReportBrowserInternForm()
        {
            Text = RS.T("Backtest Report");
            Size = new Size(900, 560);
            tables = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            link = new LinkLabel { Dock = DockStyle.Bottom, Height = 22, TextAlign = ContentAlignment.MiddleLeft };
            link.LinkClicked += (s, e) =>
            {
                try { Process.Start(ReportPath); }
                catch (Exception ex) { Logger.Log(EventLogLevel.Warning, "Cannot open " + ReportPath, ex); }
            };
            Controls.Add(tables);
            Controls.Add(link);
        }

        /// <summary>
        /// Writes and shows the report of the trades of one backtest of a product.
        /// </summary>
        public void Init(Portfolio portfolio, List<Trade> tradeList, FXClientProductParam cpp, double[][] rawData)
        {
            string html = AlgoTradeBacktestWrapper.ReportHtml(portfolio, tradeList);
            ReportPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "result.htm");
            File.WriteAllText(ReportPath, html);
            Text = RS.T("Backtest Report") + " - " + cpp.sDescription;
            link.Text = ReportPath;

            tables.Controls.Clear();
            Match title = Regex.Match(html, "<h1>(.*?)</h1>", RegexOptions.Singleline);
            if (title.Success)
                tables.Controls.Add(new Label { Text = Cell(title.Groups[1].Value), AutoSize = true, Font = new Font(Font.FontFamily, 11f, FontStyle.Bold), Margin = new Padding(6) });
            // The figures table is closed only by the end of the body.
            foreach (Match table in Regex.Matches(html, "<table[^>]*>(.*?)(</table>|</body>)", RegexOptions.Singleline))
                tables.Controls.Add(Grid(table.Groups[1].Value));
        }

        /// <summary>A grid of one HTML table, a row for each of its non-empty rows.</summary>
        private DataGridView Grid(string table)
        {
            List<string[]> rows = Regex.Matches(table, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(r => Regex.Matches(r.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline).Cast<Match>().Select(c => Cell(c.Groups[1].Value)).ToArray())
                .Where(r => r.Length > 0).ToList();
            DataGridView grid = new DataGridView
            {
                ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, ColumnHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells, BackgroundColor = SystemColors.Window,
                Width = ClientSize.Width - 30, Margin = new Padding(6)
            };
            int columns = rows.Count == 0 ? 1 : rows.Max(r => r.Length);
            for (int i = 0; i < columns; i++)
                grid.Columns.Add("c" + i, "");
            foreach (string[] row in rows)
                grid.Rows.Add(row);
            grid.Height = grid.RowTemplate.Height * rows.Count + 4;
            return grid;
        }

        private static string Cell(string html)
        {
            return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", "")).Trim();
        }
    }
}
