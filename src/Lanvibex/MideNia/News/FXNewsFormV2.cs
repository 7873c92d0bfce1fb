using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.Util;
using Telerik.WinControls.UI;
using velveVan.FEModule;
using zalleVan.Common;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.News
{
    /// <summary>
    /// News from the market server: the headlines of the last two days, newest first, with the
    /// headlines that come in while the window is open; selecting one shows its story.
    /// </summary>
    public class FXNewsFormV2 : FXBaseForm, IFEMarketControlManagerListener
    {
        private readonly FXTRadGrid gridHeadline = new FXTRadGrid();
        private readonly TextBox txtStory = new TextBox();
        private readonly List<NewsItem> headlines = new List<NewsItem>();
        private int requestID;
        private string langCode;

        /// <summary>
        /// One headline's row.
        /// </summary>
        public class HeadlineRow
        {
            public NewsItem Item { get; set; }
            /// <summary>
            /// The grid's columns bind by field name ("create", "headline"), so these lower-case
            /// names must match the column names given in the constructor.
            /// </summary>
            public DateTime create { get { return Item.create; } }
            public string headline { get { return Item.headline; } }
        }

        public FXNewsFormV2()
        {
            Text = RS.T("News");
            ClientSize = new Size(700, 460);
            IsSupportMultiOpen = true;

            gridHeadline.AllowAddNewRow = false;
            gridHeadline.ShowGroupPanel = false;
            gridHeadline.Dock = DockStyle.Fill;
            TelerikGridHelper.PreparePositionDataGrid(gridHeadline, new[]
            {
                new FXGridColumn(new GridViewDataColumn("create") { HeaderText = RS.T("Time"), Width = 130 }),
                new FXGridColumn(new GridViewDataColumn("headline") { HeaderText = RS.T("Headline"), Width = 500 }),
            }, false);
            // Both mouse and keyboard moves ask for the story again, even when the same row stays
            // selected.
            gridHeadline.MouseClick += (sender, e) => ShowSelectedStory();
            gridHeadline.KeyUp += (sender, e) => ShowSelectedStory();

            txtStory.Multiline = true;
            txtStory.ReadOnly = true;
            txtStory.ScrollBars = ScrollBars.Vertical;
            txtStory.Dock = DockStyle.Fill;

            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 200 };
            split.Panel1.Controls.Add(gridHeadline);
            split.Panel2.Controls.Add(txtStory);
            Controls.Add(split);

            // The codes are split on commas only, so each must match the UI language code exactly.
            // With "en,ja" and UI language "fr", the first code, "en", is used.
            List<string> newsLangCodes = (ServerProperties.Instance.NewsLanguageCodes ?? "en").Split(',').ToList();
            langCode = newsLangCodes.Contains(RS.Instance.LanguageCode) ? RS.Instance.LanguageCode : newsLangCodes[0];
        }

        public IList<NewsItem> Headlines
        {
            get { return headlines; }
        }

        /// <summary>
        /// The story shown, once the server has sent it.
        /// </summary>
        public string Story
        {
            get { return txtStory.Text; }
        }

        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FEMarketControlManager manager = FEModule.FEMarketControlManager;
            if (manager == null)
            {
                return;
            }
            manager.AddNewsListener(this);
            if (manager.isConnected)
            {
                // Past headlines are requested before the live subscription; any headline that
                // arrives by both is kept once, by newsID, in AddHeadlines.
                await RequestHeadlines();
                await manager.SubscribeNews(this);
            }
            else
            {
                // The market server is connected on demand; once it is, the manager subscribes
                // the news listeners and OnConnected asks for the headlines.
                manager.MarketServerResumed(false);
            }
        }

        private async System.Threading.Tasks.Task RequestHeadlines()
        {
            if (FEModule.FEMarketControlManager != null)
            {
                // The window runs from two days back to one minute past the local clock, so a
                // headline stamped just after now is still included.
                await FEModule.FEMarketControlManager.RequestNews(this, langCode, DateTime.Now.AddDays(-2), DateTime.Now.AddMinutes(1));
            }
        }

        protected override async void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            FEMarketControlManager manager = FEModule.FEMarketControlManager;
            if (manager != null)
            {
                // The listener is removed before unsubscribing; any callback that still arrives is
                // dropped by OnUI once the form is disposed.
                manager.RemoveNewsListener(this);
                await manager.UnsubscribeNews(this);
            }
        }

        private void AddHeadlines(IEnumerable<NewsItem> list)
        {
            foreach (NewsItem item in list)
            {
                // Headlines are de-duplicated by newsID; an existing item is kept and a new copy
                // with the same ID is ignored.
                if (!headlines.Any(h => h.newsID == item.newsID))
                {
                    headlines.Add(item);
                }
            }
            // The list is sorted newest first and the grid gets a new row list each time, never an
            // edited one.
            headlines.Sort((a, b) => b.create.CompareTo(a.create));
            gridHeadline.DataSource = headlines.Select(h => new HeadlineRow { Item = h }).ToList();
        }

        private void ShowSelectedStory()
        {
            // CurrentRow is null when the grid is empty or nothing is selected.
            HeadlineRow row = gridHeadline.CurrentRow == null ? null : gridHeadline.CurrentRow.DataBoundItem as HeadlineRow;
            if (row != null)
            {
                RequestStory(row.Item);
            }
        }

        /// <summary>
        /// Asks the market server for the story of a headline; it shows when it arrives.
        /// </summary>
        public async void RequestStory(NewsItem item)
        {
            // The headline and a loading line show until OnNewsStory or OnNewsStoryFail replaces
            // them. If several stories are requested, the last reply to arrive is shown.
            txtStory.Text = item.headline + Environment.NewLine + Environment.NewLine + RS.T("Loading...");
            if (FEModule.FEMarketControlManager != null)
            {
                await FEModule.FEMarketControlManager.RequestNewsStory(this, langCode, item.newsID);
            }
        }

        private void OnUI(Action action)
        {
            // Callbacks are posted to the UI thread; anything arriving before the handle exists or
            // after disposal is dropped.
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(action);
            }
        }

        #region IFEMarketControlManagerListener

        public string GetLangCode() { return langCode; }
        public int GetRequestID() { return requestID; }
        public void SetRequestID(int requestID) { this.requestID = requestID; }
        /// <summary>
        /// This window uses no chart data, so the chart members of the listener return 0 or do
        /// nothing.
        /// </summary>
        public int GetMarketCode() { return 0; }
        public int GetInterval() { return 0; }
        public int GetPoint() { return 0; }
        public long GetLastChartTime() { return 0; }
        public async void OnConnected()
        {
            await RequestHeadlines();
        }
        public void OnConnectionLost() { }
        public void OnConnectionFailed() { }
        public void OnChartDataPublication(bool fullUpdate, zalleVan.Common.ChartData data) { }
        public void OnSubscribeChartFail() { }
        public void OnUnsubscribeChartAck() { }
        public void OnSubscribeFail() { }
        public void OnNewsUnsubscribeAck() { }
        public void OnNewsRequestFailed() { }

        public void OnNewsHeadlines(bool fullUpdate, bool latestNews, IList<NewsItem> headlineList)
        {
            // The list is copied now, so the posted action reads this snapshot and not the
            // caller's list later.
            List<NewsItem> list = new List<NewsItem>(headlineList);
            OnUI(() => AddHeadlines(list));
        }

        public void OnNewsRequest(IList<NewsItem> reqHeadlineList)
        {
            List<NewsItem> list = new List<NewsItem>(reqHeadlineList);
            OnUI(() => AddHeadlines(list));
        }

        public void OnNewsStory(NewsStoryItem story)
        {
            NewsItem item = headlines.FirstOrDefault(h => h.newsID == story.newsID);
            // The "\r\n" pairs are turned into "\n" first so they are not doubled; then every "\n"
            // becomes Environment.NewLine. For example, "a\r\nb" and "a\nb" both end up as "a" +
            // NewLine + "b". A story with no known headline is shown on its own.
            string text = (item == null ? "" : item.headline + Environment.NewLine + Environment.NewLine) + story.story.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            OnUI(() => txtStory.Text = text);
        }

        public void OnNewsStoryFail(string error)
        {
            // The error text replaces the loading text.
            OnUI(() => txtStory.Text = error);
        }

        #endregion
    }
}
