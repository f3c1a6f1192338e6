/*
 * Relays an input element's interaction events to its host: mouse release and deactivation become
 * clicks, value reapplication and hot or pressed changes, and flag refreshes copy the pressed and
 * hot states to the owner.
 */
using System;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Runtime.Versioning;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.C1InputPanel
{
	internal class InputElementBehavior : InteractionBase
	{
		private InputElementHost owner;

		internal InputElementBehavior(InputElementHost owner)
		{
			this.owner = owner;
		}

		internal InputElementHost GetOwner()
		{
			return this.owner;
		}

		public override void OnDeactivated(EventArgs e)
		{
			// Without focus, deactivation clears hot and reapplies the owner's current value.
			if (!this.owner.HasFocus())
			{
				this.SetHot(false);
				this.owner.ApplyValue(this.owner.GetValue());
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Only an element pressed before the release clicks, checkable or not.
				if (this.IsPressed())
				{
					this.owner.SetClicked(true);
					this.UpdateHotState();
				}
			}
		}

		protected override void UpdateHotState()
		{
			// Checkable, non-interactive or focused elements raise a click; others are left
			// unchanged.
			if ((this.owner.IsCheckable() || !this.owner.IsInteractive()) || this.owner.HasFocus())
			{
				this.SetPressed(false);
				if (!this.owner.IsCheckable())
				{
					this.SetHot(false);
				}
				this.owner.RaiseClick();
				// Hot is recomputed only for non-checkable elements whose host control isn't
				// disposed.
				if (!this.owner.IsCheckable() && !this.owner.GetHostControl().IsDisposed)
				{
					this.SetHot(this.owner.HasFocus() || InputUtil.IsElementHot(this));
				}
			}
		}

		protected override void ApplyFlagChanges(RefreshFlags flags)
		{
			if (this.owner != null)
			{
				// The owner is updated only when pressed differs from the 1024 flag bit; hot is
				// compared with bit 512 the same way.
				if (this.IsPressed() ^ (((int)flags & 1024) == 1024))
				{
					this.owner.SetPressed(this.IsPressed());
					this.owner.OnPressedChanged();
				}
				if (this.IsHot() ^ (((int)flags & 512) == 512))
				{
					this.owner.SetHot(this.IsHot());
					this.owner.OnHotChanged();
				}
			}
		}
	}
}
