/*
 * A flat WinForms button that keeps a palette of twelve colours for its normal, disabled, hover
 * and pressed looks, and paints a one-pixel inner shadow along its top edge and a two-pixel drop
 * shadow along its bottom. The constructor and UpdateColor store the palette through SetColor. It
 * is only applied to the control when the handle is created outside the designer, or when
 * UpdateColor runs. Mouse and key handlers swap the two private shadow fields between their normal
 * and pressed colours. OnPaint reads those fields on every repaint.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System;

namespace Lanvibex.MideNia.Base.Control {
  /// <summary>
  /// FXFlatButton<br/>
  /// 扁平按鈕<br/>
  /// </summary>
  public class FXFlatButton : FXBaseButton {
    /// <summary>內陷陰影色</summary>
    private Color _innerShadowColor;
    /// <summary>投射陰影色</summary>
    private Color _dropShadowColor;

    /// <summary>顯示Focus外框</summary>
    protected override bool ShowFocusCues { get { return false; } }

    /// <summary>前景色</summary>
    protected Color foreColor;
    /// <summary>Disable前景色</summary>
    protected Color disableForeColor;
    /// <summary>背景色</summary>
    protected Color backColor;
    /// <summary>Disable背景色</summary>
    protected Color disableBackColor;
    /// <summary>滑鼠移動背景色</summary>
    protected Color hoverBackColor;
    /// <summary>滑鼠按下背景色</summary>
    protected Color downBackColor;
    /// <summary>內陷陰影色</summary>
    protected Color innerShadowColor;
    /// <summary>Disable內陷陰影色</summary>
    protected Color disableInnerShadowColor;
    /// <summary>滑鼠移動內陷陰影色</summary>
    protected Color hoverInnerShadowColor;
    /// <summary>滑鼠按下內陷陰影色</summary>
    protected Color downInnerShadowColor;
    /// <summary>投射陰影色</summary>
    protected Color dropShadowColor;
    /// <summary>滑鼠按下投射陰影色</summary>
    protected Color downDropShadowColor;

    /// <summary>
    /// FXFlatButton 構造函數
    /// </summary>
    public FXFlatButton(Color foreColor, Color disableForeColor, 
                        Color backColor, Color disableBackColor, Color hoverBackColor, Color downBackColor,
                        Color innerShadowColor, Color disableInnerShadowColor, Color hoverInnerShadowColor, Color downInnerShadowColor,
                        Color dropShadowColor, Color downDropShadowColor) {
      // Only stores the palette. ForeColor, BackColor, FlatAppearance and the shadow fields stay
      // unchanged until OnCreateControl or UpdateColor applies them.
      SetColor(foreColor, disableForeColor,
               backColor, disableBackColor, hoverBackColor, downBackColor,
               innerShadowColor, disableInnerShadowColor, hoverInnerShadowColor, downInnerShadowColor,
               dropShadowColor, downDropShadowColor);
    }

    /// <summary>
    /// Lets the base button draw first, so both shadow lines and any redrawn text land on top of
    /// its output.
    /// </summary>
    protected override void OnPaint(PaintEventArgs pevent) {
      base.OnPaint(pevent);

      Rectangle rect = this.ClientRectangle;
      Graphics g = pevent.Graphics;

      // A 1-pixel line across the top row of the client area, using whatever inner-shadow colour
      // the last state change chose.
      using (Pen pen = new Pen(_innerShadowColor, 1f)) {
        g.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
      }

      // When disabled and without an image, the text is drawn again in the current ForeColor,
      // centred both ways. UpdateEnableColor has set ForeColor to disableForeColor at this point.
      if ((this.Image == null) && (!this.Enabled)) {
        // 沒有圖片且是Disable
        using (SolidBrush brush = new SolidBrush(this.ForeColor)) {
          TextRenderer.DrawText(g, this.Text, this.Font, rect, this.ForeColor,
                                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
      }

      // With width 2 the y value is Bottom - 1. For a 30-pixel-high button that gives 29, and the
      // 2-pixel pen centred there covers roughly the last two pixel rows.
      using (Pen pen = new Pen(_dropShadowColor, 2f)) {
        g.DrawLine(pen, rect.Left, rect.Bottom - pen.Width + 1, rect.Right, rect.Bottom - pen.Width + 1);
      }
    }

    protected override void OnEnabledChanged(System.EventArgs e) {
      // Colours are switched before base runs, so EnabledChanged handlers raised by base already
      // see the disabled or normal palette.
      UpdateEnableColor();
      base.OnEnabledChanged(e);   // Mono enables the button's window for the mouse here
    }

    protected override void OnKeyPress(KeyPressEventArgs e) {
      // Space or Enter gives the pressed shadow colours while the key is held.
      if ((e.KeyChar == ' ') || (e.KeyChar == '\r') || (e.KeyChar == '\r')) {
        _innerShadowColor = downInnerShadowColor;
        _dropShadowColor = downDropShadowColor;
      }
      base.OnKeyPress(e);
    }

    protected override void OnKeyUp(KeyEventArgs kevent) {
      // Releasing any key restores the normal shadow colours, not only the key that set them.
      _innerShadowColor = innerShadowColor;
      _dropShadowColor = dropShadowColor;
      base.OnKeyUp(kevent);
    }

    protected override void OnMouseDown(MouseEventArgs mevent) {
      // The pressed look lasts until OnMouseUp restores the normal shadow colours.
      _innerShadowColor = downInnerShadowColor;
      _dropShadowColor = downDropShadowColor;
      base.OnMouseDown(mevent);
    }

    protected override void OnMouseUp(MouseEventArgs mevent) {
      _innerShadowColor = innerShadowColor;
      _dropShadowColor = dropShadowColor;
      base.OnMouseUp(mevent);
    }

    protected override void OnCreateControl() {      
      base.OnCreateControl();
      // Skipped in the designer, so colours set there are not overwritten by the stored palette.
      // The order matters: the normal palette is applied first, then UpdateEnableColor overrides
      // it when the button starts disabled.
      if (LicenseManager.UsageMode != LicenseUsageMode.Designtime) {
        UpdateCreateControlColor();
        UpdateEnableColor();
      }
    }

    /// <summary>設定顏色</summary>
    /// <param name="foreColor">前景色</param>
    /// <param name="disableForeColor">Disable前景色</param>
    /// <param name="backColor">背景色</param>
    /// <param name="disableBackColor">Disable背景色</param>
    /// <param name="hoverBackColor">滑鼠移動背景色</param>
    /// <param name="downBackColor">滑鼠按下背景色</param>
    /// <param name="innerShadowColor">內陷陰影色</param>
    /// <param name="disableInnerShadowColor">Disable內陷陰影色</param>
    /// <param name="hoverInnerShadowColor">滑鼠移動內陷陰影色</param>
    /// <param name="downInnerShadowColor">滑鼠按下內陷陰影色</param>
    /// <param name="dropShadowColor">投射陰影色</param>
    /// <param name="downDropShadowColor">滑鼠按下投射陰影色</param>
    protected void SetColor(Color foreColor, Color disableForeColor,
                             Color backColor, Color disableBackColor,
                             Color hoverBackColor, 
                             Color downBackColor, Color innerShadowColor,
                             Color disableInnerShadowColor, Color hoverInnerShadowColor,
                             Color downInnerShadowColor, Color dropShadowColor,
                             Color downDropShadowColor) {
      // Assignment only. Nothing is repainted or applied to the control here.
      this.foreColor = foreColor;
      this.disableForeColor = disableForeColor;
      this.backColor = backColor;
      this.disableBackColor = disableBackColor;
      this.hoverBackColor = hoverBackColor;
      this.downBackColor = downBackColor;

      this.innerShadowColor = innerShadowColor;
      this.disableInnerShadowColor = disableInnerShadowColor;
      this.hoverInnerShadowColor = hoverInnerShadowColor;
      this.downInnerShadowColor = downInnerShadowColor;
      this.dropShadowColor = dropShadowColor;
      this.downDropShadowColor = downDropShadowColor;    
    }

    protected void UpdateEnableColor() {
      bool isEnable = this.Enabled;

      // Switches ForeColor, BackColor and the inner shadow between the normal and disabled
      // entries. The drop shadow is left as it is.
      this.ForeColor = isEnable ? foreColor : disableForeColor;
      this.BackColor = isEnable ? backColor : disableBackColor;
      _innerShadowColor = isEnable ? innerShadowColor : disableInnerShadowColor;
    }

    protected void UpdateCreateControlColor() {
      // Applies the normal palette unconditionally. Hover and pressed backgrounds are handed to
      // FlatAppearance, which draws them, rather than to OnPaint.
      this.ForeColor = foreColor;
      this.BackColor = backColor;
      this.FlatAppearance.MouseDownBackColor = downBackColor;
      this.FlatAppearance.MouseOverBackColor = hoverBackColor;
      _innerShadowColor = innerShadowColor;
      _dropShadowColor = dropShadowColor;
    }

    /// <summary>更新顏色</summary>
    /// <param name="foreColor">前景色</param>
    /// <param name="disableForeColor">Disable前景色</param>
    /// <param name="backColor">背景色</param>
    /// <param name="disableBackColor">Disable背景色</param>
    /// <param name="hoverBackColor">滑鼠移動背景色</param>
    /// <param name="downBackColor">滑鼠按下背景色</param>
    /// <param name="innerShadowColor">內陷陰影色</param>
    /// <param name="disableInnerShadowColor">Disable內陷陰影色</param>
    /// <param name="hoverInnerShadowColor">滑鼠移動內陷陰影色</param>
    /// <param name="downInnerShadowColor">滑鼠按下內陷陰影色</param>
    /// <param name="dropShadowColor">投射陰影色</param>
    /// <param name="downDropShadowColor">滑鼠按下投射陰影色</param>
    public void UpdateColor(Color foreColor, Color disableForeColor,
                               Color backColor, Color disableBackColor,
                               Color hoverBackColor, Color downBackColor,
                               Color innerShadowColor, Color disableInnerShadowColor, Color hoverInnerShadowColor,
                               Color downInnerShadowColor,
                               Color dropShadowColor, Color downDropShadowColor) {
      // Stores the new palette and then reapplies it in the same order OnCreateControl uses:
      // normal colours first, then the disabled override. Calling it while the button is held
      // resets the shadows to their normal colours.
      SetColor(foreColor, disableForeColor,
               backColor, disableBackColor, hoverBackColor, downBackColor,
               innerShadowColor, disableInnerShadowColor, hoverInnerShadowColor, downInnerShadowColor,
               dropShadowColor, downDropShadowColor);
      UpdateCreateControlColor();
      UpdateEnableColor();
    }
  }
}
