/*
 * Callers queue text with AppendTextToWrite, and the control writes the queue with one AppendText
 * per timer tick. This turns many small writes into one update every half second. Nothing is
 * written until Start is called.
 */
using System;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// Buffers appended text and writes it to this textbox on a timer.
    /// </summary>
    public class FXUnblockingTextBox:TextBox
    {
        Timer outputTimer;
        public FXUnblockingTextBox()
        {
            outputTimer = new Timer();
            outputTimer.Interval = 500; //0.5 second delay between text writing
            outputTimer.Tick += new EventHandler(outputTimer_Tick);
        }
        public void Start()
        {
            outputTimer.Start();
        }
        public void Stop()
        {
            outputTimer.Stop();
        }
        string outputText;
        const int MAX_CHAR = 10000000;

        public void AppendTextToWrite(string text)
        {
            // Concatenating onto the initial null string just stores the text; calls between ticks
            // are joined, so "a" then "b" shows "ab".
            outputText += text;
        }

        public void ClearText()
        {
            // Clears only the displayed text; anything still queued appears at the next tick.
            Clear();
        }


        public void outputTimer_Tick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(PrintOutput));
            }
            else
            {
                this.PrintOutput();
            }
        }
        private void PrintOutput()
        {
            if (IsDisposed) return;

            // The timer is stopped during the write and restarted afterwards, so the next interval
            // counts from the end of this write.
            outputTimer.Stop();
            SuspendLayout();
            if (outputText != null && outputText.Length > 0)
            {
                if (base.TextLength >= MAX_CHAR)
                {
                    Text = "";// do not dump anything. This will consume too much memory!
                }

                AppendText(outputText);

                outputText = "";
            }
            ResumeLayout(true);
            outputTimer.Start();
        }
    }
}
