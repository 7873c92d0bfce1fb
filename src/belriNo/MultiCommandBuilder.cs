/*
 * Bundles tagged command messages into one. Each Add stores a compressed copy of a message's bytes
 * under its tag in a shared record, and GetCommand writes that record into a new packed message
 * with header 1.
 */
using teldaRex;
using teldaRex.Rec;

namespace belriNo
{
    public class MultiCommandBuilder {

        private NRecord multiCmd;

        public MultiCommandBuilder() {
            multiCmd = new NRecord();
        }

        public virtual void Add(string tag, CommandBuilder cmd) {
            Add(tag,cmd.GetCommand());
        }
        public virtual void Add(string tag, GMessage msg) {

            QuickByteBuffer d;
            // This changes the caller's message, which stays marked compressed after the call.
            msg.IsCompressed = true;
            d = new QuickByteBuffer(msg.ToByteArray(true), msg.MessageSize, true);
            multiCmd.Add(tag, d.Compress().ToByteArray());
        }
        public virtual GMessage GetCommand() {
            GMessage d;
            d = new GMessage(true, false, true, true, 1024, 1024, 1024);
            d.Header = 1;
            multiCmd.WriteTo(d, new NEncoding());
            d.Pack();
            return d;
        }
    }
}
