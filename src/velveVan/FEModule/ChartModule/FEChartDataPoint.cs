/*
 * Wraps one chart point received as doubles (an open/high/low/close bar, or a single tick when the
 * interval is 0) and exposes it through the zalviVo.FXChartData overrides. The constructor does
 * all setup: it picks three date-format strings from the interval, converts the millisecond
 * timestamp to a UTC DateTime, and stores the decimal count in a NumberFormatInfo. Numeric getters
 * turn non-positive prices into null, while the *Desc getters format the raw values with that
 * decimal count. The Update methods overwrite raw prices in place, and equality and hashing use
 * the timestamp plus the filtered prices.
 */
using jaldaNia;
using System;

namespace velveVan.FEModule.ChartModule
{
    public class FEChartDataPoint : zalviVo.FXChartData
    {
        /// <summary>
        /// Set once in the constructor from interval == 0; a tick carries its single price in the
        /// open slot, so Close and CloseDesc read open instead of close.
        /// </summary>
        private bool isTick;

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, truncated from the double the constructor receives;
        /// dtTimestamp is derived from it once and is never recomputed.
        /// </summary>
        private long rawTimestamp;
        private DateTime dtTimestamp;

        private double rawOpen;
        private double rawHigh;
        private double rawLow;
        private double rawClose;
        private long rawVolume;

        private int interval;

        /// <summary>
        /// Only NumberDecimalDigits is set, and the "F" specifier in the *Desc getters uses it as
        /// the precision.
        /// </summary>
        private System.Globalization.NumberFormatInfo format;

        private String timestampFormat;
        private String dtFormat;
        private String fullTimeStampFormat;

        public FEChartDataPoint(Double timestamp, Double open, Double high,
            Double low, Double close, int interval, int numberOfDecimal, long volume)
        {
            int nIntervalInMin = interval;
            // Interval 0 and these values label the axis with time of day and the date line with
            // the month-date pattern.
            if (nIntervalInMin == 0 || nIntervalInMin == 1 || nIntervalInMin == 5 || nIntervalInMin == 15 ||
                nIntervalInMin == 30 || nIntervalInMin == 60 || nIntervalInMin == 240)
            {
                timestampFormat = "HH:mm";
                fullTimeStampFormat = FEServerProperties.FEInstance.MonthDateFormat + "/yyyy HH:mm";
                dtFormat = FEServerProperties.FEInstance.MonthDateFormat;
            }
            else if (nIntervalInMin == 31 || nIntervalInMin == 1440 || nIntervalInMin == 32767)
            {
                // For 31, 1440 and 32767 the axis shows the date and the date line shows only the
                // year.
                timestampFormat = FEServerProperties.FEInstance.MonthDateFormat;
                fullTimeStampFormat = FEServerProperties.FEInstance.MonthDateFormat + "/yyyy";
                dtFormat = "yyyy";
            }
            else
            {
                // Any other interval falls back to time-of-day axis labels, with a date line that
                // also carries the time.
                timestampFormat = "HH:mm";
                fullTimeStampFormat = FEServerProperties.FEInstance.MonthDateFormat + "/yyyy HH:mm";
                dtFormat = FEServerProperties.FEInstance.MonthDateFormat + " HH:mm";
            }

            this.interval = interval;
            // The cast drops fractional milliseconds, so 1000.9 becomes 1000, which gives
            // 1970-01-01 00:00:01 UTC.
            this.rawTimestamp = (long)timestamp;
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dtTimestamp = epoch.AddMilliseconds(rawTimestamp);
            isTick = (interval == 0);            
            rawOpen = open;
            rawHigh = high;
            rawLow = low;
            rawClose = close;
            rawVolume = volume;
            
            System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.NumberDecimalDigits = numberOfDecimal;
            this.format = format;
        }

        public override Double? Open
        {
            get
            {
                // Zero or negative prices count as missing and come back as null; High, Low and
                // non-tick Close follow the same rule.
                if (this.rawOpen > 0)
                {
                    return rawOpen;
                }
                else
                {
                    return null;
                }
            }
        }

        public override Double? High
        {
            get
            {
                if (this.rawHigh > 0)
                {
                    return rawHigh;
                }
                else
                {
                    return null;
                }
            }
        }

        public override Double? Low
        {
            get
            {
                if (this.rawLow > 0)
                {
                    return rawLow;
                }
                else
                {
                    return null;
                }
            }
        }

        public override Double? Close
        {
            get
            {
                if (isTick)
                {
                    // Returns rawOpen as stored, without the positive check the other getters
                    // apply.
                    return rawOpen;
                }
                else
                {
                    if (this.rawClose > 0)
                    {
                        return rawClose;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        public override Int64 Volume
        {
            get
            {
                return rawVolume;
            }
        }

        public override String OpenDesc
        {
            get
            {
                // With 3 decimals, 1.23456 becomes "1.235"; unlike Open, a zero price still prints
                // here as "0.000".
                return rawOpen.ToString("F", format);
            }
        }

        public override String HighDesc
        {
            get
            {
                return rawHigh.ToString("F", format);
            }
        }

        public override String LowDesc
        {
            get
            {
                return rawLow.ToString("F", format);
            }
        }

        public override String CloseDesc
        {
            get
            {
                if (!isTick)
                {
                    return rawClose.ToString("F", format);
                }
                else
                {
                    // Ticks reuse OpenDesc so that the closing label matches the Close value.
                    return OpenDesc;
                }
            }
        }

        public override Int64 Timestamp
        {
            get { return rawTimestamp; }
        }

        public override String TimestampDesc
        {
            get
            {
                // Formats with the pattern the constructor chose for this interval;
                // FullTimestampDesc and DateDesc do the same with their own patterns.
                return DateTimeHelper.Format(dtTimestamp, timestampFormat);
            }
        }

        public override String FullTimestampDesc
        {
            get
            {
                return DateTimeHelper.Format(dtTimestamp, fullTimeStampFormat);
            }
        }

        public override String DateDesc
        {
            get
            {
                return DateTimeHelper.Format(dtTimestamp, dtFormat);
            }
        }

        /// <summary>
        /// Each Update method changes only its raw value, and Equals and GetHashCode read the
        /// prices, so a point should not be updated while it is a key in a hash-based collection.
        /// </summary>
        public override void UpdateHigh(double high)
        {
            this.rawHigh = high;
        }

        public override void UpdateLow(double low)
        {
            this.rawLow = low;
        }

        public override void UpdateOpen(double open)
        {
            this.rawOpen = open;
        }

        public override void UpdateClose(double close)
        {
            this.rawClose = close;
        }

        public override void UpdateVolume(long volume)
        {
            this.rawVolume = volume;
        }

        public override bool IsEqual(zalviVo.FXChartData otherData)
        {
            // Volume is not compared, and two missing prices compare equal, so a price of 0 on one
            // side matches -5 on the other.
            return (this.Timestamp == otherData.Timestamp
                                    && this.High == otherData.High
                                    && this.Low == otherData.Low
                                    && this.Open == otherData.Open
                                    && this.Close == otherData.Close);
        }

        public override bool Equals(Object obj)
        {
            // Accepts any FXChartData and not only this class, so a different subclass with
            // matching values compares equal.
            zalviVo.FXChartData otherData = obj as zalviVo.FXChartData;
            if (otherData != null)
            {
                return this.IsEqual(otherData);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The hash uses the same timestamp and filtered prices that Equals compares, so equal
        /// points give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 1;
            hash = 31 * hash + Timestamp.GetHashCode();
            hash = 31 * hash + Open.GetHashCode();
            hash = 31 * hash + High.GetHashCode();
            hash = 31 * hash + Low.GetHashCode();
            hash = 31 * hash + Close.GetHashCode();
            return hash;
        }

        public int GetNumberOfDecimal()
        {
            return format.NumberDecimalDigits;
        }

        public override String ToString()
        {
            // Gives the full timestamp followed by the formatted prices, for example
            // "<date>,O:1.235,H:1.240,L:1.230,C:1.238".
            return String.Format("{0},O:{1},H:{2},L:{3},C:{4}",
                                this.FullTimestampDesc,
                                this.OpenDesc,
                                this.HighDesc,
                                this.LowDesc,
                                this.CloseDesc);
        }
    }
}
