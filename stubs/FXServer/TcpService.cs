// Stand-in for the real servers: a loopback TCP listener that serves each connection on its own thread.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FXServer
{
    public abstract class TcpService
    {
        TcpListener listener;
        readonly List<TcpClient> clients = new List<TcpClient>();
        protected readonly ServerSettings Settings;

        protected TcpService(ServerSettings settings) { Settings = settings; }

        /// <summary>The bound port (the chosen one when the setting is 0).</summary>
        public int Port { get; private set; }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Parse(Settings.Host), port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = GetType().Name }.Start();
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }   // stopped
                lock (clients) clients.Add(client);
                new Thread(() =>
                {
                    try { Serve(client); }
                    catch (Exception e) when (e is System.IO.IOException || e is SocketException || e is ObjectDisposedException || e is ThreadAbortException) { }
                    catch (Exception e) { Console.Error.WriteLine(GetType().Name + ": " + e); }
                    finally
                    {
                        lock (clients) clients.Remove(client);
                        client.Close();
                        Closed(client);
                    }
                }) { IsBackground = true }.Start();
            }
        }

        protected abstract void Serve(TcpClient client);

        protected virtual void Closed(TcpClient client) { }

        public virtual void Stop()
        {
            listener?.Stop();
            lock (clients)
            {
                foreach (var c in clients)
                    c.Close();
                clients.Clear();
            }
        }
    }
}
