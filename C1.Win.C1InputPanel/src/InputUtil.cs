/*
 * Reads and writes component settings as XML attributes, checks numeric bounds, and loads and
 * slices images for the input panel. Each Write overload leaves out the attribute when the value
 * equals its default. The matching Read overload returns that same default when the attribute is
 * absent, so a pair called with one default restores the value. InputComponentCollection keeps an
 * owner's child components and wires each one to the owner and, when the owner is the panel
 * itself, to the panel. ComponentStyle stores a component's own style values and pushes font and
 * fore color to the component's element whenever any of them is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

namespace C1.Win.C1InputPanel
{
    internal static class InputUtil
    {
        /// <summary>
        /// A missing attribute gives defaultValue; a present attribute is returned as it stands,
        /// including an empty string.
        /// </summary>
        internal static string Read(XmlNode node, string name, string defaultValue)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute != null ? attribute.Value : defaultValue;
        }

        /// <summary>
        /// XmlConvert accepts only "true", "false", "1" and "0"; any other text throws
        /// FormatException rather than falling back to the default.
        /// </summary>
        internal static bool Read(XmlNode node, string name, bool defaultValue)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute != null ? XmlConvert.ToBoolean(attribute.Value) : defaultValue;
        }

        /// <summary>
        /// XmlConvert.ToInt32 throws FormatException on non-numeric text and OverflowException
        /// beyond the Int32 range.
        /// </summary>
        internal static int Read(XmlNode node, string name, int defaultValue)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute != null ? XmlConvert.ToInt32(attribute.Value) : defaultValue;
        }

        /// <summary>
        /// Strings compare by value, so a value equal to the default leaves no attribute, and Read
        /// with the same default then restores it.
        /// </summary>
        internal static void Write(XmlWriter writer, string name, string value, string defaultValue)
        {
            if (value != defaultValue)
                writer.WriteAttributeString(name, value);
        }

        internal static void Write(XmlWriter writer, string name, bool value, bool defaultValue)
        {
            if (value != defaultValue)
                writer.WriteAttributeString(name, XmlConvert.ToString(value));
        }

        /// <summary>
        /// Example: a Maximum of 100 against default 100 writes nothing, while 250 writes
        /// maximum="250".
        /// </summary>
        internal static void Write(XmlWriter writer, string name, int value, int defaultValue)
        {
            if (value != defaultValue)
                writer.WriteAttributeString(name, XmlConvert.ToString(value));
        }

        // Images are kept in the layout as base64 PNG; a missing attribute reads as no image.
        internal static Image ReadImage(XmlNode node, string name)
        {
            string value = Read(node, name, string.Empty);
            // An empty attribute counts as missing. Any other text must be valid base64 of an
            // image GDI+ can decode, or Convert or Image.FromStream throws.
            return value.Length > 0 ? Image.FromStream(new MemoryStream(Convert.FromBase64String(value))) : null;
        }

        /// <summary>
        /// Nothing is written for a null image, which ReadImage reads back as null. Any other image
        /// is re-encoded as PNG, whatever its source format.
        /// </summary>
        internal static void WriteImage(XmlWriter writer, string name, Image image)
        {
            if (image != null)
            {
                MemoryStream stream = new MemoryStream();
                image.Save(stream, ImageFormat.Png);
                writer.WriteAttributeString(name, Convert.ToBase64String(stream.ToArray()));
            }
        }

        /// <summary>
        /// The bound is inclusive: a value equal to minimum passes. The exception carries name as
        /// the parameter name, the rejected value, and a message formatted from
        /// InputConst.ValueOutOfScope with name and minimum. Int arguments widen to decimal
        /// implicitly.
        /// </summary>
        internal static void ConstraintGE(decimal value, decimal minimum, string name)
        {
            if (value < minimum)
                throw new ArgumentOutOfRangeException(name, value, string.Format(InputConst.ValueOutOfScope, name, minimum));
        }

        /// <summary>
        /// Upper-bound counterpart of ConstraintGE, using InputConst.ValueOutOfBounds; a value
        /// equal to maximum passes.
        /// </summary>
        internal static void ConstraintLE(decimal value, decimal maximum, string name)
        {
            if (value > maximum)
                throw new ArgumentOutOfRangeException(name, value, string.Format(InputConst.ValueOutOfBounds, name, maximum));
        }

        // A component can be clicked when it is on a panel, enabled, shown and not read-only.
        internal static bool CanClick(InputComponent component)
        {
            return component.InputPanel != null && component.Enabled && component.Visibility == Visibility.Visible && !component.IsReadOnly;
        }

        internal static Image GetImageFromResource(string name)
        {
            // The resource name is the fixed namespace prefix plus name. GetManifestResourceStream
            // returns null for an unknown name, so the call then fails inside Image.FromStream.
            return Image.FromStream(typeof(InputUtil).Assembly.GetManifestResourceStream("C1.Win.C1InputPanel.Resources." + name));
        }

        // Cuts image number index out of a strip of count images laid side by side.
        internal static Image ExtractImageH(Image strip, int index, int count)
        {
            // Frame width uses integer division. Example: a 64-pixel strip with count 4 gives
            // 16-pixel frames, and index 2 copies source columns 32 to 47. Pixels left over from
            // an uneven width are never copied.
            int width = strip.Width / count;
            // The returned bitmap is new and belongs to the caller; the strip is only read.
            Bitmap image = new Bitmap(width, strip.Height);
            using (Graphics g = Graphics.FromImage(image))
                g.DrawImage(strip, new Rectangle(0, 0, width, strip.Height), new Rectangle(index * width, 0, width, strip.Height), GraphicsUnit.Pixel);
            return image;
        }

        internal static Image GetDefaultImage()
        {
            // Each call returns a new blank 16 by 16 bitmap, so the caller owns it.
            return new Bitmap(16, 16);
        }

        internal static bool IsElementHot(InteractionBase behavior)
        {
            // Reads the hot flag set through InteractionBase.SetHot.
            return behavior.IsHot();
        }
    }

    /// <summary>
    /// Components keep insertion order, and the index returned by Add is their position; duplicates
    /// are not rejected.
    /// </summary>
    public class InputComponentCollection : IEnumerable
    {
        private readonly IInputComponent _owner;
        private readonly List<InputComponent> _list = new List<InputComponent>();

        internal InputComponentCollection(IInputComponent owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public InputComponent this[int index]
        {
            get { return _list[index]; }
        }

        // A new item takes its owner (and so the owner's panel); outside initialization it gets the
        // defaults of a newly created item.
        public int Add(InputComponent component)
        {
            // Owner is set before InitializeNewItem and AttachComponent, so both see the component
            // already parented. While the owner reports Initializing, new-item defaults are
            // skipped.
            _list.Add(component);
            component.Owner = _owner;
            if (!_owner.Initializing)
                component.InitializeNewItem(this);
            C1InputPanel panel = _owner as C1InputPanel;
            if (panel != null)
                panel.AttachComponent(component);
            // Example: adding to an empty collection returns 0.
            return _list.Count - 1;
        }

        public int IndexOf(InputComponent component)
        {
            return _list.IndexOf(component);
        }

        public void Remove(InputComponent component)
        {
            // Only the first matching entry is removed, and a component that was not in the list
            // is not detached.
            if (_list.Remove(component))
                Detach(component);
        }

        public void Clear()
        {
            Clear(false);
        }

        /// <summary>
        /// The list is copied and emptied first. While each component is detached (and disposed
        /// when dispose is true), the collection already reads as empty.
        /// </summary>
        internal void Clear(bool dispose)
        {
            InputComponent[] items = _list.ToArray();
            _list.Clear();
            foreach (InputComponent component in items)
            {
                Detach(component);
                if (dispose)
                    component.Dispose();
            }
        }

        /// <summary>
        /// Only each child's InputPanel reference changes; Owner and the panel's attach calls are
        /// left alone.
        /// </summary>
        internal void SetInputPanel(C1InputPanel panel)
        {
            foreach (InputComponent component in _list)
                component.InputPanel = panel;
        }

        public IEnumerator GetEnumerator()
        {
            // This is the list's own enumerator, so adding or removing during a foreach throws
            // InvalidOperationException.
            return _list.GetEnumerator();
        }

        private void Detach(InputComponent component)
        {
            // Owner is cleared before the panel's DetachComponent runs.
            component.Owner = null;
            C1InputPanel panel = _owner as C1InputPanel;
            if (panel != null)
                panel.DetachComponent(component);
        }
    }

    // The style values a component sets itself; empty values are taken from the panel.
    internal class ComponentStyle
    {
        private readonly InputComponent _owner;
        private Font _font;
        private bool _fontPadding;
        private Color _foreColor;
        private InputContentAlignment _horizontalAlign, _verticalAlign;

        internal ComponentStyle(InputComponent owner)
        {
            _owner = owner;
        }

        internal Font GetFont() { return _font; }
        internal bool GetFontPadding() { return _fontPadding; }
        internal Color GetForeColor() { return _foreColor; }
        internal InputContentAlignment GetHorizontalAlign() { return _horizontalAlign; }
        internal InputContentAlignment GetVerticalAlign() { return _verticalAlign; }

        /// <summary>
        /// Every setter stores the value first and then calls Changed, even when the value is
        /// unchanged.
        /// </summary>
        internal void SetFont(Font font) { _font = font; Changed(); }
        internal void SetFontPadding(bool fontPadding) { _fontPadding = fontPadding; Changed(); }
        internal void SetForeColor(Color color) { _foreColor = color; Changed(); }
        internal void SetHorizontalAlign(InputContentAlignment align) { _horizontalAlign = align; Changed(); }
        internal void SetVerticalAlign(InputContentAlignment align) { _verticalAlign = align; Changed(); }

        /// <summary>
        /// Only font and fore color reach the element. Padding and the alignments are only stored
        /// here and read back through the getters. Nothing is applied until the owner has an
        /// XInputElement.
        /// </summary>
        private void Changed()
        {
            if (_owner.XInputElement != null)
                _owner.XInputElement.ApplyStyle(_font, _foreColor);
        }
    }
}
