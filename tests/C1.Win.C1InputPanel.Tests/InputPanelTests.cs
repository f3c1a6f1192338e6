/*
 * Drives the input-panel components the way a form would. Each fact builds components and places
 * them on a panel hosted by a new Form through the Panel helper. It then types into their hosted
 * editors, sets properties, clicks navigator buttons or saves and loads a layout stream, and
 * asserts the values, bounds, events and error texts that come back. Expected texts such as
 * "3/5/2024", "$100.00" and "Tuesday, March 5, 2024" hold only under en-US, which the constructor
 * sets on the test thread. The assembly attribute makes the facts run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using C1.Win.C1InputPanel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C1.Win.C1InputPanel.Tests
{
    // WinForms needs a display: run under xvfb-run.
    public class InputPanelTests
    {
        /// <summary>
        /// xUnit makes a new instance for each fact, so this runs before every one; without it the
        /// parsing of "3/5/2024" and every formatted date, time and currency text would follow the
        /// machine's culture.
        /// </summary>
        public InputPanelTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        /// <summary>
        /// Puts the panel on a new Form that stays hidden until a fact calls FindForm().Show(),
        /// then appends the items in argument order, so Items indices match the arguments (the
        /// third argument is Items[2]); with no arguments it gives the empty panel that a saved
        /// layout is loaded into.
        /// </summary>
        private static C1InputPanel Panel(params InputComponent[] items)
        {
            C1InputPanel panel = new C1InputPanel();
            new Form().Controls.Add(panel);
            foreach (InputComponent item in items)
                panel.Items.Add(item);
            return panel;
        }

        /// <summary>
        /// Options keep the order given, so in Combo("Red", "Green") index 1 is "Green", and typing
        /// "Green" selects index 1.
        /// </summary>
        private static InputComboBox Combo(params string[] texts)
        {
            InputComboBox combo = new InputComboBox();
            foreach (string text in texts)
                combo.Items.Add(new InputOption(text));
            return combo;
        }

        /// <summary>
        /// Setting Text on each hosted editor stands in for typing; the exact list asserted below
        /// shows every component raising its own change event once, in the order the texts were
        /// set, and the typed text reaching the component's typed property.
        /// </summary>
        [Fact]
        public void TypedValuesReachTheirPropertiesAndRaiseChangeEvents()
        {
            InputTextBox text = new InputTextBox();
            InputMaskedTextBox masked = new InputMaskedTextBox();
            InputNumericBox number = new InputNumericBox();
            InputDatePicker date = new InputDatePicker();
            InputTimePicker time = new InputTimePicker();
            InputComboBox combo = Combo("Red", "Green");
            Panel(text, masked, number, date, time, combo);
            // With the mask "000-00", typing "12345" fills the five digit slots and keeps the
            // mask's literal dash, so the component's Text reads "123-45".
            masked.Mask = "000-00";
            List<string> events = new List<string>();
            text.TextChanged += delegate { events.Add("text"); };
            masked.TextChanged += delegate { events.Add("masked"); };
            number.ValueChanged += delegate { events.Add("number"); };
            date.ValueChanged += delegate { events.Add("date"); };
            time.ValueChanged += delegate { events.Add("time"); };
            combo.SelectedIndexChanged += delegate { events.Add("combo"); };

            text.TextBox.Text = "Alice";
            masked.MaskedTextBox.Text = "12345";
            number.TextBox.Text = "42";
            // Under en-US "3/5/2024" is month first, giving 5 March 2024, and "1:45 PM" gives
            // 13:45; "Green" is the second option, so SelectedIndex becomes 1.
            date.TextBox.Text = "3/5/2024";
            time.TextBox.Text = "1:45 PM";
            combo.TextBox.Text = "Green";

            Assert.Equal(new[] { "text", "masked", "number", "date", "time", "combo" }, events);
            Assert.Equal("Alice", text.Text);
            Assert.Equal("123-45", masked.Text);
            Assert.Equal(42m, number.Value);
            Assert.Equal(new DateTime(2024, 3, 5), date.Value);
            Assert.Equal(new TimeSpan(13, 45, 0), time.Value);
            Assert.Equal(1, combo.SelectedIndex);
        }

        /// <summary>
        /// The label is 80 wide and Break None keeps the next component on its row, so name starts
        /// at x 80 with the label's row height; name keeps its default Break, so the next visible
        /// component starts a new row.
        /// </summary>
        [Fact]
        public void PanelPlacesComponentsInRowsAsBreakWidthAlignmentAndVisibilitySay()
        {
            InputLabel label = new InputLabel();
            InputTextBox name = new InputTextBox(), hidden = new InputTextBox(), last = new InputTextBox();
            C1InputPanel panel = Panel(label, name, hidden, last);
            panel.Size = new System.Drawing.Size(400, 300);
            label.Text = "Name";
            label.Width = 80;
            label.Break = BreakType.None;
            // Padding 2 on every side insets name's TextBox by 2, giving x 82, y 2 and width 160 -
            // 2 - 2 = 156.
            name.Padding = new Padding(2);
            name.Width = 160;
            // A collapsed component takes no space, so last opens the second row at x 0 and y =
            // name.Bounds.Bottom.
            hidden.Visibility = Visibility.Collapsed;
            // The width of last is left unset and comes out 100; Far alignment puts its 60-wide
            // editor against the right edge, at x 100 - 60 = 40.
            last.HorizontalAlign = InputContentAlignment.Far;
            last.ElementWidth = 60;

            Assert.Equal(new System.Drawing.Rectangle(80, 0, 160, label.Bounds.Height), name.Bounds);
            Assert.Equal(new System.Drawing.Rectangle(82, 2, 156, name.TextBox.Height), name.TextBox.Bounds);
            Assert.Equal(new System.Drawing.Rectangle(0, name.Bounds.Bottom, 100, last.Bounds.Height), last.Bounds);
            Assert.Equal(new System.Drawing.Rectangle(40, last.Bounds.Top, 60, last.TextBox.Height), last.TextBox.Bounds);
        }

        /// <summary>
        /// Saves a panel holding one component of each kind and loads the bytes into an empty
        /// panel, checking that types, order and values come back; a default that was never set,
        /// ShowSpinButtons true, comes back too.
        /// </summary>
        [Fact]
        public void SavedLayoutLoadsBackWithTheSameComponentsAndValues()
        {
            InputLabel label = new InputLabel();
            InputTextBox text = new InputTextBox();
            InputMaskedTextBox masked = new InputMaskedTextBox();
            InputNumericBox number = new InputNumericBox();
            InputDatePicker date = new InputDatePicker();
            InputTimePicker time = new InputTimePicker();
            InputComboBox combo = Combo("Red", "Green", "Blue");
            InputCheckBox check = new InputCheckBox();
            C1InputPanel panel = Panel(label, text, masked, number, date, time, combo, check);
            label.Text = "Name";
            label.Break = BreakType.None;
            text.Text = "Alice";
            text.Width = 150;
            // The mask "(999) 000-0000" places "5550100123" as "(555) 010-0123", the text the
            // loaded copy must show.
            masked.Mask = "(999) 000-0000";
            masked.Text = "5550100123";
            masked.ResetOnPrompt = masked.ResetOnSpace = false;
            number.Maximum = 1000;
            // Format "n2" shows 12.5 as "12.50", and the loaded copy must show the same text, so
            // the format is restored along with the value.
            number.Format = "n2";
            number.Value = 12.5m;
            date.Value = new DateTime(2024, 3, 5);
            time.Value = new TimeSpan(9, 30, 0);
            combo.SelectedIndex = 2;
            check.Checked = true;

            // ToArray copies the written bytes into a new stream whose position is 0, so Load
            // reads from the first byte.
            MemoryStream stream = new MemoryStream();
            panel.Save(stream);
            C1InputPanel copy = Panel();
            copy.Load(new MemoryStream(stream.ToArray()));

            Assert.Equal(panel.Items.Count, copy.Items.Count);
            for (int i = 0; i < panel.Items.Count; i++)
                Assert.IsType(panel.Items[i].GetType(), copy.Items[i]);
            Assert.Equal("Name", copy.Items[0].Text);
            Assert.Equal(BreakType.None, copy.Items[0].Break);
            Assert.Equal("Alice", copy.Items[1].Text);
            Assert.Equal(150, copy.Items[1].Width);
            Assert.Equal("(555) 010-0123", copy.Items[2].Text);
            InputMaskedTextBox maskedCopy = (InputMaskedTextBox)copy.Items[2];
            Assert.Equal(new[] { false, false }, new[] { maskedCopy.ResetOnPrompt, maskedCopy.ResetOnSpace });
            InputNumericBox numberCopy = (InputNumericBox)copy.Items[3];
            Assert.Equal(new object[] { 12.5m, 1000m, "n2", "12.50", true }, new object[] { numberCopy.Value, numberCopy.Maximum, numberCopy.Format, numberCopy.Text, numberCopy.ShowSpinButtons });
            Assert.Equal(new DateTime(2024, 3, 5), ((InputDatePicker)copy.Items[4]).Value);
            Assert.Equal(new TimeSpan(9, 30, 0), ((InputTimePicker)copy.Items[5]).Value);
            InputComboBox comboCopy = (InputComboBox)copy.Items[6];
            Assert.Equal(3, comboCopy.Items.Count);
            Assert.Equal(2, comboCopy.SelectedIndex);
            Assert.Equal("Blue", comboCopy.Text);
            Assert.True(((InputCheckBox)copy.Items[7]).Checked);
        }

        /// <summary>
        /// A new numeric box has no value, and its range is 0 to 100: 101 and -1 are refused with
        /// ArgumentOutOfRangeException.
        /// </summary>
        [Fact]
        public void NumericBoxKeepsItsBoundsAndFormatsItsValue()
        {
            InputNumericBox number = new InputNumericBox();
            Panel(number);
            Assert.True(number.ValueIsNull);
            Assert.Throws<ArgumentOutOfRangeException>(() => number.Value = 101);
            Assert.Throws<ArgumentOutOfRangeException>(() => number.Value = -1);

            number.Value = 5;
            // Out-of-range text is refused without an exception: the value stays 5, the error text
            // names "500" and the text goes back to "5".
            number.Text = "500";
            Assert.Equal(5m, number.Value);
            Assert.Contains("500", number.ErrorText);
            Assert.Equal("5", number.Text);

            // With Increment 30 the value goes 5, 35, 65, 95; the fourth step would reach 125 and
            // stops at the maximum 100.
            number.Increment = 30;
            number.UpButton();
            number.UpButton();
            number.UpButton();
            Assert.Equal(95m, number.Value);
            number.UpButton();
            Assert.Equal(100m, number.Value);

            // Currency sets Format to "c", shown as "$100.00" under en-US; Format "X" maps back to
            // Hexadecimal, so 100 shows as "64" and typed "1F" parses as hexadecimal 31.
            number.StandardFormat = InputNumberFormat.Currency;
            Assert.Equal("c", number.Format);
            Assert.Equal("$100.00", number.Text);
            number.Format = "X";
            Assert.Equal(InputNumberFormat.Hexadecimal, number.StandardFormat);
            Assert.Equal("64", number.Text);
            number.TextBox.Text = "1F";
            Assert.Equal(31m, number.Value);
        }

        /// <summary>
        /// Minimum is lowered to -10 first so that -5 and -2.5 fall in range; double and float
        /// values given through BoundValue come back as decimals, zero included.
        /// </summary>
        [Fact]
        public void NumericBoxTakesBoundZeroAndNegativeDoublesAndFloats()
        {
            InputNumericBox number = new InputNumericBox();
            Panel(number);
            number.Minimum = -10;

            number.BoundValue = 0.0;
            Assert.Equal(0m, number.BoundValue);
            number.BoundValue = -5.0;
            Assert.Equal(-5m, number.BoundValue);
            number.BoundValue = -2.5f;
            Assert.Equal(-2.5m, number.BoundValue);
            number.BoundValue = 0f;
            Assert.Equal(0m, number.BoundValue);
        }

        [Fact]
        public void DateAndTimePickersParseTextAndFormatTheirValues()
        {
            InputDatePicker date = new InputDatePicker();
            InputTimePicker time = new InputTimePicker();
            Panel(date, time);

            // The ISO text "2024-03-05" parses and is shown again in the short date form
            // "3/5/2024"; LongDate sets Format "D" and shows the weekday and month names.
            date.Text = "2024-03-05";
            Assert.Equal(new DateTime(2024, 3, 5), date.Value);
            Assert.Equal("3/5/2024", date.Text);
            date.StandardFormat = InputDateFormat.LongDate;
            Assert.Equal("D", date.Format);
            Assert.Equal("Tuesday, March 5, 2024", date.Text);
            // Text that is no date leaves the picker without a value, and BoundValue then gives
            // DBNull.Value instead of a DateTime.
            date.Text = "not a date";
            Assert.True(date.ValueIsNull);
            Assert.Equal(DBNull.Value, date.BoundValue);

            // "7:05 PM" gives 19:05 and shows again as "7:05 PM"; the custom Format "HH:mm:ss"
            // shows the same value as "19:05:00".
            time.Text = "7:05 PM";
            Assert.Equal(new TimeSpan(19, 5, 0), time.Value);
            Assert.Equal("7:05 PM", time.Text);
            time.Format = "HH:mm:ss";
            Assert.Equal("19:05:00", time.Text);
            // One UpButton from 23:59 gives TimeSpan.Zero, so the step wraps at midnight instead
            // of passing 24 hours.
            time.Value = new TimeSpan(23, 59, 0);
            time.UpButton();
            Assert.Equal(TimeSpan.Zero, time.Value);
            // With BoundToTimeField set, BoundValue is the TimeSpan itself; "25:99" is no valid
            // time and clears the value.
            time.BoundToTimeField = true;
            Assert.Equal(TimeSpan.Zero, time.BoundValue);
            time.Text = "25:99";
            Assert.True(time.ValueIsNull);
        }

        [Fact]
        public void ComboBoxSelectsItsItemsByTextAndByIndex()
        {
            InputComboBox combo = Combo("Red", "Green", "Blue");
            Panel(combo);
            int changes = 0;
            combo.SelectedIndexChanged += delegate { changes++; };

            // Typed text matches an option regardless of case, and Text takes the option's own
            // spelling, so "green" selects index 1 and reads "Green"; the change count of 3
            // follows the index going -1, 1, 2, -1.
            combo.Text = "green";
            Assert.Equal(1, combo.SelectedIndex);
            Assert.Equal("Green", combo.Text);
            combo.SelectedIndex = 2;
            Assert.Equal("Blue", combo.Text);
            Assert.Same(combo.Items[2], combo.SelectedOption);
            // Index 3 is one past the three options and throws; -1 clears both the selection and
            // the text.
            Assert.Throws<IndexOutOfRangeException>(() => combo.SelectedIndex = 3);
            combo.SelectedIndex = -1;
            Assert.Equal(string.Empty, combo.Text);
            Assert.Equal(3, changes);

            // In the default style, text matching no option is kept with no selection;
            // DropDownList refuses it, clears the text and names it in ErrorText.
            combo.Text = "Purple";
            Assert.Equal(-1, combo.SelectedIndex);
            Assert.Equal("Purple", combo.Text);
            combo.DropDownStyle = InputComboBoxStyle.DropDownList;
            combo.Text = "Purple";
            Assert.Equal(string.Empty, combo.Text);
            Assert.Contains("Purple", combo.ErrorText);
        }

        /// <summary>
        /// The items follow the table's rows: SelectedValue 2 finds the row with Id 2 and shows its
        /// Name, and a row added after binding can be chosen by its text, giving its Id 3; an int
        /// is no list source and is refused with ApplicationException.
        /// </summary>
        [Fact]
        public void ComboBoxListsAndSelectsTheRowsOfItsDataSource()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add(1, "Battery");
            table.Rows.Add(2, "Charger");
            InputComboBox combo = new InputComboBox();
            Panel(combo);
            combo.DataSource = table;
            combo.DisplayMember = "Name";
            combo.ValueMember = "Id";

            Assert.Equal(2, combo.Items.Count);
            combo.SelectedValue = 2;
            Assert.Equal("Charger", combo.Text);
            table.Rows.Add(3, "Cable");
            combo.Text = "Cable";
            Assert.Equal(3, combo.SelectedValue);
            Assert.Throws<ApplicationException>(() => combo.DataSource = 42);
        }

        /// <summary>
        /// A binding source whose Code setter throws only for "Charger" and whose getter always
        /// gives "Battery".
        /// </summary>
        private class Refusing
        {
            public object Code
            {
                get { return "Battery"; }
                set { if ("Charger".Equals(value)) throw new InvalidOperationException(); }
            }
        }

        /// <summary>
        /// Selecting "Charger" pushes it into the binding, whose exception reaches the caller; the
        /// next selection must still report "Cable" as SelectedValue, neither the refused value nor
        /// the "Battery" the source reads back.
        /// </summary>
        [Fact]
        public void ComboBoxSelectedValueFollowsTheSelectionAfterItsBindingRefusedAValue()
        {
            InputComboBox combo = new InputComboBox();
            Panel(combo);
            combo.DataSource = Table("Battery", "Charger", "Cable");
            combo.DisplayMember = combo.ValueMember = "Name";
            combo.DataBindings.Add("SelectedValue", new Refusing(), "Code");

            Assert.Throws<InvalidOperationException>(() => combo.SelectedIndex = 1);
            combo.SelectedIndex = 2;
            Assert.Equal("Cable", combo.SelectedValue);
        }

        /// <summary>
        /// The panel's ReadOnly locks every hosted editor without changing the components' own
        /// ReadOnly, which date still reports false, and while locked UpButton leaves the number at
        /// 1; clearing it gives each editor its component's setting back, so text stays read-only
        /// while the number steps to 2.
        /// </summary>
        [Fact]
        public void ReadOnlyPanelLocksEveryEditorAndGivesBackTheComponentsOwnSetting()
        {
            InputTextBox text = new InputTextBox();
            InputNumericBox number = new InputNumericBox();
            InputDatePicker date = new InputDatePicker();
            InputComboBox combo = Combo("Red");
            C1InputPanel panel = Panel(text, number, date, combo);
            text.ReadOnly = true;

            panel.ReadOnly = true;
            Assert.All(new[] { text.TextBox, number.TextBox, date.TextBox, combo.TextBox }, box => Assert.True(box.ReadOnly));
            Assert.False(date.ReadOnly);
            number.Value = 1;
            number.UpButton();
            Assert.Equal(1m, number.Value);

            panel.ReadOnly = false;
            Assert.True(text.TextBox.ReadOnly);
            Assert.All(new[] { number.TextBox, date.TextBox, combo.TextBox }, box => Assert.False(box.ReadOnly));
            number.UpButton();
            Assert.Equal(2m, number.Value);
        }

        private static DataTable Table(params string[] names)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            foreach (string name in names)
                table.Rows.Add(name);
            return table;
        }

        /// <summary>
        /// MoveNext goes to position 1 and the box shows "2", one more than the position; at the
        /// last row MoveNext does nothing and raises no ButtonClick, as the single "MoveNext" in
        /// the list shows. Delete is still reported, though the ConfirmDelete handler cancels it
        /// and three rows remain.
        /// </summary>
        [Fact]
        public void NavigatorMovesOverItsTableAndRefusesAWrongPosition()
        {
            InputDataNavigator navigator = new InputDataNavigator();
            InputTextBox other = new InputTextBox();
            C1InputPanel panel = Panel(navigator, other);
            DataTable table = Table("a", "b", "c");
            navigator.DataSource = table;
            List<string> clicks = new List<string>();
            navigator.ButtonClick += delegate(object sender, InputNavigatorClickEventArgs e) { clicks.Add(e.Button.ToString()); };
            navigator.Editing += delegate(object sender, InputNavigatorEditingEventArgs e) { clicks.Add("editing " + e.RowIndex); };
            navigator.ConfirmDelete += delegate(object sender, System.ComponentModel.CancelEventArgs e) { e.Cancel = true; };
            Assert.Equal("Move First", navigator.MoveFirstToolTip);
            Assert.NotNull(navigator.MoveFirstImage);

            navigator.ClickButton(InputNavigatorButton.MoveNext);
            Assert.Equal(new object[] { 1, "2" }, new object[] { navigator.Position, navigator.TextBox.Text });
            navigator.ClickButton(InputNavigatorButton.MoveLast);
            navigator.ClickButton(InputNavigatorButton.MoveNext);
            Assert.Equal(2, navigator.Position);
            navigator.ClickButton(InputNavigatorButton.Delete);
            navigator.ShowEditButton = true;
            // Edit raises Editing for row 2 before its ButtonClick, and AddNew adds a fourth row
            // and moves to it; while the panel is read-only, Cancel does nothing and records no
            // click, and afterwards Cancel drops the new row.
            navigator.ClickButton(InputNavigatorButton.Edit);
            navigator.ClickButton(InputNavigatorButton.AddNew);
            Assert.Equal(new object[] { 4, 3 }, new object[] { navigator.CurrencyManager.Count, navigator.Position });
            panel.ReadOnly = true;
            navigator.ClickButton(InputNavigatorButton.Cancel);
            Assert.Equal(4, navigator.CurrencyManager.Count);
            panel.ReadOnly = false;
            navigator.ClickButton(InputNavigatorButton.Cancel);
            Assert.Equal(3, navigator.CurrencyManager.Count);
            // The SaveData exception goes to the Error handler, which marks it handled, so nothing
            // escapes and the Save click still follows the error in the list.
            navigator.SaveData += delegate { throw new InvalidOperationException(); };
            navigator.Error += delegate(object sender, InputNavigatorErrorEventArgs e) { clicks.Add("error " + e.Button); e.Handled = true; };
            navigator.ShowSaveButton = true;
            navigator.ClickButton(InputNavigatorButton.Save);
            Assert.Equal(new[] { "MoveNext", "MoveLast", "Delete", "editing 2", "Edit", "AddNew", "Cancel", "error Save", "Save" }, clicks);

            // The form is shown so that focus can move, and leaving the box validates it: "9" for
            // a three-row table puts an error naming 9 in ErrorText and the panel's tooltip and
            // restores "3", while "1" moves to position 0 and clears the error.
            panel.FindForm().Show();
            navigator.TextBox.Focus();
            navigator.TextBox.Text = "9";
            other.Focus();
            Assert.Contains("9", navigator.ErrorText);
            Assert.Equal(navigator.ErrorText, panel.ToolTip.GetToolTip(navigator.TextBox));
            Assert.Equal("3", navigator.TextBox.Text);
            navigator.TextBox.Focus();
            navigator.TextBox.Text = "1";
            other.Focus();
            Assert.Equal(new object[] { 0, string.Empty }, new object[] { navigator.Position, navigator.ErrorText });
            panel.FindForm().Dispose();
        }

        /// <summary>
        /// Collapsing first hides a and b, the components before the next header, and leaves c
        /// alone; the form is shown because a WinForms control reports Visible false while its form
        /// is hidden. Collapse and expand each raise CollapsedChanged once, giving 2.
        /// </summary>
        [Fact]
        public void CollapsedGroupHeaderHidesTheComponentsUpToTheNextHeader()
        {
            InputGroupHeader first = new InputGroupHeader(), second = new InputGroupHeader();
            InputTextBox a = new InputTextBox(), b = new InputTextBox(), c = new InputTextBox();
            C1InputPanel panel = Panel(first, a, b, second, c);
            panel.FindForm().Show();
            int changes = 0;
            first.CollapsedChanged += delegate { changes++; };

            first.Collapsible = true;
            first.Collapsed = true;
            Assert.Equal(new[] { false, false, true }, new[] { a, b, c }.Select(x => x.TextBox.Visible));
            first.Collapsed = false;
            Assert.True(a.TextBox.Visible && b.TextBox.Visible);
            Assert.Equal(2, changes);
            panel.FindForm().Dispose();
        }

        /// <summary>
        /// Events of the hosted TextBox come back as the host's own events; Distinct keeps the
        /// first of any repeated event, so the asserted order is the order in which each event
        /// first came. The panel's ReadOnly reaches the hosted box too.
        /// </summary>
        [Fact]
        public void HostedControlPassesItsEventsToTheComponent()
        {
            TextBox box = new TextBox();
            InputControlHost host = new InputControlHost(box);
            InputTextBox other = new InputTextBox();
            C1InputPanel panel = Panel(host, other);
            panel.FindForm().Show();
            other.Focus();
            List<string> events = new List<string>();
            host.TextChanged += delegate { events.Add("text"); };
            host.GotFocus += delegate { events.Add("got"); };
            host.Validating += delegate { events.Add("validating"); };
            host.LostFocus += delegate { events.Add("lost"); };

            box.Text = "x";
            host.Focus();
            other.Focus();
            panel.ReadOnly = true;

            Assert.Equal(new[] { "text", "got", "validating", "lost" }, events.Distinct());
            Assert.Same(box, host.Control);
            Assert.True(box.ReadOnly);
            panel.FindForm().Dispose();
        }

        /// <summary>
        /// PerformClick raises Click once; the saved layout keeps the menu's item types in order
        /// and the nested menu's "Preview", and the loaded button has an Image though none was set.
        /// </summary>
        [Fact]
        public void SplitButtonClicksAndItsMenuLayoutLoadsBack()
        {
            InputSplitButton split = new InputSplitButton();
            C1InputPanel panel = Panel(split);
            split.Text = "Print";
            InputButton copy = new InputButton();
            InputMenu more = new InputMenu();
            split.Items.Add(copy);
            split.Items.Add(new InputSeparator());
            split.Items.Add(more);
            copy.Text = "Copy";
            more.Text = "More";
            more.Items.Add(new InputButton());
            more.Items[0].Text = "Preview";
            int clicks = 0;
            split.Click += delegate { clicks++; };
            split.PerformClick();

            MemoryStream stream = new MemoryStream();
            panel.Save(stream);
            C1InputPanel copyPanel = Panel();
            copyPanel.Load(new MemoryStream(stream.ToArray()));

            InputSplitButton loaded = Assert.IsType<InputSplitButton>(copyPanel.Items[0]);
            Assert.Equal(1, clicks);
            Assert.Equal("Print", loaded.Text);
            Assert.NotNull(loaded.Image);
            Assert.Equal(new[] { typeof(InputButton), typeof(InputSeparator), typeof(InputMenu) }, loaded.Items.Cast<InputComponent>().Select(x => x.GetType()));
            Assert.Equal("Preview", ((InputMenu)loaded.Items[2]).Items[0].Text);
        }
    }
}
