/*
 * Handles callbacks from the market control manager's connection. On connect, it marks the
 * module's status as Connected and notifies the state listeners. It answers request-parameter
 * queries with constants, plus one request ID that callers can set and read back. Its chart, news
 * and failure callbacks have empty bodies.
 */
using velveVan.APIData;
using velveVan.APIData.SwitchAccount;
using velveVan.Conn;
using velveVan.Trade;
using velveVan.Trade.Listener;
using zalviVo;
using zalleVan.Common;
using belriNo;
using jaldaNia;
using System;
using System.Collections.Generic;

namespace velveVan.FEModule
{
    public static partial class FEModule
    {
        internal partial class MSConnectionStateHandler : IFEMarketControlManagerListener
        {
            /// <summary>
            /// Starts at 1. Only SetRequestID changes it, and GetRequestID returns it as stored.
            /// </summary>
            private int nRequestID = 1;

            /// <summary>
            /// Being async void, this returns to its caller at the first incomplete await, before
            /// listeners finish.
            /// </summary>
            public async void OnConnected()
            {
                // Set before notifying, so any listener reading MSConnStatus inside OnMSConnected
                // already sees Connected.
                FEModule.MSConnStatus = FEConnectionStatus.Connected;
                await FEModule.StateListenerManager.NotifyAsync((listener) => listener.OnMSConnected());
            }

            public string GetLangCode()
            {
                return "LangCode";
            }

            public int GetRequestID()
            {
                return nRequestID;
            }

            public void OnConnectionFailed()
            {

            }
            /// <summary>
            /// Market code, interval, point and last chart time are all fixed at 1, whatever the
            /// request.
            /// </summary>
            public int GetMarketCode()
            {
                return 1;
            }

            public int GetInterval()
            {
                return 1;
            }

            public int GetPoint()
            {
                return 1;
            }

            public long GetLastChartTime()
            {
                return 1;
            }

            /// <summary>
            /// Full and partial chart updates are both discarded here.
            /// </summary>
            public void OnChartDataPublication(bool fullUpdate, ChartData data)
            {
            }

            public void OnSubscribeChartFail()
            {
            }

            public void OnUnsubscribeChartAck()
            {
            }

            /// <summary>
            /// Stored without checks, so zero or negative values pass through unchanged.
            /// </summary>
            public void SetRequestID(int requestID)
            {
                this.nRequestID = requestID;
            }

            public void OnNewsHeadlines(bool fullUpdate, bool latestNews, IList<NewsItem> headlineList)
            {

            }

            public void OnNewsStory(NewsStoryItem story)
            {

            }
            public void OnNewsStoryFail(string error)
            {

            }

            public void OnSubscribeFail()
            {
            }

            public void OnNewsUnsubscribeAck()
            {
            }

            public void OnNewsRequest(IList<NewsItem> reqHeadlineList)
            {
            }

            public void OnNewsRequestFailed()
            {
            }
        }


    }
}
