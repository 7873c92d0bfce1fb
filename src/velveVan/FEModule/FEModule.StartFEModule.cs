/*
 * Awaits FEControlManager initialization, then starts its calculate manager only when Init returns
 * true, and returns whether Init succeeded.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Concurrent;

using QuoteClient;

using zalleVan;
using System.Security.Cryptography.X509Certificates;

namespace velveVan.FEModule
{
    public static partial class FEModule
    {
        public enum FEConnectionStatus
        {
            Connecting,
            Connected,
            Disconnected
        };

        public async static Task<bool> StartFEModule()
        {
            bool isStarted = false;

            // Initialize the FEControlManager...
            isStarted = await FEControlManager.Init();
            // On a false result from Init, StartPLCalculateManager is not called and the caller
            // receives false.
            if (isStarted)
            {
                FEControlManager.StartPLCalculateManager();
            }

            return isStarted;
        }

    }
}
