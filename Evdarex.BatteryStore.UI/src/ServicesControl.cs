/*
 * Shows service test records in a grid, filters them through the search controls, and acts on the
 * rows whose column 1 value reads as true: view, print, export, save as report files, delete and
 * summarise. Load only starts a timer; its first tick fills the grid with every record and then
 * sets up the search controls. LoadServices caches the manager's records in _serviceRecords, and
 * the actions map a row to its record through the ID in column 2, using GetServiceRecordByID. Grid
 * selection changes keep _selected on the record in the top selected row. ApplyQuery copies the
 * controls into _query, saves it in settings, widens the dates and reloads the grid.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.IO;
using System.Security.Principal;
using System.Reflection;

using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.UI
{
    public partial class ServicesControl : BaseUserControl
    {
        /// <summary>
        /// Shared by every load, query, lookup and delete below; its Records array holds the result
        /// of the last SelectAll or Query call.
        /// </summary>
        private ServiceRecordManager _serviceManager;
        /// <summary>
        /// Created in the constructor and written both by the manufacturer combo handler and by
        /// ApplyQuery, so the two share one object.
        /// </summary>
        private ServiceQuery _query;
        /// <summary>
        /// Replaced only when a load returns a non-null Records array; GetServiceRecordByID and the
        /// summary report read from it.
        /// </summary>
        private ServiceRecord[] _serviceRecords;
        /// <summary>
        /// Set on every grid selection change; null when the header row or no row is selected,
        /// which disables View and makes OpenServiceReport do nothing.
        /// </summary>
        private ServiceRecord _selected;
        private ServiceReportBL _serviceReportBL;
        /// <summary>
        /// Filled by LoadDefaultLogoImage during construction.
        /// </summary>
        private Bitmap _logo;
        /// <summary>
        /// Exposes the base class logger m_log under a shorter name.
        /// </summary>
        private log4net.ILog log { get { return m_log; } }

        /// <summary>
        /// InitializeComponent must run first so the controls exist. _query must be created before
        /// InitializeSearch later selects a manufacturer, because that handler writes into _query.
        /// Data is not loaded here but on the first timer tick.
        /// </summary>
        public ServicesControl()
        {
            InitializeComponent();
            _query = new ServiceQuery();
            LoadDefaultLogoImage();
            _serviceManager = ServiceRecordManager.GetManager();
            _serviceReportBL = new ServiceReportBL();
        }


        #region Page Form Events


        /// <summary>
        /// Loading is deferred to the first tick of the 500 ms timer set up by the designer, so it
        /// runs after Load returns.
        /// </summary>
        private void ServicesControl_Load(object sender, System.EventArgs e)
        {
            timerFormLoad.Enabled = true;
        }


        /// <summary>
        /// Loads every record and refreshes the buttons. The logged count includes the header row,
        /// so three records log "4".
        /// </summary>
        private void LoadServices()
        {
            log.Debug("Loading test results");
            LoadServices(null);
            UpdateButtonsState();
            log.Debug(c1Grid.Rows.Count.ToString() + " test results found");
        }


        /// <summary>
        /// A null query selects all records; otherwise the query goes to the manager.
        /// </summary>
        public void LoadServices(ServiceQuery query)
        {
            // Load data into grid

            string s = "";

            if (c1Grid == null)
            {
                ErrorMessageForm.ShowError("Data grid is null", "LoadServices");
                return;
            }

            // Clear data Grid
            c1Grid.Clear(C1.Win.C1FlexGrid.ClearFlags.UserData);
            // Row 0 is the header row; setting the count to 1 drops every data row before the
            // refill.
            c1Grid.Rows.Count = 1;      // there should be at least one record in the first row

            if (query == null)
            {
                _serviceManager.SelectAll();
            }
            else
            {
                _serviceManager.Query(query);
            }

            if (_serviceManager.Records != null)
            {
                // Cache the array of test results
                _serviceRecords = _serviceManager.Records;

                // Data rows start at index 1, and each Rows.Add appends at index rowCount, so
                // record 0 lands in row 1 and record i in row i + 1.
                int rowCount = 1;
                for (int i = 0; i < _serviceManager.Records.Length; i++)
                {
                    c1Grid.Rows.Add();

                    // Any value other than exactly "N/A" is title-cased, so "GOOD BATTERY" becomes
                    // "Good Battery", matching the entries of the test result list.
                    s = _serviceManager.Records[i].TestResult;
                    if (s != "N/A")
                    {
                        s = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s.ToLower());
                    }

                    // Column 2 holds the ID that every later action reads back to find the record.
                    // Column 1 is left empty, and Convert.ToBoolean turns an empty cell into
                    // false, so new rows start unchecked.
                    c1Grid.SetData(rowCount, 2, _serviceManager.Records[i].ServiceID.ToString());
                    c1Grid.SetData(rowCount, 3, _serviceManager.Records[i].StartTime.ToString());
                    c1Grid.SetData(rowCount, 4, _serviceManager.Records[i].EndTime.ToString());
                    c1Grid.SetData(rowCount, 5, _serviceManager.Records[i].Manufacturer);
                    c1Grid.SetData(rowCount, 6, _serviceManager.Records[i].BatteryModel);
                    c1Grid.SetData(rowCount, 7, _serviceManager.Records[i].TestType);
                    c1Grid.SetData(rowCount, 8, s);
                    c1Grid.SetData(rowCount, 9, _serviceManager.Records[i].FaultCode);
                    c1Grid.SetData(rowCount, 10, _serviceManager.Records[i].CapacityRating);
                    c1Grid.SetData(rowCount, 11, _serviceManager.Records[i].VoltageRating);
                    c1Grid.SetData(rowCount, 12, _serviceManager.Records[i].EquipmentID);
                    c1Grid.SetData(rowCount, 13, _serviceManager.Records[i].EquipmentFirmware);

                    rowCount++;
                }

                if (c1Grid.Rows.Count > 1)
                {
                    // Only done when at least one record was added, making row 1 the current row.
                    c1Grid.Select(1, 1);
                }

                c1Grid.AutoSizeCols();
                c1Grid.Redraw = true;

                // The designer starts this box checked and indeterminate, so the first load
                // changes Checked to false. That raises CheckedChanged, which writes false into
                // column 1 of every row. On later loads it is usually already unchecked and no
                // event fires.
                chkSelectAll.CheckState = CheckState.Unchecked;
                UpdateButtonsState();
            }
            // Reports 0 when the manager returned no array.
            UpdateStatus((_serviceManager.Records == null ? 0 : _serviceManager.Records.Length).ToString() + " test records found");
        }


        /// <summary>
        /// Rebuilds the given grid for export: one text column per enabled report field, captioned
        /// with the field name, and one row per checked row of the main grid. Fields enabled,
        /// disabled, enabled give columns 1 and 2 after the untouched column 0.
        /// </summary>
        private void CreateExportGrid(C1.Win.C1FlexGrid.C1FlexGrid grid)
        {
            // Load data into grid

            if (grid == null)
            {
                ErrorMessageForm.ShowError("Data grid is null", "LoadServices");
                return;
            }

            // Clear data Grid
            grid.Clear(C1.Win.C1FlexGrid.ClearFlags.UserData);
            grid.Rows.Count = 1;      // there should be at least one record in the first row

            ReportField[] fields = _serviceReportBL.ReportFields;

            if (fields == null)
            {
                log.Error("Unable to read report fields");
                return;
            }

            grid.Redraw = false;

            grid.Cols.Count = 1;
            grid.DataSource = null;
            grid.Rows.Count = 1;

            int row = 1;

            for (int col = 0; col < fields.Length; col++)
            {
                if (fields[col].Enabled == true)
                {
                    C1.Win.C1FlexGrid.Column column = grid.Cols.Add();
                    column.Caption = fields[col].Name;
                    column.DataType = System.Type.GetType("System.String");
                    column.AllowEditing = false;
                }
            }

            // Selection is read from the main grid, not from the grid being built.
            for (int rw = 1; rw < c1Grid.Rows.Count; rw++)
            {
                bool isSelected = Convert.ToBoolean(c1Grid.GetData(rw, 1));
                if (isSelected)
                {
                    int id = Convert.ToInt32(c1Grid.GetData(rw, 2));
                    ServiceRecord rec = GetServiceRecordByID(id);

                    if (rec != null)
                    {
                        grid.Rows.Add();

                        // Site, model and manufacturer data are fetched per record. The
                        // manufacturer name is copied onto the model so the field lookup below can
                        // use it.
                        SiteInfo site = _serviceManager.GetSiteInfo(rec.ServiceID);

                        BatteryModel model = _serviceManager.GetBatteryModel(rec.BatteryModel);

                        if (model != null)
                        {
                            Manufacturer manufacturer = _serviceManager.GetManufacturer(model.ManufacturerID);
                            model.ManufacturerName = manufacturer.Name;
                        }

                        // Column 0 gets no data; each caption is passed to GetFieldDataValue to
                        // choose which value of the record goes into that cell.
                        for (int col = 1; col < grid.Cols.Count; col++)
                        {
                            string s = _serviceReportBL.GetFieldDataValue(rec, model, site, grid.Cols[col].Caption);
                            grid.SetData(row, col, s);
                        }
                    }
                    row++;
                }
            }
            grid.AutoSizeCols();
            grid.Redraw = true;
        }


        private void openToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            OpenServiceReport();
        }


        /// <summary>
        /// Opens a modal report form for the current row, then resets the status text to a single
        /// space. Exceptions from the form are shown, not rethrown.
        /// </summary>
        private void OpenServiceReport()
        {
            try
            {
                if (_selected != null)
                {
                    UpdateStatus("Opening test report " + _selected.ServiceID.ToString());
                    using (ServiceReportForm form = new ServiceReportForm())
                    {
                        form.Record = _selected;
                        form.ShowDialog();
                    }

                    UpdateStatus(" ");
                }
            }
            catch (Exception ex)
            {
                ErrorMessageForm.ShowError("Unable to open test report " + _selected.ServiceID.ToString(), "View Report", ex);
            }
        }



        /// <summary>
        /// Throws when no records have been cached yet. Returns the record whose ID is in column 2
        /// of the top selected row, or null when the top row is the header row 0.
        /// </summary>
        private ServiceRecord GetSelectedService()
        {
            int id = 0;

            if (_serviceRecords == null)
            {
                throw new Exception("No service record found");
            }

            // Get selected service record
            int topRow = c1Grid.Selection.TopRow;

            if (topRow > 0)
            {
                id = Convert.ToInt32(c1Grid.GetData(topRow, 2));
                return GetServiceRecordByID(id);
            }
            return null;
        }

        /// <summary>
        /// Linear search of the cached array. Returns null when the ID is not in the last loaded
        /// result.
        /// </summary>
        private ServiceRecord GetServiceRecordByID(int id)
        {
            for (int i = 0; i < _serviceRecords.Length; i++)
            {
                if (_serviceRecords[i].ServiceID == id)
                    return _serviceRecords[i];
            }
            return null;
        }



        /// <summary>
        /// Prints each checked row whose record is still cached. The printer comes from the
        /// DefaultPrinter setting, or from a new PrinterSettings instance, which names the system
        /// default printer, when that setting is empty. The first exception ends the loop, and
        /// reports already sent stay printed.
        /// </summary>
        public void PrintSelectedRecords()
        {
            try
            {
                for (int rw = 1; rw < c1Grid.Rows.Count; rw++)
                {
                    bool isSelected = Convert.ToBoolean(c1Grid.GetData(rw, 1));
                    if (isSelected)
                    {
                        int id = Convert.ToInt32(c1Grid.GetData(rw, 2));
                        ServiceRecord rec = GetServiceRecordByID(id);

                        if (rec != null)
                        {
                            string printer = Properties.Settings.Default.DefaultPrinter;

                            if (String.IsNullOrEmpty(printer))
                            {
                                System.Drawing.Printing.PrinterSettings settings = new System.Drawing.Printing.PrinterSettings();
                                printer = settings.PrinterName;
                            }

                            _serviceReportBL.PrintServiceReport(rec, true, printer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessageForm.ShowError("Unable to print test report(s)", "Print Report", ex);
            }
        }


        /// <summary>
        /// Same as View: opens the report of the current row.
        /// </summary>
        public void PrintPreview()
        {
            OpenServiceReport();
        }


        /// <summary>
        /// Every selection change re-reads the current record; the grid's Select call in
        /// LoadServices ends up here too.
        /// </summary>
        private void c1Grid_SelChange(object sender, System.EventArgs e)
        {
            _selected = GetSelectedService();
        }


        private void c1Grid_DoubleClick(object sender, System.EventArgs e)
        {

        }


        private void deleteToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DeleteSelectedRecord();
        }


        /// <summary>
        /// Disabled first so the tick runs only once. The grid is filled with all records before
        /// the search controls are set up, so a saved query changes the controls but not the first
        /// list.
        /// </summary>
        private void timerFormLoad_Tick(object sender, EventArgs e)
        {
            timerFormLoad.Enabled = false;

            LoadServices();
            InitializeSearch();
        }


        /// <summary>
        /// One confirmation covers all checked rows, and rows are deleted by their column 2 ID. The
        /// first false result shows a message and returns before the reload, so the grid is
        /// refreshed only after every delete succeeded.
        /// </summary>
        private void DeleteSelectedRecord()
        {
            try
            {
                DialogResult res = MessageBox.Show("Delete selected test result", "Delete Test Result", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (res == DialogResult.OK)
                {
                    for (int rw = 1; rw < c1Grid.Rows.Count; rw++)
                    {
                        bool isSelected = Convert.ToBoolean(c1Grid.GetData(rw, 1));
                        if (isSelected)
                        {
                            int id = Convert.ToInt32(c1Grid.GetData(rw, 2));
                            bool rv = _serviceManager.Delete(id);
                            if (rv == false)
                            {
                                MessageBox.Show("Unable to delete service result", "Delete Test Result");
                                return;
                            }
                        }
                    }
                    LoadServices();
                }
            }
            catch (Exception ex)
            {
                ErrorMessageForm.ShowError("Unable to delete report(s)", "Delete Report Data", ex);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedRecord();
        }

        private void buttonView_Click(object sender, EventArgs e)
        {
            OpenServiceReport();
        }

        private void buttonPrint_Click(object sender, EventArgs e)
        {
            PrintSelectedRecords();
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            ExportServiceRecords();
        }


        /// <summary>
        /// Writes the checked rows, laid out by CreateExportGrid, to a file through a temporary
        /// grid. The grid is disposed in the finally block, including when the dialog is cancelled.
        /// </summary>
        private void ExportServiceRecords()
        {
            C1.Win.C1FlexGrid.C1FlexGrid temporaryGrid = new C1.Win.C1FlexGrid.C1FlexGrid();

            try
            {
                string regional = GetRegionalSetting();
                // A comma is used as the column separator when the culture name, such as "EN-US",
                // starts with "EN" and a semicolon otherwise. Regions that write decimals with a
                // comma usually expect semicolon-separated text.
                if (regional.StartsWith("EN") == true)
                {
                    // In ClipSeparators the first character separates columns and the second
                    // separates rows; the custom text save below uses them.
                    temporaryGrid.ClipSeparators = ",\n";
                }
                else
                {
                    temporaryGrid.ClipSeparators = ";\n";
                }
                saveFileDialog.Title = "Export Report Data";
                saveFileDialog.FileName = "export";

                saveFileDialog.Filter = "Excel file (*.xls)|*.xls|CSV file (*.csv)|*.csv";
                saveFileDialog.AddExtension = true;
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                DialogResult res = saveFileDialog.ShowDialog();
                if (res == DialogResult.OK)
                {
                    CreateExportGrid(temporaryGrid);

                    // FilterIndex is 1-based and follows the filter order: 1 saves an Excel file,
                    // 2 saves the text format using the separators set above.
                    if (saveFileDialog.FilterIndex == 1)
                    {
                        temporaryGrid.SaveGrid(saveFileDialog.FileName, C1.Win.C1FlexGrid.FileFormatEnum.Excel, C1.Win.C1FlexGrid.FileFlags.AsDisplayed);
                    }
                    else if (saveFileDialog.FilterIndex == 2)
                    {
                        temporaryGrid.SaveGrid(saveFileDialog.FileName, C1.Win.C1FlexGrid.FileFormatEnum.TextCustom, C1.Win.C1FlexGrid.FileFlags.AsDisplayed);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessageForm.ShowError("Unable to export report data", "Export Report Data", ex);
            }
            finally
            {
                temporaryGrid.Dispose();
            }
        }


        /// <summary>
        /// Upper-cases the culture name with invariant rules, so "en-US" gives "EN-US" whatever the
        /// current culture is.
        /// </summary>
        private string GetRegionalSetting()
        {
            CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
            return ci.Name.ToUpperInvariant();
        }

        /// <summary>
        /// Requires a current row, but writes one file for each checked row. AddExtension is off,
        /// and each name is built as the chosen name, "_", the record ID and the extension for the
        /// chosen filter, so a chosen name ending in Report gives Report_42.pdf for record 42.
        /// </summary>
        private void SaveAsServiceRecords()
        {
            try
            {
                ServiceRecord rec = GetSelectedService();
                if (rec != null)
                {
                    saveFileDialog.Title = "Report Save As";
                    saveFileDialog.FileName = "Report";

                    saveFileDialog.Filter = "PDF files (*.pdf)|*.pdf|Html files (*.html)|*.html|Text files (*.txt)|*.txt";
                    saveFileDialog.AddExtension = false;
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                    DialogResult res = saveFileDialog.ShowDialog();
                    if (res == DialogResult.OK)
                    {
                        // generate the service report
                        string filename = saveFileDialog.FileName;
                        int reportType = saveFileDialog.FilterIndex;

                        for (int rw = 1; rw < c1Grid.Rows.Count; rw++)
                        {
                            bool isSelected = Convert.ToBoolean(c1Grid.GetData(rw, 1));
                            if (isSelected)
                            {
                                int id = Convert.ToInt32(c1Grid.GetData(rw, 2));
                                string path = filename + "_" + id.ToString();

                                ServiceRecord rec1 = GetServiceRecordByID(id);

                                // Filter order decides the format: 1 is PDF with embedded fonts, 2
                                // is HTML and 3 is plain text.
                                if (reportType == 1)
                                {
                                    _serviceReportBL.SaveAsServiceReport(rec1, path + ".pdf", C1.C1Report.FileFormatEnum.PDFEmbedFonts);
                                }
                                else if (reportType == 2)
                                {
                                    _serviceReportBL.SaveAsServiceReport(rec1, path + ".html", C1.C1Report.FileFormatEnum.HTML);
                                }
                                else if (reportType == 3)
                                {
                                    _serviceReportBL.SaveAsServiceReport(rec1, path + ".txt", C1.C1Report.FileFormatEnum.Text);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessageForm.ShowError("Unable to save report data", "Save Report Data", ex);
            }
        }


        /// <summary>
        /// Uses the image at the LogoPath setting when that file exists; otherwise loads the bitmap
        /// embedded in the assembly under the given resource name.
        /// </summary>
        private void LoadDefaultLogoImage()
        {
            string logoPath = Properties.Settings.Default.LogoPath;

            if (File.Exists(logoPath))
            {
                _logo = new Bitmap(logoPath);
            }

            if (_logo == null)
            {
                var assembly = Assembly.GetExecutingAssembly();
                var stream = assembly.GetManifestResourceStream("Evdarex.BatteryStore.UI.Resources.evdarex.bmp");
                _logo = new Bitmap(stream);
            }
        }


        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveAsServiceRecords();
        }

        private void btnSummary_Click(object sender, EventArgs e)
        {
            LaunchSummaryReport();
        }


        /// <summary>
        /// Summarises the whole cached result of the last load, not only the checked rows. A false
        /// result from GenerateReport shows an error instead of the form.
        /// </summary>
        private void LaunchSummaryReport()
        {
            try
            {
                UpdateStatus("Generating report summary");

                ServiceReportSummary summary = new ServiceReportSummary();

                if (summary.GenerateReport(_serviceRecords))
                {
                    using (ReportSummaryForm form = new ReportSummaryForm())
                    {
                        form.Summary = summary;
                        form.ShowDialog();
                    }
                }
                else
                    ErrorMessageForm.ShowError("Unable to gernerate summary report", "Test Summary");

                UpdateStatus(" ");
            }
            catch (Exception ex)
            {
                ErrorMessageForm.ShowError("Unable to generate summary data", "Test Summary", ex);
            }
        }


        /// <summary>
        /// Each combo gets a three-space entry as its blank choice. Setting SelectedIndex to 0
        /// fires the manufacturer handler, which stores that blank text in _query and fills the
        /// model list with every model. Any failure is only logged.
        /// </summary>
        private void InitializeSearch()
        {
            try
            {
                using (ManufacturerBL mnfBL = new ManufacturerBL())
                {
                    Manufacturer[] records = mnfBL.GetAll();

                    cbManufacturers.Items.Clear();
                    cbManufacturers.Items.Add("   ");
                    for (int n = 0; n < records.Length; n++)
                    {
                        cbManufacturers.Items.Add(records[n].Name);
                    }

                    cbManufacturers.SelectedIndex = 0;  // blank        
                }

                // Setting this raises CheckedChanged when the value changes, which disables both
                // date pickers.
                chkAllDates.Checked = true;

                UpdateTestResultQueryList();

                // Test if we have preloaded the query

                ServiceQuery query = Properties.Settings.Default.ServiceQuery;

                if (query != null)
                {
                    InitializeQuery(query);
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to initialize service query form", ex);
            }
        }


        public void InitializeQuery(ServiceQuery query)
        {
            // Blank or whitespace values leave the combo box as it is, so the blank item stays
            // selected. The manufacturer goes first: choosing it refills the model list.
            if (query.Manufacturer.Trim() != "")
            {
                cbManufacturers.Text = query.Manufacturer;
            }

            if (query.BatteryModel.Trim() != "")
            {
                cbBatteryModels.Text = query.BatteryModel;
            }

            // DateTimePicker.Value throws when a date falls outside the picker's MinDate and
            // MaxDate range.
            chkAllDates.Checked = query.AllDate;
            dateTimePickerFrom.Value = query.FromDate;
            dateTimePickerTo.Value = query.ToDate;
        }


        /// <summary>
        /// Stores the manufacturer text and refills the model list for it.
        /// </summary>
        private void cbManufacturers_SelectedIndexChanged(object sender, EventArgs e)
        {
            _query.Manufacturer = cbManufacturers.Text;
            UpdateBatteryModelQueryList();
        }

        /// <summary>
        /// A blank manufacturer, such as the three-space entry after Trim, lists every model;
        /// otherwise only models whose ManufacturerName equals the trimmed text exactly. The
        /// selection is reset to the blank entry each time.
        /// </summary>
        private void UpdateBatteryModelQueryList()
        {
            string selectedManufacturer = _query.Manufacturer.Trim();

            using (BatteryModelsBL modelsBL = new BatteryModelsBL())
            {
                // Get array of battery models                   
                BatteryModel[] records = modelsBL.GetModels();
                cbBatteryModels.Items.Clear();
                cbBatteryModels.Items.Add("   ");
                for (int n = 0; n < records.Length; n++)
                {
                    if (selectedManufacturer == "" ||
                        records[n].ManufacturerName == selectedManufacturer)
                    {
                        cbBatteryModels.Items.Add(records[n].ModelName);
                    }
                }
                cbBatteryModels.SelectedIndex = 0;  // blank        
            }
        }


        /// <summary>
        /// The entries match the title-cased values LoadServices shows; ApplyQuery upper-cases the
        /// chosen one before querying.
        /// </summary>
        public void UpdateTestResultQueryList()
        {
            cbTestResult.Items.Clear();
            cbTestResult.Items.Add("   ");
            cbTestResult.Items.Add("Good Battery");
            cbTestResult.Items.Add("Fair Battery");
            cbTestResult.Items.Add("Low Battery");
            cbTestResult.Items.Add("Poor Battery");
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            ApplyQuery();
        }

        /// <summary>
        /// The pickers are disabled while All is checked because ApplyQuery then ignores them.
        /// </summary>
        private void chkAllDates_CheckedChanged(object sender, EventArgs e)
        {
            dateTimePickerFrom.Enabled = !chkAllDates.Checked;
            dateTimePickerTo.Enabled = !chkAllDates.Checked;
        }


        /// <summary>
        /// The query keeps the combo texts as shown, so a blank choice is passed on as spaces. The
        /// test result is upper-cased, so "Good Battery" becomes "GOOD BATTERY".
        /// </summary>
        private void ApplyQuery()
        {
            if (_query == null)
            {
                _query = new ServiceQuery();
            }
            _query.Manufacturer = cbManufacturers.Text;
            _query.BatteryModel = cbBatteryModels.Text;
            _query.TestResult = cbTestResult.Text.ToUpper();
            _query.AllDate = chkAllDates.Checked;
            _query.FromDate = dateTimePickerFrom.Value.Date;  // 12:00:00 am
            _query.ToDate = dateTimePickerTo.Value.Date;

            // Save the query parameters
            Properties.Settings.Default.ServiceQuery = _query;
            // Save runs before the date widening below, so the widened range is not part of what
            // Save writes.
            Properties.Settings.Default.Save();

            // A chosen To day D becomes D + 1 at midnight, so all of day D is included. With All
            // checked, the range ends at tomorrow's midnight and starts 3650 days before the From
            // picker's date.
            if (_query.AllDate == false)
            {
                _query.FromDate = dateTimePickerFrom.Value.Date;  // 12:00:00 am
                _query.ToDate = dateTimePickerTo.Value.Date;      //   next day at 12:00:00 am
                _query.ToDate = _query.ToDate.AddDays(1);
            }
            else
            {
                _query.ToDate = DateTime.Now.Date;
                _query.ToDate = _query.ToDate.AddDays(1);

                _query.FromDate = _query.FromDate.Subtract(new TimeSpan(3650, 0, 0, 0));    // substract 10 years
            }
            LoadServices(_query);
        }


        /// <summary>
        /// A click can change the current row or a row's column 1 value, so the buttons are
        /// recomputed.
        /// </summary>
        private void c1Grid_Click(object sender, EventArgs e)
        {
            UpdateButtonsState();
        }

        /// <summary>
        /// View depends only on the current row. Delete, Save As, Export and Print are enabled as
        /// soon as one row's column 1 reads true, and the loop stops at the first such row.
        /// </summary>
        private void UpdateButtonsState()
        {
            buttonView.Enabled = (_selected != null);

            for (int rw = 1; rw < c1Grid.Rows.Count; rw++)
            {
                bool isSelected = Convert.ToBoolean(c1Grid.GetData(rw, 1));
                if (isSelected)
                {
                    btnDelete.Enabled = true;
                    btnSave.Enabled = true;
                    buttonExport.Enabled = true;
                    buttonPrint.Enabled = true;
                    return;
                }
            }
            btnDelete.Enabled = false;
            btnSave.Enabled = false;
            buttonExport.Enabled = false;
            buttonPrint.Enabled = false;
        }

        /// <summary>
        /// Writes the box's Checked value into column 1 of every data row. The designer's
        /// indeterminate state still counts as checked.
        /// </summary>
        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            bool newState = chkSelectAll.Checked;

            for (int rw = 1; rw < c1Grid.Rows.Count; rw++)
            {
                c1Grid.SetData(rw, 1, newState);
            }
            UpdateButtonsState();
        }

        #endregion //Page Form Events
    }
}
