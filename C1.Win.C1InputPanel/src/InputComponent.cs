using System;

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Win.C1InputPanel.Localization;

using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing.Design;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// Input elements component.
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [Designer("C1.Win.C1InputPanel.Design.InputComponentDesigner, C1.Win.C1InputPanel.4.Design, Version=4.0.20142.181")]
    abstract public class InputComponent : Component, IInputComponent, IBindableComponent
    {
        private InputElementBase _element;
        private C1InputPanel _C1InputPanel;
        private IInputComponent _ownerComponent;
        private C1.Win.C1InputPanel.Visibility _visibility = C1.Win.C1InputPanel.Visibility.Visible;
        private ComponentStyle _style;
        private System.Windows.Forms.Padding _padding;
        private bool _disposed;
        private string _id = string.Empty;
        private System.Windows.Forms.ControlBindingsCollection dataBindings;
        internal object dataSource;
        private System.Windows.Forms.BindingContext bindingContext;
        internal string dataField = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="InputComponent"/> abstract class.
        /// </summary>
        internal InputComponent()
        {
            this._style = new ComponentStyle(this);
            this._padding = DefaultPadding;
            CreateElement();
            CreateCollection();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Component" /> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs once: the _disposed flag stops a second Dispose from removing the item
            // or disposing the element again. Child items are cleared before this component is
            // detached from its owner.
            if (disposing && (!_disposed))
            {
                ClearCollection();

                // Removing the value binding takes this component's handler off its manager.
                Binding valueBinding = dataBindings != null ? GetDataBinding(dataBindings) : null;
                if (valueBinding != null)
                    dataBindings.Remove(valueBinding);

                if (_ownerComponent != null)
                {
                    // The component removes itself from its owner's child collection, so the owner
                    // no longer lists a disposed item. Owners whose GetComponents returns null or
                    // an empty collection are skipped.
                    InputComponentCollection baseitems = _ownerComponent.GetComponents();
                    if (baseitems != null && baseitems.Count > 0)
                    {
                        baseitems.Remove(this);
                    }
                    _ownerComponent = null;
                }
            }

            // base.Dispose runs between the two cleanup blocks. The element is disposed only after
            // it, and _disposed is set last, so IsDisposed stays false while base.Dispose runs.
            base.Dispose(disposing);

            if (disposing && (!_disposed))
            {
                // The element is disposed only when disposing is true. A finalizer-only call
                // leaves it alone.
                _element.DisposeElement();
                _disposed = true;
            }
        }

        /// <summary>
        /// Creates the internal input component element.
        /// </summary>
        /// <remarks>The class derived must perform in this method the following:
        /// 1) Set the XInputElement property to the newly created corresponding element.
        /// 2) Support persistence via calling persistence methods of the base element.
        /// 3) Subscribe to events of the underlying element in order to bubble them up when neccessary.</remarks>
        internal abstract void CreateElement();

        internal abstract NewItemType GetItemType();

        internal virtual void CreateCollection()
        {
        }

        internal virtual void ClearCollection()
        {
        }

        internal virtual void ClearCollectionOnDesignSurface(System.ComponentModel.Design.IComponentChangeService changeService)
        {
        }

        /// <summary>
        /// Initializes a newly created collection item.
        /// </summary>
        /// <param name="collection">The collection of which the item is a member.</param>
        internal virtual void InitializeNewItem(InputComponentCollection collection)
        {
        }

        bool IInputComponent.Initializing
        {
            get { return Initializing; }
        }

        C1.Win.C1InputPanel.InputComponentCollection IInputComponent.GetComponents()
        {
            return GetComponents();
        }

        C1.Framework.ElementCollection IInputComponent.GetElements()
        {
            return GetElements();
        }

        NewItemType[] IInputComponent.GetEditorNewItemTypes()
        {
            return GetEditorNewTypes();
        }

        int IInputComponent.GetDefaultNewTypeIndex()
        {
            return GetDefaultNewTypeIndex();
        }

        string IInputComponent.GetEditorCaption()
        {
            return GetEditorCaption();
        }

        internal virtual InputComponentCollection GetComponents()
        {
            return null;
        }

        internal virtual C1.Framework.ElementCollection GetElements()
        {
            return null;
        }

        internal virtual NewItemType[] GetEditorNewTypes()
        {
            return new NewItemType[0];
        }

        internal virtual int GetDefaultNewTypeIndex()
        {
            return 0;
        }

        internal virtual string GetEditorCaption()
        {
            return null;
        }

        internal virtual bool SetInputPanel(C1InputPanel inputPanel)
        {
            // Returns false when the panel is unchanged, so callers can skip repeated work. A null
            // panel is not checked before inputPanel.Initializing is read.
            if (ReferenceEquals(_C1InputPanel, inputPanel)) return false;

            _C1InputPanel = inputPanel;

            // While the panel is still initializing, visibility and read-only state are not pushed
            // to the element. They are applied once the panel is set up.
            if (!inputPanel.Initializing)
            {
                XInputElement.UpdateVisible();
                UpdateReadOnly();
            }

            InputComponentCollection componentCollection = GetComponents();
            if (componentCollection != null)
            {
                // The new panel is passed down to every child, so the whole subtree shares one
                // panel reference.
                componentCollection.SetInputPanel(inputPanel);
            }

            // The tooltip is refreshed because OnPropertyChanged writes to the panel's ToolTip,
            // which only exists once a panel is attached.
            OnPropertyChanged();
            return true;
        }

        internal virtual void UpdateReadOnly()
        {
        }

        internal IInputComponent Owner
        {
            set
            {
                // The owner is stored even when it has no panel. The panel is then looked up from
                // the owner: either the owner is the panel itself, or it is another InputComponent
                // whose InputPanel is used.
                _ownerComponent = value;
                if (value != null)
                {
                    // The _C1InputPanel field is changed only through SetInputPanel.
                    C1InputPanel panel = value as C1InputPanel;
                    if (panel == null && value is InputComponent)
                    {
                        panel = ((InputComponent)value).InputPanel;
                    }

                    // Setting the owner to null, or to an owner with no panel, keeps the panel
                    // reference this component already has.
                    if (panel != null)
                    {
                        SetInputPanel(panel);
                    }
                }
            }
            get
            {
                return _ownerComponent;
            }
        }

        #region Persistence

        /// <summary>
        /// Maps an XML element name to a new component of the matching type. An unknown name throws
        /// ArgumentException. Only the name attribute is read here; the other settings are read
        /// later by LoadState and the subclass loaders.
        /// </summary>
        internal static InputComponent ParseXmlNode(XmlNode node)
        {
            InputComponent component = null;
            switch (node.Name)
            {
                case "button":
                    component = new InputButton();
                    break;
                case "checkBox":
                    component = new InputCheckBox();
                    break;
                case "comboBox":
                    component = new InputComboBox();
                    break;
                case "dataNavigator":
                    component = new InputDataNavigator();
                    break;
                case "datePicker":
                    component = new InputDatePicker();
                    break;
                case "groupHeader":
                    component = new InputGroupHeader();
                    break;
                case "htmlLabel":
                    component = new InputHtmlLabel();
                    break;
                case "image":
                    component = new InputImage();
                    break;
                case "label":
                    component = new InputLabel();
                    break;
                case "maskedTextBox":
                    component = new InputMaskedTextBox();
                    break;
                case "menu":
                    component = new InputMenu();
                    break;
                case "numericBox":
                    component = new InputNumericBox();
                    break;
                case "option":
                    component = new InputOption();
                    break;
                case "progressBar":
                    component = new InputProgressBar();
                    break;
                case "radioButton":
                    component = new InputRadioButton();
                    break;
                case "separator":
                    component = new InputSeparator();
                    break;
                case "splitButton":
                    component = new InputSplitButton();
                    break;
                case "textBox":
                    component = new InputTextBox();
                    break;
                case "timePicker":
                    component = new InputTimePicker();
                    break;
                case "trackBar":
                    component = new InputTrackBar();
                    break;
                default:
                    throw new System.ArgumentException(string.Format(Strings.Misc.UnknownComponentType, node.Name));
            }

            component.Name = InputUtil.Read(node, "name", string.Empty);

            return component;
        }

        internal void LoadState(System.Xml.XmlNode node, PersistExcludeFlags ignore)
        {
            // Each flag in ignore skips one group of attributes, so a subclass can load that group
            // itself or leave it alone. An attribute that is missing sets the property back to its
            // default, so values from earlier in the component's life are not kept.
            if ((ignore & PersistExcludeFlags.Text) == 0)
            {
                Text = InputUtil.Read(node, "text", string.Empty);
            }

            if ((ignore & PersistExcludeFlags.DisableOnNoData) == 0)
            {
                DisableOnNoData = InputUtil.Read(node, "disableOnNoData", true);
            }

            TypeConverter conv;
            string value;
            if ((ignore & PersistExcludeFlags.Font) == 0)
            {
                value = InputUtil.Read(node, "font", string.Empty);
                // Fonts are parsed with the invariant culture to match SaveState. A missing font
                // attribute sets Font to null, which means the font is inherited.
                if (value.Length > 0)
                {
                    conv = TypeDescriptor.GetConverter(typeof(Font));
                    Font = (Font)conv.ConvertFromString(null, CultureInfo.InvariantCulture, value);
                }
                else
                {
                    Font = null;
                }

                FontPadding = InputUtil.Read(node, "fontPadding", false);

                // The hex "foreColor0x" form, which SaveState writes as eight hex digits of ARGB,
                // takes precedence. The decimal "foreColor" form is read only when the hex form is
                // absent. A value that is not a number throws FormatException.
                value = InputUtil.Read(node, "foreColor0x", string.Empty);
                if (value.Length > 0)
                {
                    ForeColor = Color.FromArgb(int.Parse(value, System.Globalization.NumberStyles.AllowHexSpecifier));
                }
                else
                {
                    value = InputUtil.Read(node, "foreColor", string.Empty);
                    if (value.Length > 0)
                    {
                        ForeColor = Color.FromArgb(int.Parse(value));
                    }
                    else
                    {
                        ResetForeColor();
                    }
                }
            }

            // Enabled, visibility, tooltip and error text are always loaded; no
            // PersistExcludeFlags flag covers them.
            Enabled = InputUtil.Read(node, "enabled", true);

            value = InputUtil.Read(node, "visibility", string.Empty);
            if (value.Length > 0)
            {
                // Enum.Parse matches case-sensitively here, and an unknown name throws
                // ArgumentException.
                Visibility = (Visibility)Enum.Parse(typeof(Visibility), value);
            }
            else
            {
                Visibility = Visibility.Visible;
            }

            ToolTipText = InputUtil.Read(node, "toolTipText", string.Empty);

            ErrorText = InputUtil.Read(node, "errorText", string.Empty);

            if ((ignore & PersistExcludeFlags.TabStop) == 0)
            {
                TabStop = InputUtil.Read(node, "tabStop", false);
            }

            if ((ignore & PersistExcludeFlags.Break) == 0)
            {
                value = InputUtil.Read(node, "break", string.Empty);
                if (value.Length > 0)
                {
                    Break = (BreakType)Enum.Parse(typeof(BreakType), value);
                }
                else
                {
                    Break = BreakType.None;
                }
            }

            if ((ignore & PersistExcludeFlags.Height) == 0)
            {
                // ElementHeight is loaded before Height. The Height setter can reset ElementHeight
                // when Height moves between auto (-1) and fixed, but only outside Initializing.
                value = InputUtil.Read(node, "elementHeight", string.Empty);
                if (value.Length > 0)
                {
                    // int.Parse uses the current culture, while SaveState writes the value with
                    // int.ToString, also current-culture.
                    ElementHeight = int.Parse(value);
                }
                else
                {
                    ResetElementHeight();
                }

                value = InputUtil.Read(node, "height", string.Empty);
                if (value.Length > 0)
                {
                    Height = int.Parse(value);
                }
                else
                {
                    ResetHeight();
                }

                value = InputUtil.Read(node, "verticalAlign", string.Empty);
                if (value.Length > 0)
                {
                    VerticalAlign = (InputContentAlignment)Enum.Parse(typeof(InputContentAlignment), value);
                }
                else
                {
                    VerticalAlign = InputContentAlignment.NotSet;
                }
            }

            if ((ignore & PersistExcludeFlags.Width) == 0)
            {
                // ElementWidth is set before Width, for the same reason ElementHeight is set
                // before Height.
                value = InputUtil.Read(node, "elementWidth", string.Empty);
                if (value.Length > 0)
                {
                    ElementWidth = int.Parse(value);
                }
                else
                {
                    ResetElementWidth();
                }

                value = InputUtil.Read(node, "width", string.Empty);
                if (value.Length > 0)
                {
                    Width = int.Parse(value);
                }
                else
                {
                    ResetWidth();
                }

                value = InputUtil.Read(node, "horizontalAlign", string.Empty);
                if (value.Length > 0)
                {
                    HorizontalAlign = (InputContentAlignment)Enum.Parse(typeof(InputContentAlignment), value);
                }
                else
                {
                    HorizontalAlign = InputContentAlignment.NotSet;
                }
            }

            if ((ignore & PersistExcludeFlags.Padding) == 0)
            {
                value = InputUtil.Read(node, "padding", string.Empty);
                if (value.Length > 0)
                {
                    // Padding is parsed with the invariant culture, in the same format SaveState
                    // writes, for example "1, 2, 3, 4".
                    conv = TypeDescriptor.GetConverter(typeof(Padding));
                    Padding = (Padding)conv.ConvertFromString(null, CultureInfo.InvariantCulture, value);
                }
                else
                {
                    ResetPadding();
                }
            }
        }

        internal void SaveState(XmlWriter writer, PersistExcludeFlags ignore)
        {
            // Attributes are written only when they differ from the default, so a default-valued
            // component writes almost nothing. LoadState then restores each missing attribute to
            // its default.
            InputUtil.Write(writer, "name", this.Name, string.Empty);

            if ((ignore & PersistExcludeFlags.Text) == 0)
            {
                InputUtil.Write(writer, "text", this.Text, string.Empty);
            }

            if ((ignore & PersistExcludeFlags.DisableOnNoData) == 0)
            {
                InputUtil.Write(writer, "disableOnNoData", this.DisableOnNoData, true);
            }

            TypeConverter conv;
            string value;
            if ((ignore & PersistExcludeFlags.Font) == 0)
            {
                if (Font != null)
                {
                    conv = TypeDescriptor.GetConverter(typeof(Font));
                    value = conv.ConvertToString(null, CultureInfo.InvariantCulture, Font);
                    // A null font writes no attribute. On load, a missing font attribute becomes
                    // Font = null.
                    writer.WriteAttributeString("font", value);
                }

                InputUtil.Write(writer, "fontPadding", FontPadding, false);
                if (ShouldSerializeForeColor())
                {
                    // Colours are written as eight hex digits of ARGB. For example, opaque red has
                    // ARGB 0xFFFF0000 and is written as "FFFF0000".
                    writer.WriteAttributeString("foreColor0x", ForeColor.ToArgb().ToString("X8"));
                }
            }

            InputUtil.Write(writer, "enabled", Enabled, true);

            if (Visibility != Visibility.Visible)
                writer.WriteAttributeString("visibility", Visibility.ToString());

            InputUtil.Write(writer, "toolTipText", ToolTipText, string.Empty);
            InputUtil.Write(writer, "errorText", ErrorText, string.Empty);

            if ((ignore & PersistExcludeFlags.TabStop) == 0)
            {
                InputUtil.Write(writer, "tabStop", TabStop, false);
            }

            // Break.None is the value that is left out here, and LoadState also maps a missing
            // "break" attribute to None. The DefaultValue attribute on Break, however, says Row.
            if ((ignore & PersistExcludeFlags.Break) == 0 && Break != BreakType.None)
            {
                writer.WriteAttributeString("break", Break.ToString());
            }

            if ((ignore & PersistExcludeFlags.Height) == 0)
            {
                // ElementHeight is not written when Height is fixed and the vertical alignment is
                // Spread, because in that case the element height is derived from the layout.
                if (ShouldSerializeElementHeight())
                {
                    writer.WriteAttributeString("elementHeight", ElementHeight.ToString());
                }
                if (ShouldSerializeHeight())
                {
                    writer.WriteAttributeString("height", Height.ToString());
                }
                if (VerticalAlign != InputContentAlignment.NotSet)
                {
                    writer.WriteAttributeString("verticalAlign", VerticalAlign.ToString());
                }
            }

            if ((ignore & PersistExcludeFlags.Width) == 0)
            {
                if (ShouldSerializeElementWidth())
                {
                    writer.WriteAttributeString("elementWidth", ElementWidth.ToString());
                }
                if (ShouldSerializeWidth())
                {
                    writer.WriteAttributeString("width", Width.ToString());
                }
                if (HorizontalAlign != InputContentAlignment.NotSet)
                {
                    writer.WriteAttributeString("horizontalAlign", HorizontalAlign.ToString());
                }
            }

            if ((ignore & PersistExcludeFlags.Padding) == 0 && ShouldSerializePadding())
            {
                conv = TypeDescriptor.GetConverter(typeof(System.Windows.Forms.Padding));
                value = conv.ConvertToString(null, CultureInfo.InvariantCulture, this.Padding);
                writer.WriteAttributeString("padding", value);
            }
        }

        internal virtual void Load(System.Xml.XmlNode node)
        {

        }

        internal virtual void Save(System.Xml.XmlWriter writer)
        {

        }

        #endregion

        #region Binding

        /// <summary>
        /// Gets the binding context associated with this component.
        /// </summary>
        BindingContext IBindableComponent.BindingContext
        {
            get
            {
                return BindingContext;
            }
            set
            {
                // Compares by reference. Only a different context triggers
                // OnBindingContextChanged, which rebinds every binding and propagates the change
                // to the children.
                if (this.bindingContext != value)
                {
                    this.bindingContext = value;
                    OnBindingContextChanged();
                }
            }
        }

        /// <summary>
        /// Gets the collection of data bindings currently associated with this component.
        /// </summary>
        /// <returns>The <see cref="ControlBindingsCollection"></see> for this component.</returns>
        ControlBindingsCollection IBindableComponent.DataBindings
        {
            get
            {
                return dataBindings;
            }
        }

        /// <summary>
        /// Gets a reference to the collection of data bindings for the component.
        /// </summary>
        /// <value>A <see cref="System.Windows.Forms.ControlBindingsCollection"></see> that contains <see cref="System.Windows.Forms.Binding"></see> objects.</value>
        [C1Category("Data")]
        [C1Description("InputComponent.DataBindings", "Gets a reference to the collection of data bindings for the component.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]        
        [ParenthesizePropertyName(true)]
        public ControlBindingsCollection DataBindings
        {
            get
            {
                // The collection is created lazily on first access. DataBindingsInner and the
                // internal helpers read the field directly and may see null.
                if (dataBindings == null)
                {
                    //create a new collection just in time so that Siting is supported.
                    dataBindings = new ControlBindingsCollection(this);

                    // The CollectionChanged handler keeps dataSource and dataField in sync with
                    // the "BoundValue" binding and hooks the manager's events. Subclasses that
                    // return false from ShouldAttachBindingEvents skip all of this.
                    if (ShouldAttachBindingEvents)
                    {
                        dataBindings.CollectionChanged += new CollectionChangeEventHandler(DataBindings_CollectionChanged);
                    }
                }
                return dataBindings;
            }
        }

        /// <summary>
        /// Gets or sets the bound data value associated with this component.
        /// </summary>
        [C1Description("InputComponent.BoundValue", "Gets or sets the bound data value associated with this component.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]        
        [C1Category("Data")]
        [Browsable(false)]
        [Bindable(true)]
        public virtual object BoundValue
        {
            get 
            {
                // The base BoundValue is the Text value, and the setter writes to Text. A subclass
                // that does not override Text gets NotSupportedException from the Text setter.
                return Text;
            }
            set
            {
                // null is treated as DBNull, so clearing the source value and a database null take
                // the same path.
                if (value == null) value = DBNull.Value;

                // The value is compared before Text is set, so writing back the same value does
                // not raise TextChanged again.
                if (!object.Equals(BoundValue, value))
                {
                    if (value is string)
                    {
                        Text = (string)value;
                    }
                    else if (value is IConvertible)
                    {
                        // Non-string values are converted with the current culture. For example,
                        // 1.5 becomes "1,5" under a German culture.
                        Text = ((IConvertible)value).ToString(CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        // Values that are neither strings nor IConvertible, including DBNull,
                        // clear the text.
                        Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// The data source object for this input component.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
        [C1Category("Data")]
        [C1Description("InputComponent.DataSource", "The data source object for this input component.")]
        [AttributeProvider(typeof(System.ComponentModel.IListSource))]
        [DefaultValue(null)]
        public virtual object DataSource
        {
            get
            {
                return this.dataSource;
            }
            set
            {
                // Rebinds with the current DataField. If that fails, for example because the field
                // does not exist in the new source, the source is kept with an empty field and no
                // binding.
                if (this.dataSource != value)
                {
                    try
                    {
                        UseBinding(value, this.dataField);
                    }
                    catch
                    {
                        UseBinding(value, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// The field of the data source to which this component is bound
        /// </summary>
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design", typeof(UITypeEditor))]
        [C1Description("InputComponent.DataField", "The field of the data source to which this component is bound.")]
        [C1Category("Data")]
        public virtual string DataField
        {
            get
            {
                return this.dataField;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }

                if (this.dataField != value)
                {
                    // With no source yet, the field name is only stored. It is applied when
                    // DataSource is set later.
                    if (this.dataSource == null)
                    {
                        this.dataField = value;
                        return;
                    }

                    try
                    {
                        UseBinding(this.dataSource, value);
                    }
                    catch
                    {
                        UseBinding(this.dataSource, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether the component should be disabled when it is bound to an empty data source,
        /// i.e. when CurrencyManager.Count = 0.
        /// </summary>
        [C1Description("InputComponent.DisableOnNoData", "Indicates whether the component should be disabled when it is bound to an empty data source, i.e. when CurrencyManager.Count = 0.")]
        [C1Category("Behavior")]
        [DefaultValue(true)]
        public virtual bool DisableOnNoData
        {
            get { return XInputElement.GetDisableOnNoData(); }
            set
            {
                if (XInputElement.GetDisableOnNoData() != value)
                {
                    XInputElement.SetDisableOnNoData(value);
                    // Re-evaluated at once, so turning the flag off re-enables a component that
                    // was disabled because there was no data.
                    CheckCurrentRow(); 
                }
            }
        }

        /// <remarks>
        /// Used by code giving access to the internal ControlBindingsCollection object
        /// in order to set bindings for the component.
        /// </remarks>
        internal ControlBindingsCollection DataBindingsInner
        {
            get
            {
                return this.dataBindings;
            }
        }

        internal bool HasActiveBinding
        {
            get
            {
                // Reads the field directly so that checking for a binding does not create an empty
                // collection.
                ControlBindingsCollection dataBindings = this.dataBindings;
                if (dataBindings != null)
                {
                    Binding binding = GetDataBinding(dataBindings);
                    if (binding != null && binding.IsBinding)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <remarks>
        /// Used by code giving access to the internal BindingContext object
        /// in order to set bindingcontext for the component.
        /// </remarks>
        internal BindingContext BindingContextInner
        {
            get
            {
                return this.bindingContext;
            }
        }

        /// <summary>
        /// A context set on this component wins. Otherwise the panel's context is used, and the
        /// result is null when neither exists.
        /// </summary>
        internal BindingContext BindingContext
        {
            get
            {
                if (this.bindingContext != null)
                {
                    return this.bindingContext;
                }
                else if (_C1InputPanel != null)
                {
                    return _C1InputPanel.BindingContext;
                }
                return null;
            }
        }

        internal virtual void OnBindingContextChanged()
        {
            if (dataBindings != null)
            {
                for (int i = 0; i < dataBindings.Count; i++)
                {
                    Binding binding = dataBindings[i];
                    BindingSource source = binding.DataSource as BindingSource;
                    // A BindingSource whose own DataSource is still null is skipped. Rebinding it
                    // now would bind to nothing.
                    if (source == null || source.DataSource != null)
                    {
                        BindingContext.UpdateBinding(BindingContext, binding);
                    }
                }
            }

            InputComponentCollection componentCollection = GetComponents();
            if (componentCollection != null)
            {
                foreach (InputComponent current in componentCollection)
                {
                    // The change is passed only to children without their own context, since those
                    // children inherit this component's context through the panel.
                    if (current.BindingContextInner == null)
                    {
                        current.OnBindingContextChanged();
                    }
                }
            }
        }

        internal virtual Binding GetDataBinding(ControlBindingsCollection dataBindings)
        {
            // The value binding is the one on "BoundValue". Subclasses may treat a different
            // property as the bound value.
            return dataBindings["BoundValue"];
        }

        internal virtual void UpdateDataSource(object dataSource, object prevDataSource)
        {
            if (dataBindings != null)
            {
                // Iterates backwards because each match is removed and a new binding is appended.
                // A forward loop would skip items and would visit the appended bindings again.
                for (int i = dataBindings.Count - 1; i >= 0; i--)
                {
                    Binding binding = dataBindings[i];
                    if (binding.DataSource == prevDataSource)
                    {
                        dataBindings.RemoveAt(i);
                        // The new binding keeps the property name and member path and changes only
                        // the source object.
                        dataBindings.Add(new Binding(binding.PropertyName, dataSource, binding.BindingMemberInfo.BindingMember));
                    }
                }
            }
        }

        internal void BindManagerChanged()
        {
            if (!IsDisposed && dataBindings != null)
            {
                Binding binding = GetDataBinding(dataBindings);
                if (binding != null)
                {
                    BindingManagerBase manager = binding.BindingManagerBase;
                    // In design mode the check for available data and the event hooks are skipped,
                    // so components are never disabled on the design surface.
                    if (manager != null && !DesignMode)
                    {
                        CheckDataAvailable(manager);
                        if (ShouldAttachBindingEvents)
                        {
                            // The manager for the current context may have changed, so the
                            // handlers are attached to it again. AttachToBindingManager removes
                            // any earlier subscription first, so repeated calls do not stack.
                            AttachToBindingManager(manager);
                        }
                    }
                }
            }

            InputComponentCollection componentCollection = GetComponents();
            if (componentCollection != null)
            {
                // Recurses into child components whether or not this component has a binding.
                foreach (InputComponent current in componentCollection)
                {
                    current.BindManagerChanged();
                }
            }
        }

        internal void CheckCurrentRow()
        {
            if (!IsDisposed && dataBindings != null)
            {
                Binding binding = GetDataBinding(dataBindings);
                if (binding != null)
                {
                    BindingManagerBase manager = binding.BindingManagerBase;
                    if (manager != null && !DesignMode)
                    {
                        CheckDataAvailable(manager);
                    }
                }
            }
        }

        private void CheckDataAvailable(BindingManagerBase manager)
        {
            // A manager with zero rows, or with no current row (Position == -1), counts as no
            // data. The component is disabled only when DisableOnNoData is on.
            if (XInputElement.GetDisableOnNoData() && manager != null && (manager.Count == 0 || manager.Position == -1))
            {
                // The user's Enabled value is saved only on the first switch into the no-data
                // state. A second call must not overwrite the saved value with the forced false.
                if (!XInputElement.IsNoDataDisabled())
                {
                    XInputElement.SetNoDataDisabled(true);
                    XInputElement.SetSavedEnabled(XInputElement.GetEnabled());
                    XInputElement.SetEnabled(false);
                }
            }
            else if (XInputElement.IsNoDataDisabled())
            {
                XInputElement.SetNoDataDisabled(false);
                // Leaving the no-data state restores the user's Enabled value, including changes
                // made through the Enabled setter while the component was disabled.
                XInputElement.SetEnabled(XInputElement.GetSavedEnabled());
            }
        }

        private void UseBinding(object dataSource, string dataMember)
        {
            if (dataBindings != null)
            {
                // Any existing value binding is removed before a new one is added. Removing it
                // raises CollectionChanged, which may clear dataSource and dataField.
                Binding binding = dataBindings["BoundValue"];
                if (binding != null)
                {
                    dataBindings.Remove(binding);
                }
            }

            // A binding is created only when there is both a source and a non-empty member.
            // Otherwise the values are only stored; a null source clears the stored source.
            // Binding creation may throw for a member that does not exist, and the DataSource and
            // DataField setters catch that.
            if (dataSource != null && dataMember.Length > 0)
            {
                this.DataBindings.Add(new Binding("BoundValue", dataSource, dataMember));
            }
            else
            {
                this.dataSource = dataSource;
                this.dataField = dataMember;
            }
        }

        private void DataBindings_CollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            Binding binding = e.Element as Binding;
            if (e.Action == CollectionChangeAction.Remove && binding != null)
            {
                BindingManagerBase manager = binding.BindingManagerBase;
                if (manager != null && !DesignMode)
                {
                    CurrencyManager currencyManager = manager as CurrencyManager;
                    if (currencyManager != null)
                    {
                        // When a binding is removed, the handler is taken off whichever event
                        // AttachToBindingManager used: ItemChanged for a CurrencyManager,
                        // PositionChanged for any other manager.
                        currencyManager.ItemChanged -= new ItemChangedEventHandler(BindingManager_CurrentItemChanged);
                    }
                    else
                    {
                        manager.PositionChanged -= new EventHandler(BindingManager_CurrentItemChanged);
                    }
                }
            }

            // Calling the DataBindings property here would create the collection if it were
            // missing. This handler only runs on an existing collection, so it is not created
            // here.
            Binding valueBinding = GetDataBinding(DataBindings);
            if (valueBinding != null)
            {
                // A change to some other binding is ignored. A null Element means the whole
                // collection changed, and that is always handled.
                if ((binding == null) || ReferenceEquals(valueBinding, binding))
                {
                    if (ShouldUpdateDataSource)
                    {
                        this.dataSource = valueBinding.DataSource;
                        this.dataField = valueBinding.BindingMemberInfo.BindingMember;
                    }
                    BindingManagerBase manager = valueBinding.BindingManagerBase;
                    if (manager != null)
                    {
                        if (!DesignMode)
                        {
                            AttachToBindingManager(manager);
                            CheckDataAvailable(manager);
                        }
                    }
                }
            }
            else
            {
                if (ShouldUpdateDataSource)
                {
                    // With no value binding left, the stored source and field are cleared.
                    // CheckDataAvailable(null) then re-enables a component that was disabled for
                    // lack of data.
                    this.dataSource = null;
                    this.dataField = "";
                }
                CheckDataAvailable(null);
            }
        }

        private void AttachToBindingManager(BindingManagerBase manager)
        {
            CurrencyManager currencyManager = manager as CurrencyManager;
            if (currencyManager != null)
            {
                // The handler is removed before it is added again, so calling this repeatedly
                // leaves exactly one subscription.
                currencyManager.ItemChanged -= new ItemChangedEventHandler(BindingManager_CurrentItemChanged);
                currencyManager.ItemChanged += new ItemChangedEventHandler(BindingManager_CurrentItemChanged);
            }
            else
            {
                manager.PositionChanged -= new EventHandler(BindingManager_CurrentItemChanged);
                manager.PositionChanged += new EventHandler(BindingManager_CurrentItemChanged);
            }
        }

        private void BindingManager_CurrentItemChanged(object sender, EventArgs e)
        {
            CheckCurrentRow();
        }

        private void BindingManager_CurrentItemChanged(object sender, ItemChangedEventArgs e)
        {
            CheckCurrentRow();
        }

        #endregion

        #region Basic properties & methods

        /// <summary>
        /// Determines whether the <see cref="InputComponent"/> is disposed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDisposed
        {
            get { return _disposed; }
        }

        /// <summary>
        /// Gets the <see cref="C1InputPanel"/> that is associated with this input element.
        /// </summary>
        /// <value>The <see cref="C1InputPanel"/> instance or null, if the element is standalone.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1InputPanel InputPanel
        {
            get { return _C1InputPanel; }
            internal set { if (value != null) SetInputPanel(value); }
        }

        /// <summary>
        /// Gets the object that contains this component.
        /// </summary>
        /// <value>The owner of this component.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Parent
        {
            get { return _ownerComponent; }
        }

        /// <summary>
        /// Gets a whether that component has input focus.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Focused
        {
            get { return _element.IsFocused(); }
        }

        /// <summary>
        /// Gets or sets the name of the component.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {
                // Once sited, the component takes its name from the Site, and the Name setter's
                // stored value (_id) is ignored until it is unsited.
                if (this.Site == null)
                {
                    return _id;
                }
                else
                {
                    return this.Site.Name;
                }

            }
            set
            {
                _id = (value != null) ? value : string.Empty;
            }
        }

        internal string ID
        {
            get { return _id; }
        }


        private const int defaultElementHeight = -1;

        /// <summary>
        /// Gets or sets the height of the inner element.
        /// </summary>
        [C1Category("Layout")]
        [Localizable(true)]
        [C1Description("InputComponent.ElementHeight", "The height of the inner element.")]
        public virtual int ElementHeight
        {
            get { return XInputElement.GetElementHeight(); }
            set
            {
                // Outside initialization, a fixed ElementHeight is ignored while Height is fixed
                // and the alignment is Spread, because the element then fills the height. Loading
                // XML during initialization bypasses this rule.
                if (!Initializing && value != -1 && Height != -1 && EffectiveVerticalAlign == InputContentAlignment.Spread)
                    return;
                XInputElement.SetElementHeight(value);
            }
        }

        /// <summary>
        /// A virtual method that indicates whether the <see cref="ElementHeight"/> property should be persisted.
        /// </summary>
        /// <returns>true if the <see cref="ElementHeight"/> property should be persisted, otherwise false.</returns>
        /// <remarks>Derived classes may override this method and implement their own logic.</remarks>
        protected virtual bool ShouldSerializeElementHeight()
        {
            // This mirrors the setter rule, so a value the setter would reject is never written
            // out.
            return this.ElementHeight != DefaultElementHeight && (Height == -1 || EffectiveVerticalAlign != InputContentAlignment.Spread);
        }

        /// <summary>
        /// Resets the <see cref="ElementHeight"/> property to its default value.
        /// </summary>
        protected virtual void ResetElementHeight()
        {
            ElementHeight = DefaultElementHeight;
        }

        /// <summary>
        /// Gets a default value of the <see cref="ElementHeight"/> property.
        /// </summary>
        /// <remarks>Derived classes may override this property and implement their own logic.</remarks>
        protected virtual int DefaultElementHeight
        {
            get
            {
                return defaultElementHeight;
            }
        }

        private const int defaultElementWidth = -1;

        /// <summary>
        /// Gets or sets the width of the inner element.
        /// </summary>
        [C1Category("Layout")]
        [Localizable(true)]
        [C1Description("InputComponent.ElementWidth", "The width of the inner element.")]
        public virtual int ElementWidth
        {
            get { return XInputElement.GetElementWidth(); }
            set
            {
                // Same rule as ElementHeight, applied to Width and horizontal Spread.
                if (!Initializing && value != -1 && Width != -1 && EffectiveHorizontalAlign == InputContentAlignment.Spread)
                    return;
                XInputElement.SetElementWidth(value);
            }
        }

        /// <summary>
        /// A virtual method that indicates whether the <see cref="ElementWidth"/> property should be persisted.
        /// </summary>
        /// <returns>true if the <see cref="ElementWidth"/> property should be persisted, otherwise false.</returns>
        /// <remarks>Derived classes may override this method and implement their own logic.</remarks>
        protected virtual bool ShouldSerializeElementWidth()
        {
            return ElementWidth != DefaultElementWidth && (Width == -1 || EffectiveHorizontalAlign != InputContentAlignment.Spread);
        }

        /// <summary>
        /// Resets the <see cref="ElementWidth"/> property to its default value.
        /// </summary>
        protected virtual void ResetElementWidth()
        {
            ElementWidth = DefaultElementWidth;
        }

        /// <summary>
        /// Gets a default value of the <see cref="ElementWidth"/> property.
        /// </summary>
        /// <remarks>Derived classes may override this property and implement their own logic.</remarks>
        protected virtual int DefaultElementWidth
        {
            get
            {
                return defaultElementWidth;
            }
        }

        private const int defaultHeight = -1;

        /// <summary>
        /// Gets or sets the height of the component. Set to -1 to let the component calculate it automatically.
        /// </summary>
        [C1Category("Layout")]
        [Localizable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [C1Description("InputComponent.Height", "The height of the component. Set to -1 to let the component calculate it automatically.")]
        public virtual int Height
        {
            get
            {
                // The getter reports -1 whenever the element is auto-sized, whatever size the
                // element currently has.
                if (!XInputElement.IsAutoHeight())
                    return XInputElement.GetHeight();
                else
                    return -1;
            }
            set
            {
                bool doResetElementHeight = false;
                // The condition is true only when Height switches between auto and fixed, for
                // example from -1 to 30 or from 30 to -1. In that case, with Spread alignment,
                // ElementHeight is reset.
                if (!Initializing && (Height == -1) == (value != -1))
                {
                    // The alignment is read before SetHeight because the reset decision depends on
                    // the state before the change.
                    doResetElementHeight = EffectiveVerticalAlign == InputContentAlignment.Spread;
                }
                this.XInputElement.SetHeight(value);
                if (doResetElementHeight)
                    ResetElementHeight();
            }
        }

        /// <summary>
        /// A virtual method that indicates whether the <see cref="Height"/> property should be persisted.
        /// </summary>
        /// <returns>true if the <see cref="Height"/> property should be persisted, otherwise false.</returns>
        /// <remarks>Derived classes may override this method and implement their own logic.</remarks>
        protected virtual bool ShouldSerializeHeight()
        {
            return Height != DefaultHeight;
        }

        /// <summary>
        /// Resets the <see cref="Height"/> property to its default value.
        /// </summary>
        protected virtual void ResetHeight()
        {
            Height = DefaultHeight;
        }

        /// <summary>
        /// Gets a default value of the <see cref="Height"/> property.
        /// </summary>
        /// <remarks>Derived classes may override this property and implement their own logic.</remarks>
        protected virtual int DefaultHeight
        {
            get
            {
                return defaultHeight;
            }
        }

        private const int defaultWidth = -1;

        /// <summary>
        /// Gets or sets the width of the component. Set to -1 to have the component calculate it automatically.
        /// </summary>
        [Localizable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [C1Category("Layout")]
        [C1Description("InputComponent.Width", "The width of the component. Set to -1 to have the component calculate it automatically.")]
        public virtual int Width
        {
            get
            {
                if (!XInputElement.IsAutoWidth())
                    return XInputElement.GetWidth();
                else
                    return -1;
            }
            set
            {
                bool doResetElementWidth = false;
                // Same auto/fixed switch rule as Height, applied to the width.
                if (!Initializing && (Width == -1) == (value != -1))
                {
                    doResetElementWidth = EffectiveHorizontalAlign == InputContentAlignment.Spread;
                }
                this.XInputElement.SetWidth(value);
                if (doResetElementWidth)
                    ResetElementWidth();
            }
        }

        /// <summary>
        /// A virtual method that indicates whether the <see cref="Width"/> property should be persisted.
        /// </summary>
        /// <returns>true if the <see cref="Width"/> property should be persisted, otherwise false.</returns>
        /// <remarks>Derived classes may override this method and implement their own logic.</remarks>
        protected virtual bool ShouldSerializeWidth()
        {
            return Width != DefaultWidth;
        }

        /// <summary>
        /// Resets the <see cref="Width"/> property to its default value.
        /// </summary>
        protected virtual void ResetWidth()
        {
            Width = DefaultWidth;
        }

        /// <summary>
        /// Gets a default value of the <see cref="Width"/> property.
        /// </summary>
        /// <remarks>Derived classes may override this property and implement their own logic.</remarks>
        protected virtual int DefaultWidth
        {
            get
            {
                return defaultWidth;
            }
        }

        /// <summary>
        /// Gets or sets how content is horizontally aligned within the <see cref="InputComponent"/>.
        /// </summary>
        [C1Category("Layout")]
        [Localizable(true)]
        [DefaultValue(InputContentAlignment.NotSet)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [C1Description("InputComponent.HorizontalAlign", "Gets or sets how content is horizontally aligned within the InputComponent.")]
        public virtual InputContentAlignment HorizontalAlign
        {
            get { return _style.GetHorizontalAlign(); }
            set
            {
                if (Initializing)
                {
                    _style.SetHorizontalAlign(value);
                    return;
                }
                // ElementWidth is reset only when the effective alignment moves into or out of
                // Spread. NotSet resolves through NotSetHorizontalAlign, which is Spread by
                // default.
                bool doResetElementWidth = EffectiveHorizontalAlign == InputContentAlignment.Spread;
                _style.SetHorizontalAlign(value);
                if (doResetElementWidth != (EffectiveHorizontalAlign == InputContentAlignment.Spread))
                    ResetElementWidth();
            }
        }

        /// <summary>
        /// Gets the default content alignment that is applied when the <see cref="HorizontalAlign"/> property is set
        /// to <see cref="InputContentAlignment.NotSet"/>.
        /// </summary>
        /// <remarks>Derived classes may override this property and implement their own logic.</remarks>
        protected virtual InputContentAlignment NotSetHorizontalAlign
        {
            get
            {
                return InputContentAlignment.Spread;
            }
        }

        /// <summary>
        /// Gets the actual content alignment within the element.
        /// </summary>
        internal InputContentAlignment EffectiveHorizontalAlign
        {
            get
            {
                InputContentAlignment horzAlign = HorizontalAlign;
                if (horzAlign == InputContentAlignment.NotSet) horzAlign = NotSetHorizontalAlign;
                return horzAlign;
            }
        }

        /// <summary>
        /// Gets or sets how content is horizontally aligned within the <see cref="InputComponent"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use the InputComponent.HorizontalAlign property instead.")]
        public ContentAlignment HorizontalAlignment
        {
            get
            {
                // This is a direct cast. It assumes InputContentAlignment shares numeric values
                // with ContentAlignment.
                return (ContentAlignment)HorizontalAlign;
            }
            set
            {
                HorizontalAlign = (InputContentAlignment)value;
            }
        }

        /// <summary>
        /// Gets or sets how content is vertically aligned within the <see cref="InputComponent"/>.
        /// </summary>
        [C1Category("Layout")]
        [Localizable(true)]
        [DefaultValue(InputContentAlignment.NotSet)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [C1Description("InputComponent.VerticalAlign", "Gets or sets how content is vertically aligned within the InputComponent.")]
        public virtual InputContentAlignment VerticalAlign
        {
            get { return _style.GetVerticalAlign(); }
            set
            {
                if (Initializing)
                {
                    _style.SetVerticalAlign(value);
                    return;
                }
                // Same rule as HorizontalAlign, applied to the vertical direction and
                // ElementHeight.
                bool doResetElementHeight = EffectiveVerticalAlign == InputContentAlignment.Spread;
                _style.SetVerticalAlign(value);
                if (doResetElementHeight != (EffectiveVerticalAlign == InputContentAlignment.Spread))
                    ResetElementHeight();
            }
        }

        /// <summary>
        /// Gets the default content alignment that is applied when the <see cref="VerticalAlign"/> property is set
        /// to <see cref="InputContentAlignment.NotSet"/>.
        /// </summary>
        /// <remarks>Derived classes may override this property and implement their own logic.</remarks>
        protected virtual InputContentAlignment NotSetVerticalAlign 
		{
            get
            {
                return InputContentAlignment.Spread;
            }
        }

        /// <summary>
        /// Gets the actual content alignment within the element.
        /// </summary>
        internal InputContentAlignment EffectiveVerticalAlign
        {
            get
            {
                InputContentAlignment vertAlign = VerticalAlign;
                if (vertAlign == InputContentAlignment.NotSet) vertAlign = NotSetVerticalAlign;
                return vertAlign;
            }
        }

        /// <summary>
        /// Gets or sets how content is vertically aligned within the <see cref="InputComponent"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use the InputComponent.VerticalAlign property instead.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContentAlignment VerticalAlignment
        {
            get
            {
                return (ContentAlignment)VerticalAlign;
            }
            set
            {
                VerticalAlign = (InputContentAlignment)value;
            }
        }

        /// <summary>
        /// Specifies padding within the input component.
        /// </summary>
        [C1Category("Layout")]
        [C1Description("InputComponent.Padding", "Specifies padding within the input component.")]
        [Localizable(true)]
        public virtual Padding Padding
        {
            get { return _padding; }
            set
            {
                // Both size and layout are invalidated, because padding changes the component's
                // measured size as well as where it sits.
                if (_padding != value)
                {
                    _padding = value;
                    XInputElement.InvalidateSize();
                    XInputElement.InvalidateLayout();
                }
            }
        }

        /// <summary>
        /// A virtual method that indicates whether the <see cref="Padding"/> property should be persisted.
        /// </summary>
        /// <returns>true if the <see cref="Padding"/> property should be persisted, otherwise false.</returns>
        /// <remarks>Derived classes may override this method and implement their own logic.</remarks>
        protected bool ShouldSerializePadding()
        {
            return Padding != DefaultPadding;
        }

        /// <summary>
        /// Resets the <see cref="Padding"/> property to its default value.
        /// </summary>
        protected void ResetPadding()
        {
            Padding = DefaultPadding;
        }

        /// <summary>
        /// Gets a default value of the <see cref="Padding"/> property.
        /// </summary>
        /// <remarks>Derived classes may override this property and implement their own logic.</remarks>
        protected virtual Padding DefaultPadding
        {
            get
            {
                return new System.Windows.Forms.Padding(0);
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the component can respond to user interaction.
        /// </summary>
        [C1Category("Behavior")]
        [DefaultValue(true)]
        [C1Description("InputComponent.Enabled", "Indicates whether the component can respond to user interaction.")]
        public virtual bool Enabled
        {
            get
            {
                // While the component is disabled for lack of data, the getter returns the user's
                // saved value rather than the forced false.
                if (!XInputElement.IsNoDataDisabled())
                    return XInputElement.GetEnabled();
                else
                    return XInputElement.GetSavedEnabled();
            }
            set
            {
                // While the component is disabled for lack of data, the setter writes only the
                // saved value. The new value takes effect when data returns.
                if (XInputElement.IsNoDataDisabled())
                {
                    XInputElement.SetSavedEnabled(value);
                }
                else
                {
                    XInputElement.SetEnabled(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the display state of the element.
        /// </summary>
        [C1Category("Behavior")]
        [DefaultValue(C1.Win.C1InputPanel.Visibility.Visible)]
        [C1Description("InputComponent.Visibility", "The display state of the component.")]
        public virtual C1.Win.C1InputPanel.Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    // Without a panel, or on the design surface, the element is always shown, so
                    // hidden components can still be selected in the designer.
                    XInputElement.UpdateVisible(this._C1InputPanel == null || this._C1InputPanel.InDesignMode ? true : value == C1.Win.C1InputPanel.Visibility.Visible);
                    XInputElement.InvalidateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can give the focus to the <see cref="InputComponent"/> using the TAB key.
        /// </summary>
        [C1Category("Behavior")]
        [DefaultValue(true)]
        [C1Description("InputComponent.TabStop", "Indicates whether the user can give the focus to this component using the TAB key.")]
        public virtual bool TabStop
        {
            get { return XInputElement.GetTabStop(); }
            set { XInputElement.SetTabStop(value); }
        }


        /// <summary>
        /// Gets or sets a value determining how the layout should break the flow after the <see cref="InputComponent"/>
        /// </summary>
        [C1Category("Layout")]
        [DefaultValue(BreakType.Row)]
        [Localizable(true)]
        [C1Description("InputComponent.Break", "Specifies how the layout should break the flow after the component.")]
        public virtual BreakType Break
        {
            get { return XInputElement.GetBreak(); }
            set { XInputElement.SetBreak(value); }
        }

        /// <summary>
        /// Gets or sets the text that appears as a ToolTip for this component (may include HTML tags).
        /// </summary>
        [C1Category("Behavior")]
        [DefaultValue("")]
        [Localizable(true)]
        [C1Description("InputComponent.ToolTip", "The text that appears as a ToolTip for this component (may include HTML tags).")]
        [Editor("C1.Win.C1InputPanel.Design.ToolTipEditor, C1.Win.C1InputPanel.4.Design, Version=4.0.20142.181", typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string ToolTipText
        {
            get { return XInputElement.GetToolTipText(); }
            set
            {
                if (value == null) value = string.Empty;

                // The tooltip is pushed only when the value changes. Setting ErrorText does not
                // call OnPropertyChanged.
                if (value != ToolTipText)
                {
                    XInputElement.SetToolTipText(value);
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the error description that appears as a ToolTip for this component (may include HTML tags).
        /// </summary>
        [C1Category("Behavior")]
        [DefaultValue("")]
        [Localizable(true)]
        [C1Description("InputComponent.ErrorText", "Error description string with optional HTML tags.")]
        [Editor("C1.Win.C1InputPanel.Design.ToolTipEditor, C1.Win.C1InputPanel.4.Design, Version=4.0.20142.181", typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string ErrorText
        {
            get { return XInputElement.GetErrorText(); }
            set
            {
                if (value == null) value = string.Empty;

                if (value != ErrorText)
                {
                    XInputElement.SetErrorText(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the object that contains data about the component.
        /// </summary>
        [C1Category("Data")]
        [Bindable(true)]
        [Localizable(false)]
        [TypeConverter(typeof(StringConverter))]
        [DefaultValue(null)]
        [C1Description("InputComponent.Tag", "User-defined data associated with the object.")]
        public object Tag
        {
            get { return XInputElement.GetTag(); }
            set { XInputElement.SetTag(value); }
        }

        /// <summary>
        /// Gets or sets the text associated with this component.
        /// </summary>
        [C1Category("Appearance")]
        [Localizable(true)]
        [DefaultValue("")]
        [C1Description("InputComponent.Text", "The text associated with this component.")]
        [Bindable(true)]
        public virtual string Text
        {
            get
            {
                return string.Empty;
            }
            set
            {
                // The base component has no text. Subclasses that support text must override both
                // accessors.
                throw new NotSupportedException(Strings.Misc.SettingTextNotSupported);
            }
        }

        /// <summary>
        /// Gets the position of the <see cref="InputComponent"/> within its parent (if not, return <see cref="Rectangle.Empty"/>).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [C1Description("InputComponent.Bounds", "Gets the position of the component within its parent.")]
        public Rectangle Bounds
        {
            get { return XInputElement.GetBounds(); }
        }

        /// <summary>
        /// Gets or sets the Font used on the InputComponent.
        /// </summary>
        [C1Category("Appearance")]
        [Localizable(true)]
        [DefaultValue(null)]
        [C1Description("InputComponent.Font", "The Font used by the InputComponent.")]
        public Font Font
        {
            get { return _style.GetFont(); }
            set { _style.SetFont(value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether padding should be used in the Component in order to avoid text clipping
        /// caused by oversized fonts.
        /// </summary>
        [C1Category("Appearance")]
        [Localizable(true)]
        [DefaultValue(false)]
        [C1Description("InputComponent.FontPadding", "Indicates whether the InputComponent should use padding to avoid text clipping.")]
        public virtual bool FontPadding
        {
            get { return _style.GetFontPadding(); }
            set { _style.SetFontPadding(value); }
        }

        /// <summary>
        /// Gets or sets the Color used to display text in the InputComponent.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("InputComponent.ForeColor", "The Color used to display text in the InputComponent.")]
        public Color ForeColor
        {
            get { return _style.GetForeColor(); }
            set { _style.SetForeColor(value); }
        }


        /// <summary>
        /// A virtual method that indicates whether the <see cref="ForeColor"/> property should be persisted.
        /// </summary>
        /// <returns>true if the <see cref="ForeColor"/> property should be persisted, otherwise false.</returns>
        /// <remarks>Derived classes may override this method and implement their own logic.</remarks>
        protected bool ShouldSerializeForeColor()
        {
            return !ForeColor.IsEmpty;
        }

        /// <summary>
        /// Resets the <see cref="ForeColor"/> property to its default value.
        /// </summary>
        protected void ResetForeColor()
        {
            ForeColor = System.Drawing.Color.Empty;
        }

        /// <summary>
        /// Occurs when the component is validating.
        /// </summary>
        [C1Category("Focus")]
        [C1Description("InputComponent.Validating", "Fires to validate the contents of a component before it loses focus.")]
        public event System.ComponentModel.CancelEventHandler Validating;

        /// <summary>
        /// Fires the Validating event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            if (this.Validating != null)
                Validating(this, e);
        }

        internal void OnComponentValidating(CancelEventArgs e)
        {
            if (!IsDisposed && _element != null)
            {
                // The element is flagged as validating for the duration of the handlers. If a
                // handler throws, the flag is not cleared.
                _element.SetValidating(true);
                OnValidating(e);
                _element.SetValidating(false);
            }
        }

        /// <summary>
        /// Occurs when the component is finished validating.
        /// </summary>
        [C1Category("Focus")]
        [C1Description("InputComponent.Validated", "Fires after the contents of a component have been validated.")]
        public event System.EventHandler Validated;

        /// <summary>
        /// Fires the Vaidated event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnValidated(System.EventArgs e)
        {
            if (this.Validated != null)
                Validated(this, e);
        }

        internal void OnComponentValidated(EventArgs e)
        {
            if (!IsDisposed)
            {
                OnValidated(e);
            }
        }

        /// <summary>
        /// Occurs when a key is pressed while the component has focus.
        /// </summary>
        [C1Category("Key")]
        [C1Description("InputComponent.KeyDown", "Fires when a key is pressed while the component has focus.")]
        public event System.Windows.Forms.KeyEventHandler KeyDown;

        /// <summary>
        /// Fires the KeyDown event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (this.KeyDown != null)
                KeyDown(this, e);
        }

        internal void OnComponentKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (!IsDisposed)
            {
                OnKeyDown(e);
            }
        }

        /// <summary>
        /// Occurs when a key is pressed while the component has focus.
        /// </summary>
        [C1Category("Key")]
        [C1Description("InputComponent.KeyPress", "Fires when a key is pressed while the component has focus.")]
        public event System.Windows.Forms.KeyPressEventHandler KeyPress;

        /// <summary>
        /// Fires the KeyPress event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            if (this.KeyPress != null)
                KeyPress(this, e);
        }

        internal void OnComponentKeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            if (!IsDisposed)
            {
                OnKeyPress(e);
            }
        }

        /// <summary>
        /// Occurs when a key is released while the component has focus.
        /// </summary>
        [C1Category("Key")]
        [C1Description("InputComponent.KeyUp", "Fires when a key is released while the component has focus.")]
        public event System.Windows.Forms.KeyEventHandler KeyUp;

        /// <summary>
        /// Fires the KeyUp event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            if (this.KeyUp != null)
                KeyUp(this, e);
        }

        internal void OnComponentKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            if (!IsDisposed)
            {
                OnKeyUp(e);
            }
        }

        /// <summary>
        /// Occurs when the component is got focus.
        /// </summary>
        [C1Category("Focus")]
        [C1Description("InputComponent.GotFocus", "Fires when the component receives the focus.")]
        public event System.EventHandler GotFocus;

        /// <summary>
        /// Fires the GotFocus event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnGotFocus(System.EventArgs e)
        {
            if (this.GotFocus != null)
                GotFocus(this, e);
        }

        internal void OnComponentGotFocus()
        {
            if (!IsDisposed)
            {
                OnGotFocus(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the component has been lost focus.
        /// </summary>
        [C1Category("Focus")]
        [C1Description("InputComponent.LostFocus", "Fires when the component loses the focus.")]
        public event System.EventHandler LostFocus;

        /// <summary>
        /// Fires the LostFocus event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnLostFocus(System.EventArgs e)
        {
            if (this.LostFocus != null)
                LostFocus(this, e);
        }

        internal void OnComponentLostFocus()
        {
            if (!IsDisposed)
            {
                OnLostFocus(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the component is clicked.
        /// </summary>
        [C1Category("Action")]
        [C1Description("InputComponent.Click", "Fires when the component is clicked.")]
        public event System.EventHandler Click;

        /// <summary>
        /// Fires the Click event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnClick(System.EventArgs e)
        {
            if (this.Click != null)
                Click(this, e);
        }

        internal void OnComponentClicked(bool releaseCapture)
        {
            if (!IsDisposed)
            {
                // Mouse capture is released before the handlers run, so a handler that opens a
                // dialog does not leave the mouse captured.
                if (releaseCapture)
                    NativeMethods.ReleaseCapture();
                OnClick(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the component is double-clicked.
        /// </summary>
        [C1Category("Action")]
        [C1Description("InputComponent.DoubleClick", "Fires when the component is double-clicked.")]
        public event System.EventHandler DoubleClick;

        /// <summary>
        /// Fires the DoubleClick event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnDoubleClick(System.EventArgs e)
        {
            if (this.DoubleClick != null)
                DoubleClick(this, e);
        }

        internal void OnComponentDoubleClicked(bool releaseCapture)
        {
            if (!IsDisposed)
            {
                if (releaseCapture)
                    NativeMethods.ReleaseCapture();
                OnDoubleClick(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when a context menu should appear.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("InputComponent.ContextMenuShowing", "Fires when the context menu should appear.")]
        public event C1.Win.C1InputPanel.ContextMenuShowingEventHandler ContextMenuShowing;

        /// <summary>
        /// Fires the ContextMenuShowing event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnContextMenuShowing(C1.Win.C1InputPanel.ContextMenuShowingEventArgs e)
        {
            if (this.ContextMenuShowing != null)
                ContextMenuShowing(this, e);
        }

        internal void OnComponentContextMenuShowing(ContextMenuShowingEventArgs e)
        {
            if (!IsDisposed)
            {
                OnContextMenuShowing(e);
            }
        }

        /// <summary>
        /// Occurs when the value of the Text property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("InputComponent.TextChanged", "Fires when the value of the Text property changes.")]
        public event System.EventHandler TextChanged;

        /// <summary>
        /// Fires the TextChanged event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnTextChanged(System.EventArgs e)
        {
            if (this.TextChanged != null)
            {
                TextChanged(this, e);
            }
        }

        internal virtual void RaiseTextChanged()
        {
            if (!IsDisposed)
            {
                // Each text change also raises BoundValueChanged, which lets the binding push the
                // new value back to the source.
                OnTextChanged(System.EventArgs.Empty);
                OnComponentBoundValueChanged(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the value of the BoundValue property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("InputComponent.BoundValueChanged", "Fires when the value of the BoundValue property changes.")]
        public event System.EventHandler BoundValueChanged;

        /// <summary>
        /// Fires the BoundValueChanged event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnBoundValueChanged(System.EventArgs e)
        {
            if (this.BoundValueChanged != null)
            {
                BoundValueChanged(this, e);
            }
        }

        internal void OnComponentBoundValueChanged(EventArgs e)
        {
            if (!IsDisposed)
            {
                OnBoundValueChanged(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the user commits changes to the component contents.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("InputComponent.ChangeCommitted", "Fires when the user commits changes to the component contents.")]
        public event System.EventHandler ChangeCommitted;

        /// <summary>
        /// Fires the ChangeCommitted event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnChangeCommitted(System.EventArgs e)
        {
            if (this.ChangeCommitted != null)
                ChangeCommitted(this, e);

        }

        internal void OnComponentChangeCommitted()
        {
            if (!IsDisposed)
            {
                OnChangeCommitted(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the user cancels changes to the component contents.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("InputComponent.ChangeCanceled", "Fires when the user cancels changes to the component contents.")]
        public event System.EventHandler ChangeCanceled;

        /// <summary>
        /// Fires the ChangeCanceled event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnChangeCanceled(System.EventArgs e)
        {
            if (this.ChangeCanceled != null)
                ChangeCanceled(this, e);
        }

        internal void OnComponentChangeCanceled()
        {
            if (!IsDisposed)
            {
                OnChangeCanceled(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the user presses a mouse button on the component.
        /// </summary>
        [C1Category("Mouse")]
        [C1Description("InputComponent.MouseDown", "Fires when the user presses a mouse button on the component.")]
        public event System.Windows.Forms.MouseEventHandler MouseDown;

        /// <summary>
        /// Fires the MouseDown event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (this.MouseDown != null)
                MouseDown(this, e);
        }

        internal virtual void RaiseMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                OnMouseDown(e);
            }
        }

        /// <summary>
        /// Occurs when the user moves the mouse over the component.
        /// </summary>
        [C1Category("Mouse")]
        [C1Description("InputComponent.MouseMove", "Fires when the user moves the mouse over the component.")]
        public event System.Windows.Forms.MouseEventHandler MouseMove;

        /// <summary>
        /// Fires the MouseMove event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (this.MouseMove != null)
                MouseMove(this, e);
        }

        internal void OnComponentMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                OnMouseMove(e);
            }
        }

        /// <summary>
        /// Occurs when the user releases a mouse button over the component.
        /// </summary>
        [C1Category("Mouse")]
        [C1Description("InputComponent.MouseUp", "Fires when the user releases a mouse button over the component.")]
        public event System.Windows.Forms.MouseEventHandler MouseUp;

        /// <summary>
        /// Fires the MouseUp event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (this.MouseUp != null)
                MouseUp(this, e);
        }

        internal void OnComponentMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                OnMouseUp(e);
            }
        }

        /// <summary>
        /// Occurs when the mouse enters the bounds of a component.
        /// </summary>
        [C1Category("Mouse")]
        [C1Description("InputComponent.MouseEnter", "Fires when the mouse enters the bounds of a component.")]
        public event System.EventHandler MouseEnter;

        /// <summary>
        /// Fires the MouseEnter event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnMouseEnter(System.EventArgs e)
        {
            if (MouseEnter != null)
                MouseEnter(this, e);
        }

        internal void OnComponentMouseEnter(System.EventArgs e)
        {
            if (!IsDisposed)
            {
                OnMouseEnter(e);
            }
        }

        /// <summary>
        /// Occurs when the mouse leaves the bounds of a component.
        /// </summary>
        [C1Category("Mouse")]
        [C1Description("InputComponent.MouseLeave", "Fires when the mouse leaves the bounds of a component.")]
        public event System.EventHandler MouseLeave;

        /// <summary>
        /// Fires the MouseLeave event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnMouseLeave(System.EventArgs e)
        {
            if (MouseLeave != null)
                MouseLeave(this, e);
        }

        internal void OnComponentMouseLeave(System.EventArgs e)
        {
            if (!IsDisposed)
            {
                OnMouseLeave(e);
            }
        }

        /// <summary>
        /// Sets the input focus to the input component.
        /// </summary>
        /// <returns>true if the component has received input focus, otherwise false.</returns>
        public virtual bool Focus()
        {
            return XInputElement.Focus(false);
        }

        internal void ResetAutoSizeComponents()
        {
            ResetWidth();
            ResetHeight();
            // The alignments are reset before the element sizes. Changing the alignment can itself
            // reset the element sizes, so the explicit resets run last and win.
            HorizontalAlign = InputContentAlignment.NotSet;
            VerticalAlign = InputContentAlignment.NotSet;
            ResetElementWidth();
            ResetElementHeight();
            XInputElement.InvalidateSize();
        }

        #endregion

        internal virtual System.Windows.Forms.Control ContainedControl
        {
            get
            {
                return null;
            }
        }

        internal virtual bool ShouldAttachBindingEvents
        {
            get { return true; }
        }

        internal virtual bool ShouldUpdateDataSource
        {
            get { return true; }
        }

        internal virtual bool SupportDoubleClick
        {
            get { return true; }
        }

        internal virtual bool SupportMouseEvents
        {
            get { return true; }
        }

        internal virtual bool HorizontallySizable
        {
            get { return true; }
        }

        internal virtual bool VerticallySizable
        {
            get { return true; }
        }

        internal bool IsReadOnly
        {
            get
            {
                // The panel's read-only setting overrides the element's own. The element is asked
                // only when the panel is not read-only or when there is no panel.
                bool isReadOnly = _C1InputPanel != null ? _C1InputPanel.ReadOnly : false;
                if (!isReadOnly)
                {
                    isReadOnly = XInputElement.ReadOnly;
                }
                return isReadOnly;
            }
        }

        internal void OnPropertyChanged()
        {
            if (ContainedControl != null && _C1InputPanel != null && _C1InputPanel.ShowToolTips)
            {
                // A non-empty error text replaces the normal tooltip.
                string toolTip = ErrorText.Length > 0 ? ErrorText : ToolTipText;
                _C1InputPanel.ToolTip.SetToolTip(ContainedControl, toolTip);
                _C1InputPanel.UpdateToolTip();
            }
        }

        internal ComponentStyle Style
        {
            get { return _style; }
        }

        /// <summary>
        /// Determines whether the component is being initialized.
        /// </summary>
        internal bool Initializing
        {
            // A component with no panel counts as initializing. As a result, setters skip the
            // Spread/auto consistency rules until a panel is attached.
            get { return _C1InputPanel == null || _C1InputPanel.Initializing; }
        }

        /// <summary>
        /// Gets/sets the underlying XInputElement.
        /// <remarks>Should be set only from the constructor of deriving classes.</remarks>
        /// </summary>
        internal InputElementBase XInputElement
        {
            set { this._element = value; }

            get { return this._element; }
        }

        #region IInputComponent Members

        System.ComponentModel.IContainer IInputComponent.Container
        {
            get { return this.Container; }
        }

        #endregion
    }
}
