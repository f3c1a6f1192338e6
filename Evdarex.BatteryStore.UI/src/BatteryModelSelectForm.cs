/*
 * Shows battery models as a pick list in a grid and returns the one the user chooses through
 * SelectedModel when the dialog closes with OK. A change of the manufacturer combo, the favorite
 * checkbox or the QS3 checkbox, or a delete, refetches all models from BatteryModelsBL and
 * rebuilds the grid from scratch. Only rows that pass the manufacturer filter, the caller's
 * capacity and cell-count limits and the checkbox filters are kept. Selecting a row maps its ID in
 * column 0 back to the fetched array and records it in the settings as the most recent model,
 * which is reselected on the next load. Edits to the Favorite and Alias Name cells are saved at
 * once, while the QS3 choice and the window size are saved on closing.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;
using Evdarex.BatteryStore.UI.Properties;
using log4net;

namespace Evdarex.BatteryStore.UI
{
    public partial class BatteryModelSelectForm : Form
    {
        private static readonly ILog log = LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Grid column indices, all reassigned by InitializeDataGrid on each rebuild, so the
        /// starting values 1 and 2 are replaced on the first build; column 0 holds the model ID.
        /// </summary>
        private int COL_BatteryModel;
        private int COL_ManufacturerName = 1;
        private int COL_ModelName = 2;
        private int COL_Favorite;
        private int COL_Rating;
        private int COL_Voltage;
        private int COL_Alias;
        private int COL_QSMSModelString;
        private int COL_Description;
        private BatteryModelsBL _bl;
        /// <summary>
        /// Model resolved from the current grid selection, or null when the selected row maps to no
        /// fetched model; SelectedModel returns it and AfterEdit writes cell edits into it.
        /// </summary>
        private BatteryModel _selected;
        /// <summary>
        /// Full, unfiltered result of the last GetModels call; the grid shows a subset of it, and
        /// lookups by ID search this array.
        /// </summary>
        private BatteryModel[] _batteryModels;
        /// <summary>
        /// When set before the form loads, the QS3 checkbox is forced on and locked, and the stored
        /// QS3 setting is not applied.
        /// </summary>
        public bool ShowQSMSOnly;
        /// <summary>
        /// Inclusive rating range a model must fall in to be listed; the defaults admit ratings
        /// from 500 to 1500.
        /// </summary>
        private int _maxRatedCapacity = 1500;
        private int _minRatedCapacity = 500;
        /// <summary>
        /// Multiplied by 3.6 to give the voltage ceiling: 1 cell allows voltages up to 3.6, 2 cells
        /// up to 7.2.
        /// </summary>
        private int _cellCount = 1;

        public BatteryModel SelectedModel
        {
            get { return _selected; }
        }
        public int MaxRatingCapacity
        {
            get { return _maxRatedCapacity; }
            set { _maxRatedCapacity = value; }
        }
        public int MinRatingCapacity
        {
            get { return _minRatedCapacity; }
            set { _minRatedCapacity = value; }
        }
        /// <summary>
        /// Takes a cell count, not a voltage; the ceiling applied in InitializeDataGrid is this
        /// value times 3.6.
        /// </summary>
        public int MaxCellCount
        {
            get { return _cellCount; }
            set { _cellCount = value; }
        }

        public BatteryModelSelectForm()
        {
            InitializeComponent();
            _bl = new BatteryModelsBL();
        }
        ~BatteryModelSelectForm()
        {
            _bl = null;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Settings are read first so the QS3 checkbox already holds its state when
        /// InitializeDataGrid runs, and the manufacturer combo is filled only when models were
        /// fetched.
        /// </summary>
        private void BatteryModelSelectForm_Load(object sender, EventArgs e)
        {
            int modelID = 0;
            // Retrieve the settings
            try
            {
                modelID = Settings.Default.MostRecentModelID;
                Size = Settings.Default.BatteryModelWindow;
                // When this assignment changes the value, CheckedChanged is raised and rebuilds
                // the grid as well.
                if (ShowQSMSOnly)
                {
                    chkQSMSOnly.Checked = true;
                    chkQSMSOnly.Enabled = false;
                }
                else
                {
                    chkQSMSOnly.Checked = Settings.Default.QSMSModelOnly;
                    chkQSMSOnly.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // A settings failure is only logged; the grid is still built, and modelID keeps
                // whatever was read, 0 if nothing was.
                log.Error("Error loading application settings", ex);
            }

            InitializeDataGrid();

            // Null means GetModels found nothing, so the combo stays empty and no model is
            // preselected.
            if (_batteryModels != null)
            {
                // The combo is filled before the stored model is selected because filling it
                // triggers another rebuild, which would clear a selection made earlier.
                InitializeFiltersSelection();
                if (modelID > 0)
                {
                    SelectBatteryModel(modelID);
                }
            }
        }

        /// <summary>
        /// Takes the top row of the selection, reads its ID from column 0 and searches
        /// _batteryModels linearly; row 0 is the header, so a header selection yields null. Each
        /// successful lookup also writes and saves MostRecentModelID, so just moving the selection
        /// updates the stored setting.
        /// </summary>
        private BatteryModel GetSelectedBatteryModel()
        {
            BatteryModel model;
            int row = c1Grid.Selection.TopRow;
            if (row > 0)
            {
                int modelID = Convert.ToInt16(c1Grid.GetData(row, COL_BatteryModel));
                for (int i = 0; i < _batteryModels.Length; i++)
                {
                    if (_batteryModels[i].ID == modelID)
                    {
                        model = _batteryModels[i];
                        // also save most recent selected model ID for next use
                        Settings.Default.MostRecentModelID = modelID;
                        Settings.Default.Save();
                        return model;
                    }
                }
            }

            return null;
        }

        private void InitializeDataGrid()
        {
            // The single space trims to an empty filter, so all manufacturers are shown.
            string manufacturerFilter = " ";

            InitializeDataGrid(manufacturerFilter);
        }

        /// <summary>
        /// Cuts the grid back to the ID column and the header row, re-adds the visible columns,
        /// refetches every model and adds one row for each that passes all filters. Redraw stays
        /// off until the end so rows are not painted one at a time.
        /// </summary>
        private void InitializeDataGrid(string manufacturerFilter)
        {
            C1.Win.C1FlexGrid.Column column;

            Cursor.Current = Cursors.WaitCursor;
            // Initialize grid
            c1Grid.Redraw = false;
            // Keeping one column and one row preserves column 0, where model IDs are stored, and
            // the header row.
            c1Grid.Cols.Count = 1;
            c1Grid.DataSource = null;
            c1Grid.Rows.Count = 1;

            // Show columns
            int row = 1;
            COL_BatteryModel = 0;
            column = c1Grid.Cols.Add();
            column.Caption = column.Name = "Manufacturer";
            column.DataType = Type.GetType("System.String");
            column.AllowEditing = false;
            // Widths are percentages of the current grid width with integer division: on a
            // 705-pixel grid this column gets 70 and the Model column 141. The percentages add up
            // to 92, and Alias Name gets no width of its own.
            column.Width = c1Grid.Width * 10 / 100;
            COL_ManufacturerName = column.Index;

            column = c1Grid.Cols.Add();
            column.Caption = column.Name = "Model";
            column.DataType = Type.GetType("System.String");
            column.AllowEditing = false;
            column.Width = c1Grid.Width * 20 / 100;
            COL_ModelName = column.Index;

            column = c1Grid.Cols.Add();
            column.Caption = column.Name = "Description";
            column.DataType = Type.GetType("System.String");
            column.AllowEditing = false;
            column.Width = c1Grid.Width * 15 / 100;
            COL_Description = column.Index;
            
            column = c1Grid.Cols.Add();
            column.Caption = column.Name = "Favorite";
            column.DataType = Type.GetType("System.Boolean");
            column.AllowEditing = true;
            column.Width = c1Grid.Width * 7 / 100;
            COL_Favorite = column.Index;

            column = c1Grid.Cols.Add();
            column.Caption = column.Name = "Rating";
            column.DataType = Type.GetType("System.Int32");
            column.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
            column.AllowEditing = false;
            column.Width = c1Grid.Width * 10 / 100;
            COL_Rating = column.Index;

            column = c1Grid.Cols.Add();
            column.Caption = column.Name = "Voltage";
            column.DataType = Type.GetType("System.Double");
            column.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
            column.AllowEditing = false;
            column.Visible = true;
            column.Width = c1Grid.Width * 10 / 100;
            COL_Voltage = column.Index;

            column = c1Grid.Cols.Add();
            column.Caption = column.Name = "QS3 Model";
            column.DataType = Type.GetType("System.String");
            column.AllowEditing = false;
            column.Width = c1Grid.Width * 20 / 100;
            COL_QSMSModelString = column.Index;

            column = c1Grid.Cols.Add();
            column.Caption = column.Name = "Alias Name";
            column.DataType = Type.GetType("System.String");
            column.AllowEditing = true;
            COL_Alias = column.Index;


            // Models are refetched on every rebuild, so deletes and saved edits show up; the
            // filters below run here, not in the data layer.
            _batteryModels = _bl.GetModels();

            // The columns stay in place but no rows are added, and Redraw and the cursor are
            // restored before the message is shown.
            if (_batteryModels == null)
            {
                c1Grid.Redraw = true;
                Cursor.Current = Cursors.Arrow;
                MessageBox.Show("No battery models found", "Battery Models Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // An empty filter after trimming, from the combo's blank entry or the single space of
            // the parameterless overload, means all manufacturers; otherwise the name must match
            // exactly.
            manufacturerFilter = manufacturerFilter.Trim();

            for (int i = 0; i < _batteryModels.Length; i++)
            {
                if (manufacturerFilter == "" || _batteryModels[i].ManufacturerName == manufacturerFilter)
                {
                    // All bounds are inclusive: with the defaults and 1 cell, a model rated 1500
                    // at 3.6 is listed, but one rated 1501 or one at 3.7 is not.
                    if (_batteryModels[i].Rating >= _minRatedCapacity &&
                        _batteryModels[i].Rating <= _maxRatedCapacity &&
                        _batteryModels[i].Voltage <= _cellCount * 3.6)
                    {
                        // Filters
                        if (chkFavoriteOnly.Checked &&
                            chkFavoriteOnly.Checked == true && 
                            _batteryModels[i].Favorite == false)
                            continue;

                        // With the QS3 box checked, a model needs a positive QSMSModelFlag to be
                        // listed.
                        if (chkQSMSOnly.Checked &&
                            chkQSMSOnly.Checked == true && 
                            _batteryModels[i].QSMSModelFlag <= 0)
                            continue;

                        // row starts at 1 and advances only when a row is added, so it always
                        // indexes the row just added.
                        c1Grid.Rows.Add();
                        c1Grid.SetData(row, COL_BatteryModel, _batteryModels[i].ID);
                        c1Grid[row, COL_ManufacturerName] = _batteryModels[i].ManufacturerName;
                        c1Grid[row, COL_ModelName] = _batteryModels[i].ModelName;
                        c1Grid[row, COL_Description] = _batteryModels[i].Description;
                        c1Grid[row, COL_Favorite] = _batteryModels[i].Favorite;
                        c1Grid[row, COL_Rating] = _batteryModels[i].Rating;
                        c1Grid[row, COL_Voltage] = _batteryModels[i].Voltage;
                        c1Grid[row, COL_Alias] = _batteryModels[i].Alias;
                        c1Grid[row, COL_QSMSModelString] = _batteryModels[i].QSMSModelString;
                        row++;
                    }
                }
            }
            c1Grid.Redraw = true;
            Cursor.Current = Cursors.Arrow;
        }

        /// <summary>
        /// Lists every manufacturer ManufacturerBL returns, whether or not any model passes the
        /// filters, after a blank entry that stands for all manufacturers.
        /// </summary>
        private void InitializeFiltersSelection()
        {
            if (_batteryModels != null)
            {
                using (ManufacturerBL mb = new ManufacturerBL())
                {
                    Manufacturer[] manufacturer = mb.GetAll();
                    cbManufacturers.Items.Clear();
                    cbManufacturers.Items.Add("   ");
                    for (int i = 0; i < manufacturer.Length; i++)
                    {
                        cbManufacturers.Items.Add(manufacturer[i].Name);
                    }
                    // Changing the index raises SelectedIndexChanged, which rebuilds the grid with
                    // the text of the first entry.
                    cbManufacturers.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Scans from row 0 and selects the first row whose column-0 ID equals modelID, placing the
        /// cursor on the Manufacturer column.
        /// </summary>
        private void SelectBatteryModel(int modelID)
        {
            for (int row = 0; row < c1Grid.Rows.Count; row++)
            {
                int id = Convert.ToInt16(c1Grid.GetData(row, COL_BatteryModel));
                if (id == modelID)
                {
                    c1Grid.Select(row, COL_ManufacturerName);
                    return;
                }
            }
            // If the stored model is not shown under the current filters, the first data row, if
            // any, is selected.
            if (c1Grid.Rows.Count > 1)
            {
                c1Grid.Select(1, COL_ManufacturerName);
            }
        }

        /// <summary>
        /// OK and Delete are enabled only while the selection resolves to a model, and disabled
        /// again as soon as it does not.
        /// </summary>
        private void c1Grid_SelChange(object sender, EventArgs e)
        {
            _selected = GetSelectedBatteryModel();
            if (_selected != null)
            {
                buttonOk.Enabled = true;
                btnDelete.Enabled = true;
            }
            else
            {
                buttonOk.Enabled = false;
                btnDelete.Enabled = false;
            }
        }

        /// <summary>
        /// Each choice rebuilds the grid from a fresh fetch, and the checkbox filters keep their
        /// current states.
        /// </summary>
        private void cbManufacturers_SelectedIndexChanged(object sender, EventArgs e)
        {
            string manufacturerFilter = cbManufacturers.Text;
            InitializeDataGrid(manufacturerFilter);
        }

        /// <summary>
        /// Columns are matched by caption, so a rename of Favorite or Alias Name in
        /// InitializeDataGrid must be mirrored here. The new value is copied onto _selected, the
        /// model taken from the latest selection change, and saved at once: favorites through
        /// SaveBatteryModel, aliases through SaveBatteryModelAlias.
        /// </summary>
        private void c1Grid_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            int row, col;

            row = e.Row;
            col = e.Col;

            if (c1Grid.Cols[col].Caption == "Favorite")
            {
                int batteryModelID = Convert.ToInt16(c1Grid.GetData(row, COL_BatteryModel));
                bool favorite = Convert.ToBoolean(c1Grid.GetData(row, col));
                _selected.Favorite = favorite;
                _bl.SaveBatteryModel(_selected);
            }

            if (c1Grid.Cols[col].Caption == "Alias Name")
            {
                int batteryModelID = Convert.ToInt16(c1Grid.GetData(row, COL_BatteryModel));
                string alias = c1Grid.GetData(row, col).ToString();
                _selected.Alias = alias;
                _bl.SaveBatteryModelAlias(_selected);
            }
        }

        /// <summary>
        /// Checked already holds the new state when Click is raised, so the rebuild filters by it.
        /// </summary>
        private void chkFavoriteOnly_Click(object sender, EventArgs e)
        {
            string manufacturerFilter = cbManufacturers.Text;

            InitializeDataGrid(manufacturerFilter);
        }

        /// <summary>
        /// The QS3 state is saved even when ShowQSMSOnly forced it on. The size is skipped while
        /// minimized so that a minimized size is not restored on the next load.
        /// </summary>
        private void BatteryModelSelectForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Settings.Default.QSMSModelOnly = chkQSMSOnly.Checked;
            if (WindowState != FormWindowState.Minimized)
            {
                Settings.Default.BatteryModelWindow = Size;
            }
            Settings.Default.Save();
        }

        /// <summary>
        /// Acts like OK, but only over a row that resolves to a model; setting DialogResult closes
        /// the modal dialog.
        /// </summary>
        private void c1Grid_DoubleClick(object sender, EventArgs e)
        {
            _selected = GetSelectedBatteryModel();
            if (_selected != null)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void chkQSMSOnly_CheckedChanged(object sender, EventArgs e)
        {
            string manufacturerFilter = cbManufacturers.Text;

            InitializeDataGrid(manufacturerFilter);
        }

        /// <summary>
        /// Deletes with no confirmation prompt, then rebuilds with the current manufacturer filter.
        /// Any exception from the lookup, the delete or the rebuild is reported in a message box
        /// rather than passed on.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                _selected = GetSelectedBatteryModel();
                if (_selected != null)
                {
                    _bl.DeleteBatteryModel(_selected);
                    string manufacturerFilter = cbManufacturers.Text;
                    InitializeDataGrid(manufacturerFilter);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error in deleting battery model", "Battery Models Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
