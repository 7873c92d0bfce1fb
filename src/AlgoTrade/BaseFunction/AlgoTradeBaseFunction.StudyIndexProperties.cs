/*
 * Passes indicator-buffer, level and study property settings from the script-facing API on to
 * CustomIndicator. Every method first checks bApplyCustomIndicator and, when it is false, does
 * nothing or returns false. Per-buffer setters also require
 * pelraTro.Study.FXTAStudyCustom.CheckWhetherIndexAllowcation to accept the index.
 * SetStudyBufferSize and SetIndexBuffer share m_resultSetList: the first grows or trims the list
 * to the buffer count, and the second fills one slot with a new array, so an index past slot 0 can
 * be bound only after the list has been grown. The SetStudy* overloads map numeric property ids to
 * CustomIndicator calls through a switch and return true only for ids they handle.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using zalviVo;

namespace AlgoTrade.BaseFunction
{
    public abstract partial class AlgoTradeBaseFunction : AlgoTrade.Interface.IAlgoTradeFunction
    {
        /// <summary>
        /// Every rejected path sets array to null and returns false, because the out parameter must
        /// be assigned. An index is accepted if the allocation check passes, or if it is
        /// non-negative once bIndicatorBuffersSet is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Program.MBool SetIndexBuffer(Program.MInt index, out Program.MDouble[] array)
        {
            if (bApplyCustomIndicator == false)
            {
                array = null;
                return false;
            }

            if (CustomIndicator != null
                && (pelraTro.Study.FXTAStudyCustom.CheckWhetherIndexAllowcation(index.csInt)
                || (index.csInt >= 0 && bIndicatorBuffersSet == true)))
            {
                // Makes sure slot 0 exists, so index 0 can be bound even before SetStudyBufferSize
                // has sized the list.
                CheckAndInitFirstIndex();

                // For example, after SetStudyBufferSize(3) the count is 3, so index 2 is stored,
                // while index 3 returns false with a null array.
                if (index.csInt < m_resultSetList.Count)
                {
                    // The caller, m_resultSetList and reversedArray all receive the same
                    // zero-length array instance, and the array is added to reversedArray with the
                    // value true.
                    m_resultSetList[index.csInt] = array = new Program.MDouble[0];
                    reversedArray.Add(array, true);
                    return true;
                }

                array = null;
                return false;
            }
            array = null;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetIndexDrawBegin(Program.MInt index, Program.MInt begin)
        {
            // A begin at or beyond AlgoProductMaxBars is ignored. SetIndexShift below uses ">"
            // instead, so a shift equal to AlgoProductMaxBars is still forwarded.
            if (bApplyCustomIndicator == false || begin.csInt >= AlgoProductMaxBars)
            {
                return;
            }

            if (pelraTro.Study.FXTAStudyCustom.CheckWhetherIndexAllowcation(index.csInt))
            {
                CustomIndicator.UpdateStudyIndexDrawBegin(index.csInt, begin.csInt);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetIndexEmptyValue(Program.MInt index, Program.MDouble value)
        {
            if (bApplyCustomIndicator == false)
            {
                return;
            }

            // The empty value is forwarded only for indexes that pass the allocation check. Other
            // indexes are dropped without a signal, since the method returns nothing.
            if (pelraTro.Study.FXTAStudyCustom.CheckWhetherIndexAllowcation(index.csInt))
            {
                CustomIndicator.SetStudyIndexEmptyValue(index.csInt, value.csDouble);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetIndexLabel(Program.MInt index, Program.MString text)
        {
            if (bApplyCustomIndicator == false)
            {
                return;
            }

            if (pelraTro.Study.FXTAStudyCustom.CheckWhetherIndexAllowcation(index.csInt))
            {
                CustomIndicator.SetStudyIndexLabel(index.csInt, text);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetIndexShift(Program.MInt index, Program.MInt shift)
        {
            // Negative shifts pass this guard and reach UpdateStudyIndexShift unchanged.
            if (bApplyCustomIndicator == false || shift.csInt > AlgoProductMaxBars)
            {
                return;
            }

            if (pelraTro.Study.FXTAStudyCustom.CheckWhetherIndexAllowcation(index.csInt))
            {
                CustomIndicator.UpdateStudyIndexShift(index.csInt, shift.csInt);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetIndexStyle(Program.MInt index, Program.MInt type, Program.MInt style, Program.MInt width, Program.MColor clr)
        {
            if (bApplyCustomIndicator == false)
            {
                return;
            }

            // A rejected index leaves the existing style untouched, and the type, style and width
            // arguments are never evaluated.
            if (pelraTro.Study.FXTAStudyCustom.CheckWhetherIndexAllowcation(index.csInt) == false)
            {
                return;
            }

            FXChartConst.FXChartType? chartType = null;
            System.Windows.Forms.DataVisualization.Charting.ChartDashStyle? lineStyle = null;
            int? lineWidth = null;

            // Both lookups return nullable values, and those values go to
            // CustomIndicator.SetIndexStyle as they are, without being checked here.
            chartType = GetChartType(type.csInt);
            lineStyle = GetLineStyle(style.csInt);

            // Only widths 1 through 5 are forwarded. Any other value, for example 0 or 7, becomes
            // a null width.
            if (width.csInt != -1 && width.csInt >= 1 && width.csInt <= 5)
            {
                lineWidth = width.csInt;
            }
            else
            {
                lineWidth = null;
            }

            CustomIndicator.SetIndexStyle(index.csInt, chartType, lineStyle, lineWidth, clr.csColor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetLevelStyle(Program.MInt draw_style, Program.MInt line_width, Program.MColor clr)
        {
            if (bApplyCustomIndicator == false)
            {
                return;
            }

            System.Windows.Forms.DataVisualization.Charting.ChartDashStyle? lineStyle = null;
            int? lineWidth = null;

            // Unlike SetStudyInteger, an unmapped draw style does not stop the call here. The null
            // style is passed on along with the width and colour.
            lineStyle = GetLineStyle(draw_style.csInt);

            // The same rule as SetIndexStyle applies: a width outside 1 to 5 is sent as null.
            if (line_width.csInt != -1 && line_width.csInt >= 1 && line_width.csInt <= 5)
            {
                lineWidth = line_width.csInt;
            }
            else
            {
                lineWidth = null;
            }

            CustomIndicator.UpdateHorizontalLevelStyle(lineStyle, lineWidth, clr.csColor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetLevelValue(Program.MInt level, Program.MDouble value)
        {
            if (bApplyCustomIndicator == false)
            {
                return;
            }
            // The level number is not validated here, unlike the buffer index in the per-buffer
            // setters.
            CustomIndicator.UpdateHorizontalLevelValue(level.csInt, value.csDouble);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool SetStudyDouble(Program.MInt prop_id, Program.MDouble prop_value)
        {
            if (bApplyCustomIndicator == false)
            {
                return false;
            }

            // Id 8 writes level 0, so it matches SetLevelValue(0, value). Id 6 sets the minimum
            // and id 7 the maximum, and every other id returns false without any change.
            switch (prop_id.csInt)
            {
                case 8:
                    CustomIndicator.UpdateHorizontalLevelValue(0, prop_value.csDouble);
                    break;
                case 6:
                    CustomIndicator.SetMinimum(prop_value.csDouble);
                    break;
                case 7:
                    CustomIndicator.SetMaximum(prop_value.csDouble);
                    break;
                default:
                    return false;
            }


            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool SetStudyDouble(Program.MInt prop_id, Program.MInt prop_modifier, Program.MDouble prop_value)
        {
            if (bApplyCustomIndicator == false)
            {
                return false;
            }
            int dblPropId = prop_id.csInt;

            // Here prop_modifier selects which horizontal level id 8 writes. For example, modifier
            // 2 with value 50.0 sets level 2 to 50.0.
            switch (dblPropId)
            {
                case 8:
                    CustomIndicator.UpdateHorizontalLevelValue(prop_modifier.csInt, prop_value.csDouble);
                    break;
                default:
                    return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool SetStudyInteger(Program.MInt prop_id, Program.MInt prop_value)
        {
            System.Windows.Forms.DataVisualization.Charting.ChartDashStyle? lineStyle = null;
            if (bApplyCustomIndicator == false)
            {
                return false;
            }
            int dblPropId = prop_id.csInt;

            // Id 1 is declined exactly like an unknown id. Id 4 also returns false when
            // GetLineStyle yields no style, so the current line style stays as it was.
            switch (dblPropId)
            {
                case 0:
                    CustomIndicator.SetDigits(prop_value.csInt);
                    break;
                case 4:
                    lineStyle = GetLineStyle(prop_value.csInt);
                    if (lineStyle.HasValue == false)
                    {
                        return false;
                    }

                    CustomIndicator.SetLineStyle(lineStyle.Value);
                    break;
                case 5:
                    CustomIndicator.UpdateLineOpacity(prop_value.csInt);
                    break;
                case 2:
                    CustomIndicator.UpdateAttribute(prop_value.csInt);
                    break;
                case 1:
                    return false;
                case 3:
                    CustomIndicator.SetColor(prop_value.csInt);
                    break;
                default:
                    return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool SetStudyInteger(Program.MInt prop_id, Program.MInt prop_modifier, Program.MInt prop_value)
        {
            System.Windows.Forms.DataVisualization.Charting.ChartDashStyle? lineStyle = null;
            if (bApplyCustomIndicator == false)
            {
                return false;
            }
            int dblPropId = prop_id.csInt;

            // In this overload prop_modifier chooses the target passed as the first argument. Id 3
            // calls UpdateAttribute here, whereas in the overload without a modifier id 3 calls
            // SetColor and id 2 calls UpdateAttribute.
            switch (dblPropId)
            {
                case 5:
                    CustomIndicator.UpdateLineOpacity(prop_modifier.csInt, prop_value.csInt);
                    break;
                case 3:
                    CustomIndicator.UpdateAttribute(prop_modifier.csInt, prop_value.csInt);
                    break;
                case 4:
                    lineStyle = GetLineStyle(prop_value.csInt);
                    if (lineStyle.HasValue == false)
                    {
                        return false;
                    }

                    CustomIndicator.UpdateLineStyle(prop_modifier.csInt, lineStyle.Value);
                    break;
                default:
                    return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool SetStudyString(Program.MInt prop_id, Program.MString prop_value)
        {
            if (bApplyCustomIndicator == false)
            {
                return false;
            }
            int dblPropId = prop_id.csInt;

            // Id 10 without a modifier always writes line string 0, and id 9 sets the study label.
            switch (dblPropId)
            {
                case 10:
                    CustomIndicator.SetLineString(0, prop_value);
                    break;
                case 9:
                    CustomIndicator.SetLabel(prop_value);
                    break;
                default:
                    return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool SetStudyString(Program.MInt prop_id, Program.MInt prop_modifier, Program.MString prop_value)
        {
            if (bApplyCustomIndicator == false)
            {
                return false;
            }
            int dblPropId = prop_id.csInt;

            // Id 10 writes the line string selected by prop_modifier. It is the only id this
            // overload accepts.
            switch (dblPropId)
            {
                case 10:
                    CustomIndicator.SetLineString(prop_modifier.csInt, prop_value);
                    break;
                default:
                    return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetStudyBufferSize(int nSize)
        {
            if (bApplyCustomIndicator == false)
            {
                return;
            }

            // Zero or a negative size is raised to 1, so the list always keeps at least one slot
            // for index 0.
            if (nSize <= 1)
            {
                nSize = 1;
            }

            // Delete
            if (m_resultSetList.Count > nSize && nSize > 1)
            {
                // Trailing slots past the new size are removed, along with any arrays bound to
                // them.
                m_resultSetList.RemoveRange(nSize, m_resultSetList.Count - nSize);
            }

            // New slots stay null until SetIndexBuffer binds an array to them. For example, a
            // count of 2 with nSize 5 appends three nulls.
            for (int iFor = m_resultSetList.Count; iFor < nSize; iFor++)
            {
                m_resultSetList.Add(null);
            }

            // The list, nIndicatorSize and CustomIndicator are all updated to the same size, so
            // later index checks against m_resultSetList.Count agree with the indicator.
            nIndicatorSize = nSize;
            CustomIndicator.SetStudyBufferSize(nSize);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckAndInitFirstIndex()
        {
            // This only acts on an empty list, so calling it again never adds a second slot or
            // disturbs arrays that are already bound.
            if (m_resultSetList.Count == 0)
            {
                m_resultSetList.Add(null);
            }
        }
    }
}
