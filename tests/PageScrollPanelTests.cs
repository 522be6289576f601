using System.Drawing;
using System.Windows.Forms;
using PinUpForms;
using Xunit;
using static Host;

public class PageScrollPanelTests
{
	[Fact]
	public void ArrowKeysReachThePanelTheWheelNeverScrollsAndRemovalReachesTheForm()
	{
		PageScrollPanel panel = new PageScrollPanel { Size = new Size(100, 100), AutoScroll = true };
		Button child = new Button { Location = new Point(0, 500) };
		panel.Controls.Add(child);
		using (Form form = Show(panel))
		{
			foreach (Keys key in new[] { Keys.Left, Keys.Right, Keys.Up, Keys.Down })
			{
				Assert.True((bool)typeof(PageScrollPanel).GetMethod("IsInputKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(panel, new object[] { key }));
				Assert.True((bool)typeof(PageScrollPanel).GetMethod("IsInputKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(panel, new object[] { key | Keys.Shift }));
			}

			panel.AutoScrollPosition = Point.Empty;
			Raise(panel, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -360));
			Assert.Equal(Point.Empty, panel.AutoScrollPosition);

			Control removed = null;
			form.ControlRemoved += delegate (object sender, ControlEventArgs e) { removed = e.Control; };
			panel.Controls.Remove(child);
			Assert.Same(child, removed);
		}
	}
}
