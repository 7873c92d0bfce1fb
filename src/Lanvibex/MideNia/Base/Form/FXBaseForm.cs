/*
 * A dockable base window that gives each derived panel a menu-item identity, a preference record,
 * theme colours, an optional deferred load step and a lazily built loading overlay. Constructors
 * run InitForm, which makes sure the shared main-window preference has a default font and sets the
 * app icon; the menu-item constructor then binds the menu item and fetches or creates the
 * per-panel preference. When the handle is created, SetupUI colours the control tree once. OnLoad
 * applies the dock theme, can start a thread that posts AsyncOnLoadInitialization back to the UI
 * thread, and begins tracking minimize and restore of the floating window.
 */
namespace Lanvibex.MideNia.Base.Form
{
    using Lanvibex.MideNia.Main;
    using Lanvibex.MideNia.Main.Menu;
    using Lanvibex.OblaNor.Menu;
    using Lanvibex.MideNia.Base.Control;
    using Lanvibex.Preference;
    using Lanvibex.Util;
    using Lanvibex.Themes;
    using WeifenLuo.WinFormsUI.Docking;
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Lanvibex.MideNia.Base.Control.FXTelerik;
    using jaldaNia;
    using System.Threading;
    using System.Configuration;

    public class FXBaseForm : DockContent
    {
        #region Properties
        /// <summary>
        /// Set to true at the end of UpdateColor for this form. After that, later UpdateColor calls
        /// that reach this form return at once, which also skips its whole subtree.
        /// </summary>
        public bool IsUIColorUpdated = false;
        public bool IsSupportMultiOpen { get; protected set; }
        public FXMenuItemKey Key { get; protected set; }
        public string MultiWindowKey { get; set; }
        public FXMenuItem MenuItem { get; private set; }
        protected FEPreference preference;
        private FXLoadingControl _loadingControl;
        /// <summary>
        /// Reads MenuItem, so SetMenuItem must have run first. The getter also writes
        /// MultiWindowKey, filling an empty key with "0". For example, a multi-open form with menu
        /// key Foo and no window key yields "Foo_0".
        /// </summary>
        public string UniqueKey
        {
            get
            {
                if (this.IsSupportMultiOpen)
                {
                    if (MultiWindowKey == null || MultiWindowKey.Length == 0)
                    {
                        MultiWindowKey = "0";
                    }

                    return MenuItem.MenuItemKey.ToString() + "_" + MultiWindowKey;
                }
                else
                {
                    return MenuItem.MenuItemKey.ToString();
                }
            }
        }

        /// <summary>
        /// Set only by the bool constructor and read only in OnLoad.
        /// </summary>
        protected bool bStartOnLoadThread;

        /// <summary>
        /// Built on first access, sized to the form's bounds at that moment and added hidden as a
        /// child control. ShowLoading then resizes and places it. Because first access changes
        /// Controls, it belongs on the UI thread.
        /// </summary>
        protected FXLoadingControl LoadingControl
        {
            get
            {
                if (null == _loadingControl)
                {
                    FXLoadingControl loadingControl = new FXLoadingControl();
                    loadingControl.Size = this.Bounds.Size;
                    loadingControl.Location = new Point(0, 0);
                    this.Controls.Add(loadingControl);
                    loadingControl.Visible = false;
                    _loadingControl = loadingControl;
                }

                return _loadingControl;
            }
        }

        private bool isMinimized;

        /// <summary>
        /// The setter copies a changed value into the panel preference, but only once SetMenuItem
        /// has assigned one.
        /// </summary>
        public bool IsMinimized
        {
            get
            {
                return isMinimized;
            }
            set
            {
                if (isMinimized != value)
                {
                    isMinimized = value;

                    if (preference != null)
                    {
                        preference.IsMinimized = value;
                    }
                }
            }
        }
        #endregion

        #region Initialize

        public FXBaseForm()
        {
            InitForm();
        }

        /// <summary>
        /// InitForm runs before the flag is stored, which is harmless because only OnLoad reads the
        /// flag.
        /// </summary>
        public FXBaseForm(bool bStartOnLoadThread)
        {
            InitForm();
            this.bStartOnLoadThread = bStartOnLoadThread;
        }

        /// <summary>
        /// Platform.instance may be null, and then the form keeps its default icon.
        /// </summary>
        private void InitForm()
        {
            FXMainWindowPref pref = GetPref();
            if (pref.DefaultFont == null)
            {
                pref.DefaultFont = pref.LoadDefaultFont();
            }

            IsSupportMultiOpen = false;
            this.Key = FXMenuItemKey.Unknown;

            Platform platform = Platform.instance;

            if (platform != null)
            {
                this.Icon = platform.GetAppLogo();
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor, so bStartOnLoadThread stays false.
        /// IsSupportMultiOpen is still false when SetMenuItem runs, because a derived constructor
        /// body only runs after this one.
        /// </summary>
        public FXBaseForm(FXMenuItem menuItem)
            : this()
        {
            SetMenuItem(menuItem);
        }
        #endregion

        /// <summary>
        /// The handle exists before Load fires, so colouring is in place before OnLoad runs.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            SetupUI();
        }

        protected FXMainWindowPref GetPref()
        {
            // Looks up the preference stored under the key "36" without creating it, and creates
            // it through FormHelper if it is missing. The cast throws InvalidCastException if the
            // stored preference is of another type.
            FEPreference pref = FEPreferenceManager.Instance.GetPanelPreferences(36.ToString(), false);

            if (pref == null)
            {
                pref = FormHelper.CreatePreferenceWithMenuItemKey(36.ToString(), null);
            }

            return (FXMainWindowPref)pref;
        }

        #region FXBaseForm OnLoad/OnClosed/OnDockStateChanged
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.Pane != null)
            {
                // Pane is null while the content is not yet placed in a dock panel.
                this.Pane.DockPanel.Theme = FXStyle.CreateFXDockPaneTheme();
            }

            if (bStartOnLoadThread)
            {
                // The thread does no work of its own: off the UI thread InvokeRequired is true, so
                // it only posts AsyncOnLoadInitialization through BeginInvoke. The override
                // therefore runs on the UI thread after the current message has been handled.
                Thread asyncOnLoadInitThread = new Thread(this.AsyncOnLoadInitializationThreadSafe);
                asyncOnLoadInitThread.Start();
            }

            this.SizeChanged += FXBaseForm_SizeChanged;
        }

        private void FXBaseForm_SizeChanged(object sender, EventArgs e)
        {
            //若form back from minimize，在sizechanged event呼叫. 呼叫restoreFromMinimize()
            if (this.FloatPane != null && this.FloatPane.FloatWindow != null)
            {
                // Only the change from minimized to not minimized calls RestoreFromMinimize.
                // Docked forms have no FloatPane and are not tracked.
                bool wasMinimized = IsMinimized;
                if (this.FloatPane.FloatWindow.WindowState == FormWindowState.Minimized)
                {
                    IsMinimized = true;
                }
                else
                {
                    IsMinimized = false;
                }

                if (wasMinimized && !IsMinimized) //Back from minimize
                {
                    this.RestoreFromMinimize();
                }
            }
        }

        /// <summary>
        /// Hook for subclasses, called when the floating window comes back from minimized.
        /// </summary>
        protected virtual void RestoreFromMinimize()
        {
            //do nothing default.
        }

        /// <summary>
        /// Has no effect while the form is docked rather than floating.
        /// </summary>
        protected virtual void Minimize()
        {
            //Minimize FloatWindow.
            if (this.FloatPane != null && this.FloatPane.FloatWindow != null)
            {
                this.FloatPane.FloatWindow.WindowState = FormWindowState.Minimized;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Hands keyboard focus back to the main window once this panel closes.
            if (Program.MainForm != null)
            {
                ((Control)Program.MainForm).Focus();
            }
        }

        protected override void OnDockStateChanged(EventArgs e)
        {
            base.OnDockStateChanged(e);

            ////Google doc: floating windows, once docked, should be freely floatable so user can resize it.
            if(DockState == DockState.Float) // Floating.
            {
                // In the Float state the parent is the DockPane that owns the float window. The
                // border becomes sizable unless the "Environment.OS" app setting is exactly "MAC".
                // If the setting is missing, it reads as null and the border is still made
                // sizable.
                Form floatWindow = ((DockPane)Parent).FloatWindow;
                string oS = ConfigurationManager.AppSettings["Environment.OS"];
                if(!string.Equals("MAC",oS))
                {
                    floatWindow.FormBorderStyle = FormBorderStyle.Sizable;
                }
                floatWindow.MinimizeBox = true;
                floatWindow.MaximizeBox = true;
                floatWindow.ShowInTaskbar = false;
                floatWindow.Icon = this.Icon;
            }
            ((Control)Program.MainForm).Focus();
        }
        #endregion

        protected void AsyncOnLoadInitializationThreadSafe()
        {
            // Either way, AsyncOnLoadInitialization runs on the UI thread.
            if(InvokeRequired)
            {
                BeginInvoke(new Action(AsyncOnLoadInitialization));
                return;
            }

            AsyncOnLoadInitialization();
        }

        /// <summary>
        /// Hook for derived forms. It runs only when the form was built with bStartOnLoadThread set
        /// to true.
        /// </summary>
        protected virtual void AsyncOnLoadInitialization()
        {
            
        }

        /// <summary>
        /// Layout is suspended so that recolouring every child causes a single layout pass.
        /// </summary>
        protected virtual void SetupUI()
        {
            this.SuspendLayout();
            UpdateColor(this);
            this.ResumeLayout();
        }

        protected virtual void ShowLoading()
        {
            ShowLoading(Rectangle.Empty);
        }

        protected virtual void ShowLoading(Rectangle loadingRect)
        {
            FXLoadingControl loadingControl = LoadingControl;
            
            // Rectangle.Empty asks for automatic placement. For an 800x600 form the overlay is
            // 200x150 at (300, 150): centred horizontally and a third of the way down.
            if (loadingRect != Rectangle.Empty)
            {
                loadingControl.Size = loadingRect.Size;
                loadingControl.Location = loadingRect.Location;
            }
            else
            {
                loadingControl.Size = new Size(this.Width / 4, this.Height / 4);
                loadingControl.Location = new Point((this.Width - loadingControl.Width) / 2, ((this.Height - loadingControl.Height) / 3));
            }
            
            loadingControl.BringToFront();
            loadingControl.Visible = true;
            loadingControl.Start();
        }

        /// <summary>
        /// Calling this before ShowLoading still creates the overlay, then stops it and keeps it
        /// hidden.
        /// </summary>
        protected virtual void HideLoading()
        {
            FXLoadingControl loadingControl = LoadingControl;
            loadingControl.Stop();
            loadingControl.Visible = false;
        }

        /// <summary>
        /// Walks the control tree depth first. Each control gets only the first branch whose type
        /// test matches, so a control that matches an earlier test never reaches a later branch.
        /// Keep that in mind when reordering the branches or adding a subclass.
        /// </summary>
        public virtual void UpdateColor(Control control)
        {
            if (control == null)
            {
                return;
            }

            // A nested FXBaseForm that is already coloured is skipped together with all of its
            // children.
            if (control is FXBaseForm)
            {
                if (((FXBaseForm)control).IsUIColorUpdated)
                {
                    return;
                }
            }

            // update control default color.
            if (
                control is FXBaseForm ||
                control is TabPage ||
                control is TabControl ||
                control is FXTextbox
                )
            {
                control.BackColor = FXStyle.ColorForKey("BackColor");
                control.ForeColor = FXStyle.ColorForKey("ForeColor");
            }
            else if (control is FXGroupBox)
            {
                ((FXGroupBox)control).BackColor = FXStyle.ColorForKey("BackColor");
                ((FXGroupBox)control).ForeColor = FXStyle.ColorForKey("ForeColor");
                ((FXGroupBox)control).BorderColor = FXStyle.ColorForKey("GroupBoxLighterLine");
            }
            else if (control is MenuStrip)
            {
                control.BackColor = FXStyle.ColorForKey("TopMenuBarBackColor");
                ((MenuStrip)control).Renderer = new FXMenuStripRenderer();
                foreach (Object itemObj in ((MenuStrip)control).Items)
                {
                    ((ToolStripItem)itemObj).ForeColor = FXStyle.ColorForKey("TopMenuBarForeColor");
                }
            }
            else if (control is FXTabControl)
            {
                ((FXTabControl)control).ForeActiveColor = FXStyle.ColorForKey("DockActiveTabTextColor");
                ((FXTabControl)control).ForeInactiveColor = FXStyle.ColorForKey("DockInactiveTabTextColor");
                ((FXTabControl)control).BackActiveColor = FXStyle.ColorForKey("DockActiveTabColor");
                ((FXTabControl)control).BackInactiveColor = FXStyle.ColorForKey("DockInactiveTabColor");
            }
            else if (control is DockPanel)
            {
                ((DockPanel)control).DockBackColor = FXStyle.ColorForKey("MainBackColor");
            }
            else if (control is FXCustomScrollbar)
            {
                ((FXCustomScrollbar)control).ChannelColor = FXStyle.ColorForKey("ScrollBarBackColor");
            }
            else if (control is FXFlatComboBox)
            {
                ((FXFlatComboBox)control).BackColor = FXStyle.ColorForKey("ComboBoxBackColor");
                ((FXFlatComboBox)control).ForeColor = FXStyle.ColorForKey("ComboBoxForeColor");
                ((FXFlatComboBox)control).BorderColor = FXStyle.ColorForKey("ComboBoxBorderColor");
                ((FXFlatComboBox)control).ButtonColor = FXStyle.ColorForKey("ComboBoxButtonBackColor");
                ((FXFlatComboBox)control).ButtonForeColor = FXStyle.ColorForKey("ComboBoxTriangleColor");
            }
            else if (control is FXRadioButton)
            {
                ((FXRadioButton)control).ForeColor = FXStyle.ColorForKey("ForeColor");
                ((FXRadioButton)control).RefreshImage();
            }
            else if (control is LotSizeUpDown)
            {
                ((LotSizeUpDown)control).InvalidColor = FXStyle.ColorForKey("DownColor");
                ((LotSizeUpDown)control).ValidColor = FXStyle.ColorForKey("UpColor");
                ((LotSizeUpDown)control).BackColor = FXStyle.ColorForKey("NumericUpDownBackColor");
                ((LotSizeUpDown)control).BorderStyle = BorderStyle.None;
                ((LotSizeUpDown)control).ForeColor = ((LotSizeUpDown)control).ValidColor;
            }
            else if (control is Label)
            {
                control.ForeColor = FXStyle.ColorForKey("ForeColor");
                // A transparent background lets the parent's themed colour show through behind the
                // text.
                control.BackColor = Color.Transparent;
            }
            else if (control is FXTGridControl)
            { 
                control.BackColor = FXStyle.ColorForKey("GridBackColor");
            }
            else if (control is FXTScrollPanel)
            {
                ((FXTScrollPanel)control).RefreshControl();
            }
            else if (control is FXListConfigControl)
            {
                ((FXListConfigControl)control).UpdateColor();
            }
            else if (control is FXCheckBox)
            {
                ((FXCheckBox)control).RefreshImage();
            }
            else if (control is FXCallPutButton)
            {
                ((FXCallPutButton)control).UpdateColor();
            }
            else if (control is FXSelectionButton)
            {
                ((FXSelectionButton)control).RefreshColor();
                ((FXSelectionButton)control).UpdateColor();
            }
            else if (control is FXGeneralButton)
            {
                ((FXGeneralButton)control).UpdateColor();
            }

            // Children are coloured after their parent, so each child keeps the colours set for
            // its own type.
            foreach (Control c in control.Controls)
            {
                UpdateColor(c);
            }

            // The flag is set only after the whole subtree is done, so later calls do nothing. To
            // recolour the form, reset IsUIColorUpdated first.
            if(control is FXBaseForm)
            {
                ((FXBaseForm)control).IsUIColorUpdated = true;
            }
        }

        public void SetMenuItem(FXMenuItem menuItem)
        {
            // MultiWindowKey is defaulted to "0" before the preference lookup, so the preference
            // is keyed the same way as UniqueKey. IsSupportMultiOpen must already hold its final
            // value when this is called.
            Logger.Log(jaldaNia.EventLogLevel.Information, "Loading: " + menuItem.MenuItemKey, null);

            MenuItem = menuItem;
            Key = menuItem.MenuItemKey;
            Text = menuItem.Title;

            if(menuItem != null)
            {
                if(IsSupportMultiOpen)
                {
                    if (MultiWindowKey == null || MultiWindowKey.Length == 0)
                    {
                        MultiWindowKey = "0";
                    }
                }

                // Fetches the preference for this panel, creating it if needed, and keeps it so
                // that IsMinimized can mirror into it.
                FEPreference pref = FEPreferenceManager.Instance.GetAndCreatePanelPreferences(menuItem, this.IsSupportMultiOpen, MultiWindowKey);
                this.preference = pref;
            }
        }

        protected override string GetPersistString()
        {
            // Starts from the integer value of Key. With key 12, window key "2" and layout 3 the
            // result is "12_2.3"; with layout 0 it is "12_2"; a form that is not multi-open gives
            // "12". A null MultiWindowKey adds nothing after the "_".
            string key = ((int)this.Key).ToString();
            if(IsSupportMultiOpen)
            {
                if (FEPreferenceManager.MainPreference().CurrentLayout != 0)
	            {
                    key = key + "_" + MultiWindowKey + "." + FEPreferenceManager.MainPreference().CurrentLayout;
                }
	            else
	            {
                    key = key + "_" + MultiWindowKey;
	            }
            }

            return key;
        }

        /// <summary>
        /// Empty hook that derived forms can override to restore state from a persist string.
        /// </summary>
        public virtual void UpdateWithPersistString(string persistString)
        {
        }

        /// <summary>
        /// Defaults to true; derived forms can override it to return false.
        /// </summary>
        public virtual bool ShouldReloadWhenChangingLayout()
        {
            return true;
        }

        /// <summary>
        /// Defaults to true; derived forms can override it to opt out.
        /// </summary>
        public virtual bool IsSupportMultiLayout()
        {
            return true;
        }
    }
}
