// Stand-in for the real servers the client talks to: starts them all from the settings file
// (the first argument, else fxserver.properties beside the exe) and runs until Ctrl+C or kill.
using System;
using System.Threading;

namespace FXServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var server = StandInServer.Start(ServerSettings.Load(args.Length > 0 ? args[0] : null));
            Console.WriteLine("Stand-in server on " + server.Settings.Host + ": properties " + server.PropertiesUrl
                + ", AS port " + server.ASPort + ", QS port " + server.QSPort + ", MS port " + server.MSPort);
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
