/*
 * Implements a combo box entry for the input panel that works in one of two modes. In unbound mode
 * it holds a hand-built collection of option and group-header children. In bound mode it mirrors a
 * list obtained through a CurrencyManager. DataSource, DisplayMember, ValueMember, binding-context
 * and data-source lifecycle changes all funnel into RealSetDataConnection, which resolves property
 * descriptors, swaps the manager and its event handlers, and calls UpdateListItems.
 * PerformUpdateList later rebuilds the option children from the bound rows when the element
 * reports itself dirty. Selection lives in XInputComboBox; the index, value and item properties
 * translate between option positions and list rows, with _selectedItemValue caching the last
 * mapped value for change detection and later matching.
 */
namespace C1.Win.C1InputPanel
{
	using System;
	using System.Collections;
	using System.Xml;
	using System.Reflection;
	using System.Drawing.Design;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.ComponentModel;
	using System.Drawing.Drawing2D;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Globalization;
	using C1.Win.C1InputPanel.Localization;
	using C1.Framework;

	/// <summary>
	/// Exposes the drop-down as a component whose visual state sits in an XInputComboBox element,
	/// so most appearance properties are thin pass-throughs to that element.
	/// </summary>
	[DefaultEvent("ChangeCommitted")]
	public class InputComboBox : InputDropDown
	{
		/// <summary>
		/// Children shown in the drop-down; in bound mode PerformUpdateList replaces them with one
		/// InputOption per list row.
		/// </summary>
		private InputComponentCollection _items;
		/// <summary>
		/// Either null, an IList or an IListSource, since the DataSource setter rejects anything
		/// else.
		/// </summary>
		private object _dataSource;

		/// <summary>
		/// An empty binding member means rows are shown as themselves, because GetItemText falls
		/// back to the row when no display descriptor was resolved.
		/// </summary>
		private System.Windows.Forms.BindingMemberInfo _displayMemberInfo = new System.Windows.Forms.BindingMemberInfo("");
		private System.Windows.Forms.BindingMemberInfo _valueMemberInfo = new System.Windows.Forms.BindingMemberInfo("");
		/// <summary>
		/// Non-null only while a binding has been resolved; HasDataManager and every bound code
		/// path test this field.
		/// </summary>
		private CurrencyManager _listManager;
		private PropertyDescriptor _displayTextProperty;
		private PropertyDescriptor _valueProperty;
		/// <summary>
		/// Non-null only while NotifyValueChange is writing to the SelectedValue binding; the
		/// SelectedValue getter returns it first.
		/// </summary>
		private object _selectedValue;
		/// <summary>
		/// Last value seen by NotifyValueChange or requested without a matching row; DBNull means
		/// no value. PerformUpdateList uses it to reselect after a rebuild.
		/// </summary>
		private object _selectedItemValue = DBNull.Value;
		/// <summary>
		/// Captured by PerformGetOldValue and reapplied by PerformSetBoundItems, so a selection can
		/// survive a reload of the bound rows.
		/// </summary>
		private object _oldSelectedValue = DBNull.Value;
		/// <summary>
		/// Reentrancy guard so handlers fired during a reconnect cannot start a nested
		/// RealSetDataConnection.
		/// </summary>
		private bool _inDataSourceChanged;
		/// <summary>
		/// True while DataSourceInitialized is subscribed, so UnWireDataSource only removes a
		/// handler that was actually added.
		/// </summary>
		private bool _registeredAsComponent;
		/// <summary>
		/// False while the data source reports that it is not yet initialized;
		/// RealSetDataConnection then skips resolving the manager until DataSourceInitialized
		/// forces a reconnect.
		/// </summary>
		private bool _isBindingInitialized;
		/// <summary>
		/// Set for the duration of the SelectedValue setter so NotifyValueChange does not write the
		/// same value back into the binding.
		/// </summary>
		private bool _selectedValueChanged;
		/// <summary>
		/// int.MaxValue is the idle sentinel; any other value is the index being set, which the
		/// getter reports and which blocks nested sets.
		/// </summary>
		private int _inSetIndex = int.MaxValue;

		internal override void CreateElement()
		{
			// The width of 100 matches DefaultElementWidth and DefaultWidth below.
			XInputElement = new XInputComboBox(this);
			XInputElement.SetElementWidth(100);
			XInputElement.SetWidth(100);
		}

		internal override void CreateCollection()
		{
			_items = new InputComponentCollection(this);
		}

		internal override void ClearCollection()
		{
			_items.Clear(true);
		}

		/// <summary>
		/// Children are cleared first, then the Items clear is wrapped in OnComponentChanging and
		/// OnComponentChanged so the design-time change service sees the collection change.
		/// </summary>
		internal override void ClearCollectionOnDesignSurface(System.ComponentModel.Design.IComponentChangeService changeService)
		{
			foreach (InputComponent childComponent in _items)
			{
				childComponent.ClearCollectionOnDesignSurface(changeService);
			}

			PropertyDescriptor member = TypeDescriptor.GetProperties(this)["Items"];
			changeService.OnComponentChanging(this, member);
			_items.Clear(true);
			changeService.OnComponentChanged(this, member, null, null);
		}

		internal override InputComponentCollection GetComponents()
		{
			return _items;
		}

		internal override C1.Framework.ElementCollection GetElements()
		{
			return XInputComboBox.GetElements();
		}

		/// <summary>
		/// The collection editor offers only group headers and options; GetDefaultNewTypeIndex
		/// picks entry 1 of this array.
		/// </summary>
		internal override NewItemType[] GetEditorNewTypes()
		{
			NewItemType[] types = new NewItemType[2];
			types[0] = NewItemType.InputGroupHeader;
			types[1] = NewItemType.InputOption;
			return types;
		}

		internal override int GetDefaultNewTypeIndex()
		{
			return 1; // InputOption
		}

		internal override string GetEditorCaption()
		{
            return Strings.Misc.ComboBoxCollectionEditor;
		}

		/// <summary>
		/// Restores settings from XML, using the same defaults that Save passes. Enum.Parse throws
		/// when an attribute holds a name the enum does not define.
		/// </summary>
		internal override void Load(System.Xml.XmlNode node)
		{
			_items.Clear(true);

			LoadState(node, PersistExcludeFlags.None);

			string val;
			// An empty result means the attribute is absent, so the property falls back to its
			// default.
			val = InputUtil.Read(node, "dropDownStyle", String.Empty);
			if (val.Length > 0)
				DropDownStyle = (InputComboBoxStyle)Enum.Parse(typeof(InputComboBoxStyle), val);
			else
				DropDownStyle = InputComboBoxStyle.DropDown;
			val = InputUtil.Read(node, "autoCompleteMode", String.Empty);
			if (val.Length > 0)
				AutoCompleteMode = (InputAutoCompleteMode)Enum.Parse(typeof(InputAutoCompleteMode), val);
			else
				AutoCompleteMode = InputAutoCompleteMode.Append;
			AutoEllipsis = InputUtil.Read(node, "autoEllipsis", true);
			MaxLength = InputUtil.Read(node, "maxLength", 250);
			MaxDropDownItems = InputUtil.Read(node, "maxDropDownItems", 8);
			GripHandleVisible = InputUtil.Read(node, "gripHandleVisible", false);
			FormattingEnabled = InputUtil.Read(node, "formattingEnabled", false);
			UpdateListPosition = InputUtil.Read(node, "updateListPosition", true);
			ReadOnly = InputUtil.Read(node, "readOnly", false);
			val = InputUtil.Read(node, "textAlign", String.Empty);
			if (val.Length > 0)
				TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), val);
			else
				TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			// The reset path is needed because the property setter ignores text without a {0}
			// placeholder, so an unusable value would otherwise keep the previous text.
			val = InputUtil.Read(node, "mismatchValueErrorText", string.Empty);
			if (val.Length > 0)
				MismatchValueErrorText = val;
			else
				ResetMismatchValueErrorText();

			InputComponent item;
			// Only element nodes become children; text and comment nodes are skipped. Each child
			// is added before its own Load runs.
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType == XmlNodeType.Element)
				{
					item = InputComponent.ParseXmlNode(child);
					_items.Add(item);
					item.Load(child);
				}
			}
		}

		internal override void Save(XmlWriter writer)
		{
			// Enum-valued and text settings are written only when they differ from the defaults
			// Load assumes; other settings go through InputUtil.Write with those same defaults.
			writer.WriteStartElement("comboBox");
			SaveState(writer, PersistExcludeFlags.None);
			if (DropDownStyle != InputComboBoxStyle.DropDown)
				writer.WriteAttributeString("dropDownStyle", DropDownStyle.ToString());
			if (AutoCompleteMode != InputAutoCompleteMode.Append)
				writer.WriteAttributeString("autoCompleteMode", AutoCompleteMode.ToString());
			InputUtil.Write(writer, "autoEllipsis", AutoEllipsis, true);
			InputUtil.Write(writer, "maxLength", MaxLength, 250);
			InputUtil.Write(writer, "maxDropDownItems", MaxDropDownItems, 8);
			InputUtil.Write(writer, "gripHandleVisible", GripHandleVisible, false);
			InputUtil.Write(writer, "formattingEnabled", FormattingEnabled, false);
			InputUtil.Write(writer, "updateListPosition", UpdateListPosition, true);
			InputUtil.Write(writer, "readOnly", ReadOnly, false);
			if (TextAlign != System.Windows.Forms.HorizontalAlignment.Left)
				writer.WriteAttributeString("textAlign", TextAlign.ToString());
			if (ShouldSerializeMismatchValueErrorText())
				writer.WriteAttributeString("mismatchValueErrorText", MismatchValueErrorText);
			foreach (InputComponent childComponent in _items)
			{
				childComponent.Save(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Gets or sets the data source for this InputComboBox.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [C1Description("InputComboBox.DataSource", "The data source object for the InputComboBox.")]
		public override object DataSource
		{
			get
			{
				return _dataSource;
			}
			set
			{
				// Null clears the binding; any other value must be a list or a list source, or an
				// ApplicationException is thrown before any state changes.
				if (value != null
					&& !(value is IList)
					&& !(value is IListSource))
					throw new ApplicationException(Strings.Misc.UnsupportedDataSource);
				// The current display member is passed unchanged, so only the source takes part in
				// the comparison inside RealSetDataConnection.
				if (!object.Equals(DataSource, value))
					RealSetDataConnection(value, _displayMemberInfo, false);
			}
		}

        /// <summary>
        /// Gets or sets a string representing the name of the property that will be displayed for this InputComboBox.
        /// </summary>
		[DefaultValue(""), C1Category("Data")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design", typeof(UITypeEditor))]
        [C1Description("InputComboBox.DisplayMember", "The property to display for this InputComboBox.")]
        public string DisplayMember
		{
			get
			{
				return _displayMemberInfo.BindingMember;
			}
			set
			{
				// Null is normalized to empty so that null and "" count as the same member.
				if (value == null)
					value = String.Empty;
				if (_displayMemberInfo.BindingMember != value)
					RealSetDataConnection(DataSource,
						new System.Windows.Forms.BindingMemberInfo(value), false);
			}
		}

        /// <summary>
        /// Gets or sets the name of the property used as the actual value for the items in the InputComboBox.
        /// </summary>
		[C1Category("Data")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design", typeof(UITypeEditor))]
        [C1Description("InputComboBox.ValueMember", "The property to use as the actual value for the items in the InputComboBox.")]
		[DefaultValue("")]
		public string ValueMember
		{
			get
			{
				return _valueMemberInfo.BindingMember;
			}
			// With no display member, the value member is passed to RealSetDataConnection as the
			// display member, so it also supplies the text. Otherwise, with a live manager, the
			// value field is resolved only when it shares the display member's path. For example,
			// DisplayMember "Name" with ValueMember "Id" resolves Id, while ValueMember
			// "Orders.Id" is cleared back to empty.
			set
			{
				if (value == null)
					value = String.Empty;
				if (_valueMemberInfo.BindingMember != value)
				{
					_valueMemberInfo = new System.Windows.Forms.BindingMemberInfo(value);
					PropertyDescriptor oldValueProperty = _valueProperty;
					// The descriptor is cleared first; the comparison at the end tells whether the
					// resolved value field really changed.
					_valueProperty = null;

					if (_displayMemberInfo.BindingMember.Length == 0)
						RealSetDataConnection(DataSource, _valueMemberInfo, false);
					else if (_listManager != null && value.Length > 0)
					{
						if (_valueMemberInfo.BindingPath == _displayMemberInfo.BindingPath)
						{
							foreach (PropertyDescriptor property in _listManager.GetItemProperties())
							{
								// Properties whose type is a list are skipped because they
								// describe child lists rather than scalar fields.
								if (!typeof(IList).IsAssignableFrom(property.PropertyType)
									&& property.Name == _valueMemberInfo.BindingField)
								{
									_valueProperty = property;
									break;
								}
							}
						}
						if (_valueProperty == null)
							_valueMemberInfo = new System.Windows.Forms.BindingMemberInfo("");
					}

					// OnValueMemberChanged resets the cached value to DBNull, and the next line
					// re-reads it under the new mapping before SelectedValueChanged fires.
					if (_valueProperty != oldValueProperty)
					{
						OnValueMemberChanged();
						_selectedItemValue = SelectedValue;
						OnSelectedValueChanged();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the member property specified by the ValueMember property.
		/// </summary>
		[Bindable(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedValue
		{
			// The pinned write-back value wins. Otherwise, when bound, the selected row is
			// returned projected through the value descriptor, or as the whole row when no value
			// field is resolved. No selection gives DBNull. Unbound mode gives null.
			get
			{
				if (_selectedValue != null)
					return _selectedValue;

				object retValue = null;

				if (HasDataManager)
				{
					int currentIndex = SelectedIndex;
					if (currentIndex >= 0)
					{
						retValue = _listManager.List[currentIndex];
						if (_valueProperty != null)
							retValue = _valueProperty.GetValue(retValue);
					}
					else
						retValue = DBNull.Value;
				}

				return retValue;
			}
			// Routes through PerformSetItemValue, which has no effect unless a data manager
			// exists.
			set
			{
				_selectedValueChanged = true;
				PerformSetItemValue(value);
				_selectedValueChanged = false;
			}
		}

		/// <summary>
		/// Gets or sets the currently selected item in the InputComboBox.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(true)]
		[Browsable(false)]
        public object SelectedItem
		{
			// Unbound mode returns the selected InputOption; bound mode returns the list row at
			// SelectedIndex, or null when nothing is selected.
			get
			{
				object retValue = null;

				if (!HasDataManager)
				{
					retValue = SelectedOption;
				}
				else
				{
					int currentIndex = SelectedIndex;
					if (currentIndex >= 0)
						retValue = _listManager.List[currentIndex];
				}

				return retValue;
			}
			// Null clears the selection. Values that are not InputOption children in unbound mode,
			// or not rows of the list in bound mode, are ignored silently.
			set
			{
				if (value == null)
				{
					SelectedIndex = -1;
					return;
				}

				if (!HasDataManager)
				{
					InputOption option = value as InputOption;
					if (option != null)
						SelectedOption = option;
				}
				else
				{
					int valueIndex = _listManager.List.IndexOf(value);
					if (valueIndex >= 0)
						SelectedIndex = valueIndex;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether formatting is applied to the DisplayMember property of the InputComboBox.
		/// </summary>
		[DefaultValue(false)]
		[C1Category("Data")]
        [C1Description("InputComboBox.FormattingEnabled", "Indicates whether formatting is applied to the DisplayMember property of the InputComboBox.")]
        public bool FormattingEnabled
		{
			get
			{
				return XInputElement.FormattingEnabled;
			}
			// The list is re-checked because display texts can change once the Format event starts
			// taking part in GetItemText.
			set
			{
				if (XInputElement.FormattingEnabled != value)
				{
					XInputElement.FormattingEnabled = value;
					UpdateListItems();
					OnFormattingEnabledChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Position property of the underlying CurrencyManager should be updated when the SelectedIndex changes.
		/// </summary>
		[C1Category("Data")]
		[DefaultValue(true)]
        [C1Description("InputComboBox.UpdateListPosition", "Indicates whether the Position property of the underlying CurrencyManager should be updated when the SelectedIndex changes.")]
		public bool UpdateListPosition
		{
			get
			{
				return XInputElement.UpdateListPosition;
			}
			// Turning the flag on pushes the current selection into the manager's Position right
			// away.
			set
			{
				if (XInputElement.UpdateListPosition != value)
				{
					XInputElement.UpdateListPosition = value;
					UpdateControlPosition();
				}
			}
		}

		internal bool HasDataManager
		{
			get
			{
				return (_listManager != null);
			}
		}

		/// <summary>
		/// Full mapping needs both a value and a display descriptor; the Text getter uses it to
		/// read text straight from the bound row.
		/// </summary>
		internal bool UseDataMapping
		{
			get
			{
				return (HasDataManager
					&& _valueProperty != null
					&& _displayTextProperty != null);
			}
		}

		internal override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Forced because the manager comes from the binding context, so even an unchanged
			// source and member must be resolved again.
			RealSetDataConnection(DataSource, _displayMemberInfo, true);
		}

		internal override void UpdateDataSource(object dataSource, object prevDataSource)
		{
			// Follows the new source only when this combo was bound to the previous one; a combo
			// bound elsewhere keeps its own source.
			if (DataSource == prevDataSource)
				DataSource = dataSource;
			base.UpdateDataSource(dataSource, prevDataSource);
		}

		internal override Binding GetDataBinding(ControlBindingsCollection dataBindings)
		{
			// Binding lookup order is Text, then SelectedValue, then SelectedIndex; the first one
			// present is returned.
			Binding b = dataBindings["Text"];
			if (b == null)
				b = dataBindings["SelectedValue"];
			if (b == null)
				b = dataBindings["SelectedIndex"];

			return b;
		}

		/// <summary>
		/// Central reconnect for all data changes. It returns early when reentered, or when neither
		/// source nor display member changed and force is false. Resolution runs only once the
		/// source is initialized. DataSourceChanged and DisplayMemberChanged still fire for the
		/// requested changes, even when resolution later clears the member.
		/// </summary>
		private void RealSetDataConnection(object newDataSource, System.Windows.Forms.BindingMemberInfo newDisplayMember, bool force)
		{
			if (_inDataSourceChanged)
				return;

			bool sourceChanged = !object.Equals(newDataSource, DataSource);
			bool displayChanged = newDisplayMember.BindingMember != _displayMemberInfo.BindingMember;
			if (!force && !sourceChanged && !displayChanged)
				return;

			try
			{
				_inDataSourceChanged = true;

				// Unwiring must run while DataSource still returns the old source, because it
				// detaches handlers from that object.
				UnWireDataSource();

				_dataSource = newDataSource;
				_displayMemberInfo = newDisplayMember;

				// Wiring also decides _isBindingInitialized, which gates the whole resolution
				// block below.
				WireDataSource();

				if (_isBindingInitialized)
				{
					CurrencyManager tempManager = null;
					BindingContext bindingContext = null;

					C1InputPanel panel = this.InputPanel;
					if (panel != null)
						bindingContext = panel.BindingContext;

					// Old descriptors are saved so that value-change events and list refreshes
					// fire only when the outcome of resolution actually differs.
					PropertyDescriptor tempDisplayProperty = _displayTextProperty;
					PropertyDescriptor tempValueProperty = _valueProperty;
					_displayTextProperty = null;
					_valueProperty = null;

					bool needCheck = true;

					// Arrays that are empty or hold strings or value types need no display member;
					// for them the manager is kept even when no display field is found. For
					// example, a string array with DisplayMember "" still binds, and each string
					// is shown through GetItemText.
					Array listArray = newDataSource as Array;
					if (listArray != null)
					{
						if (listArray.Length == 0)
							needCheck = false;
						else
						{
							object firstItem = listArray.GetValue(0);
							if (firstItem is string
								|| firstItem != null && firstItem.GetType().IsValueType)
								needCheck = false;
						}
					}

					// A source that needs a display member but has none is not bound at all, so
					// tempManager stays null and the combo falls back to unbound mode.
					if (newDataSource != null && bindingContext != null)
						if (!needCheck
							|| newDisplayMember.BindingMember.Length > 0)
						{
						try
						{
							tempManager = (CurrencyManager)bindingContext[newDataSource, newDisplayMember.BindingPath];
							foreach (PropertyDescriptor property in tempManager.GetItemProperties())
							{
								if (!typeof(IList).IsAssignableFrom(property.PropertyType)
									&& property.Name == newDisplayMember.BindingField)
								{
									_displayTextProperty = property;
									break;
								}
							}
						}
						catch
						{
						}

						// An unresolved display field clears both member names; sources that need
						// a display member also lose the manager.
						if (tempManager == null || _displayTextProperty == null)
						{
							_displayMemberInfo = new System.Windows.Forms.BindingMemberInfo("");
							_valueMemberInfo = new System.Windows.Forms.BindingMemberInfo("");
							if (needCheck)
								tempManager = null;
						}
						else
						{
							// The value field is resolved only along the display member's path; if
							// it cannot be found there, the value member is cleared.
							if (_valueMemberInfo.BindingMember.Length > 0)
							{
								if (_valueMemberInfo.BindingPath == _displayMemberInfo.BindingPath)
								{
									foreach (PropertyDescriptor property in tempManager.GetItemProperties())
									{
										if (!typeof(IList).IsAssignableFrom(property.PropertyType)
											&& property.Name == _valueMemberInfo.BindingField)
										{
											_valueProperty = property;
											break;
										}
									}
								}
								if (_valueProperty == null)
									_valueMemberInfo = new System.Windows.Forms.BindingMemberInfo("");
							}
						}
					}

					bool managerChanged = false;
					// Handlers are moved from the old manager to the new one, so list and position
					// events only ever arrive from the current manager.
					if (!object.Equals(_listManager, tempManager))
					{
						if (_listManager != null)
						{
							_listManager.ListChanged -= new ListChangedEventHandler(OnDataListChanged);
							_listManager.PositionChanged -= new EventHandler(OnCurrentIndexChanged);
						}
						_listManager = tempManager;
						if (_listManager != null)
						{
							_listManager.ListChanged += new ListChangedEventHandler(OnDataListChanged);
							_listManager.PositionChanged += new EventHandler(OnCurrentIndexChanged);
						}

						managerChanged = true;
					}
					
					if (_valueProperty != tempValueProperty)
					{
						OnValueMemberChanged();
						_selectedItemValue = SelectedValue;
						OnSelectedValueChanged();
					}
					// Items are re-checked when the manager or the display field changed, since
					// either alters the shown texts.
					if (managerChanged || (_displayTextProperty != tempDisplayProperty))
						UpdateListItems();
				}
				if (sourceChanged)
					OnDataSourceChanged();
				if (displayChanged)
					OnDisplayMemberChanged();
			}
			finally
			{
				// The guard is cleared even if resolution or an event handler throws, so later
				// reconnects are not blocked.
				_inDataSourceChanged = false;
			}
		}

		/// <summary>
		/// Disposal of a component source triggers a full disconnect. A source that supports
		/// initialization notification but is not yet initialized is subscribed to, and binding
		/// stays deferred until it reports that it is ready.
		/// </summary>
		private void WireDataSource()
		{
			if (DataSource is IComponent)
				((IComponent)DataSource).Disposed += new EventHandler(DataSourceDisposed);

			ISupportInitializeNotification ds = DataSource as ISupportInitializeNotification;
			if (ds != null && !ds.IsInitialized)
			{
				ds.Initialized += new EventHandler(DataSourceInitialized);
				_registeredAsComponent = true;
				_isBindingInitialized = false;
			}
			else
				_isBindingInitialized = true;
		}

		/// <summary>
		/// The Initialized handler is removed only if WireDataSource registered it.
		/// </summary>
		private void UnWireDataSource()
		{
			if (DataSource is IComponent)
				((IComponent)DataSource).Disposed -= new EventHandler(DataSourceDisposed);

			ISupportInitializeNotification ds = DataSource as ISupportInitializeNotification;
			if (ds != null && _registeredAsComponent)
			{
				ds.Initialized -= new EventHandler(DataSourceInitialized);
				_registeredAsComponent = false;
			}
		}

		/// <summary>
		/// Needs a live manager and a non-null item, since item.Equals is called directly. Without
		/// a value descriptor whole rows are compared. With one, a searchable IBindingList is
		/// searched through Find, and any other list is scanned linearly comparing each row's value
		/// field. Returns -1 when no row matches.
		/// </summary>
		private int RealMatchItem(object item)
		{
			IList list = _listManager.List;

			if (_valueProperty == null)
			{
				for (int c = 0; c < list.Count; c++)
				{
					if (item.Equals(list[c]))
						return c;
				}
			}
			else
			{
				IBindingList bl = list as IBindingList;
				if (bl != null && bl.SupportsSearching)
					return bl.Find(_valueProperty, item);
				else
				{
					for (int c = 0; c < list.Count; c++)
					{
						if (item.Equals(_valueProperty.GetValue(list[c])))
							return c;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Used only in bound mode. Null or DBNull clears the selection. A value with no matching
		/// row leaves the selection as it is and is kept in _selectedItemValue, so
		/// PerformUpdateList can select it after the rows are rebuilt.
		/// </summary>
		private void PerformSetItemValue(object newValue)
		{
			// Change the value using data mapping
			if (HasDataManager)
			{
				if (newValue == null || newValue is DBNull)
				{
					SelectedIndex = -1;
					return;
				}

				int newIndex = RealMatchItem(newValue);

				if (newIndex < 0)
				{
					_selectedItemValue = newValue;
				}
				else
				{
					SelectedIndex = newIndex;
				}
			}
		}

		/// <summary>
		/// Detects a change by row count first, then by comparing each row's text with the existing
		/// child texts; for example, three rows whose texts equal the three children report no
		/// change. On a change it closes the drop-down, clears the highlight and either clears or
		/// resyncs the selection. It returns whether the rows changed.
		/// </summary>
		private bool UpdateListItems()
		{
			bool listItemsChanged = false;

			if (HasDataManager)
			{
				IList list = _listManager.List;
				listItemsChanged = (list.Count != _items.Count);
				if (!listItemsChanged)
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (this.GetItemText(list[i]) != _items[i].Text)
						{
							listItemsChanged = true;
							break;
						}
					}
				}

				if (listItemsChanged)
				{
					int sel = -1;
					// The selection is read before the update begins, so the check below reflects
					// what was selected before the rows changed.
					if (UpdateListPosition)
						sel = SelectedIndex;

					XInputComboBox cbox = XInputComboBox;
					cbox.SuspendUpdate(true);
					cbox.SetDroppedDown(false);
					cbox.PerformHighlightOption(null, false);
					// Without position tracking the selection is dropped. With tracking, it
					// follows the manager's Position only if something was selected or no active
					// binding exists.
					if (!UpdateListPosition)
					{
						cbox.PerformSelectOption(null);
					}
					else if (sel >= 0
						|| !this.HasActiveBinding)
						SelectedIndex = _listManager.Position;
				}
			}
			return listItemsChanged;
		}

		/// <summary>
		/// Runs only when the element is dirty and a manager exists. It rebuilds the children from
		/// the current row texts and recalculates the element's items. When a value field is
		/// mapped, it then reselects the row matching _selectedItemValue: DBNull or no match leaves
		/// index -1.
		/// </summary>
		internal void PerformUpdateList()
		{
			if (XInputElement.IsDirty && this.HasDataManager)
			{
				_items.Clear();
				IList list = _listManager.List;
				for (int i = 0; i < list.Count; i++)
				{
					_items.Add(new InputOption(this.GetItemText(list[i])));
				}
				XInputElement.SuspendUpdate(false);
				XInputComboBox.RecalcItems();

				if (_valueProperty != null)
				{
					if (_selectedItemValue is DBNull)
					{
						SelectedIndex = -1;
					}
					else
						SelectedIndex = RealMatchItem(_selectedItemValue);
				}
			}
		}

		/// <summary>
		/// Paired with PerformSetBoundItems: this captures the current value, and the later call
		/// reapplies it through value matching.
		/// </summary>
		internal void PerformGetOldValue()
		{
			_oldSelectedValue = SelectedValue;
		}

		internal void PerformSetBoundItems()
		{
			PerformSetItemValue(_oldSelectedValue);
		}

		/// <summary>
		/// The reconnect runs WireDataSource again; the source now reports that it is initialized,
		/// so _isBindingInitialized becomes true and resolution proceeds.
		/// </summary>
		private void DataSourceInitialized(object sender, EventArgs e)
		{
			RealSetDataConnection(DataSource, _displayMemberInfo, true);
		}

		private void DataSourceDisposed(object sender, EventArgs e)
		{
			// A disposed source cannot be read any longer, so the source and both member names are
			// cleared.
			RealSetDataConnection(null, new System.Windows.Forms.BindingMemberInfo(""), true);
		}

		private void OnDataListChanged(object sender, ListChangedEventArgs e)
		{
			UpdateListItems();
		}

		private void OnCurrentIndexChanged(object sender, EventArgs e)
		{
			// If the list changed, UpdateListItems has already resynced the selection; otherwise
			// the selection follows Position under the same conditions used there.
			if (!UpdateListItems())
			{
				if (HasDataManager && UpdateListPosition)
				{
					if (this.SelectedIndex >= 0
						|| !this.HasActiveBinding)
						this.SelectedIndex = _listManager.Position;
				}
			}
		}

		/// <summary>
		/// Determines the style of the InputComboBox.
		/// </summary>
		[DefaultValue(InputComboBoxStyle.DropDown)]
		[C1Category("Appearance")]
        [C1Description("InputComboBox.DropDownStyle", "Specifies the style of the InputComboBox.")]
        public InputComboBoxStyle DropDownStyle
		{
			get
			{
				// The getter can only report DropDown or DropDownList, because the element keeps a
				// single editable flag and any style other than DropDownList sets it.
				if (!XInputComboBox.ComboBoxMode)
					return InputComboBoxStyle.DropDownList;
				else
					return InputComboBoxStyle.DropDown;
			}
			set
			{
				XInputComboBox.ComboBoxMode = value != InputComboBoxStyle.DropDownList;
			}
		}

		/// <summary>
		/// An option that controls how automatic completion works for the InputComboBox.
		/// </summary>
		[DefaultValue(InputAutoCompleteMode.Append)]
		[C1Category("Behavior")]
        [C1Description("InputComboBox.AutoCompleteMode", "An option that controls how automatic completion works for the InputComboBox.")]
        public InputAutoCompleteMode AutoCompleteMode
		{
			get
			{
				return XInputComboBox.AutoCompleteMode;
			}
			set
			{
				XInputComboBox.AutoCompleteMode = value;
			}
		}

		/// <summary>
		/// Gets a value indicating the collection of items contained in this InputComboBox.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[C1Category("Behavior")]
        [C1Description("InputComboBox.Items", "Collection of items in this InputComboBox.")]
        public InputComponentCollection Items
		{
			// A side effect of reading: when bound, the element leaves data mode so the returned
			// collection is the one shown.
			get
			{
				// the collection can only be accessed in conventional mode
				if (HasDataManager)
					XInputComboBox.SetDataMode(false);
				
				return _items;
			}
		}

		protected bool ShouldSerializeItems()
		{
			// Bound rows are generated at run time, so children are serialized only in unbound
			// mode.
			return !HasDataManager && _items.Count > 0;
		}

        /// <summary>
        /// The text associated with this InputComboBox.
        /// </summary>
		public override string Text
		{
			// With full mapping the text comes from the selected row through GetItemText;
			// otherwise it is whatever the element currently displays. The setter writes display
			// text only and never changes the selection directly.
			get
			{
				string result = String.Empty;

				// The item list is only accessible in non-Databinding mode.
				if (UseDataMapping)
				{
					int selectedIndex = SelectedIndex;
					if (selectedIndex >= 0)
						result = GetItemText(_listManager.List[selectedIndex]);
				}
				else
					result = XInputComboBox.DisplayText;

				return result;
			}
			set
			{
				if (value == null)
					value = string.Empty;

				XInputComboBox.WriteDisplayText(value);
			}
		}

		/// <summary>
		/// Enables the automatic handling of text that extends beyond the width of the component.
		/// </summary>
		[C1Category("Behavior")]
		[DefaultValue(true)]
        [C1Description("InputComboBox.AutoEllipsis", "Enables the automatic handling of text that extends beyond the width of the component.")]
        public bool AutoEllipsis
		{
			get
			{
				return XInputComboBox.AutoEllipsis;
			}
			set
			{
				// The panel is repainted because ellipsis trimming changes how the text is drawn.
				if (AutoEllipsis != value)
				{
					XInputComboBox.AutoEllipsis = value;
					C1InputPanel panel = this.InputPanel;
					if (panel != null)
						panel.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of characters the user can type.
		/// </summary>
		[C1Category("Behavior")]
		[DefaultValue(250)]
		[Localizable(true)]
        [C1Description("InputComboBox.MaxLength", "The maximum length of the string in the Text property in this InputComboBox.")]
        public int MaxLength
		{
			get
			{
				return XInputComboBox.TextBox.MaxLength;
			}
			set
			{
				XInputComboBox.TextBox.MaxLength = value;
			}
		}

		/// <summary>
		/// Indicates how the text in the InputComboBox is aligned.
		/// </summary>
		[DefaultValue(System.Windows.Forms.HorizontalAlignment.Left)]
		[C1Category("Appearance")]
		[Localizable(true)]
        [C1Description("InputComboBox.TextAlign", "Specifies how text is aligned in the InputComboBox.")]
		public HorizontalAlignment TextAlign
		{
			get
			{
				return XInputComboBox.Alignment;
			}
			set
			{
				XInputComboBox.Alignment = value;
			}
		}

		[DefaultValue(8)]
		[C1Category("Behavior")]
        [C1Description("InputComboBox.MaxDropDownItems", "The maximum number of entries to display in the drop-down list.")]
        public int MaxDropDownItems
		{
			get
			{
				return XInputComboBox.MaxDropDownItems;
			}
			// Values outside 1 to 100 are passed to the InputUtil constraint helpers before being
			// stored.
			set
			{
				if (value < 1)
					InputUtil.ConstraintGE(value, 1, "MaxDropDownItems");
				if (value > 100)
					InputUtil.ConstraintLE(value, 100, "MaxDropDownItems");

				XInputComboBox.MaxDropDownItems = value;
			}
		}

		
		/// <summary>
		/// Gets or sets a value indicating whether resizing of the drop-down list is enabled.
		/// </summary>
		[DefaultValue(false)]
		[C1Category("Appearance")]
        [C1Description("InputComboBox.GripHandleVisible", "Indicates whether the drop-down list can be resized.")]
        public bool GripHandleVisible
		{
			get
			{
				return XInputComboBox.GripperVisible;
			}
			set
			{
				XInputComboBox.GripperVisible = value;
			}
		}

		[C1Category("Localization")]
		[Localizable(true)]
        [C1Description("InputComboBox.MismatchValueErrorText", "Error message that appears if the typed text doesn't match any row in the lookup table.")]
        public string MismatchValueErrorText
		{
			get
			{
				return XInputComboBox.MismatchValueErrorText;
			}
			// Null or text without a {0} placeholder is ignored silently; for example, "{0} not
			// found" is accepted while "Not found" keeps the previous text.
			set
			{
				if (value != null && value.IndexOf("{0}") >= 0)
					XInputComboBox.MismatchValueErrorText = value;
			}
		}

		/// <summary>
		/// Load and Save use this too, writing the attribute only when the text differs from
		/// InputDefaults.
		/// </summary>
		protected bool ShouldSerializeMismatchValueErrorText()
		{
			return this.MismatchValueErrorText != InputDefaults.MismatchValueErrorText;
		}

		protected void ResetMismatchValueErrorText()
		{
			this.MismatchValueErrorText = InputDefaults.MismatchValueErrorText;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the contents of the component can be changed by the user.
		/// </summary>
		[C1Category("Behavior")]
		[DefaultValue(false)]
        [C1Description("InputComboBox.ReadOnly", "Indicates whether the contents of the component can be changed.")]
        public bool ReadOnly
		{
			get
			{
				return XInputElement.ReadOnly;
			}
			set
			{
				// UpdateReadOnly pushes IsReadOnly, not this flag directly, to the element.
				if (XInputElement.ReadOnly != value)
				{
					XInputElement.ReadOnly = value;
					UpdateReadOnly();
				}
			}
		}

		/// <summary>
		/// Gets or sets the index specifying the currently selected item.
		/// </summary>
		[Bindable(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
		{
			// While a set is in progress, the getter returns the index being set instead of the
			// element's current index.
			get
			{
				if (_inSetIndex != int.MaxValue)
					return _inSetIndex;

				return XInputComboBox.SelectedIndex;
			}
			set
			{
				// A set made while another set is running, such as one from a selection-changed
				// handler, is ignored. Only -1 may fall outside the child range: it clears the
				// selection, and any other out-of-range value throws. A child that is not an
				// InputOption, such as a group header, leaves the selection unchanged.
				if (_inSetIndex == int.MaxValue)
				{
					try
					{
						_inSetIndex = value;
						XInputComboBox.SetDataMode(false);
						if (value < 0 || value >= _items.Count)
						{
							if (value != -1)
								throw new IndexOutOfRangeException("The value of the SelectedIndex property is out of range.");
							XInputComboBox.PerformSelectOption(null, true);
						}
						else
						{
							InputOption option = _items[value] as InputOption;
							if (option != null)
								XInputComboBox.PerformSelectOption(option.XInputOption, true);
						}
					}
					finally
					{
						_inSetIndex = int.MaxValue;
					}

				}
			}
		}


		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InputOption SelectedOption
		{
			get
			{
				// Maps the element's selected choice back to the InputOption that owns it.
				XInputOption choice = XInputComboBox.SelectedChoice;
				if (choice != null)
					return (InputOption)choice.InputElement;
				return null;
			}
			set
			{
				XInputComboBox.SetDataMode(false);
				// An option that is not among this combo's children is ignored.
				if (value == null)
					XInputComboBox.PerformSelectOption(null, true);
				else if (_items.IndexOf(value) >= 0)
					XInputComboBox.PerformSelectOption(value.XInputOption, true);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int HighlightedIndex
		{
			get
			{
				return XInputComboBox.HighlightedIndex;
			}
			// Same range rules as SelectedIndex: -1 clears, other out-of-range values throw, and
			// non-option children are skipped. There is no reentrancy guard here.
			set
			{
				XInputComboBox.SetDataMode(false);
				if (value < 0 || value >= _items.Count)
				{
					if (value == -1)
						XInputComboBox.PerformHighlightOption(null);
					else
						throw new IndexOutOfRangeException("The value of the HighlightedIndex property is out of range.");
				}
				else
				{
					InputOption option = _items[value] as InputOption;
					if (option != null)
						XInputComboBox.PerformHighlightOption(option.XInputOption);
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InputOption HighlightedOption
		{
			get
			{
				XInputOption highlight = XInputComboBox.HighlightedChoice;
				if (highlight != null)
					return (InputOption)highlight.InputElement;
				return null;
			}
			// Null clears the highlight; an option not among the children is ignored.
			set
			{
				XInputComboBox.SetDataMode(false);
				if (value == null)
					XInputComboBox.PerformHighlightOption(null);
				else if (_items.IndexOf(value) >= 0)
					XInputComboBox.PerformHighlightOption(value.XInputOption);
			}
		}

		/// <summary>
		/// Gets or sets the shortcut menu associated with the InputComboBox.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        public ContextMenu ContextMenu
		{
			get
			{
				return XInputComboBox.TextBox.ContextMenu;
			}
			// The menu is attached to the embedded text box, not to the panel.
			set
			{
				XInputComboBox.TextBox.ContextMenu = value;
			}
		}

		/// <summary>
		/// Gets the TextBox associated with the InputComboBox.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
        public TextBox TextBox
		{
			get
			{
				return XInputComboBox.TextBox;
			}
		}

		/// <summary>
		/// Not applicable to this control.
		/// </summary>
		[Browsable(false)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override object BoundValue
		{
			get	{return base.BoundValue;}
			// The setter drops the value, because binding goes through Text, SelectedValue or
			// SelectedIndex.
			set {}
		}

		/// <summary>
		/// Not applicable to this control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string DataField
		{
			get	{return base.DataField;	}
			// Assignments are ignored; DataSource and DisplayMember drive data binding here.
			set	{}
		}


        /// <summary>
        /// Fires when the DataSource property changes.
        /// </summary>
        [C1Description("InputComboBox.DataSourceChanged", "Fires when the DataSource property changes.")]
        [C1Category("PropertyChanged", "Property Changed")]
        public event EventHandler DataSourceChanged;
        /// <summary>
        /// Raises the <see cref="DataSourceChanged" /> event.
        /// </summary>
        /// <param name="e">A <b>EventArgs</b> that contains the event data. </param>
		protected virtual void OnDataSourceChanged(EventArgs e)
		{
			if (DataSourceChanged != null)
				DataSourceChanged(this, e);
		}

		internal void OnDataSourceChanged()
		{
			// A new source makes the cached value meaningless, so it is reset before handlers run.
			_selectedItemValue = DBNull.Value;
			if (!IsDisposed)
				OnDataSourceChanged(EventArgs.Empty);
		}

        /// <summary>
        /// Fires when the DisplayMember property changes.
        /// </summary>
        [C1Description("InputComboBox.DisplayMemberChanged", "Fires when the DisplayMember property changes.")]
        [C1Category("PropertyChanged", "Property Changed")]
        public event EventHandler DisplayMemberChanged;
		/// <summary>
		/// Raises the <see cref="DisplayMemberChanged" /> event.
		/// </summary>
        /// <param name="e">A <b>EventArgs</b> that contains the event data. </param>
		protected virtual void OnDisplayMemberChanged(EventArgs e)
		{
			if (DisplayMemberChanged != null)
				DisplayMemberChanged(this, e);
		}

		internal void OnDisplayMemberChanged()
		{
			if (!IsDisposed)
				OnDisplayMemberChanged(EventArgs.Empty);
		}

        /// <summary>
        /// Fires when the ValueMember property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("InputComboBox.ValueMemberChanged", "Fires when the ValueMember property changes.")]
        public event EventHandler ValueMemberChanged;
		/// <summary>
		/// Raises the ValueMemberChanged event.
		/// </summary>
        /// <param name="e">A <b>EventArgs</b> that contains the event data. </param>
		protected virtual void OnValueMemberChanged(EventArgs e)
		{
			if (ValueMemberChanged != null)
				ValueMemberChanged(this, e);
		}

		internal void OnValueMemberChanged()
		{
			// Resets the cached value; callers re-read SelectedValue right after this to store the
			// value under the new mapping.
			_selectedItemValue = DBNull.Value;
			if (!IsDisposed)
				OnValueMemberChanged(EventArgs.Empty);
		}

        /// <summary>
        /// Fires when the SelectedValue property changes.
        /// </summary>
        [C1Description("InputComboBox.SelectedValueChanged", "Fires when the SelectedValue property changes.")]
        [C1Category("PropertyChanged", "Property Changed")]
        public event EventHandler SelectedValueChanged;
		/// <summary>
		/// Raises the <see cref="SelectedValueChanged" /> event.
		/// </summary>
        /// <param name="e">A <b>EventArgs</b> that contains the event data. </param>
		protected virtual void OnSelectedValueChanged(EventArgs e)
		{
			if (SelectedValueChanged != null)
				SelectedValueChanged(this, e);
		}

		internal void OnSelectedValueChanged()
		{
			if (!IsDisposed)
				OnSelectedValueChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Bound mode only. It compares the current value with the cached one and, on a difference,
		/// updates the cache. It writes the value to an active SelectedValue binding unless the
		/// change came from the SelectedValue setter, then raises SelectedValueChanged.
		/// </summary>
		internal void NotifyValueChange()
		{
			if (!IsDisposed && this.HasDataManager)
			{
				object currentValue = SelectedValue;
				if (!object.Equals(_selectedItemValue, currentValue))
				{
					_selectedItemValue = currentValue;
					if (!_selectedValueChanged
						&& this.DataBindingsInner != null)
					{
						Binding valueChange = DataBindings["SelectedValue"];
						if (valueChange != null
							&& valueChange.IsBinding)
						{
							// WriteValue reads SelectedValue, so the current value is pinned for
							// that read and released right after, even when the write throws.
							_selectedValue = currentValue;
							try
							{
								valueChange.WriteValue();
							}
							finally
							{
								_selectedValue = null;
							}
						}
					}
					OnSelectedValueChanged();
				}
			}
		}

        /// <summary>
        /// Fires when the FormattingEnabled property changes.
        /// </summary>
        [C1Description("InputComboBox.FormattingEnabledChanged", "Fires when the FormattingEnabled property changes.")]
        [C1Category("PropertyChanged", "Property Changed")]
        public event EventHandler FormattingEnabledChanged;
		/// <summary>
		/// Raises the <see cref="FormattingEnabledChanged" /> event.
		/// </summary>
        /// <param name="e">A <b>EventArgs</b> that contains the event data. </param>
		protected virtual void OnFormattingEnabledChanged(EventArgs e)
		{
			if (FormattingEnabledChanged != null)
				FormattingEnabledChanged(this, e);
		}

		internal void OnFormattingEnabledChanged()
		{
			if (!IsDisposed)
				OnFormattingEnabledChanged(EventArgs.Empty);
		}

        /// <summary>
        /// Formats the display value in the InputComboBox bound to the data source.
        /// </summary>
        [C1Description("InputComboBox.Format", "Formats a display value in the InputComboBox that is bound to a data source.")]
        [C1Category("Data")]
        public event ListControlConvertEventHandler Format;
		/// <summary>
		/// Raises the <see cref="Format" /> event.
		/// </summary>
        /// <param name="e">A <b>ListControlConvertEventArgs</b> that contains the event data. </param>
		protected virtual void OnFormat(ListControlConvertEventArgs e)
		{
			if (Format != null)
				Format(this, e);	
		}

		/// <summary>
		/// The Format event is skipped after disposal, which leaves the value passed to it
		/// unchanged.
		/// </summary>
		internal void RaiseFormat(ListControlConvertEventArgs e)
		{
			if (!IsDisposed)
				OnFormat(e);	
		}

        /// <summary>
        /// Fires when the value of the SelectedIndex property changes.
        /// </summary>
        [C1Description("InputComboBox.SelectedIndexChanged", "Fires when the value of the SelectedIndex property changes.")]
        [C1Category("Behavior")]
        public event EventHandler SelectedIndexChanged;
		/// <summary>
		/// Raises the <see cref="SelectedIndexChanged" /> event.
		/// </summary>
        /// <param name="e">A <b>EventArgs</b> that contains the event data. </param>
		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, e);
		}

		internal void OnSelectedIndexChanged()
		{
			if (!IsDisposed)
			{
				// Mouse capture is released before user handlers run.
				NativeMethods.ReleaseCapture();
				OnSelectedIndexChanged(EventArgs.Empty);
			}
		}

        /// <summary>
        /// Fires when the value of the HighlightedIndex property changes.
        /// </summary>
        [C1Description("InputComboBox.HighlightedIndexChanged", "Fires when the value of the HighlightedIndex property changes.")]
        [C1Category("Behavior")]
        public event EventHandler HighlightedIndexChanged;
        /// <summary>
        /// Raises the <see cref="HighlightedIndexChanged" /> event.
        /// </summary>
        /// <param name="e">A <b>EventArgs</b> that contains the event data. </param>
		protected virtual void OnHighlightedIndexChanged(EventArgs e)
		{
			if (HighlightedIndexChanged != null)
				HighlightedIndexChanged(this, e);
		}

		internal void OnHighlightedIndexChanged()
		{
			if (!IsDisposed)
				OnHighlightedIndexChanged(EventArgs.Empty);
		}

        /// <summary>
        /// Not applicable to this control.
        /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public new event EventHandler BoundValueChanged;

		/// <summary>
		/// Takes the display field's value, or the row itself when none is resolved. With
		/// formatting enabled, Format handlers may replace that value. Null becomes empty and
		/// strings pass through as is. Other values are converted with the current culture, so 1.5
		/// shows as "1,5" under a culture that uses a comma as the decimal separator.
		/// </summary>
		public string GetItemText(object item)
		{
			object data;

			if (_displayTextProperty != null)
				data = _displayTextProperty.GetValue(item);
			else
				data = item;

			if (XInputElement.FormattingEnabled)
			{
				ListControlConvertEventArgs ev = new ListControlConvertEventArgs(data, typeof(string), item);
				RaiseFormat(ev);
				data = ev.Value;
			}

			if (data == null)
				return String.Empty;
			if (data is string)
				return (string)data;
			else
				return Convert.ToString(data, CultureInfo.CurrentCulture);
		}

		internal override NewItemType GetItemType()
		{
			return NewItemType.InputComboBox;
		}

		/// <summary>
		/// Matches the width set in CreateElement.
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

		/// <summary>
		/// The embedded text box is the control the panel treats as contained, for focus and input.
		/// </summary>
		internal override Control ContainedControl
		{
			get
			{
				return TextBox;
			}
		}

		/// <summary>
		/// Returns false; data-source changes reach this class through its UpdateDataSource
		/// override instead.
		/// </summary>
		internal override bool ShouldUpdateDataSource
		{
			get
			{
				return false;
			}
		}

		internal override void UpdateReadOnly()
		{
			XInputComboBox.PerformUpdateReadOnly(IsReadOnly);
		}


		/// <summary>
		/// Safe to cast because CreateElement always creates an XInputComboBox.
		/// </summary>
		internal XInputComboBox XInputComboBox
		{
			get
			{
				return (XInputComboBox)XInputElement;
			}
		}

		/// <summary>
		/// Pushes the selected index into the manager's Position when they differ; it does nothing
		/// when unbound or when tracking is off.
		/// </summary>
		internal void UpdateControlPosition()
		{
			if (UpdateListPosition && HasDataManager)
			{
				// If the position and index do not match, update the position
				int index = SelectedIndex;
				if (_listManager.Position != index)
					_listManager.Position = index;
			}
		}
	}
}
