/*
 * Builds and sends the pipe-separated, '~'-terminated text commands that change, start and stop
 * the quote stream over the connector's socket. changeSetting resets the per-stream caches, stores
 * the new settings and sends a change command once the connection and stream are up, polling for
 * that state before giving up. requestStreamStart builds its command from the same fields, so
 * settings stored by changeSetting also shape later start requests. In string mode it reads one
 * reply line, reports success to an async event or to each listener, and hands the line to the
 * quote parser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace QuoteClient
{
  public partial class StreamConnector
  {
    public async Task changeSetting(int targetBranch, int quoteType, string extraProducts, string productType, long streamInterval)
    {
      lock (this)
      {
        // Both caches are reset together inside lock(this); the dictionary is replaced with a
        // fresh one of initial capacity 30 rather than cleared.
        this.quotePriceUpdateMap = new Dictionary<string, QuotePriceUpdate>(30);
        this.streamProductTradingList.Clear();
      }
      this.targetBranch = targetBranch;
      // Null or empty input becomes null and is then left out of both commands; a whitespace-only
      // value trims to "" and stays non-null, so it is still sent as an empty field.
      if (extraProducts != null && extraProducts.Length > 0)
        this.extraProducts = extraProducts.Trim();
      else
        this.extraProducts = null;
      if (productType != null && productType.Length > 0)
        this.productType = productType.Trim();
      else
        this.productType = null;
      this.quoteType = quoteType;
      this.streamInterval = streamInterval;
      bool status = false;
      // The loop ends only when a command is sent or a break runs; retryCount is not advanced by
      // the IOException path.
      for (int retryCount = 0; !status;)
      {
        try
        {
          if (this.connected && this.streamStarted)
          {
            StringBuilder strBuilder = new StringBuilder(500);
            // Example with branch 3, quote type 1, interval 500 and no extras or product type:
            // "REQUEST_QUOTE_STREAM_MOBILE_CHANGE|3|1|500~".
            strBuilder.Append("REQUEST_QUOTE_STREAM_MOBILE_CHANGE").Append("|");
            strBuilder.Append(this.targetBranch);
            strBuilder.Append("|");
            strBuilder.Append(this.quoteType);
            strBuilder.Append("|");
            strBuilder.Append(this.streamInterval);
            if (this.extraProducts != null)
              strBuilder.Append("|").Append(this.extraProducts);
            if (this.productType != null)
              strBuilder.Append("|").Append("FeedUpdate=").Append(this.productType);
            strBuilder.Append("~");
            // Each send wraps a new NetworkStream in its own StreamWriter; disposing the writer
            // flushes the text before the method moves on.
            StreamWriter streamWriter = new StreamWriter((Stream) new NetworkStream(this.socketConnection));
            try
            {
              await streamWriter.WriteAsync(strBuilder.ToString());
            }
            finally
            {
              streamWriter?.Dispose();
            }
            streamWriter = null;
            this.LogInfo((object) ("changeSetting: " + strBuilder?.ToString()));
            status = true;
          }
          else
          {
            // Each wait lasts one second; after the sixth wait retryCount is 6, which exceeds 5,
            // so the attempt stops after about six seconds.
            retryCount = retryCount + 1;
            await Task.Delay(TimeSpan.FromMilliseconds(1000.0));
            if (retryCount > 5)
            {
              this.LogInfo((object) "Retry 5 times already. ChangeSetting failed.");
              break;
            }
          }
        }
        catch (IOException ex)
        {
          // An IOException drops the socket, and the loop keeps waiting for a reconnect. Any other
          // exception is logged and ends the attempt.
          this.KillSocket();
        }
        catch (Exception ex)
        {
          this.LogInfo((object) ("ChangeSetting failed: " + ex.Message));
          break;
        }
      }
    }

    public async Task<bool> requestStreamStart()
    {
      StringBuilder strBuilder = new StringBuilder(100);
      string line = null;
      if (this.usingBinary)
        strBuilder.Append("REQUEST_QUOTE_STREAM_BINARY_START");
      else
        strBuilder.Append("REQUEST_QUOTE_STREAM_START");
      strBuilder.Append("|").Append(this.clientType);
      strBuilder.Append("|").Append(this.sessionID);
      strBuilder.Append("|").Append(this.targetBranch);
      // An interval of 0 is sent as "TICK"; any other value is sent as its number, so 500 becomes
      // "500".
      strBuilder.Append("|").Append(this.streamInterval != 0L ? Convert.ToString(this.streamInterval) : "TICK");
      strBuilder.Append("|").Append(this.streamPriceOnDayEnd ? "Y" : "N");
      strBuilder.Append("|").Append(this.streamHighLow ? "Y" : "N");
      strBuilder.Append("|").Append(this.streamTime ? "Y" : "N");
      strBuilder.Append("|").Append(this.streamActive ? "Y" : "N");
      // A '|' always follows the quote type here, so with no extras or product type the command
      // ends "|1|~"; the literal text "null" for productType is also treated as absent.
      strBuilder.Append("|").Append(this.quoteType).Append("|");
      if (this.extraProducts != null)
        strBuilder.Append(this.extraProducts).Append("|");
      if (this.productType != null && this.productType != "null")
        strBuilder.Append("FeedUpdate=" + this.productType);
      strBuilder.Append("~");
      StreamWriter streamWriter = new StreamWriter((Stream) new NetworkStream(this.socketConnection));
      try
      {
        await streamWriter.WriteAsync(strBuilder.ToString());
      }
      finally
      {
        streamWriter?.Dispose();
      }
      streamWriter = null;
      this.LogInfo((object) ("requestStreamStart: " + (this.usingBinary ? "Binary " : "String ") + this.clientType));
      strBuilder = null;
      // Binary mode returns true at once without reading any reply.
      if (!this.usingBinary)
      {
        bool status = true;
        try
        {
          NetworkStream streamReader = new NetworkStream(this.socketConnection);
          try
          {
            line = StreamConnector.ReadReplyLineUnbuffered(streamReader);
            // A null line means the stream ended before any byte arrived; any reply beginning with
            // "Invalid" also counts as failure.
            if (line == null || line.Equals("Invalid_Request") || (line.Equals("Invalid_Session") || line.StartsWith("Invalid")))
              status = false;
          }
          finally
          {
            streamReader?.Dispose();
          }
        }
        catch (Exception ex)
        {
          throw;
        }
        if (this.enableAsyncEvent)
        {
          // The start status is sent as the event's payload.
          this.PublishNewEvent(new StreamConnector.AsyncEvent(50, (object) status, (string) null, (List<StreamProductTrading>) null));
        }
        else
        {
          int num = 0;
          while (num < this.listenerList.Count)
          {
            StreamListener listener = this.listenerList[num];
            listener.OnStreamStartReply(status);
            checked { ++num; }
          }
        }
        // The reply line is parsed even when status is false, before the method returns false.
        if (line != null)
          this.ParseAndNotifyStringQuoteUpdate(line);
        if (!status)
          return false;
      }
      return true;
    }

    public async Task stopStreamOnly()
    {
      if (!this.connected || !this.streamStarted)
        return;
      // streamStarted is cleared before the stop command is written, so a changeSetting running at
      // the same time goes back to waiting instead of sending.
      this.streamStarted = false;
      StringBuilder strBuilder = new StringBuilder(100);
      strBuilder.Append("REQUEST_QUOTE_STREAM_STOP").Append("|").Append(this.clientType);
      strBuilder.Append("~");
      StreamWriter streamWriter = new StreamWriter((Stream) new NetworkStream(this.socketConnection));
      try
      {
        await streamWriter.WriteAsync(strBuilder.ToString());
      }
      finally
      {
        streamWriter?.Dispose();
      }
      streamWriter = null;
      this.LogInfo((object) ("requestStreamStop: " + this.clientType));
      strBuilder = null;
    }

    /// <summary>
    /// Reads one byte at a time up to '\n', so no bytes after the line are taken from the socket
    /// before later reads. It returns null only when the stream ends before any byte arrives. A
    /// stream that ends partway through a line yields the partial text. One trailing '\r' is
    /// dropped, so the bytes "OK\r\n" give "OK".
    /// </summary>
    private static string ReadReplyLineUnbuffered(Stream stream)
    {
      MemoryStream bytes = new MemoryStream();
      int b;
      while ((b = stream.ReadByte()) != -1 && b != '\n')
        bytes.WriteByte((byte) b);
      if (b == -1 && bytes.Length == 0)
        return null;
      byte[] data = bytes.ToArray();
      int length = data.Length > 0 && data[data.Length - 1] == '\r' ? data.Length - 1 : data.Length;
      return Encoding.UTF8.GetString(data, 0, length);
    }
  }
}
