/*
 * Defines placeholder types that other code compiles against. Most methods have empty bodies or
 * return fixed values, and the rest store and return one field, so calls change no state beyond
 * those fields.
 */
using System;
using System.Windows.Forms;

namespace C1.Win.C1InputPanel
{
    // The types that only the style sets (StyleSets.cs), the element interaction handlers
    // (InputElementBehavior.cs, PanelInteractionHandler.cs) and FontsInfo.cs use. Nothing in the
    // library creates those classes, so these hold their state and do nothing more.
    internal class InputStyle
    {
        internal void OnChanged()
        {
        }
    }

    /// <summary>
    /// Each of these enums has only None, so no other style member can be named.
    /// </summary>
    public enum StyleBrush { None }
    public enum StyleColor { None }
    public enum StyleConst { None }
    public enum StyleFlag { None }
    public enum StyleFont { None }
    public enum StyleGlyph { None }

    /// <summary>
    /// The bit values combine: ALLOW_PRESSANDTAP | ALLOW_ROLLOVER is 3.
    /// </summary>
    [Flags]
    internal enum RefreshFlags
    {
        None = 0,
        ALLOW_PRESSANDTAP = 1,
        ALLOW_ROLLOVER = 2
    }

    internal class InteractionBase
    {
        /// <summary>
        /// Each flag is read and written only through the accessor pairs below. _wordGesture has a
        /// getter only, so IsWordGesture returns false.
        /// </summary>
        private bool _hot, _pressed, _cancelGesture, _wordGesture;

        public virtual void OnDeactivated(EventArgs e) { }
        public virtual void OnMouseUp(MouseEventArgs e) { }
        public virtual void OnMouseClick(MouseEventArgs e) { }
        public virtual void OnClick(EventArgs e) { }
        protected virtual void UpdateHotState() { }
        protected virtual void HidePanel() { }
        protected virtual void ApplyFlagChanges(RefreshFlags flags) { }
        protected virtual void OnStateChanged(RefreshFlags flags) { }

        internal bool IsHot() { return _hot; }
        internal void SetHot(bool hot) { _hot = hot; }
        internal bool IsPressed() { return _pressed; }
        internal void SetPressed(bool pressed) { _pressed = pressed; }
        internal bool IsCancelGesture() { return _cancelGesture; }
        internal void SetCancelGesture(bool cancel) { _cancelGesture = cancel; }
        internal bool IsWordGesture() { return _wordGesture; }
    }

    internal class InputPanelControl
    {
        internal void HidePanel() { }
        /// <summary>
        /// Always returns null, so callers get no stroke.
        /// </summary>
        internal C1.Framework.Gestures.ActivityRecord GetLastStroke() { return null; }
        internal void SetCancelGesture(bool cancel) { }
        internal void ClearAll() { }
        internal void SetWordGesture(bool word) { }
        internal void UpdateWordGesture() { }
    }

    internal class InputElementHost
    {
        /// <summary>
        /// The object last passed to ApplyValue, or null before that.
        /// </summary>
        private object _value;
        /// <summary>
        /// A fresh Control created with the host; HasFocus reports its Focused state.
        /// </summary>
        private readonly Control _host = new Control();

        internal bool HasFocus() { return _host.Focused; }
        internal object GetValue() { return _value; }
        internal void ApplyValue(object value) { _value = value; }
        /// <summary>
        /// These are fixed answers: never checkable, always interactive. The setters and raisers
        /// around them do nothing.
        /// </summary>
        internal bool IsCheckable() { return false; }
        internal void SetClicked(bool clicked) { }
        internal bool IsInteractive() { return true; }
        internal void RaiseClick() { }
        internal Control GetHostControl() { return _host; }
        internal void SetPressed(bool pressed) { }
        internal void OnPressedChanged() { }
        internal void SetHot(bool hot) { }
        internal void OnHotChanged() { }
    }

    internal class CellData
    {
        internal InputComponent InputItem { get; set; }
    }

    internal enum CoreStyles
    {
        OuterText,
        InnerText
    }

    internal class ArtWork
    {
        /// <summary>
        /// Returns a new ElementRule on every call, whatever the style.
        /// </summary>
        internal C1.Framework.ElementRule GetRuleFor(CoreStyles style)
        {
            return new C1.Framework.ElementRule();
        }
    }
}
