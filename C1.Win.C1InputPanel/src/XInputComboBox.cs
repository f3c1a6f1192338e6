/*
 * Defines the combo box component's list item and the element that edits a combo box. InputOption
 * holds an item's text, creates its XInputOption element and saves itself as an option node.
 * XInputComboBox reads its items from the owner's component collection on every lookup, keeping
 * its selected and highlighted items as XInputOption references that count as cleared once their
 * component leaves the collection. Text written by the code is guarded by _updating, so only
 * typing runs matching and completion, while list building, keyboard stepping and the drop-down
 * all resolve items by their index in that same collection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace C1.Win.C1InputPanel
{
    public abstract class InputDropDown : InputComponent
    {
        /// <summary>
        /// An internal constructor, so only this assembly can derive drop-down components.
        /// </summary>
        internal InputDropDown()
        {
        }
    }

    // An item of a combo box list.
    public class InputOption : InputComponent
    {
        private string _text = string.Empty;

        public InputOption()
        {
        }

        public InputOption(string text)
        {
            Text = text;
        }

        public override string Text
        {
            get { return _text; }
            // A null text is stored as empty, so Find and the list never see null.
            set { _text = value ?? string.Empty; }
        }

        internal XInputOption XInputOption
        {
            // Casts the element made by CreateElement, so it is valid only after CreateElement has
            // run.
            get { return (XInputOption)XInputElement; }
        }

        internal override void CreateElement()
        {
            XInputElement = new XInputOption(this);
        }

        internal override NewItemType GetItemType()
        {
            return NewItemType.InputOption;
        }

        internal override void Load(XmlNode node)
        {
            LoadState(node, PersistExcludeFlags.None);
        }

        internal override void Save(XmlWriter writer)
        {
            // Each option saves as its own option element holding its state.
            writer.WriteStartElement("option");
            SaveState(writer, PersistExcludeFlags.None);
            writer.WriteEndElement();
        }
    }

    internal class XInputOption : InputElementBase
    {
        internal XInputOption(InputOption owner)
            : base(owner)
        {
        }

        internal InputComponent InputElement
        {
            get { return owner; }
        }
    }

    // The combo box: a text box with a drop-down list of the component's items. In DropDown mode
    // text can be typed (and is completed from the items); in DropDownList mode only items can be
    // chosen. Text equal to an item's text (ignoring case) selects that item.
    internal class XInputComboBox : InputElementBase
    {
        private readonly InputComboBox _owner;
        private readonly EditorHost _editor = new EditorHost();
        private readonly ListBox _list = new ListBox();
        private readonly ToolStripDropDown _dropDown = new ToolStripDropDown();
        private XInputOption _selected, _highlighted;
        private bool _comboBoxMode = true, _readOnly, _updating, _noAppend;

        internal XInputComboBox(InputComboBox owner)
            : base(owner)
        {
            _owner = owner;
            control = _editor.Host;
            AutoCompleteMode = InputAutoCompleteMode.Append;
            MismatchValueErrorText = InputDefaults.MismatchValueErrorText;
            // Up to eight rows show in the drop-down before it scrolls.
            AutoEllipsis = true;
            MaxDropDownItems = 8;
            _editor.TextBox.MaxLength = 250;
            // A single Fill-docked button toggles the drop-down.
            _editor.AddButton(false, DockStyle.Fill, delegate { SetDroppedDown(!_dropDown.Visible); }, false);
            _list.BorderStyle = BorderStyle.None;
            _list.IntegralHeight = false;
            _list.MouseClick += delegate { Choose(); };
            _list.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter) Choose();
                else if (e.KeyCode == Keys.Escape) { _dropDown.Close(); _owner.OnComponentChangeCanceled(); }
            };
            // Moving through the list highlights items; the guard skips index changes made while
            // RecalcItems refills the list.
            _list.SelectedIndexChanged += delegate { if (!_updating) PerformHighlightOption(OptionAt(_list.SelectedIndex)); };
            ToolStripControlHost host = new ToolStripControlHost(_list);
            host.Padding = Padding.Empty;
            _dropDown.Padding = Padding.Empty;
            _dropDown.Items.Add(host);
            Attach(_editor.TextBox);
            _editor.TextBox.TextChanged += delegate { OnTextChanged(); };
            _editor.TextBox.KeyDown += OnKeyDown;
            _editor.TextBox.KeyPress += OnKeyPress;
            // In DropDownList mode the text box cannot be typed in, so a click in it opens the
            // list instead.
            _editor.TextBox.MouseDown += delegate { if (!_comboBoxMode && !_readOnly) SetDroppedDown(true); };
        }

        internal TextBox TextBox { get { return _editor.TextBox; } }
        internal HorizontalAlignment Alignment { get { return _editor.TextBox.TextAlign; } set { _editor.TextBox.TextAlign = value; } }
        internal InputAutoCompleteMode AutoCompleteMode { get; set; }
        internal string MismatchValueErrorText { get; set; }
        internal bool GripperVisible { get; set; }
        internal bool AutoEllipsis { get; set; }
        internal int MaxDropDownItems { get; set; }
        internal string DisplayText { get { return _editor.TextBox.Text; } }
        internal int SelectedIndex { get { return IndexOf(SelectedChoice); } }
        internal int HighlightedIndex { get { return IndexOf(HighlightedChoice); } }

        internal bool ComboBoxMode
        {
            get { return _comboBoxMode; }
            set
            {
                _comboBoxMode = value;
                // The text box's read-only state depends on the mode, so it is applied again.
                PerformUpdateReadOnly(_readOnly);
            }
        }

        // An item that has left the list is no longer selected; then the item whose text is shown
        // (if any) is.
        internal XInputOption SelectedChoice
        {
            get
            {
                if (IndexOf(_selected) < 0)
                    _selected = Find(_editor.TextBox.Text, false);
                return _selected;
            }
        }

        internal XInputOption HighlightedChoice
        {
            get { return Current(_highlighted); }
        }

        internal C1.Framework.ElementCollection GetElements()
        {
            C1.Framework.ElementCollection elements = new C1.Framework.ElementCollection();
            foreach (InputComponent item in _owner.GetComponents())
                elements.Add(item.XInputElement);
            return elements;
        }

        internal void SetDataMode(bool dataMode)
        {
            // Only false does anything: it asks the owner to refresh its items before the list or
            // index is used.
            if (!dataMode)
                _owner.PerformUpdateList();
        }

        internal void PerformSelectOption(XInputOption option)
        {
            PerformSelectOption(option, true);
        }

        internal void PerformSelectOption(XInputOption option, bool raise)
        {
            // Compared with Current, so a previous selection that has left the list counts as
            // none.
            bool changed = Current(_selected) != option;
            _selected = option;
            _updating = true;
            // Written under _updating, so OnTextChanged neither matches nor completes; it still
            // raises the owner's TextChanged.
            _editor.TextBox.Text = option != null ? option.InputElement.Text : string.Empty;
            _updating = false;
            if (changed && raise)
                SelectionChanged();
        }

        internal void PerformHighlightOption(XInputOption option)
        {
            PerformHighlightOption(option, true);
        }

        internal void PerformHighlightOption(XInputOption option, bool raise)
        {
            bool changed = Current(_highlighted) != option;
            _highlighted = option;
            if (changed && raise)
                _owner.OnHighlightedIndexChanged();
        }

        internal void PerformUpdateReadOnly(bool readOnly)
        {
            _readOnly = readOnly;
            // In DropDownList mode the box is read-only too, but its buttons stay enabled so the
            // list can open.
            _editor.TextBox.ReadOnly = readOnly || !_comboBoxMode;
            _editor.Buttons.Enabled = !readOnly;
        }

        internal void WriteDisplayText(string text)
        {
            XInputOption option = Find(text, false);
            PerformSelectOption(option);
            // A matching item or empty text ends here; unmatched text was cleared by selecting
            // null above.
            if (option != null || text.Length == 0) return;
            if (_comboBoxMode)
                _editor.TextBox.Text = text;
            else if (!_owner.Initializing)
                _owner.ErrorText = string.Format(MismatchValueErrorText, text);
        }

        internal void SetDroppedDown(bool droppedDown)
        {
            if (!droppedDown)
            {
                _dropDown.Close();
                return;
            }
            SetDataMode(false);
            RecalcItems();
            _list.Font = _editor.TextBox.Font;
            // Rows are clamped to 1 through MaxDropDownItems, e.g. 3 items with 8 allowed give 3
            // rows, 3 times ItemHeight plus 4 pixels tall.
            int rows = Math.Max(1, Math.Min(MaxDropDownItems, _list.Items.Count));
            _list.Size = new Size(_editor.Host.Width, rows * _list.ItemHeight + 4);
            _dropDown.Show(_editor.Host, 0, _editor.Host.Height);
            // Focus moves to the list so arrows, Enter and Escape work in it.
            _list.Focus();
        }

        internal void RecalcItems()
        {
            _updating = true;
            _list.Items.Clear();
            foreach (InputComponent item in _owner.GetComponents())
                _list.Items.Add(item.Text);
            _list.SelectedIndex = SelectedIndex;
            _updating = false;
        }

        internal override Size GetPreferredSize()
        {
            return _editor.PreferredSize;
        }

        private XInputOption Current(XInputOption option)
        {
            // Gives null for an item no longer in the owner's collection.
            return IndexOf(option) < 0 ? null : option;
        }

        private int IndexOf(XInputOption option)
        {
            return option == null ? -1 : _owner.GetComponents().IndexOf(option.InputElement);
        }

        private XInputOption OptionAt(int index)
        {
            InputComponentCollection items = _owner.GetComponents();
            InputOption option = index >= 0 && index < items.Count ? items[index] as InputOption : null;
            return option != null ? option.XInputOption : null;
        }

        private XInputOption Find(string text, bool prefix)
        {
            // Returns the first item in collection order that matches, ignoring case by the
            // current culture; empty text matches nothing.
            if (text.Length == 0) return null;
            foreach (InputComponent item in _owner.GetComponents())
            {
                InputOption option = item as InputOption;
                if (option != null && (prefix ? option.Text.StartsWith(text, StringComparison.CurrentCultureIgnoreCase)
                    : string.Equals(option.Text, text, StringComparison.CurrentCultureIgnoreCase)))
                    return option.XInputOption;
            }
            return null;
        }

        private void SelectionChanged()
        {
            _owner.OnSelectedIndexChanged();
            _owner.NotifyValueChange();
            _owner.UpdateControlPosition();
        }

        private void Choose()
        {
            XInputOption option = OptionAt(_list.SelectedIndex);
            // The drop-down closes even when the row maps to no item.
            _dropDown.Close();
            if (option == null) return;
            PerformSelectOption(option);
            _owner.OnComponentChangeCommitted();
            _editor.TextBox.Focus();
        }

        // Typing selects the item with that text; in Append mode the text is completed from the
        // first item that starts with it.
        private void OnTextChanged()
        {
            if (!_updating && _comboBoxMode)
            {
                string text = _editor.TextBox.Text;
                XInputOption option = Find(text, false);
                // Completion runs only when no item matches exactly, the caret is at the end and
                // the last key did not delete, so deleting text does not bring it back.
                if (option == null && !_noAppend && AutoCompleteMode == InputAutoCompleteMode.Append
                    && _editor.TextBox.SelectionStart == text.Length && (option = Find(text, true)) != null)
                {
                    _updating = true;
                    _editor.TextBox.Text = option.InputElement.Text;
                    // The completed part is selected, e.g. typing Ap with an item Apple shows
                    // Apple with ple selected, so the next key replaces it.
                    _editor.TextBox.Select(text.Length, option.InputElement.Text.Length - text.Length);
                    _updating = false;
                }
                // The exact or completed item becomes selected; text matching nothing clears the
                // selection.
                if (option != Current(_selected))
                {
                    _selected = option;
                    SelectionChanged();
                }
            }
            _owner.RaiseTextChanged();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Recorded before the read-only check for the TextChanged that this key may cause.
            _noAppend = e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete;
            if (_readOnly) return;
            if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))
                SetDroppedDown(true);
            else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                SetDataMode(false);
                // One step from the selected item; with nothing selected Down gives the first
                // item, and Up on the first gives nothing, so nothing changes.
                XInputOption option = OptionAt(SelectedIndex + (e.KeyCode == Keys.Up ? -1 : 1));
                if (option != null) PerformSelectOption(option);
            }
            else
                return;
            // Reached only for keys handled above; other keys reach the text box.
            e.Handled = true;
        }

        // In DropDownList mode a typed character selects the next item that starts with it.
        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (_comboBoxMode || _readOnly || char.IsControl(e.KeyChar)) return;
            SetDataMode(false);
            InputComponentCollection items = _owner.GetComponents();
            // Starts after the current item and wraps, so the current item is tried last: with 5
            // items and index 3 the order is 4, 0, 1, 2, 3; with none selected it is 0 to 4. No
            // items means no loop.
            for (int i = 1; i <= items.Count; i++)
            {
                XInputOption option = OptionAt((SelectedIndex + i) % items.Count);
                if (option != null && option.InputElement.Text.StartsWith(e.KeyChar.ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                    PerformSelectOption(option);
                    break;
                }
            }
            // Every printable key is handled, matched or not.
            e.Handled = true;
        }
    }
}
