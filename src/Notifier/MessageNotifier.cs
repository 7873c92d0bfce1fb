/*
 * Shows a stored text in a modal dialog once a UI thread is available. A timer tick checks for a
 * CoreWindow on the current thread, stops the timer and queues the dialog on that window's
 * dispatcher. The message and the timer are static fields typed as object and are cast when used.
 */
namespace Notifier
{
	using System;
	using System.Runtime.CompilerServices;
	using Windows.UI.Core;
	using Windows.UI.Popups;
	using Windows.UI.Xaml;
	
	internal partial class MessageNotifier
	{
		private static bool active;

        private static object message;

        private static object timer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async void OnTimerTick(object sender, object args)
        {
            // Exceptions from the dispatch are swallowed, because an exception escaping an async
            // void handler cannot reach any caller.
            try
            {
                // On a thread without a CoreWindow the tick does nothing, and the timer keeps
                // firing.
                if (CoreWindow.GetForCurrentThread() != null)
                {
                    ((DispatcherTimer)timer).Stop();
                    CoreDispatcher dispatcher = CoreWindow.GetForCurrentThread().Dispatcher;
                    await dispatcher.RunAsync(CoreDispatcherPriority.Normal, new DispatchedHandler(ShowMessage));
                }
            }
            catch
            {
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MessageNotifier()
		{
			VIDxExcyo8CULkPh616(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static async void ShowMessage()
		{
			MessageDialog dialog = new MessageDialog((string)message);
			await dialog.ShowAsync();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static MessageNotifier()
		{
		}
    }
}
