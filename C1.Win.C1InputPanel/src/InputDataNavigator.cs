using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.Drawing;
using System.Drawing.Design;
using C1.Win.C1InputPanel.Localization;
using DrawingImage = System.Drawing.Image;

namespace C1.Win.C1InputPanel
{
	#region InputDataNavigator
	/// <summary>
	/// Navigates the records of a data source bound to the input panel.
	/// </summary>
	[DefaultEvent("ButtonClick")]
	public class InputDataNavigator : InputComponent
	{
		/// <summary>
		/// Initializes a new instance of the InputDataNavigator class.
		/// </summary>
		public InputDataNavigator()
			: base()
		{
		}
		#region NavigatorElement

		/// <summary>
		/// The field is assigned directly because the CountLabelFormat setter calls UpdateLabel on
		/// the element, which does not exist until the next line.
		/// </summary>
		internal override void CreateElement()
		{
			m_countLabelFormat = DefaultCountLabelFormat;
			XInputElement = new NavigatorElement(this);
			// PositionWidth forwards to the element, so it can only be set after the element is
			// created. The value 50 matches the DefaultValue attribute and the Load default.
			PositionWidth = 50;
		}
		#endregion

		#region GenericProperties

		internal override void InitializeNewItem(InputComponentCollection collection)
		{
			// The resource holds 11 button images. Index i of 11 selects the image for each
			// button, in the same order as the calls below. Changing the image count or order
			// means updating every index.
			Image img = InputUtil.GetImageFromResource("NavigatorImages.png");
			MoveFirstImage = InputUtil.ExtractImageH(img, 0, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.MoveFirst, Strings.Misc.MoveFirst);
			MovePreviousImage = InputUtil.ExtractImageH(img, 1, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.MovePrevious, Strings.Misc.MovePrevious);
			MoveNextImage = InputUtil.ExtractImageH(img, 2, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.MoveNext, Strings.Misc.MoveNext);
			MoveLastImage = InputUtil.ExtractImageH(img, 3, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.MoveLast, Strings.Misc.MoveLast);
			AddNewImage = InputUtil.ExtractImageH(img, 4, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.AddNew, Strings.Misc.AddNew);
			DeleteImage = InputUtil.ExtractImageH(img, 5, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.Delete, Strings.Misc.Delete);
			EditImage = InputUtil.ExtractImageH(img, 6, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.Edit, Strings.Misc.Edit);
			ApplyImage = InputUtil.ExtractImageH(img, 7, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.Apply, Strings.Misc.ApplyChanges);
			CancelImage = InputUtil.ExtractImageH(img, 8, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.Cancel, Strings.Misc.CancelChanges);
			SaveImage = InputUtil.ExtractImageH(img, 9, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.Save, Strings.Misc.SaveData);
			ReloadImage = InputUtil.ExtractImageH(img, 10, 11);
			XInputDataNavigator.SetToolTip(InputNavigatorButton.Reload, Strings.Misc.ReloadData);
			// Both values are in milliseconds and must stay equal to the DefaultValue attributes
			// and the Load and Save defaults (500 and 150).
			MoveButtonPressDelay = 500;
			MoveButtonPressInterval = 150;
		}

		/// <summary>
		/// A new binding context can return a different CurrencyManager for the same source, so the
		/// manager is looked up again.
		/// </summary>
		internal override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			UpdateCurrencyManager();
		}

		internal override void UpdateDataSource(object dataSource, object prevDataSource)
		{
			// The navigator follows the panel's data source only while it was bound to the
			// previous panel source. A source set directly on the navigator is kept. The current
			// DataMember is carried over to the new source.
			if (contextbindingsource == prevDataSource)
				SetDataBinding(dataSource, m_dataMember);
			base.UpdateDataSource(dataSource, prevDataSource);
		}

		CurrencyManager currencyManager;
		object contextbindingsource;
		string m_dataMember = string.Empty;

		void UpdateCurrencyManager()
		{
			C1InputPanel panel = InputPanel;
			CurrencyManager newCurrencyManager = null;

			// A CurrencyManager is looked up only at run time, outside design mode and after
			// initialization. Otherwise currencyManager becomes null and Position reports -1.
			if(this.contextbindingsource != null && panel != null && !panel.InDesignMode && !panel.Initializing)
			{
				BindingContext ctx = panel.BindingContext;
				if(ctx != null)
					newCurrencyManager = ctx[contextbindingsource, m_dataMember] as CurrencyManager;
			}

			// Handlers are moved only when the manager actually changes, so repeated calls never
			// subscribe twice.
			if(newCurrencyManager != currencyManager)
			{
				// subscribe / unsubscribe
				if(currencyManager != null)
				{
					// Detach from the old manager before replacing it. Otherwise the old list
					// would keep driving this navigator.
					currencyManager.PositionChanged -= new EventHandler(this.ListMgr_PositionChanged);
					currencyManager.ListChanged -= new ListChangedEventHandler(this.ListMgr_ListChanged);
				}

				currencyManager = newCurrencyManager;

				if(newCurrencyManager != null)
				{
					currencyManager.PositionChanged += new EventHandler(this.ListMgr_PositionChanged);
					currencyManager.ListChanged += new ListChangedEventHandler(this.ListMgr_ListChanged);
				}

				// The display is refreshed even when the new manager is null, so the buttons,
				// position and count show the unbound state.
				XInputDataNavigator.UpdateNavigator();
				XInputDataNavigator.UpdatePosition();
				XInputDataNavigator.UpdateLabel();
			}
		}

		/// <summary>
		/// A position change leaves the record count as it is, so the count label is not refreshed
		/// here. PositionChanged is raised only after the display is updated.
		/// </summary>
		void ListMgr_PositionChanged(object sender, EventArgs e)
		{
			XInputDataNavigator.UpdateNavigator();
			XInputDataNavigator.UpdatePosition();
			FirePositionChanged();
		}

		void ListMgr_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Only a Reset refreshes the position box. Other list changes update just the button
			// states and the count label.
			if (e.ListChangedType == ListChangedType.Reset)
				XInputDataNavigator.UpdatePosition();
			XInputDataNavigator.UpdateNavigator();
			XInputDataNavigator.UpdateLabel();
		}

		/// <summary>
		/// Every attribute missing from the node falls back to the same default that Save omits.
		/// Keep the defaults here, in Save and in the DefaultValue attributes identical, or
		/// settings will not round-trip.
		/// </summary>
		internal override void Load(XmlNode node)
		{
			LoadState(node, PersistExcludeFlags.Text | PersistExcludeFlags.DisableOnNoData);

			string val = InputUtil.Read(node, "navigatorItems", string.Empty);
			if (val.Length > 0)
			{
				TypeConverter conv = TypeDescriptor.GetConverter(typeof(InputNavigatorItems));
				// The flags value is converted with the invariant culture so a combined value
				// written by Save parses back the same way on any machine.
				NavigatorItems = (InputNavigatorItems)conv.ConvertFromString(null, CultureInfo.InvariantCulture, val);
			}
			else
				NavigatorItems = InputNavigatorItems.All;

			ShowEditButton = InputUtil.Read(node, "showEditButton", false);
			ShowSaveButton = InputUtil.Read(node, "showSaveButton", false);
			ShowReloadButton = InputUtil.Read(node, "showReloadButton", false);

			TypeConverter sizeConv = TypeDescriptor.GetConverter(typeof(Size));
			// With the invariant culture the Size converter produces and expects the form "-1,
			// -1". Save compares against this exact string to decide whether to omit the
			// attribute.
			val = InputUtil.Read(node, "imageSize", "-1, -1");
			ImageSize = (Size)sizeConv.ConvertFromString(null, CultureInfo.InvariantCulture, val);

			val = InputUtil.Read(node, "imageAlign", string.Empty);
			// Enum.Parse is case-sensitive here and throws on an unknown name. Only a missing or
			// empty attribute falls back to MiddleCenter.
			if (val.Length > 0)
				ImageAlign = (InputImageAlignment)Enum.Parse(typeof(InputImageAlignment), val);
			else
				ImageAlign = InputImageAlignment.MiddleCenter;

			val = InputUtil.Read(node, "imageScaling", string.Empty);
			if (val.Length > 0)
				ImageScaling = (InputImageScaling)Enum.Parse(typeof(InputImageScaling), val);
			else
				ImageScaling = InputImageScaling.Scale;

			PositionWidth = InputUtil.Read(node, "positionWidth", 50);

			val = InputUtil.Read(node, "textAlign", string.Empty);
			if (val.Length > 0)
				TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), val);
			else
				TextAlign = System.Windows.Forms.HorizontalAlignment.Left;

			val = InputUtil.Read(node, "countLabelFormat", string.Empty);
			// A stored format must contain "{0}", because the CountLabelFormat setter throws
			// otherwise. An empty value restores the default format.
			if (val.Length > 0)
				CountLabelFormat = val;
			else
				ResetCountLabelFormat();

			// The WrongPositionErrorText setter silently ignores text without "{0}". Such a stored
			// value leaves the current text in place instead of failing the load.
			val = InputUtil.Read(node, "wrongPositionErrorText", string.Empty);
			if (val.Length > 0)
				WrongPositionErrorText = val;
			else
				ResetWrongPositionErrorText();

			MoveButtonPressDelay = InputUtil.Read(node, "moveButtonPressDelay", 500);
			MoveButtonPressInterval = InputUtil.Read(node, "moveButtonPressInterval", 150);

			// Tooltips and images are always assigned, so loading replaces the ones
			// InitializeNewItem set. A missing tooltip attribute gives an empty tooltip.
			MoveFirstToolTip = InputUtil.Read(node, "moveFirstToolTip", string.Empty);
			MovePreviousToolTip = InputUtil.Read(node, "movePreviousToolTip", string.Empty);
			MoveNextToolTip = InputUtil.Read(node, "moveNextToolTip", string.Empty);
			MoveLastToolTip = InputUtil.Read(node, "moveLastToolTip", string.Empty);
			AddNewToolTip = InputUtil.Read(node, "addNewToolTip", string.Empty);
			DeleteToolTip = InputUtil.Read(node, "deleteToolTip", string.Empty);
			EditToolTip = InputUtil.Read(node, "editToolTip", string.Empty);
			ApplyToolTip = InputUtil.Read(node, "applyToolTip", string.Empty);
			CancelToolTip = InputUtil.Read(node, "cancelToolTip", string.Empty);
			SaveToolTip = InputUtil.Read(node, "saveToolTip", string.Empty);
			ReloadToolTip = InputUtil.Read(node, "reloadToolTip", string.Empty);

			// These assignments run even when the node has no image attribute, so whatever
			// ReadImage returns for a missing one replaces the default image.
			MoveFirstImage = InputUtil.ReadImage(node, "moveFirstImage");
			MovePreviousImage = InputUtil.ReadImage(node, "movePreviousImage");
			MoveNextImage = InputUtil.ReadImage(node, "moveNextImage");
			MoveLastImage = InputUtil.ReadImage(node, "moveLastImage");
			AddNewImage = InputUtil.ReadImage(node, "addNewImage");
			DeleteImage = InputUtil.ReadImage(node, "deleteImage");
			EditImage = InputUtil.ReadImage(node, "editImage");
			ApplyImage = InputUtil.ReadImage(node, "applyImage");
			CancelImage = InputUtil.ReadImage(node, "cancelImage");
			SaveImage = InputUtil.ReadImage(node, "saveImage");
			ReloadImage = InputUtil.ReadImage(node, "reloadImage");
		}

		/// <summary>
		/// Attributes are written only when they differ from their default. Load must therefore
		/// supply the same default for each missing attribute.
		/// </summary>
		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("dataNavigator");

			SaveState(writer, PersistExcludeFlags.Text | PersistExcludeFlags.DisableOnNoData);

			// Nothing is written for All, and Load treats a missing attribute as All.
			if (NavigatorItems != InputNavigatorItems.All)
			{
				TypeConverter conv = TypeDescriptor.GetConverter(typeof(InputNavigatorItems));
				writer.WriteAttributeString("navigatorItems", conv.ConvertToString(null, CultureInfo.InvariantCulture, NavigatorItems));
			}

			InputUtil.Write(writer, "showEditButton", ShowEditButton, false);
			InputUtil.Write(writer, "showSaveButton", ShowSaveButton, false);
			InputUtil.Write(writer, "showReloadButton", ShowReloadButton, false);

			TypeConverter sizeConv = TypeDescriptor.GetConverter(typeof(Size));
			string val = sizeConv.ConvertToString(null, CultureInfo.InvariantCulture, ImageSize);
			InputUtil.Write(writer, "imageSize", val, "-1, -1");

			if (ImageAlign != InputImageAlignment.MiddleCenter)
				writer.WriteAttributeString("imageAlign", ImageAlign.ToString());

			if (ImageScaling != InputImageScaling.Scale)
				writer.WriteAttributeString("imageScaling", ImageScaling.ToString());

			InputUtil.Write(writer, "positionWidth", PositionWidth, 50);

			if (TextAlign != System.Windows.Forms.HorizontalAlignment.Left)
				writer.WriteAttributeString("textAlign", TextAlign.ToString());

			// The default format comes from localized strings. A format equal to the current
			// culture's default is not written, so it loads as the default of whatever culture
			// reads it.
			if (ShouldSerializeCountLabelFormat())
				writer.WriteAttributeString("countLabelFormat", CountLabelFormat);

			if (ShouldSerializeWrongPositionErrorText())
				writer.WriteAttributeString("wrongPositionErrorText", WrongPositionErrorText);

			InputUtil.Write(writer, "moveButtonPressDelay", MoveButtonPressDelay, 500);
			InputUtil.Write(writer, "moveButtonPressInterval", MoveButtonPressInterval, 150);

			InputUtil.Write(writer, "moveFirstToolTip", MoveFirstToolTip, string.Empty);
			InputUtil.Write(writer, "movePreviousToolTip", MovePreviousToolTip, string.Empty);
			InputUtil.Write(writer, "moveNextToolTip", MoveNextToolTip, string.Empty);
			InputUtil.Write(writer, "moveLastToolTip", MoveLastToolTip, string.Empty);
			InputUtil.Write(writer, "addNewToolTip", AddNewToolTip, string.Empty);
			InputUtil.Write(writer, "deleteToolTip", DeleteToolTip, string.Empty);
			InputUtil.Write(writer, "editToolTip", EditToolTip, string.Empty);
			InputUtil.Write(writer, "applyToolTip", ApplyToolTip, string.Empty);
			InputUtil.Write(writer, "cancelToolTip", CancelToolTip, string.Empty);
			InputUtil.Write(writer, "saveToolTip", SaveToolTip, string.Empty);
			InputUtil.Write(writer, "reloadToolTip", ReloadToolTip, string.Empty);

			InputUtil.WriteImage(writer, "moveFirstImage", MoveFirstImage);
			InputUtil.WriteImage(writer, "movePreviousImage", MovePreviousImage);
			InputUtil.WriteImage(writer, "moveNextImage", MoveNextImage);
			InputUtil.WriteImage(writer, "moveLastImage", MoveLastImage);
			InputUtil.WriteImage(writer, "addNewImage", AddNewImage);
			InputUtil.WriteImage(writer, "deleteImage", DeleteImage);
			InputUtil.WriteImage(writer, "editImage", EditImage);
			InputUtil.WriteImage(writer, "applyImage", ApplyImage);
			InputUtil.WriteImage(writer, "cancelImage", CancelImage);
			InputUtil.WriteImage(writer, "saveImage", SaveImage);
			InputUtil.WriteImage(writer, "reloadImage", ReloadImage);

			writer.WriteEndElement();
		}
		#endregion

		#region GenericProperties
		#region Enabled
		/// <summary>
		/// Gets or sets a value indicating whether the control is enabled.
		/// </summary>
		/// <value>True if the control is enabled, false otherwise.</value>
		public override bool Enabled
		{
			get
			{
				// Enabled state lives in the element rather than in the base component.
				return XInputDataNavigator.IsEnabled;
			}
			set
			{
				NavigatorElement inputDataNavigator = XInputDataNavigator;
				// The visual state is redrawn only on an actual change.
				if (inputDataNavigator.IsEnabled != value)
				{
					inputDataNavigator.SetEnabled(value);
					inputDataNavigator.UpdateVisualState();
				}
			}
		}
		#endregion

		#region DataSource
		/// <summary>
		/// Gets or sets the data source object for this <see cref="InputDataNavigator"/>.
		/// </summary>
		[
			C1Description("InputDataNavigator.DataSource", "The data source object for this InputDataNavigator."),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public override object DataSource
		{
			get
			{
				return contextbindingsource;
			}
			set
			{
				// A data member names a list inside one particular source. When an existing source
				// is replaced, the member is cleared. When no source was set yet, a DataMember
				// assigned earlier is kept and applied to the new source.
				if (contextbindingsource != value)
				{
					if (contextbindingsource != null)
						this.m_dataMember = string.Empty;
					SetDataBinding(value, this.m_dataMember);
				}
			}
		}
		#endregion

		#region DataMember
		/// <summary>
		/// Gets or sets the specific list in a DataSource object that the <see cref="InputDataNavigator"/> navigates.
		/// </summary>
		[
			C1Description("InputDataNavigator.DataMember", "The specific list in a DataSource object that the InputDataNavigator navigates."),
			C1Category("Data"),
			DefaultValue(""),
			Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))
		]
		public string DataMember
		{
			get
			{
				return m_dataMember;
			}
			set
			{
				// Null is stored as empty, so comparisons and the BindingContext lookup always see
				// a string.
				if (value == null)
					value = string.Empty;
				if (m_dataMember != value)
				{
					// With a source present, the change goes through SetDataBinding so the
					// CurrencyManager is looked up again. Without one, the member is only stored
					// until a source arrives.
					if (contextbindingsource != null)
					{
						SetDataBinding(contextbindingsource, value);
					}
					else
					{
						m_dataMember = value;
					}
				}
			}
		}
		#endregion

		#region Position

		/// <summary>
		/// Gets or sets the index (position) of the current item in the data source.
		/// </summary>
		[Bindable(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Position
		{
			get
			{
				// -1 means unbound: no source, design mode, initialization, or a non-list binding.
				if (currencyManager == null)
					return -1;
				return currencyManager.Position;
			}
			set
			{
				// Assignments made while unbound are dropped.
				if (currencyManager != null)
					currencyManager.Position = value;
			}
		}

		#endregion
		#endregion

		#region NavigatorProperties
		#region CurrencyManager

		/// <summary>
		/// Gets the <see cref="System.Windows.Forms.CurrencyManager"/> object
		/// for the <see cref="InputDataNavigator"/>.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CurrencyManager CurrencyManager
		{
			get
			{
				return currencyManager;
			}
		}
		#endregion

		#region NavigatorItems

		/// <summary>
		/// Indicates which items should appear on the <see cref="InputDataNavigator"/>.
		/// </summary>
		/// <seealso cref="InputDataNavigator"/>
		/// <seealso cref="InputNavigatorItems"/>
		[
			DefaultValue(InputNavigatorItems.All),
			C1Category("Appearance"), 
			Editor("C1.Win.C1InputPanel.Design.FlagsUITypeEditor, C1.Win.C1InputPanel.4.Design, Version=4.0.20142.181", typeof(UITypeEditor)),
			C1Description("InputDataNavigator.NavigatorItems", "Indicates which items should appear on the InputDataNavigator.")
		]
		public InputNavigatorItems NavigatorItems
		{
			get
			{
				return XInputDataNavigator.NavigatorItems;
			}
			set
			{
				XInputDataNavigator.NavigatorItems = value;
			}
		}

		/// <summary>
		/// Indicates whether the 'Edit' button should appear on the <see cref="InputDataNavigator"/>.
		/// </summary>
		/// <seealso cref="InputDataNavigator"/>
		[
			C1Category("Appearance"), 
			DefaultValue(false), 
			C1Description("InputDataNavigator.ShowEditButton", "Indicates whether the 'Edit' button should appear on the InputDataNavigator.")
		]
		public bool ShowEditButton
		{
			get
			{
				return XInputDataNavigator.HasEditButton;
			}
			set
			{
				XInputDataNavigator.HasEditButton = value;
			}
		}
		/// <summary>
		/// Indicates whether the 'Save Data' button should appear on the <see cref="InputDataNavigator"/>.
		/// </summary>
		/// <seealso cref="InputDataNavigator"/>
		[
			C1Category("Appearance"), 
			DefaultValue(false), 
			C1Description("InputDataNavigator.ShowSaveButton", "Indicates whether the 'Save Data' button should appear on the InputDataNavigator.")
		]
		public bool ShowSaveButton
		{
			get
			{
				return XInputDataNavigator.HasSaveButton;
			}
			set
			{
				XInputDataNavigator.HasSaveButton = value;
			}
		}
		/// <summary>
		/// Indicates whether the 'Reload Data' button should appear on the <see cref="InputDataNavigator"/>.
		/// </summary>
		/// <seealso cref="InputDataNavigator"/>
		[
			C1Category("Appearance"),
			DefaultValue(false),
			C1Description("InputDataNavigator.ShowReloadButton", "Indicates whether the 'Reload Data' button should appear on the InputDataNavigator.")
		]
		public bool ShowReloadButton
		{
			get
			{
				return XInputDataNavigator.HasReloadButton;
			}
			set
			{
				XInputDataNavigator.HasReloadButton = value;
			}
		}

		/// <summary>
		/// The size of the images that will be displayed on the buttons.
		/// </summary>
		[
			C1Description("InputDataNavigator.ImageSize", "The size of the images that will be displayed on the buttons."),
			DefaultValue(typeof(Size), "-1, -1"),
			Localizable(true),
			C1Category("Appearance")
		]
		public Size ImageSize
		{
			get
			{
				return XInputDataNavigator.ImageSize;
			}
			set
			{
				XInputDataNavigator.ImageSize = value;
			}
		}

		/// <summary>
		/// The alignment of the image within the bounds specified by
		/// the <see cref="ImageSize"/> property.
		/// </summary>
		[
			DefaultValue(InputImageAlignment.MiddleCenter),
			Localizable(true),
			C1Category("Appearance"),
			C1Description("InputDataNavigator.ImageAlign", "The alignment of the image within the bounds specified by the ImageSize property.")
		]
		public InputImageAlignment ImageAlign
		{
			get
			{
				return XInputDataNavigator.ImageAlign;
			}
			set
			{
				XInputDataNavigator.ImageAlign = value;
			}
		}

		/// <summary>
		/// Specifies how the image will be scaled to fit within 'ImageSize'.
		/// </summary>
		[
			DefaultValue(InputImageScaling.Scale),
			Localizable(true),
			C1Category("Appearance"),
			C1Description("InputDataNavigator.ImageScaling", "Specifies how the image will be scaled to fit within 'ImageSize'.")
		]
		public InputImageScaling ImageScaling
		{
			get
			{
				return XInputDataNavigator.ImageScaling;
			}
			set
			{
				XInputDataNavigator.ImageScaling = value;
			}
		}

		/// <summary>
		/// The width of the text box that displays the current position.
		/// </summary>
		[
			DefaultValue(50),
			Localizable(true),
			C1Category("Appearance"),
			C1Description("InputDataNavigator.PositionWidth", "The width of the text box that displays the current position.")
		]
		public int PositionWidth
		{
			get
			{
				return XInputDataNavigator.PositionWidth;
			}
			set
			{
				XInputDataNavigator.PositionWidth = value;
			}
		}
		/// <summary>
		/// Gets or sets how text is aligned in the text box that displays the current position.
		/// </summary>
		[
			DefaultValue(System.Windows.Forms.HorizontalAlignment.Left),
			Localizable(true),
			C1Category("Appearance"),
			C1Description("InputDataNavigator.TextAlign", "Gets or sets how text is aligned in the text box that displays the current position.")
		]
		public HorizontalAlignment TextAlign
		{
			get
			{
				return XInputDataNavigator.TextAlign;
			}
			set
			{
				XInputDataNavigator.TextAlign = value;
			}
		}

		string m_countLabelFormat;
		/// <summary>
		/// A string displayed as the count label.
		/// </summary>
		[Localizable(true), C1Category("Appearance"), C1Description("InputDataNavigator.CountLabelFormat", "A string displayed as the count label.")]
		public string CountLabelFormat
		{
			get { return m_countLabelFormat; }
			set
			{
				if (m_countLabelFormat != value)
				{
					// Null or text without "{0}" throws ApplicationException. The check runs only
					// when the value changes, so assigning the current value again never throws.
					if (value == null || value.IndexOf("{0}") < 0)
						throw new ApplicationException(Strings.Misc.NoArgumentInCountLabel);
					m_countLabelFormat = value;
					XInputDataNavigator.UpdateLabel();
				}
			}
		}
		/// <summary>
		/// Indicates whether the <see cref="CountLabelFormat"/> should be persisted.
		/// </summary>
		/// <returns>True if the <see cref="CountLabelFormat"/> should be persisted; False, otherwise.</returns>
		protected bool ShouldSerializeCountLabelFormat()
		{
			// CountLabelFormat is never null: it starts from DefaultCountLabelFormat and the
			// setter rejects null.
			return !CountLabelFormat.Equals(DefaultCountLabelFormat);
		}
		/// <summary>
		/// Resets the <see cref="CountLabelFormat"/> to its default value.
		/// </summary>
		protected void ResetCountLabelFormat()
		{
			CountLabelFormat = DefaultCountLabelFormat;
		}
		/// <summary>
		/// Gets the default count label format.
		/// </summary>
		protected virtual string DefaultCountLabelFormat
		{
			get { return Strings.Misc.OfX; }
		}

		/// <summary> 
		/// Error message that appears if the specified position number is incorrect.
		/// </summary>
		[C1Category("Localization"), C1Description("InputDataNavigator.WrongPositionErrorText", "Error message that appears if the specified position number is incorrect."), Localizable(true)]
		public string WrongPositionErrorText
		{
			get
			{
				return XInputDataNavigator.WrongPositionErrorText;
			}
			set
			{
				// Unlike CountLabelFormat, invalid text here is dropped without an error, so the
				// previous message stays.
				if (value != null && value.IndexOf("{0}") >= 0)
					XInputDataNavigator.WrongPositionErrorText = value;
			}
		}
		/// <summary>
		/// Indicates whether the <see cref="WrongPositionErrorText"/> should be persisted.
		/// </summary>
		/// <returns>True if the <see cref="WrongPositionErrorText"/> should be persisted; False, otherwise.</returns>
		protected bool ShouldSerializeWrongPositionErrorText()
		{
			return WrongPositionErrorText != InputDefaults.WrongPositionErrorText;
		}
		/// <summary>
		/// Resets the <see cref="WrongPositionErrorText"/> to its default value.
		/// </summary>
		protected void ResetWrongPositionErrorText()
		{
			WrongPositionErrorText = InputDefaults.WrongPositionErrorText;
		}

		#endregion
		#region NavigatorContainerProperties

		#region ContextMenu
		/// <summary>
		/// Gets or sets the shortcut menu associated with the <see cref="InputDataNavigator"/>.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.ContextMenu ContextMenu
		{
			get
			{
				return XInputDataNavigator.TextBox.ContextMenu;
			}
			set
			{
				XInputDataNavigator.TextBox.ContextMenu = value;
			}
		}
		/// <summary>
		/// Gets the <see cref="TextBox"/> that displays the current position.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced),  DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBox TextBox
		{
			get
			{
				return XInputDataNavigator.TextBox;
			}
		}

		#endregion

		#region ToolTips

		#region MoveFirstToolTip

		/// <summary>
		/// Gets or sets the tool tip associated with the 'Move First' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.MoveFirstToolTip", "The ToolTip associated with the 'Move First' button."), C1Category("ToolTips"), DefaultValue("")]
		public string MoveFirstToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.MoveFirst);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.MoveFirst, value);
			}
		}
		#endregion

		#region MovePreviousToolTip

		/// <summary>
		/// Gets or sets the tool tip associated with the 'Move Previous' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.MovePreviousToolTip", "The ToolTip associated with the 'Move Previous' button."), C1Category("ToolTips"), DefaultValue("")]
		public string MovePreviousToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.MovePrevious);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.MovePrevious, value);
			}
		}
		#endregion

		#region MoveNextToolTip
		/// <summary>
		/// Gets or sets the tool tip associated with the 'Move Next' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.MoveNextToolTip", "The ToolTip associated with the 'Move Next' button."), C1Category("ToolTips"), DefaultValue("")]
		public string MoveNextToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.MoveNext);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.MoveNext, value);
			}
		}
		#endregion

		#region MoveLastToolTip
		/// <summary>
		/// Gets or sets the tool tip associated with the 'Move Last' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.MoveLastToolTip", "The ToolTip associated with the 'Move Last' button."), C1Category("ToolTips"), DefaultValue("")]
		public string MoveLastToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.MoveLast);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.MoveLast, value);
			}
		}
		#endregion

		#region AddNewToolTip
		/// <summary>
		/// Gets or sets the tool tip associated with the 'Add New' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.AddNewToolTip", "The ToolTip associated with the 'Add New' button."), C1Category("ToolTips"), DefaultValue("")]
		public string AddNewToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.AddNew);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.AddNew, value);
			}
		}
		#endregion

		#region DeleteToolTip
		/// <summary>
		/// Gets or sets the tool tip associated with the 'Delete' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.DeleteToolTip", "The ToolTip associated with the 'Delete' button."), C1Category("ToolTips"), DefaultValue("")]
		public string DeleteToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.Delete);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.Delete, value);
			}
		}
		#endregion

		#region EditToolTip
		/// <summary>
		/// Gets or sets the tool tip associated with the 'Edit' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.EditToolTip", "The ToolTip associated with the 'Edit' button."), C1Category("ToolTips"), DefaultValue("")]
		public string EditToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.Edit);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.Edit, value);
			}
		}
		#endregion

		#region ApplyToolTip
		/// <summary>
		/// Gets or sets the tool tip associated with the 'Apply' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.ApplyToolTip", "The ToolTip associated with the 'Apply' button."), C1Category("ToolTips"), DefaultValue("")]
		public string ApplyToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.Apply);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.Apply, value);
			}
		}
		#endregion

		#region CancelToolTip
		/// <summary>
		/// Gets or sets the tool tip associated with the 'Cancel' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.CancelToolTip", "The ToolTip associated with the 'Cancel' button."), C1Category("ToolTips"), DefaultValue("")]
		public string CancelToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.Cancel);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.Cancel, value);
			}
		}
		#endregion

		#region SaveToolTip
		/// <summary>
		/// Gets or sets the tool tip associated with the 'Save Data' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.SaveToolTip", "The ToolTip associated with the 'Save Data' button."), C1Category("ToolTips"), DefaultValue("")]
		public string SaveToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.Save);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.Save, value);
			}
		}
		#endregion

		#region ReloadToolTip
		/// <summary>
		/// Gets or sets the tool tip associated with the 'Reload Data' button.
		/// </summary>
		[Localizable(true), C1Description("InputDataNavigator.ReloadToolTip", "The ToolTip associated with the 'Reload Data' button."), C1Category("ToolTips"), DefaultValue("")]
		public string ReloadToolTip
		{
			get
			{
				return XInputDataNavigator.GetToolTip(InputNavigatorButton.Reload);
			}
			set
			{
				XInputDataNavigator.SetToolTip(InputNavigatorButton.Reload, value);
			}
		}
		#endregion
		#endregion

		#region Images

		#region MoveFirstImage
		/// <summary>
		/// The image associated with the 'Move First' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.MoveFirstImage", "The image associated with the 'Move First' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage MoveFirstImage
		{
			get
			{
				return XInputDataNavigator.MoveFirstImage;
			}
			set
			{
				XInputDataNavigator.MoveFirstImage = value;
			}
		}
		#endregion

		#region MovePreviousImage
		/// <summary>
		/// The image associated with the 'Move Previous' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.MovePreviousImage", "The image associated with the 'Move Previous' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage MovePreviousImage
		{
			get
			{
				return XInputDataNavigator.MovePreviousImage;
			}
			set
			{
				XInputDataNavigator.MovePreviousImage = value;
			}
		}
		#endregion

		#region MoveNextImage
		/// <summary>
		/// The image associated with the 'Move Next' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.MoveNextImage", "The image associated with the 'Move Next' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage MoveNextImage
		{
			get
			{
				return XInputDataNavigator.MoveNextImage;
			}
			set
			{
				XInputDataNavigator.MoveNextImage = value;
			}
		}
		#endregion

		#region MoveLastImage
		/// <summary>
		/// The image associated with the 'Move Last' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.MoveLastImage", "The image associated with the 'Move Last' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage MoveLastImage
		{
			get
			{
				return XInputDataNavigator.MoveLastImage;
			}
			set
			{
				XInputDataNavigator.MoveLastImage = value;
			}
		}
		#endregion

		#region AddNewImage
		/// <summary>
		/// The image associated with the 'Add New' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.AddNewImage", "The image associated with the 'Add New' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage AddNewImage
		{
			get
			{
				return XInputDataNavigator.AddNewImage;
			}
			set
			{
				XInputDataNavigator.AddNewImage = value;
			}
		}
		#endregion

		#region DeleteImage
		/// <summary>
		/// The image associated with the 'Delete' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.DeleteImage", "The image associated with the 'Delete' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage DeleteImage
		{
			get
			{
				return XInputDataNavigator.DeleteImage;
			}
			set
			{
				XInputDataNavigator.DeleteImage = value;
			}
		}
		#endregion

		#region EditImage
		/// <summary>
		/// The image associated with the 'Edit' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.EditImage", "The image associated with the 'Edit' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage EditImage
		{
			get
			{
				return XInputDataNavigator.EditImage;
			}
			set
			{
				XInputDataNavigator.EditImage = value;
			}
		}
		#endregion

		#region ApplyImage
		/// <summary>
		/// The image associated with the 'Apply' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.ApplyImage", "The image associated with the 'Apply' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage ApplyImage
		{
			get
			{
				return XInputDataNavigator.ApplyImage;
			}
			set
			{
				XInputDataNavigator.ApplyImage = value;
			}
		}
		#endregion

		#region CancelImage
		/// <summary>
		/// The image associated with the 'Cancel' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.CancelImage", "The image associated with the 'Cancel' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage CancelImage
		{
			get
			{
				return XInputDataNavigator.CancelImage;
			}
			set
			{
				XInputDataNavigator.CancelImage = value;
			}
		}
		#endregion

		#region SaveImage
		/// <summary>
		/// The image associated with the 'Save Data' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.SaveImage", "The image associated with the 'Save Data' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage SaveImage
		{
			get
			{
				return XInputDataNavigator.SaveImage;
			}
			set
			{
				XInputDataNavigator.SaveImage = value;
			}
		}
		#endregion

		#region ReloadImage
		/// <summary>
		/// The image associated with the 'Reload Data' button.
		/// </summary>
		[Localizable(true), Bindable(true), C1Description("InputDataNavigator.ReloadImage", "The image associated with the 'Reload Data' button."), C1Category("Images"), DefaultValue((DrawingImage)null)]
		public DrawingImage ReloadImage
		{
			get
			{
				return XInputDataNavigator.ReloadImage;
			}
			set
			{
				XInputDataNavigator.ReloadImage = value;
			}
		}
		#endregion

		#endregion

		#region Behavior

		#region MoveButtonPressDelay

		/// <summary>
		/// The interval before the 'Move Previous' and 'Move Next' buttons
		/// start firing click events, in milliseconds.
		/// </summary>
		[DefaultValue(500), C1Description("InputDataNavigator.MoveButtonPressDelay", "The interval before the 'Move Previous' and 'Move Next' buttons start firing click events, in milliseconds."), C1Category("Behavior")]
		public int MoveButtonPressDelay
		{
			get
			{
				return XInputDataNavigator.MoveButtonPressDelay;
			}
			set
			{
				XInputDataNavigator.MoveButtonPressDelay = value;
			}
		}
		#endregion

		#region MoveButtonPressInterval

		/// <summary>
		/// The interval between clicks when the 'Move Previous' and 'Move Next' buttons
		/// are pressed on a <see cref="InputDataNavigator"/>.
		/// </summary>
		[DefaultValue(150), C1Description("InputDataNavigator.MoveButtonPressInterval", "The interval between clicks when the 'Move Previous' and 'Move Next' buttons are kept pressed, in milliseconds."), C1Category("Behavior")]
		public int MoveButtonPressInterval
		{
			get
			{
				return XInputDataNavigator.MoveButtonPressInterval;
			}
			set
			{
				XInputDataNavigator.MoveButtonPressInterval = value;
			}
		}
		#endregion

		#region PositionChanged

		/// <summary>
		/// Occurs when the <see cref="InputDataNavigator.Position"/> 
		/// of the <see cref="InputDataNavigator"/> has been changed.
		/// </summary>
		[C1Category("Behavior"), C1Description("InputDataNavigator.PositionChanged", "Occurs when the current position has been changed.")]
		public event EventHandler PositionChanged;
		/// <summary>
		/// Raises the <see cref="PositionChanged"/> event.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected virtual void OnPositionChanged(EventArgs e)
		{
			if (PositionChanged != null)
				PositionChanged(this, e);
		}
		internal void FirePositionChanged()
		{
			// The Fire methods below share this guard, so no event reaches handlers after
			// disposal.
			if (IsDisposed)
				return;
			OnPositionChanged(EventArgs.Empty);
		}
		#endregion
		#endregion
		#endregion
		#region NavigatorIntercepting properties and events

		// intercept the Text property and lie to the world about it.
		/// <summary>
		/// Overriden. Takes no effect, always returns an empty string.
		/// </summary>
		[
			Localizable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Bindable(false),
			Browsable(false)
		]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
			}
		}

		// intercept the BoundValue property and lie to the world about it.
		/// <summary>
		/// Overriden. Takes no effect.
		/// </summary>
		[
			Browsable(false),
			Bindable(false),
			EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override object BoundValue
		{
			get
			{
				return base.BoundValue;
			}
			set
			{
			}
		}

		// intercept the DataField property and lie to the world about it.
		/// <summary>
		/// Overriden. Takes no effect.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override string DataField
		{
			get
			{
				return base.DataField;
			}
			set
			{
			}
		}

		/// <summary>
		/// Overriden. Takes no effect.
		/// </summary>
		[
			Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override bool DisableOnNoData
		{
			get
			{
				return base.DisableOnNoData;
			}
			set
			{
			}
		}

		/// <summary>
		/// Occurs before deleting a row. Allows to ask the user and cancel deleting if necessary.
		/// </summary>
		[C1Category("Behavior"), C1Description("InputDataNavigator.ConfirmDelete", "Occurs before deleting a row. Allows to ask the user and cancel deleting if necessary.")]
		public event CancelEventHandler ConfirmDelete;
		/// <summary>
		/// Called (and raises the <see cref="ConfirmDelete"/> event) just before deleting a row.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected virtual void OnConfirmDelete(CancelEventArgs e)
		{
			if (ConfirmDelete != null)
				ConfirmDelete(this, e);
		}
		/// <summary>
		/// The same args instance goes to the handlers, so a Cancel they set is visible to the
		/// caller afterwards.
		/// </summary>
		internal void FireConfirmDelete(CancelEventArgs e)
		{
			if (IsDisposed)
				return;
			OnConfirmDelete(e);
		}

		#region Editing

		/// <summary>
		/// Occurs when the 'Edit' button has been clicked.
		/// </summary>
		[C1Category("Action"), C1Description("InputDataNavigator.Editing", "Occurs when the 'Edit' button has been clicked.")]
		public event InputNavigatorEditingEventHandler Editing;
		/// <summary>
		/// This method raises the <see cref="Editing"/> event and supports the type descriptor designer infrastructure.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected virtual void OnEditing(InputNavigatorEditingEventArgs e)
		{
			if (Editing != null)
				Editing(this, e);
		}
		internal void FireEditing(int position)
		{
			if (IsDisposed)
				return;
			OnEditing(new InputNavigatorEditingEventArgs(position));
		}
		#endregion

		#region SaveData
		/// <summary>
		/// Occurs when the 'Save Data' button has been clicked.
		/// </summary>
		[C1Category("Action"), C1Description("InputDataNavigator.SaveData", "Occurs when the 'Save Data' button has been clicked.")]
		public event EventHandler SaveData;
		/// <summary>
		/// This method raises the <see cref="SaveData"/> event and supports the type descriptor designer infrastructure.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected virtual void OnSaveData(EventArgs e)
		{
			if (SaveData != null)
				SaveData(this, e);
		}
		internal void FireSaveData()
		{
			if (IsDisposed)
				return;
			OnSaveData(EventArgs.Empty);
		}
		#endregion

		#region ReloadData
		/// <summary>
		/// Occurs when the 'Reload Data' button has been clicked.
		/// </summary>
		[C1Category("Action"), C1Description("InputDataNavigator.ReloadData", "Occurs when the 'Reload Data' button has been clicked.")]
		public event EventHandler ReloadData;
		/// <summary>
		/// This method raises the <see cref="ReloadData"/> event and supports the type descriptor designer infrastructure.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected virtual void OnReloadData(EventArgs e)
		{
			if (ReloadData != null)
				ReloadData(this, e);
		}
		internal void FireReloadData()
		{
			if (IsDisposed)
				return;
			OnReloadData(EventArgs.Empty);
		}
		#endregion

		/// <summary>
		/// Occurs when an exception is thrown performing an action on button click.
		/// </summary>
		[C1Category("Behavior"), C1Description("InputDataNavigator.Error", "Occurs when an exception is thrown performing an action on button click.")]
		public event InputNavigatorErrorEventHandler Error;
		/// <summary>
		/// Raises the <see cref="Error"/> event, firing all registered event delegates.
		/// </summary>
		/// <param name="e">A <see cref="InputNavigatorErrorEventArgs"/> that contains the event data.</param>
		protected virtual void OnError(InputNavigatorErrorEventArgs e)
		{
			if (Error != null)
				Error(this, e);
		}
		internal void FireError(InputNavigatorErrorEventArgs e)
		{
			if (IsDisposed)
				return;
			OnError(e);
		}
		/// <summary>
		/// Occurs when a <see cref="InputNavigatorButton"/> is clicked, before its built-in processing.
		/// </summary>
		[C1Category("Behavior"), C1Description("InputDataNavigator.BeforeButtonClick", "Occurs when a navigator button is clicked, before its built-in processing.")]
		public event InputNavigatorClickEventHandler BeforeButtonClick;
		/// <summary>
		/// Raises the <see cref="BeforeButtonClick"/> event, firing all registered event delegates.
		/// </summary>
		/// <param name="e">A <see cref="InputNavigatorClickEventArgs"/> that contains the event data.</param>
		protected virtual void OnBeforeButtonClick(InputNavigatorClickEventArgs e)
		{
			if (BeforeButtonClick != null)
				BeforeButtonClick(this, e);
		}
		/// <summary>
		/// Occurs when a <see cref="InputNavigatorButton"/> is clicked.
		/// </summary>
		[C1Category("Behavior"), C1Description("InputDataNavigator.ButtonClick", "Occurs when a navigator button is clicked.")]
		public event InputNavigatorClickEventHandler ButtonClick;
		/// <summary>
		/// Raises the <see cref="ButtonClick"/> event, firing all registered event delegates.
		/// </summary>
		/// <param name="e">A <see cref="InputNavigatorClickEventArgs"/> that contains the event data.</param>
		protected virtual void OnButtonClick(InputNavigatorClickEventArgs e)
		{
			// The order is fixed: BeforeButtonClick, then the built-in action unless a handler set
			// Handled, then ButtonClick. IsDisposed is checked again before each step because any
			// handler or action may dispose the navigator.
			if (!IsDisposed)
				OnBeforeButtonClick(e);

			// Setting Handled in BeforeButtonClick skips only the built-in action. ButtonClick is
			// still raised afterwards with the same args.
			if (!IsDisposed && !e.Handled)
				switch (e.Button)
				{
					case InputNavigatorButton.MoveFirst:
						XInputDataNavigator.PositionFirst();
						break;
					case InputNavigatorButton.MovePrevious:
						XInputDataNavigator.PositionPrevious(false);
						break;
					case InputNavigatorButton.MoveNext:
						XInputDataNavigator.PositionNext(false);
						break;
					case InputNavigatorButton.MoveLast:
						XInputDataNavigator.PositionLast();
						break;
					case InputNavigatorButton.AddNew:
						XInputDataNavigator.AddNew();
						break;
					case InputNavigatorButton.Delete:
						XInputDataNavigator.Delete();
						break;
					case InputNavigatorButton.Edit:
						XInputDataNavigator.Edit();
						break;
					case InputNavigatorButton.Apply:
						XInputDataNavigator.Apply();
						break;
					case InputNavigatorButton.Cancel:
						XInputDataNavigator.Cancel();
						break;
					case InputNavigatorButton.Save:
						XInputDataNavigator.Save();
						break;
					case InputNavigatorButton.Reload:
						XInputDataNavigator.Reload();
						break;
					default:
						break;
				}
			// ButtonClick is raised directly here rather than through a separate On method, so
			// overriding OnButtonClick controls all three steps.
			if (!IsDisposed && ButtonClick != null)
				ButtonClick(this, e);
		}
		/// <summary>
		/// UI clicks and ClickButton both come through here, so both get the disposal check, the
		/// capture release and the validation.
		/// </summary>
		internal void FireButtonClick(InputNavigatorButton button)
		{
			if (IsDisposed)
				return;
			// MovePrevious and MoveNext repeat while held down (see MoveButtonPressDelay and
			// MoveButtonPressInterval), so mouse capture is kept for them. Every other button
			// releases capture before its action runs.
			if (button != InputNavigatorButton.MovePrevious && button != InputNavigatorButton.MoveNext)
				NativeMethods.ReleaseCapture();
			// Validation runs first so a pending edit in the focused control is committed or
			// rejected before the position moves or a row is added or deleted.
			if (this.Validate())
				OnButtonClick(new InputNavigatorClickEventArgs(button));
		}
		// intercept the Validating event and lie to the world about it.
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public new event CancelEventHandler Validating;

		// intercept the Validated event and lie to the world about it.
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public new event EventHandler Validated;
		// intercept the Click event and lie to the world about it.
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public new event EventHandler Click;

		// intercept the DoubleClick event and lie to the world about it.
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public new event EventHandler DoubleClick;

		// intercept the TextChanged event and lie to the world about it.
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public new event EventHandler TextChanged;

		// intercept the BoundValueChanged event and lie to the world about it.
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public new event EventHandler BoundValueChanged;
		#endregion

		#region DataBindings
		/// <summary>
		/// Establishes a data-bindingsource between the <see cref="InputDataNavigator"/> 
		/// to the specified data source.
		/// </summary>
		public void SetDataBinding(object dataSource, string dataMember)
		{
			// Null is treated as empty, matching the DataMember setter.
			if (dataMember == null)
				dataMember = string.Empty;
			// Rebinding happens only when the source or the member really changes, so setting the
			// same pair twice does not query the binding context again.
			if (dataSource != contextbindingsource || dataMember != m_dataMember)
			{
				contextbindingsource = dataSource;
				m_dataMember = dataMember;
				UpdateCurrencyManager();
			}
		}
		#endregion

		#region ClickButton
		/// <summary>
		/// Sends a click to the specified <paramref name="button"/>.
		/// </summary>
		/// <param name="button">The button which will be clicked.</param>
		public void ClickButton(InputNavigatorButton button)
		{
			// Both checks must pass: the navigator as a whole must be clickable, and so must this
			// button. If either fails, the call silently does nothing.
			if (InputUtil.CanClick(this) && XInputDataNavigator.CanClick(button))
			{
				FireButtonClick(button);
			}
		}
		#endregion

		#region Helpers
		internal override NewItemType GetItemType()
		{
			return NewItemType.InputDataNavigator;
		}
		/// <summary>
		/// Overridden. Returns <see cref="InputContentAlignment.Near"/>.
		/// </summary>
		protected override InputContentAlignment NotSetVerticalAlign
		{
			get
			{
				return InputContentAlignment.Near;
			}
		}
		/// <summary>
		/// The position text box is the only child control the panel hosts for this item.
		/// </summary>
		internal override Control ContainedControl
		{
			get
			{
				return TextBox;
			}
		}
		/// <summary>
		/// The navigator binds a whole list through its own CurrencyManager, not a single field
		/// value, so the base binding events stay detached.
		/// </summary>
		internal override bool ShouldAttachBindingEvents
		{
			get
			{
				return false;
			}
		}
		internal override bool SupportDoubleClick
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Read-only changes are shown by refreshing the button states.
		/// </summary>
		internal override void UpdateReadOnly()
		{
			XInputDataNavigator.UpdateNavigator();
		}
		#endregion

		#endregion
		/// <summary>
		/// CreateElement always assigns a NavigatorElement, so this cast holds after creation.
		/// </summary>
		private NavigatorElement XInputDataNavigator
		{
			get
			{
				return (NavigatorElement)XInputElement;
			}
		}

		/// <summary>
		/// Validates the topmost container control that hosts the input panel.
		/// </summary>
		bool Validate()
		{
			Control c = InputPanel;
			// The loop body is empty: it only climbs the Parent chain, so c ends at the control
			// that has no parent. InputPanel must not be null here, because the loop reads its
			// Parent before any check.
			for (; c.Parent != null; c = c.Parent) ;
			ContainerControl container = c as ContainerControl;
			// If the topmost control is not a ContainerControl, the result is true and the click
			// goes ahead. Otherwise its Validate result decides: false stops the click and raises
			// none of the click events.
			return (container == null) ? true : container.Validate();
		}
	}
	#endregion
}
