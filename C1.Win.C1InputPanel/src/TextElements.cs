/*
 * Hosts the input panel's text editors on Windows Forms controls: a plain text box, a masked box
 * that puts back text it lost when its mask changed, a numeric box with spin buttons, and date and
 * time pickers. The numeric, date and time editors share EditorHost, which pairs a docked text box
 * with a button column whose held buttons repeat through ButtonRepeater. Each editor keeps its own
 * value and writes formatted text into the box under an _updating flag, so its TextChanged handler
 * can tell its own writes from typing. Typed text is parsed back as it changes, and Validating
 * reformats or commits it.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.C1InputPanel
{
    internal class XInputTextBox : InputElementBase
    {
        private readonly TextBox _textBox = new TextBox();

        internal XInputTextBox(InputTextBox owner)
            : base(owner)
        {
            // Limits typed or set text to 250 characters; the owner's TextChanged is raised on
            // every change to the box's text.
            _textBox.MaxLength = 250;
            control = _textBox;
            Attach(_textBox);
            _textBox.TextChanged += delegate { owner.RaiseTextChanged(); };
        }

        internal TextBox TextBox
        {
            get { return _textBox; }
        }

        internal HorizontalAlignment TextAlign
        {
            get { return _textBox.TextAlign; }
            set { _textBox.TextAlign = value; }
        }

        internal void SetText(string text)
        {
            _textBox.Text = text;
        }

        internal void UpdateReadOnly(bool readOnly)
        {
            _textBox.ReadOnly = readOnly;
        }
    }

    internal class XInputMaskedTextBoxElement : InputElementBase
    {
        private readonly InputMaskedTextBox _owner;
        /// <summary>
        /// The masked box is the Box subclass, so its Lost and Setting fields can be used by
        /// OnTextChanged.
        /// </summary>
        private readonly Box _maskedTextBox = new Box();
        private string _text = string.Empty;

        // Mono's box drops its text when the mask, AllowPromptAsInput or AsciiOnly is set after it.
        // Text that disappears that way (not typed, not set) is put back into the new mask, as far
        // as it fits, when the text is next read.
        private class Box : MaskedTextBox
        {
            /// <summary>
            /// Holds text to put back on the next read of Text; null when nothing is pending.
            /// </summary>
            internal string Lost;
            /// <summary>
            /// True only while the Text setter runs, so OnTextChanged can tell a deliberate set
            /// from text the box dropped.
            /// </summary>
            internal bool Setting;

            public override string Text
            {
                get
                {
                    if (Lost != null)
                    {
                        string text = Lost;
                        Lost = null;
                        // Writing base.Text raises TextChanged again; by then Lost is already
                        // null, so the handler records the text that came back.
                        base.Text = text;
                    }
                    return base.Text;
                }
                set
                {
                    // An explicit set drops any pending restore, so the new value wins over lost
                    // text.
                    Lost = null;
                    Setting = true;
                    base.Text = value;
                    Setting = false;
                }
            }
        }

        internal XInputMaskedTextBoxElement(InputMaskedTextBox owner)
            : base(owner)
        {
            _owner = owner;
            control = _maskedTextBox;
            Attach(_maskedTextBox);
            _maskedTextBox.TextChanged += delegate { OnTextChanged(); };
            _maskedTextBox.MaskChanged += delegate(object sender, EventArgs e) { owner.RaiseMaskChanged(e); };
            _maskedTextBox.IsOverwriteModeChanged += delegate(object sender, EventArgs e) { owner.RaiseIsOverwriteModeChanged(e); };
            _maskedTextBox.MaskInputRejected += delegate(object sender, MaskInputRejectedEventArgs e) { owner.RaiseMaskInputRejected(e); };
            _maskedTextBox.TypeValidationCompleted += delegate(object sender, TypeValidationEventArgs e) { owner.RaiseTypeValidationCompleted(e); };
        }

        private void OnTextChanged()
        {
            MaskedTextBox box = _maskedTextBox;
            // Text counts as lost when it changed without a set, the box has no focus, there was
            // saved text and a mask, and no mask position is filled; then the last known text is
            // stored in Lost and no TextChanged is raised.
            if (!_maskedTextBox.Setting && !box.Focused && _text.Length > 0 && box.Mask.Length > 0 && box.MaskedTextProvider.AssignedEditPositionCount == 0)
            {
                _maskedTextBox.Lost = _text;
                return;
            }
            // Otherwise the new text becomes the remembered text and the owner is told.
            _text = box.Text;
            _owner.RaiseTextChanged();
        }

        internal MaskedTextBox GetMaskedTextBox() { return _maskedTextBox; }
        internal HorizontalAlignment GetTextAlign() { return _maskedTextBox.TextAlign; }
        internal void SetTextAlign(HorizontalAlignment align) { _maskedTextBox.TextAlign = align; }

        internal void SetText(string text) { _maskedTextBox.Text = text; }

        internal void ApplyReadOnly(bool readOnly)
        {
            _maskedTextBox.ReadOnly = readOnly;
            // Reading Text here runs the Box getter, which restores any text in Lost before it is
            // stored.
            _text = _maskedTextBox.Text; // shows text put back after a loaded layout
        }
    }

    // Clicks a held button again and again: first after Delay, then every Interval milliseconds.
    internal class ButtonRepeater
    {
        /// <summary>
        /// Both are in milliseconds; the tick handler and MouseDown clamp them to at least 1, since
        /// a Windows Forms Timer rejects intervals below 1.
        /// </summary>
        internal int Delay = 500, Interval = 150;
        private readonly Timer _timer = new Timer();
        /// <summary>
        /// Shared by every hooked button: each left press stores its own action here, so the timer
        /// repeats the button pressed last.
        /// </summary>
        private Action _click;

        internal ButtonRepeater()
        {
            // The first tick fires after Delay; it then switches the timer to Interval for the
            // ticks after it.
            _timer.Tick += delegate { _timer.Interval = Math.Max(1, Interval); _click(); };
        }

        internal void Hook(Button button, Action click)
        {
            button.MouseDown += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button != MouseButtons.Left) return;
                _click = click;
                // The press clicks once at once; repeats start only if the button is still held
                // after Delay.
                click();
                _timer.Interval = Math.Max(1, Delay);
                _timer.Start();
            };
            // Any mouse button's release stops the repeating.
            button.MouseUp += delegate { _timer.Stop(); };
        }
    }

    // A text box with a column of buttons at its right (spin buttons or a drop-down button), on one
    // host control.
    internal class EditorHost
    {
        internal readonly Panel Host = new Panel();
        internal readonly TextBox TextBox = new TextBox();
        internal readonly Panel Buttons = new Panel();
        internal readonly ButtonRepeater Repeater = new ButtonRepeater();
        private bool _showButtons = true;

        internal EditorHost()
        {
            // The text box is added before the button panel, so the right-docked panel takes its
            // 18 pixels first and the filled text box gets the space left.
            TextBox.Dock = DockStyle.Fill;
            Buttons.Dock = DockStyle.Right;
            Buttons.Width = 18;
            Host.Controls.Add(TextBox);
            Host.Controls.Add(Buttons);
        }

        internal void AddButton(bool up, DockStyle dock, Action click, bool repeat)
        {
            Button button = new Button();
            button.Image = Arrow(up);
            button.TabStop = false;
            button.Dock = dock;
            // Half the text box's height, so an up and a down button docked Top and Bottom share
            // the column; a Fill-docked button takes the whole column.
            button.Height = TextBox.PreferredHeight / 2;
            // Repeating buttons click on press and while held; others click once through the Click
            // event.
            if (repeat)
                Repeater.Hook(button, click);
            else
                button.Click += delegate { click(); };
            Buttons.Controls.Add(button);
        }

        internal static Image Arrow(bool up)
        {
            // A 7 by 4 pixel triangle in the control text colour, its point up or down.
            Bitmap image = new Bitmap(7, 4);
            using (Graphics g = Graphics.FromImage(image))
                g.FillPolygon(SystemBrushes.ControlText, up ? new[] { new Point(0, 4), new Point(7, 4), new Point(3, 0) } : new[] { new Point(0, 0), new Point(7, 0), new Point(3, 4) });
            return image;
        }

        internal Size PreferredSize
        {
            // The width is fixed at 100; the height follows the text box's preferred height.
            get { return new Size(100, TextBox.PreferredHeight); }
        }

        // Kept apart from Buttons.Visible, which reads false until the form is shown.
        internal bool ShowButtons
        {
            get { return _showButtons; }
            set { _showButtons = Buttons.Visible = value; }
        }
    }

    internal class InputNumericBoxElement : InputElementBase
    {
        private readonly InputNumericBox _owner;
        private readonly EditorHost _editor = new EditorHost();
        /// <summary>
        /// Defaults give a range of 0 to 100 stepped by 1, with no value until one is set or typed.
        /// </summary>
        private decimal _value, _minimum, _maximum = 100, _increment = 1;
        private bool _valueIsNull = true, _updating;
        private string _format = string.Empty, _currencySymbol = string.Empty;
        /// <summary>
        /// A value of -1 leaves the culture's own digits or pattern in place.
        /// </summary>
        private int _decimalPlaces = -1, _positivePattern = -1, _negativePattern = -1;
        /// <summary>
        /// Built lazily by NumberFormat and cleared by NumberFormatChanged, so the next read
        /// rebuilds it.
        /// </summary>
        private NumberFormatInfo _numberFormat;

        internal InputNumericBoxElement(InputNumericBox owner)
            : base(owner)
        {
            _owner = owner;
            control = _editor.Host;
            OutOfRangeErrorText = StaticStringsLoc.OutOfRange;
            _editor.AddButton(true, DockStyle.Top, PerformUpButtonClick, true);
            _editor.AddButton(false, DockStyle.Bottom, PerformDownButtonClick, true);
            Attach(_editor.TextBox);
            // Typed text updates the value as it changes; Validating commits it when the box is
            // left.
            _editor.TextBox.TextChanged += delegate { OnTextChanged(); };
            _editor.TextBox.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Up) PerformUpButtonClick();
                else if (e.KeyCode == Keys.Down) PerformDownButtonClick();
            };
            _editor.TextBox.Validating += delegate { Commit(); };
        }

        internal TextBox TextBox { get { return _editor.TextBox; } }
        internal string OutOfRangeErrorText { get; set; }
        internal decimal Minimum { get { return _minimum; } set { _minimum = value; } }
        internal decimal Maximum { get { return _maximum; } set { _maximum = value; } }
        internal decimal Increment { get { return _increment; } set { _increment = value; } }
        internal int SpinButtonPressDelay { get { return _editor.Repeater.Delay; } set { _editor.Repeater.Delay = value; } }
        internal int SpinButtonPressInterval { get { return _editor.Repeater.Interval; } set { _editor.Repeater.Interval = value; } }
        internal HorizontalAlignment TextAlign { get { return _editor.TextBox.TextAlign; } set { _editor.TextBox.TextAlign = value; } }
        internal bool ShowSpinButtons { get { return _editor.ShowButtons; } set { _editor.ShowButtons = value; } }

        internal decimal Value
        {
            get { return _value; }
            set
            {
                // The equality check is skipped while there is no value, so setting 0 on an empty
                // box still shows 0 and raises ValueChanged.
                if (!_valueIsNull && _value == value) return;
                _value = value;
                _valueIsNull = false;
                ValueChanged(true);
            }
        }

        internal bool ValueIsNull
        {
            get { return _valueIsNull; }
            set
            {
                if (_valueIsNull == value) return;
                _valueIsNull = value;
                ValueChanged(true);
            }
        }

        internal string Text
        {
            get { return _editor.TextBox.Text; }
            // Setting text commits it at once, with the same range check and error text as leaving
            // the box.
            set { _editor.TextBox.Text = value; Commit(); }
        }

        internal string Format
        {
            get { return _format; }
            set
            {
                _format = value ?? string.Empty;
                ShowValue();
                _owner.RaiseFormatChanged();
            }
        }

        internal int DecimalPlaces { get { return _decimalPlaces; } set { _decimalPlaces = value; NumberFormatChanged(); } }
        internal string CurrencySymbol { get { return _currencySymbol; } set { _currencySymbol = value ?? string.Empty; NumberFormatChanged(); } }
        internal int PositivePattern { get { return _positivePattern; } set { _positivePattern = value; NumberFormatChanged(); } }
        internal int NegativePattern { get { return _negativePattern; } set { _negativePattern = value; NumberFormatChanged(); } }

        internal NumberFormatInfo NumberFormat
        {
            get
            {
                if (_numberFormat == null)
                    PrepareNumberFormat();
                return _numberFormat;
            }
        }

        // Builds the number format from the current culture and the component's settings, then lets
        // the PrepareNumberFormat handlers change it.
        internal void PrepareNumberFormat()
        {
            // A clone, so the changes below leave the current culture's format alone.
            NumberFormatInfo format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            if (_decimalPlaces >= 0)
                format.NumberDecimalDigits = format.CurrencyDecimalDigits = format.PercentDecimalDigits = _decimalPlaces;
            if (_currencySymbol.Length > 0)
                format.CurrencySymbol = _currencySymbol;
            if (_positivePattern >= 0)
                format.CurrencyPositivePattern = _positivePattern;
            if (_negativePattern >= 0)
                format.CurrencyNegativePattern = _negativePattern;
            // Stored before the handlers run, so a handler that reads NumberFormat gets this
            // instance instead of building another.
            _numberFormat = format;
            _owner.RaisePrepareNumberFormat();
        }

        internal bool AllowOutOfRange()
        {
            return false;
        }

        internal void PerformUpButtonClick()
        {
            Spin(1);
        }

        internal void PerformDownButtonClick()
        {
            Spin(-1);
        }

        internal void UpdateReadOnly(bool readOnly)
        {
            _editor.TextBox.ReadOnly = readOnly;
            _editor.Buttons.Enabled = !readOnly;
        }

        internal override Size GetPreferredSize()
        {
            return _editor.PreferredSize;
        }

        private void Spin(int delta)
        {
            SpinButtonClickEventArgs e = new SpinButtonClickEventArgs(delta);
            _owner.RaiseSpinButtonClick(e);
            // A handler that sets Handled cancels the step; a read-only box ignores spins.
            if (e.Handled || _editor.TextBox.ReadOnly) return;
            // With no value the spin starts at the minimum; otherwise it moves one increment, e.g.
            // value 5, increment 1, delta -1 gives 4, then clamped into minimum to maximum.
            decimal value = _valueIsNull ? _minimum : _value + delta * _increment;
            Value = Math.Min(_maximum, Math.Max(_minimum, value));
        }

        private void NumberFormatChanged()
        {
            _numberFormat = null;
            ShowValue();
        }

        private void ValueChanged(bool showValue)
        {
            if (showValue)
                ShowValue();
            _owner.RaiseValueChanged();
        }

        private bool IsIntegerFormat
        {
            // Formats starting with d or x are valid only for integers in .NET, so FormatValue and
            // TryParse treat them apart.
            get { return _format.StartsWith("d", StringComparison.OrdinalIgnoreCase) || _format.StartsWith("x", StringComparison.OrdinalIgnoreCase); }
        }

        private string FormatValue(decimal value)
        {
            if (IsIntegerFormat)
                return decimal.ToInt64(decimal.Truncate(value)).ToString(_format, NumberFormat);
            return value.ToString(_format, NumberFormat);
        }

        private bool TryParse(string text, out decimal value)
        {
            long integer;
            if (_format.StartsWith("x", StringComparison.OrdinalIgnoreCase))
            {
                // Under an x format the text is read as hexadecimal only, with no percent
                // handling.
                bool parsed = long.TryParse(text, NumberStyles.HexNumber, NumberFormat, out integer);
                value = integer;
                return parsed;
            }
            NumberFormatInfo format = NumberFormat;
            // A percent symbol anywhere marks the text as a percentage; it is removed before
            // parsing, so 50% reads as 0.5.
            bool percent = text.IndexOf(format.PercentSymbol) >= 0;
            // NumberStyles.Any lets the text carry currency symbols, group separators, signs and
            // exponents in the built format.
            if (!decimal.TryParse(text.Replace(format.PercentSymbol, string.Empty), NumberStyles.Any, format, out value))
                return false;
            if (percent)
                value /= 100;
            return true;
        }

        private void ShowValue()
        {
            // The flag stops OnTextChanged from parsing text written here.
            _updating = true;
            _editor.TextBox.Text = _valueIsNull ? string.Empty : FormatValue(_value);
            _updating = false;
        }

        // Typed text that reads as a number in range becomes the value at once; other text only
        // raises TextChanged until it is committed.
        private void OnTextChanged()
        {
            if (_updating) return;
            decimal value;
            string text = _editor.TextBox.Text;
            // Only non-empty text that parses, lies in range and differs from the value is taken;
            // equal text raises neither event.
            if (text.Length > 0 && TryParse(text, out value) && value >= _minimum && value <= _maximum && (_valueIsNull || value != _value))
            {
                _value = value;
                _valueIsNull = false;
                // False keeps the typed text as it is rather than reformatting under the caret.
                ValueChanged(false);
            }
            else
                _owner.RaiseTextChanged();
        }

        // Leaving the box: empty text is no value, text out of range or not a number shows the
        // out-of-range message and gives back the last value, and the value is shown formatted.
        private void Commit()
        {
            decimal value;
            string text = _editor.TextBox.Text.Trim();
            if (text.Length == 0)
                ValueIsNull = true;
            else if (TryParse(text, out value) && value >= _minimum && value <= _maximum)
            {
                // A valid entry clears any earlier range error before the value is set.
                owner.ErrorText = string.Empty;
                Value = value;
            }
            else
                owner.ErrorText = string.Format(OutOfRangeErrorText, text, _minimum, _maximum);
            // Runs on every path, so the box shows the formatted value, or is emptied, whatever
            // was typed.
            ShowValue();
        }
    }

    // A date or time in a text box with buttons: the value, whether there is none, the format it
    // shows in and the typed text read back.
    internal abstract class XInputDateTimeEditor : InputElementBase
    {
        /// <summary>
        /// Shared with the derived pickers, which add their buttons and read _value and _isNull
        /// directly.
        /// </summary>
        protected readonly EditorHost _editor = new EditorHost();
        protected DateTime _value;
        protected bool _isNull = true;
        private bool _updating;
        private string _format = string.Empty;
        /// <summary>
        /// The standard format the derived picker passes in, used while Format is empty.
        /// </summary>
        private readonly string _defaultFormat;
        private DateTimeFormatInfo _formatInfo;

        protected XInputDateTimeEditor(InputComponent owner, string defaultFormat)
            : base(owner)
        {
            _defaultFormat = defaultFormat;
            control = _editor.Host;
            Attach(_editor.TextBox);
            _editor.TextBox.TextChanged += delegate { OnTextChanged(); };
            // Leaving the box rewrites it from the value, so text that did not parse is replaced
            // by the last good value.
            _editor.TextBox.Validating += delegate { ShowValue(); };
        }

        protected abstract void RaiseValueChanged();
        protected abstract void RaiseFormatChanged();
        protected abstract void RaisePrepareFormat();

        protected DateTimeFormatInfo FormatInfo
        {
            get
            {
                if (_formatInfo == null)
                {
                    _formatInfo = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
                    // Raised after the clone is stored, so handlers reading FormatInfo change this
                    // instance and no second one is built.
                    RaisePrepareFormat();
                }
                return _formatInfo;
            }
        }

        internal string Format
        {
            get { return _format; }
            set
            {
                _format = value ?? string.Empty;
                ShowValue();
                RaiseFormatChanged();
            }
        }

        protected void SetValue(DateTime value)
        {
            // The equality check only applies when a value exists, so the first value always
            // raises ValueChanged.
            if (!_isNull && _value == value) return;
            _value = value;
            _isNull = false;
            ShowValue();
            RaiseValueChanged();
        }

        protected void SetNull(bool isNull)
        {
            if (_isNull == isNull) return;
            _isNull = isNull;
            ShowValue();
            RaiseValueChanged();
        }

        protected void SetReadOnly(bool readOnly)
        {
            _editor.TextBox.ReadOnly = readOnly;
            _editor.Buttons.Enabled = !readOnly;
        }

        internal override Size GetPreferredSize()
        {
            return _editor.PreferredSize;
        }

        private void ShowValue()
        {
            _updating = true;
            _editor.TextBox.Text = _isNull ? string.Empty : _value.ToString(_format.Length > 0 ? _format : _defaultFormat, FormatInfo);
            _updating = false;
        }

        // Typed text that reads as a date or time becomes the value; empty text is no value.
        private void OnTextChanged()
        {
            if (_updating) return;
            DateTime value;
            string text = _editor.TextBox.Text;
            if (text.Length == 0)
                SetNull(true);
            else if (DateTime.TryParse(text, FormatInfo, DateTimeStyles.NoCurrentDateDefault, out value) && (_isNull || value != _value))
            {
                _value = value;
                _isNull = false;
                // The text is not reformatted here, so typing is not disturbed; formatting waits
                // for Validating.
                RaiseValueChanged();
            }
        }
    }

    internal class XInputDatePicker : XInputDateTimeEditor
    {
        private readonly InputDatePicker _owner;
        private readonly MonthCalendar _calendar = new MonthCalendar();
        private readonly ToolStripDropDown _dropDown = new ToolStripDropDown();

        internal XInputDatePicker(InputDatePicker owner)
            : base(owner, "d")
        {
            _owner = owner;
            _editor.AddButton(false, DockStyle.Fill, ShowCalendar, false);
            _calendar.MaxSelectionCount = 1;
            // Picking a date closes the drop-down and keeps only its date part as the value.
            _calendar.DateSelected += delegate { _dropDown.Close(); DateValue = _calendar.SelectionStart.Date; };
            _dropDown.Items.Add(new ToolStripControlHost(_calendar));
        }

        internal TextBox EditorTextBox { get { return _editor.TextBox; } }
        internal bool DateShowToday { get { return _calendar.ShowToday; } set { _calendar.ShowToday = value; } }
        internal HorizontalAlignment DateTextAlign { get { return _editor.TextBox.TextAlign; } set { _editor.TextBox.TextAlign = value; } }
        /// <summary>
        /// Hides the base ReadOnly; setting it locks the text box and disables the calendar button.
        /// </summary>
        internal new bool ReadOnly { set { SetReadOnly(value); } }
        internal DateTimeFormatInfo DateFormat { get { return FormatInfo; } }
        internal DateTime DateValue { get { return _value; } set { SetValue(value); } }
        internal bool DateValueIsNull { get { return _isNull; } set { SetNull(value); } }

        protected override void RaiseValueChanged() { _owner.RaiseValueChanged(); }
        protected override void RaiseFormatChanged() { _owner.RaiseFormatChanged(); }
        protected override void RaisePrepareFormat() { _owner.RaisePrepareDateFormat(); }

        private void ShowCalendar()
        {
            // Opens on the current value; with no value the calendar keeps the date it last
            // showed.
            if (!_isNull)
                _calendar.SetDate(_value);
            // The calendar drops down under the host, left edges aligned.
            _dropDown.Show(_editor.Host, 0, _editor.Host.Height);
        }
    }

    internal class XInputTimePicker : XInputDateTimeEditor
    {
        private readonly InputTimePicker _owner;

        internal XInputTimePicker(InputTimePicker owner)
            : base(owner, "t")
        {
            _owner = owner;
            _editor.AddButton(true, DockStyle.Top, PerformUpButtonClick, true);
            _editor.AddButton(false, DockStyle.Bottom, PerformDownButtonClick, true);
            _editor.TextBox.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Up) PerformUpButtonClick();
                else if (e.KeyCode == Keys.Down) PerformDownButtonClick();
            };
        }

        internal TextBox TimeTextBox { get { return _editor.TextBox; } }
        internal bool ShowSpinButtons { get { return _editor.ShowButtons; } set { _editor.ShowButtons = value; } }
        internal int SpinButtonPressDelay { get { return _editor.Repeater.Delay; } set { _editor.Repeater.Delay = value; } }
        internal int SpinButtonPressInterval { get { return _editor.Repeater.Interval; } set { _editor.Repeater.Interval = value; } }
        internal HorizontalAlignment TextAlign { get { return _editor.TextBox.TextAlign; } set { _editor.TextBox.TextAlign = value; } }
        /// <summary>
        /// Gives the time of day, or zero when there is no value; Spin steps from it.
        /// </summary>
        internal TimeSpan TimeOrZero { get { return _isNull ? TimeSpan.Zero : _value.TimeOfDay; } }
        internal DateTime ValueOrNow { get { return _isNull ? DateTime.Now : _value; } }
        internal DateTimeFormatInfo TimeFormatInfo { get { return FormatInfo; } }
        internal DateTime Time { get { return _value; } set { SetValue(value); } }
        internal bool NullValue { get { return _isNull; } set { SetNull(value); } }

        protected override void RaiseValueChanged() { _owner.RaiseValueChanged(); }
        protected override void RaiseFormatChanged() { _owner.RaiseFormatChanged(); }
        protected override void RaisePrepareFormat() { _owner.RaisePrepareTimeFormat(); }

        // The spin buttons step the time by one minute.
        internal void PerformUpButtonClick()
        {
            Spin(1);
        }

        internal void PerformDownButtonClick()
        {
            Spin(-1);
        }

        internal void UpdateReadOnly(bool readOnly)
        {
            SetReadOnly(readOnly);
        }

        private void Spin(int delta)
        {
            SpinButtonClickEventArgs e = new SpinButtonClickEventArgs(delta);
            _owner.RaiseSpinButtonClick(e);
            if (e.Handled || _editor.TextBox.ReadOnly) return;
            // Ticks wrap within one day and land on the DateTime.MinValue day, dropping the old
            // date: 23:59 plus one minute gives 00:00, and 00:00 minus one gives 23:59, since the
            // added day keeps the sum from going negative.
            Time = DateTime.MinValue.AddTicks((TimeOrZero.Ticks + delta * TimeSpan.TicksPerMinute + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
        }
    }
}
