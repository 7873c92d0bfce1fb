/*
 * Converts between colors and hex strings, converts between DateTime and Unix-epoch milliseconds,
 * and computes simple moving averages over chart bars. Both SMA overloads slide a window of
 * interval bars along the list and record null for any window that contains a null bar. The second
 * overload reads each bar's price through GetDataFromChartData. Colors round-trip because
 * GetHexStringFromColor always writes the "#AARRGGBB" form, which the parser reads as eight digits
 * once the '#' is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using pelraTro.Study;

namespace pelraTro.Util
{
    public class Helper
    {
        public static Color GetColorFromHexString(string hexValue)
        {
            // Every '#' is removed, so "#FF8000" becomes "FF8000"; a non-hex character makes
            // Convert.ToByte throw a FormatException.
            hexValue = hexValue.ToString().Replace("#", "");
            if (hexValue.Length == 8)
            {
                return Color.FromArgb(Convert.ToByte(hexValue.Substring(0, 2), 16),
                        Convert.ToByte(hexValue.Substring(2, 2), 16),
                        Convert.ToByte(hexValue.Substring(4, 2), 16),
                        Convert.ToByte(hexValue.Substring(6, 2), 16));
            }
            // Six digits are read as RGB with full alpha: "FF8000" gives A=255, R=255, G=128, B=0.
            if (hexValue.Length == 6)
            {
                return Color.FromArgb(255,
                        Convert.ToByte(hexValue.Substring(0, 2), 16),
                        Convert.ToByte(hexValue.Substring(2, 2), 16),
                        Convert.ToByte(hexValue.Substring(4, 2), 16));
            }
            // invalid hex string
            return Color.White;
        }

        public static string GetHexStringFromColor(Color color)
        {
            // Alpha is always written, so the result is nine characters, such as "#FF0080FF".
            string[] strArray = new string[5];
            strArray[0] = "#";
            strArray[1] = color.A.ToString("X2");
            strArray[2] = color.R.ToString("X2");
            strArray[3] = color.G.ToString("X2");
            strArray[4] = color.B.ToString("X2");
            return string.Concat(strArray);
        }

        public static long TimeMillis(DateTime datetime)
        {
            // The input is converted to UTC before the epoch is subtracted, and the cast truncates
            // fractional milliseconds toward zero.
            return (long)(datetime.ToUniversalTime() -
               new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds;
        }

        public static DateTime DateTimeFromTimeMillis(long timeMillis)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // The result is in local time, so an input of 0 yields the epoch as seen in the
            // machine's time zone.
            DateTime dt = epoch.AddMilliseconds(timeMillis).ToLocalTime();
            return dt;
        }

        public static List<double?> ComputeSMA(List<zalviVo.FXChartData> dataset, int interval)
        {
            List<double?> res = new List<double?>();

            // Produces Count - interval + 1 values, where entry i averages bars i through i +
            // interval - 1; with 5 bars and interval 3 that is 3 values, and there are none when
            // interval exceeds Count.
            for (int i = 0; i < (dataset.Count - interval + 1); i++)
            {
                bool bNullValue = true;
                double dataSum = 0;
                for(int j = 0; j < interval; j++)
                {
                    // A null bar anywhere in the window stops the sum, and that window's entry
                    // becomes null, so each result stays aligned with its window's start index.
                    if (dataset[i + j] == null)
                    {
                        bNullValue = false;
                        break;
                    }
                    // Only the Close price is averaged in this overload.
                    dataSum += dataset[i + j].Close.Value;
                }
                if(!bNullValue)
                {
                    res.Add(null);
                    continue;
                }

                dataSum /= interval;
                res.Add(dataSum);
            }

            return res;
        }

        public static List<double?> ComputeSMA(List<zalviVo.FXChartData> dataset, int interval, FXTAStudy.StudyCalculationPrice applied_price)
        {
            List<double?> res = new List<double?>();
            
            for (int i = 0; i < (dataset.Count - interval + 1); i++)
            {
                bool bNullValue = true;
                double dataSum = 0;
                for (int j = 0; j < interval; j++)
                {
                    zalviVo.FXChartData data = dataset[i + j];
                    if(data == null)
                    {
                        bNullValue = false;
                        break;
                    }

                    // The window logic matches the other overload, but each bar contributes the
                    // price selected by applied_price.
                    dataSum += GetDataFromChartData(data, applied_price);
                }
                if (!bNullValue)
                {
                    res.Add(null);
                    continue;
                }

                dataSum /= interval;
                res.Add(dataSum);
            }

            return res;
        }

        public static double GetDataFromChartData(zalviVo.FXChartData dataitem, FXTAStudy.StudyCalculationPrice applied_price)
        {
            double result = 0;
            // Derived prices for H=12, L=4, C=10: weighted counts Close twice, (12+4+10+10)/4 = 9;
            // median is (12+4)/2 = 8; typical is (12+4+10)/3 ≈ 8.67.
            switch (applied_price)
            {
                case FXTAStudy.StudyCalculationPrice.OPEN:
                    result = (double)dataitem.Open;
                    break;
                case FXTAStudy.StudyCalculationPrice.HIGH:
                    result = (double)dataitem.High;
                    break;
                case FXTAStudy.StudyCalculationPrice.LOW:
                    result = (double)dataitem.Low;
                    break;
                case FXTAStudy.StudyCalculationPrice.CLOSE:
                    result = (double)dataitem.Close;
                    break;
                case FXTAStudy.StudyCalculationPrice.WEIGHTED:
                    result = ((double)dataitem.High + (double)dataitem.Low + (double)dataitem.Close + (double)dataitem.Close) / 4;  
                    break;
                case FXTAStudy.StudyCalculationPrice.MEDIAN:
                    result = ((double)dataitem.High + (double)dataitem.Low) / 2;
                    break;
                case FXTAStudy.StudyCalculationPrice.TYPICAL:
                    result = ((double)dataitem.High + (double)dataitem.Low + (double)dataitem.Close) / 3;
                    break;
                // Any unlisted price kind leaves the result at 0.
                default:
                    break;
            }
            return result;
        }
    }
}
