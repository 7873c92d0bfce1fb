/*
 * Exposes chart-graphic operations (removing, finding, reading, moving, editing and counting named
 * graphics) by forwarding each call to the shared Chart object and returning its result unchanged.
 * Each method also writes the shared _LastError field: S_OK when the result passes that method's
 * success test, otherwise error code 3. The success test depends on the result type: true for
 * booleans, a non-null, non-empty value for strings, and a number at or above a threshold for
 * counts, indexes and prices. _LastError is overwritten on every call, so it only describes the
 * most recent wrapper invoked.
 */
using System.Linq;

using belriNo;
using System.Drawing;
using teldaRex;
using AlgoTrade.Interface;
using static AlgoTrade.Program;

using System.Runtime.CompilerServices;

namespace AlgoTrade.BaseFunction
{
    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool RemoveChartGraphic(MInt chartID, MString name)
        {
            // The boolean from Chart decides both the return value and _LastError, so a false
            // result leaves error code 3 for the caller to read afterwards.
            bool result = Chart.RemoveChartGraphic(name);

            if (result)
            {
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            }
            else
            {
                _LastError = 3;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool RemoveChartGraphic(MString name)
        {
            // Uses the same success rule as the overload above: Chart's boolean is returned as is,
            // and false sets error code 3.
            bool result = Chart.RemoveChartGraphic(name);

            if (result)
            {
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            }
            else
            {
                _LastError = 3;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MString GetChartGraphicDesc(MString name)
        {
            string ret = Chart.GetChartGraphicDesc(name);

            // Null and empty strings both count as failure, so an empty description is still
            // returned but sets error code 3.
            if (ret != null && ret.Length > 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt FindChartGraphic(MInt chartID, MString name)
        {
            int ret = Chart.FindChartGraphic(name);
            // Any non-negative position, including 0, counts as found here.
            if (ret < 0)
                _LastError = 3;
            else
                _LastError = (int)COMMON.ERROR_CODE.S_OK;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt FindChartGraphic(MString name)
        {
            int ret = Chart.FindChartGraphic(name);
            if (ret > 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MDouble GetChartGraphic(MString name, MInt index)
        {
            double ret = Chart.GetChartGraphic(name, index);

            // A negative value is treated as failure but is still returned, so callers must check
            // its sign or _LastError to tell an error from a real value.
            if (ret >= 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

                return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MString GetChartGraphicFiboDesc(MString name, MInt index)
        {
            string ret = Chart.GetChartGraphicFiboDesc(name, index);

            if (ret != null && ret.Length > 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt GetChartGraphicBarIndexByPrice(MString name, MDouble value)
        {
            // A negative bar index signals failure, while 0 and above are accepted, so bar 0 is
            // reported as a success.
            int ret = Chart.GetChartGraphicBarIndexByPrice(name, value);
            if (ret >= 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        /// <summary>
        /// Get the price with bar start
        /// </summary>
        /// <param name="name">name of chart graphic</param>
        /// <param name="shift">from which bar, 0 - current bar</param>
        /// <returns>double value of price</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MDouble GetChartGraphicPriceByBarIndex(MString name, MInt shift)
        {
            double ret = Chart.GetChartGraphicPriceByBarIndex(name, shift);
            // Only a price below zero counts as failure, so a price of exactly 0 still sets S_OK.
            if (ret >= 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool MoveChartGraphic(MInt chartID, MString name, MInt point, MDateTime time, MDouble price)
        {
            // The MDateTime is unwrapped to a .NET DateTime through csDatetime before it reaches
            // Chart, which takes the plain type.
            bool ret = Chart.MoveChartGraphic(name, point, time.csDatetime, price);

            if (ret)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool MoveChartGraphic(MString name, MInt point, MDateTime time, MDouble price) 
        {
            // The date is unwrapped the same way as in the overload above, and the result is
            // tested as a plain boolean.
            bool ret = Chart.MoveChartGraphic(name, point, time.csDatetime, price);

            if(ret)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MString GetChartGraphicName(MInt index)
        {
            // The index goes straight to Chart, and a null or empty name coming back sets error
            // code 3.
            string ret = Chart.GetChartGraphicName(index);

            if (ret != null && ret.Length > 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt RemoveAllChartGraphic(MInt chartID, MInt window, MInt type)
        {
            int ret = Chart.RemoveAllChartGraphic(window, type);

            // Zero is accepted as success, so a call that removes nothing still sets S_OK; only a
            // negative result sets error code 3.
            if (ret >= 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt RemoveAllChartGraphic(MInt window, MInt type)
        {
            int ret = Chart.RemoveAllChartGraphic(window, type);

            if (ret >= 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MInt RemoveAllChartGraphic(MInt chartID, MString prefix, MInt window, MInt type)
        {
            // The prefix goes to Chart together with window and type, and the result is checked
            // with the same non-negative rule as the other removal overloads.
            int ret = Chart.RemoveAllChartGraphic(prefix, window, type);
            if (ret >= 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool SetChartGraphicAttr(MString name, MInt index, MDouble value)
        {
            bool ret = Chart.SetChartGraphicAttr(name, index, value);
            if (ret)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual MBool SetChartGraphicFiboDesc(MString name, MInt index, MString text)
        {
            bool ret = Chart.SetChartGraphicFiboDesc(name, index, text);
            if (ret)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        virtual public MBool SetChartGraphicText(MString name, MString text, MInt fontSize, MString font, MColor textColor)
        {
            // MColor is cast explicitly to System.Drawing.Color because Chart takes the drawing
            // colour type.
            bool ret = Chart.SetChartGraphicText(name, text, fontSize, font, (Color)textColor);
            if (ret)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }


        /// <summary>
        /// Get the count of chart graphic
        /// </summary>
        /// <param name="chartID">chart id</param>
        /// <param name="subWindow">sub window index</param>
        /// <param name="type">type of chart graphic</param>
        /// <returns>the count of chart graphic in sub window</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        virtual public MInt GetChartGraphicCount(MInt chartID, MInt subWindow, MInt type)
        {
            // Starting at -1 means that any argument combination not matched below, such as a
            // negative type, skips every ObjectsTotal call and ends with error code 3 and a result
            // of -1.
            int ret = -1;
            // Three cases are handled. A subWindow of 0 or less with type 0 calls the no-argument
            // ObjectsTotal. A subWindow of 0 or less with a positive type counts that type. A
            // positive subWindow with type 0 or above counts by window and type, so subWindow 2
            // with type 0 calls ObjectsTotal(2, 0).
            if (subWindow <= 0 && type == 0)
            {
                ret = Chart.ObjectsTotal();
            }
            else if (subWindow <= 0 && type > 0)
            {
                ret = Chart.ObjectsTotal((int)type);
            }
            else if (subWindow > 0 && (type > 0 || type == 0))
            {
                ret = Chart.ObjectsTotal(subWindow, (int)type);
            }
            if (ret >= 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        virtual public MInt GetChartGraphicCount(MInt type)
        {
            // Unlike the longer overload, this one does not check the range of type, so a negative
            // type goes straight to Chart, and only the sign of the result decides _LastError.
            int ret = Chart.ObjectsTotal((int)type);

            if (ret >= 0)
                _LastError = (int)COMMON.ERROR_CODE.S_OK;
            else
                _LastError = 3;

            return ret;
        }
    }
}
