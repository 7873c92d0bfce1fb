using belriNo;

namespace velveVan.FEModule
{
    /// <summary>
    /// Told by FEModule of the state of its links to the application, quote and market servers.
    /// </summary>
    public interface IFEModuleStateListener
    {
        void OnLoggedIn(FXUserInfo user);
        void UserSecurityStatusChanged(FXUserInfo user);
        void ASConnected();
        void ASConnecting();
        void LoginSuccess(FXUserInfo user);
        void OnASConnectionLost();
        void OnAppSuspended();
        void OnAppResumed(bool endingSession);
        void OnAppTerminated();
        void OnTerminated(bool isOverrided);
        void OnConnected();
        void OnConnectionLost();
        void OnConnectionResumed();
        void OnQSConnected();
        void OnQSConnecting();
        void OnQSConnectionLost();
        void OnMSConnected();
        void OnMSConnectionLost();
        void MarketServerSuspended();
    }
}
