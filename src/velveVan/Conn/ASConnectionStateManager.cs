/*
 * Tracks one connection's lifecycle as a small state machine. Each Enter method checks the current
 * state against the states it accepts, throws if it is not one of them, stores the new state, and
 * then tells the registered listeners. EnterLoggedIn awaits each listener's OnLoggedIn one after
 * another. The other transitions hand a callback to ListenerManager.Notify. Because the state is
 * stored before listeners run, they see the new state.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using jaldaNia;
using belriNo;
using teldaRex;

namespace velveVan.Conn {
    /// <summary>
    /// Accepted moves: NotStarted or Resumed to LoggedIn; LoggedIn or Resumed to ConnectionLost;
    /// LoggedIn or ConnectionLost to Suspended; Suspended or ConnectionLost to Resumed; LoggedIn,
    /// ConnectionLost or Resumed to Overrided; and NotStarted, LoggedIn, Overrided, ConnectionLost
    /// or Resumed back to NotStarted.
    /// </summary>
    public class ASConnectionStateManager {

        // ====================================================================
        // 知らせる相手は
        // 状態変化の通知が返って来た（応答待ちでない要求の結果が返って来た）際の、UIのチャートの状態を変更するスレッド
        // という事を想定している。

        internal ListenerManager<ASConnectionStateListener> ListenerManager;

        // -------------------------------------------------------
        // 状態
        ASConnectionState state;
        public ASConnectionState State {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return state;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set {
                state = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ASConnectionStateManager() {
            this.ListenerManager = new ListenerManager<ASConnectionStateListener>();
        }

        // ====================================================================
        // PUBLIC
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task EnterLoggedIn(FXUserInfo user) {


            // Only a fresh or resumed connection may log in. Logging in twice without terminating
            // throws.
            if (State != ASConnectionState.NotStarted &&
                this.State != ASConnectionState.Resumed) {
                throw new Exception(string.Format("Unexpected state: {0}", this.State));
            }

            // This is set before any listener is awaited. If a listener throws, the state stays
            // LoggedIn and later listeners are not called.
            State = ASConnectionState.LoggedIn;

            // Listeners are awaited one at a time, so each OnLoggedIn finishes before the next one
            // starts.
            foreach (var listener in ListenerManager.GetAllListeners()) {
                await listener.OnLoggedIn(user);
            }
        }

        // -----------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterConnectionLost() {

            // Only a live or resumed session can lose its connection. From Suspended, for example,
            // this throws.
            if (State == ASConnectionState.Resumed) {
                ; // OK
            } else if (State == ASConnectionState.LoggedIn) {
                ;
            } else {
                throw new Exception(string.Format("Unexpected state: {0}", this.State));
            }

            State = ASConnectionState.ConnectionLost;

            ListenerManager.Notify(listener => {
                listener.OnConnectionLost();
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterSuspended() {

            // Suspending is accepted from LoggedIn and also straight from ConnectionLost.
            if (State == ASConnectionState.LoggedIn) {
                ; // OK
            } else if (State == ASConnectionState.ConnectionLost) {
                ; // まあOK(?)
            } else {
                throw new Exception(string.Format("Unexpected state: {0}", this.State));
            }

            State = ASConnectionState.Suspended;

            ListenerManager.Notify(listener => {
                listener.OnSuspended();
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterResumed(bool endingSession) {

            // Resuming needs a Suspended or ConnectionLost state. From LoggedIn this throws.
            if (State == ASConnectionState.Suspended) {
                ; // OK
            } else if (State == ASConnectionState.ConnectionLost) {
                ; // まあOK(?)
            } else {
                throw new Exception(string.Format("Unexpected state: {0}", this.State));
            }

            State = ASConnectionState.Resumed;

            ListenerManager.Notify(listener => {
                // endingSession is passed to every listener unchanged.
                listener.OnResumed(endingSession);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterOverrided() {

            // Resumed is accepted here as well, so a session can be overridden while off-line
            // after a resume.
            if (State == ASConnectionState.LoggedIn) {
                ;
            } else if (State == ASConnectionState.ConnectionLost) {
                ; // まあOK(?)
            } else if (State == ASConnectionState.Resumed) {
                ; // now off-line and previous state is ...
            } else {
                throw new Exception(string.Format("Unexpected state: {0}", this.State));
            }

            State = ASConnectionState.Overrided;

            ListenerManager.Notify(listener => {
                listener.OnOverrided();
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterTerminated(Exception ex) {

            // Suspended is not in this list, so terminating a suspended connection throws.
            if (State == ASConnectionState.NotStarted) {
                ;
            } else if (State == ASConnectionState.LoggedIn) {
                ;
            } else if (State == ASConnectionState.Overrided) {
                ; // まあOK(?)
            } else if (State == ASConnectionState.ConnectionLost) {
                ; // あっても
            } else if (State == ASConnectionState.Resumed) {
                ; // logged-out & now off-line
            } else {
                throw new Exception(string.Format("Unexpected state: {0}", this.State));
            }

            // The old state is captured before the reset, because the callback runs after State is
            // already NotStarted.
            var prevState = State;
            // Returning to NotStarted lets EnterLoggedIn start a new session later.
            State = ASConnectionState.NotStarted;

            ListenerManager.Notify(listener => {
                listener.OnTerminated(prevState, ex);
            });
        }
    }
}
