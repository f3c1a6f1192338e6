#region Using directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml;
using System.Drawing.Design;
using C1.Win.C1InputPanel.Localization;

#endregion

namespace C1.Win.C1InputPanel
{
	/// <summary>
	/// C1InputMaskedTextBox enables you to create input fields that provide support for literal characters, validation of 
	/// required input characters, and other input masking tasks. Text input mask validation at design time is supported.
	/// </summary>
	[DefaultEvent("TextChanged")]
	public class InputMaskedTextBox : InputComponent
	{
		#region Members

		/// <summary>
		/// Each event keeps its own delegate field, updated lock-free in the add and remove
		/// accessors below.
		/// </summary>
		private EventHandler _maskChanged;
		private EventHandler _isOverwriteModeChanged;

		private MaskInputRejectedEventHandler _maskInputRejected;

		private TypeValidationEventHandler _typeValidationCompleted;

		/// <summary>
		/// The element must exist before any property here is touched, since almost every property
		/// delegates to the MaskedTextBox it owns.
		/// </summary>
		internal override void CreateElement()
		{
			this.XInputElement = new XInputMaskedTextBoxElement(this);
			// Element width and overall width both start at 100, matching DefaultElementWidth and
			// DefaultWidth below.
			this.XInputElement.SetElementWidth(100);
			this.XInputElement.SetWidth(100);
		}

		// overrides of InputComponent

		internal override void Load(XmlNode node)
		{
			// Base properties are read first. Mask is set before PromptChar and the other mask
			// options, all of which act on the mask now in the MaskedTextBox.
			this.LoadState(node, PersistExcludeFlags.None);
			this.Mask = InputUtil.Read(node, "mask", string.Empty);
			string promptCharStr = InputUtil.Read(node, "promptChar", string.Empty);

			// Only the first character of the attribute is used. An empty or absent attribute
			// falls back to '_', the same default Save omits.
			if (promptCharStr.Length > 0)
			{
				this.PromptChar = promptCharStr[0];
			}
			else
			{
				this.PromptChar = '_';
			}

			this.AllowPromptAsInput = InputUtil.Read(node, "allowPromptAsInput", true);
			this.HidePromptOnLeave = InputUtil.Read(node, "hidePromptOnLeave", false);
			this.AsciiOnly = InputUtil.Read(node, "asciiOnly", false);
			// Under Mono, AllowPromptAsInput and AsciiOnly give the MaskedTextBox a new mask
			// provider with the reset options at their defaults, so those are read after them.
			this.ResetOnPrompt = InputUtil.Read(node, "resetOnPrompt", true);
			this.ResetOnSpace = InputUtil.Read(node, "resetOnSpace", true);
			this.BeepOnError = InputUtil.Read(node, "beepOnError", false);

			string insertKeyModeStr = InputUtil.Read(node, "insertKeyMode", string.Empty);

			if (insertKeyModeStr.Length > 0)
			{
				// Enum.Parse is case-sensitive here and throws on a name that is not an
				// InsertKeyMode member, so a hand-edited or foreign layout can make Load fail
				// partway through.
				this.InsertKeyMode = (InsertKeyMode)Enum.Parse(typeof(InsertKeyMode), insertKeyModeStr);
			}
			else
			{
				this.InsertKeyMode = InsertKeyMode.Default;
			}

			// SkipLiterals defaults to true when absent, the same default Save uses, so a layout
			// without the attribute keeps literals skipped.
			this.SkipLiterals = InputUtil.Read(node, "skipLiterals", true);

			string cutCopyMaskFormatStr = InputUtil.Read(node, "cutCopyMaskFormat", string.Empty);

			if (cutCopyMaskFormatStr.Length > 0)
			{
				this.CutCopyMaskFormat = (MaskFormat)Enum.Parse(typeof(MaskFormat), cutCopyMaskFormatStr);
			}
			else
			{
				this.CutCopyMaskFormat = MaskFormat.IncludeLiterals;
			}

			string textMaskFormatStr = InputUtil.Read(node, "textMaskFormat", string.Empty);

			if (textMaskFormatStr.Length > 0)
			{
				this.TextMaskFormat = (MaskFormat)Enum.Parse(typeof(MaskFormat), textMaskFormatStr);
			}
			else
			{
				this.TextMaskFormat = MaskFormat.IncludeLiterals;
			}

			// ReadOnly is applied after the mask settings. Its setter only pushes a change to the
			// element when the value actually differs.
			this.ReadOnly = InputUtil.Read(node, "readOnly", false);

			string textAlignStr = InputUtil.Read(node, "textAlign", string.Empty);
			if (textAlignStr.Length > 0)
			{
				this.TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), textAlignStr);
			}
			else
			{
				this.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			}
		}

		internal override void Save(XmlWriter writer)
		{
			// The element name here must match the one the layout reader maps to this component
			// type.
			writer.WriteStartElement("maskedTextBox");
			this.SaveState(writer, PersistExcludeFlags.None);
			InputUtil.Write(writer, "mask", this.Mask, string.Empty);

			// Attributes that equal their default are not written, and Load restores the same
			// defaults when an attribute is absent. The default on each side must stay the same,
			// or a saved layout will reload with different settings.
			if (this.PromptChar != '_')
			{
				writer.WriteAttributeString("promptChar", this.PromptChar.ToString());
			}

			InputUtil.Write(writer, "resetOnPrompt", this.ResetOnPrompt, true);
			InputUtil.Write(writer, "resetOnSpace", this.ResetOnSpace, true);
			InputUtil.Write(writer, "allowPromptAsInput", this.AllowPromptAsInput, true);
			InputUtil.Write(writer, "hidePromptOnLeave", this.HidePromptOnLeave, false);
			InputUtil.Write(writer, "asciiOnly", this.AsciiOnly, false);
			InputUtil.Write(writer, "beepOnError", this.BeepOnError, false);

			if (this.InsertKeyMode != InsertKeyMode.Default)
			{
				writer.WriteAttributeString("insertKeyMode", this.InsertKeyMode.ToString());
			}

			InputUtil.Write(writer, "skipLiterals", this.SkipLiterals, true);

			if (this.CutCopyMaskFormat != MaskFormat.IncludeLiterals)
			{
				writer.WriteAttributeString("cutCopyMaskFormat", this.CutCopyMaskFormat.ToString());
			}

			if (this.TextMaskFormat != MaskFormat.IncludeLiterals)
			{
				writer.WriteAttributeString("textMaskFormat", this.TextMaskFormat.ToString());
			}

			InputUtil.Write(writer, "readOnly", this.ReadOnly, false);

			if (this.TextAlign != System.Windows.Forms.HorizontalAlignment.Left)
			{
				writer.WriteAttributeString("textAlign", this.TextAlign.ToString());
			}

			writer.WriteEndElement();
		}

		#endregion

		#region Properties

		// my own binded properties to MaskedTextBox

		/// <summary>
		/// Gets or sets a value indicating whether the prompt character is valid input characters.
		/// </summary>
		/// <remarks>
		/// If the AllowPromptAsInput property is true (default), when the prompt character is part of the input
		/// it becomes part of the Text property. You can use this property to retrieve user input data. To set the
		/// value of the member, use the Text property.
		/// </remarks>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.AllowPromptAsInput", "Indicates whether the prompt character is valid as input."),
		DefaultValue(true)
		]
		public bool AllowPromptAsInput
		{
			get
			{
				return this.MaskedTextBox.AllowPromptAsInput;
			}
			set
			{
				this.MaskedTextBox.AllowPromptAsInput = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether ASCII only characters are accepted as input.
		/// </summary>
		/// <remarks>
		/// This property is useful when you are working with an input masked text box. You can use this property 
		/// to retrieve user input data. To set the value of the member, use the Text property.
		/// </remarks>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.AsciiOnly", "Indicates whether only ASCII characters are accepted as valid input."),
		DefaultValue(false),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public bool AsciiOnly
		{
			get
			{
				return this.MaskedTextBox.AsciiOnly;
			}
			set
			{
				this.MaskedTextBox.AsciiOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the masked text box will beep when an invalid character is 
		/// typed.
		/// </summary>
		/// <remarks>
		/// This property is useful when you are working with an input masked text box. You can use this property 
		/// to retrieve user input data. To set the value of the member, use the Text property.
		/// </remarks>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.BeepOnError", "Indicates whether the masked text box will beep when an invalid character is typed."),
		DefaultValue(false)
		]
		public bool BeepOnError
		{
			get
			{
				return this.MaskedTextBox.BeepOnError;
			}
			set
			{
				this.MaskedTextBox.BeepOnError = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether literal characters and/or prompt characters are included when copying to the clipboard.
		/// </summary>
		/// <remarks>
		/// This property affects the text in the clipboard when using the Cut and Copy methods of the input masked 
		/// text box. You can use this property to specify whether to copy the literals from the input masked text box.
		/// </remarks>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.CutCopyMaskFormat", "Indicates whether the text to be copied to the clipboard includes literals and/or prompt characters."),
		DefaultValue(MaskFormat.IncludeLiterals),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public MaskFormat CutCopyMaskFormat
		{
			get
			{
				return this.MaskedTextBox.CutCopyMaskFormat;
			}
			set
			{
				this.MaskedTextBox.CutCopyMaskFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether prompt characters in the input mask are hidden when control loses focus.
		/// </summary>
		/// <remarks>
		/// The Value of the InputMaskedTextBox will still contain any prompts; only the display portion of the mask is modified when the InputMaskedTextBox loses focus.
		/// </remarks>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.HidePromptOnLeave", "Indicates whether the prompt characters in the input mask are hidden when the masked text box loses focus."),
		DefaultValue(false),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public bool HidePromptOnLeave
		{
			get
			{
				return this.MaskedTextBox.HidePromptOnLeave;
			}
			set
			{
				this.MaskedTextBox.HidePromptOnLeave = value;
			}
		}

		/// <summary>
		/// Gets or sets a value determining the text insertion mode of the masked text box.
		/// </summary>
		/// <remarks>
		/// This property is useful when you are working with an input masked text box. You can use this property 
		/// to determine the text insertion mode.
		/// </remarks>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.InsertKeyMode", "The text insertion mode of the masked text box."),
		DefaultValue(InsertKeyMode.Default)
		]
		public InsertKeyMode InsertKeyMode
		{
			get
			{
				return this.MaskedTextBox.InsertKeyMode;
			}
			set
			{
				this.MaskedTextBox.InsertKeyMode = value;
			}
		}

		/// <summary>
		/// Gets or sets the input mask to use at run time.
		/// </summary>
		/// <remarks>
		/// This property is useful when you are working with an input masked text box. You can use this property 
		/// to retrieve user input data. To set the value of the member, use the Text property.
		/// </remarks>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.Mask", "The input mask to use at run time."),
		DefaultValue(""),
		Localizable(true),
		Editor("C1.Win.C1InputPanel.Design.InputMaskPropertyEditor, C1.Win.C1InputPanel.4.Design, Version=4.0.20142.181", typeof(UITypeEditor))
		]
		public string Mask
		{
			get
			{
				return this.MaskedTextBox.Mask;
			}
			set
			{
				this.MaskedTextBox.Mask = value;
			}
		}

		/// <summary>
		/// Gets or sets the prompt character.
		/// </summary>
		/// <remarks>
		/// The prompt character is contained in the mask in the Mask property.
		/// </remarks>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.PromptChar", "The character used to represent the absence of user input in InputMaskedTextBox."),
		DefaultValue('_'),
		Localizable(true)
		]
		public char PromptChar
		{
			get
			{
				return this.MaskedTextBox.PromptChar;
			}
			set
			{
				this.MaskedTextBox.PromptChar = value;
			}
		}

		/// <summary>
		/// Indicates whether the contents of the component can be changed.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.ReadOnly", "Indicates whether the contents of the component can be changed."),
		DefaultValue(false)
		]
		public bool ReadOnly
		{
			get
			{
				return this.XInputElement.ReadOnly;
			}
			set 
			{
				// Only a real change reaches the element and re-applies read-only state, so
				// setting the same value repeatedly does no work.
				if (this.XInputElement.ReadOnly != value)
				{
					this.XInputElement.ReadOnly = value;
					// Applies IsReadOnly, not the value just set. The effective state may also
					// depend on inherited read-only settings.
					UpdateReadOnly();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value determining how a prompt input character should be handled.
		/// </summary>
		/// <remarks>
		/// The prompt character is contained in the mask in the Mask property.
		/// </remarks>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.ResetOnPrompt", "Indicates whether the contents of the component can be changed."),
		DefaultValue(true)
		]
		public bool ResetOnPrompt
		{
			get
			{
				return this.MaskedTextBox.ResetOnPrompt;
			}
			set
			{
				this.MaskedTextBox.ResetOnPrompt = value;
			}
		}

		/// <summary>
		/// Gets or sets a value determining how a space input character should be handled.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.ResetOnSpace", "Gets or sets a value that determines how a space input character should be handled."),
		DefaultValue(true)
		]
		public bool ResetOnSpace
		{
			get
			{
				return this.MaskedTextBox.ResetOnSpace;
			}
			set
			{
				this.MaskedTextBox.ResetOnSpace = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether literals in the input mask should be exposed to the user as editable. 
		/// If this property is set to false, the user will not be able to erase and retype a literal character.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.SkipLiterals", "Indicates whether the user is allowed to reenter literal values."),
		DefaultValue(true)
		]
		public bool SkipLiterals
		{
			get
			{
				return this.MaskedTextBox.SkipLiterals;
			}
			set
			{
				this.MaskedTextBox.SkipLiterals = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of component.
		/// </summary>
		/// <remarks>
		/// The Text property contains the contents of the control. If the TextMaskFormat is set to ExcludePromptAndLiterals, the Text property returns only the user entered data.
		/// If the TextMaskFormat is set to IncludePromptAndLiterals the Text property returns all elements. For example, the Text property returns "(555) 010-0123" if the Mask specified is "(999) 000-0000" 
		/// and the user entered data is "5550100123".
		/// </remarks>
		[
		Editor("C1.Win.C1InputPanel.Design.InputMaskedTextEditor, C1.Win.C1InputPanel.4.Design, Version=4.0.20142.181", typeof(UITypeEditor))
		]
		public override string Text
		{
			get
			{
				return MaskedTextBox.Text;
			}

			set
			{
				// Null is stored as an empty string, so the getter never reflects a null
				// assignment.
				if (value == null)
				{
					value = string.Empty;
				}

				// Writes go through the element, while reads come straight from the MaskedTextBox.
				// The getter's format depends on TextMaskFormat. For example, mask "(999)
				// 000-0000" with input "5550100123" reads back as "(555) 010-0123" under
				// IncludeLiterals.
				this.XInputMaskedTextBox.SetText(value);
			}
		}

		/// <summary>
		/// Indicates whether the string returned from the Text property includes literals and/or prompt characters.
		/// </summary>
		/// <remarks>
		/// The Text property contains the contents of the control. If the TextMaskFormat is set to ExcludePromptAndLiterals, the Text property returns only the user entered data.
		/// If the TextMaskFormat is set to IncludeLiterals and IncludePrompt the Text property returns all elements. For example, the Text property returns "(555) 010-0123" if the Mask specified is "(999) 000-0000" 
		/// and the user entered data is "5550100123".
		/// </remarks>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.TextMaskFormat", "Indicates whether the string returned from the Text property includes literals and/or prompt characters."),
		DefaultValue(MaskFormat.IncludeLiterals),
		RefreshProperties(RefreshProperties.Repaint)
		]
		public MaskFormat TextMaskFormat
		{
			get
			{
				return this.MaskedTextBox.TextMaskFormat;
			}
			set
			{
				this.MaskedTextBox.TextMaskFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets how text is aligned in the InputMaskedTextBox.
		/// </summary>
		[
		C1Category("Appearance"),
		C1Description("InputMaskedTextBox.TextAlign", "Gets or sets how text is aligned in the InputMaskedTextBox."),
		DefaultValue(System.Windows.Forms.HorizontalAlignment.Left),
		Localizable(true)
		]
		public HorizontalAlignment TextAlign
		{
			get
			{
				return this.XInputMaskedTextBox.GetTextAlign();
			}

			set
			{
				this.XInputMaskedTextBox.SetTextAlign(value);
			}
		}

		/// <summary>
		/// Gets a string representing the current, formatted value of the control.
		/// </summary>
		/// <remarks>
		/// Unlike the Text property, whose content depends on TextMaskFormat, the Content property always returns the content without prompts and literals.
		/// </remarks>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public string Content
		{
			get
			{
				// ToString(false, false) excludes both prompts and literals. For the example above
				// this gives "5550100123" whatever TextMaskFormat is.
				return this.MaskedTextProvider.ToString(false, false);
			}
		}

		/// <summary>
		/// Gets or sets the ContextMenu object associated with the control.
		/// </summary>
		/// <remarks>
		/// InputMaskedTextBox encapsulates some standard windows forms masked text box. To get access to the
		/// windows forms masked textbox, use MaskedTextBox property.
		/// </remarks>
		[
		EditorBrowsable(EditorBrowsableState.Advanced),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public ContextMenu ContextMenu
		{
			get
			{
				return this.MaskedTextBox.ContextMenu;
			}
			set
			{
				this.MaskedTextBox.ContextMenu = value;
			}
		}

		/// <summary>
		/// Indicates whether the input masked text box is in overwrite mode.
		/// </summary>
		/// <remarks>
		/// This property is useful when you are working with an input masked text box. You can use this property 
		/// to determine text insertion mode.
		/// </remarks>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool IsOverwriteMode
		{
			get
			{
				return this.MaskedTextBox.IsOverwriteMode;
			}
		}

		/// <summary>
		/// Indicates whether all the required inputs have been entered into the masked input text box.
		/// </summary>
		/// <remarks>
		/// This property is useful when you are working with an input masked text box. You can use this property 
		/// to determine when all the required user data have been entered.
		/// </remarks>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool MaskCompleted
		{
			get
			{
				return this.MaskedTextBox.MaskCompleted;
			}
		}

		/// <summary>
		/// Indicates whether all required and optional inputs have been entered into the masked input text box.
		/// </summary>
		/// <remarks>
		/// This property is useful when you are working with an input masked text box. You can use this property 
		/// to determine when all the required and optional user data have been entered.
		/// </remarks>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool MaskFull
		{
			get
			{
				return this.MaskedTextBox.MaskFull;
			}
		}

		/// <summary>
		/// Gets the underlying MaskedTextBox.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		EditorBrowsable(EditorBrowsableState.Advanced)
		]
		public MaskedTextBox MaskedTextBox
		{
			get
			{
				return this.XInputMaskedTextBox.GetMaskedTextBox();
			}
		}

		/// <summary>
		/// Gets the MaskedTextProvider used by the InputMaskedTextBox.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		EditorBrowsable(EditorBrowsableState.Advanced)
		]
		public MaskedTextProvider MaskedTextProvider
		{
			get
			{
				return this.MaskedTextBox.MaskedTextProvider;
			}
		}

		/// <summary>
		/// Gets or sets the output type to use when ValidateText is called.
		/// </summary>
		[
		Browsable(false),
		DefaultValue(null)
		]
		public Type ValidatingType
		{
			get
			{
				return this.MaskedTextBox.ValidatingType;
			}
			set
			{
				this.MaskedTextBox.ValidatingType = value;
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the value of the Mask property changes.
		/// </summary>
		[
		C1Category("PropertyChanged", "Property Changed"),
		C1Description("InputMaskedTextBox.MaskChanged", "Fires when the value of the Mask property changes.")
		]
		public event EventHandler MaskChanged
		{
			add
			{
				EventHandler old;

				do
				{
					old = this._maskChanged;
					EventHandler val = (EventHandler)Delegate.Combine(old, value);
#pragma warning disable 420
                    // Lock-free subscribe: retry until no other thread has replaced the handler
                    // list between the read and the swap. Delegate.Combine builds a new delegate
                    // rather than changing the old one, so the compare-and-swap either installs
                    // the whole new list or fails and loops. A plain += here could lose a handler
                    // added concurrently by another thread.
                    if (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._maskChanged, val, old) != old)
    					continue;
                    break;
#pragma warning restore 420

				} while (true);
			}
			remove
			{
				EventHandler old;

				do
				{
					old = this._maskChanged;
					EventHandler val = (EventHandler)Delegate.Remove(old, value);
#pragma warning disable 420
                    // Same retry loop as subscribe; Delegate.Remove with a handler that is not in
                    // the list returns the list unchanged, so removing an unknown handler is
                    // harmless.
                    if (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._maskChanged, val, old) != old)
    					continue;
                    break;
#pragma warning restore 420

				} while (true);
			}
		}

		/// <summary>
		/// Raises the MaskChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnMaskChanged(EventArgs e)
		{
			// The field is read twice, once for the null check and once for the call. A concurrent
			// removal of the last handler between the two reads would make the call throw.
			if (this._maskChanged != null)
			{
				this._maskChanged(this, e);
			}
		}

		// call OnMaskChanged only if the component is not being disposed.
		internal void RaiseMaskChanged(EventArgs e)
		{
			// Events from the element can still arrive while the component is being torn down;
			// they are dropped here rather than reaching handlers on a disposed object.
			if(!this.IsDisposed)
			{
				this.OnMaskChanged(e);
			}
		}

		/// <summary>
		/// Occurs when the input/overtype mode has changed.
		/// </summary>
		[
		C1Category("PropertyChanged", "Property Changed"),
		C1Description("InputMaskedTextBox.IsOverwriteModeChanged", "Fires after the insert mode has changed.")
		]
		public event EventHandler IsOverwriteModeChanged
		{
			add
			{
				EventHandler old;

				do
				{
					old = this._isOverwriteModeChanged;
					EventHandler val = (EventHandler)Delegate.Combine(old, value);
#pragma warning disable 420
                    if (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._isOverwriteModeChanged, val, old) != old)
    					continue;
                    break;
#pragma warning restore 420

				} while (true);
			}
			remove
			{
				EventHandler old;

				do
				{
					old = this._isOverwriteModeChanged;
					EventHandler val = (EventHandler)Delegate.Remove(old, value);
#pragma warning disable 420
                    if (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this._isOverwriteModeChanged, val, old) != old)
    					continue;
                    break;
#pragma warning restore 420

				} while (true);
			}
		}

		/// <summary>
		/// Raises the IsOverwriteModeChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnIsOverwriteModeChanged(EventArgs e)
		{
			if (this._isOverwriteModeChanged != null)
			{
				this._isOverwriteModeChanged(this, e);
			}
		}

		// call OnIsOverwriteModeChanged only if the component is not being disposed.
		internal void RaiseIsOverwriteModeChanged(EventArgs e)
		{
			if(!this.IsDisposed)
			{
				this.OnIsOverwriteModeChanged(e);
			}
		}

		/// <summary>
		/// Occurs when the input or text supplied does not comply with the mask set in the Mask property.
		/// </summary>
		[
		C1Category("Behavior"),
		C1Description("InputMaskedTextBox.MaskInputRejected", "Occurs when the input character or text does not comply with the mask specification.")
		]
		public event MaskInputRejectedEventHandler MaskInputRejected
		{
			add
			{
				MaskInputRejectedEventHandler old;

				do
				{
					old = this._maskInputRejected;
					MaskInputRejectedEventHandler val = (MaskInputRejectedEventHandler)Delegate.Combine(old, value);
#pragma warning disable 420
                    if (System.Threading.Interlocked.CompareExchange<MaskInputRejectedEventHandler>(ref this._maskInputRejected, val, old) != old)
    					continue;
                    break;
#pragma warning restore 420

				} while (true);
			}
			remove
			{
				MaskInputRejectedEventHandler old;

				do
				{
					old = this._maskInputRejected;
					MaskInputRejectedEventHandler val = (MaskInputRejectedEventHandler)Delegate.Remove(old, value);
#pragma warning disable 420
                    if (System.Threading.Interlocked.CompareExchange<MaskInputRejectedEventHandler>(ref this._maskInputRejected, val, old) != old)
    					continue;
                    break;
#pragma warning restore 420

				} while (true);
			}
		}

		/// <summary>
		/// Raises the MaskInputRejected event.
		/// </summary>
		/// <param name="e">A MaskInputRejectedEventArgs that contains the event data.</param>
		protected virtual void OnMaskInputRejected(MaskInputRejectedEventArgs e)
		{
			if (this._maskInputRejected != null)
			{
				this._maskInputRejected(this, e);
			}
		}

		/// <summary>
		/// Raises the MaskInputRejected event.
		/// This method is invoked only if the component is not being disposed.
		/// </summary>
		internal void RaiseMaskInputRejected(MaskInputRejectedEventArgs e)
		{
			if(!this.IsDisposed)
			{
				this.OnMaskInputRejected(e);
			}
		}

		/// <summary>
		/// Occurs when the text in InputMaskedTextBox has been parsed using the ValidatingType property.
		/// </summary>
		[
		C1Category("Focus"),
		C1Description("InputMaskedTextBox.TypeValidationCompleted", "Fires when InputMaskedTextBox has finished parsing the current value using the ValidatingType property.")
		]
		public event TypeValidationEventHandler TypeValidationCompleted
		{
			add
			{
				TypeValidationEventHandler old;

				do
				{
					old = this._typeValidationCompleted;
					TypeValidationEventHandler val = (TypeValidationEventHandler)Delegate.Combine(old, value);
#pragma warning disable 420
                    if (System.Threading.Interlocked.CompareExchange<TypeValidationEventHandler>(ref this._typeValidationCompleted, val, old) != old)
    					continue;
                    break;
#pragma warning restore 420

				} while (true);
			}
			remove
			{
				TypeValidationEventHandler old;

				do
				{
					old = this._typeValidationCompleted;
					TypeValidationEventHandler val = (TypeValidationEventHandler)Delegate.Remove(old, value);
#pragma warning disable 420
                    if (System.Threading.Interlocked.CompareExchange<TypeValidationEventHandler>(ref this._typeValidationCompleted, val, old) != old)
    					continue;
                    break;
#pragma warning restore 420

				} while (true);
			}
		}

		/// <summary>
		/// Raises the TypeValidationCompleted event.
		/// </summary>
		/// <param name="e">A TypeValidationEventArgs which contains the event data.</param>
		protected virtual void OnTypeValidationCompleted(TypeValidationEventArgs e)
		{
			if (this._typeValidationCompleted != null)
			{
				this._typeValidationCompleted(this, e);
			}
		}

		// call OnTypeValidationCompleted only if the component is not being disposed
		internal void RaiseTypeValidationCompleted(TypeValidationEventArgs e)
		{
			if(!this.IsDisposed)
			{
				this.OnTypeValidationCompleted(e);
			}
		}

		#endregion

		/// <summary>
		/// Validates the text in the MaskedTextProvider.
		/// </summary>
		public object ValidateText()
		{
			// Returns the text converted to ValidatingType. It also raises TypeValidationCompleted
			// through the underlying MaskedTextBox.
			return this.MaskedTextBox.ValidateText();
		}

		internal override NewItemType GetItemType()
		{
			return NewItemType.InputMaskedTextBox;
		}

		#region Overriden properties

		/// <summary>
		/// Must agree with the width set in CreateElement, or designer defaults and the actual
		/// initial width diverge.
		/// </summary>
		protected override int DefaultElementWidth
		{
			get
			{
				return 100;
			}
		}

		protected override int DefaultWidth
		{
			get
			{
				return 100;
			}
		}

		protected override InputContentAlignment NotSetVerticalAlign
		{
			get
			{
				return InputContentAlignment.Near;
			}
		}

		internal override Control ContainedControl
		{
			get
			{
				return this.MaskedTextBox;
			}
		}

		#endregion

		internal override void UpdateReadOnly()
		{
			this.XInputMaskedTextBox.ApplyReadOnly(this.IsReadOnly);
		}

		private XInputMaskedTextBoxElement XInputMaskedTextBox
		{
			get
			{
				// This cast holds only because CreateElement always assigns an
				// XInputMaskedTextBoxElement.
				return (XInputMaskedTextBoxElement)this.XInputElement;
			}
		}
	}
}
