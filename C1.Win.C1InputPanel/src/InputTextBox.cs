namespace C1.Win.C1InputPanel
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using Microsoft.Win32;
	using System.Windows.Forms;
	using System.Xml;

	using C1.Win.C1InputPanel.Localization;

	/// <summary>
	/// Represents an Input TextBox control.
	/// </summary>
	[DefaultEvent("TextChanged")]
	public class InputTextBox : InputComponent
	{
		#region ** constructor

		/// <summary>
		/// Initializes a new instance of the InputTextBox class.
		/// </summary>
		public InputTextBox()
		{
		}

		#endregion

		#region ** public implementation

		/// <summary>
		/// Both arrange values are set right after the element is created so layout starts from 100
		/// in each direction.
		/// </summary>
		internal override void CreateElement()
		{
            XInputElement = new XInputTextBox(this);
			XInputElement.ElementWidth = 100;
			XInputElement.Width = 100;
		}

		internal override void Load(XmlNode node)
		{
			LoadState(node, PersistExcludeFlags.None);

			// read maximum length
			MaxLength = InputUtil.Read(node, "maxLength", 250);

			// read multiline
			Multiline = InputUtil.Read(node, "multiline", false);

			// read wordwrap
			WordWrap = InputUtil.Read(node, "wordWrap", true);

			// read acceptsReturn
			AcceptsReturn = InputUtil.Read(node, "acceptsReturn", false);

			// read acceptsTab
			AcceptsTab = InputUtil.Read(node, "acceptsTab", false);

			// read password char
			string str = InputUtil.Read(node, "passwordChar", string.Empty);
			// Only the first character of the saved string is used; an empty or missing attribute
			// clears the mask with character zero.
			if (str.Length > 0)
			{
				PasswordChar = str[0];
			}
			else
			{
				PasswordChar = (char)0;
			}

			// read use system password char
			UseSystemPasswordChar = InputUtil.Read(node, "useSystemPasswordChar", false);

			// read read only
			ReadOnly = InputUtil.Read(node, "readOnly", false);

			// read  text align
			str = InputUtil.Read(node, "textAlign", string.Empty);
			// Enum.Parse throws on a name that is not a HorizontalAlignment member, so a bad
			// textAlign attribute stops loading here.
			if (str.Length > 0)
			{
				TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), str);
			}
			else
			{
				TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			}
		}

		/// <summary>
		/// Each attribute is written only when it differs from the default used by Load, so the
		/// defaults in both methods must stay in step.
		/// </summary>
		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("textBox");

			SaveState(writer, PersistExcludeFlags.None);

			// write maximum length
			InputUtil.Write(writer, "maxLength", MaxLength, 250);

			// write multiline
			InputUtil.Write(writer, "multiline", Multiline, false);

			// write wordwrap
			InputUtil.Write(writer, "wordWrap", WordWrap, true);

			// write acceptsReturn
			InputUtil.Write(writer, "acceptsReturn", AcceptsReturn, false);

			// write acceptsTab
			InputUtil.Write(writer, "acceptsTab", AcceptsTab, false);

			// write password char
			if (PasswordChar != (char)0)
			{
				writer.WriteAttributeString("passwordChar", PasswordChar.ToString());
			}

			// write use system password char
			InputUtil.Write(writer, "useSystemPasswordChar", UseSystemPasswordChar, false);

			// write read only
			InputUtil.Write(writer, "readOnly", ReadOnly, false);

			// write text align
			if (TextAlign != System.Windows.Forms.HorizontalAlignment.Left)
			{
				writer.WriteAttributeString("textAlign", TextAlign.ToString());
			}

			writer.WriteEndElement();
		}

		#endregion

		#region ** public properties

		/// <summary>
		/// Gets or sets the text associated with this component.
		/// </summary>
		public override string Text
		{
			get
			{
				return TextBox.Text;
			}
			set
			{
				// A null text is stored as an empty string, so the getter never returns null.
				XInputTextBox.SetText((value == null) ? string.Empty : value);
			}
		}

		#region ** design properties

		/// <summary>
		/// Gets or sets the character used to mask characters of a password 
		/// in a single-line InputTextBox control.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[C1Category("Behavior")]
		[C1Description("InputTextBox.PasswordChar", "The character used to mask characters of a password in the InputTextBox.")]
		[DefaultValue((char)0)]
		[Localizable(true)]
		public char PasswordChar
		{
			get
			{
				return TextBox.PasswordChar;
			}
			set
			{
				TextBox.PasswordChar = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text in the 
		/// InputTextBox control should appear as the default password character.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[C1Category("Behavior")]
		[C1Description("InputTextBox.UseSystemPasswordChar", "Indicates whether the text in the InputTextBox should appear as the default password character.")]
		[DefaultValue(false)]
		public bool UseSystemPasswordChar
		{
			get
			{
				return TextBox.UseSystemPasswordChar;
			}
			set
			{
				TextBox.UseSystemPasswordChar = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of characters the user can type 
		/// or paste into the InputTextBox control.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("InputTextBox.MaxLength", "The maximum number of characters allowed in the component.")]
		[DefaultValue(250)]
		[Localizable(true)]
		public int MaxLength
		{
			get
			{
				return TextBox.MaxLength;
			}
			set
			{
				TextBox.MaxLength = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether text in the 
		/// InputTextBox control is read-only.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("InputTextBox.ReadOnly", "Indicates whether the contents of the component can be changed.")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return XInputElement.ReadOnly;
			}
			set
			{
				// UpdateReadOnly runs only on a real change, so assigning the same value does no
				// extra work.
				if (XInputElement.ReadOnly != value)
				{
					XInputElement.ReadOnly = value;

					UpdateReadOnly();
				}
			}
		}

		/// <summary>
		/// Gets or sets how text is aligned in a InputTextBox control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("InputTextBox.TextAlign", "Gets or sets how text is aligned in the InputTextBox.")]
		[DefaultValue(System.Windows.Forms.HorizontalAlignment.Left)]
		[Localizable(true)]
		public HorizontalAlignment TextAlign
		{
			get
			{
				return XInputTextBox.TextAlign;
			}
			set
			{
				XInputTextBox.TextAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a multiline 
		/// InputTextBox control automatically wraps words to the beginning of the 
		/// next line when necessary.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("InputTextBox.WordWrap", "Indicates whether text should be allowed to wrap within the InputTextBox.")]
		[DefaultValue(true)]
		[Localizable(true)]
		public bool WordWrap
		{
			get
			{
				return TextBox.WordWrap;
			}
			set
			{
				TextBox.WordWrap = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this is a multiline 
		/// InputTextBox control.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("InputTextBox.Multiline", "Determines whether the user can type more than one line of text into the InputTextBox.")]
		[DefaultValue(false)]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool Multiline
		{
			get
			{
				return TextBox.Multiline;
			}
			set
			{
				TextBox tb = TextBox;
				if (tb.Multiline != value)
				{
					tb.Multiline = value;

					// Vertical alignment is adjusted only outside initialization, so loading a
					// saved layout keeps whatever alignment was stored.
					if (!Initializing)
					{
						// Turning multiline on spreads an unset alignment, and turning it off
						// returns Spread to NotSet; any other explicit alignment is left alone.
						if (value == true)
						{
							if (VerticalAlign == InputContentAlignment.NotSet)
							{
								VerticalAlign = InputContentAlignment.Spread;
							}
						}
						else
						{
							if (VerticalAlign == InputContentAlignment.Spread)
							{
								VerticalAlign = InputContentAlignment.NotSet;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether pressing ENTER in a multiline
		/// InputTextBox control creates a new line of text in the control or activates 
		/// the default button for the form.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("InputTextBox.AcceptsReturn", "Determines whether the InputTextBox should handle the Enter key in a multiline mode.")]
		[DefaultValue(false)]
		public bool AcceptsReturn
		{
			get
			{
				return TextBox.AcceptsReturn;
			}
			set
			{
				TextBox.AcceptsReturn = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether pressing the TAB key in 
		/// a multiline InputTextBox control types a TAB character in the control 
		/// instead of moving the focus to the next control in the tab order.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("InputTextBox.AcceptsTab", "Determines whether the InputTextBox should handle the Tab key in a multiline mode.")]
		[DefaultValue(false)]
		public bool AcceptsTab
		{
			get
			{
				return TextBox.AcceptsTab;
			}
			set
			{
				TextBox.AcceptsTab = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContextMenu ContextMenu
		{
			get
			{
				return TextBox.ContextMenu;
			}
			set
			{
				TextBox.ContextMenu = value;
			}
		}

		#endregion

		/// <summary>
		/// Gets the embedded TextBox control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBox TextBox
		{
			get
			{
				return XInputTextBox.TextBox;
			}
		}

		#endregion

		#region ** internal implementation

		internal override NewItemType GetItemType()
		{
			return NewItemType.InputTextBox;
		}

		internal override System.Windows.Forms.Control ContainedControl
		{
			get
			{
				return TextBox;
			}
		}

        private XInputTextBox XInputTextBox
        {
            get
            {
                return ((XInputTextBox)XInputElement);
            }
        }

		#region ** private

		// called when ReadOnly value is changed
		internal override void UpdateReadOnly()
		{
			// IsReadOnly is passed rather than the ReadOnly value, so the embedded box follows the
			// component's effective read-only state.
			XInputTextBox.UpdateReadOnly(IsReadOnly);
		}

		// returns default element width
		protected override int DefaultElementWidth
		{
			get
			{
				return 100;
			}
		}

		// returns default width
		protected override int DefaultWidth
		{
			get
			{
				return 100;
			}
		}

		// returns default vertical align
		protected override InputContentAlignment NotSetVerticalAlign
		{
			get
			{
				return InputContentAlignment.Near;
			}
		}

		#endregion

		#endregion
	}
}
