using velveVan.Trade.Listener;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;
using QuoteClient;
using System.Collections.Concurrent;
using zalleVan;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace velveVan.FEModule
{
    public partial class FEControlManager : FEClientUpdateListener, ClientUpdateListener
    {
    }
}
