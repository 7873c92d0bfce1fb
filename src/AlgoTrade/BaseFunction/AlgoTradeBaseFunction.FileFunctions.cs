/*
 * Wraps file seeks, reads, writes, flushes, closes and deletes done through mql4File, plus one
 * chart-object call, for callers that check an error code instead of catching exceptions. Each
 * file wrapper makes its call inside a try block. On success it stores 0 in the shared _LastError
 * and passes the result on. On any exception it stores 4100 and returns false, 0, a default value
 * or an empty string. Because each completed call overwrites _LastError, a caller must read it
 * before making the next call here, while FileDelete and CreateChartGraphic set their own codes
 * from checks of their own.
 */
using AlgoTrade.Interface;
using AlgoTrade.Helper;
using static AlgoTrade.Program;
using System;
using System.Linq;
using System.IO;

namespace AlgoTrade.BaseFunction
{
    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {
        /// <summary>
        /// Maps the script's origin code to SeekOrigin: 0 is Begin, 1 is Current and 2 is End. Any
        /// other value throws before the try block, so it propagates to the caller and _LastError
        /// is left as the previous call set it.
        /// </summary>
        public virtual MBool FileSeek(MInt handle, MInt offset, MInt origin)
        {
            // Left unassigned here; each branch below either assigns it or throws, so it is always
            // set before the try block uses it.
            SeekOrigin seekOrigin;
            // Example: origin 2 selects SeekOrigin.End, so the offset is applied relative to the
            // end of the file rather than the start.
            if (origin == 0)
            {
                seekOrigin = SeekOrigin.Begin;
            }
            else if (origin == 1)
            {
                seekOrigin = SeekOrigin.Current;
            }
            else if (origin == 2)
            {
                seekOrigin = SeekOrigin.End;
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                // The return is fixed at true once this call finishes, and only an exception from
                // it turns the result into false.
                mql4File.FileSeek(handle, offset, seekOrigin);
                _LastError = 0;
                return true;
            }
            catch (Exception)
            {
                _LastError = 4100;
                return false;
            }
        }

        /// <summary>
        /// Returns the element count that mql4File reports. A failure also returns 0, so a read of
        /// zero elements and a failed read differ only in _LastError.
        /// </summary>
        public virtual MInt FileReadToArray(MInt handle, Array array, MInt start, MInt count)
        {
            try
            {
                var size = mql4File.FileReadToArray(handle, array, start, count);
                _LastError = 0;
                return size;
            }
            catch (Exception)
            {
                _LastError = 4100;
                return 0;
            }
        }

        /// <summary>
        /// A binary read whose size argument is passed through unchanged. On failure it returns
        /// default(MDouble), so _LastError is the only way to tell a failure apart from a real
        /// read.
        /// </summary>
        public virtual MDouble FileReadDouble(MInt handle, MInt size)
        {
            try
            {
                double value = mql4File.FileReadDouble(handle, size);
                _LastError = 0;
                return value;
            }
            catch (Exception)
            {
                _LastError = 4100;
                return default(MDouble);
            }
        }

        /// <summary>
        /// Behaves like FileReadDouble but for integers: size is forwarded as given, and
        /// default(MInt) is returned on failure.
        /// </summary>
        public virtual MInt FileReadInt(MInt handle, MInt size)
        {
            try
            {
                int value = mql4File.FileReadInt(handle, size);
                _LastError = 0;
                return value;
            }
            catch (Exception)
            {
                _LastError = 4100;
                return default(MInt);
            }
        }

        /// <summary>
        /// This is the CSV read. It reads up to the delimiter, unlike the binary FileReadDouble
        /// above.
        /// </summary>
        public virtual MDouble FileCSVReadDouble(MInt handle)
        {
            try
            {
                double ret = mql4File.FileCSVReadDouble(handle);
                _LastError = 0;
                return ret;
            }
            catch (Exception)
            {
                _LastError = 4100;
                return default(MDouble);
            }
        }

        /// <summary>
        /// Returns "" on failure, which looks the same as reading an empty string, so callers must
        /// check _LastError to tell them apart.
        /// </summary>
        public virtual MString FileReadString(MInt handle, MInt length)
        {
            try
            {
                string str = mql4File.FileReadString(handle, length);
                _LastError = 0;
                return str;
            }
            catch (Exception e)
            {
                _LastError = 4100;
                return "";
            }
        }

        /// <summary>
        /// A failure yields false, the same as "not at end of line", so a read loop should check
        /// _LastError as well as the result.
        /// </summary>
        public virtual MBool FileIsEndOfLine(MInt handle)
        {
            try
            {
                bool isEndOfLine = mql4File.FileIsEndOfLine(handle);
                _LastError = 0;
                return isEndOfLine;
            }
            catch (Exception e)
            {
                _LastError = 4100;
                return false;
            }
        }

        /// <summary>
        /// A loop that runs until this returns true must also check _LastError, because a failing
        /// handle returns false on every call.
        /// </summary>
        public virtual MBool FileIsEndOfFile(MInt handle)
        {
            try
            {
                bool isEndOfFile = mql4File.FileIsEndOfFile(handle);
                _LastError = 0;
                return isEndOfFile;
            }
            catch (Exception e)
            {
                _LastError = 4100;
                return false;
            }
        }

        public virtual MInt FileWriteToCSV(MInt handle, params MString[] strings)
        {
            try
            {
                // Each MString is cast to string before the call. With no strings passed, params
                // supplies an empty array, which is forwarded as is.
                int written = mql4File.FileWriteToCSV(handle, strings.Select(s => (string)s).ToArray());
                _LastError = 0;
                return written;
            }
            catch (Exception e)
            {
                _LastError = 4100;
                return 0;
            }
        }

        /// <summary>
        /// Returns the count that mql4File reports as written, or 0 on failure, which matches a
        /// write of nothing.
        /// </summary>
        public virtual MInt FileWriteArray(MInt handle, Array array, MInt start, MInt count)
        {
            try
            {
                var size = mql4File.FileWriteArray(handle, array, start, count);
                _LastError = 0;
                return size;
            }
            catch (Exception)
            {
                _LastError = 4100;
                return 0;
            }
        }

        public virtual MInt FileWriteDouble(MInt handle, MDouble value, MInt size)
        {
            try
            {
                // The name size2 keeps the written count apart from the size parameter that
                // chooses the binary width.
                var size2 = mql4File.FileWriteDouble(handle, value, size);
                _LastError = 0;
                return size2;
            }
            catch (Exception)
            {
                _LastError = 4100;
                return 0;
            }
        }

        public virtual MInt FileWriteInt(MInt handle, MInt value, MInt size)
        {
            try
            {
                var size2 = mql4File.FileWriteInt(handle, value, size);
                _LastError = 0;
                return size2;
            }
            catch (Exception)
            {
                _LastError = 4100;
                return 0;
            }
        }

        /// <summary>
        /// length is forwarded with the value. The return is what mql4File reports as written, or 0
        /// if any exception occurs.
        /// </summary>
        public virtual MInt FileWriteString(MInt handle, MString value, MInt length)
        {
            try
            {
                var size = mql4File.FileWriteString(handle, value, length);
                _LastError = 0;
                return size;
            }
            catch (Exception)
            {
                _LastError = 4100;
                return 0;
            }
        }
        /// <summary>
        /// Returns nothing, so _LastError is the only sign of whether the flush succeeded.
        /// </summary>
        public virtual void FileFlush(MInt handle)
        {
            try
            {
                mql4File.FileFlush(handle);
                _LastError = 0;
            }
            catch (Exception)
            {
                _LastError = 4100;
            }
        }

        /// <summary>
        /// Like FileFlush, the outcome is visible only through _LastError.
        /// </summary>
        public virtual void FileClose(MInt handle)
        {
            try
            {
                mql4File.FileClose(handle);
                _LastError = 0;
            }
            catch (Exception)
            {
                _LastError = 4100;
            }
        }

        public virtual void FileDelete(MString filename)
        {

            // Compares the whole name with the path of AlgoTradeFile.historyDirectory, so only that
            // exact string is refused with 4101. Any other spelling of the same path goes on to
            // mql4File.FileDelete.
            if ((string)filename == AlgoTradeFile.historyDirectory.FullName)
            {
                // No delete is attempted on this path.
                _LastError = 4101;
            }
            else
            {
                try
                {
                    mql4File.FileDelete(filename);
                    _LastError = 0;
                }
                catch (Exception)
                {
                    _LastError = 4100;
                }
            }
        }

        /// <summary>
        /// Takes thirty time and price anchor pairs and forwards all of them. Each time is passed
        /// as its csDatetime and each price is cast to double, while the object type is first
        /// mapped through AlgoTradeHelper.MQLObjectTypeToIFXChartObjectType.
        /// </summary>
        public virtual MBool CreateChartGraphic(MInt chartID, MString name, MInt type, MInt window, MDateTime time1, MDouble price1, MDateTime time2, MDouble price2, MDateTime time3, MDouble price3, MDateTime time4, MDouble price4, MDateTime time5, MDouble price5, MDateTime time6, MDouble price6, MDateTime time7, MDouble price7, MDateTime time8, MDouble price8, MDateTime time9, MDouble price9, MDateTime time10, MDouble price10, MDateTime time11, MDouble price11, MDateTime time12, MDouble price12, MDateTime time13, MDouble price13, MDateTime time14, MDouble price14, MDateTime time15, MDouble price15, MDateTime time16, MDouble price16, MDateTime time17, MDouble price17, MDateTime time18, MDouble price18, MDateTime time19, MDouble price19, MDateTime time20, MDouble price20, MDateTime time21, MDouble price21, MDateTime time22, MDouble price22, MDateTime time23, MDouble price23, MDateTime time24, MDouble price24, MDateTime time25, MDouble price25, MDateTime time26, MDouble price26, MDateTime time27, MDouble price27, MDateTime time28, MDouble price28, MDateTime time29, MDouble price29, MDateTime time30, MDouble price30)
        {
            bool chart = Chart.CreateChartGraphic((string)name, AlgoTradeHelper.MQLObjectTypeToIFXChartObjectType((int)type), window, time1.csDatetime, (double)price1,
                time2.csDatetime, (double)price2, time3.csDatetime, (double)price3, time4.csDatetime, (double)price4, time5.csDatetime, (double)price5,
                time6.csDatetime, (double)price6, time7.csDatetime, (double)price7, time8.csDatetime, (double)price8, time9.csDatetime, (double)price9,
                time10.csDatetime, (double)price10, time11.csDatetime, (double)price11, time12.csDatetime, (double)price12, time13.csDatetime, (double)price13,
                time14.csDatetime, (double)price14, time15.csDatetime, (double)price15, time16.csDatetime, (double)price16, time17.csDatetime, (double)price17,
                time18.csDatetime, (double)price18, time19.csDatetime, (double)price19, time20.csDatetime, (double)price20, time21.csDatetime, (double)price21,
                time22.csDatetime, (double)price22, time23.csDatetime, (double)price23, time24.csDatetime, (double)price24, time25.csDatetime, (double)price25,
                time26.csDatetime, (double)price26, time27.csDatetime, (double)price27, time28.csDatetime, (double)price28, time29.csDatetime, (double)price29,
                time30.csDatetime, (double)price30, null, null, true);
            // Success is read from the returned bool, and false records code 3. Nothing here
            // catches exceptions, so any exception thrown by Chart.CreateChartGraphic reaches the
            // caller with _LastError unchanged.
            if (chart)
            {
                _LastError = 0;
            }
            else
            {
                _LastError = 3;
            }
            return chart;
        }
    }
}
