using System;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.C1InputPanel
{
	internal class InputElementBehavior : InteractionBase
	{
		private InputPanelControl2 owner;

		internal InputElementBehavior(InputPanelControl2 owner)
		{
			this.owner = owner;
		}

		[SpecialName]
		internal InputPanelControl2 GetOwner()
		{
			return this.owner;
		}

		public override void OnDeactivated(EventArgs e)
		{
			// While the owner keeps focus, hot state and value stay as they are.
			bool flag = !this.owner.HasFocus();
			if (flag)
			{
				this.SetHot(false);
				this.owner.ApplyValue(this.owner.GetValue());
			}
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			bool flag = e.Button == MouseButtons.Left;
			if (flag)
			{
				// Only an element pressed before the release clicks, checkable or not.
				bool flag2 = this.IsPressed();
				if (flag2)
				{
					this.owner.SetClicked(true);
					this.UpdateHotState();
				}
			}
		}

		protected override void UpdateHotState()
		{
			bool flag = (this.owner.IsCheckable() || !this.owner.IsInteractive()) || this.owner.HasFocus();
			if (flag)
			{
				this.SetPressed(false);
				bool flag2 = !this.owner.IsCheckable();
				if (flag2)
				{
					this.SetHot(false);
				}
				this.owner.RaiseClick();
				// Checked after RaiseClick, so hot state is never set again on a disposed host.
				bool flag3 = (!this.owner.IsCheckable() && !this.owner.GetHostControl().IsDisposed);
				if (flag3)
				{
					this.SetHot(this.owner.HasFocus() || InputUtil.IsElementHot(this));
				}
			}
		}

		protected override void ApplyFlagChanges(RefreshFlags flags)
		{
			bool flag = this.owner != null;
			if (flag)
			{
				// The owner is updated and notified only when the pressed state disagrees with bit
				// 1024 of the flags; bit 512 plays the same role for the hot state below.
				bool flag2 = this.IsPressed() ^ (((int)flags & 1024) == 1024);
				if (flag2)
				{
					this.owner.SetPressed(this.IsPressed());
					this.owner.OnPressedChanged();
				}
				bool flag3 = this.IsHot() ^ (((int)flags & 512) == 512);
				if (flag3)
				{
					this.owner.SetHot(this.IsHot());
					this.owner.OnHotChanged();
				}
			}
		}
	}
}
