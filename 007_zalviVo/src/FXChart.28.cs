using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Lanvibex;
using zalviVo.Themes;
using zalviVo.ChartDrawing;
using zalviVo.Drawing;
using zalviVo.ChartDetail;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        //=================
        #region Class Data
        //=================        
        #endregion

        //==================
        #region Constructor
        //==================
        static FXChart()
        {
            // Runs once, before the first FXChart is created or any of its static members is used,
            // so every chart instance shares this value of 200. Changing it here changes the
            // number of data points shown at once for all charts unless other code reassigns it
            // later.
            MAX_DATA_SHOWN = 200;
        }
        #endregion

        //============
        #region Logs
        //============    
        #endregion

        //=================
        #region Public API
        //=================
        #endregion
        //=================
        #region Protected API
        //=================
        #endregion
        //===============
        #region Internal
        //===============
        #endregion
        //========
        #region Properties
        //========
        #endregion

        //========
        #region Public/Protected Methods
        //========
        //======
        #region Private Methods
        //======
        #endregion
        #endregion
    }
}
