/*
 * Builds a data navigator row of WinForms buttons, a position text box and a count label inside a
 * FlowLayoutPanel, and drives the owner's CurrencyManager from them. Button clicks are passed to
 * the owning InputDataNavigator's ClickButton. The Position, edit and data methods run their
 * action through Run, which routes exceptions to the owner and then refreshes the button states,
 * position text and count label. Each button's visibility follows the NavigatorItems flags and the
 * edit, save and reload switches, and its enabled state follows CanClick. Tool tips are kept per
 * button and applied to the panel's ToolTip once the element is attached.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1InputPanel
{
    // The data navigator: move buttons around a position box and its "of n" label, then the edit
    // buttons. Buttons are enabled as the position of the component's CurrencyManager allows.
    internal class NavigatorElement : InputElementBase
    {
        /// <summary>
        /// Indexed by InputNavigatorButton value, like _buttons, _toolTips and the image
        /// properties, so the eleven button texts must stay in button order.
        /// </summary>
        private static readonly string[] Symbols = { "|<", "<", ">", ">|", "+", "x", "E", "OK", "Esc", "S", "R" };
        private readonly InputDataNavigator _owner;
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel();
        private readonly Button[] _buttons = new Button[11];
        private readonly string[] _toolTips = new string[11];
        private readonly TextBox _position = new TextBox();
        private readonly Label _count = new Label();
        /// <summary>
        /// Repeats clicks of the previous and next buttons, timed by MoveButtonPressDelay and
        /// MoveButtonPressInterval.
        /// </summary>
        private readonly ButtonRepeater _repeater = new ButtonRepeater();
        private InputNavigatorItems _items = InputNavigatorItems.All;
        private bool _hasEdit, _hasSave, _hasReload;

        internal NavigatorElement(InputDataNavigator owner)
            : base(owner)
        {
            _owner = owner;
            control = _panel;
            _panel.AutoSize = true;
            _panel.WrapContents = false;
            _panel.Margin = Padding.Empty;
            _count.AutoSize = true;
            _count.Anchor = AnchorStyles.Left;
            // Both Enter and leaving the box (Validating) commit the typed position through GoTo.
            _position.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) GoTo(); };
            _position.Validating += delegate { GoTo(); };
            Attach(_position);
            for (int i = 0; i < _buttons.Length; i++)
            {
                // button is declared inside the loop body, so each delegate captures its own value
                // rather than the final loop index.
                InputNavigatorButton button = (InputNavigatorButton)i;
                Button b = _buttons[i] = new Button();
                b.Text = Symbols[i];
                b.Size = new Size(28, 22);
                b.Margin = new Padding(1);
                b.TabStop = false;
                _toolTips[i] = string.Empty;
                // Previous and next go through the repeater; every other button takes a single
                // Click.
                if (button == InputNavigatorButton.MovePrevious || button == InputNavigatorButton.MoveNext)
                    _repeater.Hook(b, delegate { _owner.ClickButton(button); });
                else
                    b.Click += delegate { _owner.ClickButton(button); };
                _panel.Controls.Add(b);
                // Adding the box and label right after MovePrevious places them between the
                // backward and forward move buttons in the flow.
                if (button == InputNavigatorButton.MovePrevious)
                {
                    _panel.Controls.Add(_position);
                    _panel.Controls.Add(_count);
                }
            }
            // Sets the first visibility and enabled state. While no CurrencyManager is bound,
            // CanClick is false for every button.
            WrongPositionErrorText = InputDefaults.WrongPositionErrorText;
            UpdateNavigator();
        }

        internal TextBox TextBox { get { return _position; } }
        internal string WrongPositionErrorText { get; set; }
        internal Size ImageSize { get; set; }
        internal InputImageAlignment ImageAlign { get; set; }
        internal InputImageScaling ImageScaling { get; set; }
        internal int PositionWidth { get { return _position.Width; } set { _position.Width = value; } }
        internal HorizontalAlignment TextAlign { get { return _position.TextAlign; } set { _position.TextAlign = value; } }
        internal int MoveButtonPressDelay { get { return _repeater.Delay; } set { _repeater.Delay = value; } }
        internal int MoveButtonPressInterval { get { return _repeater.Interval; } set { _repeater.Interval = value; } }
        /// <summary>
        /// The item flags and button switches refresh the buttons at once, so visibility changes
        /// show immediately.
        /// </summary>
        internal InputNavigatorItems NavigatorItems { get { return _items; } set { _items = value; UpdateNavigator(); } }
        internal bool HasEditButton { get { return _hasEdit; } set { _hasEdit = value; UpdateNavigator(); } }
        internal bool HasSaveButton { get { return _hasSave; } set { _hasSave = value; UpdateNavigator(); } }
        internal bool HasReloadButton { get { return _hasReload; } set { _hasReload = value; UpdateNavigator(); } }
        internal bool IsEnabled { get { return GetEnabled(); } }

        internal Image MoveFirstImage { get { return GetImage(0); } set { SetImage(0, value); } }
        internal Image MovePreviousImage { get { return GetImage(1); } set { SetImage(1, value); } }
        internal Image MoveNextImage { get { return GetImage(2); } set { SetImage(2, value); } }
        internal Image MoveLastImage { get { return GetImage(3); } set { SetImage(3, value); } }
        internal Image AddNewImage { get { return GetImage(4); } set { SetImage(4, value); } }
        internal Image DeleteImage { get { return GetImage(5); } set { SetImage(5, value); } }
        internal Image EditImage { get { return GetImage(6); } set { SetImage(6, value); } }
        internal Image ApplyImage { get { return GetImage(7); } set { SetImage(7, value); } }
        internal Image CancelImage { get { return GetImage(8); } set { SetImage(8, value); } }
        internal Image SaveImage { get { return GetImage(9); } set { SetImage(9, value); } }
        internal Image ReloadImage { get { return GetImage(10); } set { SetImage(10, value); } }

        /// <summary>
        /// Null while the owner is not bound to data.
        /// </summary>
        private CurrencyManager Manager
        {
            get { return _owner.CurrencyManager; }
        }

        internal string GetToolTip(InputNavigatorButton button)
        {
            return _toolTips[(int)button];
        }

        internal void SetToolTip(InputNavigatorButton button, string text)
        {
            // Null text is stored as empty. Before the element has a Panel, the text is only kept
            // here, and OnAttached applies it later.
            _toolTips[(int)button] = text ?? string.Empty;
            if (Panel != null)
                Panel.ToolTip.SetToolTip(_buttons[(int)button], _toolTips[(int)button]);
        }

        internal override void OnAttached()
        {
            // Replays every stored tool tip on the panel's ToolTip, since texts set before
            // attaching were only kept.
            for (int i = 0; i < _buttons.Length; i++)
                SetToolTip((InputNavigatorButton)i, _toolTips[i]);
        }

        internal override Size GetPreferredSize()
        {
            return _panel.PreferredSize;
        }

        internal override void SetEnabled(bool value)
        {
            // Base runs first so that GetEnabled already reports the new state when
            // UpdateNavigator recomputes the buttons.
            base.SetEnabled(value);
            UpdateNavigator();
        }

        internal void UpdateVisualState()
        {
            UpdateNavigator();
        }

        // A button can be clicked when the navigator is bound and the position allows its action;
        // the edit actions also need the navigator to be writable.
        internal bool CanClick(InputNavigatorButton button)
        {
            // Example with five rows: at position 0, MoveFirst and MovePrevious are off; at
            // position 4, MoveNext and MoveLast are off. With no rows the CurrencyManager position
            // is -1, so all four move buttons are off, and Delete and Edit fail the Count check.
            CurrencyManager manager = Manager;
            if (manager == null || !IsEnabled) return false;
            bool writable = !_owner.IsReadOnly;
            switch (button)
            {
                case InputNavigatorButton.MoveFirst:
                case InputNavigatorButton.MovePrevious:
                    return manager.Position > 0;
                case InputNavigatorButton.MoveNext:
                case InputNavigatorButton.MoveLast:
                    return manager.Position < manager.Count - 1;
                case InputNavigatorButton.Delete:
                case InputNavigatorButton.Edit:
                    return writable && manager.Count > 0;
                // AddNew, Apply, Cancel, Save and Reload need only writability, so they stay
                // enabled on an empty list.
                default:
                    return writable;
            }
        }

        internal void UpdateNavigator()
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                InputNavigatorButton button = (InputNavigatorButton)i;
                _buttons[i].Visible = IsShown(button);
                _buttons[i].Enabled = CanClick(button);
            }
            // The box and the count label show and hide together on the Position flag.
            _position.Visible = _count.Visible = (_items & InputNavigatorItems.Position) != 0;
            _position.Enabled = Manager != null && IsEnabled;
        }

        internal void UpdatePosition()
        {
            CurrencyManager manager = Manager;
            // Shows the position 1-based, so position 0 shows "1"; unbound or empty shows nothing.
            _position.Text = manager != null && manager.Count > 0 ? (manager.Position + 1).ToString() : string.Empty;
        }

        internal void UpdateLabel()
        {
            CurrencyManager manager = Manager;
            // CountLabelFormat gets the row count as argument 0, or 0 when unbound. The layout is
            // invalidated because the auto-sized label's width follows its text.
            _count.Text = string.Format(_owner.CountLabelFormat, manager != null ? manager.Count : 0);
            InvalidateLayout();
        }

        internal void PositionFirst()
        {
            Move(InputNavigatorButton.MoveFirst, 0);
        }

        internal void PositionPrevious(bool repeated)
        {
            // The target is computed from the current position before Run performs the move.
            Move(InputNavigatorButton.MovePrevious, Manager.Position - 1);
        }

        internal void PositionNext(bool repeated)
        {
            Move(InputNavigatorButton.MoveNext, Manager.Position + 1);
        }

        internal void PositionLast()
        {
            // With five rows this moves to position 4.
            Move(InputNavigatorButton.MoveLast, Manager.Count - 1);
        }

        internal void AddNew()
        {
            Run(InputNavigatorButton.AddNew, delegate { Manager.AddNew(); });
        }

        internal void Delete()
        {
            // The owner's ConfirmDelete handlers can set Cancel to keep the row; otherwise the
            // current row is removed.
            Run(InputNavigatorButton.Delete, delegate
            {
                CancelEventArgs e = new CancelEventArgs();
                _owner.FireConfirmDelete(e);
                if (!e.Cancel)
                    Manager.RemoveAt(Manager.Position);
            });
        }

        internal void Edit()
        {
            Run(InputNavigatorButton.Edit, delegate { _owner.FireEditing(Manager.Position); });
        }

        internal void Apply()
        {
            Run(InputNavigatorButton.Apply, delegate { Manager.EndCurrentEdit(); });
        }

        internal void Cancel()
        {
            Run(InputNavigatorButton.Cancel, delegate { Manager.CancelCurrentEdit(); });
        }

        internal void Save()
        {
            // The pending edit is committed before SaveData is raised, so handlers see the
            // committed values.
            Run(InputNavigatorButton.Save, delegate { Manager.EndCurrentEdit(); _owner.FireSaveData(); });
        }

        internal void Reload()
        {
            Run(InputNavigatorButton.Reload, delegate { _owner.FireReloadData(); });
        }

        private void Move(InputNavigatorButton button, int position)
        {
            Run(button, delegate { Manager.Position = position; });
        }

        // An exception of an action goes to the Error event; unhandled, it is thrown on.
        private void Run(InputNavigatorButton button, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                InputNavigatorErrorEventArgs e = new InputNavigatorErrorEventArgs(button, ex);
                _owner.FireError(e);
                // The bare throw rethrows the original exception with its stack, and the refresh
                // below is then skipped.
                if (!e.Handled)
                    throw;
            }
            // Reached after success or a handled error: buttons, position box and label are
            // brought in line with the manager's new position and count.
            UpdateNavigator();
            UpdatePosition();
            UpdateLabel();
        }

        private bool IsShown(InputNavigatorButton button)
        {
            // Edit, Save and Reload follow their own switches whatever NavigatorItems holds.
            // AddNew, Delete, Apply and Cancel follow the Editing flag, and the four move buttons
            // fall to default and follow Navigation.
            switch (button)
            {
                case InputNavigatorButton.Edit: return _hasEdit;
                case InputNavigatorButton.Save: return _hasSave;
                case InputNavigatorButton.Reload: return _hasReload;
                case InputNavigatorButton.AddNew:
                case InputNavigatorButton.Delete:
                case InputNavigatorButton.Apply:
                case InputNavigatorButton.Cancel:
                    return (_items & InputNavigatorItems.Editing) != 0;
                default:
                    return (_items & InputNavigatorItems.Navigation) != 0;
            }
        }

        /// <summary>
        /// index is the InputNavigatorButton value; the image properties above pass 0 to 10.
        /// </summary>
        private Image GetImage(int index)
        {
            return _buttons[index].Image;
        }

        private void SetImage(int index, Image image)
        {
            _buttons[index].Image = image;
        }

        // A typed position from 1 to the count moves there; any other text shows the wrong
        // position message.
        private void GoTo()
        {
            CurrencyManager manager = Manager;
            if (manager == null) return;
            int position;
            // Example with five rows: " 3 " trims to "3" and moves to position 2, clearing the
            // error text. "7", "0" or "abc" set the error from WrongPositionErrorText with the
            // trimmed text and leave the position as it was.
            string text = _position.Text.Trim();
            if (int.TryParse(text, out position) && position >= 1 && position <= manager.Count)
            {
                owner.ErrorText = string.Empty;
                manager.Position = position - 1;
            }
            else
                owner.ErrorText = string.Format(WrongPositionErrorText, text);
            // Rewrites the box from the manager, so rejected text is replaced by the current
            // position.
            UpdatePosition();
        }
    }
}
