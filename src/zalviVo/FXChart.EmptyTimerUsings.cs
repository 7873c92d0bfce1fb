namespace zalviVo
{
    using System.Windows.Forms.DataVisualization.Charting;
    using System.Windows.Forms;
    using Timer = System.Windows.Forms.Timer;
    using System.ComponentModel;
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
    }
}
