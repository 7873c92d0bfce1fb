/*
 * Builds and sends chart subscribe, chart unsubscribe and disconnection commands. Each method
 * throws IOException unless isConnected is set, fills a TRecord from CreateRecCmd with numbered
 * fields, writes it into a GMessage whose header gets a per-method code (6, 7 or 8), packs it and
 * awaits SendMessage.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using teldaRex;
using teldaRex.Rec;

namespace zalleVan
{
	public partial class MarketClient : zalleVan.Common.MarketConst, GParserListener
	{
		public async Task SubscribeChart(int requestID, int marketCode, int interval, int points, long timeFrom)
		{
			if (!isConnected)
			{
				throw new IOException("Fail to subscribeChart - not connected!");
			}
			TRecord rec = CreateRecCmd(requestID);
			rec.Add(2001, (int?)marketCode);
			rec.Add(2003, (int?)interval);
			rec.Add(2004, (int?)points);
			// Only subscribe sends field 2007; unsubscribe repeats the other three fields.
			rec.Add(2007, (long?)timeFrom);
			GMessage msg = new GMessage(false, false, true, true, 128, 128, 128);
			SetGMessageHeader(msg, 6);
			rec.WriteTo(msg);
			// Packing comes after the record is written, so the record is part of what is packed.
			msg.Pack();
			await SendMessage(msg);
		}

		public async Task UnsubscribeChart(int requestID, int marketCode, int interval, int points)
		{
			if (!isConnected)
			{
				throw new IOException("Fail to unsubscribeChart - not connected!");
			}
			TRecord rec = CreateRecCmd(requestID);
			rec.Add(2001, (int?)marketCode);
			rec.Add(2003, (int?)interval);
			rec.Add(2004, (int?)points);
			GMessage msg = new GMessage(false, false, true, true, 128, 128, 128);
			SetGMessageHeader(msg, 7);
			rec.WriteTo(msg);
			msg.Pack();
			await SendMessage(msg);
		}

		public async Task NotifyDisconnection()
		{
			if (!isConnected)
			{
				throw new IOException("Fail to notifyDisconnection - not connected!");
			}
			// No caller request ID exists here, so -1 is passed.
			TRecord rec = CreateRecCmd(-1);
			GMessage msg = new GMessage(false, false, true, true, 128, 128, 128);
			SetGMessageHeader(msg, 8);
			rec.WriteTo(msg);
			msg.Pack();
			await SendMessage(msg);
		}

		private static async Task Delay(long ms)
		{
			// The cast narrows the long to int before the wait.
			await Task.Delay((int)ms);
		}
	}
}
