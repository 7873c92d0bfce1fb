/*
 * Exposes script-facing helpers on the shared base class: quote and product lookups, dialogs,
 * sounds, logging, FTP upload, mail, value/string conversions and custom-indicator buffer
 * settings. Quote lookups read the front end's latest quote map for type codes up to 10, and
 * product parameters for higher codes. PlaySound and SendFTP both run the caller's file name
 * through ResolvePathInsideFolder before touching disk, and record their outcome in _LastError.
 * Parse-style converters return 0 or a default DateTime on failure rather than throwing. The
 * indicator members do nothing unless bApplyCustomIndicator is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AlgoTrade.Interface;
using velveVan;
using belriNo;
using MInt = AlgoTrade.Program.MInt;
using MDouble = AlgoTrade.Program.MDouble;
using MString = AlgoTrade.Program.MString;
using MBool = AlgoTrade.Program.MBool;
using MDateTime = AlgoTrade.Program.MDateTime;

namespace AlgoTrade.BaseFunction
{
    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {
        #region Messaging
        
        public virtual MInt GetEnvironmentTickCount()
        {
            // Milliseconds since system start; it wraps to negative after about 24.9 days of
            // uptime.
            return Environment.TickCount;
        }
        
        public virtual MDouble GetCurrentQuote(MString product, MInt type)
        {
            var type_int = (int)type;

            // Codes up to 10 come from live quotes, while codes above 10 come from product
            // parameters; an unknown code or a missing product gives 0 in both branches.
            if (type_int <= 10)
            {
                var quotes = velveVan.FEModule.FEModule.TradeManager.LatestQuoteMap;
                if (quotes == null)
                    return (MInt)0;

                if (!quotes.TryGetValue((string)product, out var quote_info))
                    return (MInt)0;

                switch (type_int)
                {
                    case 1:
                        // The quote fields are strings parsed with invariant culture, so a decimal
                        // point is expected whatever the machine locale.
                        return double.Parse(quote_info.LowBid, CultureInfo.InvariantCulture);
                    case 2:
                        return double.Parse(quote_info.sHighBid, CultureInfo.InvariantCulture);
                    case 5:
                        return quote_info.timestamp;
                    case 9:
                        return (double)quote_info.GetBidValue().Value;
                    case 10:
                        return (double)quote_info.GetAskValue().Value;
                }
                return (MInt)0;
            }

            // An agent user queries with an empty user code, and other users query with their own
            // code.
            var product_info = velveVan.FEModule.FEModule.FEControlManager.GetProductParam(velveVan.FEModule.FEModule.User.bAgent ? "" : velveVan.FEModule.FEModule.User.sUserCode, (string)product);
            if (product_info == null)
                return (MInt)0;

            int[] tradable = new int[] { 2, 3 };
            switch (type_int)
            {
                case 11:
                case 12:
                    int digits = product_info.nDecimal.Value;
                    // Code 11 gives the price step, for example 3 decimals giving 10^-3 = 0.001.
                    // Code 12 returns the decimal count itself as a double.
                    double step = type_int == 11 ? Math.Pow(10, -digits) : digits;
                    return step;
                case 13:
                    return (MInt)product_info.nPriceSpread.Value;
                case 14:
                    return (MInt)product_info.nPriceStopVariationLimit.Value;
                case 16:
                case 17:
                    return (MInt)product_info.nDecimal.Value;
                case 22:
                    // A product counts as tradable (1) only when its tradability value is 2 or 3;
                    // any other value returns 0.
                    return tradable.Contains(product_info.nTradability.Value) ? 1d : 0d;
                case 23:
                    return (double)product_info.numMinTrade.Value;
                case 24:
                    return (double)product_info.numMinTradeMultiple.Value;
                case 25:
                    return (double)product_info.numMaxTrade.Value;
            }

            return (MInt)0;
        }
        
        public virtual MInt PromptMessage(MString? text, MString? caption, MInt flags)
        {
            MessageBoxButtons msg_btn = MessageBoxButtons.OK;
            MessageBoxIcon msg_icon = MessageBoxIcon.None;
            MessageBoxDefaultButton msg_default_btn = MessageBoxDefaultButton.Button1;

            // Passing -1 keeps the defaults of an OK button, no icon and the first button as
            // default.
            if (flags.csInt != -1)
            {
                // The flags pack three fields: the low nibble holds the buttons, the next the icon
                // and the next the default button. For example, 0x124 gives YesNo, Question and
                // Button2.
                msg_btn = (MessageBoxButtons)(flags.csInt & 0x0f);
                // A button value of 6 is mapped to AbortRetryIgnore.
                if (msg_btn == (MessageBoxButtons)0x06)
                    msg_btn = MessageBoxButtons.AbortRetryIgnore;
                msg_icon = (MessageBoxIcon)(flags.csInt & 0xf0);
                msg_default_btn = (MessageBoxDefaultButton)(flags.csInt & 0xf00);
                // A default-button field of 0x300 is mapped to Button1.
                if (msg_default_btn == (MessageBoxDefaultButton)0x0300)
                    msg_default_btn = MessageBoxDefaultButton.Button1;
            }

            // The return value is the numeric DialogResult of the clicked button, and a missing
            // caption falls back to the executing algorithm's name.
            var result = (MInt)(int)MessageBox.Show(text.HasValue ? (string)text.Value : null,
                caption.HasValue ? (string)caption.Value : (string)GetExecutorAlgoName(), msg_btn, msg_icon, msg_default_btn);
            return result;
        }
        
        public virtual void PlaySound(MString filename)
        {
            // The sounds folder sits under the current working directory, not under the
            // application base directory that SendFTP uses.
            System.IO.DirectoryInfo dire = new System.IO.DirectoryInfo(System.IO.Path.Combine(Environment.CurrentDirectory, "sounds"));

            var sound_path = ResolvePathInsideFolder(dire.FullName, (string)filename);
            // Error 4103 covers both a name that resolves outside the folder and a file that does
            // not exist.
            if (sound_path == null || !System.IO.File.Exists(sound_path))
            {
                this._LastError = 4103;
                return;
            }
            try
            {
                using (var player = new System.Media.SoundPlayer(sound_path))
                    player.Play();
                this._LastError = 0;
            }
            catch (Exception ex)
            {
                this._LastError = 4100;
            }
        }
        
        public virtual void Print(params object[] args)
        {
            StringBuilder print_str = new StringBuilder();

            // Arguments are joined with no separator, and null elements add nothing.
            foreach (var s in args)
                print_str.Append(s);

            this.WriteLog(print_str.ToString());
        }
        
        public virtual MBool SendFTP(MString filename, MString? ftp_path)
        {
            string ip = "";
            // Each folder of the path is escaped on its own, and the file name ends the path.
            string workingDirectory = ftp_path.HasValue ? (string)ftp_path.Value : "";
            // For example, folder "a/b/" and file "report 1.csv" give "a/b/report%201.csv". An
            // empty folder yields "/report%201.csv", because splitting "" leaves one empty
            // segment.
            string path = string.Join("/", workingDirectory.TrimEnd('/').Split('/').Select(s => Uri.EscapeDataString(s))) + "/" + Uri.EscapeDataString((string)filename);
            string user = "";
            string pass = "";
            bool usePassiveAuth = false;

            try
            {
                // A port of -1 makes UriBuilder use the scheme's default FTP port.
                var uriBuilder = new UriBuilder(Uri.UriSchemeFtp, ip, -1, path);
                var uri = uriBuilder.Uri;

                // The file is read from "live trade/files" under the application base directory; a
                // name that escapes that folder fails with error 2 before any request is made.
                var upload_path = ResolvePathInsideFolder(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "live trade", "files"), (string)filename);
                if (upload_path == null)
                {
                    this._LastError = 2;
                    return false;
                }

                var requestFTPUploader = (System.Net.FtpWebRequest)System.Net.WebRequest.Create(uri);
                requestFTPUploader.Credentials = new System.Net.NetworkCredential(user, pass);
                requestFTPUploader.Method = System.Net.WebRequestMethods.Ftp.UploadFile;
                requestFTPUploader.UsePassive = usePassiveAuth;

                // Closing the request stream completes the upload, so this must finish before
                // GetResponse is called. A missing local file throws here and ends up as error 2.
                using (var uploadStream = requestFTPUploader.GetRequestStream())
                using (var fs = new System.IO.FileStream(upload_path, System.IO.FileMode.Open))
                    fs.CopyTo(uploadStream);

                using (var response = (System.Net.FtpWebResponse)requestFTPUploader.GetResponse())
                {
                    var sc = response.StatusCode;
                    // Success means a FileActionOK or ClosingData status; any other status returns false
                    // without setting an error.
                    return sc == System.Net.FtpStatusCode.FileActionOK || sc == System.Net.FtpStatusCode.ClosingData;
                }
            }
            catch (Exception ex)
            {
                this._LastError = 2;
            }
            return false;
        }

        private static string ResolvePathInsideFolder(string baseDir, string name)
        {
            try
            {
                // A trailing separator is appended so that a sibling such as "sounds2" does not
                // pass the prefix test for "sounds".
                var root = System.IO.Path.GetFullPath(baseDir).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                // A name such as "..\x.wav" or an absolute path resolves outside the root and
                // yields null, and invalid path characters throw and also yield null.
                var full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, name));
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        public virtual void SendMail(MString subject, MString some_text)
        {
            string smtp = "";
            string loginEmail = "";
            string loginPass = "";
            string account_email = "";
            string account_name = "";
            try
            {
                using (var SmtpClient = new System.Net.Mail.SmtpClient(smtp))
                {
                    SmtpClient.Credentials = new System.Net.NetworkCredential(loginEmail, loginPass);
                    // On success the error is cleared to 0, and any send or connection exception
                    // sets it to 2.
                    SmtpClient.Send(account_email, account_name, (string)subject, (string)some_text);
                }
                this._LastError = 0;
            }
            catch (Exception ex)
            {
                this._LastError = 2;
            }
        }

        #endregion

        #region Converting
        
        public MString ConvertCharToStr(MInt char_code)
        {
            // The code is cast straight to a UTF-16 char, so values above 65535 are truncated to
            // their low 16 bits.
            return ((char)(int)char_code).ToString();
        }
        
        public MString ConvertDoubleToStr(MDouble value, MInt digits)
        {
            // Uses fixed-point format with the current culture, so 1.23456 with 2 digits gives
            // "1.23" and the decimal separator follows the locale.
            return value.csDouble.ToString($"F{digits}");
        }

        
        public MString ConvertDoubleToStr(MDouble value)
        {
            return value.csDouble.ToString($"F{8}");
        }
        
        public MDouble RoundDouble(MDouble value, MInt digits)
        {
            // Math.Round uses banker's rounding here, so 2.5 at 0 digits gives 2. Digit counts
            // outside 0 to 15 throw ArgumentOutOfRangeException.
            return (double)Math.Round(value.csDouble, digits.csInt);
        }
        
        public MDouble ConvertStrToDouble(MString value)
        {
            // Parses with the current culture, unlike the invariant parsing of quotes, and any
            // unparsable text gives 0.
            return Double.TryParse((string)value, out var result) ? result : 0;
        }
        
        public MInt ConvertStrToInt(MString value)
        {
            return Int32.TryParse((string)value, out var result) ? result : 0;
        }
        
        public MString ConvertIntToStr(MInt number, int minStrLength = 0, char fillSymbol = ' ')
        {
            StringBuilder str = new StringBuilder();

            //Filling with the number indicated
            str.Append((int)number);
            
            // Padding goes on the left only, for example 42 with length 5 and fill '0' gives
            // "00042". A number already at or past the length is left as it is.
            while (str.Length < minStrLength)
            {
                str.Insert(0, fillSymbol);
            }

            return str.ToString();
        }

        
        public MDateTime ConvertStrToTime(MString value)
        {
            string[] datetime_fmt = new string[]
                {
                    "yyyy.MM.dd",
                    "yyyy.MM.dd HH:mm",
                    "yyyy.MM.dd HH:mm:ss"
                };

            // Only these three dotted layouts are accepted, the text is read as UTC and the result
            // stays UTC; anything else returns DateTime.MinValue.
            if (DateTime.TryParseExact((string)value, datetime_fmt, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var result))
                return result;

            return new DateTime();
        }
        
        public MString ConvertTimeToStr(MDateTime value, MInt? mode = null)
        {
            // The default of 3 means date plus hours and minutes.
            mode = mode ?? 1 + 2;

            var str = string.Empty;
            if (((int)mode.Value & 1) != 0)
                str += "yyyy.MM.dd ";
            // Bit 4 (seconds) takes precedence over bit 2 (minutes). For example, mode 5 gives
            // "yyyy.MM.dd HH:mm:ss".
            if (((int)mode.Value & 4) != 0)
                str += "HH:mm:ss ";
            else if (((int)mode.Value & 2) != 0)
                str += "HH:mm ";
            // A mode with none of the bits set, such as 0, falls back to the full date and time.
            if (str.Length == 0)
                str = "yyyy.MM.dd HH:mm:ss ";

            // Each part was added with a trailing space, and the last one is cut off here.
            return value.csDatetime.ToString(str.Substring(0, str.Length - 1), CultureInfo.InvariantCulture);
        }

        #endregion

        public void HideTestIndicators(MBool hide)
        {
            if (!this.bApplyCustomIndicator)
                return;
            this.CustomIndicator.HideIndicator = (bool)hide;
        }

        #region Buffers
        
        public virtual MBool AddAdditionalBuffer(MInt count)
        {
            if (!bApplyCustomIndicator)
                return false;

            int i;
            // The count must lie between nIndicatorSize and 512 inclusive, otherwise nothing
            // changes.
            bool bRes = (int)count < nIndicatorSize || (int)count > 512;
            if (bRes)
                return false;
            else
            {
                bufferSize = (int)count;
                i = m_resultSetList.Count;
            }

            bIndicatorBuffersSet = true;
            // The result list is padded with null entries up to the count and is never shrunk. For
            // example, 3 existing entries and a count of 5 adds 2 nulls.
            while (i < (int)count)
            {
                m_resultSetList.Add(null);
                i++;
            }
            return bIndicatorBuffersSet;
        }

        
        public virtual MDouble[][] GetStudyBuffer()
        {
            // Returns the buffer field itself, so callers see and change the same arrays.
            return this.buffer;
        }

        
        public virtual MInt GetStudyRecalcIndex()
        {
            // Always 0, which means recalculation starts from the first bar.
            return 0;
        }

        
        public virtual void SetStudyDecimal(MInt digits)
        {
            if (!bApplyCustomIndicator)
                return;
            CustomIndicator.DecimalPrecision = (int)digits;
        }

        
        public virtual void SetStudyShortName(MString name)
        {
            if (!bApplyCustomIndicator)
                return;
            CustomIndicator.Text = (string)name;
        }
        #endregion
    }
}
