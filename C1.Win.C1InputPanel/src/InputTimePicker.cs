namespace C1.Win.C1InputPanel
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows.Forms;
	using System.Xml;

	using C1.Win.C1InputPanel.Localization;

	/// <summary>
	/// Represents an Input TimePicker control.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	public class InputTimePicker : InputComponent
	{
		#region ** constructor

		/// <summary>
		/// Initializes a new instance of the InputTimePicker class.
		/// </summary>
		public InputTimePicker()
		{
		}

		#endregion

		#region ** public implementation

		private bool _boundToTimeField = false;

		internal override void CreateElement()
		{
			XInputElement = new XInputTimePicker(this);
			XInputElement.ElementWidth = 100;
			XInputElement.Width = 100;
		}

		internal override void Load(XmlNode node)
		{
			LoadState(node, PersistExcludeFlags.Text);

			// read value
			string str = InputUtil.Read(node, "value", string.Empty);
			// A missing or empty value attribute makes the picker null instead of zero;
			// TimeSpan.Parse throws on text it cannot read.
			if (str.Length > 0)
			{
				Value = TimeSpan.Parse(str);
			}
			else
			{
				ResetValue();
			}

			// read format
			Format = InputUtil.Read(node, "format", string.Empty);

			// read show spin buttons
			ShowSpinButtons = InputUtil.Read(node, "showSpinButtons", true);
			SpinButtonPressDelay = InputUtil.Read(node, "spinButtonPressDelay", 500);
			SpinButtonPressInterval = InputUtil.Read(node, "spinButtonPressInterval", 150);

			// read read only
			ReadOnly = InputUtil.Read(node, "readOnly", false);

			// read  text align
			str = InputUtil.Read(node, "textAlign", string.Empty);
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
		/// The value attribute is written only when the picker holds a value, so a null picker
		/// saves no value and loads back as null.
		/// </summary>
		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("timePicker");
			SaveState(writer, PersistExcludeFlags.Text);

			// write value
			if (ShouldSerializeValue())
			{
				// TimeSpan.ToString gives the form Load's TimeSpan.Parse reads back, for example
				// 1:30 PM is saved as 13:30:00.
				writer.WriteAttributeString("value", this.Value.ToString());
			}

			// write format
			InputUtil.Write(writer, "format", Format, string.Empty);

			// write show spin buttons
			InputUtil.Write(writer, "showSpinButtons", this.ShowSpinButtons, true);
			InputUtil.Write(writer, "spinButtonPressDelay", this.SpinButtonPressDelay, 500);
			InputUtil.Write(writer, "spinButtonPressInterval", this.SpinButtonPressInterval, 150);

			// write read only
			InputUtil.Write(writer, "readOnly", this.ReadOnly, false);

			// write text align
			if (this.TextAlign != System.Windows.Forms.HorizontalAlignment.Left)
			{
				writer.WriteAttributeString("textAlign", this.TextAlign.ToString());
			}

			writer.WriteEndElement();
		}

		#endregion

		#region ** public properties

		/// <summary>
		/// Gets or sets the time value assigned to the InputTimePicker.
		/// </summary>
		[Bindable(true)]
		[C1Category("Data")]
		[C1Description("InputTimePicker.Value", "The time value assigned to the component.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public TimeSpan Value
		{
			get
			{
				return XInputTimePicker.TimeOrZero;
			}
			set
			{
				// The time span is stored as an offset from DateTime.MinValue, so 01:30:00 becomes
				// midnight plus 90 minutes on the first calendar day.
				XInputTimePicker.Time = DateTime.MinValue.Add(value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the Value property needs to be persisted.
		/// </summary>
		/// <remarks>
		/// This method aids in the implementation of the IComponent interface.  While it
		/// can be used directly in code, it is meant to be used by a designer to point
		/// the designer to the other ShouldSerialize and Reset methods.
		/// </remarks>
		protected bool ShouldSerializeValue()
		{
			return !ValueIsNull;
		}

		/// <summary>
		/// Resets the Value property to its default value.
		/// </summary>
		protected void ResetValue()
		{
			ValueIsNull = true;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the InputTimePicker is populated
		/// with a valid value.
		/// </summary>
		[C1Category("Data")]
		[C1Description("InputTimePicker.ValueIsNull", "Indicates whether the selected time is null.")]
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public bool ValueIsNull
		{
			get
			{
				return XInputTimePicker.NullValue;
			}
			set
			{
				XInputTimePicker.NullValue = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the BoundValue property should 
		/// return a TimeSpan value instead of DateTime.
		/// </summary>
		[C1Category("Data")]
		[C1Description("InputTimePicker.BoundToTimeField", "Indicates whether the BoundValue property should return a TimeSpan value instead of DateTime.")]
		[DefaultValue(false)]
		public bool BoundToTimeField
		{
			get
			{
				return this._boundToTimeField;
			}
			set
			{
				this._boundToTimeField = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the embedded TextBox of the InputTimePicker control.
		/// </summary>
		public override object BoundValue
		{
			// A null picker returns DBNull so data bindings see a database null instead of a zero
			// time.
			get
			{
				if (this.ValueIsNull == true)
				{
					return DBNull.Value;
				}

				// With BoundToTimeField set the time of day is returned as a TimeSpan; otherwise a
				// DateTime is returned.
				if (this._boundToTimeField == true)
				{
					return Value;
				}
				else
				{
					return this.XInputTimePicker.ValueOrNow;
				}
			}
			set
			{
				// Null is treated as DBNull so both clear the picker the same way.
				if (value == null)
				{
					value = DBNull.Value;
				}

				// Nothing is assigned when the bound value already matches, which avoids extra
				// change notifications during binding updates.
				if (object.Equals(this.BoundValue, value) == false)
				{
					if (value is TimeSpan)
					{
						XInputTimePicker.Time = DateTime.MinValue.Add((TimeSpan)value);
					}
					else if (value is DateTime)
					{
						XInputTimePicker.Time = (DateTime)value;
					}
					else if (value is DBNull)
					{
						ValueIsNull = true;
					}
					else if (value is IConvertible)
					{
						// Other convertible values, such as strings, are converted with the
						// picker's own time format.
						XInputTimePicker.Time = ((IConvertible)value).ToDateTime(TimeFormat);
					}
					else
					{
						ValueIsNull = true;
					}
				}
			}
		}

		/// <summary>
		/// Gets the current time DateTimeFormatInfo.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTimeFormatInfo TimeFormat
		{
			get
			{
				return XInputTimePicker.TimeFormatInfo;
			}
		}

		/// <summary>
		/// Gets or sets the custom format string.
		/// </summary>
		[C1Category("Format")]
		[C1Description("InputTimePicker.Format", "The custom time format string.")]
		[DefaultValue("")]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string Format
		{
			get
			{
				return XInputTimePicker.Format;
			}
			set
			{
				XInputTimePicker.Format = value;
			}
		}

		/// <summary>
		/// Gets or sets the standard time format.
		/// </summary>
		[C1Category("Format")]
		[C1Description("InputTimePicker.StandardFormat", "Sets the standard time format.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public InputTimeFormat StandardFormat
		{
			get
			{
				string str = Format;
				// An empty format and "t" both count as short time, so either one maps to
				// ShortTime.
				if (str.Length == 0 || str == "t")
				{
					return InputTimeFormat.ShortTime;
				}

				if (str == "T")
				{
					return InputTimeFormat.LongTime;
				}

				return InputTimeFormat.Custom;
			}
			set
			{
				// Choosing ShortTime keeps an explicit "t" and otherwise clears the format; Custom
				// changes nothing because no custom string is given.
				if (value == InputTimeFormat.ShortTime)
				{
					if (Format != "t")
					{
						Format = string.Empty;
					}
				}
				else if (value == InputTimeFormat.LongTime)
				{
					Format = "T";
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the StandardFormat property needs to be persisted.
		/// </summary>
		/// <remarks>
		/// This method aids in the implementation of the IComponent interface.  While it
		/// can be used directly in code, it is meant to be used by a designer to point
		/// the designer to the other ShouldSerialize and Reset methods.
		/// </remarks>
		protected bool ShouldSerializeStandardFormat()
		{
			// StandardFormat is derived from Format, so it is never persisted; saving Format is
			// enough to restore it.
			return false;
		}

		/// <summary>
		/// Gets or sets the text associated with the embedded TextBox of the InputTimePicker control.
		/// </summary>
		[Bindable(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public override string Text
		{
			get
			{
				return XInputTimePicker.TimeTextBox.Text;
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				// Setting the same text again does nothing, so the time is not parsed and
				// rewritten.
				if (Text != value)
				{
					DateTime dt;
					// NoCurrentDateDefault keeps parsing to the time part without taking today's
					// date; empty or unreadable text clears the picker.
					if ((value.Length > 0) && DateTime.TryParse(value, TimeFormat, DateTimeStyles.NoCurrentDateDefault, out dt))
					{
						XInputTimePicker.Time = dt;
					}
					else
					{
						ValueIsNull = true;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the spin buttons should appear 
		/// in the InputTimePicker control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("InputTimePicker.ShowSpinButtons", "Indicates whether the spin buttons should appear in the InputTimePicker.")]
		[DefaultValue(true)]
		public bool ShowSpinButtons
		{
			get
			{
				return XInputTimePicker.ShowSpinButtons;
			}
			set
			{
				XInputTimePicker.ShowSpinButtons = value;
			}
		}

		/// <summary>
		/// Gets or sets the interval before the spin buttons start firing click events, 
		/// in milliseconds.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("InputTimePicker.SpinButtonPressDelay", "The interval before the spin buttons start firing click events, in milliseconds.")]
		[DefaultValue(500)]
		public int SpinButtonPressDelay
		{
			get
			{
				return XInputTimePicker.SpinButtonPressDelay;
			}
			set
			{
				XInputTimePicker.SpinButtonPressDelay = value;
			}
		}

		/// <summary>
		/// Gets or sets the interval between clicks when the spin buttons are kept pressed, 
		/// in milliseconds.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("InputTimePicker.SpinButtonPressInterval", "The interval between clicks when the spin buttons are kept pressed, in milliseconds.")]
		[DefaultValue(150)]
		public int SpinButtonPressInterval
		{
			get
			{
				return XInputTimePicker.SpinButtonPressInterval;
			}
			set
			{
				XInputTimePicker.SpinButtonPressInterval = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether text in the 
		/// InputTimePicker control is read-only.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("InputTimePicker.ReadOnly", "Indicates whether the contents of the component can be changed.")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return XInputElement.ReadOnly;
			}
			set
			{
				if (XInputElement.ReadOnly != value)
				{
					XInputElement.ReadOnly = value;

					UpdateReadOnly();
				}
			}
		}

		/// <summary>
		/// Gets or sets how text is aligned in a InputTimePicker control.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("InputTimePicker.TextAlign", "Gets or sets how text is aligned in the InputTimePicker.")]
		[DefaultValue(System.Windows.Forms.HorizontalAlignment.Left)]
		[Localizable(true)]
		public HorizontalAlignment TextAlign
		{
			get
			{
				return XInputTimePicker.TextAlign;
			}
			set
			{
				XInputTimePicker.TextAlign = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContextMenu ContextMenu
		{
			get
			{
				return XInputTimePicker.TimeTextBox.ContextMenu;
			}
			set
			{
				XInputTimePicker.TimeTextBox.ContextMenu = value;
			}
		}

		/// <summary>
		/// Gets the embedded TextBox control.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBox TextBox
		{
			get
			{
				return XInputTimePicker.TimeTextBox;
			}
		}

		#endregion

		#region ** internal implementation

		internal override void RaiseTextChanged()
		{
			// Events are not raised once the component is disposed, so handlers never see a
			// torn-down control.
			if (IsDisposed == false)
			{
				OnTextChanged(EventArgs.Empty);
			}
		}

		#region ** value changed

		#region ** events

		/// <summary>
		/// Occurs when the Value property value changes.
		/// </summary>
		[C1Category("Action")]
		[C1Description("InputTimePicker.ValueChanged", "Fires when the Value property changes.")]
		public event EventHandler ValueChanged;

		#endregion

		#region ** event invokation

		protected virtual void OnValueChanged(EventArgs e)
		{
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, e);
			}
		}

		internal void RaiseValueChanged()
		{
			if (IsDisposed == false)
			{
				// ValueChanged is raised before the bound value change, so user handlers run
				// before data bindings are notified.
				OnValueChanged(EventArgs.Empty);

				OnBoundValueChanged(EventArgs.Empty);
			}
		}

		#endregion

		#endregion

		#region ** prepare time format

		#region ** events

		/// <summary>
		/// Occurs when the TimeFormat property is recreated.
		/// </summary>
		[C1Category("Format")]
		[C1Description("InputTimePicker.PrepareTimeFormat", "Fires when the TimeFormat property is recreated.")]
		public event PrepareDateTimeFormatEventHandler PrepareTimeFormat;

		#endregion

		#region ** event invokation

		protected virtual void OnPrepareTimeFormat(PrepareDateTimeFormatEventArgs e)
		{
			if (this.PrepareTimeFormat != null)
			{
				this.PrepareTimeFormat(this, e);
			}
		}

		internal void RaisePrepareTimeFormat()
		{
			if (IsDisposed == false)
			{
				// Handlers get the live format object, so changes they make to it affect how this
				// picker formats and parses.
				OnPrepareTimeFormat(new PrepareDateTimeFormatEventArgs(TimeFormat));
			}
		}
		#endregion

		#endregion

		#region ** property changed

		#region ** events

		/// <summary>
		/// Occurs when the Format property value changes.
		/// </summary>
		[C1Category("PropertyChanged", "Property Changed")]
		[C1Description("InputTimePicker.FormatChanged", "Fires when the Format property changes.")]
		public event EventHandler FormatChanged;

		#endregion

		#region ** event invokation

		protected virtual void OnFormatChanged(EventArgs e)
		{
			if (this.FormatChanged != null)
			{
				this.FormatChanged(this, e);
			}
		}

		internal void RaiseFormatChanged()
		{
			if (IsDisposed == false)
			{
				OnFormatChanged(EventArgs.Empty);
			}
		}

		#endregion

		#endregion

		#region ** spin button click

		#region ** events

		/// <summary>
		/// Occurs when the up/down buttons are clicked, before their built-in processing.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("InputTimePicker.SpinButtonClick", "Fires when the up/down buttons are clicked, before their built-in processing.")]
		public event SpinButtonClickEventHandler SpinButtonClick;

		#endregion

		#region ** event invokation

		protected virtual void OnSpinButtonClick(SpinButtonClickEventArgs e)
		{
			if (this.SpinButtonClick != null)
			{
				this.SpinButtonClick(this, e);
			}
		}

		internal void RaiseSpinButtonClick(SpinButtonClickEventArgs e)
		{
			if (IsDisposed == false)
			{
				OnSpinButtonClick(e);
			}
		}

		#endregion

		#endregion

		#endregion

		#region ** public methods

		/// <summary>
		/// Increments the input control's associated date or time value by one unit: minute for a TimePicker.
		/// </summary>
		public void UpButton()
		{
			// The spin step is skipped when the component cannot be clicked, as with a user
			// pressing the button.
			if (InputUtil.CanClick(this))
			{
				XInputTimePicker.PerformUpButtonClick();
			}
		}

		/// <summary>
		/// Decrements the input control's associated date or time value by one unit: minute for a TimePicker.
		/// </summary>
		public void DownButton()
		{
			if (InputUtil.CanClick(this))
			{
				XInputTimePicker.PerformDownButtonClick();
			}
		}

		#endregion

		#region ** internal implementation

		internal override NewItemType GetItemType()
		{
			return NewItemType.InputTimePicker;
		}

		internal override System.Windows.Forms.Control ContainedControl
		{
			get
			{
				return TextBox;
			}
		}

		/// <summary>
		/// Gets a reference to the XInputTimePicker
		/// </summary>
		internal XInputTimePicker XInputTimePicker
		{
			get
			{
				return (XInputTimePicker)XInputElement;
			}
		}

		#region ** private

		// called when ReadOnly value is changed
		internal override void UpdateReadOnly()
		{
			XInputTimePicker.UpdateReadOnly(IsReadOnly);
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
