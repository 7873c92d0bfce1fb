/*
 * Checks a delimited tag-value message and splits it into a dictionary. Callers set message, call
 * Parse, then read Commands. Parse trims message in place, splits it into fields on '\x1D' and
 * each field on '\x1E', then checks the header, type and count tags. If an
 * InvalidMessageFormatException is raised inside Parse, Commands is cleared before the exception
 * is rethrown, so the dictionary keeps no partial result.
 */
namespace zalleVan.Common
{
    using System.Collections.Generic;
    using zalleVan.Exception;

    public class MessageParser
    {
        /// <summary>
        /// The constructor creates this dictionary once, and each Parse call clears and refills
        /// that same instance.
        /// </summary>
        private Dictionary<string, string> _cmd;

        /// <summary>
        /// Holds the raw input; Parse replaces it with the trimmed text, so after a call it no
        /// longer matches what the caller set.
        /// </summary>
        private string _message;

        public MessageParser()
        {
            this.Commands = new Dictionary<string, string>();
            this.message = null;
        }

        public Dictionary<string, string> Commands
        {
            get
            {
                return this._cmd;
            }

            private set
            {
                this._cmd = value;
            }
        }

        public string message
        {
            get
            {
                return this._message;
            }

            set
            {
                this._message = value;
            }
        }

        public virtual void Parse()
        {
            string[] fields;
            string[] parts;
            int checkCount;
            try
            {
                if (this.message == null)
                {
                    throw new InvalidMessageFormatException(null, null, "Null message");
                }

                // Entries from an earlier parse are cleared first, so they are gone even if this
                // message then fails.
                this.Commands.Clear();

                // Leading '\n', '\r' and '\x01' are stripped one character at a time; an input
                // made only of these ends up empty and then fails the delimiter check.
                while (this.message.Length > 0
                    && (this.message[0] == '\n' || this.message[0] == '\r' || this.message[0] == '\x01'))
                {
                    this.message = this.message.Substring(1, this.message.Length - 1);
                }

                // Only line breaks are stripped from the end; a trailing '\x01' stays.
                while (this.message.Length > 0
                    && (this.message[this.message.Length - 1] == '\n' || this.message[this.message.Length - 1] == '\r'))
                {
                    this.message = this.message.Substring(0, this.message.Length - 1);
                }

                if (this.message.IndexOf('\x1D') < 0)
                {
                    throw new InvalidMessageFormatException(null, null, "Missing TAG_DELIMITER character");
                }

                if (this.message.IndexOf('\x1E') < 0)
                {
                    throw new InvalidMessageFormatException(null, null, "Missing DESC_DELIMITER character");
                }

                fields = this.message.Split(new char[] { '\x1D' });
                // Each field must contain '\x1E', including the empty field that a trailing '\x1D'
                // produces, so "A\x1EB\x1D" is rejected.
                for (int i = fields.Length - 1; i >= 0; i--)
                {
                    if (fields[i].IndexOf('\x1E') < 0)
                    {
                        throw new InvalidMessageFormatException(null, null, "Missing DESC_DELIMITER character");
                    }

                    // Only parts[0] and parts[1] are used: "T\x1Ea\x1Eb" stores T as a, and
                    // "T\x1E" stores T with an empty string.
                    parts = fields[i].Split(new char[] { '\x1E' });
                    if (parts.Length == 0)
                    {
                        throw new InvalidMessageFormatException(null, null, "Missing Tag-Value pair");
                    }

                    if (this.Commands.ContainsKey(parts[0]))
                    {
                        throw new InvalidMessageFormatException(null, null, "Duplicate tag: " + parts[0]);
                    }

                    if (parts.Length == 1)
                    {
                        // A repeated tag is rejected above, so Add does not throw here.
                        this.Commands.Add(parts[0], null);
                    }
                    else
                    {
                        this.Commands.Add(parts[0], parts[1]);
                    }
                }

                if (!this.Commands.ContainsKey("ASX"))
                {
                    throw new InvalidMessageFormatException(null, null, "Missing HEADER_TAG character");
                }

                // This matches DALSATRA as the value of any tag, not only of ASX.
                if (!this.Commands.ContainsValue("DALSATRA"))
                {
                    throw new InvalidMessageFormatException(null, null, "Missing HEADER_VALUE character");
                }

                if (!this.Commands.ContainsKey("MSG_TYPE"))
                {
                    throw new InvalidMessageFormatException(null, null, "Missing MSG_TYPE_TAG character");
                }

                if (!this.Commands.ContainsKey("TAG_COUNT"))
                {
                    throw new InvalidMessageFormatException(null, null, "Missing TRAILER_TAG character");
                }

                if (this.Commands["TAG_COUNT"] == null)
                {
                    throw new InvalidMessageFormatException(null, null, "Missing TRAILER_VALUE");
                }

                if (!Utilities.IsNumeric(this.Commands["TAG_COUNT"]))
                {
                    throw new InvalidMessageFormatException(null, null, "TRAILER_VALUE is not an integer");
                }

                // Example: "ASX\x1EDALSATRA\x1DMSG_TYPE\x1EX\x1DTAG_COUNT\x1E3" gives three
                // entries. TAG_COUNT counts itself, so the value 3 passes, and 4 fails with
                // "given: 4, actual: 3".
                checkCount = System.Convert.ToInt32(this.Commands["TAG_COUNT"]);
                if (this.Commands.Count != checkCount)
                {
                    throw new InvalidMessageFormatException(null, null, "TAG_COUNT not correct, given: " + checkCount.ToString() + ", actual: " + this.Commands.Count.ToString());
                }
            }
            catch (InvalidMessageFormatException exception)
            {
                // This drops the entries added before the failing check. message keeps its trimmed
                // form.
                this.Commands.Clear();
                throw exception;
            }
        }
    }
}
