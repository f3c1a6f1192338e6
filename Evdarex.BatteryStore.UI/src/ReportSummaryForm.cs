/*
 * Shows a service report summary as a read-only grid of counts and percentages beside a pie chart
 * of the same figures. The Summary setter must supply the data before the form loads. Load then
 * fills the grid with InitializeSummary and styles the chart with InitializeChart, which also
 * draws the overall breakdown. Picking a result type in the combo box, or selecting a Total Test,
 * Test, Charge or Cycle row in the grid (which sets the combo index), makes UpdateChart rebuild
 * the pie from the matching counts. The window size is read from user settings on load and written
 * back on close.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using C1.Win.C1Chart;

namespace Evdarex.BatteryStore.UI
{
    public partial class ReportSummaryForm : Form
    {
        /// <summary>
        /// One static logger keyed by this form's type, used only to record failures while the form
        /// loads.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Shared cursor into ColorValues: UpdateChart resets it to 0 and each GetColor call
        /// advances it, so slices are coloured in palette order for every redraw.
        /// </summary>
        private int colorIndex;
        /// <summary>
        /// Data behind both the grid and the chart; it stays null until the Summary property is
        /// assigned.
        /// </summary>
        private Evdarex.BatteryStore.BL.ServiceReportSummary _summary;
        /// <summary>
        /// Eight slice colours in assignment order. A six-slice chart uses the first six, and
        /// GetColor wraps to the start past the eighth.
        /// </summary>
        private Color[] ColorValues = new Color[]
                                     {
                                        Color.LightGreen, Color.MediumTurquoise,
                                        Color.Blue,Color.Magenta,
                                        Color.GreenYellow, Color.MediumBlue,
                                        Color.Tan, Color.Red
                                     };
        public ReportSummaryForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Restores the saved size, then builds the grid before the chart. Any exception from those
        /// steps, including a null summary, is logged instead of shown, which can leave the form
        /// partly filled.
        /// </summary>
        private void ReportSummaryForm_Load(object sender, EventArgs e)
        {
            // Applied before the try block, so a failure here is not caught by the handler below.
            Size = UI.Properties.Settings.Default.ServiceReportSummaryWindow;
            try
            {
                CenterToParent();
                InitializeSummary();
                InitializeChart();
            }
            catch(Exception ex)
            {
                log.Error("Fail to load Report Summary Form", ex);
            }
        }

        /// <summary>
        /// Styles the header, footer, legend, plot area and default label look once, then switches
        /// chart group 0 to a pie and draws the initial "Total Test" breakdown.
        /// </summary>
        private void InitializeChart()
        {	// set chart header text format
            C1.Win.C1Chart.Title title = c1Chart1.Header;
            title.Text = "Test Summary";
            title.Style.Font = new Font("Arial Black", 12);
            title.Style.BackColor = Color.Transparent;
            title.Style.Border.BorderStyle = BorderStyleEnum.Solid;
            title.Style.Border.Thickness = 4;
            title.Visible = true;
            //  set chart footer text format
            C1.Win.C1Chart.Title footer = c1Chart1.Footer;
            footer.Text = "Footer";
            footer.Style.Font = new Font("Arial Narrow", 12, FontStyle.Bold);
            footer.LocationDefault = new Point(10, -1);
            // set chart legend text format
            C1.Win.C1Chart.Legend legend = c1Chart1.Legend;
            legend.Compass = CompassEnum.East;
            legend.Style.Border.BorderStyle = BorderStyleEnum.Double;
            legend.Style.Border.Color = Color.CadetBlue;
            legend.Style.Border.Thickness = 4;
            legend.Style.Font = new Font("Arial Narrow", 10);
            legend.Style.HorizontalAlignment = AlignHorzEnum.Center;
            legend.Text = "Series";
            legend.Visible = false;
            // set chart area format
            C1.Win.C1Chart.Area area = c1Chart1.ChartArea;
            area.Style.Border.BorderStyle = BorderStyleEnum.Double;
            area.Style.Border.Thickness = 4;
            // Default color of ChartLabels Text and Border
            c1Chart1.ChartLabels.DefaultLabelStyle.BackColor = Color.White;
            c1Chart1.ChartLabels.DefaultLabelStyle.ForeColor = Color.Black;
            c1Chart1.ChartLabels.DefaultLabelStyle.Border.BorderStyle 
                = BorderStyleEnum.Solid;
            // PieChart
            C1.Win.C1Chart.ChartGroup grp = c1Chart1.ChartGroups[0];
            // Every slice added later is its own series in this group; the pie draws one wedge per
            // series.
            grp.ChartType = Chart2DTypeEnum.Pie;
            grp.Pie.OtherOffset = 0;
            grp.Pie.Start = 0;
            // Draws the overall chart directly, before the combo box has any selection.
            UpdateChart("Total Test");
            // Changing the index from its unset value raises SelectedIndexChanged, whose case 0
            // draws the same "Total Test" chart again and leaves the combo box in step with the
            // chart.
            cbResultType.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the pie for one result type: it clears the old series and labels, resets the
        /// colour cursor and adds one slice per count. "Total Test" gives three slices (Test,
        /// Charge, Cycle totals); "Test", "Charge" and "Cycle" give six outcome slices of that
        /// group. Any other string leaves the chart empty and the header unchanged.
        /// </summary>
        private void UpdateChart(string resultType)
        {
            //  start group
            C1.Win.C1Chart.ChartGroup grp = c1Chart1.ChartGroups[0];
            //add some data
            C1.Win.C1Chart.ChartData dat = grp.ChartData;
            // Series and their labels are cleared together, because each label points at a series
            // by index and stale labels would attach to the new slices.
            dat.SeriesList.Clear();
            c1Chart1.ChartLabels.LabelsCollection.Clear();
            // Set colorIndex to 0
            colorIndex = 0;
            // Only this key also changes the header to a text that does not contain the key
            // itself; the other keys build "<type> Results".
            if (resultType == "Total Test")
            {
                c1Chart1.Header.Text = "Results Summary";
                // Each slice is a single point with x fixed at 1 and y the count, so wedge size
                // comes only from y. For example, totals 6, 3 and 1 give wedges of 60%, 30% and
                // 10% of the circle.
                AddSlice(dat, new PointF(1, _summary.QuickSortTest.Total), "Test");
                AddSlice(dat, new PointF(1, _summary.ChargeTest.Total), "Charge");
                AddSlice(dat, new PointF(1, _summary.CycleTest.Total), "Cycle");
            }
            else if (resultType == "Test")
            {
                c1Chart1.Header.Text = resultType + " Results";
                AddSlice(dat, new PointF(1, _summary.QuickSortTest.SubtotalGood), "Good");
                AddSlice(dat, new PointF(1, _summary.QuickSortTest.SubtotalFair), "Fair");
                AddSlice(dat, new PointF(1, _summary.QuickSortTest.SubtotalLow), "Low");
                AddSlice(dat, new PointF(1, _summary.QuickSortTest.SubtotalPoor), "Poor");
                AddSlice(dat, new PointF(1, _summary.QuickSortTest.Cancel), "Cancel");
                AddSlice(dat, new PointF(1, _summary.QuickSortTest.Others), "N/A");
            }
            else if (resultType == "Charge")
            {
                c1Chart1.Header.Text = resultType + " Results";
                AddSlice(dat, new PointF(1, _summary.ChargeTest.SubtotalGood), "Good");
                AddSlice(dat, new PointF(1, _summary.ChargeTest.SubtotalFair), "Fair");
                AddSlice(dat, new PointF(1, _summary.ChargeTest.SubtotalLow), "Low");
                AddSlice(dat, new PointF(1, _summary.ChargeTest.SubtotalPoor), "Poor");
                AddSlice(dat, new PointF(1, _summary.ChargeTest.Cancel), "Cancel");
                AddSlice(dat, new PointF(1, _summary.ChargeTest.Others), "N/A");
                
            }
            else if (resultType == "Cycle")
            {
                c1Chart1.Header.Text = resultType + " Results";
                AddSlice(dat, new PointF(1, _summary.CycleTest.SubtotalGood), "Good");
                AddSlice(dat, new PointF(1, _summary.CycleTest.SubtotalFair), "Fair");
                AddSlice(dat, new PointF(1, _summary.CycleTest.SubtotalLow), "Low");
                AddSlice(dat, new PointF(1, _summary.CycleTest.SubtotalPoor), "Poor");
                AddSlice(dat, new PointF(1, _summary.CycleTest.Cancel), "Cancel");
                AddSlice(dat, new PointF(1, _summary.CycleTest.Others), "N/A");
            }
 
        }

        /// <summary>
        /// Appends one series holding a single point, gives it the next palette colour and a legend
        /// label, then adds a chart label with the same text tied to that series' only point.
        /// </summary>
        private void AddSlice(C1.Win.C1Chart.ChartData dat,PointF pt, string label)
        {
                C1.Win.C1Chart.ChartDataSeries slice = dat.SeriesList.AddNewSeries();
                // The series must hold exactly one point so the label's PointIndex of 0 matches
                // it.
                slice.PointData.Length = 1;
                slice.PointData[0] = pt;
                slice.LineStyle.Color = GetColor();
                slice.Label = label;
                // add some title labels to Pie chart slices
                //  ChartLabel
                C1.Win.C1Chart.Label lbl = c1Chart1.ChartLabels.LabelsCollection.AddNewLabel();
                lbl.Text = label;
                // set data for AttachMethod
                lbl.AttachMethod = AttachMethodEnum.DataIndex;
                C1.Win.C1Chart.AttachMethodData amd = lbl.AttachMethodData;
                amd.GroupIndex = 0;
                amd.PointIndex = 0;
                // Ties the label to the series just added, which is the last in the list. This
                // holds only because the series is appended before the label is attached.
                amd.SeriesIndex = dat.SeriesList.Count - 1;
                // set label Compass direction
                lbl.Compass = LabelCompassEnum.Radial;
                // Determines whether label connected by line with its point 
                lbl.Connected  = true;
                // Determine the distance(in pexels) between label and  Pie chart slice
                lbl.Offset = 20;
                // efine whether the label is visible or not.
                lbl.Visible = true;
        }

        /// <summary>
        /// Writes rows in a fixed order: overall total, blank, Test header, then Charge and Cycle
        /// the same way, with blank rows between groups. A header's six outcome rows (Good, Fair,
        /// Low, Poor, Cancel, N/A) appear only when that group's total is above zero. Column 2
        /// holds the count as text and column 3 the integer percentage of the group total.
        /// </summary>
        private void InitializeSummary()
        {
            // Clears only cell contents, keeping column layout and styles, before the rows are
            // rebuilt.
            c1FlexGrid.Clear(C1.Win.C1FlexGrid.ClearFlags.Content);
            // Resets to the header row plus row 1. Each later Rows.Add appends exactly one row,
            // and index always names the row just added.
            c1FlexGrid.Rows.Count = 2;
            Int32 index = 1;
            c1FlexGrid.SetData(index, 1, "Total Test");
            c1FlexGrid.SetData(index, 2, _summary.Totals.ToString());
            index++;
            // Blank separator row; its single-space label matches no case in c1FlexGrid_SelChange,
            // so selecting it leaves the chart alone.
            c1FlexGrid.Rows.Add();
            c1FlexGrid.SetData(index, 1, " ");
            index++;
            c1FlexGrid.Rows.Add();
            c1FlexGrid.SetData(index, 1, "Test");
            c1FlexGrid.SetData(index, 2, _summary.QuickSortTest.Total.ToString());
            // Guards the percentage divisions below against a zero total. With no tests, the Test
            // header row is written with nothing beneath it.
            if (_summary.QuickSortTest.Total > 0)
            {
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tGood");
                c1FlexGrid.SetData(index, 2, _summary.QuickSortTest.SubtotalGood.ToString());
                // Integer division truncates. For example, 7 good of 9 gives 700 / 9 = 77, and
                // three equal thirds show 33 each, so a group's percentages can sum to less than
                // 100.
                c1FlexGrid.SetData(index, 3, _summary.QuickSortTest.SubtotalGood * 100/ _summary.QuickSortTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tFair");
                c1FlexGrid.SetData(index, 2, _summary.QuickSortTest.SubtotalFair.ToString());
                c1FlexGrid.SetData(index, 3, _summary.QuickSortTest.SubtotalFair * 100 / _summary.QuickSortTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tLow");
                c1FlexGrid.SetData(index, 2, _summary.QuickSortTest.SubtotalLow.ToString());
                c1FlexGrid.SetData(index, 3, _summary.QuickSortTest.SubtotalLow * 100 / _summary.QuickSortTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tPoor");
                c1FlexGrid.SetData(index, 2, _summary.QuickSortTest.SubtotalPoor.ToString());
                c1FlexGrid.SetData(index, 3, _summary.QuickSortTest.SubtotalPoor * 100 / _summary.QuickSortTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tCancel");
                c1FlexGrid.SetData(index, 2, _summary.QuickSortTest.Cancel.ToString());
                c1FlexGrid.SetData(index, 3, _summary.QuickSortTest.Cancel * 100 / _summary.QuickSortTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tN/A");
                c1FlexGrid.SetData(index, 2, _summary.QuickSortTest.Others.ToString());
                c1FlexGrid.SetData(index, 3, _summary.QuickSortTest.Others * 100 / _summary.QuickSortTest.Total);
            }
            // With all three totals above zero the grid ends at row 25: Test on row 3, Charge on
            // row 11, Cycle on row 19, and six outcome rows under each.
            index++;
            c1FlexGrid.Rows.Add();
            c1FlexGrid.SetData(index, 1, " ");
            index++;
            c1FlexGrid.Rows.Add();
            c1FlexGrid.SetData(index, 1, "Charge");
            c1FlexGrid.SetData(index, 2, _summary.ChargeTest.Total.ToString());
            
            // Same layout and zero guard as the Test group, applied to the charge counts.
            if (_summary.ChargeTest.Total > 0)
            {
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tGood");
                c1FlexGrid.SetData(index, 2, _summary.ChargeTest.SubtotalGood.ToString());
                c1FlexGrid.SetData(index, 3, _summary.ChargeTest.SubtotalGood * 100 / _summary.ChargeTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tFair");
                c1FlexGrid.SetData(index, 2, _summary.ChargeTest.SubtotalFair.ToString());
                c1FlexGrid.SetData(index, 3, _summary.ChargeTest.SubtotalFair * 100 / _summary.ChargeTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tLow");
                c1FlexGrid.SetData(index, 2, _summary.ChargeTest.SubtotalLow.ToString());
                c1FlexGrid.SetData(index, 3, _summary.ChargeTest.SubtotalLow * 100 / _summary.ChargeTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tPoor");
                c1FlexGrid.SetData(index, 2, _summary.ChargeTest.SubtotalPoor.ToString());
                c1FlexGrid.SetData(index, 3, _summary.ChargeTest.SubtotalPoor * 100 / _summary.ChargeTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tCancel");
                c1FlexGrid.SetData(index, 2, _summary.ChargeTest.Cancel.ToString());
                c1FlexGrid.SetData(index, 3, _summary.ChargeTest.Cancel * 100 / _summary.ChargeTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tN/A");
                c1FlexGrid.SetData(index, 2, _summary.ChargeTest.Others.ToString());
                c1FlexGrid.SetData(index, 3, _summary.ChargeTest.Others *100/_summary.ChargeTest.Total);
            }
            index ++;
             c1FlexGrid.Rows.Add();
            c1FlexGrid.SetData(index, 1, " ");
            index++;
            c1FlexGrid.Rows.Add();
            c1FlexGrid.SetData(index, 1, "Cycle");
            c1FlexGrid.SetData(index, 2, _summary.CycleTest.Total.ToString());
            // Same layout and zero guard again, for the cycle counts.
            if (_summary.CycleTest.Total > 0)
            {
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tGood");
                c1FlexGrid.SetData(index, 2, _summary.CycleTest.SubtotalGood.ToString());
                c1FlexGrid.SetData(index, 3, _summary.CycleTest.SubtotalGood * 100 / _summary.CycleTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tFair");
                c1FlexGrid.SetData(index, 2, _summary.CycleTest.SubtotalFair.ToString());
                c1FlexGrid.SetData(index, 3, _summary.CycleTest.SubtotalFair * 100 / _summary.CycleTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tLow");
                c1FlexGrid.SetData(index, 2, _summary.CycleTest.SubtotalLow.ToString());
                c1FlexGrid.SetData(index, 3, _summary.CycleTest.SubtotalLow * 100 / _summary.CycleTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tPoor");
                c1FlexGrid.SetData(index, 2, _summary.CycleTest.SubtotalPoor.ToString());
                c1FlexGrid.SetData(index, 3, _summary.CycleTest.SubtotalPoor * 100 / _summary.CycleTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tCancel");
                c1FlexGrid.SetData(index, 2, _summary.CycleTest.Cancel.ToString());
                c1FlexGrid.SetData(index, 3, _summary.CycleTest.Cancel * 100 / _summary.CycleTest.Total);
                index++;
                c1FlexGrid.Rows.Add();
                c1FlexGrid.SetData(index, 1, "\tN/A");
                c1FlexGrid.SetData(index, 2, _summary.CycleTest.Others.ToString());
                c1FlexGrid.SetData(index, 3, _summary.CycleTest.Others * 100 / _summary.CycleTest.Total);
            }
        }

        /// <summary>
        /// Returns the palette colour at the cursor and advances it, restarting at the first colour
        /// once all eight have been handed out.
        /// </summary>
        private Color GetColor()
        {
            if (colorIndex >= ColorValues.Length)
                colorIndex = 0;
            return ColorValues[colorIndex++];
        }

        /// <summary>
        /// Subscribed to grid clicks in the designer; the body does nothing, and chart changes come
        /// from SelChange.
        /// </summary>
        private void c1FlexGrid_MouseClick(object sender, MouseEventArgs e)
        {
 
        }

        /// <summary>
        /// Maps a selected grid row to a combo index. The combo's change handler then redraws the
        /// chart, so the grid never calls UpdateChart directly.
        /// </summary>
        private void c1FlexGrid_SelChange(object sender, EventArgs e)
        {
            int selected =  c1FlexGrid.Selection.TopRow;
            // Reads the row label from column 1. Outcome rows start with a tab and separators are
            // a single space, so neither matches below and the chart keeps its current view.
            string label =c1FlexGrid.GetData(selected , 1).ToString();
            if (label == "Total Test")
            {
                cbResultType.SelectedIndex = 0;
                return;
            }
            if (label == "Test")
            {
                cbResultType.SelectedIndex = 1;
                return;
            }
            if (label == "Charge")
            {
                cbResultType.SelectedIndex = 2;
                return;
            }
            if (label == "Cycle")
                cbResultType.SelectedIndex = 3;
        }

        /// <summary>
        /// Converts the combo position into an UpdateChart key. The positions follow the designer's
        /// item order ("All ", "Test", "Charge", "Cycle"), and position 0 maps to the "Total Test"
        /// key rather than its display text.
        /// </summary>
        private void cbResultType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 (nothing selected) matches no case and leaves the chart unchanged.
            switch (cbResultType.SelectedIndex)
            {
                case 0:
                    UpdateChart("Total Test");
                    return;
                case 1:
                    UpdateChart("Test");
                    return;
                case 2:
                    UpdateChart("Charge");
                    return;
                case 3:
                    UpdateChart("Cycle");
                    return;
            }
        }

        /// <summary>
        /// Saves the window size to user settings when the form closes, so the next Load can
        /// restore it.
        /// </summary>
        private void ReportSummaryForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A minimized window's size is skipped, so it is never stored and reapplied on the
            // next open.
            if (WindowState != FormWindowState.Minimized)
            {
                UI.Properties.Settings.Default.ServiceReportSummaryWindow = Size;
                UI.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Write-only input for the form. It must be set before the form is shown, because Load
        /// reads it immediately to fill both the grid and the chart.
        /// </summary>
        public Evdarex.BatteryStore.BL.ServiceReportSummary Summary
        {
            set { _summary = value; }
        }

    }
}
