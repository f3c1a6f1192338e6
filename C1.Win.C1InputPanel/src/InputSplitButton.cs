/*
 * Defines a split-button input item that reuses the menu behavior of its base class and adds a
 * separate clickable button part. It builds its own element, gives new items a default image and
 * caption, writes its menu data inside a "splitButton" XML element, and turns off double-click
 * support.
 */
namespace C1.Win.C1InputPanel
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml;

	using C1.Win.C1InputPanel.Localization;
	
	/// <summary>
	/// Represents an Input SplitButton control.
	/// </summary>
	[DefaultEvent("Click")]
	public class InputSplitButton : InputMenu
	{
		#region ** constructor

		/// <summary>
		/// Initializes a new instance of the InputSplitButton class.
		/// </summary>
		public InputSplitButton()
		{
		}

		#endregion

		#region ** public implementation

        internal override void CreateElement()
        {
            // The XInputSplitButton property casts this element back, so this must stay an
            // XInputSplitButton.
            XInputElement = new XInputSplitButton(this);
        }

		internal override void InitializeNewItem(InputComponentCollection collection)
		{
			this.Image = InputUtil.GetDefaultImage();
			this.Text = Strings.Misc.SplitButton;
		}

        internal override string GetEditorCaption()
        {
            return Strings.Misc.SplitButtonCollectionEditor;
        }

		#endregion

		#region ** save/load

		internal override void Save(XmlWriter writer)
		{
			writer.WriteStartElement("splitButton");

			// Menu data is written between the start and end tags, so it nests inside
			// "splitButton".
			SaveMenu(writer);

			writer.WriteEndElement();
		}

		#endregion

        #region ** event handling

		/// <summary>
		/// Occurs when the user double clicks the InputComponent.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler DoubleClick;

		#endregion

        #region ** public methods

        /// <summary>
		/// Performs a button click.
		/// </summary>
		public void PerformClick()
		{
            // When InputUtil.CanClick refuses, nothing happens.
            if (InputUtil.CanClick(this))
            {
                XInputSplitButton.ButtonElement.PerformClick();
			}
		}

		#endregion

		#region ** internal implementation

		internal override NewItemType GetItemType()
		{
			return NewItemType.InputSplitButton;
		}

		/// <summary>
		/// This returns false to match the hidden DoubleClick event.
		/// </summary>
		internal override bool SupportDoubleClick
		{
			get
			{
				return false;
			}
		}

        internal XInputSplitButton XInputSplitButton
        {
            get
            {
                return ((XInputSplitButton)XInputElement);
            }
        }
        #endregion

	}
}
