using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using C1.Win.C1InputPanel.Localization;

namespace C1.Win.C1InputPanel
{
	/// <summary>
	/// Represents the item that wraps the control.
	/// </summary>
	public class InputControlHost : InputComponent
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InputControlHost"/> class.
		/// </summary>
		public InputControlHost() 
			: this(new Control())
		{}



		/// <summary>
		/// Initializes a new instance of the <see cref="InputControlHost"/> class.
		/// </summary>
		/// <param name="control">Control wrapped by this object.</param>
		public InputControlHost( Control control )
		{
			// The control is required because every property here reads it through Control without
			// a null check.
			if( control == null )
			{
				throw new ArgumentNullException( "control" );
			}

            // Customization runs before events are attached, so changes it makes do not reach this
            // item's handlers.
            XInputControlHost.CustomizeControl(control);

			this.AttachEvent( control );

			// Tab order is handled by the panel, so the hosted control is kept out of the form's
			// own tab sequence.
			control.TabStop = false;
		}


		/// <summary>
		/// The visual element is an XInputControlHost. The private XInputControlHost property below
		/// casts to this type, so any replacement must keep it.
		/// </summary>
		internal override void CreateElement()
		{
			XInputElement = new XInputControlHost( this );
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "This is the original name of the property.")]
		public Control Control
		{
			get{ return XInputControlHost.GetControl(); }
		}

        [C1Description("InputControlHost.BackColor", "The background color of the hosted control.")]
        [C1Category("Appearance")]
        public virtual Color BackColor
        {
            get { return Control.BackColor; }
            set { Control.BackColor = value; }
        }

        /// <summary>
        /// Determines whether the BackColor property should be persisted.
        /// </summary>
        /// <returns>True if the BackColor property should be persisted; otherwise, false.</returns>
        protected virtual bool ShouldSerializeBackColor()
        {
            C1InputPanel pl = this.InputPanel;
            // The value counts as the default when it matches the panel's BackColor, or
            // Control.DefaultBackColor when the item has no panel. Only different values are
            // saved.
            return (BackColor != ((pl != null) ? pl.BackColor : Control.DefaultBackColor));
        }

        /// <summary>
        /// Resets the BackColor property to its default value.
        /// </summary>
        protected virtual void ResetBackColor()
        {
            // This resets the control, so the control goes back to its ambient or parent color,
            // which is not necessarily the value ShouldSerializeBackColor compares against.
            Control.ResetBackColor();
        }

        /// <summary>
        /// Gets or sets the background image used for the hosted control.
        /// </summary>
        [C1Description("InputControlHost.BackgroundImage", "The background image used for the hosted control.")]
        [C1Category("Appearance")]
        [DefaultValue(null)]
        [Localizable(true)]
        public virtual Image BackgroundImage
        {
            get { return Control.BackgroundImage; }
            set { Control.BackgroundImage = value; }
        }

        /// <summary>
        /// Gets or sets the background image layout used for the hosted control.
        /// </summary>
        [C1Description("InputControlHost.BackgroundImageLayout", "The background image layout used for the hosted control.")]
        [C1Category("Appearance")]
        [Localizable(true)]
        [DefaultValue(ImageLayout.Tile)]
        public virtual ImageLayout BackgroundImageLayout
        {
            get { return Control.BackgroundImageLayout; }
            set { Control.BackgroundImageLayout = value; }
        }

        /// <summary>
        /// Gets or sets the foreground color of the hosted control, which is used to display text.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("InputControlHost.ForeColor", "The foreground color of the hosted control, which is used to display text.")]
        public virtual Color ForeColor
        {
            get { return Control.ForeColor; }
            set { Control.ForeColor = value; }
        }

        /// <summary>
        /// Determines whether the ForeColor property should be persisted.
        /// </summary>
        /// <returns>True if the ForeColor property should be persisted; otherwise, false.</returns>
        protected virtual bool ShouldSerializeForeColor()
        {
            C1InputPanel pl = this.InputPanel;
            return (ForeColor != ((pl != null) ? pl.ForeColor : Control.DefaultForeColor));
        }

        /// <summary>
        /// Resets the ForeColor property to its default value.
        /// </summary>
        protected virtual void ResetForeColor()
        {
            Control.ResetForeColor();
        }

        /// <summary>
        /// Gets or sets whether the hosted control can accept data that the user drags onto it.
        /// </summary>
        [C1Category("Behavior")]
        [DefaultValue(false)]
        [C1Description("InputControlHost.AllowDrop", "Indicates whether the hosted control can accept data that the user drags onto it.")]
        public virtual bool AllowDrop
        {
            get { return Control.AllowDrop; }
            set { Control.AllowDrop = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the hosted control raises validation events.
        /// </summary>
        [C1Category("Focus")]
        [C1Description("InputControlHost.CausesValidation", "Indicates whether the hosted control raises validation events.")]
        [DefaultValue(true)]
        public bool CausesValidation
        {
            get { return Control.CausesValidation; }
            set { Control.CausesValidation = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the hosted control can receive focus.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable( EditorBrowsableState.Advanced )]
        public bool CanFocus
        {
            get { return Control.CanFocus; }
        }

        /// <summary>
        /// Gets a value indicating whether the hosted control can be selected.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable( EditorBrowsableState.Advanced )]
        public bool CanSelect
        {
            get { return Control.CanSelect; }
        }

        /// <summary>
        /// Gets a value indicating whether the hosted control has input focus.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Advanced )]
        public override bool Focused
        {
            get { return Control.Focused; }
        }

        /// <summary>
        /// Gets or sets the font used to display text in the hosted control.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("InputControlHost.Font", "The font used to display text in the hosted control.")]
        [Localizable(true)]
        public virtual Font Font
        {
            get { return Control.Font; }
            set { Control.Font = value; }
        }

        /// <summary>
        /// Determines whether the Font property should be persisted.
        /// </summary>
        /// <returns>True if the Font property should be persisted; otherwise, false.</returns>
        protected virtual bool ShouldSerializeFont()
        {
            C1InputPanel pl = this.InputPanel;
            // Equals is used instead of != because Font is a reference type, so two equal fonts
            // are still treated as the default.
            return !Font.Equals((pl != null) ? pl.Font : Control.DefaultFont);
        }

        /// <summary>
        /// Resets the Font property to its default value.
        /// </summary>
        protected virtual void ResetFont()
        {
            Control.ResetFont();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the hosted control should draw right-to-left for RTL languages.
        /// </summary>
        [Localizable(true)]
        [C1Category("Appearance")]
        [C1Description("InputControlHost.RightToLeft", "Indicates whether the hosted control should draw right-to-left for RTL languages.")]
        public virtual RightToLeft RightToLeft
        {
            get { return Control.RightToLeft; }
            set { Control.RightToLeft = value; }
        }

        /// <summary>
        /// Determines whether the RighToLeft property should be persisted.
        /// </summary>
        /// <returns>True if the RightToLeft property should be persisted; otherwise, false.</returns>
        protected virtual bool ShouldSerializeRightToLeft()
        {
            C1InputPanel pl = this.InputPanel;
            // With no panel, RightToLeft.No is the default.
            return ((RightToLeft != ((pl != null) ? pl.RightToLeft : RightToLeft.No)));
        }

        /// <summary>
        /// Resets the RightToLeft property to its default value.
        /// </summary>
        protected virtual void ResetRightToLeft()
        {
            Control.ResetRightToLeft();
        }

        /// <summary>
        /// Gets or sets the text of the hosted control.
        /// </summary>
        public override string Text
        {
            get { return Control.Text; }
            set { Control.Text = value; }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override object BoundValue
        {
            get { return base.BoundValue; }
            // The setter is empty on purpose: this item does not take bound values, so assignments
            // are ignored.
            set {}
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override object DataSource
        {
            get { return base.DataSource; }
            set {}
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string DataField
        {
            get { return base.DataField; }
            set {}
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool DisableOnNoData
        {
            get { return base.DisableOnNoData; }
            set {}
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public override bool FontPadding
        {
            get { return base.FontPadding; }
            set {}
        }

        /// <summary>
        /// Fires when the hosted control is resized.
        /// </summary>
        [C1Category("Layout")]
        [C1Description("InputControlHost.Resize", "Fires when the hosted control is resized.")]
        public event EventHandler Resize;

        /// <summary>
        /// Raises the Resize event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnResize(EventArgs e)
        {
            if (Resize != null)
            {
                Resize(this, e);
            }
        }

        /// <summary>
        /// Fires when the value of the BackColor property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("InputControlHost.BackColorChanged", "Fires when the value of the BackColor property changes.")]
        public event EventHandler BackColorChanged;

        /// <summary>
        /// Raises the BackColorChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnBackColorChanged(EventArgs e)
        {
            if (BackColorChanged != null)
            {
                BackColorChanged(this, e);
            }
        }

        /// <summary>
        /// Fires when the value of the ForeColor property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("InputControlHost.ForeColorChanged", "Fires when the value of the ForeColor property changes.")]
        public event EventHandler ForeColorChanged;

        /// <summary>
        /// Raises the ForeColorChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnForeColorChanged(EventArgs e)
        {
            if (ForeColorChanged != null)
            {
                ForeColorChanged(this, e);
            }
        }

        /// <summary>
        /// Fires when the value of the RightToLeft property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("InputControlHost.RightToLeftChanged", "Fires when the value of the RightToLeft property changes.")]
        public event EventHandler RightToLeftChanged;

        /// <summary>
        /// Raises the RightToLeftChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnRightToLeftChanged(EventArgs e)
        {
            if (RightToLeftChanged != null)
            {
                RightToLeftChanged(this, e);
            }
        }

        /// <summary>
        /// Fires when the hosted control is entered.
        /// </summary>
        [C1Category("Focus")]
        [C1Description("InputControlHost.Enter", "Fires when the hosted control is entered.")]
        public event EventHandler Enter;

        /// <summary>
        /// Raises the Enter event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnEnter(EventArgs e)
        {
            if (Enter != null)
            {
                Enter(this, e);
            }
        }

        /// <summary>
        /// Fires when the input focus leaves the hosted control.
        /// </summary>
        [C1Category("Focus")]
        [C1Description("InputControlHost.Leave", "Fires when the input focus leaves the hosted control.")]
        public event EventHandler Leave;

        /// <summary>
        /// Raises the Leave event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnLeave(EventArgs e)
        {
            if (Leave != null)
            {
                Leave(this, e);
            }
        }

        /// <summary>
        /// Fires when the mouse pointer hovers over the hosted control.
        /// </summary>
        [C1Category("Mouse")]
        [C1Description("InputControlHost.MouseHover", "Fires when the mouse pointer hovers over the hosted control.")]
        public event EventHandler MouseHover;

        /// <summary>
        /// Raises the MouseHover event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnMouseHover(EventArgs e)
        {
            if (MouseHover != null)
            {
                MouseHover(this, e);
            }
        }

        /// <summary>
        /// Fires when the hosted control is redrawn.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("InputControlHost.Paint", "Fires when the hosted control is redrawn.")]
        public event PaintEventHandler Paint;

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">A System.PaintEventArgs that contains the event data.</param>
        protected virtual void OnPaint(PaintEventArgs e)
        {
            if (Paint != null)
            {
                Paint(this, e);
            }
        }

        /// <summary>
        /// Fires when the value of the Visible property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("InputControlHost.VisibleChanged", "Fires when the value of the Visible property changes.")]
        public event EventHandler VisibleChanged;

        /// <summary>
        /// Raises the VisibleChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnVisibleChanged(EventArgs e)
        {
            if (VisibleChanged != null)
            {
                VisibleChanged(this, e);
            }
        }

        /// <summary>
        /// Fires when the value of the Enabled property changes.
        /// </summary>
        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("InputControlHost.EnabledChanged", "Fires when the value of the Enabled property changes.")]
        public event EventHandler EnabledChanged;

        /// <summary>
        /// Raises the EnabledChanged event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnEnabledChanged(EventArgs e)
        {
            if (EnabledChanged != null)
            {
                EnabledChanged(this, e);
            }
        }

        /// <summary>
        /// Fires when the user drags an item and the user releases
        /// the mouse button, indicating that the item should be dropped into the hosted control.
        /// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("InputControlHost.DragDrop", "Fires when the user drags an item and the user releases the mouse button, indicating that the item should be dropped into the hosted control.")]
        public event DragEventHandler DragDrop;

        /// <summary>
        /// Raises the DragDrop event.
        /// </summary>
        /// <param name="e">A System.DragEventArgs that contains the event data.</param>
        protected virtual void OnDragDrop(DragEventArgs e)
        {
            if (DragDrop != null)
            {
                DragDrop(this, e);
            }
        }

        /// <summary>
        /// Fires when the user drags an item into the client area of the hosted control.
        /// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("InputControlHost.DragEnter", "Fires when the user drags an item into the client area of the hosted control.")]
        public event DragEventHandler DragEnter;

        /// <summary>
        /// Raises the DragEnter event.
        /// </summary>
        /// <param name="e">A System.DragEventArgs that contains the event data.</param>
        protected virtual void OnDragEnter(DragEventArgs e)
        {
            if (DragEnter != null)
            {
                DragEnter(this, e);
            }
        }
        /// <summary>
        /// Fires when the user drags an item and the mouse pointer is no longer over the client area
        /// of the hosted control.
        /// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("InputControlHost.DragLeave", "Fires when the user drags an item and the mouse pointer is no longer over the client area of the hosted control.")]
        public event EventHandler DragLeave;

        /// <summary>
        /// Raises the DragLeave event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected virtual void OnDragLeave(EventArgs e)
        {
            if (DragLeave != null)
            {
                DragLeave(this, e);
            }
        }

        /// <summary>
        /// Fires when the user drags an item over the client area of the hosted control.
        /// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("InputControlHost.DragOver", "Fires when the user drags an item over the client area of the hosted control.")]
        public event DragEventHandler DragOver;

        /// <summary>
        /// Raises the DragOver event.
        /// </summary>
        /// <param name="e">A System.DragEventArgs that contains the event data.</param>
        protected virtual void OnDragOver(DragEventArgs e)
        {
            if (DragOver != null)
            {
                DragOver(this, e);
            }
        }

        /// <summary>
        /// Fires during a drag-and-drop operation and allows the drag source to determine whether
        /// the drag-and-drop operation should be canceled.
        /// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("InputControlHost.QueryContinueDrag", "Fires during a drag-and-drop operation and allows the drag source to determine whether the drag-and-drop operation should be canceled.")]
        public event QueryContinueDragEventHandler QueryContinueDrag;

        /// <summary>
        /// Raises the QueryContinueDrag event.
        /// </summary>
        /// <param name="e">A QueryContinueDragEventArgs that contains the event data.</param>
        protected virtual void OnQueryContinueDrag(QueryContinueDragEventArgs e)
        {
            if (QueryContinueDrag != null)
            {
                QueryContinueDrag(this, e);
            }
        }

        /// <summary>
        /// Fires during a drag operation.
        /// </summary>
        [C1Category("DragDrop", "Drag Drop")]
        [C1Description("InputControlHost.GiveFeedback", "Fires during a drag operation.")]
        public event GiveFeedbackEventHandler GiveFeedback;

        /// <summary>
        /// Raises the GiveFeedback event.
        /// </summary>
        /// <param name="e">A GiveFeedbackEventArgs that contains the event data.</param>
        protected virtual void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            if (GiveFeedback != null)
            {
                GiveFeedback(this, e);
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler BoundValueChanged;

        /// <summary>
        /// Not supported.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler ChangeCommitted;

        /// <summary>
        /// Not supported.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler ChangeCanceled;

        /// <summary>
        /// Sets input focus to the hosted control, if the hosted control is the active control.
        /// </summary>
        /// <returns>True if underlying control is the active control and if the call to the underlying control's Focus method 
        /// successfully gives focus to the hosted control; otherwise, false.</returns>
        public override bool Focus()
        {
            // Focus goes straight to the control. The panel sees the change through
            // OnControlGotFocus.
            return Control.Focus();
        }

        /// <summary>
        /// Attaches the event-handling methods to the hosted control.
        /// </summary>
        /// <param name="control">The control to be attached to.</param>
        protected virtual void OnSubscribeControlEvents(Control control)
        {
            // Every subscription here must have a matching removal in OnUnsubscribeControlEvents.
            // Overrides should keep the two lists in step, or handlers will leak or stay attached.
            control.Click += new EventHandler(OnControlClick);
            control.BackColorChanged += new EventHandler(OnControlBackColorChanged);
            control.DoubleClick += new EventHandler(OnControlDoubleClick);
            control.DragDrop += new DragEventHandler(OnControlDragDrop);
            control.DragEnter += new DragEventHandler(OnControlDragEnter);
            control.DragLeave += new EventHandler(OnControlDragLeave);
            control.DragOver += new DragEventHandler(OnControlDragOver);
            control.Enter += new EventHandler(OnControlEnter);
            control.EnabledChanged += new EventHandler(OnControlEnabledChanged);
            control.ForeColorChanged += new EventHandler(OnControlForeColorChanged);
            control.GiveFeedback += new GiveFeedbackEventHandler(OnControlGiveFeedback);
            control.GotFocus += new EventHandler(OnControlGotFocus);
            control.Leave += new EventHandler(OnControlLeave);
            control.LostFocus += new EventHandler(OnControlLostFocus);
            control.KeyDown += new KeyEventHandler(OnControlKeyDown);
            control.KeyPress += new KeyPressEventHandler(OnControlKeyPress);
            control.KeyUp += new KeyEventHandler(OnControlKeyUp);
            control.MouseDown += new MouseEventHandler(OnControlMouseDown);
            control.MouseEnter += new EventHandler(OnControlMouseEnter);
            control.MouseHover += new EventHandler(OnControlMouseHover);
            control.MouseLeave += new EventHandler(OnControlMouseLeave);
            control.MouseMove += new MouseEventHandler(OnControlMouseMove);
            control.MouseUp += new MouseEventHandler(OnControlMouseUp);
            control.Paint += new PaintEventHandler(OnControlPaint);
            control.QueryContinueDrag += new QueryContinueDragEventHandler(OnControlQueryContinueDrag);
            control.Resize += new EventHandler(OnControlResize);
            control.RightToLeftChanged += new EventHandler(OnControlRightToLeftChanged);
            control.TextChanged += new EventHandler(OnControlTextChanged);
            control.VisibleChanged += new EventHandler(OnControlVisibleChanged);
            control.Validating += new CancelEventHandler(OnControlValidating);
            control.Validated += new EventHandler(OnControlValidated);
		}

        /// <summary>
        /// Detaches the event-handling methods from the hosted control.
        /// </summary>
        /// <param name="control">The control to be detached from.</param>
        protected virtual void OnUnsubscribeControlEvents(Control control)
        {
            // Each removal uses a new delegate on the same method and target, which removes the
            // matching subscription. A handler that was never added is ignored.
            control.Click -= new EventHandler(OnControlClick);
            control.BackColorChanged -= new EventHandler(OnControlBackColorChanged);
            control.DoubleClick -= new EventHandler(OnControlDoubleClick);
            control.DragDrop -= new DragEventHandler(OnControlDragDrop);
            control.DragEnter -= new DragEventHandler(OnControlDragEnter);
            control.DragLeave -= new EventHandler(OnControlDragLeave);
            control.DragOver -= new DragEventHandler(OnControlDragOver);
            control.Enter -= new EventHandler(OnControlEnter);
            control.EnabledChanged -= new EventHandler(OnControlEnabledChanged);
            control.ForeColorChanged -= new EventHandler(OnControlForeColorChanged);
            control.GiveFeedback -= new GiveFeedbackEventHandler(OnControlGiveFeedback);
            control.GotFocus -= new EventHandler(OnControlGotFocus);
            control.Leave -= new EventHandler(OnControlLeave);
            control.LostFocus -= new EventHandler(OnControlLostFocus);
            control.KeyDown -= new KeyEventHandler(OnControlKeyDown);
            control.KeyPress -= new KeyPressEventHandler(OnControlKeyPress);
            control.KeyUp -= new KeyEventHandler(OnControlKeyUp);
            control.MouseDown -= new MouseEventHandler(OnControlMouseDown);
            control.MouseEnter -= new EventHandler(OnControlMouseEnter);
            control.MouseHover -= new EventHandler(OnControlMouseHover);
            control.MouseLeave -= new EventHandler(OnControlMouseLeave);
            control.MouseMove -= new MouseEventHandler(OnControlMouseMove);
            control.MouseUp -= new MouseEventHandler(OnControlMouseUp);
            control.Paint -= new PaintEventHandler(OnControlPaint);
            control.QueryContinueDrag -= new QueryContinueDragEventHandler(OnControlQueryContinueDrag);
            control.Resize -= new EventHandler(OnControlResize);
            control.RightToLeftChanged -= new EventHandler(OnControlRightToLeftChanged);
            control.TextChanged -= new EventHandler(OnControlTextChanged);
            control.VisibleChanged -= new EventHandler(OnControlVisibleChanged);
            control.Validating -= new CancelEventHandler(OnControlValidating);
            control.Validated -= new EventHandler(OnControlValidated);
		}

        /// <summary>
        /// Click and DoubleClick are raised with false. SupportDoubleClick and SupportMouseEvents
        /// return false because the control supplies these events itself.
        /// </summary>
        private void OnControlClick(object sender, EventArgs e)
        {
            OnComponentClicked(false);
        }

        private void OnControlBackColorChanged(object sender, EventArgs e)
        {
            // Handlers guarded by IsDisposed stop events the control still raises after this item
            // is disposed. The forwarders to the OnComponent* methods have no guard here.
            if (!IsDisposed)
            {
                OnBackColorChanged(e);
            }
        }

        private void OnControlDoubleClick(object sender, EventArgs e)
        {
            OnComponentDoubleClicked(false);
        }

        private void OnControlDragDrop(object sender, DragEventArgs e)
        {
            if (!IsDisposed)
            {
                OnDragDrop(e);
            }
        }

        private void OnControlDragEnter(object sender, DragEventArgs e)
        {
            if (!IsDisposed)
            {
                OnDragEnter(e);
            }
        }

        private void OnControlDragLeave(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                OnDragLeave(e);
            }
        }

        private void OnControlDragOver(object sender, DragEventArgs e)
        {
            if (!IsDisposed)
            {
                OnDragOver(e);
            }
        }

        private void OnControlEnter(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                OnEnter(e);
            }
        }

        private void OnControlEnabledChanged(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                OnEnabledChanged(e);
            }
        }

        private void OnControlForeColorChanged(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                OnForeColorChanged(e);
            }
        }

        private void OnControlGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (!IsDisposed)
            {
                OnGiveFeedback(e);
            }
        }

        /// <summary>
        /// Runs when the hosted control gets focus. The order of the steps matters: first it leaves
        /// early during host validation, then it hands focus back when another panel element is
        /// focused, then it fires GotFocus.
        /// </summary>
        private void OnControlGotFocus(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                XInputControlHost xhost = XInputControlHost;
                // While the host is validating, focus changes caused by validation must not start
                // another focus cycle here. Without this check, focus handling could re-enter
                // itself.
                if (xhost.IsHostValidating())
                {
                    return;
                }

                // If the panel thinks a different element is focused, focus returns to the panel
                // and that element's pending binding work is finished. This element's GotFocus is
                // not raised.
                if (InputPanel != null && InputPanel.FocusedElement != null && 
                    !object.ReferenceEquals(InputPanel.FocusedElement, XInputElement))
                {
                    // HandleElementFocus is cleared around InputPanel.Focus() so the panel does
                    // not run its own element-focus logic for this switch. The old value is
                    // restored afterwards instead of forcing it to true.
                    bool old = InputPanel.HandleElementFocus;
                    InputPanel.HandleElementFocus = false;
                    InputPanel.Focus();
                    InputPanel.HandleElementFocus = old;
                    // This is called after the flag is restored, so it runs with the panel's
                    // normal focus handling back in effect.
                    InputPanel.FocusedElement.DoBindingsLostFocus();
                    return;
                }
                
                // When the element is not hosted, it is briefly marked focused so
                // DoBindingsLostFocus runs, then it is unmarked. The set, call and clear must stay
                // in that order and stay paired.
                if (!xhost.IsHosted())
                {
                    xhost.SetFocused(true);
                    xhost.DoBindingsLostFocus();
                    xhost.SetFocused(false);
                }
                OnComponentGotFocus();
            }
        }

        private void OnControlLeave(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                OnLeave(e);
            }
        }

        private void OnControlLostFocus(object sender, EventArgs e)
        {
            OnComponentLostFocus();
        }

        private void OnControlKeyDown(object sender, KeyEventArgs e)
        {
            OnComponentKeyDown(e);
        }

        private void OnControlKeyPress(object sender, KeyPressEventArgs e)
        {
            OnComponentKeyPress(e);
        }

        private void OnControlKeyUp(object sender, KeyEventArgs e)
        {
            OnComponentKeyUp(e);
        }

        private void OnControlMouseDown(object sender, MouseEventArgs e)
        {
            RaiseMouseDown(e);
        }

        private void OnControlMouseEnter(object sender, EventArgs e)
        {
            OnComponentMouseEnter(e);
        }
        private void OnControlMouseHover(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                OnMouseHover(e);
            }
        }

        private void OnControlMouseLeave(object sender, EventArgs e)
        {
            OnComponentMouseLeave(e);
        }

        private void OnControlMouseMove(object sender, MouseEventArgs e)
        {
            OnComponentMouseMove(e);
        }

        private void OnControlMouseUp(object sender, MouseEventArgs e)
        {
            OnComponentMouseUp(e);
        }

        private void OnControlPaint(object sender, PaintEventArgs e)
        {
            if (!IsDisposed)
            {
                OnPaint(e);
            }
        }

        private void OnControlQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (!IsDisposed)
            {
                OnQueryContinueDrag(e);
            }
        }

        private void OnControlResize(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                OnResize(e);
            }
        }

        private void OnControlRightToLeftChanged(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                OnRightToLeftChanged(e);
            }
        }

        private void OnControlTextChanged(object sender, EventArgs e)
        {
            RaiseTextChanged();
        }

        /// <summary>
        /// VisibleChanged is raised only when the element's own visibility matches the control's
        /// actual Visible value and the element is shown. This filters out changes the panel makes
        /// on its own, such as hiding the control while the element is not shown.
        /// </summary>
        private void OnControlVisibleChanged(object sender, EventArgs e)
        {
            if (!IsDisposed && XInputControlHost.GetVisible() == Control.Visible && XInputControlHost.IsShown())
            {
                OnVisibleChanged(e);
            }
        }

        /// <summary>
        /// Validating is not passed on while the host is validating. This keeps validation that the
        /// host starts from being reported twice as CancelBeforeLostFocus.
        /// </summary>
        private void OnControlValidating(object sender, CancelEventArgs e)
        {
            if (!IsDisposed && !(XInputControlHost.IsHostValidating()))
            {
                OnComponentValidating(e);
            }
        }

        /// <summary>
        /// Validated is filtered by the same host-validation check as Validating, so the before and
        /// after notifications stay paired.
        /// </summary>
        private void OnControlValidated(object sender, EventArgs e)
        {
            if (!IsDisposed && !(XInputControlHost.IsHostValidating()))
            {
                OnComponentValidated(e);
            }
        }

        internal override NewItemType GetItemType()
        {
            return NewItemType.InputControlHost;
        }

        /// <summary>
        /// Determines whether the ElementHeight property should be persisted.
        /// </summary>
        /// <returns>True if the ElementHeight property should be persisted; otherwise, false.</returns>
        protected override bool ShouldSerializeElementHeight()
        {
            // The height is saved when it is -1 or when the effective vertical alignment is not
            // Spread. For example, a Spread item with Height 20 does not save its height.
            return Height == -1 || EffectiveVerticalAlign != InputContentAlignment.Spread;
        }

        /// <summary>
        /// Resets the ElementHeight property to its default value.
        /// </summary>
        protected override void ResetElementHeight()
        {
        }

        /// <summary>
        /// Determines whether the ElementWidth property should be persisted.
        /// </summary>
        /// <returns>True if the ElementWidth property should be persisted; otherwise, false.</returns>
        protected override bool ShouldSerializeElementWidth()
        {
            // Same rule as the height, applied to the width and horizontal alignment.
            return Width == -1 || EffectiveHorizontalAlign != InputContentAlignment.Spread;
        }

        /// <summary>
        /// Resets the ElementWidth property to its default value.
        /// </summary>
        protected override void ResetElementWidth()
        {
        }

        internal override Control ContainedControl
        {
            get { return Control; }
        }

        /// <summary>
        /// Binding events are not attached because this item does not support BoundValue,
        /// DataSource or DataField.
        /// </summary>
        internal override bool ShouldAttachBindingEvents
        {
            get { return false; }
        }

        internal override bool SupportDoubleClick
        {
            get { return false; }
        }

        internal override bool SupportMouseEvents
        {
            get { return false; }
        }

        /// <summary>
        /// Copies IsReadOnly to the hosted control, but only when the control's type has a public,
        /// writable bool property named ReadOnly. Controls without one are left unchanged.
        /// </summary>
        internal override void UpdateReadOnly()
        {
            Control control = Control;
            if (control != null)
            {
                try
                {
                    // Passing typeof(bool) skips any ReadOnly property of another type. If the
                    // name is ambiguous on the type, GetProperty throws, and the catch below
                    // swallows it.
                    PropertyInfo readOnlyProperty = control.GetType().GetProperty("ReadOnly", typeof(bool));
                    if (readOnlyProperty != null && readOnlyProperty.CanWrite)
                    {
                        // An empty index array is passed because ReadOnly is not an indexed
                        // property.
                        readOnlyProperty.SetValue(control, IsReadOnly, new object[0]);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The base update runs first. After that, the hosted control uses the panel's
        /// BindingContext, so its own data bindings share the panel's currency managers.
        /// </summary>
        internal override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Control control = Control;
            C1InputPanel pl = this.InputPanel;
            // Without a panel or a control there is no context to share, so the control keeps its
            // current one.
            if (control != null && pl != null)
            {
                control.BindingContext = pl.BindingContext;
            }
        }

        /// <summary>
        /// Called from the constructor, so an override of OnSubscribeControlEvents runs before the
        /// derived constructor body.
        /// </summary>
        internal void AttachEvent(Control control)
        {
            OnSubscribeControlEvents(control);
        }

        internal void DetachEvent(Control control)
        {
            OnUnsubscribeControlEvents(control);
        }

        private XInputControlHost XInputControlHost
        {
            // This cast throws if XInputElement is not an XInputControlHost, which CreateElement
            // prevents.
            get { return (XInputControlHost)XInputElement; }
        }
	}
}
