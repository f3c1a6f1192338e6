/*
 * Supplies the basic panel components, each wrapping one WinForms control. CreateElement builds an
 * XInputControl around a new control, and the component's properties read and write that control
 * through ContainedControl, cast to its concrete type. The control's TextChanged is forwarded to
 * the component. Load and Save pair the shared LoadState and SaveState with InputUtil attribute
 * helpers, write one XML element per component, and read extra attributes with the same defaults
 * they were written against. Properties that touch the control need CreateElement to have run
 * first.
 */
using System;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace C1.Win.C1InputPanel
{
    // The element of a component that one WinForms control shows.
    internal class XInputControl : InputElementBase
    {
        internal XInputControl(InputComponent owner, Control c)
            : base(owner)
        {
            control = c;
            Attach(c);
            // Every text change of the control, whether set through Text or typed, raises the
            // owner's TextChanged.
            c.TextChanged += delegate { owner.RaiseTextChanged(); };
        }
    }

    public class InputLabel : InputComponent
    {
        internal override void CreateElement() { XInputElement = new XInputControl(this, new Label { TextAlign = ContentAlignment.MiddleLeft }); }
        internal override NewItemType GetItemType() { return NewItemType.InputLabel; }
        /// <summary>
        /// HostControl is the control handed to XInputControl, here the Label made in
        /// CreateElement.
        /// </summary>
        internal override Control ContainedControl { get { return XInputElement.HostControl; } }

        public override string Text
        {
            get { return ContainedControl.Text; }
            set { ContainedControl.Text = value; }
        }

        internal override void Load(XmlNode node) { LoadState(node, PersistExcludeFlags.None); }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("label");
            SaveState(writer, PersistExcludeFlags.None);
            writer.WriteEndElement();
        }
    }

    // A label whose text is HTML: it shows the text without its tags.
    public class InputHtmlLabel : InputComponent
    {
        /// <summary>
        /// Holds the raw HTML as set; Text returns this rather than the plain text the Label shows.
        /// </summary>
        private string _text = string.Empty;

        internal override void CreateElement() { XInputElement = new XInputControl(this, new Label { TextAlign = ContentAlignment.MiddleLeft }); }
        internal override NewItemType GetItemType() { return NewItemType.InputHtmlLabel; }
        internal override Control ContainedControl { get { return XInputElement.HostControl; } }

        public override string Text
        {
            get { return _text; }
            set
            {
                // Null is stored as an empty string.
                _text = value ?? string.Empty;
                // Line breaks (<br>, <br/>, <BR />) become newlines first, then every other tag is
                // stripped, then entities are decoded. Example: "A<br/><b>B &amp; C</b>" shows
                // "A", a newline, then "B & C". Decoding last keeps "&lt;b&gt;" visible as "<b>"
                // instead of having it stripped as a tag.
                ContainedControl.Text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(_text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", string.Empty));
            }
        }

        internal override void Load(XmlNode node) { LoadState(node, PersistExcludeFlags.None); }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("htmlLabel");
            SaveState(writer, PersistExcludeFlags.None);
            writer.WriteEndElement();
        }
    }

    public class InputButton : InputComponent
    {
        /// <summary>
        /// The text is placed after the image.
        /// </summary>
        internal override void CreateElement() { XInputElement = new XInputControl(this, new Button { TextImageRelation = TextImageRelation.ImageBeforeText }); }
        internal override NewItemType GetItemType() { return NewItemType.InputButton; }
        internal override Control ContainedControl { get { return XInputElement.HostControl; } }

        public override string Text
        {
            get { return ContainedControl.Text; }
            set { ContainedControl.Text = value; }
        }

        public Image Image
        {
            // The cast holds because ContainedControl is the Button created in CreateElement.
            get { return ((Button)ContainedControl).Image; }
            set { ((Button)ContainedControl).Image = value; }
        }

        internal override void Load(XmlNode node)
        {
            LoadState(node, PersistExcludeFlags.None);
            // A missing or empty image attribute clears any image already set.
            Image = InputUtil.ReadImage(node, "image");
        }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("button");
            SaveState(writer, PersistExcludeFlags.None);
            // The image attribute is written only when an image is set.
            InputUtil.WriteImage(writer, "image", Image);
            writer.WriteEndElement();
        }
    }

    public class InputCheckBox : InputComponent
    {
        internal override void CreateElement() { XInputElement = new XInputControl(this, new CheckBox()); }
        internal override NewItemType GetItemType() { return NewItemType.InputCheckBox; }
        internal override Control ContainedControl { get { return XInputElement.HostControl; } }

        public override string Text
        {
            get { return ContainedControl.Text; }
            set { ContainedControl.Text = value; }
        }

        public bool Checked
        {
            get { return ((CheckBox)ContainedControl).Checked; }
            set { ((CheckBox)ContainedControl).Checked = value; }
        }

        internal override void Load(XmlNode node)
        {
            LoadState(node, PersistExcludeFlags.None);
            // Read uses the same default false as Save, so only a checked box leaves an attribute.
            Checked = InputUtil.Read(node, "checked", false);
        }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("checkBox");
            SaveState(writer, PersistExcludeFlags.None);
            InputUtil.Write(writer, "checked", Checked, false);
            writer.WriteEndElement();
        }
    }

    public class InputRadioButton : InputComponent
    {
        internal override void CreateElement() { XInputElement = new XInputControl(this, new RadioButton()); }
        internal override NewItemType GetItemType() { return NewItemType.InputRadioButton; }
        internal override Control ContainedControl { get { return XInputElement.HostControl; } }

        public override string Text
        {
            get { return ContainedControl.Text; }
            set { ContainedControl.Text = value; }
        }

        public bool Checked
        {
            get { return ((RadioButton)ContainedControl).Checked; }
            set { ((RadioButton)ContainedControl).Checked = value; }
        }

        internal override void Load(XmlNode node)
        {
            LoadState(node, PersistExcludeFlags.None);
            // Same persistence as the check box; only the element name differs.
            Checked = InputUtil.Read(node, "checked", false);
        }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("radioButton");
            SaveState(writer, PersistExcludeFlags.None);
            InputUtil.Write(writer, "checked", Checked, false);
            writer.WriteEndElement();
        }
    }

    public class InputImage : InputComponent
    {
        /// <summary>
        /// AutoSize makes the picture box take the image's size.
        /// </summary>
        internal override void CreateElement() { XInputElement = new XInputControl(this, new PictureBox { SizeMode = PictureBoxSizeMode.AutoSize }); }
        internal override NewItemType GetItemType() { return NewItemType.InputImage; }
        internal override Control ContainedControl { get { return XInputElement.HostControl; } }

        public Image Image
        {
            get { return ((PictureBox)ContainedControl).Image; }
            // Layout is invalidated because the auto-sized picture box changes size with the new
            // image.
            set { ((PictureBox)ContainedControl).Image = value; XInputElement.InvalidateLayout(); }
        }

        internal override void Load(XmlNode node)
        {
            // Text is left out of the persisted state, since the component shows only an image.
            LoadState(node, PersistExcludeFlags.Text);
            Image = InputUtil.ReadImage(node, "image");
        }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("image");
            SaveState(writer, PersistExcludeFlags.Text);
            InputUtil.WriteImage(writer, "image", Image);
            writer.WriteEndElement();
        }
    }

    public class InputProgressBar : InputComponent
    {
        internal override void CreateElement() { XInputElement = new XInputControl(this, new ProgressBar()); }
        internal override NewItemType GetItemType() { return NewItemType.InputProgressBar; }
        internal override Control ContainedControl { get { return XInputElement.HostControl; } }

        private ProgressBar ProgressBar
        {
            get { return (ProgressBar)ContainedControl; }
        }

        public int Minimum { get { return ProgressBar.Minimum; } set { ProgressBar.Minimum = value; } }
        public int Maximum { get { return ProgressBar.Maximum; } set { ProgressBar.Maximum = value; } }
        public int Value { get { return ProgressBar.Value; } set { ProgressBar.Value = value; } }

        internal override void Load(XmlNode node)
        {
            LoadState(node, PersistExcludeFlags.Text);
            // Minimum and Maximum are set before Value, so Value is checked against the loaded
            // range; ProgressBar throws ArgumentOutOfRangeException for a value outside it. The
            // defaults 0, 100 and 0 match a new ProgressBar, so an untouched bar writes no
            // attributes.
            Minimum = InputUtil.Read(node, "minimum", 0);
            Maximum = InputUtil.Read(node, "maximum", 100);
            Value = InputUtil.Read(node, "value", 0);
        }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("progressBar");
            SaveState(writer, PersistExcludeFlags.Text);
            InputUtil.Write(writer, "minimum", Minimum, 0);
            InputUtil.Write(writer, "maximum", Maximum, 100);
            InputUtil.Write(writer, "value", Value, 0);
            writer.WriteEndElement();
        }
    }

    public class InputTrackBar : InputComponent
    {
        internal override void CreateElement() { XInputElement = new XInputControl(this, new TrackBar { AutoSize = true }); }
        internal override NewItemType GetItemType() { return NewItemType.InputTrackBar; }
        internal override Control ContainedControl { get { return XInputElement.HostControl; } }

        private TrackBar TrackBar
        {
            get { return (TrackBar)ContainedControl; }
        }

        public int Minimum { get { return TrackBar.Minimum; } set { TrackBar.Minimum = value; } }
        public int Maximum { get { return TrackBar.Maximum; } set { TrackBar.Maximum = value; } }
        public int Value { get { return TrackBar.Value; } set { TrackBar.Value = value; } }

        internal override void Load(XmlNode node)
        {
            LoadState(node, PersistExcludeFlags.Text);
            // Same order for the track bar, whose own default maximum is 10. Example: a saved
            // range of 5 to 20 with value 15 loads minimum 5, then maximum 20, then value 15
            // inside that range.
            Minimum = InputUtil.Read(node, "minimum", 0);
            Maximum = InputUtil.Read(node, "maximum", 10);
            Value = InputUtil.Read(node, "value", 0);
        }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("trackBar");
            SaveState(writer, PersistExcludeFlags.Text);
            InputUtil.Write(writer, "minimum", Minimum, 0);
            InputUtil.Write(writer, "maximum", Maximum, 10);
            InputUtil.Write(writer, "value", Value, 0);
            writer.WriteEndElement();
        }
    }

    // A line across the panel between rows (or between the items of a menu).
    public class InputSeparator : InputComponent
    {
        /// <summary>
        /// A 2-pixel-high label with a Fixed3D border draws the line; no text is shown or
        /// persisted.
        /// </summary>
        internal override void CreateElement() { XInputElement = new XInputControl(this, new Label { AutoSize = false, Height = 2, BorderStyle = BorderStyle.Fixed3D }); }
        internal override NewItemType GetItemType() { return NewItemType.InputSeparator; }

        internal override void Load(XmlNode node) { LoadState(node, PersistExcludeFlags.Text); }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("separator");
            SaveState(writer, PersistExcludeFlags.Text);
            writer.WriteEndElement();
        }
    }
}
