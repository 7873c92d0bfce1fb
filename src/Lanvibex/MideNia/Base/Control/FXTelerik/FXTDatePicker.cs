/*
 * Date-time picker that shows dates in the server's client date format and colors its text box,
 * arrow button, calendar header and day cells from FXStyle combo-box color keys. The constructor
 * fixes the format, culture and fonts, and UpdateColor runs once the control is created to style
 * the fixed parts, attach calendar and cell event handlers, and recolor every cell.
 * UpdateCellColor runs again when the popup opens, when the value changes, when the calendar view
 * changes or navigates, and when the mouse leaves a cell. As a result, each cell's colors track
 * the selected value, today's date and the month in view.
 */
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Lanvibex.Preference;
using Lanvibex.Util;
using Lanvibex.Themes;

namespace Lanvibex.MideNia.Base.Control.FXTelerik
{
    public class FXTDatePicker : RadDateTimePicker
    {
        public FXTDatePicker()
        {
            CustomFormat = ServerProperties.Instance.ClientDateFormat;
            // Format must be Custom for CustomFormat to take effect, and the invariant culture
            // keeps the text box formatting independent of regional settings; the calendar's own
            // culture is set separately in UpdateColor.
            Format = DateTimePickerFormat.Custom;
            Culture = System.Globalization.CultureInfo.InvariantCulture;
            RadCalendar calendar = DateTimePickerElement.Calendar;
            // Only one day can be picked in the drop-down calendar, matching the single Value of
            // the picker.
            calendar.AllowMultipleSelect = false;
            // In the Windows Forms designer the preference manager is not consulted, so fonts keep
            // their defaults there.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                Font = FEPreferenceManager.MainPreference().DefaultFont;
                calendar.Font = FEPreferenceManager.MainPreference().DefaultFont;
            }
        }

        protected override void OnOpening(CancelEventArgs args)
        {
            base.OnOpening(args);
            // Cells are recolored just before the popup shows, so the selected-day and today
            // highlights match the current Value when it opens.
            UpdateCellColor();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // UpdateColor runs here, after base creation, rather than in the constructor, so the
            // calendar and cell event handlers are attached only once the control exists.
            UpdateColor();
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            // The selected-day highlight follows Value, so every cell is recolored after each
            // change.
            UpdateCellColor();
        }

        public void UpdateColor()
        {
            Color comboboxBackColor = FXStyle.ColorForKey("ComboBoxBackColor");
            Color comboboxForeColor = FXStyle.ColorForKey("ComboBoxForeColor");
            ForeColor = comboboxForeColor;
            BackColor = comboboxBackColor;
            DateTimePickerElement.TextBoxElement.BackColor = comboboxBackColor;
            DateTimePickerElement.TextBoxElement.Fill.BackColor = comboboxBackColor;
            Telerik.WinControls.Primitives.FillPrimitive buttonFill = DateTimePickerElement.ArrowButton.Fill;
            buttonFill.BackColor = FXStyle.ColorForKey("ComboBoxButtonBackColor");
            // A solid gradient style makes the fill use the single BackColor instead of a blend.
            buttonFill.GradientStyle = GradientStyles.Solid;
            // The button border takes the back color so it blends into the field.
            DateTimePickerElement.ArrowButton.Border.ForeColor = comboboxBackColor;
            (DateTimePickerElement.ArrowButton.GetChildAt(4) as Telerik.WinControls.Primitives.ImagePrimitive).Image = ImageHelper.GetImage("General.calendar.png");
            RadCalendar calendar = DateTimePickerElement.Calendar;
            calendar.CalendarElement.BackColor = comboboxBackColor;
            // Month and day names in the calendar follow the localizer's culture, while the text
            // box keeps the invariant culture set in the constructor.
            calendar.Culture = Localization.Localizer.CultureInfo;
            CalendarNavigationElement headerElement = calendar.CalendarElement.CalendarNavigationElement;
            headerElement.BorderColor = comboboxBackColor;
            headerElement.BorderInnerColor = comboboxBackColor;
            headerElement.BackColor = comboboxBackColor;
            headerElement.GradientStyle = GradientStyles.Solid;
            headerElement.ForeColor = comboboxForeColor;
            headerElement.FastBackwardButton.ButtonFillElement.BackColor = comboboxBackColor;
            headerElement.FastBackwardButton.ButtonFillElement.GradientStyle = GradientStyles.Solid;
            headerElement.FastBackwardButton.BorderElement.ForeColor = comboboxForeColor;
            headerElement.FastBackwardButton.Image = ImageHelper.GetImage("General.doubleLeft.png");
            headerElement.FastForwardButton.ButtonFillElement.BackColor = comboboxBackColor;
            headerElement.FastForwardButton.ButtonFillElement.GradientStyle = GradientStyles.Solid;
            headerElement.FastForwardButton.BorderElement.ForeColor = comboboxForeColor;
            headerElement.FastForwardButton.Image = ImageHelper.GetImage("General.doubleRight.png");
            headerElement.NextButton.ButtonFillElement.BackColor = comboboxBackColor;
            headerElement.NextButton.ButtonFillElement.GradientStyle = GradientStyles.Solid;
            headerElement.NextButton.BorderElement.ForeColor = comboboxForeColor;
            headerElement.NextButton.Image = ImageHelper.GetImage("General.right.png");
            headerElement.PreviousButton.ButtonFillElement.BackColor = comboboxBackColor;
            headerElement.PreviousButton.ButtonFillElement.GradientStyle = GradientStyles.Solid;
            headerElement.PreviousButton.BorderElement.ForeColor = comboboxForeColor;
            headerElement.PreviousButton.Image = ImageHelper.GetImage("General.left.png");
            // Day cells are reached through the month view; the cast expects the calendar to be
            // showing a month view.
            MonthViewElement monthView = calendar.CalendarElement.CalendarVisualElement as MonthViewElement;
            RadCalendarDay[] specialDays = calendar.SpecialDays.ToArray();
            ExtractSpecialdates(specialDays);
            // After a view change or navigation the cells show other dates, so the in-month test
            // in UpdateCellColor has to be run again for every cell.
            calendar.ViewChanged += calendar_SelectionChanged;
            calendar.Navigating += calendar_Navigating;
            // Hover handlers are attached to every child of the month table, the top row included.
            foreach (RadElement child in monthView.TableElement.Children)
            {
                RadElement cell = ((CalendarCellElement)child) as RadElement;
                cell.MouseEnter += cell_MouseEnter;
                cell.MouseLeave += cell_MouseLeave;
            }

            // hide datetime picker border
            ((Telerik.WinControls.Primitives.BorderPrimitive)DateTimePickerElement.GetChildAt(1)).Visibility = ElementVisibility.Collapsed;
            // A final pass applies the per-cell rules on top of the fixed styling above.
            UpdateCellColor();
        }

        void calendar_Navigating(object sender, CalendarNavigatingEventArgs e)
        {
            UpdateCellColor();
        }

        void cell_MouseLeave(object sender, EventArgs e)
        {
            CalendarCellElement cell = sender as CalendarCellElement;
            // The border is reset first, then UpdateCellColor reapplies the colors for the cell's
            // state, replacing the hover look.
            cell.ForeColor = FXStyle.ColorForKey("ComboBoxForeColor");
            cell.BorderColor = FXStyle.ColorForKey("ComboBoxBorderColor");
            UpdateCellColor(cell);
        }

        /// <summary>
        /// Hover draws the cell in the normal combo-box colors with a border in the fore color,
        /// which the leave handler then replaces.
        /// </summary>
        void cell_MouseEnter(object sender, EventArgs e)
        {
            (sender as CalendarCellElement).ForeColor = FXStyle.ColorForKey("ComboBoxForeColor");
            (sender as CalendarCellElement).BackColor = FXStyle.ColorForKey("ComboBoxBackColor");
            (sender as CalendarCellElement).BorderColor = FXStyle.ColorForKey("ComboBoxForeColor");
        }

        /// <summary>
        /// Attached to the calendar's ViewChanged event in UpdateColor; it recolors all cells.
        /// </summary>
        void calendar_SelectionChanged(object sender, EventArgs e)
        {
            UpdateCellColor();
        }

        void UpdateCellColor()
        {
            // Every child of the month table is cast to CalendarCellElement by the foreach, so any
            // other element type there would throw.
            foreach (CalendarCellElement child in (DateTimePickerElement.Calendar.CalendarElement.CalendarVisualElement as MonthViewElement).TableElement.Children)
            {
                UpdateCellColor(child);
            }
        }

        /// <summary>
        /// Cases are checked in priority order: today, then the top row, then the selected date,
        /// then ordinary days, and each earlier case returns. For example, if Value falls on today,
        /// that cell gets the today colors (fore-colored border on the back color), not the
        /// inverted selection colors.
        /// </summary>
        void UpdateCellColor(CalendarCellElement cell)
        {
            if (cell != null)
            {
                Color comboboxBackColor = FXStyle.ColorForKey("ComboBoxBackColor");
                Color comboboxForeColor = FXStyle.ColorForKey("ComboBoxForeColor");
                cell.BorderBoxStyle = BorderBoxStyle.SingleBorder;
                if (cell.Today)
                {

                    cell.BorderColor = comboboxForeColor;
                    cell.BackColor = comboboxBackColor;
                    cell.BackColor2 = comboboxBackColor;
                    cell.ForeColor = comboboxForeColor;
                    return;
                }

                // Cells in row 0 of the table get a flat back-colored border and fill, with the
                // bottom border color set to the fore color.
                if (cell.Row == 0)
                {
                    cell.BorderColor = comboboxBackColor;
                    cell.BackColor = comboboxBackColor;
                    cell.BackColor2 = comboboxBackColor;
                    cell.ForeColor = comboboxForeColor;
                    cell.BorderBottomColor = comboboxForeColor;
                    return;
                }

                // The selected day is drawn inverted, with the back color as text and the fore
                // color as fill. Only the date part of Value is compared, so its time of day does
                // not matter.
                if (Value.Date == cell.Date)
                {
                    cell.ForeColor = comboboxBackColor;
                    cell.BackColor = comboboxForeColor;
                    cell.BackColor2 = comboboxForeColor;
                    cell.BorderColor = comboboxForeColor;
                    return;
                }
                else
                {
                    cell.BackColor = comboboxBackColor;
                    object child = (DateTimePickerElement.Calendar.CalendarElement.CalendarVisualElement as MonthViewElement);
                    // The month of the view's start date is the month in view. For example, if the
                    // view starts on 1 March, a 28 February cell shown at the edge of the grid
                    // gets the muted ComboBoxButtonBackColor text, while 5 March gets the
                    // ForeColor key; only the month number is compared.
                    DateTime viewMonthDate = (child as CalendarVisualElement).View.ViewStartDate;
                    int currentMonth = viewMonthDate.Month;
                    if (cell.Date.Month == currentMonth)
                    {
                        cell.ForeColor = FXStyle.ColorForKey("ForeColor");
                    }
                    else
                    {
                        cell.ForeColor = FXStyle.ColorForKey("ComboBoxButtonBackColor");
                    }
                    cell.BorderColor = comboboxBackColor;
                }
            }
        }

        /// <summary>
        /// Copies the Date of each special day into a new list in array order; an empty array gives
        /// an empty list.
        /// </summary>
        private List<DateTime> ExtractSpecialdates(RadCalendarDay[] specialDays)
        {
            List<DateTime> specialDates = new List<DateTime>(); ;
            foreach (RadCalendarDay day in specialDays)
            {
                specialDates.Add(day.Date);
            }

            return specialDates;
        }
    }
}
