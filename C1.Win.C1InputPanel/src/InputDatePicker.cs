using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Xml;
using System.ComponentModel;
using System.Globalization;
using C1.Win.C1InputPanel.Localization;

namespace C1.Win.C1InputPanel
{
    #region InputDatePicker

    /// <summary>
    /// Represents the Windows InputDatePicker control component.
    /// </summary>
    [DefaultEvent("ValueChanged")]
    public class InputDatePicker : InputDropDown
    {
        internal override void CreateElement()
        {
            XInputElement = new XInputDatePicker(this);
            // The element width matches DefaultElementWidth and DefaultWidth, so a new picker
            // starts at 100 whether it is sized from the element or from the control.
            XInputElement.ReferenceWidth = 100;
            XInputElement.Width = 100;
        }

        #region Load/Save

        internal override void Load(XmlNode node)
        {
            LoadState(node, PersistExcludeFlags.Text);		
            // Values are stored with the invariant culture, so a file saved under one locale loads
            // under another; Save writes Value the same way.
            string str = InputUtil.Read(node, "value", string.Empty);
            // A missing or empty "value" attribute means the date was null when saved, because
            // Save writes the attribute only when ValueIsNull is false.
            if (str.Length > 0)
                Value = DateTime.Parse(str, CultureInfo.InvariantCulture);
            else
                ResetValue();
            // Each attribute falls back to the same default that Save skips writing, so a round
            // trip restores settings that were omitted from the XML.
            this.Format = InputUtil.Read(node, "format", string.Empty);
            this.ShowToday = InputUtil.Read(node, "showToday", true);
            this.ReadOnly = InputUtil.Read(node, "readOnly", false);
            str = InputUtil.Read(node, "textAlign", string.Empty);
            // Enum.Parse takes the name written by TextAlign.ToString() in Save, and the attribute
            // is absent when the alignment is Left.
            if (str.Length > 0)
                TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), str);
            else
                TextAlign = System.Windows.Forms.HorizontalAlignment.Left;	// default
        }

        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("datePicker");		
            SaveState(writer, PersistExcludeFlags.Text);
            // Save Value
            if ( ShouldSerializeValue())
                writer.WriteAttributeString("value", 
                    this.Value.ToString(CultureInfo.InvariantCulture));
            InputUtil.Write(writer, "format", Format, string.Empty);
            InputUtil.Write(writer, "showToday", ShowToday, true);
            InputUtil.Write(writer, "readOnly", ReadOnly, false);
            if (TextAlign != System.Windows.Forms.HorizontalAlignment.Left)
                writer.WriteAttributeString("textAlign", TextAlign.ToString());
            writer.WriteEndElement();
        }
        #endregion Load/Save

        /// <summary>
        /// Gets or sets the date value assigned to the component. 
        /// </summary>
        [
        C1Description("InputDatePicker.Value", "The date value assigned to the component."),
        RefreshProperties(RefreshProperties.Repaint),
        Bindable(true),
        C1Category("Data")
        ]
        public DateTime Value
        {
            get { return this.XInputDatePicker.DateValue; }
            set { this.XInputDatePicker.DateValue = value; }
        }
        protected bool ShouldSerializeValue() 
        {
            // Value is serialized only when a date is set, because the null state lives in
            // ValueIsNull and Value alone cannot express it.
            return ValueIsNull == false;
        }
        protected void ResetValue() 
        {
            ValueIsNull = true;
        }


		/// <summary>
		/// Indicates whether the selected date is null. 
		/// </summary>
        [C1Description("InputDatePicker.ValueIsNull", "Indicates whether the selected date is null."),
         C1Category("Data"),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(true),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public bool ValueIsNull
		{
            get  { return this.XInputDatePicker.DateValueIsNull; }
            set { this.XInputDatePicker.DateValueIsNull = value; }
        }

        /// <summary>
        /// Gets or sets the data-bound value of the InputDatePicker.
        /// </summary>
        /// <value>The data-bound value of the InputDatePicker. The default is null. </value>
        public override object BoundValue
        {
            // A null date is returned to data binding as DBNull rather than null, so the binding
            // source sees a database null.
            get { if (ValueIsNull)
                    return DBNull.Value;
                return Value; }
            set 
            { if (value == null)
                 value = DBNull.Value;
                // The comparison runs against the current bound value, so assigning the same date
                // or a second DBNull does not write Value and does not raise ValueChanged again.
                if (Equals(BoundValue, value) == false)
                {
                    // A DateTime is taken as is. Any other IConvertible, such as a string, is
                    // converted with this control's DateFormat, so the text is read by the
                    // control's format rather than the thread culture. A value that is neither a
                    // DateTime, DBNull nor IConvertible clears the date instead of throwing.
                    if (value is DateTime)
                        Value = (DateTime)value;
                    else if (value is DBNull)
                        ValueIsNull = true;
                    else if (value is IConvertible)
                        Value = ((IConvertible)value).ToDateTime(DateFormat);
                    else
                        ValueIsNull = true;
                } 
            }
        }

		/// <summary>
		/// Gets the date format object, which is used to parse the Text property. 
		/// </summary>
        [Browsable(false),
         DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
        public DateTimeFormatInfo DateFormat
        {
            get { return this.XInputDatePicker.DateFormat; }
        }

        /// <summary>
        /// Gets or sets the custom date format string.
        /// </summary>
        [
         C1Category("Format"),
         Localizable(true),
         C1Description("InputDatePicker.Format", "The custom date format string."),
         DefaultValue(""),
         RefreshProperties(RefreshProperties.Repaint)
        ]
        public string Format
        {
            get { return this.XInputDatePicker.Format; }
            set { this.XInputDatePicker.Format = value; }
        }

        /// <summary>
        /// Sets the standard date format.
        /// </summary>
        /// <remarks>
        ///The following table lists standard date format strings.
        /// <table cellspacing="0" cellpadding="3" border="0">
        /// 
        /// <tr>
        /// <td>ShortDate</td>
        /// <td>d</td>
        /// </tr>
        /// 
        /// <tr>
        /// <td>LongDate</td>
        /// <td>D</td>
        /// </tr>
        /// 
        /// <tr>
        /// <td>MonthDay</td>
        /// <td>m</td>
        /// </tr>
        /// 
        /// <tr>
        /// <td>YearMonth</td>
        /// <td>y</td>
        /// </tr>
        /// 
        /// </table>
        /// 
        /// <para>The formatting of standard date format specifiers may differ from one culture to another, as well as 
        /// between cultures, depending on what formats individual cultures use. For example, the formatting of standard 
        /// date format specifiers for the invariant culture and for two cultures are listed in the following table.</para>
        /// 
        /// <para>Notes</para>
        /// 
        /// <para>In some cases, standard DateTime format specifiers (for example, "d") may be equivalent to a string of custom date format specifiers. 
        /// Note that when the custom format pattern includes literals such as "", or \, and it is not surrounded by 
        /// braces { and }. As a result, identical results can be obtained by invoking the ToString(String) method with 
        /// different DateTime format specifiers.</para>
        /// 
        /// This example uses the "d" format specifier to display the current date with the Invariant Culture and the German (Germany) 
        /// culture, and uses the IndexOf(String) and Substring(Int32, Int32) methods to illustrate that this format specifier is equivalent to a custom format string:
        /// <code>
		///System.DateTime myDate = System.DateTime.Now;
        /// string format = "";
        /// System.DateTimeFormatInfo info = new System.Globalization.CultureInfo("de-DE", false).DateTimeFormat;
        /// string result;
        /// 
        /// format = "d";
        /// result = myDate.ToString(format, info);
        /// System.Console.WriteLine("Format '{0}' produces: {1}", format, result);
        /// 
        /// info.DateSeparator = "/";
        /// info.ShortDatePattern = "dd/MM/yyyy";
        /// result = myDate.ToString(format, info);
        /// System.Console.WriteLine("Format '{0}' produces: {1}", format, result);
        /// 
        /// if (result == myDate.ToString(info.ShortDatePattern, info))
        ///     System.Console.WriteLine("Formats are equivalent.");
        ///
        ///  else
        ///     System.Console.WriteLine("Formats are not equivalent.");
        /// </code>
        /// </remarks>
        [C1Description("InputDatePicker.StandardFormat", "Sets the standard date format."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        C1Category("Format"),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public InputDateFormat StandardFormat
        {
            get 
            {
                string str = Format;
                // An empty format and "d" both read back as ShortDate, so setting ShortDate stores
                // the empty string and the saved XML omits the attribute. Upper- and lower-case
                // "m"/"y" are both accepted on read, but only lower case is written.
                if (str.Length == 0 || str == "d") return InputDateFormat.ShortDate;
                if (str == "D") return InputDateFormat.LongDate;
                if (str == "m" || str == "M") return InputDateFormat.MonthDay;
                if (str == "y" || str == "Y") return InputDateFormat.YearMonth;
                 // Any other string, including a custom pattern such as "dd.MM.yyyy", reports
                 // Custom; assigning Custom through the setter changes nothing, because the switch
                 // has no case for it.
                 return InputDateFormat.Custom;
            }
            set 
            {
                // Comparing against the current StandardFormat keeps an equivalent format from
                // being overwritten, so "M" stays "M" instead of being replaced by "m" and raising
                // a needless format change.
                if (value != StandardFormat)
                {
                    switch (value)
                    { 
                        case InputDateFormat.ShortDate:
                            Format = String.Empty;
                            break;
                        case InputDateFormat.LongDate:
                            Format = "D";
                            break;
                        case InputDateFormat.MonthDay:
                            Format = "m";
                            break;
                        case InputDateFormat.YearMonth:
                            Format = "y";
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether to serialize the property.
        /// </summary>
        /// <returns>Always returns false.</returns>
        protected bool ShouldSerializeStandardFormat() 
        {
            // StandardFormat is only a view over Format, so it is never serialized; persisting
            // both could let them disagree on load.
            return false;
        }

        /// <summary> 
        /// Gets or sets the text that is associated with the InputDatePicker.
        /// </summary>
        [Browsable(false), 
         Localizable(false),
         Bindable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return this.XInputDatePicker.EditorTextBox.Text; }
            set
            {
                if (value == null)
                    value = String.Empty;
                // Text is read from the editor box, so assigning text that is already shown is
                // ignored and does not reset the date.
                if (Text != value)
                {
                    DateTime val;
                    // NoCurrentDateDefault makes a time-only string such as "10:30" parse onto
                    // 1/1/0001 rather than today's date. Empty or unparsable text clears the value
                    // instead of throwing.
                    if (value.Length > 0 && DateTime.TryParse(value, DateFormat, DateTimeStyles.NoCurrentDateDefault, out val))
                        Value = val;
                    else
                        ValueIsNull = true;
                }
            }
        }

        /// <summary>
        /// Indicates whether the today date is displayed at the bottom of the Calendar.
        /// </summary>
        [C1Description("InputDatePicker.ShowToday", "Indicates whether the today date is displayed at the bottom of the Calendar."),
        C1Category("Appearance"),
        DefaultValue(true)
        ]
        public bool ShowToday
        {
            get { return this.XInputDatePicker.DateShowToday; }
            set { this.XInputDatePicker.DateShowToday = value; }
        }

        /// <summary>
        /// Indicates whether the contents of the component can be changed.
        /// </summary>
        [DefaultValue(false),
        C1Category("Behavior"),
        C1Description("InputDatePicker.ReadOnly", "Indicates whether the contents of the component can be changed.")
        ]
        public bool ReadOnly
        {
            get { return this.XInputElement.ReadOnly; }
            set 
            { 
                // The flag is written and the editor updated only on a real change, so assigning
                // the same value does no work.
                if (this.XInputElement.ReadOnly != value)
                {
                    this.XInputElement.ReadOnly = value;
                    UpdateReadOnly();
                }
            }
        }

        /// <summary>
        /// Gets or sets how text is aligned in the InputDatePicker.
        /// </summary>
        [
        Localizable(true),
        C1Category("Appearance"),
        DefaultValue(System.Windows.Forms.HorizontalAlignment.Left),
        C1Description("InputDatePicker.TextAlign", "Gets or sets how text is aligned in the InputDatePicker.")
        ]
        public HorizontalAlignment TextAlign
        {
            get { return this.XInputDatePicker.DateTextAlign; }
            set { this.XInputDatePicker.DateTextAlign = value; }
        }


        /// <summary>
        /// Gets or sets the shortcut menu associated with the input object.
        /// </summary>
        /// <remarks>
        /// DatePicker overide, since there is different TextBox.
        /// </remarks>
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         EditorBrowsable(EditorBrowsableState.Advanced)
        ]
        public ContextMenu ContextMenu
        {
            get { return XInputDatePicker.EditorTextBox.ContextMenu; }
            set { XInputDatePicker.EditorTextBox.ContextMenu = value; }
        }

		/// <summary>
		/// Gets the InputDatePicker inner editor InputTextBox instance.
		/// </summary>
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         EditorBrowsable(EditorBrowsableState.Advanced)
        ]
        public TextBox TextBox
        {
            get { return this.XInputDatePicker.EditorTextBox; }
        }

        internal override void RaiseTextChanged()
        {
            // Nothing is raised after disposal, because the editor may still report changes while
            // the control is being torn down.
            if (IsDisposed == false)
                OnTextChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when the Value property changes.
        /// </summary>
        [C1Description("InputDatePicker.ValueChanged", "Fires when the Value property changes.")]
        [C1Category("Action")]
        public event EventHandler ValueChanged;

		/// <summary>
		/// Raises the ValueChanged event. 
		/// </summary>
		protected virtual void OnValueChanged(EventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

        internal void RaiseValueChanged()
        {
            if (IsDisposed == false)
            {
                // ValueChanged is raised before the bound-value notification, so handlers see the
                // new Value before binding pushes it back to the data source.
                OnValueChanged(EventArgs.Empty);
                OnBoundValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the DateFormat property is recreated.
        /// </summary>
        [C1Description("InputDatePicker.PrepareDateFormat", "Fires when the DateFormat property is recreated.")]
        [C1Category("Format")]
        public event PrepareDateTimeFormatEventHandler PrepareDateFormat;

		/// <summary>
		/// Raises the PrepareDateFormat event. 
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPrepareDateFormat(PrepareDateTimeFormatEventArgs e)
		{
			if (PrepareDateFormat != null)
				PrepareDateFormat(this, e);
		}

        internal void RaisePrepareDateFormat()
        {
            if (IsDisposed == false)
            {
                // Handlers receive the live DateFormat object and can adjust it before it is used
                // for parsing and display.
                OnPrepareDateFormat(new PrepareDateTimeFormatEventArgs(DateFormat));
            }
        }

        /// <summary>
        /// Occurs when the Format property changes.
        /// </summary>
        [C1Description("InputDatePicker.FormatChanged", "Fires when the Format property changes.")]
        [C1Category("PropertyChanged", "Property Changed")]
        public event EventHandler FormatChanged;

		/// <summary>
		/// Raises the FormatChanged event. 
		/// </summary>
		protected virtual void OnFormatChanged(EventArgs e)
		{
			if (FormatChanged != null)
				FormatChanged(this, e);
		}

        internal void RaiseFormatChanged()
        {
            if (IsDisposed == false)
            {
                OnFormatChanged(EventArgs.Empty);
            }
        }

        internal override NewItemType GetItemType()
        {
            return NewItemType.InputDatePicker;
        }

        #region Element
        protected override int DefaultElementWidth
        {
            get { return 100; }
        }
        protected override int DefaultWidth
        {
            get { return 100; }
        }
        protected override InputContentAlignment NotSetVerticalAlign
        {
            get { return InputContentAlignment.Near; }
        }
        #endregion Element

        /// <summary>
        /// The inner text box, not the drop-down, is the hosted control, so focus and input go to
        /// the editor.
        /// </summary>
        internal override Control ContainedControl { get { return TextBox; } }

        internal override void UpdateReadOnly()
        {
            // The editor takes IsReadOnly rather than the local flag, so read-only state set
            // higher up is applied as well.
            this.XInputDatePicker.ReadOnly = this.IsReadOnly;
        }

        #region Element
        internal XInputDatePicker XInputDatePicker
        {
            // The cast holds because CreateElement always creates an XInputDatePicker for this
            // control.
            get { return (XInputDatePicker)XInputElement; }
        }
        #endregion Element
    }

    #endregion 
}
