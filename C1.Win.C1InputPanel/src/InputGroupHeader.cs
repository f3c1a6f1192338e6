namespace C1.Win.C1InputPanel
{
    using System;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Windows.Forms;
    using Win = System.Windows.Forms;
    using System.ComponentModel;
    using System.Xml;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Diagnostics;
    using System.Drawing.Design;
    using System.Security.Permissions;
    using System.Globalization;
    using System.Runtime;
    using System.Runtime.Versioning;
    using C1.Win.C1InputPanel.Localization;

    /// <summary>
    /// Represents the InputGroupHeader object that may be a part of InputPanel.
    /// </summary>
    [DefaultEvent("CollapsedChanged")]
    public class InputGroupHeader : InputComponent
    {
        private EventHandler _BackColorChanged;
        private EventHandler _CollapsedChanged;

        private CancelEventHandler _Validating;
        private EventHandler _Validated;
        private KeyEventHandler _KeyDown;
        private KeyPressEventHandler _KeyPress;
        private KeyEventHandler _KeyUp;
        private EventHandler _GotFocus;
        private EventHandler _LostFocus;
        private EventHandler _BoundValueChanged;
        private EventHandler _ChangeCommitted;
        private EventHandler _ChangeCanceled;


        /// <summary>
        /// Initializes a new instance of the <see cref="InputGroupHeader"/> class.
        /// </summary>
        public InputGroupHeader()
        {
        }

        /// <summary>
        /// The element behind this component is created here, and every property of this class
        /// reads from it through the XInputGroupHeader cast.
        /// </summary>
        internal override void CreateElement()
        {
            this.XInputElement = new XInputGroupHeader(this);
            // A group header is marked as unable to act as a break.
            this.XInputElement.CanBeBreak = false;
        }

        /// <summary>
        /// A header newly added to a collection starts with the localized default caption, not an
        /// empty one.
        /// </summary>
        internal override void InitializeNewItem( InputComponentCollection collection )
        {
            Text = Strings.Misc.Group;
        }


        /// <summary>
        /// Reads the attributes that Save writes. A missing attribute resets its property to the
        /// default, so loading onto an existing header never keeps a stale value. A malformed value
        /// makes int.Parse or Enum.Parse throw, and the properties already set stay set.
        /// </summary>
        internal override void Load( XmlNode node )
        {
            this.LoadState( node, PersistExcludeFlags.DisableOnNoData | PersistExcludeFlags.TabStop | PersistExcludeFlags.Break | PersistExcludeFlags.Height | PersistExcludeFlags.Width );

            // The hex form is checked first and wins over the decimal form when both are present.
            // Save writes only the hex form, so the decimal "backColor" attribute is read only for
            // XML that lacks "backColor0x".
            string s = InputUtil.Read( node, "backColor0x", string.Empty );
            if ( s.Length > 0 )
                this.BackColor = Color.FromArgb( int.Parse( s, NumberStyles.AllowHexSpecifier ) );
            else
            {
                s = InputUtil.Read( node, "backColor", string.Empty );
                if ( s.Length > 0 )
                    this.BackColor = Color.FromArgb( int.Parse( s ) );
                else
                    this.ResetBackColor();
            }

            // Collapsible is assigned before Collapsed, so the collapsed state is applied to a
            // header whose collapsibility is already known.
            this.Collapsible = InputUtil.Read(node, "collapsible", false);
            this.Collapsed = InputUtil.Read(node, "collapsed", false);

            s = InputUtil.Read( node, "hotkeyPrefix", string.Empty );
            if ( s.Length > 0 )
                this.HotkeyPrefix = (System.Drawing.Text.HotkeyPrefix)Enum.Parse( typeof( System.Drawing.Text.HotkeyPrefix ), s );
            else
                this.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

            s = InputUtil.Read( node, "textAlign", string.Empty );
            if ( s.Length > 0 )
                this.TextAlign = (HorizontalAlignment)Enum.Parse( typeof( HorizontalAlignment ), s );
            else
                this.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;

            TypeConverter tc = TypeDescriptor.GetConverter( typeof( Size ) );
            // The default text "-1, -1" must match what the Size converter writes under the
            // invariant culture, so that a header saved at the default size loads back to -1, -1.
            s = InputUtil.Read( node, "imageSize", "-1, -1" );
            // The invariant culture keeps the separator the same on every machine, so a file saved
            // under one regional setting still parses under another.
            this.ImageSize = (Size)tc.ConvertFromString( null, CultureInfo.InvariantCulture, s );

            s = InputUtil.Read( node, "imageAlign", string.Empty );
            if ( s.Length > 0 )
                this.ImageAlign = (InputImageAlignment)Enum.Parse( typeof( InputImageAlignment ), s );
            else
                this.ImageAlign = InputImageAlignment.MiddleCenter;

            s = InputUtil.Read( node, "imageScaling", string.Empty );
            if( s.Length > 0 )
                this.ImageScaling = (InputImageScaling)Enum.Parse( typeof( InputImageScaling ), s );
            else
                this.ImageScaling = InputImageScaling.Scale;

            // ImageIndex, ImageKey and Image are read independently. Any combination of them can
            // be restored at once, and none of them clears the others.
            this.ImageIndex = InputUtil.Read( node, "imageIndex", -1 );
            this.ImageKey = InputUtil.Read( node, "imageKey", string.Empty );
            this.Image = InputUtil.ReadImage( node, "image" );
        }

        /// <summary>
        /// Writes one "groupHeader" element. Attributes left at their defaults are omitted, and
        /// Load restores those same defaults when an attribute is missing, so the two methods must
        /// keep the same default values and attribute names.
        /// </summary>
        internal override void Save( XmlWriter writer )
        {
            writer.WriteStartElement("groupHeader");

            this.SaveState(writer, PersistExcludeFlags.DisableOnNoData | PersistExcludeFlags.TabStop | PersistExcludeFlags.Break | PersistExcludeFlags.Height | PersistExcludeFlags.Width);

            // Only a non-empty colour is written. An empty colour writes nothing, and on load it
            // comes back as Color.Empty through ResetBackColor.
            if ( this.ShouldSerializeBackColor() )
                writer.WriteAttributeString( "backColor0x", this.BackColor.ToArgb().ToString("X8") );
           
            InputUtil.Write(writer, "collapsible", this.Collapsible, false);
            InputUtil.Write(writer, "collapsed", this.Collapsed, false);

            if (this.HotkeyPrefix != System.Drawing.Text.HotkeyPrefix.Show)
                writer.WriteAttributeString("hotkeyPrefix", this.HotkeyPrefix.ToString());

            if( this.TextAlign != System.Windows.Forms.HorizontalAlignment.Left )
                writer.WriteAttributeString( "textAlign", this.TextAlign.ToString() );

            TypeConverter tc = TypeDescriptor.GetConverter( typeof( Size ) );
            // This uses the same converter and culture as Load, so the round trip gives the same
            // text.
            string s = tc.ConvertToString( null, CultureInfo.InvariantCulture, this.ImageSize );
            InputUtil.Write( writer, "imageSize", s, "-1, -1" );

            if (this.ImageAlign != InputImageAlignment.MiddleCenter)
                writer.WriteAttributeString("imageAlign", this.ImageAlign.ToString());

            if (this.ImageScaling != InputImageScaling.Scale)
                writer.WriteAttributeString("imageScaling", this.ImageScaling.ToString());

            InputUtil.Write(writer, "imageIndex", this.ImageIndex, -1);
            InputUtil.Write(writer, "imageKey", this.ImageKey, string.Empty);
            InputUtil.WriteImage( writer, "image", this.Image );

            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        /// <exception cref="T:System.Security.SecurityException">
        /// The caller does not have the required permissions.</exception>
        /// <PermissionSet><IPermission class="System.Security.Permissions.EnvironmentPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Unrestricted="true" /><IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Unrestricted="true" /><IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Unrestricted="true" /><IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Unrestricted="true" /><IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Unrestricted="true" /></PermissionSet>

        public override string Text
        {
            get
            {
                return this.XInputGroupHeader.Text;
            }
            set
            {
                // Null is stored as an empty string, so the getter never returns null and null and
                // "" count as the same text.
                if (value == null) value = string.Empty;
                // TextChanged is raised only when the text really differs. Assigning the same
                // value again fires nothing.
                if (this.Text != value)
                {
                    this.XInputGroupHeader.Text = value;
                    this.RaiseTextChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the type of display for ampersands (&amp;) in the label text. The default is Show.
        /// </summary>
        /// <value>
        /// One of the <see cref="T:System.Drawing.Text.HotkeyPrefix"/> values.
        /// </value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [C1Category("Behavior")]
        [C1Description("InputGroupHeader.HotkeyPrefix", "Specifies the type of display for hot-key prefixes in the group header text.")]
        [DefaultValue(System.Drawing.Text.HotkeyPrefix.Show)]
        public System.Drawing.Text.HotkeyPrefix HotkeyPrefix
        {
            get
            {
                return this.XInputGroupHeader.HotkeyPrefix;
            }
            set
            {
                this.XInputGroupHeader.HotkeyPrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the text label of the group header.
        /// </summary>
        /// <value>One of the <see cref="T:System.Windows.Forms.HorizontalAlignment"/> values. The default is Left.
        ///                 
        /// </value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [Localizable(true)]
        [DefaultValue(System.Windows.Forms.HorizontalAlignment.Left)]
        [C1Description("InputGroupHeader.TextAlign", "Gets or sets how text is aligned in the InputGroupHeader.")]
        [C1Category("Appearance")]
        public System.Windows.Forms.HorizontalAlignment TextAlign
        {
            get
            {
                return this.XInputGroupHeader.TextAlign;
            }
            set
            {
                this.XInputGroupHeader.TextAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the image that appears on the field.
        /// </summary>
        /// <value>Image that appears on the field.</value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        /// <filterpriority>1</filterpriority>
        [C1Category("Appearance")]
        [C1Description("InputGroupHeader.Image", "The image associated with the InputGroupHeader.")]
        [Bindable(true)]
        [Localizable(true)]
        [DefaultValue(null)]
        public System.Drawing.Image Image
        {
            get
            {
                return this.XInputGroupHeader.Image;
            }
            set
            {
                this.XInputGroupHeader.Image = value;
            }
        }

        /// <summary>
        /// Gets ImageList that will be used when painting the InputGroupHeader.
        /// </summary>
        /// <value>The ImageList of the owning InputPanel, or null if the header is not on a panel.</value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        /// <filterpriority>1</filterpriority>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public System.Windows.Forms.ImageList ImageList
        {
            get
            {
                // A header not yet placed on a panel has no image list. ImageIndex and ImageKey
                // then have nothing to refer to.
                if (this.InputPanel == null) return null;
                return this.InputPanel.ImageList;
            }
        }

        /// <summary>
        /// Gets or sets the index value of the image that is displayed on the field.
        /// </summary>
        /// <value>Zero-based index value of the image that is displayed on the item.</value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        /// <filterpriority>1</filterpriority>
        [Localizable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [C1Category("Appearance")]
        [TypeConverter(typeof(ImageIndexConverter))]
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design", typeof(UITypeEditor))]
        [DefaultValue( -1)]
        [RelatedImageList("ImageList")]
        [C1Description("InputGroupHeader.ImageIndex", "The index of the image in the ImageList.")]
        public int ImageIndex
        {
            get
            {
                return this.XInputGroupHeader.ImageIndex;
            }
            set
            {
                this.XInputGroupHeader.ImageIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the key accessor for the image in the ImageList that is displayed on the item.
        /// </summary>
        /// <value>Key accessor for the image in the ImageList that is displayed on the item.</value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        /// <filterpriority>1</filterpriority>
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design", typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("")]
        [Localizable(true)]
        [C1Description("InputGroupHeader.ImageKey", "The image key in the ImageList.")]
        [C1Category("Appearance")]
        [RelatedImageList("ImageList")]
        [TypeConverter(typeof(ImageKeyConverter))]
        public string ImageKey
        {
            get
            {
                return this.XInputGroupHeader.ImageKey;
            }
            set
            {
                // Null is stored as an empty string, so the key always compares equal to the ""
                // default that Save and Load use.
                this.XInputGroupHeader.ImageKey = value != null ? value : string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the size of the image associated with the InputGroupHeader.
        /// </summary>
        /// <value>
        /// The size of the image.
        /// </value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [Localizable(true)]
        [C1Description("InputGroupHeader.ImageSize", "The size of the image that will be displayed on the InputGroupHeader.")]
        [C1Category("Appearance")]
        [DefaultValue(typeof(Size), "-1, -1")]
        public Size ImageSize
        {
            get
            {
                return this.XInputGroupHeader.ImageSize;
            }
            set
            {
                this.XInputGroupHeader.ImageSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the image within the bounds specified by the ImageSize property.
        /// </summary>
        /// <value>
        /// One of the InputImageAlignment values. The default is MiddleCenter.
        /// </value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [Localizable(true)]
        [DefaultValue(InputImageAlignment.MiddleCenter)]
        [C1Category("Appearance")]
        [C1Description("InputGroupHeader.ImageAlign", "The alignment of the image within the bounds specified by the ImageSize property.")]
        public InputImageAlignment ImageAlign
        {
            get
            {
                return this.XInputGroupHeader.ImageAlign;
            }
            set
            {
                this.XInputGroupHeader.ImageAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the scaling method that will be used.
        /// </summary>
        /// <value>One of the InputImageScaling values. The default is Scale.</value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [DefaultValue(InputImageScaling.Scale)]
        [Localizable(true)]
        [C1Description("InputGroupHeader.ImageScaling", "Specifies how the image will be scaled to fit within 'ImageSize'.")]
        [C1Category("Appearance")]
        public InputImageScaling ImageScaling
        {
            get
            {
                return this.XInputGroupHeader.ImageScaling;
            }
            set
            {
                this.XInputGroupHeader.ImageScaling = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color for the control.
        /// </summary>
        /// <value></value>
        /// <returns>A <see cref="T:System.Drawing.Color"/> that represents the background color of the control. The default is the value of the <see cref="P:System.Windows.Forms.Control.DefaultBackColor"/> property.
        ///                 
        /// </returns>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        /// <filterpriority>1</filterpriority>
        [C1Category("Appearance")]
        [C1Description("InputGroupHeader.BackColor", "The background color for the InputGroupHeader.")]
        public Color BackColor
        {
            get
            {
                return this.XInputGroupHeader.BackColor;
            }
            set
            {
                this.XInputGroupHeader.BackColor = value;
            }
        }

        /// <summary>
        /// The designer finds this method by its name. The colour is persisted only when it is not
        /// Color.Empty, and Empty stands for "no colour of its own".
        /// </summary>
        protected bool ShouldSerializeBackColor()
        {
            return !BackColor.IsEmpty;
        }


        /// <summary>
        /// The designer's Reset command finds this method by its name and restores the colour to
        /// Empty, the same state Load produces when no colour attribute is present.
        /// </summary>
        protected void ResetBackColor()
        {
            BackColor = Color.Empty;
        }


        /// <summary>
        /// Gets or sets whether the group can be expanded/collapsed.
        /// </summary>
        /// <value>
        /// True if group can be exanped/collapsed, false otherwise.
        /// </value>
        [DefaultValue(false)]
        [C1Category("Behavior")]
        [C1Description("InputGroupHeader.Collapsible", "Indicates whether the group can be expanded/collapsed.")]
        public bool Collapsible
        {
            get
            {
                return this.XInputGroupHeader.Collapsible;
            }
            set
            {
                this.XInputGroupHeader.Collapsible = value;
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether the group is in collapsed state.
        /// </summary>
        /// <value>
        /// True if group is collapsed, false otherwise.
        /// </value>
        [C1Description("InputGroupHeader.Collapsed", "Indicates whether the group is in collapsed state.")]
        [C1Category("Behavior")]
        [DefaultValue(false)]
        public bool Collapsed
        {
            get
            {
                return this.XInputGroupHeader.Collapsed;
            }
            set
            {
                this.XInputGroupHeader.Collapsed = value;
            }
        }


        /// <summary>
        /// This property is not visible from the Properties Window; it can be set only programmatically in Code View. 
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Bindable(false)]
        [Browsable(false)]
        public override object BoundValue
        {
            get { return base.BoundValue; }
            // Assignments are ignored, so the header never holds a bound value. The getter still
            // returns whatever the base class reports.
            set { /* we don't let set this property */ }
        }

        /// <summary>
        /// This property is not visible from the Properties Window; it can be set only programmatically in Code View. 
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override object DataSource
        {
            get { return base.DataSource; }
            // Assignments are ignored, so the header can never get a data source.
            set { /* we don't let set this property */ }
        }

        /// <summary>
        /// This property is not visible from the Properties Window; it can be set only programmatically in Code View. 
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override string DataField
        {
            get { return base.DataField; }
            // Assignments are ignored, so no field name is ever attached to the header.
            set { /* we don't let set this property */ }
        }

        /// <summary>
        /// This property is not visible from the Properties Window; it can be set only programmatically in Code View. 
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool DisableOnNoData
        {
            get { return base.DisableOnNoData; }
            // Assignments are ignored. The base value is reported unchanged.
            set { /* we don't let set this property */ }
        }

        /// <summary>
        /// This property is not visible from the Properties Window; it can be set only programmatically in Code View. 
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        [Browsable(false)]
        public override int ElementWidth
        {
            get { return base.ElementWidth; }
            // Assignments are ignored, so the element width stays as the base class provides it.
            set { /* we don't let set this property */ }
        }

        /// <summary>
        /// This property is not visible from the Properties Window; it can be set only programmatically in Code View. 
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int Width
        {
            // The header always reports -1 as its width, and assignments are ignored. Width comes
            // from the panel layout, not from this property.
            get { return -1; }
            set { /* we don't let set this property */ }
        }

        /// <summary>
        /// This property is not visible from the Properties Window; it can be set only programmatically in Code View. 
        /// </summary>
        /// <value></value>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override InputContentAlignment HorizontalAlign
        {
            get { return base.HorizontalAlign; }
            // Assignments are ignored, so the horizontal alignment stays as the base class
            // provides it. Use TextAlign for the caption instead.
            set { /* we don't let set this property */ }
        }

        /// <summary>
        /// This property is not visible from the Properties Window; it can be set only programmatically in Code View. 
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool TabStop
        {
            get { return base.TabStop; }
            // Assignments are ignored, so tab-stop behaviour cannot be changed through this
            // header.
            set { /* we don't let set this property */ }
        }

        /// <summary>
        /// This property is not visible from the Properties Window; it can be set only programmatically in Code View. 
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Localizable(false)]
        public override BreakType Break
        {
            get { return base.Break; }
            // Assignments are ignored. This matches CanBeBreak being false on the element.
            set { /* we don't let set this property */ }
        }


        /// <summary>
        /// Occurs when the BackColor property changes.
        /// </summary>
        [C1Description("InputGroupHeader.BackColorChanged", "Fires when the BackColor property changes.")]
        [C1Category("PropertyChanged", "Property Changed")]
        public event EventHandler BackColorChanged
        {
            add { this._BackColorChanged += value; }
            remove { this._BackColorChanged -= value; }
        }

        /// <summary>
        /// Raises the <see cref="BackColorChanged"/> event.
        /// </summary>
        protected virtual void OnBackColorChanged(EventArgs e)
        {
            // Handlers attached through the BackColorChanged accessors are stored in this field
            // and invoked with this header as the sender.
            if (this._BackColorChanged != null) this._BackColorChanged(this, e);
        }

        /// <summary>
        /// No event is raised once the component is disposed. This keeps handlers from running
        /// against a torn-down header.
        /// </summary>
        internal void RaiseBackColorChanged()
        {
            if (this.IsDisposed) return;
            this.OnBackColorChanged(EventArgs.Empty);
        }


        /// <summary>
        /// Occurs when the input field is expanded or collapsed.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("InputGroupHeader.CollapsedChanged", "Fires when the Collapsed property changes.")]
        public event EventHandler CollapsedChanged
        {
            add { this._CollapsedChanged += value; }
            remove { this._CollapsedChanged -= value; }
        }

        /// <summary>
        /// Raises the <see cref="CollapsedChanged"/> event.
        /// </summary>
        protected virtual void OnCollapsedChanged(EventArgs e)
        {
            // Handlers attached through the CollapsedChanged accessors are stored in this field
            // and invoked with this header as the sender.
            if (this._CollapsedChanged != null) this._CollapsedChanged(this, e);
        }

        /// <summary>
        /// No event is raised once the component is disposed. This keeps handlers from running
        /// against a torn-down header.
        /// </summary>
        internal void RaiseCollapsedChanged()
        {
            if (this.IsDisposed) return;
            this.OnCollapsedChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when InputField is about to be validate.
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event CancelEventHandler Validating
        {
            add { this._Validating += value; }
            remove { this._Validating -= value; }
        }

        /// <summary>
        /// Occurs when input field has been validated.
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event EventHandler Validated
        {
            add { this._Validated += value; }
            remove { this._Validated -= value; }
        }

        /// <summary>
        /// Occurs when key is pressed while field has focus.
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event KeyEventHandler KeyDown
        {
            add { this._KeyDown += value; }
            remove { this._KeyDown -= value; }
        }

        /// <summary>
        /// Occurs when key is pressed while the field has focus.
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event KeyPressEventHandler KeyPress
        {
            add { this._KeyPress += value; }
            remove { this._KeyPress -= value; }
        }

        /// <summary>
        /// Occurs when key is released while field has focus.
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event KeyEventHandler KeyUp
        {
            add { this._KeyUp += value; }
            remove { this._KeyUp -= value; }
        }

        /// <summary>
        /// Occurs when input field receives focus.
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler GotFocus
        {
            add { this._GotFocus += value; }
            remove { this._GotFocus -= value; }
        }

        /// <summary>
        /// Occurs when input field looses focus.
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event EventHandler LostFocus
        {
            add { this._LostFocus += value; }
            remove { this._LostFocus -= value; }
        }

        /// <summary>
        /// Occurs when BoundValue property of field has been changed.
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler BoundValueChanged
        {
            add { this._BoundValueChanged += value; }
            remove { this._BoundValueChanged -= value; }
        }

        /// <summary>
        /// Occurs when input editor has been dismissed and value of the BoundValue property is updated.
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event EventHandler ChangeCommitted
        {
            add { this._ChangeCommitted += value; }
            remove { this._ChangeCommitted -= value; }
        }

        /// <summary>
        /// Occurs when input editor has been dismissed and changes has been canceled and the BoundValue property value not changed.
        /// </summary>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
        /// </PermissionSet>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public event EventHandler ChangeCanceled
        {
            add { this._ChangeCanceled += value; }
            remove { this._ChangeCanceled -= value; }
        }


        internal override NewItemType GetItemType()
        {
            return NewItemType.InputGroupHeader;
        }

        /// <summary>
        /// When no vertical alignment is set, the header is placed at the near edge.
        /// </summary>
        protected override InputContentAlignment NotSetVerticalAlign
        {
            get { return InputContentAlignment.Near; }
        }

        /// <summary>
        /// The header never takes part in binding, so binding events are not attached to it.
        /// </summary>
        internal override bool ShouldAttachBindingEvents
        {
            get { return false; }
        }

        /// <summary>
        /// The header cannot be resized horizontally, which is consistent with Width being fixed at
        /// -1.
        /// </summary>
        internal override bool HorizontallySizable
        {
            get { return false; }
        }

        /// <summary>
        /// This cast is valid only because CreateElement always creates an XInputGroupHeader.
        /// Changing the element type there breaks every property accessor here.
        /// </summary>
        private XInputGroupHeader XInputGroupHeader
        {
            get { return (XInputGroupHeader)this.XInputElement; }
        }
    }
}
