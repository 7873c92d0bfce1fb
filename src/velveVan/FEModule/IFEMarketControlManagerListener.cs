using System.Collections.Generic;
using zalleVan.Common;

namespace velveVan.FEModule
{
    /// <summary>
    /// A chart or news subscriber of FEMarketControlManager: it names what it asks for and is told
    /// of the answers and of the market server link.
    /// </summary>
    public interface IFEMarketControlManagerListener
    {
        string GetLangCode();
        int GetRequestID();
        void SetRequestID(int requestID);
        int GetMarketCode();
        int GetInterval();
        int GetPoint();
        long GetLastChartTime();

        void OnConnected();
        void OnConnectionLost();
        void OnConnectionFailed();

        void OnChartDataPublication(bool fullUpdate, ChartData data);
        void OnSubscribeChartFail();
        void OnUnsubscribeChartAck();

        void OnNewsHeadlines(bool fullUpdate, bool latestNews, IList<NewsItem> headlineList);
        void OnNewsStory(NewsStoryItem story);
        void OnNewsStoryFail(string error);
        void OnSubscribeFail();
        void OnNewsUnsubscribeAck();
        void OnNewsRequest(IList<NewsItem> reqHeadlineList);
        void OnNewsRequestFailed();
    }
}
