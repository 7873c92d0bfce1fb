using System;
using System.Collections.Generic;
using zalleVan.Common;

namespace zalleVan
{
    /// <summary>
    /// Receives the connection state and the news and chart replies of a <tt>MarketClient</tt>.
    /// </summary>
    public interface MarketListener
    {
        void OnConnected(String host, int port);
        /// <summary>
        /// MarketClient calls this from Disconnect only when the link was up, after the socket is
        /// closed. An exception thrown here is logged by the client.
        /// </summary>
        void OnConnectionLost();
        void OnConnectionFailed();
        void OnHeartBeat();
        void OnExceptionCaught(System.Exception ex);

        void OnNewsSubscribeFailed(int requestID, String langCode, int resultType);
        void OnNewsUpdate(int requestID, String langCode, bool fullUpdate, IList<NewsItem> headlineList);
        void OnNewsUnsubscribeAck(int requestID, String langCode, int resultType);
        void OnNewsRequestFailed(int requestID, String langCode, int resultType);
        void OnNewsRequest(int requestID, String langCode, IList<NewsItem> requestedHeadlineList);
        void OnStoryRequestFailed(int requestID, String newsID, int resultType);
        void OnStoryReply(int requestID, NewsStoryItem story);

        void OnChartSubscribeFailed(int requestID, int marketCode, int interval, int points, int resultType);
        void OnChartUpdate(int requestID, bool fullUpdate, ChartData chartData);
        void OnChartUnsubscribeAck(int requestID, int marketCode, int interval, int points, int resultType);
    }
}
