/*
 * Restyles a Telerik scrollable panel so its scrollbars use theme colors looked up by key through
 * FXStyle.ColorForKey, and moves focus to the inner PanelContainer. When the control is created at
 * run time, RefreshControl makes the panel background transparent and caps scrollbar thickness. It
 * then gives each scrollbar's track, both arrow buttons and thumb a solid fill and a four-sided
 * 1-pixel border. OnGotFocus and OnMouseClick both hand focus to PanelContainer.
 * ScrollBarValueAdjustment is a separate public reset that callers invoke on their own; nothing in
 * this class calls it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Lanvibex.Themes;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Primitives;

namespace Lanvibex.MideNia.Base.Control.FXTelerik
{
    [DesignerCategory("")]
    public class FXTScrollPanel : RadScrollablePanel
    {
        /// <summary>
        /// Runs when the control is created. Theme styling is applied only outside design time, so
        /// in the designer the panel keeps Telerik's default look and FXStyle is never consulted.
        /// </summary>
        protected override void OnCreateControl()
        {
            // The base creation logic runs first, so RefreshControl works on a control that has
            // finished its standard creation steps.
            base.OnCreateControl();

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                RefreshControl();
            }
        }

        /// <summary>
        /// Whenever the panel itself receives focus, focus is handed to PanelContainer, the inner
        /// control that hosts the child controls, so keyboard input goes there rather than staying
        /// on the outer panel.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            PanelContainer.Focus();
        }

        /// <summary>
        /// A click anywhere on the panel, after normal click handling, also moves focus to
        /// PanelContainer, matching what OnGotFocus does.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            this.PanelContainer.Focus();
        }

        /// <summary>
        /// Pins both scrollbars to the range 0..1 with the value at 0, which puts each thumb at its
        /// starting end. Value is assigned last, after both bounds are set, so 0 is checked against
        /// the final range rather than whatever range the bar had before.
        /// </summary>
        public void ScrollBarValueAdjustment()
        {
            this.VerticalScrollbar.Maximum = 1;
            this.VerticalScrollbar.Minimum = 0;
            this.VerticalScrollbar.Value = 0;

            this.HorizontalScrollbar.Maximum = 1;
            this.HorizontalScrollbar.Minimum = 0;
            this.HorizontalScrollbar.Value = 0;
        }

        /// <summary>
        /// Public, so it can be called again after creation, for example when theme colors change.
        /// Each call reads every color from FXStyle again and overwrites the same properties, so
        /// repeated calls leave the same result as one call.
        /// </summary>
        public void RefreshControl()
        {
            // Turns off Telerik's automatic scrolling to bring a focused child control into view,
            // so moving focus does not shift the visible area.
            this.AllowAutomaticScrollToControl = false;
            // Caps the vertical bar at 17 pixels wide while leaving its length unbounded
            // (Int32.MaxValue). The horizontal bar gets the mirror cap of 17 pixels high.
            this.VerticalScrollbar.MaximumSize = new Size(17, Int32.MaxValue);
            this.HorizontalScrollbar.MaximumSize = new Size(Int32.MaxValue, 17);

            // The panel fill and root element are made transparent so the parent's background
            // shows through. A Solid gradient style means only BackColor is painted, with no
            // gradient blend.
            this.PanelElement.Fill.BackColor = Color.Transparent;
            this.PanelElement.Fill.GradientStyle = GradientStyles.Solid;
            this.RootElement.BackColor = Color.Transparent;
            this.RootElement.ForeColor = Color.Transparent;

            // Relies on child index 1 of the scrollbar element being a FillPrimitive. If the
            // element tree differs, the as-cast yields null and the next line throws
            // NullReferenceException.
            FillPrimitive verticalFill = this.VerticalScrollbar.ScrollBarElement.Children[1] as FillPrimitive;
            verticalFill.GradientStyle = GradientStyles.Solid;
            verticalFill.BackColor = FXStyle.ColorForKey("ScrollBarBackColor");

            // In each vertical arrow button, the left and bottom edges use the LeftTop border key
            // and the top and right edges use the RightBottom key. Shadow colors match their edge
            // colors, so every edge renders as one flat 1-pixel color.
            ScrollBarButton firstButton = this.VerticalScrollbar.ScrollBarElement.FirstButton;
            firstButton.ButtonBorder.FitToSizeMode = RadFitToSizeMode.FitToParentContent;
            firstButton.ButtonFill.GradientStyle = GradientStyles.Solid;
            firstButton.ButtonFill.BackColor = FXStyle.ColorForKey("ScrollBarButtonBackColor");
            firstButton.ArrowPrimitive.ForeColor = FXStyle.ColorForKey("ScrollBarButtonArrowBackColor");
            firstButton.ButtonBorder.BoxStyle = BorderBoxStyle.FourBorders;
            firstButton.ButtonBorder.LeftColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            firstButton.ButtonBorder.LeftShadowColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            firstButton.ButtonBorder.LeftWidth = 1F;
            firstButton.ButtonBorder.TopColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            firstButton.ButtonBorder.TopShadowColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            firstButton.ButtonBorder.TopWidth = 1F;
            firstButton.ButtonBorder.RightColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            firstButton.ButtonBorder.RightShadowColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            firstButton.ButtonBorder.RightWidth = 1F;
            firstButton.ButtonBorder.BottomColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            firstButton.ButtonBorder.BottomShadowColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            firstButton.ButtonBorder.BottomWidth = 1F;
            // The -2 right margin is set only on the two vertical arrow buttons; the horizontal
            // buttons below keep their default margin.
            firstButton.ButtonBorder.Margin = new System.Windows.Forms.Padding(0, 0, -2, 0);

            // The second vertical button receives exactly the same settings as the first, so the
            // up and down arrows look identical.
            ScrollBarButton secondButton = this.VerticalScrollbar.ScrollBarElement.SecondButton;
            secondButton.ButtonBorder.FitToSizeMode = RadFitToSizeMode.FitToParentContent;
            secondButton.ButtonFill.GradientStyle = GradientStyles.Solid;
            secondButton.ButtonFill.BackColor = FXStyle.ColorForKey("ScrollBarButtonBackColor");
            secondButton.ArrowPrimitive.ForeColor = FXStyle.ColorForKey("ScrollBarButtonArrowBackColor");
            secondButton.ButtonBorder.BoxStyle = BorderBoxStyle.FourBorders;
            secondButton.ButtonBorder.LeftColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            secondButton.ButtonBorder.LeftShadowColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            secondButton.ButtonBorder.LeftWidth = 1F;
            secondButton.ButtonBorder.TopColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            secondButton.ButtonBorder.TopShadowColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            secondButton.ButtonBorder.TopWidth = 1F;
            secondButton.ButtonBorder.RightColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            secondButton.ButtonBorder.RightShadowColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            secondButton.ButtonBorder.RightWidth = 1F;
            secondButton.ButtonBorder.BottomColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            secondButton.ButtonBorder.BottomShadowColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            secondButton.ButtonBorder.BottomWidth = 1F;
            secondButton.ButtonBorder.Margin = new System.Windows.Forms.Padding(0, 0, -2, 0);


            // Setting GripImage to null removes the grip glyph, and turning off
            // PaintUsingParentShape makes the border a plain box. On the vertical thumb, the left
            // and bottom edges use the ThumbRight key and the top and right edges use the
            // LeftTopBottom key.
            ScrollBarThumb vThumbElement = this.VerticalScrollbar.ScrollBarElement.ThumbElement;
            vThumbElement.GripImage = null;
            vThumbElement.ThumbFill.GradientStyle = GradientStyles.Solid;
            vThumbElement.ThumbFill.BackColor = FXStyle.ColorForKey("ScrollBarThumbBackColor");
            vThumbElement.ThumbBorder.PaintUsingParentShape = false;
            vThumbElement.ThumbBorder.BoxStyle = BorderBoxStyle.FourBorders;
            vThumbElement.ThumbBorder.LeftColor = FXStyle.ColorForKey("ScrollBarThumbRightBorderColor");
            vThumbElement.ThumbBorder.LeftShadowColor = FXStyle.ColorForKey("ScrollBarThumbRightBorderColor");
            vThumbElement.ThumbBorder.LeftWidth = 1F;
            vThumbElement.ThumbBorder.TopColor = FXStyle.ColorForKey("ScrollBarThumbLeftTopBottomBorderColor");
            vThumbElement.ThumbBorder.TopShadowColor = FXStyle.ColorForKey("ScrollBarThumbLeftTopBottomBorderColor");
            vThumbElement.ThumbBorder.TopWidth = 1F;
            vThumbElement.ThumbBorder.RightColor = FXStyle.ColorForKey("ScrollBarThumbLeftTopBottomBorderColor");
            vThumbElement.ThumbBorder.RightShadowColor = FXStyle.ColorForKey("ScrollBarThumbLeftTopBottomBorderColor");
            vThumbElement.ThumbBorder.RightWidth = 1F;
            vThumbElement.ThumbBorder.BottomColor = FXStyle.ColorForKey("ScrollBarThumbRightBorderColor");
            vThumbElement.ThumbBorder.BottomShadowColor = FXStyle.ColorForKey("ScrollBarThumbRightBorderColor");
            vThumbElement.ThumbBorder.BottomWidth = 1F;


            // The horizontal track is styled like the vertical one and has the same requirement
            // that child index 1 be a FillPrimitive.
            FillPrimitive horizontalFill = this.HorizontalScrollbar.ScrollBarElement.Children[1] as FillPrimitive;
            horizontalFill.GradientStyle = GradientStyles.Solid;
            horizontalFill.BackColor = FXStyle.ColorForKey("ScrollBarBackColor");

            // The horizontal buttons pair their edges differently from the vertical ones. Left and
            // top use the LeftTop key and right and bottom use the RightBottom key, whereas the
            // vertical buttons swap the top and bottom colors.
            ScrollBarButton hFirstButton = this.HorizontalScrollbar.ScrollBarElement.FirstButton;
            hFirstButton.ButtonBorder.FitToSizeMode = RadFitToSizeMode.FitToParentContent;
            hFirstButton.ButtonFill.GradientStyle = GradientStyles.Solid;
            hFirstButton.ButtonFill.BackColor = FXStyle.ColorForKey("ScrollBarButtonBackColor");
            hFirstButton.ArrowPrimitive.ForeColor = FXStyle.ColorForKey("ScrollBarButtonArrowBackColor");
            hFirstButton.ButtonBorder.BoxStyle = BorderBoxStyle.FourBorders;
            hFirstButton.ButtonBorder.LeftColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            hFirstButton.ButtonBorder.LeftShadowColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            hFirstButton.ButtonBorder.LeftWidth = 1F;
            hFirstButton.ButtonBorder.TopColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            hFirstButton.ButtonBorder.TopShadowColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            hFirstButton.ButtonBorder.TopWidth = 1F;
            hFirstButton.ButtonBorder.RightColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            hFirstButton.ButtonBorder.RightShadowColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            hFirstButton.ButtonBorder.RightWidth = 1F;
            hFirstButton.ButtonBorder.BottomColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            hFirstButton.ButtonBorder.BottomShadowColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            hFirstButton.ButtonBorder.BottomWidth = 1F;

            // The second horizontal button copies the first one's settings exactly.
            ScrollBarButton hSecondButton = this.HorizontalScrollbar.ScrollBarElement.SecondButton;
            hSecondButton.ButtonBorder.FitToSizeMode = RadFitToSizeMode.FitToParentContent;
            hSecondButton.ButtonFill.GradientStyle = GradientStyles.Solid;
            hSecondButton.ButtonFill.BackColor = FXStyle.ColorForKey("ScrollBarButtonBackColor");
            hSecondButton.ArrowPrimitive.ForeColor = FXStyle.ColorForKey("ScrollBarButtonArrowBackColor");
            hSecondButton.ButtonBorder.BoxStyle = BorderBoxStyle.FourBorders;
            hSecondButton.ButtonBorder.LeftColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            hSecondButton.ButtonBorder.LeftShadowColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            hSecondButton.ButtonBorder.LeftWidth = 1F;
            hSecondButton.ButtonBorder.TopColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            hSecondButton.ButtonBorder.TopShadowColor = FXStyle.ColorForKey("ScrollBarButtonLeftTopBorderColor");
            hSecondButton.ButtonBorder.TopWidth = 1F;
            hSecondButton.ButtonBorder.RightColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            hSecondButton.ButtonBorder.RightShadowColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            hSecondButton.ButtonBorder.RightWidth = 1F;
            hSecondButton.ButtonBorder.BottomColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            hSecondButton.ButtonBorder.BottomShadowColor = FXStyle.ColorForKey("ScrollBarButtonRightBottomBorderColor");
            hSecondButton.ButtonBorder.BottomWidth = 1F;

            // On the horizontal thumb, left and top take the LeftTopBottom key and right and
            // bottom take the ThumbRight key, a different edge pairing from the vertical thumb.
            ScrollBarThumb hThumbElement = this.HorizontalScrollbar.ScrollBarElement.ThumbElement;
            hThumbElement.GripImage = null;
            hThumbElement.ThumbFill.GradientStyle = GradientStyles.Solid;
            hThumbElement.ThumbFill.BackColor = FXStyle.ColorForKey("ScrollBarThumbBackColor");
            hThumbElement.ThumbBorder.PaintUsingParentShape = false;
            hThumbElement.ThumbBorder.BoxStyle = BorderBoxStyle.FourBorders;
            hThumbElement.ThumbBorder.LeftColor = FXStyle.ColorForKey("ScrollBarThumbLeftTopBottomBorderColor");
            hThumbElement.ThumbBorder.LeftShadowColor = FXStyle.ColorForKey("ScrollBarThumbLeftTopBottomBorderColor");
            hThumbElement.ThumbBorder.LeftWidth = 1F;
            hThumbElement.ThumbBorder.TopColor = FXStyle.ColorForKey("ScrollBarThumbLeftTopBottomBorderColor");
            hThumbElement.ThumbBorder.TopShadowColor = FXStyle.ColorForKey("ScrollBarThumbLeftTopBottomBorderColor");
            hThumbElement.ThumbBorder.TopWidth = 1F;
            hThumbElement.ThumbBorder.RightColor = FXStyle.ColorForKey("ScrollBarThumbRightBorderColor");
            hThumbElement.ThumbBorder.RightShadowColor = FXStyle.ColorForKey("ScrollBarThumbRightBorderColor");
            hThumbElement.ThumbBorder.RightWidth = 1F;
            hThumbElement.ThumbBorder.BottomColor = FXStyle.ColorForKey("ScrollBarThumbRightBorderColor");
            hThumbElement.ThumbBorder.BottomShadowColor = FXStyle.ColorForKey("ScrollBarThumbRightBorderColor");
            hThumbElement.ThumbBorder.BottomWidth = 1F;

            // A bottom margin of 2 is applied only to the horizontal thumb's border; the vertical
            // thumb's border margin is left at its default.
            hThumbElement.ThumbBorder.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
        }
    }
}
