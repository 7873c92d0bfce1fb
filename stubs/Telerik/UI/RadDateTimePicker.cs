// Stand-in for Telerik UI for WinForms (Telerik.WinControls.UI.RadDateTimePicker and RadCalendar). Own code
// written from the project's callers: a text box that shows and parses the value in the chosen format and
// culture, and a drop-down month calendar painted from its navigation and cell elements.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Telerik.WinControls.Primitives;

namespace Telerik.WinControls.UI
{
    public class RadDateTimePicker : RadControl
    {
        private const int ButtonWidth = 18;
        private readonly TextBox textBox;
        private readonly ToolStripDropDown dropDown;
        private DateTime value = DateTime.Today;
        private DateTimePickerFormat format = DateTimePickerFormat.Long;
        private string customFormat;
        private CultureInfo culture = CultureInfo.CurrentCulture;

        public RadDateTimePicker()
        {
            DateTimePickerElement = new RadDateTimePickerElement { Owner = this };
            textBox = new TextBox { BorderStyle = BorderStyle.None };
            textBox.Leave += (s, e) => ParseText();
            textBox.KeyDown += TextBox_KeyDown;
            Controls.Add(textBox);
            RadCalendar calendar = DateTimePickerElement.Calendar;
            dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            dropDown.Items.Add(new ToolStripControlHost(calendar) { Padding = Padding.Empty, Margin = Padding.Empty, AutoSize = false, Size = calendar.Size });
            calendar.DateClicked += d =>
            {
                dropDown.Close();
                Value = d;
            };
            Size = new Size(140, 22);
            UpdateText();
        }

        public event EventHandler ValueChanged;

        public event CancelEventHandler Opening;

        public RadDateTimePickerElement DateTimePickerElement { get; }

        public DateTime Value
        {
            get => value;
            set
            {
                if (value == this.value)
                    return;
                this.value = value;
                UpdateText();
                DateTimePickerElement.Calendar.ShowMonth(value, value);
                OnValueChanged(EventArgs.Empty);
            }
        }

        public DateTimePickerFormat Format { get => format; set { format = value; UpdateText(); } }

        public string CustomFormat { get => customFormat; set { customFormat = value; UpdateText(); } }

        /// <summary>The culture the text is shown and parsed in.</summary>
        public CultureInfo Culture { get => culture; set { culture = value ?? CultureInfo.CurrentCulture; UpdateText(); } }

        protected virtual void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);

        /// <summary>Raised before the calendar drops down; a cancel keeps it closed.</summary>
        protected virtual void OnOpening(CancelEventArgs args) => Opening?.Invoke(this, args);

        private string FormatString
        {
            get
            {
                switch (format)
                {
                    case DateTimePickerFormat.Short: return "d";
                    case DateTimePickerFormat.Time: return "T";
                    case DateTimePickerFormat.Custom: return string.IsNullOrEmpty(customFormat) ? "D" : customFormat;
                    default: return "D";
                }
            }
        }

        private void UpdateText() => textBox.Text = value.ToString(FormatString, culture);

        /// <summary>
        /// The text is read back only when the box is left or Enter is pressed, and text that does
        /// not parse is replaced by the current value. Telerik's picker edits the date through a
        /// mask instead.
        /// </summary>
        private void ParseText()
        {
            if (DateTime.TryParseExact(textBox.Text, FormatString, culture, DateTimeStyles.None, out DateTime d)
                || DateTime.TryParse(textBox.Text, culture, DateTimeStyles.None, out d))
                Value = d;
            UpdateText();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                ParseText();
            else if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))
                ShowDropDown();
        }

        private Rectangle ButtonBounds => new Rectangle(Width - ButtonWidth - 1, 1, ButtonWidth, Math.Max(0, Height - 2));

        private void ShowDropDown()
        {
            DateTimePickerElement.Calendar.ShowMonth(value, value);
            var args = new CancelEventArgs();
            OnOpening(args);
            if (args.Cancel)
                return;
            dropDown.Show(this, new Point(0, Height));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && ButtonBounds.Contains(e.Location))
                ShowDropDown();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int h = textBox.PreferredHeight;
            textBox.SetBounds(3, Math.Max(0, (Height - h) / 2), Math.Max(0, Width - ButtonWidth - 6), h);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            RadDateTimePickerElement el = DateTimePickerElement;
            Color back = !el.TextBoxElement.Fill.BackColor.IsEmpty ? el.TextBoxElement.Fill.BackColor
                : !el.TextBoxElement.BackColor.IsEmpty ? el.TextBoxElement.BackColor : BackColor;
            if (textBox.BackColor != back)
                textBox.BackColor = back;
            if (textBox.ForeColor != ForeColor)
                textBox.ForeColor = ForeColor;
            using (var b = new SolidBrush(back))
                e.Graphics.FillRectangle(b, ClientRectangle);
            el.ArrowButton.Paint(e.Graphics, ButtonBounds, Font, ForeColor);
            el.Border.Paint(e.Graphics, new Rectangle(0, 0, Width, Height), SystemColors.ControlDark);
        }
    }

    /// <summary>
    /// The picker's elements: children are its fill, border, text box and arrow button.
    /// </summary>
    public class RadDateTimePickerElement : LightVisualElement
    {
        public RadDateTimePickerElement()
        {
            AddChild(new FillPrimitive());
            Border = AddChild(new BorderPrimitive());
            TextBoxElement = AddChild(new RadTextBoxElement());
            ArrowButton = AddChild(new RadArrowButtonElement());
        }

        internal BorderPrimitive Border { get; }

        public RadTextBoxElement TextBoxElement { get; }

        public RadArrowButtonElement ArrowButton { get; }

        public RadCalendar Calendar { get; } = new RadCalendar();
    }

    public class RadTextBoxElement : RadElement
    {
        public RadTextBoxElement() { Fill = AddChild(new FillPrimitive()); }

        public FillPrimitive Fill { get; }
    }

    /// <summary>A day marked on the calendar.</summary>
    public class RadCalendarDay
    {
        public DateTime Date { get; set; }
    }

    public class CalendarNavigatingEventArgs : CancelEventArgs
    {
        internal CalendarNavigatingEventArgs(DateTime startDate) { StartDate = startDate; }

        /// <summary>The first day of the month the calendar is moving to.</summary>
        public DateTime StartDate { get; }
    }

    public class CalendarView
    {
        public DateTime ViewStartDate { get; internal set; }
    }

    /// <summary>
    /// A month calendar: a navigation bar (year and month buttons, title) over a 7 x 7 table whose first
    /// row names the days. Each cell is an element the project recolours; a click on a day picks it.
    /// </summary>
    public class RadCalendar : RadControl
    {
        private const int NavHeight = 24, CellWidth = 30, CellHeight = 20;
        private CultureInfo culture = CultureInfo.CurrentCulture;
        private CalendarCellElement hover;

        public RadCalendar()
        {
            CalendarElement = new RadCalendarElement { Owner = this };
            Size = new Size(7 * CellWidth, NavHeight + 7 * CellHeight);
            ShowMonth(DateTime.Today, DateTime.Today);
        }

        public event EventHandler ViewChanged;

        public event EventHandler<CalendarNavigatingEventArgs> Navigating;

        internal event Action<DateTime> DateClicked;

        /// <summary>The stand-in picks one date at a time; the flag is kept.</summary>
        public bool AllowMultipleSelect { get; set; }

        public RadCalendarElement CalendarElement { get; }

        public List<RadCalendarDay> SpecialDays { get; } = new List<RadCalendarDay>();

        public CultureInfo Culture
        {
            get => culture;
            set
            {
                culture = value ?? CultureInfo.CurrentCulture;
                ShowMonth(View.ViewStartDate, selected);
            }
        }

        private MonthViewElement MonthView => (MonthViewElement)CalendarElement.CalendarVisualElement;

        private CalendarView View => MonthView.View;

        private DateTime selected;

        /// <summary>Shows the month of the given day and fills the cells with its dates.</summary>
        internal void ShowMonth(DateTime day, DateTime selectedDate)
        {
            selected = selectedDate.Date;
            DateTime start = new DateTime(day.Year, day.Month, 1);
            View.ViewStartDate = start;
            DateTimeFormatInfo f = culture.DateTimeFormat;
            int lead = ((int)start.DayOfWeek - (int)f.FirstDayOfWeek + 7) % 7;
            DateTime first = start.AddDays(-lead);
            foreach (CalendarCellElement cell in MonthView.TableElement.Children)
            {
                if (cell.Row == 0)
                {
                    cell.Date = first.AddDays(cell.Column);
                    cell.Text = f.AbbreviatedDayNames[(int)cell.Date.DayOfWeek];
                }
                else
                {
                    cell.Date = first.AddDays((cell.Row - 1) * 7 + cell.Column);
                    cell.Text = cell.Date.Day.ToString(culture);
                }
                cell.Today = cell.Row > 0 && cell.Date == DateTime.Today;
            }
            CalendarElement.CalendarNavigationElement.Text = start.ToString("Y", culture);
            Invalidate();
        }

        private void Navigate(int months)
        {
            DateTime start = View.ViewStartDate.AddMonths(months);
            var args = new CalendarNavigatingEventArgs(start);
            Navigating?.Invoke(this, args);
            if (args.Cancel)
                return;
            ShowMonth(start, selected);
            ViewChanged?.Invoke(this, EventArgs.Empty);
        }

        private Rectangle CellBounds(CalendarCellElement c) => new Rectangle(c.Column * CellWidth, NavHeight + c.Row * CellHeight, CellWidth, CellHeight);

        private RadButtonElement[] NavButtons
        {
            get
            {
                CalendarNavigationElement n = CalendarElement.CalendarNavigationElement;
                return new[] { n.FastBackwardButton, n.PreviousButton, n.NextButton, n.FastForwardButton };
            }
        }

        private Rectangle NavButtonBounds(int i) => new Rectangle(i < 2 ? 2 + i * 20 : Width - 2 - (4 - i) * 20, 3, 18, NavHeight - 6);

        private CalendarCellElement CellAt(Point p)
        {
            foreach (CalendarCellElement c in MonthView.TableElement.Children)
                if (CellBounds(c).Contains(p))
                    return c;
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            CalendarCellElement c = CellAt(e.Location);
            if (c == hover)
                return;
            hover?.OnMouseLeave();
            hover = c;
            hover?.OnMouseEnter();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hover?.OnMouseLeave();
            hover = null;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int[] steps = { -12, -1, 1, 12 };
            for (int i = 0; i < 4; i++)
            {
                if (NavButtonBounds(i).Contains(e.Location))
                {
                    Navigate(steps[i]);
                    return;
                }
            }
            CalendarCellElement c = CellAt(e.Location);
            if (c != null && c.Row > 0)
                DateClicked?.Invoke(c.Date);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Font font = Font;
            CalendarElement.PaintBox(g, ClientRectangle, SystemColors.Window);
            CalendarNavigationElement nav = CalendarElement.CalendarNavigationElement;
            Rectangle navBounds = new Rectangle(0, 0, Width, NavHeight);
            nav.PaintBox(g, navBounds, SystemColors.Control);
            nav.PaintText(g, navBounds, null, font, SystemColors.ControlText);
            string[] marks = { "<<", "<", ">", ">>" };
            RadButtonElement[] buttons = NavButtons;
            for (int i = 0; i < 4; i++)
            {
                if (buttons[i].Image == null && buttons[i].Text == "")
                    buttons[i].Text = marks[i];
                buttons[i].Paint(g, NavButtonBounds(i), font, nav.ForeColor.IsEmpty ? SystemColors.ControlText : nav.ForeColor);
            }
            DateTime month = View.ViewStartDate;
            foreach (CalendarCellElement c in MonthView.TableElement.Children)
            {
                bool isSelected = c.Row > 0 && c.Date == selected;
                Color back = isSelected ? SystemColors.Highlight : SystemColors.Window;
                Color fore = isSelected ? SystemColors.HighlightText : c.Row > 0 && c.Date.Month != month.Month ? SystemColors.GrayText : SystemColors.WindowText;
                Rectangle r = CellBounds(c);
                c.PaintBox(g, r, back);
                c.PaintText(g, r, null, font, fore);
            }
        }
    }

    public class RadCalendarElement : LightVisualElement
    {
        public RadCalendarElement()
        {
            CalendarNavigationElement = AddChild(new CalendarNavigationElement());
            CalendarVisualElement = AddChild(new MonthViewElement());
        }

        public CalendarNavigationElement CalendarNavigationElement { get; }

        public CalendarVisualElement CalendarVisualElement { get; }
    }

    /// <summary>The bar above the days: title and four buttons (a year back, a month back, a month on, a year on).</summary>
    public class CalendarNavigationElement : LightVisualElement
    {
        public CalendarNavigationElement()
        {
            TextAlignment = ContentAlignment.MiddleCenter;
            FastBackwardButton = AddChild(new RadButtonElement());
            PreviousButton = AddChild(new RadButtonElement());
            NextButton = AddChild(new RadButtonElement());
            FastForwardButton = AddChild(new RadButtonElement());
        }

        public RadButtonElement FastBackwardButton { get; }

        public RadButtonElement PreviousButton { get; }

        public RadButtonElement NextButton { get; }

        public RadButtonElement FastForwardButton { get; }
    }

    public class CalendarVisualElement : LightVisualElement
    {
        public CalendarView View { get; } = new CalendarView();
    }

    public class MonthViewElement : CalendarVisualElement
    {
        public MonthViewElement()
        {
            TableElement = AddChild(new CalendarTableElement());
            for (int row = 0; row < 7; row++)
                for (int col = 0; col < 7; col++)
                    TableElement.AddChild(new CalendarCellElement(row, col));
        }

        public CalendarTableElement TableElement { get; }
    }

    public class CalendarTableElement : LightVisualElement
    {
    }

    /// <summary>A cell of the month table; row 0 holds the day names.</summary>
    public class CalendarCellElement : LightVisualElement
    {
        internal CalendarCellElement(int row, int column)
        {
            Row = row;
            Column = column;
            DrawBorder = true;
            TextAlignment = ContentAlignment.MiddleCenter;
        }

        public int Row { get; }

        public int Column { get; }

        public DateTime Date { get; internal set; }

        public bool Today { get; internal set; }
    }
}
