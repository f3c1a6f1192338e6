/*
 * Wraps one WinForms control per component: the element keeps the control, the layout values the
 * panel reads (box, sizes, break) and state flags, and forwards the control's events to the owning
 * component. Focus events also update the panel's FocusedElement, and a Validated event first
 * writes data bindings back before the component is told. Any change to size, break, style or
 * visibility ends in a full PerformLayout on the owning panel, which does nothing while the
 * component is not on a panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1InputPanel
{
    internal static class ElementManager
    {
        internal class Element : C1.Framework.LayoutElement
        {
            /// <summary>
            /// Reads the base width field but writes through SetWidth, so the override below runs
            /// on every write.
            /// </summary>
            internal int Width
            {
                get { return width; }
                set { SetWidth(value); }
            }
        }
    }

    // The part of a component that the panel shows: it owns the component's WinForms control, keeps
    // the layout and state values, and passes the control's events on to the component.
    internal class InputElementBase : ElementManager.Element
    {
        protected readonly InputComponent owner;
        /// <summary>
        /// Set by subclass constructors; it can stay null, and every member that uses it checks for
        /// that.
        /// </summary>
        protected Control control;
        /// <summary>
        /// -1 means automatic: the panel's layout then uses the control's preferred size.
        /// </summary>
        private int _elementWidth = -1, _elementHeight = -1;
        private bool _visible = true, _enabled = true, _savedEnabled = true, _noDataDisabled, _disableOnNoData = true, _tabStop = true;
        private bool _focused, _validating;
        private BreakType _break = BreakType.Row;
        private string _toolTipText = string.Empty, _errorText = string.Empty;
        private object _tag;

        internal InputElementBase(InputComponent owner)
        {
            this.owner = owner;
            CanBeBreak = true;
            UpdateListPosition = true;
        }

        internal bool CanBeBreak { get; set; }
        internal bool FormattingEnabled { get; set; }
        internal bool IsDirty { get; set; }
        internal bool UpdateListPosition { get; set; }
        internal bool ReadOnly { get; set; }
        /// <summary>
        /// The component's box, including padding, set by the panel's layout; the host control's
        /// bounds are computed inside it.
        /// </summary>
        internal Rectangle Bounds { get; set; }

        internal Control HostControl
        {
            get { return control; }
        }

        internal bool Visible
        {
            get { return _visible; }
        }

        /// <summary>
        /// Null while the component is not on a panel; callers check before using it.
        /// </summary>
        protected C1InputPanel Panel
        {
            get { return owner.InputPanel; }
        }

        // Passes the control's focus, key, mouse and validation events to the component.
        protected void Attach(Control c)
        {
            // GotFocus records this element as the panel's FocusedElement. LostFocus clears it
            // only if it still points here, so a record made by another element is not erased.
            c.GotFocus += delegate { _focused = true; if (Panel != null) Panel.FocusedElement = this; owner.OnComponentGotFocus(); };
            c.LostFocus += delegate { _focused = false; if (Panel != null && Panel.FocusedElement == this) Panel.FocusedElement = null; owner.OnComponentLostFocus(); };
            c.KeyDown += delegate(object sender, KeyEventArgs e) { owner.OnComponentKeyDown(e); };
            c.KeyPress += delegate(object sender, KeyPressEventArgs e) { owner.OnComponentKeyPress(e); };
            c.KeyUp += delegate(object sender, KeyEventArgs e) { owner.OnComponentKeyUp(e); };
            c.Validating += delegate(object sender, System.ComponentModel.CancelEventArgs e) { owner.OnComponentValidating(e); };
            // Bound values are written back before the component handles Validated, so its handler
            // sees the data source already updated.
            c.Validated += delegate(object sender, EventArgs e) { DoBindingsLostFocus(); owner.OnComponentValidated(e); };
            c.Click += delegate { owner.OnComponentClicked(false); };
            // Double-click and move, enter, leave and up events pass only when the component
            // supports them; MouseDown and Click always pass.
            c.DoubleClick += delegate { if (owner.SupportDoubleClick) owner.OnComponentDoubleClicked(false); };
            c.MouseDown += delegate(object sender, MouseEventArgs e) { owner.RaiseMouseDown(e); };
            c.MouseMove += delegate(object sender, MouseEventArgs e) { if (owner.SupportMouseEvents) owner.OnComponentMouseMove(e); };
            c.MouseEnter += delegate(object sender, EventArgs e) { if (owner.SupportMouseEvents) owner.OnComponentMouseEnter(e); };
            c.MouseLeave += delegate(object sender, EventArgs e) { if (owner.SupportMouseEvents) owner.OnComponentMouseLeave(e); };
            c.MouseUp += delegate(object sender, MouseEventArgs e)
            {
                if (owner.SupportMouseEvents) owner.OnComponentMouseUp(e);
                // A right-button release asks for a context menu at the control-relative mouse
                // position.
                if (e.Button == MouseButtons.Right) owner.OnComponentContextMenuShowing(new ContextMenuShowingEventArgs(e.X, e.Y));
            };
        }

        // Writes the component's bound values back to their data source.
        internal void DoBindingsLostFocus()
        {
            ControlBindingsCollection bindings = owner.DataBindingsInner;
            if (bindings != null)
                foreach (Binding binding in bindings)
                    if (binding.IsBinding && binding.DataSourceUpdateMode != DataSourceUpdateMode.Never)
                        binding.WriteValue();
        }

        // The size the element takes when its width or height is automatic.
        internal virtual Size GetPreferredSize()
        {
            // Size.Empty when there is no control, giving a zero-size automatic box.
            return control != null ? control.PreferredSize : Size.Empty;
        }

        // Called when the component is placed on a panel.
        internal virtual void OnAttached()
        {
        }

        internal void ApplyStyle(Font font, Color foreColor)
        {
            if (control == null) return;
            // A null font or an empty color resets to the inherited value; layout follows because
            // a font change alters the preferred size.
            if (font != null) control.Font = font; else control.ResetFont();
            if (!foreColor.IsEmpty) control.ForeColor = foreColor; else control.ResetForeColor();
            InvalidateLayout();
        }

        internal virtual void DisposeElement()
        {
            if (control != null)
                control.Dispose();
        }

        // The control that takes the focus: the component's editor, else the element's control.
        internal Control FocusControl
        {
            // The component's contained editor takes priority over the element's control.
            get { return owner.ContainedControl ?? control; }
        }

        internal bool Focus(bool select)
        {
            return FocusControl != null && FocusControl.Focus();
        }

        internal bool IsFocused()
        {
            // True also when focus sits in a child of the host control.
            return _focused || (control != null && control.ContainsFocus);
        }

        internal Rectangle GetBounds() { return Bounds; }
        internal BreakType GetBreak() { return _break; }
        internal bool GetDisableOnNoData() { return _disableOnNoData; }
        internal int GetElementHeight() { return _elementHeight; }
        internal int GetElementWidth() { return _elementWidth; }
        internal bool GetEnabled() { return _enabled; }
        internal string GetErrorText() { return _errorText; }
        internal int GetHeight() { return height; }
        internal int GetWidth() { return width; }
        internal bool GetSavedEnabled() { return _savedEnabled; }
        internal bool GetTabStop() { return _tabStop; }
        internal object GetTag() { return _tag; }
        internal string GetToolTipText() { return _toolTipText; }
        internal bool IsAutoHeight() { return height == -1; }
        internal bool IsAutoWidth() { return width == -1; }
        internal bool IsNoDataDisabled() { return _noDataDisabled; }
        internal bool IsValidating() { return _validating; }

        internal int ElementWidth
        {
            get { return _elementWidth; }
            set { SetElementWidth(value); }
        }

        internal int ReferenceWidth
        {
            get { return _elementWidth; }
            set { SetElementWidth(value); }
        }

        internal int MinWidth
        {
            get { return _elementWidth; }
            set { SetElementWidth(value); }
        }

        /// <summary>
        /// The minimum width is always set; the minimum height only when it is positive.
        /// </summary>
        internal void SetMinSize(int minWidth, int minHeight)
        {
            SetWidth(minWidth);
            if (minHeight > 0)
                SetHeight(minHeight);
        }

        internal void SetBreak(BreakType value) { _break = value; InvalidateLayout(); }
        internal void SetDisableOnNoData(bool value) { _disableOnNoData = value; }
        internal void SetElementHeight(int value) { _elementHeight = value; InvalidateLayout(); }
        internal void SetElementWidth(int value) { _elementWidth = value; InvalidateLayout(); }
        internal void SetNoDataDisabled(bool value) { _noDataDisabled = value; }
        internal void SetSavedEnabled(bool value) { _savedEnabled = value; }
        internal void SetTag(object value) { _tag = value; }
        internal void SetToolTipText(string value) { _toolTipText = value; }
        internal void SetValidating(bool value) { _validating = value; }
        internal void SetFocused(bool value) { _focused = value; }
        internal void SuspendUpdate(bool suspend) { IsDirty = suspend; }

        /// <summary>
        /// Overridden so any base width change also relayouts the panel.
        /// </summary>
        public override void SetWidth(int width)
        {
            base.SetWidth(width);
            InvalidateLayout();
        }

        public override void SetHeight(int height)
        {
            base.SetHeight(height);
            InvalidateLayout();
        }

        internal virtual void SetEnabled(bool value)
        {
            // The flag is kept even with no control, but is pushed to the control when it exists.
            _enabled = value;
            if (control != null)
                control.Enabled = value;
        }

        internal void SetErrorText(string value)
        {
            _errorText = value;
            // Setting error text notifies the owner, which can refresh what it shows.
            owner.OnPropertyChanged();
        }

        internal void SetTabStop(bool value)
        {
            _tabStop = value;
            if (control != null)
                control.TabStop = value;
        }

        internal void UpdateVisible()
        {
            C1InputPanel panel = Panel;
            // Shown when not on a panel, in the designer, or when Visibility is Visible, so
            // Collapsed hides the element only at run time on a panel.
            UpdateVisible(panel == null || panel.InDesignMode || owner.Visibility == Visibility.Visible);
        }

        internal void UpdateVisible(bool visible)
        {
            _visible = visible;
            InvalidateLayout();
        }

        internal void Invalidate()
        {
            if (control != null)
                control.Invalidate();
        }

        internal void InvalidateLayout()
        {
            // Every size, style and visibility change ends here; InvalidateSize and PerformLayout
            // route to this too.
            if (Panel != null)
                Panel.PerformLayout();
        }

        internal void InvalidateSize()
        {
            InvalidateLayout();
        }

        internal void PerformLayout()
        {
            InvalidateLayout();
        }
    }
}
