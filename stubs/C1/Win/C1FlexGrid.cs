// Stand-in for the C1.Win.C1FlexGrid library, written from the program's callers only. The grid keeps
// its cells itself (row 0 is the fixed header row holding the captions; the first columns are
// fixed as ColumnInfo says), draws and edits them (Boolean columns as check boxes) and saves them
// as text or as an Excel file through NPOI. It works without a parent or a window handle.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace C1.Win.C1FlexGrid.Util.BaseControls
{
    public enum BorderStyleEnum
    {
        None
    }
}

namespace C1.Win.C1FlexGrid
{
    public enum AllowDraggingEnum
    {
        None
    }

    public enum AllowMergingEnum
    {
        None
    }

    public enum AllowResizingEnum
    {
        None
    }

    public enum AllowSortingEnum
    {
        None
    }

    public enum ClearFlags
    {
        Content,
        UserData
    }

    public enum FileFlags
    {
        AsDisplayed
    }

    public enum FileFormatEnum
    {
        Excel,
        TextCustom
    }

    public enum FocusRectEnum
    {
        None
    }

    /// <summary>
    /// 0 means the selected row is highlighted.
    /// </summary>
    public enum HighLightEnum
    {
        Never = 1
    }

    public enum SelectionModeEnum
    {
        Row
    }

    /// <summary>
    /// 0 means left aligned.
    /// </summary>
    public enum TextAlignEnum
    {
        CenterCenter = 1
    }

    public enum VisualStyle
    {
        System
    }

    public class RowColEventArgs : EventArgs
    {
        public RowColEventArgs(int row, int col)
        {
            Row = row;
            Col = col;
        }

        public int Row { get; private set; }

        public int Col { get; private set; }
    }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);

    public struct CellRange
    {
        internal CellRange(int row) : this()
        {
            TopRow = row;
        }

        public int TopRow { get; private set; }
    }

    /// <summary>
    /// A column; its caption is the text of its cell in row 0. A width below 0 means the default.
    /// </summary>
    public class Column
    {
        private readonly C1FlexGrid _grid;

        internal Column(C1FlexGrid grid)
        {
            _grid = grid;
            AllowEditing = true;
            Visible = true;
            Width = -1;
        }

        public bool AllowEditing { get; set; }

        public string Caption
        {
            get { return Convert.ToString(_grid.GetData(0, Index)); }
            set { _grid.SetData(0, Index, value); }
        }

        public Type DataType { get; set; }

        public int Index
        {
            get { return _grid.Columns.IndexOf(this); }
        }

        public string Name { get; set; }

        public TextAlignEnum TextAlign { get; set; }

        public bool Visible { get; set; }

        public int Width { get; set; }
    }

    public class ColumnCollection
    {
        private readonly C1FlexGrid _grid;

        internal ColumnCollection(C1FlexGrid grid)
        {
            _grid = grid;
        }

        public int Count
        {
            get { return _grid.Columns.Count; }
            set { _grid.SetSize(_grid.Cells.Count, value); }
        }

        public Column this[int index]
        {
            get { return _grid.Columns[index]; }
        }

        public Column Add()
        {
            Count++;
            return this[Count - 1];
        }
    }

    public class RowCollection
    {
        private readonly C1FlexGrid _grid;

        internal RowCollection(C1FlexGrid grid)
        {
            _grid = grid;
            DefaultSize = 17;
        }

        /// <summary>
        /// The number of rows, the header row included.
        /// </summary>
        public int Count
        {
            get { return _grid.Cells.Count; }
            set { _grid.SetSize(value, _grid.Columns.Count); }
        }

        public int DefaultSize { get; set; }

        /// <summary>
        /// This adds a row and returns nothing in this stub. In C1FlexGrid, Add returns the new
        /// Row.
        /// </summary>
        public void Add()
        {
            Count++;
        }
    }

    public class C1FlexGrid : Control, ISupportInitialize
    {
        internal readonly List<object[]> Cells = new List<object[]>();
        internal readonly List<Column> Columns = new List<Column>();
        private readonly VScrollBar _vbar = new VScrollBar();
        private readonly HScrollBar _hbar = new HScrollBar();
        private readonly CellEditor _editor = new CellEditor();
        private int _fixedCols = 1;
        private int _row = -1;
        private int _col = -1;
        private bool _redraw = true;
        private bool _vertical;
        private bool _horizontal;
        private string _columnInfo;

        public C1FlexGrid()
        {
            Rows = new RowCollection(this);
            Cols = new ColumnCollection(this);
            AllowEditing = true;
            ClipSeparators = "\t\n";
            // A new grid starts with one row, the header, and one column here, unlike C1FlexGrid,
            // where a new grid starts with 50 rows and 10 columns.
            SetSize(1, 1);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            _vbar.Dock = DockStyle.Right;
            _hbar.Dock = DockStyle.Bottom;
            _vbar.Visible = _hbar.Visible = _editor.Visible = false;
            _vbar.ValueChanged += delegate { Invalidate(); };
            _hbar.ValueChanged += delegate { Invalidate(); };
            _editor.BorderStyle = System.Windows.Forms.BorderStyle.None;
            _editor.KeyDown += Editor_KeyDown;
            _editor.Leave += delegate { EndEdit(true); };
            Controls.Add(_editor);
            Controls.Add(_vbar);
            Controls.Add(_hbar);
        }

        public event EventHandler SelChange;

        public event RowColEventHandler AfterEdit;

        /// <summary>
        /// This is only stored, so the Delete key removes no rows in this stub. C1FlexGrid instead
        /// handles the Delete key by deleting the selected rows when this is true.
        /// </summary>
        public bool AllowDelete { get; set; }

        public AllowDraggingEnum AllowDragging { get; set; }

        public bool AllowEditing { get; set; }

        public AllowMergingEnum AllowMergingFixed { get; set; }

        public AllowResizingEnum AllowResizing { get; set; }

        public AllowSortingEnum AllowSorting { get; set; }

        public Util.BaseControls.BorderStyleEnum BorderStyle { get; set; }

        /// <summary>
        /// The column and row separators that SaveGrid writes as TextCustom.
        /// </summary>
        public string ClipSeparators { get; set; }

        public ColumnCollection Cols { get; private set; }

        /// <summary>
        /// The designer's column layout: "count,fixed,...,Columns:" followed by tab-separated
        /// "index{Key:Value;...}" blocks. Width, Caption, Name, AllowEditing, Visible, DataType and
        /// TextAlign are read; other keys are skipped.
        /// </summary>
        public string ColumnInfo
        {
            get { return _columnInfo; }
            set
            {
                _columnInfo = value;
                string[] parts = value.Split(new string[] { "Columns:" }, 2, StringSplitOptions.None);
                string[] numbers = parts[0].Split(',');
                Cols.Count = int.Parse(numbers[0]);
                _fixedCols = int.Parse(numbers[1]);
                string[] blocks = parts.Length > 1 ? parts[1].Split('\t') : new string[0];
                foreach (string block in blocks)
                {
                    int open = block.IndexOf('{');
                    if (open < 0)
                    {
                        continue;
                    }
                    Column column = Cols[int.Parse(block.Substring(0, open))];
                    foreach (string item in block.Substring(open + 1).TrimEnd('}').Split(';'))
                    {
                        int colon = item.IndexOf(':');
                        string key = colon < 0 ? "" : item.Substring(0, colon);
                        string text = colon < 0 ? "" : item.Substring(colon + 1).Trim('"');
                        switch (key)
                        {
                            case "Width": column.Width = int.Parse(text); break;
                            case "Caption": column.Caption = text; break;
                            case "Name": column.Name = text; break;
                            case "AllowEditing": column.AllowEditing = bool.Parse(text); break;
                            case "Visible": column.Visible = bool.Parse(text); break;
                            case "DataType": column.DataType = Type.GetType(text); break;
                            case "TextAlign": column.TextAlign = (TextAlignEnum)Enum.Parse(typeof(TextAlignEnum), text); break;
                        }
                    }
                }
                Changed();
            }
        }

        /// <summary>
        /// This is only stored, so setting a data source binds nothing and leaves the cells and
        /// columns as they are in this stub. C1FlexGrid instead builds its rows and columns from
        /// the bound source and shows its data.
        /// </summary>
        public object DataSource { get; set; }

        /// <summary>
        /// Stretches the last visible column to the grid's right edge.
        /// </summary>
        public bool ExtendLastCol { get; set; }

        public FocusRectEnum FocusRect { get; set; }

        public HighLightEnum HighLight { get; set; }

        /// <summary>
        /// While false the grid is not repainted.
        /// </summary>
        public bool Redraw
        {
            get { return _redraw; }
            set
            {
                _redraw = value;
                Changed();
            }
        }

        public RowCollection Rows { get; private set; }

        /// <summary>
        /// Only the cursor row is kept, as TopRow, so the column and the other edges of the range
        /// are not available in this stub. In C1FlexGrid the range also gives its left, bottom and
        /// right edges. With no row selected, TopRow is -1 here.
        /// </summary>
        public CellRange Selection
        {
            get { return new CellRange(_row); }
        }

        public SelectionModeEnum SelectionMode { get; set; }

        public VisualStyle VisualStyle { get; set; }

        public object this[int row, int col]
        {
            get { return GetData(row, col); }
            set { SetData(row, col, value); }
        }

        public object GetData(int row, int col)
        {
            return Cells[row][col];
        }

        public void SetData(int row, int col, object value)
        {
            Cells[row][col] = value;
            if (_redraw)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Content empties every cell below the header row. The grid keeps no user data, so
        /// UserData clears nothing.
        /// </summary>
        public void Clear(ClearFlags flags)
        {
            if (flags == ClearFlags.Content)
            {
                for (int row = 1; row < Cells.Count; row++)
                {
                    Array.Clear(Cells[row], 0, Cells[row].Length);
                }
            }
            Changed();
        }

        /// <summary>
        /// Moves the cursor to a cell and raises SelChange when it moved. A row that does not
        /// exist is not selected.
        /// </summary>
        public void Select(int row, int col)
        {
            if (row < 1 || row >= Cells.Count || (row == _row && col == _col))
            {
                return;
            }
            EndEdit(true);
            _row = row;
            _col = col;
            if (_vertical && (row < _vbar.Value || row >= _vbar.Value + _vbar.LargeChange))
            {
                _vbar.Value = Math.Max(_vbar.Minimum, Math.Min(row, _vbar.Maximum - _vbar.LargeChange + 1));
            }
            Invalidate();
            OnSelChange();
        }

        /// <summary>
        /// Sets every column's width to fit its widest text.
        /// </summary>
        public void AutoSizeCols()
        {
            foreach (Column column in Columns)
            {
                int width = 16;
                foreach (object[] row in Cells)
                {
                    width = Math.Max(width, TextRenderer.MeasureText(CellText(row[column.Index]), Font).Width + 8);
                }
                column.Width = width;
            }
            Changed();
        }

        /// <summary>
        /// Writes the header row and every data row, with the visible columns past the fixed ones,
        /// as shown: TextCustom with ClipSeparators, Excel as an .xls workbook.
        /// </summary>
        public void SaveGrid(string fileName, FileFormatEnum format, FileFlags flags)
        {
            List<Column> columns = Columns.Where(c => c.Visible && c.Index >= _fixedCols).ToList();
            if (format == FileFormatEnum.Excel)
            {
                HSSFWorkbook book = new HSSFWorkbook();
                ISheet sheet = book.CreateSheet("Sheet1");
                for (int row = 0; row < Cells.Count; row++)
                {
                    IRow line = sheet.CreateRow(row);
                    for (int i = 0; i < columns.Count; i++)
                    {
                        line.CreateCell(i).SetCellValue(CellText(Cells[row][columns[i].Index]));
                    }
                }
                using (FileStream stream = File.Create(fileName))
                {
                    book.Write(stream);
                }
                return;
            }
            string separator = ClipSeparators.Substring(0, 1);
            string newLine = ClipSeparators.Substring(1, 1);
            StringBuilder text = new StringBuilder();
            foreach (object[] row in Cells)
            {
                text.Append(string.Join(separator, columns.Select(c => Quote(CellText(row[c.Index]), ClipSeparators)))).Append(newLine);
            }
            File.WriteAllText(fileName, text.ToString());
        }

        internal void SetSize(int rows, int cols)
        {
            while (Columns.Count < cols)
            {
                Columns.Add(new Column(this));
            }
            if (Columns.Count > cols)
            {
                Columns.RemoveRange(cols, Columns.Count - cols);
            }
            if (Cells.Count > rows)
            {
                Cells.RemoveRange(rows, Cells.Count - rows);
            }
            for (int row = 0; row < Cells.Count; row++)
            {
                object[] cells = Cells[row];
                Array.Resize(ref cells, cols);
                Cells[row] = cells;
            }
            while (Cells.Count < rows)
            {
                Cells.Add(new object[cols]);
            }
            if (_row >= rows)
            {
                EndEdit(false);
                _row = -1;
                OnSelChange();
            }
            Changed();
        }

        private static string CellText(object value)
        {
            return Convert.ToString(value) ?? "";
        }

        private static string Quote(string text, string separators)
        {
            if (text.IndexOfAny((separators + "\"\r\n").ToCharArray()) < 0)
            {
                return text;
            }
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        private void OnSelChange()
        {
            if (SelChange != null)
            {
                SelChange(this, EventArgs.Empty);
            }
        }

        private int RowHeight
        {
            get { return Math.Max(Rows.DefaultSize, Font.Height + 4); }
        }

        /// <summary>
        /// The left edge and width of each visible column, before horizontal scrolling.
        /// </summary>
        private List<KeyValuePair<Column, Rectangle>> ColumnBounds(int clientWidth)
        {
            List<KeyValuePair<Column, Rectangle>> layout = new List<KeyValuePair<Column, Rectangle>>();
            int x = 0;
            foreach (Column column in Columns.Where(c => c.Visible))
            {
                int width = column.Width < 0 ? 75 : column.Width;
                layout.Add(new KeyValuePair<Column, Rectangle>(column, new Rectangle(x, 0, width, RowHeight)));
                x += width;
            }
            if (ExtendLastCol && layout.Count > 0 && x < clientWidth)
            {
                KeyValuePair<Column, Rectangle> last = layout[layout.Count - 1];
                layout[layout.Count - 1] = new KeyValuePair<Column, Rectangle>(last.Key, new Rectangle(last.Value.X, 0, last.Value.Width + clientWidth - x, RowHeight));
            }
            return layout;
        }

        /// <summary>
        /// Sets the scroll bars for the current size and contents and repaints.
        /// </summary>
        private void Changed()
        {
            if (!_redraw)
            {
                return;
            }
            int total = ColumnBounds(0).Sum(entry => entry.Value.Width);
            int rows = Math.Max(1, (ClientSize.Height - RowHeight) / RowHeight);
            bool vertical = Cells.Count - 1 > rows;
            bool horizontal = total > ClientSize.Width - (vertical ? _vbar.Width : 0);
            rows = Math.Max(1, (ClientSize.Height - RowHeight - (horizontal ? _hbar.Height : 0)) / RowHeight);
            vertical = Cells.Count - 1 > rows;
            _vertical = _vbar.Visible = vertical;
            _vbar.Minimum = 1;
            _vbar.Maximum = Math.Max(1, Cells.Count - 1);
            _vbar.LargeChange = rows;
            _vbar.Value = vertical ? Math.Max(1, Math.Min(_vbar.Value, Cells.Count - rows)) : 1;
            _horizontal = _hbar.Visible = horizontal;
            _hbar.Maximum = Math.Max(0, total - 1);
            _hbar.LargeChange = Math.Max(1, ClientSize.Width - (vertical ? _vbar.Width : 0));
            _hbar.Value = horizontal ? Math.Min(_hbar.Value, Math.Max(0, total - _hbar.LargeChange)) : 0;
            Invalidate();
        }

        private Rectangle DataArea
        {
            get
            {
                return new Rectangle(0, 0, ClientSize.Width - (_vertical ? _vbar.Width : 0), ClientSize.Height - (_horizontal ? _hbar.Height : 0));
            }
        }

        /// <summary>
        /// The cell's rectangle on screen, scrolled; empty when the column is hidden.
        /// </summary>
        private Rectangle CellBounds(int row, int col)
        {
            foreach (KeyValuePair<Column, Rectangle> entry in ColumnBounds(DataArea.Width))
            {
                if (entry.Key.Index == col)
                {
                    int y = row == 0 ? 0 : (row - _vbar.Value + 1) * RowHeight;
                    return new Rectangle(entry.Value.X - _hbar.Value, y, entry.Value.Width, RowHeight);
                }
            }
            return Rectangle.Empty;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Changed();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            Changed();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!_redraw)
            {
                return;
            }
            Graphics g = e.Graphics;
            Rectangle area = DataArea;
            g.SetClip(area);
            List<KeyValuePair<Column, Rectangle>> layout = ColumnBounds(area.Width);
            int height = RowHeight;
            for (int row = _vbar.Value - 1; row < Cells.Count; row++)
            {
                // Row 0 is drawn first at the top; the data rows follow from the first scrolled one.
                int index = row < _vbar.Value ? 0 : row;
                int y = (row - _vbar.Value + 1) * height;
                if (y > area.Height)
                {
                    break;
                }
                bool selected = index == _row && HighLight == 0;
                foreach (KeyValuePair<Column, Rectangle> entry in layout)
                {
                    Column column = entry.Key;
                    Rectangle r = new Rectangle(entry.Value.X - _hbar.Value, y, entry.Value.Width, height);
                    bool isFixed = index == 0 || column.Index < _fixedCols;
                    Color back = isFixed ? SystemColors.Control : selected ? SystemColors.Highlight : BackColor;
                    using (Brush brush = new SolidBrush(back))
                    {
                        g.FillRectangle(brush, r);
                    }
                    g.DrawRectangle(isFixed ? SystemPens.ControlDark : SystemPens.ControlLight, r.X, r.Y, r.Width - 1, r.Height - 1);
                    object value = Cells[index][column.Index];
                    if (index > 0 && column.DataType == typeof(bool))
                    {
                        Rectangle box = new Rectangle(r.X + (r.Width - 13) / 2, r.Y + (r.Height - 13) / 2, 13, 13);
                        ControlPaint.DrawCheckBox(g, box, (Convert.ToBoolean(value) ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
                        continue;
                    }
                    TextFormatFlags align = column.TextAlign == TextAlignEnum.CenterCenter && index > 0 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
                    Color fore = selected && !isFixed ? SystemColors.HighlightText : ForeColor;
                    r.Inflate(-2, 0);
                    TextRenderer.DrawText(g, CellText(value), Font, r, fore, align | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int row = e.Y < RowHeight ? 0 : e.Y / RowHeight + _vbar.Value - 1;
            int col = -1;
            foreach (KeyValuePair<Column, Rectangle> entry in ColumnBounds(DataArea.Width))
            {
                if (e.X + _hbar.Value >= entry.Value.Left && e.X + _hbar.Value < entry.Value.Right)
                {
                    col = entry.Key.Index;
                }
            }
            if (row < 1 || row >= Cells.Count || col < 0 || e.Button != MouseButtons.Left)
            {
                return;
            }
            Select(row, col);
            if (Columns[col].DataType == typeof(bool))
            {
                Toggle();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (_vertical)
            {
                _vbar.Value = Math.Max(1, Math.Min(_vbar.Value - Math.Sign(e.Delta) * 3, _vbar.Maximum - _vbar.LargeChange + 1));
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            int col = Math.Max(0, _col);
            switch (e.KeyCode)
            {
                case Keys.Up: Select(Math.Max(1, _row - 1), col); break;
                case Keys.Down: Select(Math.Min(Cells.Count - 1, _row + 1), col); break;
                case Keys.PageUp: Select(Math.Max(1, _row - _vbar.LargeChange), col); break;
                case Keys.PageDown: Select(Math.Min(Cells.Count - 1, _row + _vbar.LargeChange), col); break;
                case Keys.Left: Select(Math.Max(1, _row), Math.Max(0, _col - 1)); break;
                case Keys.Right: Select(Math.Max(1, _row), Math.Min(Columns.Count - 1, _col + 1)); break;
                case Keys.F2: StartEdit(null); break;
                case Keys.Space: Toggle(); break;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!char.IsControl(e.KeyChar) && e.KeyChar != ' ')
            {
                StartEdit(e.KeyChar.ToString());
            }
        }

        private bool CanEdit
        {
            get
            {
                return AllowEditing && _row > 0 && _row < Cells.Count && _col >= _fixedCols && _col < Columns.Count && Columns[_col].AllowEditing;
            }
        }

        /// <summary>
        /// Flips the check box under the cursor.
        /// </summary>
        private void Toggle()
        {
            if (CanEdit && Columns[_col].DataType == typeof(bool))
            {
                SetData(_row, _col, !Convert.ToBoolean(Cells[_row][_col]));
                OnAfterEdit(_row, _col);
            }
        }

        /// <summary>
        /// Opens a text box over the cell under the cursor, holding the given text or the cell's.
        /// </summary>
        private void StartEdit(string text)
        {
            if (!CanEdit || Columns[_col].DataType == typeof(bool))
            {
                return;
            }
            Rectangle r = CellBounds(_row, _col);
            if (r.IsEmpty)
            {
                return;
            }
            _editor.Bounds = new Rectangle(r.X + 2, r.Y + 2, r.Width - 4, r.Height - 4);
            _editor.Text = text ?? CellText(Cells[_row][_col]);
            _editor.Tag = new Point(_row, _col);
            _editor.Visible = true;
            _editor.Focus();
            _editor.SelectionStart = _editor.Text.Length;
        }

        /// <summary>
        /// Closes the editor, storing its text in the cell when asked.
        /// </summary>
        private void EndEdit(bool store)
        {
            if (_editor.Tag == null)
            {
                return;
            }
            Point cell = (Point)_editor.Tag;
            _editor.Tag = null;
            _editor.Visible = false;
            if (store && cell.X < Cells.Count)
            {
                SetData(cell.X, cell.Y, _editor.Text);
                OnAfterEdit(cell.X, cell.Y);
            }
            Focus();
        }

        private void OnAfterEdit(int row, int col)
        {
            if (AfterEdit != null)
            {
                AfterEdit(this, new RowColEventArgs(row, col));
            }
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                EndEdit(e.KeyCode == Keys.Enter);
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        /// <summary>
        /// A text box that keeps Enter and Escape from the form's accept and cancel buttons.
        /// </summary>
        private class CellEditor : TextBox
        {
            protected override bool IsInputKey(Keys keyData)
            {
                return keyData == Keys.Enter || keyData == Keys.Escape || base.IsInputKey(keyData);
            }
        }
    }
}
