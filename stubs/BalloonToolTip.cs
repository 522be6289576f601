// Stand-in for the maker's Atlast.BasicControls tool tips, which are not available: thin
// System.Windows.Forms.ToolTip wrappers with the members that ImageChooserPanel and TableBodyPanel call.
using System.Windows.Forms;

namespace Atlast.BasicControls
{
	public class BalloonToolTip : ToolTip
	{
		public string Title
		{
			get { return ToolTipTitle; }
			set { ToolTipTitle = value; }
		}

		/// <summary>
		/// An empty text shows no tip for the control.
		/// </summary>
		public void SetBalloonText( Control control, string text )
		{
			SetToolTip( control, text );
		}

		public void Nuke()
		{
			Dispose();
		}
	}

	public class AtLastBalloonToolTip : BalloonToolTip
	{
		public AtLastBalloonToolTip()
		{
			IsBalloon = true;
		}
	}

	public class AtLastRegularToolTip : BalloonToolTip
	{
	}
}
