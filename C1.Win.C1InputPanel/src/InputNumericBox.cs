using System;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using System.Globalization;

using C1.Framework;
using C1.Win.C1InputPanel.Localization;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// Represents the InputNumericBox component, which allows you to interactively enter a Decimal value.
    /// </summary>
    [DefaultEvent("ValueChanged")]
	public class InputNumericBox : InputComponent
    {
        /// <summary>
        /// Initializes a new instance of the InputNumericBox class.
        /// </summary>
        public InputNumericBox()
            : base()
        {
        }

        internal override void CreateElement()
        {
            this.XInputElement = new InputNumericBoxElement(this);
            // The default width is set both as MinWidth and through SetMinSize; a height of 0
            // leaves the height unconstrained by this call.
            this.XInputElement.MinWidth = this.DefaultElementWidth;
            this.XInputElement.SetMinSize(this.DefaultElementWidth, 0);
        }

        /// <summary>
        /// Minimum and Maximum are loaded before Value because the Value setter checks against the
        /// current limits. A stored value outside the default 0..100 range would otherwise be
        /// compared with the wrong bounds.
        /// </summary>
        internal override void Load(XmlNode node)
        {
            // Each missing attribute below resets its property to the same default that Save
            // leaves out. Loading into an instance already in use therefore does not keep earlier
            // settings.
            this.LoadState(node, PersistExcludeFlags.Text);

            string val;
            // Numbers are parsed with the invariant culture to match the invariant ToString in
            // Save. A layout written under one culture then reads back the same under another; a
            // malformed number makes Decimal.Parse throw.
            val = C1.Win.C1InputPanel.InputUtil.Read(node, "minimum", string.Empty);
            if (val.Length > 0)
                this.Minimum = Decimal.Parse(val, CultureInfo.InvariantCulture);
            else
                this.ResetMinimum();

            val = C1.Win.C1InputPanel.InputUtil.Read(node, "maximum", string.Empty);
            if (val.Length > 0)
                this.Maximum = Decimal.Parse(val, CultureInfo.InvariantCulture);
            else
                this.ResetMaximum();

            // A missing "value" attribute means the value was null when saved (see
            // ShouldSerializeValue), so the value is reset to null rather than to a number.
            val = C1.Win.C1InputPanel.InputUtil.Read(node, "value", string.Empty);
            if (val.Length > 0)
                this.Value = Decimal.Parse(val, CultureInfo.InvariantCulture);
            else
                this.ResetValue();

            val = C1.Win.C1InputPanel.InputUtil.Read(node, "increment", string.Empty);
            if (val.Length > 0)
                this.Increment = Decimal.Parse(val, CultureInfo.InvariantCulture);
            else
                this.ResetIncrement();

            this.Format = C1.Win.C1InputPanel.InputUtil.Read(node, "format", string.Empty);
            // The fallback values here (-1, empty, 500, 150, true, false) must stay equal to the
            // defaults Save passes to InputUtil.Write. Otherwise a setting equal to its default
            // would be dropped on save and come back different.
            this.DecimalPlaces = C1.Win.C1InputPanel.InputUtil.Read(node, "decimalPlaces", -1);
            this.CurrencySymbol = C1.Win.C1InputPanel.InputUtil.Read(node, "currencySymbol", string.Empty);
            this.PositivePattern = C1.Win.C1InputPanel.InputUtil.Read(node, "positivePattern", -1);
            this.NegativePattern = C1.Win.C1InputPanel.InputUtil.Read(node, "negativePattern", -1);
            this.ShowSpinButtons = C1.Win.C1InputPanel.InputUtil.Read(node, "showSpinButtons", true);
            this.SpinButtonPressDelay = C1.Win.C1InputPanel.InputUtil.Read(node, "spinButtonPressDelay", 500);
            this.SpinButtonPressInterval = C1.Win.C1InputPanel.InputUtil.Read(node, "spinButtonPressInterval", 150);
            this.ReadOnly = C1.Win.C1InputPanel.InputUtil.Read(node, "readOnly", false);

            val = C1.Win.C1InputPanel.InputUtil.Read(node, "textAlign", string.Empty);
            // Enum.Parse is case-sensitive here and expects the member name that Save writes with
            // TextAlign.ToString().
            if (val.Length > 0)
                this.TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), val);
            else
                this.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;

            // An empty attribute means the default text was in use. The setter would reject an
            // empty string anyway, because it lacks the placeholders.
            val = C1.Win.C1InputPanel.InputUtil.Read(node, "outOfRangeErrorText", string.Empty);
            if (val.Length > 0)
                this.OutOfRangeErrorText = val;
            else
                this.ResetOutOfRangeErrorText();
        }

        /// <summary>
        /// Only non-default settings are written, so the attribute names and default values must
        /// match those read in Load.
        /// </summary>
        internal override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("numericBox");
            this.SaveState(writer, PersistExcludeFlags.Text);

            // Minimum, Maximum and Increment use invariant formatting so that Load can parse them
            // whatever the current culture is. For example, 12.5 is written as "12.5" even where
            // the decimal separator is a comma.
            if (this.ShouldSerializeMinimum())
                writer.WriteAttributeString("minimum", this.Minimum.ToString(CultureInfo.InvariantCulture));
            
            if (this.ShouldSerializeMaximum())
                writer.WriteAttributeString("maximum", this.Maximum.ToString(CultureInfo.InvariantCulture));
            
            // A null value writes no attribute; Load treats the missing attribute as null.
            if (this.ShouldSerializeValue())
                writer.WriteAttributeString("value", this.Value.ToString(CultureInfo.InvariantCulture));
            
            if (this.ShouldSerializeIncrement())
                writer.WriteAttributeString("increment", this.Increment.ToString(CultureInfo.InvariantCulture));

            C1.Win.C1InputPanel.InputUtil.Write(writer, "format", this.Format, string.Empty);
            C1.Win.C1InputPanel.InputUtil.Write(writer, "decimalPlaces", this.DecimalPlaces, -1);
            C1.Win.C1InputPanel.InputUtil.Write(writer, "currencySymbol", this.CurrencySymbol, string.Empty);
            C1.Win.C1InputPanel.InputUtil.Write(writer, "positivePattern", this.PositivePattern, -1);
            C1.Win.C1InputPanel.InputUtil.Write(writer, "negativePattern", this.NegativePattern, -1);
            C1.Win.C1InputPanel.InputUtil.Write(writer, "showSpinButtons", this.ShowSpinButtons, true);
            C1.Win.C1InputPanel.InputUtil.Write(writer, "spinButtonPressDelay", this.SpinButtonPressDelay, 500);
            C1.Win.C1InputPanel.InputUtil.Write(writer, "spinButtonPressInterval", this.SpinButtonPressInterval, 150);
            C1.Win.C1InputPanel.InputUtil.Write(writer, "readOnly", this.ReadOnly, false);

            // Left is the default alignment and is left out, matching the fallback in Load.
            if (this.TextAlign != System.Windows.Forms.HorizontalAlignment.Left)
                writer.WriteAttributeString("textAlign", this.TextAlign.ToString());

            if (this.ShouldSerializeOutOfRangeErrorText())
                writer.WriteAttributeString("outOfRangeErrorText", this.OutOfRangeErrorText);

            writer.WriteEndElement();
        }

        #region Value, ValueIsNull - partial

        /// <summary>
        /// Gets or sets the current value of the component.
        /// </summary>
        [Bindable(true), C1Category("Data"), RefreshProperties(RefreshProperties.Repaint)]
        [C1Description("InputNumericBox.Value", "The current Decimal value in the component.")]
        public Decimal Value
        {
            get { return this.XInputNumericBox.Value; }
            set 
            {
                // The range check uses the Minimum and Maximum in effect at the moment of the
                // call, so limits must be set before a value that needs them.
                if (value < this.Minimum)
                    C1.Win.C1InputPanel.InputUtil.ConstraintGE(value, this.Minimum, "InputNumericBox.Value");

                if (value > this.Maximum)
                    C1.Win.C1InputPanel.InputUtil.ConstraintLE(value, this.Maximum, "InputNumericBox.Value");

                // The value is stored only after both range checks have run.
                this.XInputNumericBox.Value = value; 
            }
        }

        /// <summary>
        /// Returns a value indicating whether the Value property should be persisted.
        /// </summary>
        /// <returns>true if the value of the Value property is not empty; otherwise, false.</returns>
        protected bool ShouldSerializeValue()
        {
            return !this.ValueIsNull;
        }

        /// <summary>
        /// Resets the Value property to its default value.
        /// </summary>
        protected new void ResetValue()
        {
            // The default of Value is the null state, not zero.
            this.ValueIsNull = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether current value is null.
        /// </summary>
        /// <value>true if value is null and component displays as specified by expression; otherwise, false.</value>
        [C1Category("Data"), RefreshProperties(RefreshProperties.Repaint)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        [C1Description("InputNumericBox.ValueIsNull", "Indicates whether the current value is null.")]
        public bool ValueIsNull
        {
            get { return this.XInputNumericBox.ValueIsNull; }
            set { this.XInputNumericBox.ValueIsNull = value; }
        }

        /// <summary>
        /// Gets or sets the value bound to the component. Used when the component is data bound.
        /// </summary>
        public override object BoundValue
        {
            get
            {
                // A null value is reported as DBNull.Value so data sources receive a database null
                // instead of a number.
                if (!this.ValueIsNull) return this.Value;
                else return DBNull.Value;
            }
            set
            {
                // A null from the binding is treated as DBNull, so both forms of "no value"
                // compare equal in the check below.
                if (value == null)
                    value = DBNull.Value;

                // Setting the value only when it differs avoids a change, and its events, when the
                // binding pushes back the value the control already holds.
                if (!Object.Equals(this.BoundValue, value))
                {
                    if (value is Decimal)
                        this.SetSafeValue((Decimal)value);
                    else if (value is DBNull)
                        this.ValueIsNull = true;
                    else if (value is double)
                    {
                        double d = (double)value;
                        // 7.9E+28 lies just below Decimal.MaxValue (about 7.92E+28), so
                        // Convert.ToDecimal cannot overflow for values inside this window of
                        // either sign.
                        if (d > -7.9E+28 && d < 7.9E+28)
                            this.SetSafeValue(Convert.ToDecimal(d));
                        else if (this.XInputNumericBox.AllowOutOfRange())
                            this.Value = d < 0.0 ? Decimal.MinValue : Decimal.MaxValue;
                        else
                            this.ValueIsNull = true;
                    }
                    else if (value is float)
                    {
                        float f = (float)value;
                        // This is the same window as for double, written with float literals.
                        if (f > -7.9E+28F && f < 7.9E+28F)
                            this.SetSafeValue(Convert.ToDecimal(f));
                        else if (this.XInputNumericBox.AllowOutOfRange())
                            this.Value = f < 0.0 ? Decimal.MinValue : Decimal.MaxValue;
                        else
                            this.ValueIsNull = true;
                    }
                    else if (value is IConvertible)
                        this.SetSafeValue(((IConvertible)value).ToDecimal(CultureInfo.CurrentCulture));
                    else
                        this.ValueIsNull = true;
                }
            }
        }

        /// <summary>
        /// Binding goes through here so that a value outside Minimum..Maximum becomes null instead
        /// of reaching the checks in the Value setter. The exception is when the element allows
        /// out-of-range values.
        /// </summary>
        private void SetSafeValue(Decimal value)
        {
            if (this.XInputNumericBox.AllowOutOfRange() || value >= this.Minimum && value <= this.Maximum)
                this.Value = value;
            else
                this.ValueIsNull = true;
        }

        #endregion
        #region Minimum
        
        /// <summary>
        /// Gets or sets the minimum value accepted by the component.
        /// </summary>
        [C1Category("Behavior"), RefreshProperties(RefreshProperties.Repaint)]
        [C1Description("InputNumericBox.Minimum", "The minimum value accepted by the component.")]
        public Decimal Minimum
        {
            get { return this.XInputNumericBox.Minimum; }
            set { this.XInputNumericBox.Minimum = value; }
        }

        /// <summary>
        /// Returns a value indicating whether the Minimum property should be persisted.
        /// </summary>
        /// <returns>true if the value of the Minimum property is not the of default one; otherwise, false.</returns>
        protected bool ShouldSerializeMinimum()
        {
            // 0 is the default minimum; ResetMinimum and Load's fallback use the same number.
            return this.Minimum != 0;
        }

        /// <summary>
        /// Resets the Minimum property to its default value.
        /// </summary>
        protected void ResetMinimum()
        {
            this.Minimum = 0;
        }

        #endregion
        #region Maximum

        /// <summary>
        /// Gets or sets the maximum value accepted by the component.
        /// </summary>
        [C1Category("Behavior"), RefreshProperties(RefreshProperties.Repaint)]
        [C1Description("InputNumericBox.Maximum", "The maximum value accepted by the component.")]
        public Decimal Maximum
        {
            get { return this.XInputNumericBox.Maximum; }
            set { this.XInputNumericBox.Maximum = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the Maximum property should be persisted.
        /// </summary>
        /// <returns>True if the value of the Maximum property is not the default one, otherwise False.</returns>
        protected bool ShouldSerializeMaximum()
        {
            // 100 is the default maximum; ResetMaximum and Load's fallback use the same number.
            return this.Maximum != 100;
        }

        /// <summary>
        /// Resets the Maximum property to its default value.
        /// </summary>
        protected void ResetMaximum()
        {
            this.Maximum = 100;
        }

        #endregion
        #region Increment

        /// <summary>
        /// Gets or sets how much the Value property will change when the users presses the up and down keys.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("InputNumericBox.Increment", "The amount by which the Value property changes when the users presses the up and down keys.")]
        public Decimal Increment
        {
            get { return this.XInputNumericBox.Increment; }
            set { this.XInputNumericBox.Increment = value; }
        }

        /// <summary>
        /// Returns a value indicating whether the Increment property should be persisted.
        /// </summary>
        /// <returns>true if the value of the Increment property is not the default one; otherwise, false.</returns>
        protected bool ShouldSerializeIncrement()
        {
            // 1 is the default step; ResetIncrement and Load's fallback use the same number.
            return this.Increment != 1;
        }

        /// <summary>
        /// Resets the Increment property to its default value.
        /// </summary>
        protected void ResetIncrement()
        {
            this.Increment = 1;
        }

        #endregion
        #region NumberFormat
        
        /// <summary>
        /// Gets the NumberFormatInfo that determines how the value displayed in the component is formatted.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NumberFormatInfo NumberFormat
        {
            get { return this.XInputNumericBox.NumberFormat; }
        }

        #endregion
        #region Format, StandardFormat

        /// <summary>
        /// Gets or sets how the value in the component is displayed.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), C1Category("Format"), Localizable(true), DefaultValue("")]
        [C1Description("InputNumericBox.Format", "The format of the value dispalyed in the InputNumericBox.")]
        public string Format
        {
            get { return this.XInputNumericBox.Format; }
            set { this.XInputNumericBox.Format = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating one of the NumericBox.StandardFormats as the way the value in the component is displayed.
        /// </summary>
        [RefreshProperties(RefreshProperties.All), C1Category("Format")]
        [C1Description("InputNumericBox.StandardFormat", "Sets the standard numeric format.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InputNumberFormat StandardFormat
        {
            get
            {
                // Up to two trailing digits are treated as a precision specifier and removed
                // before the letter is matched. For example, "n2" becomes "n" and gives Number,
                // and "c10" becomes "c" and gives Currency. "n123" keeps four characters and gives
                // Custom.
                String format = this.Format;
                int len = format.Length;
                if (len == 3 && format[2] >= '0' && format[2] <= '9')
                {
                    format = format.Substring(0, 2);
                    len = 2;
                }
                if (len == 2 && format[1] >= '0' && format[1] <= '9')
                {
                    format = format.Substring(0, 1);
                    len = 1;
                }
                if (len < 2)
                {
                    // An empty format counts as General, which is why the setter writes
                    // String.Empty for General.
                    if (len == 0 || format == "g" || format == "G") return InputNumberFormat.General;
                    if (format == "c" || format == "C") return InputNumberFormat.Currency;
                    if (format == "d" || format == "D") return InputNumberFormat.Decimal;
                    if (format == "e" || format == "E") return InputNumberFormat.Scientific;
                    if (format == "f" || format == "F") return InputNumberFormat.FixedPoint;
                    if (format == "n" || format == "N") return InputNumberFormat.Number;
                    if (format == "p" || format == "P") return InputNumberFormat.Percent;
                    if (format == "X" || format == "x") return InputNumberFormat.Hexadecimal;
                }

                // Any other string, including a precision of more than two digits, is reported as
                // Custom.
                return InputNumberFormat.Custom;
            }

            set
            {
                // Choosing Custom matches none of the branches below, so Format stays unchanged.
                // Re-selecting the current standard format also leaves any precision such as "n2"
                // untouched.
                if (value != this.StandardFormat)
                {
                    // The number format is prepared before Format changes, so the new format is
                    // applied to fresh number settings.
                    this.XInputNumericBox.PrepareNumberFormat();

                    if (value == InputNumberFormat.Currency) this.Format = "c";
                    else if (value == InputNumberFormat.Decimal) this.Format = "d";
                    else if (value == InputNumberFormat.Scientific) this.Format = "e";
                    else if (value == InputNumberFormat.FixedPoint) this.Format = "f";
                    else if (value == InputNumberFormat.General) this.Format = String.Empty;
                    else if (value == InputNumberFormat.Number) this.Format = "n";
                    else if (value == InputNumberFormat.Percent) this.Format = "p";
                    else if (value == InputNumberFormat.Hexadecimal) this.Format = "X";
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the StandardFormat property should be persisted.
        /// </summary>
        /// <returns>False all the time.</returns>
        protected bool ShouldSerializeStandardFormat()
        {
            //when user set some standard format, then when the format is persisted, it is like:
            //format = "XXX" ... that is not what we want
            //so we just ignore it..
            return false;
        }


        #endregion
        #region DecimalPlaces, CurrencySymbol, PositivePattern, NegativePattern

        /// <summary>
        /// Gets or sets how many decimal places are displayed in the component.
        /// </summary>
        [DefaultValue(-1), Localizable(true), C1Category("Format")]
        [C1Description("InputNumericBox.DecimalPlaces", "The number of decimal places to display in the InputNumericBox.")]
        public int DecimalPlaces
        {
            get { return this.XInputNumericBox.DecimalPlaces; }
            set { this.XInputNumericBox.DecimalPlaces = value; }
        }

        /// <summary>
        /// Getr or sets the string to use as the currency symbol.
        /// </summary>
        [DefaultValue(""), Localizable(true), C1Category("Format")]
        [C1Description("InputNumericBox.CurrencySymbol", "The string to use as the currency symbol.")]
        public String CurrencySymbol
        {
            get { return this.XInputNumericBox.CurrencySymbol; }
            set { this.XInputNumericBox.CurrencySymbol = value; }
        }

        /// <summary>
        /// Gets or sets the format pattern for positive values.
        /// </summary>
        [DefaultValue(-1), Localizable(true), C1Category("Format"), TypeConverter(typeof(Design.PositivePatternConverter))]
        [C1Description("InputNumericBox.PositivePattern", "The format pattern for positive values. The meaning depends on the StandardFormat.")]
        public int PositivePattern
        {
            get { return this.XInputNumericBox.PositivePattern; }
            set { this.XInputNumericBox.PositivePattern = value; }
        }

        /// <summary>
        /// Gets or sets the format pattern for negative values.
        /// </summary>
        [DefaultValue(-1), Localizable(true), C1Category("Format"), TypeConverter(typeof(Design.NegativePatternConverter))]
        [C1Description("InputNumericBox.NegativePattern", "The format pattern for negative values. The meaning depends on the StandardFormat.")]
        public int NegativePattern
        {
            get { return this.XInputNumericBox.NegativePattern; }
            set { this.XInputNumericBox.NegativePattern = value; }
        }

        #endregion
        #region Text partial override

        /// <summary>
        /// Gets or sets the text associated with this component.
        /// </summary>
        [Browsable(false), Bindable(false), Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override String Text
        {
            get { return this.XInputNumericBox.Text; }
            set { this.XInputNumericBox.Text = value; }
        }

        #endregion
        #region ShowSpinButtons

        /// <summary>
        /// Gets or sets a value indicating whether the spin buttons should appear in the component.
        /// </summary>
        [DefaultValue(true), C1Category("Appearance")]
        [C1Description("InputNumericBox.ShowSpinButtons", "Indicates whether the spin buttons should appear in the InputNumericBox.")]
        public bool ShowSpinButtons
        {
            get { return this.XInputNumericBox.ShowSpinButtons; }
            set { this.XInputNumericBox.ShowSpinButtons = value; }
        }

        #endregion
        #region SpinButtonPressDelay

        /// <summary>
        /// Gets or sets the interval before the spin buttons start firing click events (if the users pressed and keeps pressed the mouse on a spin button), in milliseconds.
        /// </summary>
        [DefaultValue(500), C1Category("Behavior")]
        [C1Description("InputNumericBox.SpinButtonPressDelay", "The interval before the spin buttons start firing click events, in milliseconds.")]
        public int SpinButtonPressDelay
        {
            get { return this.XInputNumericBox.SpinButtonPressDelay; }
            set { this.XInputNumericBox.SpinButtonPressDelay = value; }
        }

        #endregion
        #region SpinButtonPressInterval

        /// <summary>
        /// Gets or sets the interval between clicks when the spin buttons are kept pressed, in milliseconds.
        /// </summary>
        [DefaultValue(150), C1Category("Behavior")]
        [C1Description("InputNumericBox.SpinButtonPressInterval", "The interval between clicks when the spin buttons are kept pressed, in milliseconds.")]
        public int SpinButtonPressInterval
        {
            get { return this.XInputNumericBox.SpinButtonPressInterval; }
            set { this.XInputNumericBox.SpinButtonPressInterval = value; }
        }

        #endregion
        #region OutOfRangeErrorText

        /// <summary>
        /// Gets or sets a value indicating the error message that appears if the entered value is 
        /// out of the allowable bounds. 
        /// The string should contain three placeholders for their substitution with formatted 
        /// Values calculated based on the current culture, as in the following example:
        /// "The value is out of the range: [{0}-{1}]."
        /// </summary>
        [Localizable(true), C1Category("Localization")]
        [C1Description("InputNumericBox.OutOfRangeErrorText", "Error message that appears if the entered value is out the allowable bounds.")]
        public String OutOfRangeErrorText
        {
            get { return this.XInputNumericBox.OutOfRangeErrorText; }
            // Null and any text that lacks one of {0}, {1} or {2} are ignored without an error,
            // and the previous message stays in place.
            set {
                // If there are not 3 string placeholders, don't accept the entry.
                if ((value != null) && 
                    (value.IndexOf("{0}") >= 0) && 
                    (value.IndexOf("{1}") >= 0) && 
                    (value.IndexOf("{2}") >= 0))
                {
                    this.XInputNumericBox.OutOfRangeErrorText = value; 
                }
            }
        }

        /// <summary>
        /// Returns a value indicating whether the OutOfRangeErrorText property should be persisted.
        /// </summary>
        /// <returns>true if the value of the OutOfRangeErrorText property is not the of default one; otherwise, false.</returns>
        protected bool ShouldSerializeOutOfRangeErrorText()
        {
            // The default is the localized OutOfRange string, so only a customized message is
            // persisted.
            return this.OutOfRangeErrorText != StaticStringsLoc.OutOfRange;
        }

        /// <summary>
        /// Resets the OutOfRangeErrorText property to its default value.
        /// </summary>
        protected void ResetOutOfRangeErrorText()
        {
            this.OutOfRangeErrorText = StaticStringsLoc.OutOfRange;
        }

        #endregion
        #region ReadOnly

        /// <summary>
        /// Gets or sets a value indicating whether the contents of the component can be changed.
        /// </summary>
        [DefaultValue(false), C1Category("Behavior")]
        [C1Description("InputNumericBox.ReadOnly", "Indicates whether the contents of the component can be changed.")]
        public bool ReadOnly
        {
            get { return this.XInputElement.ReadOnly; }
            set
            {
                // UpdateReadOnly runs only on a real change, so setting the same value again does
                // not touch the text box.
                if (this.XInputElement.ReadOnly != value)
                {
                    this.XInputElement.ReadOnly = value;
                    // The text box is updated through IsReadOnly rather than this property's own
                    // value.
                    this.UpdateReadOnly();
                }
            }
        }

        #endregion

        #region TextAlign

        /// <summary>
        /// Gets or sets how text is aligned in the InputNumericBox.
        /// </summary>
        [Localizable(true), C1Category("Appearance"), DefaultValue(System.Windows.Forms.HorizontalAlignment.Left)]
        [C1Description("InputNumericBox.TextAlign", "Gets or sets how text is aligned in the InputNumericBox.")]
        public System.Windows.Forms.HorizontalAlignment TextAlign
        {
            get { return this.XInputNumericBox.TextAlign; }
            set { this.XInputNumericBox.TextAlign = value; }
        }

        #endregion

        #region ContextMenu

        /// <summary>
        /// Gets or sets a shortcut menu for the control. 
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
        public ContextMenu ContextMenu
        {
            get { return this.TextBox.ContextMenu; }
            set { this.TextBox.ContextMenu = value; }
        }

        #endregion

        /// <summary>
        /// The contained control is the inner text box, the same one exposed by TextBox and used by
        /// ContextMenu.
        /// </summary>
        internal override Control ContainedControl
        {
            get 
            {
                return this.TextBox;
            }
        }

        /// <summary>
        /// Gets the TextBox portion of the InputNumericBox.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
        public TextBox TextBox
        {
            get { return this.XInputNumericBox.TextBox; }
        }

        internal override void RaiseTextChanged()
        {
            // Events are not raised once the component is disposed, because handlers could touch a
            // released text box.
            if (!this.IsDisposed)
                this.OnTextChanged(EventArgs.Empty);
        }

        #region xevents: ValueChanged,

        /// <summary>
        /// Occurs when the Value property changes.
        /// </summary>
        [C1Category("Action")]
        [C1Description("InputNumericBox.ValueChanged", "Fires when the Value property changes.")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (this.ValueChanged != null)
                this.ValueChanged(this, e);
        }

        internal void RaiseValueChanged()
        {
            if (!this.IsDisposed)
            {
                // ValueChanged fires before the text-changed notification, so ValueChanged
                // handlers see the new value first.
                this.OnValueChanged(EventArgs.Empty);
                this.RaiseTextChanged();
            }
        }

        #endregion
        #region xevents: PrepareNumberFormat,

        /// <summary>
        /// Occurs when the NumberFormat property is recreated.
        /// </summary>
        [C1Category("Format")]
        [C1Description("InputNumericBox.PrepareNumberFormat", "Fires when the NumberFormat property is recreated.")]
        public event PrepareNumberFormatEventHandler PrepareNumberFormat;

        /// <summary>
        /// Raises the PrepareNumberFormat event.
        /// </summary>
        /// <param name="e">A PrepareNumberFormatEventArgs that contains the event data.</param>
        protected virtual void OnPrepareNumberFormat(PrepareNumberFormatEventArgs e)
        {
            if (this.PrepareNumberFormat != null)
                this.PrepareNumberFormat(this, e);
        }

        internal void RaisePrepareNumberFormat()
        {
            // The event carries the current NumberFormat, so handlers can change it before it is
            // used.
            if (!this.IsDisposed)
                this.OnPrepareNumberFormat(new PrepareNumberFormatEventArgs(this.NumberFormat));
        }

        #endregion
        #region xevents: FormatChanged

        /// <summary>
        /// Occurs when the Format property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("InputNumericBox.FormatChanged", "Fires when the Format property changes.")]
        public event EventHandler FormatChanged;

        /// <summary>
        /// Raises the FormatChanged event.
        /// </summary>
        /// <param name="e">A EventArgs that contains the event data.</param>
        protected virtual void OnFormatChanged(EventArgs e)
        {
            if (this.FormatChanged != null)
                this.FormatChanged(this, e);
        }

        internal void RaiseFormatChanged()
        {
            if (!this.IsDisposed)
                this.OnFormatChanged(EventArgs.Empty);
        }

        #endregion
        #region xevents: SpinButtonClick,

        /// <summary>
        /// Occurs when the up/down buttons are clicked, before their built-in processing.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("InputNumericBox.SpinButtonClick", "Fires when the up/down buttons are clicked, before their built-in processing.")]
        public event SpinButtonClickEventHandler SpinButtonClick;

        /// <summary>
        /// Raises the SpinButtonClick event.
        /// </summary>
        /// <param name="e">A SpinButtonClickEventArgs that contains the event data.</param>
        protected virtual void OnSpinButtonClick(SpinButtonClickEventArgs e)
        {
            if (this.SpinButtonClick != null)
                this.SpinButtonClick(this, e);
        }

        /// <summary>
        /// The event is raised before the element's own spin handling, and not at all after
        /// disposal.
        /// </summary>
        internal void RaiseSpinButtonClick(SpinButtonClickEventArgs e)
        {
            if (!this.IsDisposed)
                this.OnSpinButtonClick(e);
        }

        #endregion

        /// <summary>
        /// Increases the value of the component.
        /// </summary>
        public void UpButton()
        {
            // The step happens only when InputUtil.CanClick allows it, so calling this in code
            // follows the same gate as a click.
            if (InputUtil.CanClick(this)) this.XInputNumericBox.PerformUpButtonClick();
        }

        /// <summary>
        /// Decreases the value of the component.
        /// </summary>
        public void DownButton()
        {
            // The same gate as UpButton applies before stepping down.
            if (InputUtil.CanClick(this)) this.XInputNumericBox.PerformDownButtonClick();
        }

        #region implementation overrides: GetItemType, DefaultWidth, DefaultHeight, DefaultElementWidth, NotSetVerticalAlign, XInputNumericBox

        internal override NewItemType GetItemType()
        {
            return NewItemType.InputNumericBox;
        }

        protected override int DefaultElementWidth
        {
            get
            {
                return 100;
            }
        }

        protected override int DefaultWidth
        {
            get { return 100; }
        }

        protected override InputContentAlignment NotSetVerticalAlign
        {
            get 
            { 
                return InputContentAlignment.Near; 
            }
        }

        /// <summary>
        /// The cast holds because CreateElement always creates an InputNumericBoxElement.
        /// </summary>
        private InputNumericBoxElement XInputNumericBox
        {
            get { return (InputNumericBoxElement)this.XInputElement; }
        }

        internal override void UpdateReadOnly()
        {
            this.XInputNumericBox.UpdateReadOnly(this.IsReadOnly);
        }
        #endregion
    }
}
