/*
 * Routes input events from InteractionBase to an InputPanelControl. Left clicks hide the panel and
 * clear the cancel gesture, clicks within 150 ms of the last stroke are dropped, and refreshes
 * push the cancel and word gesture states to the control.
 */
using System;
using System.Windows.Forms;
using C1.Framework.Gestures;
namespace C1.Win.C1InputPanel
{
	#region PanelInteractionHandler
	internal class PanelInteractionHandler : InteractionBase
	{
		private InputPanelControl _control;

		internal PanelInteractionHandler(InputPanelControl control)
		{
			this._control = control;
		}

		internal InputPanelControl GetPanelControl()
		{
			return _control;
		}
		protected override void HidePanel()
		{
			_control.HidePanel();
		}
		public override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				this.HidePanel();
				SetCancelGesture(false);
			}
		}
		public override void OnClick(EventArgs e)
		{
			ActivityRecord lastStroke = _control.GetLastStroke();
			// 1500000 ticks of 100 ns each is 150 ms, so a click 100 ms after a stroke is ignored.
			if ((lastStroke != null) && ((System.DateTime.UtcNow.Ticks - lastStroke.GetTimeStamp()) < 1500000L))
				return;
			base.OnClick(e);
		}

		protected override void OnStateChanged(RefreshFlags flags)
		{
			if (_control != null)
			{
				// The XOR holds only when the gesture state and its refresh flag disagree; then
				// the control gets the state and is cleared.
				if (IsCancelGesture() ^ ((flags & RefreshFlags.ALLOW_PRESSANDTAP) == RefreshFlags.ALLOW_PRESSANDTAP))
				{
					_control.SetCancelGesture(IsCancelGesture());
					_control.ClearAll();
				}
				if (IsWordGesture() ^ ((flags & RefreshFlags.ALLOW_ROLLOVER) == RefreshFlags.ALLOW_ROLLOVER))
				{
					_control.SetWordGesture(IsWordGesture());
					_control.UpdateWordGesture();
				}
			}
		}
	}
	#endregion
}
