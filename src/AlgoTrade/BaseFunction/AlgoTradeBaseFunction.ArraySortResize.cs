/*
 * Array utilities for the trading function base class fill, search, measure, resize and sort
 * arrays, plus a small store of last trade and execution errors. Some methods share the
 * per-instance state originalTimeseriesArray and reversedArray. Arrays in originalTimeseriesArray
 * are reported as historical order and cannot be resized. reversedArray records, per
 * one-dimensional array, whether ArrangeHistoricalDataOrder last left it reversed, and ArrayResize
 * carries that record over to the replacement array. Search and sort methods compare elements
 * dynamically or as doubles, so they work on any numeric element type.
 */
namespace AlgoTrade.BaseFunction
{
    using AlgoTrade.Helper;
    using AlgoTrade.Interface;
    using System;
    using static AlgoTrade.Program;
    using System.Collections;
    using System.Runtime.CompilerServices;

    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {
        #region Method ArrayFill

        /// <summary>
        /// Sets passed value to each array element in the specified range.
        /// </summary>
        /// <param name="array">
        /// Memory area.
        /// </param>
        /// <param name="start">
        /// Start index of the memory area.
        /// </param>
        /// <param name="count">
        /// Number of the elements to be filled.
        /// </param>
        /// <param name="value">
        /// Value to be filled.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ArrayFill(Array array, MInt start, MInt count, Object value)
        {
            // Throws rather than returning a status; the range check that follows also throws, so
            // a caller learns about a bad range only through an exception.
            if (array == null)
                throw new Exception("array must not be null.");
            // start + count is the exclusive end of the fill, counted in total elements across all
            // dimensions.
            int total = (int)(start + count);
            if (array.Length < total)
                throw new Exception("array out of range.");
            if (array.Rank > 1)
            {
                for (int i = start; i < total; i++)
                {
                    // Converts the flat position i into one index per dimension, with the last
                    // dimension varying fastest; for a 2x3 array, i = 4 gives 4 % 3 = 1, rest 1,
                    // then 1 % 2 = 1, so element [1,1].
                    int[] idx = new int[array.Rank];
                    int rest = i;
                    for (int d = array.Rank - 1; d >= 0; d--)
                    {
                        idx[d] = rest % array.GetLength(d);
                        rest /= array.GetLength(d);
                    }
                    array.SetValue(value, idx);
                }
            }
            else
            {
                // One-dimensional arrays, including jagged ones, go to the helper, which takes a
                // running counter by reference starting at zero.
                int filled = 0;
                AlgoTradeHelper.InitJaggedArray(array, start, count, value, ref filled);
            }
        }
        #endregion

        #region Method IsDynamicSizeArray

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool IsDynamicSizeArray(Array array)
        {
            // Reports every array as fixed size, whatever it is passed.
            return false;
        }
        #endregion

        #region Method IsHistoricalDataOrder

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool IsHistoricalDataOrder(Array array)
        {
            // True only for a non-empty array that is one of the arrays held in
            // originalTimeseriesArray.
            if (array == null || array.Length == 0)
                return false;
            else
                return this.originalTimeseriesArray.Contains(array);
        }
        #endregion

        #region Method ArrayIndexOfMax

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayIndexOfMax(Array array, MInt? count, MInt? start)
        {
            if (array == null || array.Length == 0)
                return -1;
            // A null or zero count scans from start to the end of the array; otherwise exactly
            // count elements are scanned.
            int total;
            // With no count, the whole array from start is scanned.
            if (count == null)
                total = array.Length - (int)(start ?? 0);
            else if (count < 0)
                return false;
            else
                total = (count == 0 || count == null) ? array.Length - (start == null ? 0 : (int)start.Value) : count.Value;
            if (start == null)
                start = 0;
            int idx = (int)start.Value;
            dynamic max = array.GetValue((int)start.Value);
            // The strict greater-than keeps the first of equal maxima, so [3,7,7,2] from start 0
            // gives index 1.
            for (int i = 1; i < total; i++)
                if ((dynamic)array.GetValue((int)(start.Value + i)) > max)
                {
                    idx = (int)(start.Value + i);
                    max = array.GetValue((int)(start.Value + i));
                }
            return idx;
        }
        #endregion

        #region Method ArrayIndexOfMin

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayIndexOfMin(Array array, MInt? count, MInt? start)
        {
            if (array == null || array.Length == 0)
                return -1;
            // A null or zero count scans from start to the end of the array; otherwise exactly
            // count elements are scanned.
            int total;
            // With no count, the whole array from start is scanned.
            if (count == null)
                total = array.Length - (int)(start ?? 0);
            else if (count < 0)
                return false;
            else
                total = (count == 0 || count == null) ? array.Length - (start == null ? 0 : (int)start.Value) : count.Value;
            if (start == null)
                start = 0;
            int idx = (int)start.Value;
            dynamic max = array.GetValue((int)start.Value);
            // The strict less-than keeps the first of equal minima, so [5,1,1,4] from start 0
            // gives index 1.
            for (int i = 1; i < total; i++)
                if ((dynamic)array.GetValue((int)(start.Value + i)) < max)
                {
                    idx = (int)(start.Value + i);
                    max = array.GetValue((int)(start.Value + i));
                }
            return idx;
        }
        #endregion

        #region Method ArrayLengthAtDimension

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayLengthAtDimension(Array array, MInt rank_index)
        {
            // Returns 0 for a null array and for a rank_index at or beyond the array's rank.
            if (array == null || array.Rank <= rank_index)
                return 0;
            return array.GetLength((int)rank_index);
        }
        #endregion

        #region Method ArrayResize

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayResize(ref Array array, MInt new_size, MInt? reserve_size)
        {
            // A negative size yields -1 and leaves the array untouched.
            if (new_size < 0 || new_size > int.MaxValue)
                return -1;
            // Arrays in originalTimeseriesArray cannot be replaced, so resizing one throws.
            if (this.originalTimeseriesArray.Contains(array))
                throw new Exception("OnCalculate parameters cannot be resized.");
            // Only the first dimension's length decides whether a new array is built; if it
            // already matches, the same array is kept.
            if (array.GetLength(0) != new_size)
            {
                Array la = array;
                if (this.reversedArray.ContainsKey(array))
                {
                    // The caller's reference is replaced with a new array, and the smaller of the
                    // two total lengths is copied flat from the start.
                    array = AlgoTradeHelper.CreateArray(array, new_size);
                    Array.Copy(la, array, Math.Min(la.Length, array.Length));
                    // The reversed-order flag is moved onto the new array so later
                    // ArrangeHistoricalDataOrder calls still know its state.
                    this.reversedArray.Add(array, this.reversedArray[la]);
                    this.reversedArray.Remove(la);
                }
                else
                {
                    array = AlgoTradeHelper.CreateArray(array, new_size);
                    Array.Copy(la, array, Math.Min(la.Length, array.Length));
                }
            }
            // Returns the first-dimension length.
            return array.GetLength(0);
        }
        #endregion

        #region Method ArrayLength

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayLength(Array array)
        {
            int length = 0;
            // Counts leaf elements only: each nested array adds its own count recursively, so a
            // jagged array {{1,2},{3}} gives 3.
            foreach (var item in array)
            {
                Array l = item as Array;
                if (l == null)
                    length++;
                else
                    length += (int)this.ArrayLength(l);
            }
            return length;
        }

        #endregion

        #region Method ArraySort

        /// <summary>
        /// Compares elements as doubles; direction 1 negates the result for descending order, and
        /// any other value gives ascending order.
        /// </summary>
        class SortJaggedArrayComparer : IComparer
        {
            int direction;
            public SortJaggedArrayComparer(int direction)
            {
                this.direction = direction;
            }
            public virtual int Compare(Object x, Object y)
            {
                try
                {
                    if (this.direction == 1)
                        return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y)) * -1;
                    else
                        return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y));
                }
                catch (Exception exCompare)
                {
                    throw exCompare;
                }
            }
        }

        private static void ReverseRows(Array array, int start, int count)
        {
            // rowSize is the number of elements per first-dimension row, e.g. a 4x3 array gives 3.
            int rowSize = array.Length / array.GetLength(0);
            // The copy is read from, so rows already written into array are never read back as a
            // source.
            Array copy = (Array)array.Clone();
            for (int i = 0; i < count; i++)
                Array.Copy(copy, (start + i) * rowSize, array, (start + count - 1 - i) * rowSize, rowSize);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool ArraySort(Array array, MInt? count, MInt? start, MInt? direction)
        {
            if (array == null || array.Length == 0)
                return false;
            try
            {
                // Only the first element is checked, and a value that cannot become a double stops
                // the sort with an exception.
                Convert.ToDouble(AlgoTradeHelper.GetFirstElementInArray(array));
            }
            catch (Exception)
            {
                throw new Exception("Array element type must be numeric.");
            }
            // start must lie within the first dimension; a negative or too large start returns
            // false without sorting.
            if (null == start)
                start = 0;
            else if (start < 0 || start >= array.GetLength(0))
                return false;
            if (null == count)
                count = 0;
            else if (count < 0)
                return false;
            if (null == direction)
                direction = 0;
            // A count of 0 sorts from start to the end of the first dimension, e.g. length 10 and
            // start 3 gives 7 elements, so end is 9; a non-zero count
            // must fit, e.g. start 3 and count 4 sorts indices 3 to 6.
            int sortedArrayCount = (count == 0 || count == null) ? array.GetLength(0) - (int)start.Value : count.Value;
            int end = (int)(start.Value + sortedArrayCount - 1);
            if (end >= array.Length)
                return false;
            // Direction 0 sorts ascending and 1 descending; any other value leaves the array
            // unchanged but still returns true.
            switch ((int)direction.Value)
            {
                case 0:
                    // Multi-dimensional arrays are ordered by rows through the helper, over rows
                    // start to end inclusive.
                    if (array.Rank > 1)
                        AlgoTradeHelper.QuickSortFirstElement(array, (int)start.Value, end);
                    else
                        Array.Sort(array, (int)start.Value, sortedArrayCount,
                            new SortJaggedArrayComparer(-1));
                    break;
                case 1:
                    if (array.Rank > 1)
                    {
                        AlgoTradeHelper.QuickSortFirstElement(array, (int)start.Value, end);
                        // For descending order the rows the helper ordered are reversed as a block
                        // of sortedArrayCount rows.
                        ReverseRows(array, (int)start.Value, sortedArrayCount);
                    }
                    else
                        Array.Sort(array, (int)start.Value, sortedArrayCount,
                            new SortJaggedArrayComparer(1));
                    break;
            }
            return true;
        }
        #endregion

        #region Method ArrangeHistoricalDataOrder

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool ArrangeHistoricalDataOrder(Array array, MBool flag)
        {
            try
            {
                if (array == null)
                    return false;
                // Only one-dimensional arrays are handled; multi-dimensional ones return false.
                if (array.Rank > 1)
                    return false;
                if (this.reversedArray.ContainsKey(array))
                {
                    // The array is reversed only when the requested flag differs from the stored
                    // one, so repeating the same flag leaves it unchanged.
                    bool firstFlag = this.reversedArray[array];
                    if (firstFlag != flag.csBool)
                    {
                        Array.Reverse(array);
                        this.reversedArray[array] = flag.csBool;
                    }
                }
                else
                {
                    // On the first call for an array, it is reversed only when flag is true, and
                    // the flag is then recorded.
                    if (flag)
                        Array.Reverse(array);
                    this.reversedArray.Add(array, flag.csBool);
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception during reversal or bookkeeping is reported as false.
                return false;
            }

        }
        #endregion

        #region Method ArrayDimension

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayDimension(Array array)
        {
            // A null array reports 0 dimensions.
            if (array == null)
                return 0;
            return array.Rank;
        }
        #endregion

        #region Method GetLastTradeError
        /// <summary>
        /// Get an error while working with trade functions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt GetLastTradeError()
        {
            // Reading the code does not clear it; only ResetLastTradeError or a new
            // SetLastTradeError changes it.
            return _LastTradeError;
        }
        #endregion

        #region Method GetLastTradeErrorMessage
        /// <summary>
        /// Get an error message while working with trade functions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MString GetLastTradeErrorMessage()
        {
            return _LastTradeErrorMessage;
        }
        #endregion

        #region Method SetLastTradeError
        /// <summary>
        /// Set an error while working with trade functions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void SetLastTradeError(int nLastTradeError, string sLastTradeErrorMessage)
        {
            // Code and message are stored together so GetLastTradeError and
            // GetLastTradeErrorMessage describe the same failure.
            _LastTradeError = nLastTradeError;
            _LastTradeErrorMessage = sLastTradeErrorMessage;
        }
        #endregion

        #region Method ResetLastTradeError
        /// <summary>
        /// Reset the error of the trade functions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ResetLastTradeError()
        {
            _LastTradeError = (int)0;
            _LastTradeErrorMessage = "";
        }
        #endregion

        #region Method GetLastExecuteError
        /// <summary>
        /// Get the last execution error and clear it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt GetLastExecuteError()
        {
            // Unlike the trade error, the execution error is cleared after it is read, so a second
            // call returns 0 until a new error is set.
            int value = _LastError;
            _LastError = 0;
            return value;
        }
        #endregion
    }
}
