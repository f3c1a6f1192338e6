/*
 * Hosts a tree of input components and drives their controls. Each component contributes an
 * element whose host control is added to the panel's Controls, and whose box and control bounds
 * are set on every layout pass. The `_initializing` counter is shared by `BeginInit`/`EndInit`,
 * `Load`, `AttachComponent`, `OnBindingContextChanged` and `OnLayout`. While it is nonzero,
 * binding setup and layout are put off, and the outermost `EndInit` then does them once for every
 * component. `FocusedElement` is written by each element's focus handlers and read here, so focus
 * returning to the panel lands on the last focused element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace C1.Win.C1InputPanel
{
    // The panel control: it hosts the components' controls and lays them out in rows, moves the
    // focus between them, shows their tooltips and saves and loads their layout as XML.
    [DefaultProperty("Items")]
    public class C1InputPanel : Control, IInputComponent, ISupportInitialize
    {
        /// <summary>
        /// Top-level components in display order; layout, Tab order, Save and the ShowToolTips loop
        /// all walk this collection in this order.
        /// </summary>
        private readonly InputComponentCollection _items;
        /// <summary>
        /// Created on first read of the ToolTip property and disposed in Dispose only if it was
        /// created.
        /// </summary>
        private ToolTip _toolTip;
        private ImageList _imageList;
        private bool _readOnly, _showToolTips = true;
        /// <summary>
        /// A counter rather than a flag, so nested BeginInit/EndInit pairs work and only the
        /// outermost EndInit does the deferred work.
        /// </summary>
        private int _initializing;

        public C1InputPanel()
        {
            _items = new InputComponentCollection(this);
            // With this on, focus given to the panel itself is passed on to a component in
            // OnGotFocus.
            HandleElementFocus = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public InputComponentCollection Items
        {
            get { return _items; }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                // Pushes the new value to every component, recursing into nested collections such
                // as menu items.
                UpdateReadOnly(_items);
            }
        }

        [DefaultValue(true)]
        public bool ShowToolTips
        {
            get { return _showToolTips; }
            set
            {
                _showToolTips = value;
                // Only top-level components are notified here; nested collections are not walked.
                foreach (InputComponent component in _items)
                    component.OnPropertyChanged();
                UpdateToolTip();
            }
        }

        [DefaultValue(null)]
        public ImageList ImageList
        {
            get { return _imageList; }
            // Invalidate(true) repaints the child controls as well, since they may draw images
            // from the list.
            set { _imageList = value; Invalidate(true); }
        }

        [Browsable(false)]
        public ToolTip ToolTip
        {
            get
            {
                if (_toolTip == null)
                    _toolTip = new ToolTip();
                return _toolTip;
            }
        }

        internal bool Initializing
        {
            get { return _initializing > 0; }
        }

        internal bool InDesignMode
        {
            get { return DesignMode; }
        }

        // The element whose control has the focus; when set, focus given to the panel goes to it.
        internal InputElementBase FocusedElement { get; set; }

        internal bool HandleElementFocus { get; set; }

        internal void UpdateToolTip()
        {
            // Reading ToolTip creates the tooltip if needed, so this always has an object to
            // switch.
            ToolTip.Active = _showToolTips;
        }

        public void BeginInit()
        {
            _initializing++;
        }

        public void EndInit()
        {
            // Pre-decrement: after two BeginInit calls, the first EndInit leaves 1 and returns,
            // and the second reaches 0 and proceeds.
            if (--_initializing > 0) return;
            // The work held back during initialization: visibility from Visibility, read-only
            // state, bindings for each component, then a single layout pass.
            foreach (InputComponent component in _items)
            {
                component.XInputElement.UpdateVisible();
                component.UpdateReadOnly();
                AttachBindings(component);
            }
            PerformLayout();
        }

        // Writes the layout: a root element with each component's own element in order.
        public void Save(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Disposing the writer flushes the XML; XmlWriterSettings leaves CloseOutput false, so
            // the caller's stream stays open.
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                // Load does not check this root name; it reads whatever children the document
                // element has.
                writer.WriteStartElement("inputPanel");
                foreach (InputComponent component in _items)
                    component.Save(writer);
                writer.WriteEndElement();
            }
        }

        // Replaces the components with those of a saved layout.
        public void Load(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            // The whole stream is parsed before anything is cleared, so malformed XML throws while
            // the existing components are still in place.
            document.Load(stream);
            // Inside the Begin/End pair, adding each component skips bindings, and OnLayout
            // returns at once; the finally block restores the counter even if a node fails to
            // parse.
            BeginInit();
            try
            {
                _items.Clear(true);
                foreach (XmlNode node in document.DocumentElement.ChildNodes)
                {
                    // Skips whitespace, comments and other non-element nodes between component
                    // elements.
                    if (node.NodeType != XmlNodeType.Element) continue;
                    InputComponent component = InputComponent.ParseXmlNode(node);
                    // The component is added before it reads its state, the same order
                    // InputMenu.Load uses for its items.
                    _items.Add(component);
                    component.Load(node);
                }
            }
            finally
            {
                EndInit();
            }
        }

        internal void AttachComponent(InputComponent component)
        {
            // A component without a host control adds nothing to Controls, and OnLayout skips it.
            Control control = component.XInputElement.HostControl;
            if (control != null)
                Controls.Add(control);
            component.XInputElement.OnAttached();
            // During initialization bindings wait for EndInit, which attaches them for all
            // components.
            if (!Initializing)
                AttachBindings(component);
            PerformLayout();
        }

        internal void DetachComponent(InputComponent component)
        {
            Control control = component.XInputElement.HostControl;
            if (control != null)
                Controls.Remove(control);
            // Clears the record so OnGotFocus does not try to focus a removed element.
            if (FocusedElement == component.XInputElement)
                FocusedElement = null;
            PerformLayout();
        }

        private void AttachBindings(InputComponent component)
        {
            // Without a BindingContext nothing happens; OnBindingContextChanged retries when the
            // context arrives.
            if (BindingContext != null)
            {
                component.OnBindingContextChanged();
                component.BindManagerChanged();
            }
        }

        private static void UpdateReadOnly(InputComponentCollection items)
        {
            foreach (InputComponent component in items)
            {
                component.UpdateReadOnly();
                // GetComponents is null for components without children, which ends the recursion.
                if (component.GetComponents() != null)
                    UpdateReadOnly(component.GetComponents());
            }
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            base.OnBindingContextChanged(e);
            // During initialization this is skipped because EndInit attaches bindings anyway.
            if (!Initializing)
                foreach (InputComponent component in _items)
                    AttachBindings(component);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Returns focus to the last focused element; if there is none, the first tab stop gets
            // it.
            if (HandleElementFocus)
            {
                if (FocusedElement != null)
                    FocusedElement.Focus(false);
                else
                    SelectNextComponent(true);
            }
        }

        // Tab and Shift+Tab move through the components in their order on the panel.
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Only plain Tab or Shift+Tab (no Ctrl or Alt) is handled. If no next stop exists,
            // base processing runs and focus can leave the panel.
            if ((keyData & Keys.KeyCode) == Keys.Tab && (keyData & (Keys.Control | Keys.Alt)) == Keys.None
                && SelectNextComponent((keyData & Keys.Shift) == Keys.None))
                return true;
            return base.ProcessDialogKey(keyData);
        }

        private bool SelectNextComponent(bool forward)
        {
            // The stop list is rebuilt on each call from components that have a selectable focus
            // control and TabStop set.
            List<InputComponent> stops = new List<InputComponent>();
            int current = -1;
            foreach (InputComponent component in _items)
            {
                Control control = component.XInputElement.FocusControl;
                if (control == null || !control.CanSelect || !component.TabStop) continue;
                // The current stop is found by the host control containing focus, so focus inside
                // a composite host still counts.
                if (component.XInputElement.HostControl.ContainsFocus) current = stops.Count;
                stops.Add(component);
            }
            // With 3 stops and none focused: forward gives 0 and backward gives 2. With stop 2
            // focused, forward gives 3, which is out of range and returns false. With no stops,
            // backward gives -1 and also returns false.
            int next = current < 0 ? (forward ? 0 : stops.Count - 1) : current + (forward ? 1 : -1);
            return next >= 0 && next < stops.Count && stops[next].Focus();
        }

        // Places the components in rows: Break ends a row, a group header or separator takes a row
        // of its own, and a component that does not fit starts the next row. A collapsed group
        // header hides the components after it up to the next header.
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (Initializing) return;
            Rectangle area = ClientRectangle;
            // The layout area is the client rectangle inset by the panel's Padding.
            area = new Rectangle(area.Left + Padding.Left, area.Top + Padding.Top, area.Width - Padding.Horizontal, area.Height - Padding.Vertical);
            List<InputComponent> row = new List<InputComponent>();
            int x = area.Left, y = area.Top;
            bool collapsed = false;
            foreach (InputComponent component in _items)
            {
                InputElementBase element = component.XInputElement;
                Control control = element.HostControl;
                bool header = component is InputGroupHeader, fullRow = header || component is InputSeparator;
                // A header sets the collapsed state for every component after it until the next
                // header; the header itself stays shown.
                if (header) collapsed = ((InputGroupHeader)component).Collapsed;
                bool shown = element.Visible && (header || !collapsed);
                // The collapsed state is updated before this check, so a header without a control
                // still hides its group.
                if (control == null) continue;
                control.Visible = shown;
                if (!shown) continue;
                Size preferred = element.GetPreferredSize();
                Padding padding = component.Padding;
                // Full-row items take the whole area width; a negative Width or Height means
                // automatic.
                int width = fullRow ? area.Width : component.Width, height = component.Height;
                // The automatic width is the element width (or the preferred width if that is
                // negative) plus padding; available is -1, so Spread has no effect yet. Example:
                // preferred 80 with padding 4 and 4 gives 88.
                if (width < 0) width = ElementSize(component.ElementWidth, preferred.Width, -1, component.EffectiveHorizontalAlign) + padding.Horizontal;
                if (height < 0) height = ElementSize(component.ElementHeight, preferred.Height, -1, component.EffectiveVerticalAlign) + padding.Vertical;
                // Wraps only when the row already has something, so an item wider than the area is
                // still placed alone on its row. Example: area 0–200, x 150, width 88 gives 238 >
                // 200, so it wraps.
                if ((fullRow || x + width > area.Right) && x > area.Left)
                {
                    y += PlaceRow(row);
                    x = area.Left;
                }
                // This is the component's box including padding; PlaceRow later fixes its height
                // and positions the control inside it.
                element.Bounds = new Rectangle(x, y, width, height);
                row.Add(component);
                x += width;
                if (fullRow || component.Break == BreakType.Row)
                {
                    y += PlaceRow(row);
                    x = area.Left;
                }
            }
            // Places the last, possibly partial, row; its height is not needed.
            PlaceRow(row);
        }

        // Gives the components of a row its height (those of automatic height) and places each
        // element in its component's box as the alignments say; returns the row height.
        private static int PlaceRow(List<InputComponent> row)
        {
            // The row height is the tallest box in the row.
            int rowHeight = 0;
            foreach (InputComponent component in row)
                rowHeight = Math.Max(rowHeight, component.XInputElement.Bounds.Height);
            foreach (InputComponent component in row)
            {
                InputElementBase element = component.XInputElement;
                Rectangle box = element.Bounds;
                // Only automatic-height components stretch to the row height; fixed heights are
                // kept.
                if (component.Height < 0)
                    box.Height = rowHeight;
                element.Bounds = box;
                Size preferred = element.GetPreferredSize();
                Padding padding = component.Padding;
                // Available space is the box minus padding, which Spread fills.
                int elementWidth = ElementSize(component.ElementWidth, preferred.Width, box.Width - padding.Horizontal, component.EffectiveHorizontalAlign);
                int elementHeight = ElementSize(component.ElementHeight, preferred.Height, box.Height - padding.Vertical, component.EffectiveVerticalAlign);
                // Example: box width 100, padding 4 and 4, element 60, Center: free space is 32,
                // offset 16, so x = box.X + 20.
                element.HostControl.Bounds = new Rectangle(
                    box.X + padding.Left + Offset(component.EffectiveHorizontalAlign, box.Width - padding.Horizontal - elementWidth),
                    box.Y + padding.Top + Offset(component.EffectiveVerticalAlign, box.Height - padding.Vertical - elementHeight),
                    elementWidth, elementHeight);
            }
            // Cleared so OnLayout can reuse the same list for the next row.
            row.Clear();
            return rowHeight;
        }

        private static int ElementSize(int size, int preferred, int available, InputContentAlignment align)
        {
            // Spread applies only when the available space is known (not -1).
            if (align == InputContentAlignment.Spread && available >= 0) return available;
            return size >= 0 ? size : preferred;
        }

        private static int Offset(InputContentAlignment align, int free)
        {
            // Integer division: an odd free space leaves the extra pixel on the far side. Near,
            // NotSet and Spread give 0.
            if (align == InputContentAlignment.Center) return free / 2;
            if (align == InputContentAlignment.Far) return free;
            return 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _items.Clear(true);
                if (_toolTip != null)
                    _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        bool IInputComponent.Initializing
        {
            get { return Initializing; }
        }

        InputComponentCollection IInputComponent.GetComponents()
        {
            return _items;
        }

        /// <summary>
        /// The panel exposes its components through GetComponents only; it has no element
        /// collection.
        /// </summary>
        C1.Framework.ElementCollection IInputComponent.GetElements()
        {
            return null;
        }

        NewItemType[] IInputComponent.GetEditorNewItemTypes()
        {
            // The editor offers every NewItemType value in declaration order; index 0 is the
            // default.
            return (NewItemType[])Enum.GetValues(typeof(NewItemType));
        }

        int IInputComponent.GetDefaultNewTypeIndex()
        {
            return 0;
        }

        string IInputComponent.GetEditorCaption()
        {
            return null;
        }
    }
}
