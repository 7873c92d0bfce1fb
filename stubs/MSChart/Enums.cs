// Stand-in for MS Chart (System.Windows.Forms.DataVisualization.Charting): the enumerations the
// project's code names. Own code written from the project's callers.
using System;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum AreaAlignmentOrientations { None = 0, Vertical = 1, Horizontal = 2, All = 3 }

    [Flags]
    public enum AreaAlignmentStyles { None = 0, Position = 1, PlotPosition = 2, AxesView = 4, Cursor = 8, All = 15 }

    public enum AxisEnabled { Auto, True, False }

    public enum AxisType { Primary, Secondary }

    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }

    public enum ChartValueType { Auto, Double, Single, Int32, Int64, UInt32, UInt64, String, DateTime, Date, Time, DateTimeOffset }

    public enum DateTimeIntervalType { Auto, Number, Years, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds, NotSet }

    public enum Docking { Top, Right, Bottom, Left }

    [Flags]
    public enum GridTickTypes { None = 0, TickMark = 1, Gridline = 2, All = 3 }

    public enum IntervalAutoMode { FixedCount, VariableCount }

    [Flags]
    public enum LabelAutoFitStyles { None = 0, IncreaseFont = 1, DecreaseFont = 2, StaggeredLabels = 4, LabelsAngleStep30 = 8, LabelsAngleStep45 = 16, LabelsAngleStep90 = 32, WordWrap = 64 }

    public enum LabelMarkStyle { None, SideMark, LineSideMark, Box }

    public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4, Star5, Star6, Star10 }

    public enum ScrollBarButtonStyles { None = 0, SmallScroll = 1, ResetZoom = 2, All = 3 }

    /// <summary>
    /// Ends at RangeColumn; MS Chart's enum also has Radar, Polar, Funnel, Pyramid and other types,
    /// which cannot be named here.
    /// </summary>
    public enum SeriesChartType { Point, FastPoint, Bubble, Line, Spline, StepLine, FastLine, Bar, StackedBar, StackedBar100, Column, StackedColumn, StackedColumn100, Area, SplineArea, StackedArea, StackedArea100, Pie, Doughnut, Stock, Candlestick, Range, SplineRange, RangeBar, RangeColumn }

    public enum TextOrientation { Auto, Horizontal, Rotated90, Rotated270, Stacked }

    public enum TickMarkStyle { None, OutsideArea, InsideArea, AcrossAxis }
}
