using System;
using System.Threading.Tasks;
using belriNo;

namespace velveVan.Conn
{
    /// <summary>
    /// Told by ASConnectionStateManager of each change of the application server session.
    /// </summary>
    public interface ASConnectionStateListener
    {
        Task OnLoggedIn(FXUserInfo user);
        void OnConnectionLost();
        void OnSuspended();
        void OnResumed(bool endingSession);
        void OnOverrided();
        void OnTerminated(ASConnectionState prevState, Exception exception);
    }
}
