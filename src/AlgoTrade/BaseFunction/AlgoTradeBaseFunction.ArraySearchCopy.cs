/*
 * Provides the array built-ins of the base function class: binary search, range copy, element
 * comparison, freeing, filling with a value, and reading a per-array historical flag. Arrays are
 * taken as System.Array so any element type and rank is accepted, and ranks above one are
 * addressed by flattened element order. The reversedArray dictionary holds a bool flag per array
 * object; GetHistoricalData reads it, and ArrayCopy moves the entry when it replaces a destination
 * with a larger array. The three ArrayInitWithValue overloads share the private ArrayInitialize
 * helper for one-dimensional, possibly jagged, arrays.
 */
using System;
using System.Collections.Generic;
using AlgoTrade.Interface;
using static AlgoTrade.Program;
using System.Reflection;
using System.Linq;
using AlgoTrade.Helper;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.CSharp.RuntimeBinder;
using AlgoTrade.AlgoTradeWrapper;

namespace AlgoTrade.BaseFunction
{
    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {
        /// <summary>
        /// Searches part of array for value and returns the index from Array.BinarySearch
        /// unchanged, so a miss comes back as the negative bitwise complement of the insertion
        /// point. Missing count, start and direction default to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MInt ArrayBsearch(Array array /*[in/out]*/,
                                                                MDouble value /*[in]*/,
                                                                MInt? count = null /*[in]*/,
                                                                MInt? start = null /*[in]*/,
                                                                MInt? direction = null /*[in]*/)
        {
            int result;

            // optional
            // The number of array elements where an element determined by the start index is a first one.
            if (count == null)
                count = 0;

            if (start == null)
                start = 0;

            if (direction == null)
                direction = 0;

            // Any direction other than 0 or 1 stops here with 0.
            if (direction != 0 && direction != 1)
                return 0;

            // If the count is not given, consider all array of elements.
            int length = (count == 0) ? (int)(array.Length - start) : (int)count;
            // Direction 0 builds the comparer with -1 and direction 1 builds it with 1. Example:
            // with an array length of 10, start 3 and count omitted, length is 7 and indices 3 to
            // 9 are searched; with count 4, indices 3 to 6 are searched.
            result = Array.BinarySearch(array, (int)start, length, value, new SortJaggedArrayComparer((direction == 0) ? -1 : 1));

            // The index from BinarySearch is returned as is for either direction.
            return (MInt)result;
        }

        /// <summary>
        /// Copies first-dimension entries of src_array from src_start into dst_array at dst_start.
        /// dst_array is allocated or grown through the ref parameter, and the method returns the
        /// number of first-dimension entries copied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayCopy(ref Array dst_array,
                                     Array src_array,
                                     MInt? dst_start,
                                     MInt? src_start,
                                     MInt? count)
        {
            int copy_count;

            if (src_array == null)
                throw new Exception("src_array must be not null.");

            if (dst_array != null && dst_array.Rank != src_array.Rank)
                throw new Exception("The dimension level of dst_array and src_array must be same.");

            if (originalTimeseriesArray.Contains(dst_array))
                throw new Exception("OnCalculate parameters cannot be the destination array.");

            if (dst_array != null)
            {
                var dst_type = dst_array.GetType().GetElementType();
                var src_type = src_array.GetType().GetElementType();
                if (dst_type != src_type)
                    throw new Exception("The array element types of dst_array and src_array must be same.");
            }

            // optional

            if (dst_start == null)
                dst_start = 0;

            if (src_start == null)
                src_start = 0;

            // A missing, non-positive or too-large count becomes 0, which the next line reads as
            // copying everything from src_start to the end of the first dimension.
            if (count == null || count <= 0 || count > (src_array.GetLength(0) - src_start.Value))
                copy_count = 0;
            else
                copy_count = (int)count;

            int src_copy_count = copy_count == 0 ? src_array.GetLength(0) - (src_start.Value) : count.Value;
            // Example: a source first dimension of 5 with src_start 1 and count omitted gives
            // src_copy_count 4; with dst_start 2 the required size is 4 + 2 + 1 = 7.
            int new_array_size = (int)(src_copy_count + dst_start.Value + 1);

            // 목표 배열의 크기를 설정합니다.
            if (dst_array == null)
            {
                dst_array = AlgoTradeHelper.CreateArray(src_array, new_array_size);
            }
            else
            {
                var dst_previous_array = dst_array;

                // The destination only grows; an array that is already large enough is reused, and
                // entries outside the copied range keep their values.
                if (new_array_size > dst_array.GetLength(0))
                {
                    dst_array = AlgoTradeHelper.CreateArray(dst_previous_array, new_array_size);

                    // The flag read by GetHistoricalData is keyed by the array object, so it is
                    // moved to the new array and the old key is removed.
                    if (reversedArray.ContainsKey(dst_previous_array))
                    {
                        reversedArray.Add(dst_array, reversedArray[dst_previous_array]);
                        reversedArray.Remove(dst_previous_array);
                    }

                    // Old contents are carried over first, so the source range is then written on
                    // top of them.
                    Array.Copy(dst_previous_array, dst_array, dst_previous_array.Length);
                }
            }

            int copy_length;
            int src_index;
            int dst_index;

            // For multi-dimensional arrays, Array.Copy works on the flattened element order. Start
            // positions and length are therefore scaled by the element count of one first-dimension entry.
            if (src_array.Rank > 1)
            {
                // This is the product of the lengths of every dimension after the first, which is
                // how many flat elements one first-dimension entry spans; a [4,3,2] array gives 6.
                var src_element_count = Enumerable.Range(1, src_array.Rank - 1).Aggregate(1, (p, d) => p * src_array.GetLength(d));
                Array dst = dst_array;
                var dst_element_count = Enumerable.Range(1, dst.Rank - 1).Aggregate(1, (p, d) => p * dst.GetLength(d));

                copy_length = src_copy_count * src_element_count;
                src_index = (int)src_start.Value * src_element_count;
                dst_index = (int)dst_start.Value * dst_element_count;
            }
            else
            {
                copy_length = src_copy_count;
                src_index = (int)src_start.Value;
                dst_index = (int)dst_start.Value;
            }

            Array.Copy(src_array, src_index, dst_array, dst_index, copy_length);

            // The result counts first-dimension entries, not flattened elements.
            return src_copy_count;
        }

        /// <summary>
        /// Returns the first nonzero CompareTo result, or 0 if all compared pairs match. It returns
        /// -2 when element types differ, when the lengths differ and no count is given, or when
        /// count runs past either array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayCompare(Array array1,
                                         Array array2,
                                         MInt? start1,
                                         MInt? start2,
                                         MInt? count)
        {
            if (array1 == null || array2 == null)
                throw new Exception("array1 and array2 cannot be null.");

            // Types come from the first element of each array, not from the declared array type.
            var type1 = AlgoTradeHelper.GetFirstElementInArray(array1).GetType();
            var type2 = AlgoTradeHelper.GetFirstElementInArray(array2).GetType();

            if (type1 != type2)
                return -2;

            if (!type1.IsPrimitive && !type1.GetInterfaces().Contains(typeof(MValue)) ||
                !type2.IsPrimitive && !type2.GetInterfaces().Contains(typeof(MValue)))
                throw new Exception("array1 and array2 elements must be primitive or MValue types.");

            // optional

            if (start1 == null)
                start1 = 0;

            if (start2 == null)
                start2 = 0;

            List<object> values1 = null;
            List<object> values2 = null;
            int array1_count, array2_count;

            // One-dimensional arrays are converted once into value lists. Other ranks use their
            // total Length as the count and are read per element through a flattened index.
            if (array1.Rank == 1)
            {
                values1 = AlgoTradeHelper.ConvertArrayElementToValue(array1);
                array1_count = values1.Count();
            }
            else
            {
                array1_count = array1.Length;
            }

            if (array2.Rank == 1)
            {
                values2 = AlgoTradeHelper.ConvertArrayElementToValue(array2);
                array2_count = values2.Count();
            }
            else
            {
                array2_count = array2.Length;
            }

            // Without a positive count the whole arrays are compared, and this requires equal
            // element counts; 0 then marks that case.
            if (count == null || count <= 0)
            {
                if (array1_count != array2_count)
                    return -2;

                count = 0;
            }

            if (count > (array1_count - start1) || count > (array2_count - start2))
                return -2;

            // Example: with count omitted, 8 elements in each array and both starts 2, the loop
            // runs 6 times over indices 2 to 7.
            int end = (count == 0) ? (int)(array1_count - start1) : count.Value;

            for (int i = 0; i < end; i++)
            {
                int n1 = (int)(i + start1);
                int n2 = (int)(i + start2);

                dynamic v1, v2;

                if (values1 != null)
                    v1 = values1[n1];
                else
                    v1 = AlgoTradeHelper.GetValueByOneDimensionIndex(array1, n1);

                if (values2 != null)
                    v2 = values2[n2];
                else
                    v2 = AlgoTradeHelper.GetValueByOneDimensionIndex(array2, n2);

                // CompareTo is bound at run time on the element values, and its result is returned
                // as it is, not reduced to -1 or 1.
                int value_compare_result = (int)v1.CompareTo(v2);

                if (value_compare_result != 0)
                    return value_compare_result;
            }

            return 0;
        }

        /// <summary>
        /// Only the caller's variable is cleared through ref; the array object and any
        /// reversedArray entry for it are left as they were.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ArrayFree(ref Array array)
        {
            if (array != null)
                array = null;
        }

        /// <summary>
        /// Returns false for a null array or one with no reversedArray entry, and returns the
        /// stored flag otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool GetHistoricalData(Array array)
        {
            if (array == null)
                return false;

            if (reversedArray.ContainsKey(array) == false)
                return false;

            return reversedArray[array];
        }

        /// <summary>
        /// Writes value into every leaf of a one-dimensional, possibly jagged, array and returns
        /// how many slots were written.
        /// </summary>
        private static int ArrayInitialize(Array array, object value)
        {
            int filled = 0;
            // Filling starts at position 0 and spans the total element count reported for the
            // jagged structure; filled is passed by reference and its final value is returned.
            AlgoTradeHelper.InitJaggedArray(array, 0, AlgoTradeHelper.GetJaggedArrayTotalElements(array), value, ref filled);
            return filled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayInitWithValue(Array array, MDouble value)
        {
            // The target type is read from element 0, so the array needs at least one element.
            var element_type = array.GetValue(0).GetType();
            MDouble tmp = value;

            // AlgoTrade에서 배열에 들어가는 값은 MValue type이지만 구글링에서 쉽게 찾을 수 있는 ToArray 메서드 처럼 동적으로 배열에 넣는 방법을 이용해보기로 결정했다.
            if (element_type != typeof(MDouble))
                tmp = (dynamic)AlgoTradeHelper.DynamicCastTo((object)value, element_type, false);

            var count = 0;

            // Rank 0 or 1 hands the original value to ArrayInitialize; tmp, converted to the
            // element type, is used only by the flat-index loop for higher ranks.
            if (array.Rank <= 1)
            {
                count = ArrayInitialize(array, value);
            }
            else
            {
                while (count < array.Length)
                    array.SetValue(tmp, count++);
            }

            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayInitWithValue(Array array, MInt value)
        {
            var element_type = array.GetValue(0).GetType();
            MInt tmp = value;

            // This overload follows the same steps as the MDouble one, with MInt as the type that
            // needs no conversion.
            if (element_type != typeof(MInt))
                tmp = (dynamic)AlgoTradeHelper.DynamicCastTo((object)value, element_type, false);

            var count = 0;

            if (array.Rank <= 1)
            {
                count = ArrayInitialize(array, value);
            }
            else
            {
                while (count < array.Length)
                    array.SetValue(tmp, count++);
            }

            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt ArrayInitWithValue(Array array, MBool value)
        {
            var element_type = array.GetValue(0).GetType();
            MBool tmp = value;

            // This overload follows the same steps again, with MBool as the type that needs no
            // conversion.
            if (element_type != typeof(MBool))
                tmp = (dynamic)AlgoTradeHelper.DynamicCastTo((object)value, element_type, false);

            var count = 0;

            if (array.Rank <= 1)
            {
                count = ArrayInitialize(array, value);
            }
            else
            {
                while (count < array.Length)
                    array.SetValue(tmp, count++);
            }

            return count;
        }
    }
}
