/*
 * Holds a chart drawing's anchor points (each a timestamp and a price), its text and pen settings,
 * and turns them into named shapes on an FXDrawLayerControl. Points enter through AddPoint or
 * UpdatePoint, which bind the drawing to a single chart and refresh a timestamp/price bounding box
 * once two points exist. Every layer shape is keyed by name: DrawingIdentifier for the line,
 * DrawingIdentifier + "P:" + index for each hotspot, and DrawingIdentifier + "-Text" for the text,
 * so SetObjectName has to rename all of them together. Call SetPen before the other pen setters,
 * SetTextFormat before SetTextAnchor, and SetTextColor before any text is drawn, because the
 * constructors create none of these objects. StringDescription writes a drawing as
 * separator-joined fields and GetChartDrawingFromString rebuilds the matching subclass from that
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Lanvibex;
using jaldaNia;

using zalviVo.Drawing;
using zalviVo.Themes;
using zalviVo.ChartDetail;

namespace zalviVo.ChartDrawing
{
    /// <summary>
    /// Chart Drawings Base Class
    /// </summary>
    public class FXChartDrawing
    {
        /// <summary>
        /// Field separators for StringDescription and GetChartDrawingFromString, which split on
        /// them as whole strings; changing either value makes previously saved strings unreadable.
        /// </summary>
        public static string ChartDrawingSep = "CD|CD", ChartDrawingPointSep = "CDPL|CDPL";

        /// <summary>
        /// Counter shared by every instance in the process; UniqueDrawingIdentifier advances it
        /// each time a drawing is built without a name.
        /// </summary>
        private static long drawingIdentifierSeed = 0;

        /// <summary>
        /// Set from the first point added when it is still null; after that, AddPoint and
        /// UpdatePoint reject points that carry a different chart identifier.
        /// </summary>
        public string ChartIdentifier { get; protected set; }
        public string ObjectName { get; protected set; }
        public string DrawingIdentifier { get; protected set; }
        public string DrawingDescription { get; protected set; }
        public string DrawingToolTip { get; protected set; }

        public FXChart.DrawingTool DrawingTool { get; protected set; }

        /// <summary>
        /// Anchor points in the order they were added; most geometry in this class reads only
        /// indexes 0 and 1.
        /// </summary>
        public List<FXChartDrawingPoint> SelectedPoint { get; protected set; }
        /// <summary>
        /// Layer names of the hotspots, kept parallel to SelectedPoint by index (AddPoint appends
        /// one for each point).
        /// </summary>
        public List<string> SelectedPointName { get; protected set; }

        public FXChart Chart { get; set; }

        public int MarketCode { get; set; }

        /// <summary>
        /// Drag origin. AddBasePoint sets it only while it is null, and UpdateMousePoint() and
        /// EndEditingMode clear it.
        /// </summary>
        public FXChartDrawingPoint shiftOriginPoint { get; protected set; }

        /// <summary>
        /// Where the text was last drawn; set only by DrawDescription and DrawPrice when the text
        /// is actually shown.
        /// </summary>
        public FXChartDrawingPoint TextDisplayPoint { get; protected set; }

        public bool IsSelectable { get; private set; }

        public bool IsVisible { get; protected set; }

        /// <summary>
        /// Index into SelectedPoint of the point being dragged, or -1 when none;
        /// DrawEditingLineOnDrawLayer does nothing while it is negative.
        /// </summary>
        public int EditingPoint;

        public bool IsEditing;

        public bool IsDrawing;

        public bool IsPointValid { get; protected set; }

        //painting related
        public System.Drawing.Font drawFont { get; private set; }
        /// <summary>
        /// Null until SetTextColor runs; DrawDescription and DrawPrice pass it straight to the
        /// layer.
        /// </summary>
        public System.Drawing.SolidBrush drawBrush { get; private set; }
        /// <summary>
        /// Null until SetTextFormat runs, and SetTextAnchor writes into this object, so a format
        /// has to be set first.
        /// </summary>
        public System.Drawing.StringFormat drawFontFormat { get; private set; }
        public float FontDegree { get; private set; }
        /// <summary>
        /// Integer value of the last ENUM_ANCHOR_POINT passed to SetTextAnchor.
        /// </summary>
        public int FontAnchor { get; private set; }

        /// <summary>
        /// Null until SetPen creates it; SetPenColor, SetPenWidth, SetPenStyle and UpdateColorTheme
        /// dereference it.
        /// </summary>
        public System.Drawing.Pen drawPen { get; private set; }
        /// <summary>
        /// DrawDescription and DrawPrice draw text only while this is true, and RemoveDescription
        /// removes the text only while it is true.
        /// </summary>
        public bool drawTextVisible { get; private set; }
     
        /// <summary>
        /// Bounding box in data units: X in timestamps, Y in prices; filled by addChartingRect from
        /// the first two points.
        /// </summary>
        public double dminX, dminY;
        public double dmaxX, dmaxY;

        /// <summary>
        /// Pixel rectangle tested by IsWithinDrawingRect; nothing in this class assigns it.
        /// </summary>
        protected System.Drawing.Rectangle drawingRect;

        /// <summary>
        /// Last value computed by FindTimeStampFromPrice or FindxPriceFromIndex, which is pixel run
        /// over negated pixel rise; returned by getSlope.
        /// </summary>
        protected double slope;
        protected double yIntercept;

        /// <summary>
        /// Shared constructor tail. It creates the default 8pt Arial font and the empty point
        /// lists, and marks the drawing selectable, visible and valid.
        /// </summary>
        private void initData(FXChart.DrawingTool drawingTool)
        {
            //painting related
            drawFont = new System.Drawing.Font("Arial", 8.0f, System.Drawing.FontStyle.Regular);

            drawTextVisible = false;

            SelectedPoint = new List<FXChartDrawingPoint>();
            SelectedPointName = new List<string>();

            IsSelectable = true;
            IsVisible = true;
            IsPointValid = true;

            DrawingTool = drawingTool;                   

            // Copies the identifier as the default text, so both constructors assign
            // DrawingIdentifier before they call initData.
            DrawingDescription = DrawingIdentifier;

            shiftOriginPoint = null;

            // Min starts at MaxValue and max at MinValue, so IsWithinChartRect fails for every
            // point until addChartingRect runs.
            dminX = double.MaxValue;
            dminY = double.MaxValue;

            dmaxX = double.MinValue;
            dmaxY = double.MinValue;
        }

        /// <summary>
        /// Unnamed drawing: its identifier is the constant prefix followed by the next counter
        /// value, and ObjectName stays empty.
        /// </summary>
        public FXChartDrawing(FXChart.DrawingTool drawingTool)
        {
            DrawingIdentifier = FXChartConst.DRAWING_ID_PREFIX + UniqueDrawingIdentifier();
                           
            EditingPoint = -1;
            ObjectName = "";

            initData(drawingTool);
        }

        /// <summary>
        /// Named drawing: the given name becomes both the identifier and ObjectName.
        /// </summary>
        public FXChartDrawing(string object_name, FXChart.DrawingTool drawingTool)
        {
            DrawingIdentifier = object_name;
           
            ObjectName = object_name;
            EditingPoint = -1;

            initData(drawingTool);         
        }

        /// <summary>
        /// Set the name of the object specified
        /// refresh the names on the draw layer to include the new name
        /// </summary>
        /// <param name="drawLayer"></param>
        /// <param name="object_name"></param>
        /// <returns></returns>
        public virtual bool SetObjectName(FXDrawLayerControl drawLayer, string object_name)
        {
            bool ret = false;

            string new_identity = "";

            // Strips the ObjectName prefix and splits the rest on '-', dropping empty parts; with
            // ObjectName "" and identifier "A-B-C" the parts are ["A","B","C"]. When ObjectName
            // equals DrawingIdentifier the rest is empty, so the method returns false.
            string[] args = this.DrawingIdentifier.Substring(ObjectName.Length).Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);

            // At least two parts are required. The first part is replaced by object_name and the
            // rest are kept, so "A-B-C" renamed to "X" gives "X-B-C".
            if (args.Length > 1)
            {
                new_identity = object_name;

                for (int i = 1; i < args.Length; i++)
                {
                    new_identity += "-" + args[i];
                }

                //change the name of the selected points too
                for (int i = 0; i < SelectedPoint.Count; i++)
                {
                    // The old hotspot names are built from the current DrawingIdentifier, so these
                    // renames have to run before DrawingIdentifier is reassigned below.
                    drawLayer.ChangeDrawingName(this.DrawingIdentifier + "P:" + i, new_identity + "P:" + i);
                    SelectedPointName[i] = new_identity + "P:" + i;
                }

                //change the name of the text
                drawLayer.ChangeDrawingName(this.DrawingIdentifier + "-Text", new_identity + "-Text");

                // Renames the main line shape last, using the old identifier as the key.
                drawLayer.ChangeDrawingName(this.DrawingIdentifier, new_identity);

                // Only DrawingIdentifier changes; ObjectName keeps its old value.
                DrawingIdentifier = new_identity;

                ret = true;
            }

            return ret;
        }

        public string GetObjectName()
        {
            return this.ObjectName;
        }       
       
        public void SetDescription(string description)
        {
            this.DrawingDescription = description;
        }
        
        public void SetToolTip(string tip)
        {
            this.DrawingToolTip = tip;
        }
        
        public void SetChartName(string chartIdentifier)
        {
            this.ChartIdentifier = chartIdentifier; //set the chart identifier which defines which graph this chart belongs to
        }

        /// <summary>
        /// Overwrites one hotspot name; variable has to be a valid index into SelectedPointName or
        /// the list throws.
        /// </summary>
        public void SetSelectedPointName(string name, int variable)
        {
            SelectedPointName[variable] = name;
        }
              
        /** Set whether the text is shown or hidden */
        public virtual void SetTextHidden(bool hidden)
        {
            this.drawTextVisible = hidden;
        }

        //Set Text

        /** Set the text font. */
        public virtual bool SetTextFont(string font_name, int font_size, FXChartEnumEx.ENUM_FONT_STYLE font_style = FXChartEnumEx.ENUM_FONT_STYLE.FONT_REGULAR)
        {
            bool ret = false;

            try
            {
                // Only one style per call is possible: each enum value maps to a single FontStyle,
                // and any unlisted value becomes Regular.
                System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;

                switch (font_style)
                {                    
                    case FXChartEnumEx.ENUM_FONT_STYLE.FONT_STRIKEOUT:
                        fontStyle = System.Drawing.FontStyle.Strikeout;
                        break;

                    case FXChartEnumEx.ENUM_FONT_STYLE.FONT_ITALIC:
                        fontStyle = System.Drawing.FontStyle.Italic;
                        break;

                    case FXChartEnumEx.ENUM_FONT_STYLE.FONT_UNDERLINE:
                        fontStyle = System.Drawing.FontStyle.Underline;
                        break;

                    case FXChartEnumEx.ENUM_FONT_STYLE.FONT_BOLD:
                        fontStyle = System.Drawing.FontStyle.Bold;
                        break;

                    case FXChartEnumEx.ENUM_FONT_STYLE.FONT_REGULAR:                       
                    default:
                        fontStyle = System.Drawing.FontStyle.Regular;
                        break; //dont bother with others
                }

                // A null name or a size of zero or less keeps the current font, yet the method
                // still reports success.
                if (font_name != null && font_size > 0)
                {
                    this.drawFont = new System.Drawing.Font(font_name, font_size, fontStyle);
                }                

                ret = true;
            }
            catch (System.Exception ex)
            {
                // A failure here, such as the Font constructor rejecting its arguments, is logged
                // and the method returns false with the font unchanged.
                Logger.Log(EventLogLevel.Error,"Error when setting text font!!!", ex);
            }

            return ret;          
        }

        public virtual void SetTextFont(System.Drawing.Font font)
        {
            this.drawFont = font;
        }

        public virtual void SetTextColor(System.Drawing.Color color)
        {
            // Creates a new brush on every call.
            this.drawBrush = new System.Drawing.SolidBrush(color);
        }

        public virtual void SetTextStyle(FXChartEnumEx.ENUM_FONT_STYLE font_style = FXChartEnumEx.ENUM_FONT_STYLE.FONT_REGULAR)
        {
            //keep the current style unless another style is asked for
            System.Drawing.FontStyle style = drawFont.Style;

            // FONT_REGULAR and unlisted values fall through and leave the style read from the
            // current font, so this method cannot clear a style back to Regular.
            switch (font_style)
            {
                case FXChartEnumEx.ENUM_FONT_STYLE.FONT_STRIKEOUT:
                    style = System.Drawing.FontStyle.Strikeout;
                    break;

                case FXChartEnumEx.ENUM_FONT_STYLE.FONT_ITALIC:
                    style = System.Drawing.FontStyle.Italic;
                    break;

                case FXChartEnumEx.ENUM_FONT_STYLE.FONT_UNDERLINE:
                    style = System.Drawing.FontStyle.Underline;
                    break;

                case FXChartEnumEx.ENUM_FONT_STYLE.FONT_BOLD:
                    style = System.Drawing.FontStyle.Bold;
                    break;

                case FXChartEnumEx.ENUM_FONT_STYLE.FONT_REGULAR:
                default:                   
                    break; //dont bother with others
            }

            // Builds a new Font only when the style actually changes, keeping the current name and
            // size.
            if (drawFont.Style != style)
            {
                this.drawFont = new System.Drawing.Font(drawFont.Name, drawFont.Size, style);
            }
        }

        public virtual void SetTextAngle(float angle = 0)
        {
            this.FontDegree = angle;
        }

        public virtual void SetTextFormat(System.Drawing.StringFormat textformat)
        {
            this.drawFontFormat = textformat;
        }      
              
        /// <summary>
        /// Maps an anchor to the two alignments of drawFontFormat, which has to be non-null (set by
        /// SetTextFormat).
        /// </summary>
        public void SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT anchor)
        {
            FXChartEnumEx.ENUM_ANCHOR_POINT newAnchor = anchor;

            FontAnchor = (int)anchor;

            // The horizontal part of the anchor picks Alignment (LEFT gives Far, none gives
            // Center, RIGHT gives Near). The vertical part picks LineAlignment (LOWER gives Near,
            // none gives Center, UPPER gives Far).
            switch (newAnchor)
            {
                case FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_LEFT_LOWER:
                    this.drawFontFormat.Alignment     = System.Drawing.StringAlignment.Far;
                    this.drawFontFormat.LineAlignment = System.Drawing.StringAlignment.Near;
                    break;

                case FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_LOWER:
                    this.drawFontFormat.Alignment     = System.Drawing.StringAlignment.Center;
                    this.drawFontFormat.LineAlignment = System.Drawing.StringAlignment.Near;
                    break;

                case FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT_LOWER:
                    this.drawFontFormat.Alignment     = System.Drawing.StringAlignment.Near;
                    this.drawFontFormat.LineAlignment = System.Drawing.StringAlignment.Near;
                    break;

                case FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_LEFT:
                    this.drawFontFormat.Alignment     = System.Drawing.StringAlignment.Far;
                    this.drawFontFormat.LineAlignment = System.Drawing.StringAlignment.Center;
                    break;

                case FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_CENTER:
                    this.drawFontFormat.Alignment     = System.Drawing.StringAlignment.Center;
                    this.drawFontFormat.LineAlignment = System.Drawing.StringAlignment.Center;
                    break;

                case FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT:
                    this.drawFontFormat.Alignment     = System.Drawing.StringAlignment.Near;
                    this.drawFontFormat.LineAlignment = System.Drawing.StringAlignment.Center;
                    break;

                case FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_LEFT_UPPER:
                    this.drawFontFormat.Alignment     = System.Drawing.StringAlignment.Far;
                    this.drawFontFormat.LineAlignment = System.Drawing.StringAlignment.Far;
                    break;

                case FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_UPPER:
                    this.drawFontFormat.Alignment     = System.Drawing.StringAlignment.Center;
                    this.drawFontFormat.LineAlignment = System.Drawing.StringAlignment.Far;
                    break;

                case FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT_UPPER:
                    this.drawFontFormat.Alignment     = System.Drawing.StringAlignment.Near;
                    this.drawFontFormat.LineAlignment = System.Drawing.StringAlignment.Far;
                    break;

                // Any other anchor value falls back to Near/Near, which is the same as
                // ANCHOR_RIGHT_LOWER.
                default:
                    this.drawFontFormat.Alignment     = System.Drawing.StringAlignment.Near;
                    this.drawFontFormat.LineAlignment = System.Drawing.StringAlignment.Near;
                    break;
            }
        }

        /// <summary>
        /// Measures DrawingDescription in the current font. On an exception it returns false and
        /// leaves width and height as they were.
        /// </summary>
        public virtual bool GetTextSize(ref int width, ref int height)
        {
            bool ret = false;
           
            try
            {
                // The scratch bitmap only supplies a Graphics for MeasureString; its 200x200 size
                // does not limit the result.
                using (System.Drawing.Bitmap temp = new System.Drawing.Bitmap(200, 200))
                {
                    using (System.Drawing.Graphics gf = System.Drawing.Graphics.FromImage(temp))
                    {
                        System.Drawing.SizeF sz = gf.MeasureString(DrawingDescription, drawFont);

                        // The casts truncate, so a measured 57.8 x 13.4 returns 57 x 13.
                        width = (int)sz.Width;
                        height = (int)sz.Height;

                        ret = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Log(EventLogLevel.Error, "Error when getting text size!!!", ex);
            }

            return ret;
        }

        //line settings
        public virtual void SetDrawingHidden(bool hidden)
        {
            IsVisible = hidden;
        }

        /// <summary>
        /// Applies one flag to visibility, text visibility and selectability, then pushes it to the
        /// line and to every hotspot on the layer. The text shape is not touched here;
        /// DrawDescription removes it on its next call when the flag is false.
        /// </summary>
        public virtual void SetDrawingHidden(FXDrawLayerControl drawLayer, bool visible)
        {
            IsVisible = visible;

            drawTextVisible = visible;

            IsSelectable = visible;

            drawLayer.SetVisible(this.DrawingIdentifier, IsVisible); //set the line visibility

            // Iterates the names rather than the points, so renamed hotspots are still reached.
            for (int i = 0; i < SelectedPointName.Count; i++)
            {
                drawLayer.SetVisible(SelectedPointName[i], IsVisible); //set the points visibility
            }
        }

        /// <summary>
        /// Stores the validity flag and mirrors it onto the line and each hotspot; DrawDescription
        /// and DrawPrice hide the text while it is false.
        /// </summary>
        public virtual void SetDrawingValid(FXDrawLayerControl drawLayer, bool valid)
        {           
            IsPointValid = valid;

            drawLayer.SetValid(this.DrawingIdentifier, IsPointValid);

            for (int i = 0; i < SelectedPointName.Count; i++)
            {
                drawLayer.SetValid(SelectedPointName[i], IsPointValid);
            }
        }

        public void UpdateColorTheme(FXChartStyle.StyleTheme theme)
        {
            //update color
            System.Drawing.Color newcolor = zalviVo.Themes.FXChartStyle.ColorForKey(theme, "FgColor");
            // Takes the theme's "FgColor" for the line; the pen must already exist from SetPen.
            SetPenColor(newcolor);
            
        }

        public virtual bool SetPen(System.Drawing.Color clpen, int width, FXChartEnumEx.ENUM_LINE_STYLE style)
        {
            bool ret = false;

            System.Drawing.Drawing2D.DashStyle dashstyle = System.Drawing.Drawing2D.DashStyle.Solid;

            try
            {
                // Unlisted line styles fall to the default label and draw solid.
                switch (style)
                {
                    default:
                    case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID:
                        dashstyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        break;

                    case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASH:
                        dashstyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        break;

                    case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASHDOT:
                        dashstyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                        break;

                    case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASHDOTDOT:
                        dashstyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                        break;

                    case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DOT:
                        dashstyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        break;

                }

                //create the pen for the chart drawing             
                if (this.drawPen == null)
                {
                    // The first call creates the pen; later calls change the same Pen object,
                    // which layer shapes were given through SetPen.
                    this.drawPen = new System.Drawing.Pen(clpen, width);
                }
                else
                {
                    this.drawPen.Width = width;
                    this.drawPen.Color = clpen;
                }
                               

                this.drawPen.DashStyle = dashstyle;
            }
            catch (System.Exception ex)
            {
                Logger.Log(EventLogLevel.Error, "Error when setting pen for chart drawing!!!", ex);
            }

            return ret;
        }

        public virtual void SetPenColor(System.Drawing.Color? clpen)
        {
            // A null color leaves the pen as it is.
            if (clpen.HasValue)
            {
                this.drawPen.Color = clpen.Value;
            }
        }

        public virtual void SetPenWidth(int width)
        {
            // Needs the pen created by SetPen.
            this.drawPen.Width = width;
        }

        public virtual void SetPenStyle(FXChartEnumEx.ENUM_LINE_STYLE style)
        {
            System.Drawing.Drawing2D.DashStyle dashstyle = System.Drawing.Drawing2D.DashStyle.Solid;

            switch (style)
            {
                default:
                case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_SOLID:
                    dashstyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;

                case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASH:
                    dashstyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    break;

                case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASHDOT:
                    dashstyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                    break;

                case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DASHDOTDOT:
                    dashstyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                    break;

                case FXChartEnumEx.ENUM_LINE_STYLE.STYLE_DOT:
                    dashstyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    break;

            }

            this.drawPen.DashStyle = dashstyle;
        }

        /// <summary>
        /// Returns the timestamp where the line through the first two points reaches a price,
        /// working in pixel space; it returns long.MinValue when there are fewer than two points,
        /// when the line is flat on screen, or on error.
        /// </summary>
        public virtual long FindTimeStampFromPrice(double value, FXChartDetail cd, int line_index = 0)
        {

            long ret = long.MinValue;
                           
            try 
            {
                if (this.SelectedPoint.Count > 1)
                {                   

                    // Any positive line_index is reset to 0, so only points 0 and 1 are ever used;
                    // a negative value would make the index lookups throw, and the catch returns
                    // the default.
                    if (line_index > 0)
                    {
                        line_index = 0; //point at first line
                    }

                    // Converts both anchors to pixels so the interpolation matches what is on
                    // screen.
                    int x1 = cd.FindXIndexForTimestamp(this.SelectedPoint[line_index].Timestamp);

                    System.Drawing.Point p0 = cd.PixelPointAt(x1, SelectedPoint[line_index].YValue);

                    int x2 = cd.FindXIndexForTimestamp(this.SelectedPoint[line_index + 1].Timestamp);
                    System.Drawing.Point p1 = cd.PixelPointAt(x2, this.SelectedPoint[line_index + 1].YValue);

                    double? newSlope = double.NaN;
                    double? xx = null;

                    // A horizontal pixel line has no unique X for a price, so the result and the
                    // stored slope stay unchanged.
                    if (p1.Y - p0.Y != 0)
                    {
                        newSlope = ((double)(p0.X - p1.X)) / ((double)(p1.Y - p0.Y));

                        // Turns the price into a pixel row with the chart detail's conversion.
                        int yy = cd.YValueAtPixelPoint(value);

                        // Example: p0 = (100,200) and p1 = (200,100) give newSlope
                        // (100-200)/(100-200) = 1; a price at row 150 gives xx = 100 - 1*(150-200)
                        // = 150, which cd.XValueAt turns into a timestamp.
                        xx = p0.X - ((double)newSlope * ((double)(yy - p0.Y)));

                        ret = cd.XValueAt((int)(xx.Value));

                        // Updated only on success; getSlope returns this value.
                        slope = (double)newSlope;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Log(EventLogLevel.Error, "Error when finding timestamp from price!!!", ex);
            }

            return ret;
        }

        /// <summary>
        /// Inverse of FindTimeStampFromPrice: from an X position it returns the price on the line
        /// through points 0 and 1, or double.MinValue when there are fewer than two points, when
        /// the line is flat on screen, or on error.
        /// </summary>
        public virtual double FindxPriceFromIndex(int index, FXChartDetail cd, int line_index = 0)
        {

            double ret = double.MinValue;

            try 
            {
                if (this.SelectedPoint.Count > 1)
                {

                    if (line_index > 0)
                    {
                        line_index = 0; //point at first line
                    }

                    cd.XValueAt(index);

                    int x1 = cd.FindXIndexForTimestamp(this.SelectedPoint[line_index].Timestamp);

                    System.Drawing.Point p0 = cd.PixelPointAt(x1, SelectedPoint[line_index].YValue);

                    int x2 = cd.FindXIndexForTimestamp(this.SelectedPoint[line_index + 1].Timestamp);
                    System.Drawing.Point p1 = cd.PixelPointAt(x2, this.SelectedPoint[line_index + 1].YValue);

                    double? newSlope = double.NaN;
                    double? yy = null;

                    // A flat pixel line is skipped, so the return value stays double.MinValue.
                    if (p1.Y - p0.Y != 0)
                    {
                        newSlope = ((double)(p0.X - p1.X)) / ((double)(p1.Y - p0.Y));

                        // Converts the index argument to a pixel column with the chart detail
                        // before interpolating.
                        int xx = cd.XIndexAtPixelPoint(index);

                        // Same points as before (slope 1): xx = 150 gives yy = (100-150)/1 = -50,
                        // so the row is 200 + (-50) = 150, which cd.YValueAt turns into a price.
                        yy = ((double)(p0.X - xx)) / (double)newSlope;

                        int distance = (int)(p0.Y + (double)yy);

                        ret = cd.YValueAt(distance);

                        slope = (double)newSlope;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.Log(EventLogLevel.Error, "Error when finding x price from index!!!", ex);
            }

            return ret;
        }

        public virtual void SetSelectable(bool selectable)
        {
            this.IsSelectable = selectable;
        }

        /// <summary>
        /// Integer division truncates, so the midpoint of X values 3 and 4 is 3.
        /// </summary>
        public virtual System.Drawing.Point MiddlePoint(System.Drawing.Point point1, System.Drawing.Point point2)
        {
            //upper left point
            System.Drawing.Point result = new System.Drawing.Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);

            return result;
        }

        /// <summary>
        /// Takes the pixel midpoint and converts it back into a chart point with a price, index and
        /// timestamp.
        /// </summary>
        public virtual FXChartDrawingPoint MiddlePoint(System.Drawing.Point point1, System.Drawing.Point point2, FXChartDetail cd)
        {
            System.Drawing.Point tmp1 = point1, tmp2 = point2;

            //upper left point
            System.Drawing.Point res = MiddlePoint(tmp1, tmp2);

            FXChartDrawingPoint result = getPointFromChartDetail(res, cd);
            
            return result;
        }

        /// <summary>
        /// Converts both points to pixels for the midpoint position, and averages the timestamp,
        /// price and bar index separately.
        /// </summary>
        public virtual FXChartDrawingPoint MiddlePoint(FXChartDrawingPoint point1, FXChartDrawingPoint point2, FXChartDetail cd)
        {
            //convert into the pixel point
            int indexP1 = cd.FindXIndexForTimestamp(point1.Timestamp);
            int indexP2 = cd.FindXIndexForTimestamp(point2.Timestamp);

            System.Drawing.Point modifiedP1 = cd.PixelPointAt(indexP1, point1.YValue);
            System.Drawing.Point modifiedP2 = cd.PixelPointAt(indexP2, point2.YValue);

            // The timestamp is the plain average of the two, not the timestamp of middleIndex, so
            // the two can disagree when bars are unevenly spaced.
            long middleTimestamp = (point1.Timestamp + point2.Timestamp) / 2;
            double middlePrice = (point1.YValue + point2.YValue) / 2;

            // Truncating average: indexes 10 and 13 give 11.
            int middleIndex = (indexP1 + indexP2) / 2;

            FXChartDrawingPoint middlePoint1 = new FXChartDrawingPoint(MiddlePoint(modifiedP1, modifiedP2), middleIndex, middleTimestamp, middlePrice, ChartIdentifier);

            return middlePoint1;
        }

        /// <summary>
        /// Appends a point and its hotspot name. It returns false, adding nothing, when the point
        /// belongs to a different chart.
        /// </summary>
        public virtual bool AddPoint(FXChartDrawingPoint drawingPoint)
        {
            bool ret = false;
                       
            // The first accepted point fixes the chart, unless SetChartName or
            // UpdateChartIdentifier set it earlier.
            if (this.ChartIdentifier == null)  //take the chart identifier of the first point
            {
                this.ChartIdentifier = drawingPoint.ChartIdentifier;
            }
            else if (this.ChartIdentifier != drawingPoint.ChartIdentifier)  //the point belongs to another chart
            {
                return ret;
            }

            this.SelectedPoint.Add(drawingPoint);
            // The name uses the count before the append, so the third point is named
            // DrawingIdentifier + "P:2", matching its index in SelectedPoint.
            this.SelectedPointName.Add(this.DrawingIdentifier + "P:" + this.SelectedPointName.Count);

            ret = true;

            // The bounding box is rebuilt from points 0 and 1 only, so later points never widen
            // it.
            if (this.SelectedPoint.Count > 1) //2 point is enough to make a chart drawing
            { 
                this.addChartingRect();               
            }

            return ret;

        }      

        /// <summary>
        /// Replaces the point at index, which must already exist or the list throws. The hotspot
        /// name is not changed.
        /// </summary>
        public virtual bool UpdatePoint(int index, FXChartDrawingPoint drawingPoint)
        {
            bool ret = false;

            if (this.ChartIdentifier == null)  //take the chart identifier of the point
            {
                this.ChartIdentifier = drawingPoint.ChartIdentifier;
            }
            else if (this.ChartIdentifier != drawingPoint.ChartIdentifier)  //the point belongs to another chart
            {
                return ret;
            }

            // Same chart check as AddPoint; a rejected point leaves the list as it was.
            this.SelectedPoint[index] = drawingPoint;

            ret = true;

            if (this.SelectedPoint.Count > 1) //2 point is enough to make a chart drawing
            {
                this.addChartingRect();
            }

            return ret;

        }

        /// <summary>
        /// Keeps the first point of a drag; later calls are ignored until the origin is cleared.
        /// </summary>
        public virtual void AddBasePoint(FXChartDrawingPoint newMousePoint)
        {
            //base point to shift by while dragging
            if (this.shiftOriginPoint == null)
            {
                this.shiftOriginPoint = newMousePoint;
            }
        }

        public virtual bool IsDataReadyToDraw()
        {
            return (this.SelectedPoint.Count > 1);
        }

        public virtual void UpdateMousePoint(FXChartDetail chartDetail)
        { }

        /// <summary>
        /// Ends a drag: no point is being edited and the drag origin is cleared.
        /// </summary>
        public virtual void UpdateMousePoint()
        {
            EditingPoint = -1;
            shiftOriginPoint = null;
        }

        public virtual bool IsWithinDrawingRect(System.Drawing.Point mousePoint)
        {
            return this.drawingRect.Contains(mousePoint);
        }

        /// <summary>
        /// Inclusive test against the data-unit box; always false before two points exist, because
        /// of the sentinels set in initData.
        /// </summary>
        public virtual bool IsWithinChartRect(FXChartDrawingPoint mousePoint)
        {
            bool ret = false;
           
            if ((mousePoint.Timestamp <= this.dmaxX) && (mousePoint.Timestamp >= this.dminX) &&
                (mousePoint.YValue <= this.dmaxY) && (mousePoint.YValue >= this.dminY))
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Needs at least two points; AddPoint and UpdatePoint call it only then.
        /// </summary>
        public virtual void addChartingRect()
        {
            dminY = Math.Min(this.SelectedPoint[0].YValue, this.SelectedPoint[1].YValue);
            dmaxY = Math.Max(this.SelectedPoint[0].YValue, this.SelectedPoint[1].YValue);

            dminX = Math.Min(this.SelectedPoint[0].Timestamp, this.SelectedPoint[1].Timestamp);
            dmaxX = Math.Max(this.SelectedPoint[0].Timestamp, this.SelectedPoint[1].Timestamp);
        }
                        
        /// <summary>
        /// Returns the value stored by the last successful price or index lookup, which is the
        /// inverted, negated pixel slope; it is 0 before any lookup succeeds.
        /// </summary>
        public virtual double getSlope()
        {
            return this.slope;
        }

        /// <summary>
        /// Converts a pixel position into a chart point: the price comes from the row, the bar
        /// index from the column, and the timestamp from that index. The original pixel position is
        /// kept.
        /// </summary>
        public virtual FXChartDrawingPoint getPointFromChartDetail(System.Drawing.Point mousePoint, FXChartDetail cd)
        {
            long timeStampValue;
            double price = 0;

            price = cd.YValueAt(mousePoint.Y);

            int tmpX = cd.XIndexAtPixelValue(mousePoint.X);

            cd.PixelPointAt(tmpX, price);

            // The timestamp comes from the bar index, so it snaps to a bar rather than following
            // the exact mouse X.
            timeStampValue = cd.XValueAtIndex(tmpX);

            FXChartDrawingPoint result = new FXChartDrawingPoint(mousePoint, tmpX, timeStampValue, price, ChartIdentifier);

            return result;
        }

        /// <summary>
        /// Reverse conversion: finds the bar for the timestamp and returns its pixel position at
        /// the point's price.
        /// </summary>
        public virtual System.Drawing.Point getPointFromChartDetail(FXChartDrawingPoint point, FXChartDetail cd)
        {
            int x = cd.FindXIndexForTimestamp(point.Timestamp);

            System.Drawing.Point result = cd.PixelPointAt(x, point.YValue);

            return result;
        }

        /// <summary>
        /// The base class always reports false.
        /// </summary>
        public virtual bool IsOnTheLine(System.Drawing.Point mousePoint, FXChartDetail chartDetail)
        {
            bool ret = false;

            return ret;
        }

        /// <summary>
        /// Draws the line from the first point to the mouse while it is being placed, or between
        /// points 0 and 1 when newMousePoint is null.
        /// </summary>
        public virtual void DrawLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {            
            if (this.SelectedPoint.Count > 0)
            {
                // A mouse point on a different chart than the first anchor draws nothing, and it
                // also skips the Invalidate at the end.
                if ((newMousePoint != null) &&
                    (newMousePoint.ChartIdentifier != this.SelectedPoint[0].ChartIdentifier))
                {
                    return;
                }

                if (newMousePoint != null)
                {
                    //draw the new line
                    drawLayer.DrawLine(this.DrawingIdentifier, this.SelectedPoint[0].Point.X, this.SelectedPoint[0].Point.Y, newMousePoint.Point.X, newMousePoint.Point.Y, false);
                    drawLayer.SetPen(this.DrawingIdentifier, this.drawPen);
                }
                else
                {
                    // This branch reads SelectedPoint[1], so it needs two points.
                    drawLayer.DrawLine(this.DrawingIdentifier, this.SelectedPoint[0].Point.X, this.SelectedPoint[0].Point.Y, this.SelectedPoint[1].Point.X, this.SelectedPoint[1].Point.Y, false);
                    drawLayer.SetPen(this.DrawingIdentifier, this.drawPen);
                }
            }

            drawLayer.Invalidate();
        }

        //edit line mode
        public virtual void DrawEditingLineOnDrawLayer(FXDrawLayerControl drawLayer, FXChartDrawingPoint newMousePoint, FXChartDetail cd)
        {
            // Assumes a two-point drawing: the point not being edited (0 when EditingPoint is
            // nonzero, otherwise 1) stays fixed and the line runs from it to the mouse, clipped to
            // the chart bounds.
            if (this.EditingPoint >= 0)
            {                
                System.Drawing.Rectangle drawRegion = cd.GetChartBound();

                //the point that is not being edited stays in place
                System.Drawing.Point fixedPoint = this.SelectedPoint[(EditingPoint != 0) ? 0 : 1].Point;

                //change line and anchor
                drawLayer.DrawLine(this.DrawingIdentifier, fixedPoint.X, fixedPoint.Y, newMousePoint.Point.X, newMousePoint.Point.Y, drawRegion, false);
                drawLayer.SetPen(this.DrawingIdentifier, this.drawPen);

                // Moves the edited hotspot to the mouse under its standard name.
                drawLayer.DrawHotSpot(this.DrawingIdentifier + "P:" + EditingPoint, newMousePoint.Point.X, newMousePoint.Point.Y, drawRegion, false);
                drawLayer.SetPen(this.DrawingIdentifier + "P:" + EditingPoint, this.drawPen);
            }

            drawLayer.Invalidate();
        }

        /// <summary>
        /// Draws the description at the display point only while text is visible and the drawing is
        /// both visible and valid; in any other case it removes the shape named identifier.
        /// </summary>
        public virtual void DrawDescription(FXDrawLayerControl drawLayer, string identifier, FXChartDrawingPoint display, System.Drawing.Rectangle drawBound)
        {
            if ((drawTextVisible) && (this.IsVisible) && (this.IsPointValid))
            {
                drawLayer.DrawString(identifier, display.Point.X, display.Point.Y, this.DrawingDescription, drawFont, drawBrush, this.drawFontFormat, drawBound, false);

                drawLayer.SetTextFont(identifier, drawFont);

                // Stored only when drawn, so TextDisplayPoint keeps the last shown position.
                this.TextDisplayPoint = display;
            }
            else
            {
                drawLayer.RemoveDrawing(identifier);
            }

            drawLayer.Invalidate();
        }

        public virtual void RemoveDescription(FXDrawLayerControl drawLayer)
        {
            // Removes only the "-Text" shape and only while text is flagged visible.
            if (this.drawTextVisible)
            {
                drawLayer.RemoveDrawing(this.DrawingIdentifier + "-Text");
            }
        }       

        /// <summary>
        /// Like DrawDescription but draws the given price string at X 0 of the layer, on the
        /// display point's row.
        /// </summary>
        public virtual void DrawPrice(FXDrawLayerControl drawLayer, string identifier, FXChartDrawingPoint display, System.Drawing.Rectangle drawBound, string price)
        {
            if ((this.drawTextVisible) && (this.IsVisible) && (this.IsPointValid))
            {
                drawLayer.DrawString(identifier, 0, display.Point.Y, price, drawFont, drawBrush, this.drawFontFormat, drawBound, false);

                drawLayer.SetTextFont(identifier, drawFont);

                this.TextDisplayPoint = display;
            }
            else
            {
                drawLayer.RemoveDrawing(identifier);
            }

            drawLayer.Invalidate();
        }

        public virtual void RemoveDrawnLineOnDrawyLayer(FXDrawLayerControl drawLayer)
        {
            drawLayer.RemoveDrawing(DrawingIdentifier);
        }

        public virtual void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, System.Drawing.Rectangle drawBound)
        {
            //draw all the hotspots

            for (int i = 0; i < this.SelectedPoint.Count; i++)
            {
                // Draws the hotspot under the generated name but sets the pen through
                // SelectedPointName[i]; the two agree as long as the names follow the
                // DrawingIdentifier + "P:" + i pattern that AddPoint and SetObjectName keep.
                drawLayer.DrawHotSpot(this.DrawingIdentifier + "P:" + i, this.SelectedPoint[i].Point.X, this.SelectedPoint[i].Point.Y, drawBound, false);
                drawLayer.SetPen(this.SelectedPointName[i], this.drawPen);
            }
        }

        public virtual void DrawHotSpotOnDrawLayer(FXDrawLayerControl drawLayer, string identifier, System.Drawing.Point point1, System.Drawing.Point point2, System.Drawing.Rectangle rect, int lineNum = 0)
        {
            // Only in editing mode. It moves the first two hotspots to the given pixel positions,
            // so it needs two names.
            if (this.IsEditing)
            {
                drawLayer.DrawHotSpot(this.SelectedPointName[0], point1.X, point1.Y, rect, false);
                drawLayer.SetPen(this.SelectedPointName[0], this.drawPen);

                drawLayer.DrawHotSpot(this.SelectedPointName[1], point2.X, point2.Y, rect, false);
                drawLayer.SetPen(this.SelectedPointName[1], this.drawPen);
            }
        }

        /// <summary>
        /// Removes the hotspot shapes for the names paired with each point; the line and text stay
        /// on the layer.
        /// </summary>
        public virtual void RemoveHotSpotOnDrawLayer(FXDrawLayerControl drawLayer)
        {
            for (int i = 0; i < this.SelectedPoint.Count; i++)
            {
                drawLayer.RemoveDrawing(this.SelectedPointName[i]);
            }
        }

        public virtual void StartEditingMode()
        {
            this.IsEditing = true;
        }

        /// <summary>
        /// Leaves editing mode, resets the edited index and the drag origin, and takes the hotspots
        /// off the layer.
        /// </summary>
        public virtual void EndEditingMode(FXDrawLayerControl drawLayer, System.Drawing.Point newPoint)
        {
            this.IsEditing = false;

            this.EditingPoint = -1;

            this.shiftOriginPoint = null;

            //finish this drawing
            this.RemoveHotSpotOnDrawLayer(drawLayer);
        }

        /// <summary>
        /// Moves the drawing and all its points to another chart, updating only the points whose
        /// identifier differs.
        /// </summary>
        public void UpdateChartIdentifier(string identifier)
        {
            this.ChartIdentifier = identifier;

            if ((TextDisplayPoint != null) && (TextDisplayPoint.ChartIdentifier != identifier))
            {
                TextDisplayPoint.UpdateChartIdentifier(identifier);
            }

            if ((shiftOriginPoint != null) && (shiftOriginPoint.ChartIdentifier != identifier))
            {
                shiftOriginPoint.UpdateChartIdentifier(identifier);
            }

            foreach (FXChartDrawingPoint drawingPoint in SelectedPoint)
            {
                if (drawingPoint.ChartIdentifier != identifier)
                {
                    drawingPoint.UpdateChartIdentifier(identifier);
                }
            }
        }
       

        /// <summary>
        /// Rebuilds a drawing from StringDescription output. Fields: 0 chart (not read here), 1
        /// identifier, 2 description, 3 tool number, 4 points, and an optional 5 market code. It
        /// returns null when there are fewer than five fields or on any error.
        /// </summary>
        public static FXChartDrawing GetChartDrawingFromString(string stringDesc, FXChartStyle.StyleTheme theme = FXChartStyle.StyleTheme.DEFAULT)
        {
            FXChartDrawing drawing = null;

            try
            {
                // StringSplitOptions.None keeps empty fields, so field positions survive an empty
                // description.
                string[] arr1 = stringDesc.Split(new string[] { ChartDrawingSep }, StringSplitOptions.None);

                if (arr1.Length >= 5)
                {
                    string identifier = arr1[1],
                           description = arr1[2];

                    // A non-numeric tool field throws here, and the catch returns null.
                    FXChart.DrawingTool drawingTool = (FXChart.DrawingTool)Int32.Parse(arr1[3]);

                    string pointsString = arr1[4];

                    int marketCode = -1;

                    // Older five-field strings have no market code and get -1.
                    if (arr1.Length >= 6)
                    {
                        marketCode = Int32.Parse(arr1[5]);
                    }

                    // A tool value that no case handles leaves drawing null, so the SetDescription
                    // call below throws and the catch returns null.
                    switch (drawingTool)
                    {
                        case FXChart.DrawingTool.ArcLine:
                            drawing = new FXChartDrawingArcLine(identifier, drawingTool, theme);
                            break;

                        case FXChart.DrawingTool.OpenBuyTool:
                        case FXChart.DrawingTool.OpenSellTool:
                            drawing = new FXChartDrawingPicture(identifier, drawingTool, theme);
                            break;

                        case FXChart.DrawingTool.SettleBuyTool:
                        case FXChart.DrawingTool.SettleSellTool:
                            drawing = new FXChartDrawingPicture(identifier, drawingTool, theme);
                            break;

                        case FXChart.DrawingTool.ProjectedParallelLine:
                            drawing = new FXChartDrawingProjectedParallel(identifier, drawingTool, theme);
                            break;

                        case FXChart.DrawingTool.FanLine:
                            drawing = new FXChartDrawingFanLine(identifier, drawingTool, theme);
                            break;

                        case FXChart.DrawingTool.TrendLine:
                            drawing = new FXChartDrawingTrendLine(identifier, drawingTool, theme);
                            break;
                        case FXChart.DrawingTool.RetracementLine:
                            drawing = new FXChartDrawingRetracement(identifier, drawingTool, theme);
                            break;
                        case FXChart.DrawingTool.VerticalLine:
                             drawing = new FXChartDrawingVerticalLine(identifier, drawingTool, theme);
                            break;
                        case FXChart.DrawingTool.HorizontalLine:
                            drawing = new FXChartDrawingHorizontalLine(identifier, drawingTool, theme);
                            break;
                        case FXChart.DrawingTool.CycleLine:
                            drawing = new FXChartDrawingCycle(identifier, drawingTool, theme);
                            break;
                        case FXChart.DrawingTool.ProjectedTrendLine:
                            drawing = new FXChartDrawingProjectedTrend(identifier, drawingTool, theme);
                            break;
                        case FXChart.DrawingTool.ParallelLine:
                            drawing = new FXChartDrawingParallelLine(identifier, drawingTool, theme);
                            break;
                        case FXChart.DrawingTool.TrendLineByAngle:
                             drawing = new FXChartDrawingTrendLineByAngle(identifier, drawingTool, theme);
                            break;
                        case FXChart.DrawingTool.Picture:
                            drawing = new FXChartDrawingPicture(identifier, drawingTool, theme);
                            break;
                        case FXChart.DrawingTool.Text:
                            drawing = new FXChartDrawingText(identifier, drawingTool);
                            break;
                    }

                    // Replaces the identifier-based default text set in initData.
                    drawing.SetDescription(description);

                    // RemoveEmptyEntries drops the empty piece after the trailing point separator
                    // that StringDescription writes.
                    string[] pointsArr = pointsString.Split(new string[] { ChartDrawingPointSep }, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < pointsArr.Length; i++)
                    {
                        string pointString = pointsArr[i];

                        FXChartDrawingPoint toAdd = FXChartDrawingPoint.GetPointFromString(pointString);

                        if (toAdd != null)
                        {
                            // The chart identifier is not read from field 0; the first accepted
                            // point sets it through AddPoint, and a point from another chart is
                            // skipped.
                            drawing.AddPoint(toAdd);
                        }
                    }

                    drawing.MarketCode = marketCode;
                }
            }
            catch (System.Exception ex)
            {
                // Any parse or construction failure discards the partly built drawing.
                drawing = null;
                Logger.Log(EventLogLevel.Error,"Error when getting chart drawing from string!!!", ex);
            }

            return drawing;

        }

        public virtual string GetDescription()
        {
            return this.DrawingDescription;
        }

        /// <summary>
        /// Writes the drawing in the format GetChartDrawingFromString reads: chart, identifier,
        /// description, tool number and points joined by ChartDrawingSep, then a trailing separator
        /// and the market code.
        /// </summary>
        public virtual string StringDescription()
        {
            StringBuilder sBuilder = new StringBuilder();

            // The tool is written as its integer value, so renumbering the DrawingTool enum
            // changes how saved strings load.
            sBuilder.Append(this.ChartIdentifier).Append(ChartDrawingSep).Append(this.DrawingIdentifier).Append(ChartDrawingSep).Append(this.DrawingDescription).Append(ChartDrawingSep).Append(((int)this.DrawingTool)).Append(ChartDrawingSep);

            // Each point is followed by ChartDrawingPointSep, so two points give
            // "p0CDPL|CDPLp1CDPL|CDPL"; with no points the field is empty.
            foreach (FXChartDrawingPoint p in this.SelectedPoint)
            {
                sBuilder.Append(p.StringDescription());
                sBuilder.Append(ChartDrawingPointSep);
            }

            sBuilder.Append(ChartDrawingSep);

            // The market code is always written, so output from this method always has six fields.
            sBuilder.Append(MarketCode);

            return sBuilder.ToString();
        }

        /// <summary>
        /// Returns the next counter value as text: 1, 2, 3 and so on, starting again from 1 in each
        /// process.
        /// </summary>
        public static string UniqueDrawingIdentifier()
        {
            // At long.MaxValue the counter is reset to 0 before the increment, so it wraps back to
            // 1 instead of overflowing.
            if (drawingIdentifierSeed >= long.MaxValue)
            {
                drawingIdentifierSeed = 0;
            }

            drawingIdentifierSeed++;

            return drawingIdentifierSeed.ToString();
        }
       
    }
}
