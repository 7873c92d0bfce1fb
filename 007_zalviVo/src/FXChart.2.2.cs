using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.DataVisualization.Charting;
using System.Timers;

using zalviVo.Drawing;
using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
    }
}
